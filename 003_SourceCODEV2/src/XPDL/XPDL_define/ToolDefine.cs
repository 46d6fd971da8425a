/*
 * Models a tool: an id, a description, the actual parameters to pass and extended attributes.
 * These are read from a parsed Tool or left empty, and written as a Tool element whose Type is
 * always APPLICATION.
 */
using System;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDTool.
	/// </summary>
	public class PDTool:PDObject
	{
		private string id;
		private PDActualParameters aps;
		private string desc;
		private PDExtendedAttributes pdExtendedAttributes;


		/// <summary>
		/// Empty id and description, with empty parameter and attribute collections, so ToXML has
		/// something to write for each part.
		/// </summary>
		protected internal PDTool(ModelFactory factory):base(factory)
		{
			this.id = "";
			this.desc = "";
			this.aps = Factory.CreateActualParameters();
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes();
		}

		protected internal PDTool(ModelFactory factory, Tool tool):base(factory)
		{
			this.id = tool.GetId();
			this.desc = tool.GetDescription();
			this.aps = Factory.CreateActualParameters( tool.GetActualParameters() );
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes( tool.GetExtendedAttributes() );
		}

		public PDActualParameters ActualParameters
		{
			get
			{
				return this.aps;
			}
		}

		public string ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public string Description
		{
			get
			{
				return this.desc;
			}
			set
			{
				this.desc = value;
			}
		}


		public PDExtendedAttributes ExtendedAttributes
		{
			get
			{
				return this.pdExtendedAttributes;
			}
		}

		public override string ToXML()
		{
		
			// Order: start tag with escaped Id, escaped Description, ActualParameters, then
			// ExtendedAttributes.
			string retXml = "<Tool Id=\""+XmlTagFilter.toEsc(this.ID)+"\" Type=\"APPLICATION\" >";
			retXml += "<Description>" + XmlTagFilter.toEsc(this.Description) + "</Description>";
			retXml += this.ActualParameters.ToXML();
			retXml += this.ExtendedAttributes.ToXML();

			retXml += "</Tool>";
			return retXml;
		}
	}
}
