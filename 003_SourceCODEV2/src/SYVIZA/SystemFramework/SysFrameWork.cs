/*
 * Returns the value of the first pair whose name matches exactly, and the value may contain '=';
 * for example ("a=1&b=x=y", "b") gives "x=y".
 */
namespace SYVIZA.SystemFramework
{
	/// <summary>
	/// 框架函数
	/// </summary>
	public class SysFrameWork
	{
		//取 "名称=值&名称=值" 形式的参数串中指定名称的值，没有时为 ""
		public static string GetUrlPara(string para, string name)
		{
			foreach (string each in para.Split('&'))
			{
				int i = each.IndexOf('=');
				if (i > 0 && each.Substring(0, i) == name)
					return each.Substring(i + 1);
			}
			return "";
		}
	}
}
