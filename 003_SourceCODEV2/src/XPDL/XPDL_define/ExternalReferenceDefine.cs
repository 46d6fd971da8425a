/*
 * Holds an external reference as three strings: location, xref and namespace. They are read from
 * the parsed ExternalReference or left empty, and written as attributes of a self-closing
 * ExternalReference element.
 */
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDExternalReference.
	/// </summary>
	public class PDExternalReference:PDObject
	{
		
		private string xref;
		private string location;
		private string name;
		

		protected internal PDExternalReference(ModelFactory f):base(f)
		{
			this.xref = this.location = this.name = "";
		}

		protected internal PDExternalReference(ModelFactory f,ExternalReference eref):base(f)
		{
			this.xref = eref.GetXref();
			this.location = eref.GetLocation();
			// The parser's name is exposed here as NameSpace and written as the namespace
			// attribute.
			this.name = eref.GetName();
		}

		public string Xref
		{
			get
			{
				return xref;
			}
			set
			{
				xref = value;
			}
		}

		public string Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}
		public string NameSpace
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public override string ToXML()
		{
			// Attribute order is location, xref, namespace, each inserted as stored.
			return "<ExternalReference location=\""+this.Location+"\" xref=\""+this.Xref+"\" namespace=\""+this.NameSpace+"\" />";
		}
	}
}
