/*
 * Keeps a data type as only the name of a basic type. It always writes the type back as a
 * BasicType inside a DataType element.
 */
using System;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDDateType.
	/// </summary>
	public class PDDataType:PDObject
	{
		private string name;
		
		
		protected internal PDDataType(ModelFactory f):base(f)
		{
			this.name = "";
		}

		protected internal PDDataType(ModelFactory f,DataType dataType):base(f)
		{
			object type = dataType.GetDataTypes();
			// Only a BasicType is recognized, and the string form of its type value becomes the
			// name. Any other kind of type gives an empty name, which ToXML still writes as an
			// empty Type attribute.
			this.name = ( type is BasicType ) ? ((BasicType)type).GetBasicTypeType().ToString() : "";
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		
		public override string ToXML()
		{
			return "<DataType><BasicType Type=\""+this.Name+"\" /></DataType>";
		}
	}
}
