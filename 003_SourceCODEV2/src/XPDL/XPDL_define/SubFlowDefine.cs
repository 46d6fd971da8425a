/*
 * Describes a call from an activity to another process. The target is kept as a PD_UID of package
 * id and process id, decoded from an id string that carries an escaped uid element, together with
 * the actual parameters to pass. ToXML rebuilds the id string from the UID, so what it writes
 * comes from UID, not from the stored id field.
 */
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;
namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDSubFlow.
	/// </summary>
	public class PDSubFlow:PDObject
	{
		private string id;
		private PD_UID uid;
		private PDActualParameters aps;

		protected internal PDSubFlow(ModelFactory factory):base(factory)
		{
			id = "";
			// A blank subflow points at an empty package id and an empty process id.
			uid= new PD_UID("","");
			aps = Factory.CreateActualParameters();
		}

		protected internal PDSubFlow(ModelFactory factory, SubFlow subflow):base(factory)
		{
			this.id = subflow.GetId();
			// Decoding uses the raw id assigned on the line before.
			this.uid = InitUID( id );
			aps = Factory.CreateActualParameters( subflow.GetActualParameters() );
		}

		public PDActualParameters ActualParameters
		{
			get
			{
				return this.aps;
			}
		}

		public PD_UID UID
		{
			get
			{
				return this.uid;
			}
		}
	
		public override string ToXML()
		{
		
			// Execution is always ASYNCHR. ID here is the rebuilt property, not the id field.
			string retXml = "<SubFlow Id=\""+ID+"\" Execution=\"ASYNCHR\" >";
			retXml += this.ActualParameters.ToXML();
			retXml += "</SubFlow>";
			return retXml;
		}

		/// <summary>
		/// Unescapes the id, parses it as an XML node and reads its package_id and process_id
		/// attributes.
		/// </summary>
		protected virtual PD_UID InitUID(string id)
		{
			Node inner = NodeFactory.CreateNodeFromText( XmlTagFilter.toNormal (id) );
			return new PD_UID( inner.GetAttribute("package_id"),inner.GetAttribute("process_id"));
		}

		/// <summary>
		/// Example: a UID with package P1 and process W1 gives the escaped form of &lt;uid
		/// package_id="P1" process_id="W1" /&gt;.
		/// </summary>
		protected virtual string ID
		{
			get
			{
				return XmlTagFilter.toEsc("<uid package_id=\""+UID.PackageID+
					"\" process_id=\""+UID.ProcessID+"\" />");
			}
		}
	}
}
