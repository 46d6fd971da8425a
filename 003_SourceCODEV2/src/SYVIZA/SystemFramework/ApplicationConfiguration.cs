using System.Configuration;

namespace SYVIZA.SystemFramework
{
	/// <summary>
	/// 应用程序配置：取自宿主配置文件 (web.config / App.config) 的 appSettings。
	/// </summary>
	public class ApplicationConfiguration
	{
		//数据库连接字符串
		public static string ConnectionString
		{
			get
			{
				return ConfigurationManager.AppSettings["ConnectionString"];
			}
		}

		//CallDLL 活动调用的 DLL 所在的文件夹
		public static string WorkFlowDllPath
		{
			get
			{
				return ConfigurationManager.AppSettings["WorkFlowDllPath"];
			}
		}
	}
}
