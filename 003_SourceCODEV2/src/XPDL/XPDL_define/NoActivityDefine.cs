/*
 * An activity with no implementation. Its body is written as an Implementation element holding an
 * empty No element, and it adds no state to the base activity.
 */
using SYVIZA.WorkFlow.XPDLParser.Elements;
namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDNoActivity.
	/// </summary>
	public class PDNoActivity:PDActivity
	{
		protected internal PDNoActivity(ModelFactory factory):base(factory)
		{
		}

		protected internal PDNoActivity(ModelFactory factory,Activity act):base(factory,act)
		{
		}

		protected override string RealActivityXml
		{
			get
			{
				return "<Implementation><No /></Implementation>";
			}
		}
	
	}


	
}
