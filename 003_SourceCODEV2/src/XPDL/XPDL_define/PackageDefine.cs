/*
 * The top of the model: a package that holds a header and its workflow processes, built from a
 * parsed Package or left empty. ToXML turns it into a complete document that starts with an XML
 * declaration.
 */
using System;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDPackage.
	/// </summary>
	public class PDPackage : PDObjectWithIdName
	{
		private PDPackageHeader header;
		private PDProcesses processes;

		/// <summary>
		/// The document opening up to the Package start tag. idplace and nameplace are placeholder
		/// tokens that ToXML substitutes.
		/// </summary>
		private const string xmlframe = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Package Id=\"idplace\" Name=\"nameplace\" xmlns=\"http://www.wfmc.org/2002/XPDL1.0\" xmlns:xpdl=\"http://www.wfmc.org/2002/XPDL1.0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.wfmc.org/2002/XPDL1.0 http://wfmc.org/standards/docs/TC-1025_schema_10_xpdl.xsd\">";



		protected internal PDPackage(ModelFactory factory):base(factory)
		{
			this.header = Factory.CreatePackageHeader();
			this.processes = Factory.CreateProcesses();
		}

		protected internal PDPackage(ModelFactory factory, Package pkg):base(factory,pkg)
		{
			this.header =  this.Factory.CreatePackageHeader( pkg.GetPackageHeader() );
			this.processes = this.Factory.CreateProcesses( pkg.GetWorkflowProcesses() );
		}

		public PDPackageHeader PackageHeader
		{
			get
			{
				return header;
			}
		}

		public PDProcesses Processes
		{
			get
			{
				return processes;
			}
		}
		public override string ToXML()
		{
			
			// The escaped Name and ID replace the placeholders, and then the header and the
			// processes follow before the closing tag.
			string result = xmlframe.Replace("nameplace",XmlTagFilter.toEsc(this.Name)).Replace("idplace",XmlTagFilter.toEsc(this.ID));
			result += this.PackageHeader.ToXML();
			result += this.Processes.ToXML();

			result += "</Package>";

			
			return result;
		}
	
	}
}
