/*
 * An activity whose implementation is a subflow call. It writes the PDSubFlow's XML wrapped in an
 * Implementation element.
 */
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDSubflowActivity.
	/// </summary>
	public class PDSubflowActivity:PDActivity
	{
		private PDSubFlow subflow;

		/// <summary>
		/// No subflow is created here, so SubFlow must be assigned before RealActivityXml is read.
		/// </summary>
		protected internal PDSubflowActivity(ModelFactory factory):base(factory)
		{
		}

		protected internal PDSubflowActivity(ModelFactory factory,Activity act):base(factory,act)
		{
			// Casts the activity type to Implementation and its content to SubFlow, so this
			// constructor only fits subflow activities.
			subflow = Factory.CreateSubFlow( (SubFlow)((Implementation)act.GetActivityType()).GetImplementation() );
		}

		public PDSubFlow SubFlow
		{
			get
			{
				return this.subflow;
			}
			set
			{
				this.subflow = value;
			}
		}

		protected override string RealActivityXml
		{
			get
			{
				return "<Implementation>"+this.SubFlow.ToXML()+"</Implementation>";
			}
		}
	}
}
