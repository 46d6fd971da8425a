/*
 * A routing activity with no work of its own. Its body is written as an empty Route element, and
 * it adds no state to the base activity.
 */
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDRouteActivity.
	/// </summary>
	public class PDRouteActivity:PDActivity
	{
		protected internal PDRouteActivity(ModelFactory factory):base(factory)
		{
		}

		protected internal PDRouteActivity(ModelFactory factory,Activity act):base(factory,act)
		{
		}


		protected override string RealActivityXml
		{
			get
			{
				return "<Route />";
			}
		}

	}
}
