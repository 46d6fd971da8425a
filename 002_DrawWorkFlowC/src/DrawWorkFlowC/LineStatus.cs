/*
 * Extends LineStatusShape with the text a workflow transition carries: its logic type, name,
 * condition type, condition string and description. CondString and CondDesc start as empty
 * strings, and the other three start as null.
 */
namespace DrawWorkFlowC
{
	/// <summary>
	/// LineStatus 的摘要说明。
	/// </summary>
	public class LineStatus:LineStatusShape
	{
		//解析器所需
		private string mVarlType; //xor and direct 逻辑关
		private string mVarTransitionName;
		private string mVarCondType; //判断条件类型 XML or TUX 后续可能还有数量n,电子文档a,手写签名b
		private string mVarCondString = ""; //XML 的Xpath和TUX的返回值
		private string mVarCondDesc = ""; //条件语义
		public LineStatus()
		{
		}

		public string lType
		{
			get{return mVarlType;}
			// Storing the type also recolors the line: "xor" gives red, "and" blue and "direct"
			// black. Any other value, including null, leaves PenColor as it was.
			set
			{
				mVarlType = value;
					switch (mVarlType)
					{
						case "xor":
							this.PenColor = System.Drawing.Color.Red ;
							break;
						case "and" :
							this.PenColor = System.Drawing.Color.Blue;
							break;
						case "direct":		
							this.PenColor = System.Drawing.Color.Black;
							break;
					}
			}
		}
		public string TransitionName
		{
			get{return mVarTransitionName;}
			set{mVarTransitionName = value;}
		}
		public string CondType
		{
			get{return mVarCondType;}
			set{mVarCondType = value;}
		}
		public string CondString
		{
			get{return mVarCondString;}
			set{mVarCondString = value;}
		}
		public string CondDesc
		{
			get{return mVarCondDesc;}
			set{mVarCondDesc = value;}
		}
	}
}
