/*
 * Holds a condition's text, read from the parsed Condition or set directly. It writes the text as
 * a Condition element of the fixed type CONDITION, with the text XML-escaped.
 */
using System;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for Condition.
	/// </summary>
	public class PDCondition:PDObject
	{
		private string condition;

		protected internal PDCondition(ModelFactory f):base(f)
		{
			// Empty text serializes as an empty Condition element.
			this.condition = "";
		}

		protected internal PDCondition(ModelFactory f,Condition condition):base(f)
		{
			this.condition = condition.GetText();
		}

		public string ConditionText
		{
			get
			{
				return this.condition;
			}
			set
			{
				this.condition  = value;
			}
		}

		public override string ToXML()
		{			
			return "<Condition Type=\"CONDITION\">" + SYVIZA.WorkFlow.XPDL.Utility.XmlTagFilter.toEsc(this.ConditionText) + "</Condition>";
		}
	}
}
