/*
 * Models process data fields. Each PDDataField carries a data type, an initial value, a length, a
 * description and extended attributes. These are copied from a parsed DataField or left empty, and
 * written back as a DataField element. PDDataFields fills itself from the parsed DataFields with
 * one entry per field, keyed by the field id, and gives typed access by id. PDDataField implements
 * the same IPDRelevantData interface as PDFormalParameter.
 */
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for DataField.
	/// </summary>
	public class PDDataField:PDObjectWithIdName,IPDRelevantData
	{
		private PDDataType type;
		private PDExtendedAttributes pdExtendedAttributes;

		private string initValue;
		private string length;
		private string desc;


		protected internal PDDataField(ModelFactory factory): base(factory)
		{
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes();
			this.type = Factory.CreateDataType();
			// Initial value, length and description start empty, so ToXML writes empty elements
			// for them.
			this.initValue = this.length = this.desc = "";
		}

		protected internal PDDataField(ModelFactory factory, DataField field):base(factory,field)
		{
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes( field.GetExtendedAttributes() );
			this.type = Factory.CreateDataType( field.GetDataType() );
			this.initValue = field.GetInitialValue();
			this.length = field.GetLength();
			this.desc = field.GetDescription();
		}

		public PDDataType DataType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public string InitialValue
		{
			get
			{
				return initValue;
			}
			set
			{
				initValue = value;
			}
		}

		public string Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}

		public string Description
		{
			get
			{
				return desc;
			}
			set
			{
				desc = value;
			}
		}

		public PDExtendedAttributes ExtendedAttributes
		{
			get
			{
				return pdExtendedAttributes;
			}
		}

		/// <summary>
		/// Element order: start tag with escaped Id and Name, then DataType, InitialValue, Length,
		/// Description and ExtendedAttributes.
		/// </summary>
		public override string ToXML()
		{
			string retXml = "<DataField Id=\""+XmlTagFilter.toEsc(this.ID)+"\" Name=\""+XmlTagFilter.toEsc(this.Name)+"\">";
			retXml += this.DataType.ToXML();
			retXml += "<InitialValue>" + XmlTagFilter.toEsc(this.InitialValue) + "</InitialValue>";
			retXml += "<Length>" + this.Length + "</Length>";
			retXml += "<Description>" + XmlTagFilter.toEsc(this.Description) + "</Description>";
			retXml += this.ExtendedAttributes.ToXML();
			
			
			retXml += "</DataField>";

			return retXml;
		}
	}

	public class PDDataFields:PDCollection
	{
		protected internal PDDataFields(ModelFactory factory):base(factory)
		{
		}

		protected internal PDDataFields(ModelFactory factory,DataFields dfs):base(factory)
		{
		
			foreach( DataField df in dfs.GetDataFields() )
			{
				// Keyed by GetId, so lookups through the indexer use the field id.
				this[df.GetId()] = this.Factory.CreateDataField(df);
			}
		}


		public PDDataField this[string id]
		{
			get
			{
				// The as cast yields null when the stored entry is not a PDDataField.
				return base[id] as PDDataField;
			}
			set
			{
				base[id] = value;
			}
		}

		/// <summary>
		/// Gives the base collection the element name DataFields.
		/// </summary>
		protected override string  ElementName
		{
			get
			{
				return "DataFields";
			}
		}


	}
}
