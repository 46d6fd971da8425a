/*
 * Models formal parameters. Each PDFormalParameter carries an id, an index, a description, a data
 * type and a mode, and writes a FormalParameter element. A static table translates the parser's
 * FormalParameterMode values into PDFormalParameterMode. The type initializer fills that table
 * once, before any instance is built. PDFormalParameters loads one entry per parsed parameter,
 * keyed by id.
 */
using System;
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDFormalParameter.
	/// </summary>
	[Serializable()]	
	public class PDFormalParameter:PDObject,IPDRelevantData
	{
		/// <summary>
		/// Shared by all instances; maps each of the three parser modes IN, OUT and INOUT to its
		/// model counterpart.
		/// </summary>
		private static Hashtable modes;

		private PDDataType dataType;
		private string desc;
		private string id;
		private string index;
		private PDFormalParameterMode mode;


		static PDFormalParameter()
		{
			modes = new Hashtable();
			modes.Add( FormalParameterMode.IN , PDFormalParameterMode.IN ); 	
			modes.Add( FormalParameterMode.OUT ,PDFormalParameterMode.OUT ); 	
			modes.Add( FormalParameterMode.INOUT ,PDFormalParameterMode.INOUT ); 	
		}

		protected internal PDFormalParameter(ModelFactory factory):base(factory)
		{
			dataType = Factory.CreateDataType();
			desc = id = index = "";
			// A hand-built parameter defaults to INOUT, with an empty id, index and description.
			mode = PDFormalParameterMode.INOUT;
		}

		protected internal PDFormalParameter( ModelFactory factory, FormalParameter formal ):base(factory)
		{
			dataType = this.Factory.CreateDataType( formal.GetDataType()  );		
			desc = formal.GetDescription() ;
			id = formal.GetId() ;
			index = formal.GetIndex() ;
			// Translates the parser's mode through the static table, which covers the three modes
			// registered in the type initializer.
			mode = (PDFormalParameterMode) modes[ formal.GetFormalParameterMode() ];
		}

		public PDDataType DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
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

		public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public PDFormalParameterMode ParameterMode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
			}
		}

		/// <summary>
		/// Explicit IPDRelevantData member. A formal parameter has no initial value, so reads
		/// return an empty string and writes are dropped.
		/// </summary>
		string IPDRelevantData.InitialValue
		{
			get
			{
				return "";
			}
			set
			{
				;//nothing here , no InitialValue
			}
		}

		public override string ToXML()
		{
		

			// Order: start tag with escaped Id, Index as stored and the mode's string form, then
			// escaped Description, then DataType.
			string retXml = "<FormalParameter Id=\""+XmlTagFilter.toEsc(this.ID)+"\" Index=\""+
				this.Index+"\" Mode=\""+this.ParameterMode+"\">";
			retXml += "<Description>" + XmlTagFilter.toEsc(this.Description) + "</Description>";
			retXml += this.DataType.ToXML();
			retXml += "</FormalParameter>";

			return retXml;
		}

		/// <summary>
		/// Plain equality test against the current mode.
		/// </summary>
		public bool IsMode(PDFormalParameterMode md)
		{
			return this.ParameterMode == md;
		}

	}


	public class PDFormalParameters:PDCollection
	{
		protected internal PDFormalParameters(ModelFactory factory):base(factory)
		{
		}

		protected internal PDFormalParameters(ModelFactory factory,FormalParameters fps):base(factory)
		{
		
			foreach( FormalParameter fp in fps.GetFormalParameters() )
			{
				// Keyed by GetId, so the indexer looks parameters up by their id.
				this[fp.GetId()] = this.Factory.CreateFormalParameter(fp);
			}
		}


		public PDFormalParameter this[string id]
		{
			get 
			{
				return base[id] as PDFormalParameter;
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
				return "FormalParameters";
			}
		}
	
	}
}
