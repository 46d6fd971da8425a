/*
 * Represents an activity that runs a block of activities and keeps only the block's id. The id is
 * read from the parsed BlockActivity and written back as a BlockId attribute.
 */
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDBlockActivity.
	/// </summary>
	public class PDBlockActivity:PDActivity
	{
		
		private string blockID;

		protected internal PDBlockActivity(ModelFactory factory):base(factory)
		{
			blockID="";
		}

		protected internal PDBlockActivity(ModelFactory factory,Activity act):base(factory,act)
		{
			// Casts the parsed activity type to BlockActivity, so this constructor only fits
			// activities of that kind.
			blockID=((BlockActivity)act.GetActivityType()).GetId();
		}

		public string BlockID
		{
			get 
			{
				return blockID;
			}
			set 
			{
				blockID=value;
			}
		}

		protected override string RealActivityXml
		{
			get
			{
				return "<BlockActivity BlockId=\""+BlockID+"\" />";
			}

		}
	}
}
