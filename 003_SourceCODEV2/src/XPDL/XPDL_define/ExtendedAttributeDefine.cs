/*
 * Models extended attributes. Each PDExtendedAttribute holds a name, a value, free text and a list
 * of child nodes. It writes an ExtendedAttribute element with the escaped name and value as
 * attributes and each node's own XML as content. PDExtendedAttributes fills itself from a parsed
 * ExtendedAttributes, keyed by attribute name rather than by id. PDProcess uses that key to look
 * up and replace its StartOfWorkflow and EndOfWorkflow entries.
 */
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDExtendedAttribute.
	/// </summary>
	public class PDExtendedAttribute:PDObject
	{
		private System.Collections.IList nodes;
		private string text;
		private string name;
		private string attrValue;

		protected internal PDExtendedAttribute(ModelFactory factory):base(factory)
		{
			// A fresh attribute gets its own empty list, so the loop in ToXML has something to
			// iterate.
			this.nodes = new System.Collections.ArrayList();
			this.text = this.name = this.attrValue = "";
		}

		protected internal PDExtendedAttribute(ModelFactory factory,ExtendedAttribute attr):base(factory)
		{
			this.nodes = attr.GetNodes();
			this.text =  attr.GetText();
			this.name = attr.GetName();
			this.attrValue = attr.GetValue();
		}

		public System.Collections.IList Nodes
		{
			get
			{
				return nodes;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public string Name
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

		public string Value
		{
			get
			{
				return attrValue;
			}
			set
			{
				attrValue = value;
			}
		}

		public override string ToXML()
		{
			string retXml = "<ExtendedAttribute Name=\""+XmlTagFilter.toEsc(this.Name)+"\" Value=\""+XmlTagFilter.toEsc(this.Value)+"\" >";
			// The foreach casts every entry of Nodes to Node, so anything else added to the list
			// makes ToXML throw an invalid cast.
			foreach( Node node in this.Nodes)
			{
				retXml += node.ToXML();
			}

			retXml += "</ExtendedAttribute>";
			return retXml;
		}
	}

	public class PDExtendedAttributes:PDCollection
	{
		protected internal PDExtendedAttributes(ModelFactory factory):base(factory)
		{
		}

		protected internal PDExtendedAttributes(ModelFactory factory, ExtendedAttributes attrs ):base(factory)
		{
			foreach( ExtendedAttribute attr in attrs.GetExtendedAttributes() )
			{
				// Keyed by GetName, so two parsed attributes with the same name map to one key.
				this[ attr.GetName() ] = this.Factory.CreateExtendedAttribute( attr );
			}
		}

		public PDExtendedAttribute this[string id]
		{
			get
			{
				return base[id] as PDExtendedAttribute;
			}
			set
			{
				base[id] = value;
			}
		}

		protected override string  ElementName
		{
			get
			{
				return "ExtendedAttributes";
			}
		}
	}
}
