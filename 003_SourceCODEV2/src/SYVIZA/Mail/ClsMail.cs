/*
 * Sends internal messages. ClsUsers turns a delimited string of "kind:id" entries into a list of
 * employee ids, keeping only kind 1. ClsMail.SendMail then inserts one T_E_Sys_Mail row per listed
 * employee through DAC, using ConStr as the connection string. ExplodeExtraInfo fills Employees,
 * so it must run before SendMail unless the caller adds ids directly.
 */
using System;
using System.Collections;
using System.Data;
using SYVIZA.DB;

namespace SYVIZA.Mail
{
	/// <summary>
	/// 收件人集合：附加信息字符串由 "类别:编号" 组成，以 Delimiter 分隔；类别 1 为员工。
	/// </summary>
	public class ClsUsers
	{
		/// <summary>
		/// The delimiter is matched as a whole string, so it may be longer than one character.
		/// </summary>
		private string delimiter = ",";
		private string extraInfo = "";
		private ArrayList employees = new ArrayList();

		public string Delimiter
		{
			get
			{
				return delimiter;
			}
			set
			{
				delimiter = value;
			}
		}

		public string ExtraInfoString
		{
			get
			{
				return extraInfo;
			}
			set
			{
				extraInfo = value;
			}
		}

		//收件的员工编号
		public ArrayList Employees
		{
			get
			{
				return employees;
			}
		}

		//把以 Delimiter 分隔的编号组合成附加信息字符串
		public string CombineExtraInfo(string ids, int kind)
		{
			// Empty entries are dropped: ids "A,,B" with kind 1 give "1:A,1:B".
			string[] arr = ids.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < arr.Length; i++)
				arr[i] = kind.ToString() + ":" + arr[i];
			return string.Join(delimiter, arr);
		}

		//由附加信息字符串得到收件的员工
		public void ExplodeExtraInfo()
		{
			// The list is rebuilt on each call. "1:A,2:B,1:A" yields just A, and entries without
			// exactly one colon are skipped.
			employees.Clear();
			foreach (string each in extraInfo.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] info = each.Split(':');
				if (info.Length == 2 && info[0] == "1" && !employees.Contains(info[1]))
					employees.Add(info[1]);
			}
		}
	}

	/// <summary>
	/// 消息系统的用户
	/// </summary>
	public class ClsUser
	{
		private string conStr = "";

		public string ConStr
		{
			get
			{
				return conStr;
			}
			set
			{
				conStr = value;
			}
		}
	}

	/// <summary>
	/// 系统内部消息：发送时为每个收件员工在 T_E_Sys_Mail 中保存一条消息。
	/// </summary>
	public class ClsMail
	{
		private ClsUsers receiver = new ClsUsers();
		private string title = "";
		private string content = "";
		private int isRead = 0;
		/// <summary>
		/// SendDate defaults to the moment the ClsMail was created, not the moment SendMail runs.
		/// </summary>
		private DateTime sendDate = DateTime.Now;
		private string conStr = "";

		public ClsUsers Receiver
		{
			get
			{
				return receiver;
			}
			set
			{
				receiver = value;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public string Content
		{
			get
			{
				return content;
			}
			set
			{
				content = value;
			}
		}

		public int IsRead
		{
			get
			{
				return isRead;
			}
			set
			{
				isRead = value;
			}
		}

		public DateTime SendDate
		{
			get
			{
				return sendDate;
			}
			set
			{
				sendDate = value;
			}
		}

		public string ConStr
		{
			get
			{
				return conStr;
			}
			set
			{
				conStr = value;
			}
		}

		public void SendMail()
		{
			// Each employee gets a separate insert with a fresh GUID as MailID; all rows share the
			// same title, content, read flag and send time.
			foreach (string employeeID in receiver.Employees)
			{
				// Values go in as parameters whose names match the placeholders in the insert
				// text.
				IDataParameter[] param = DAC.CreateParameterArray(6);
				param[0] = Parameter("@MailID", Guid.NewGuid().ToString());
				param[1] = Parameter("@EmployeeID", employeeID);
				param[2] = Parameter("@Title", title);
				param[3] = Parameter("@Content", content);
				param[4] = Parameter("@IsRead", isRead);
				param[5] = Parameter("@SendDate", sendDate);
				DAC.ExecuteNonQuery(conStr, CommandType.Text, "insert into T_E_Sys_Mail (MailID,EmployeeID,Title,Content,IsRead,SendDate) values (@MailID,@EmployeeID,@Title,@Content,@IsRead,@SendDate)", param);
			}
		}

		private static IDataParameter Parameter(string name, object value)
		{
			// Sets only the name and value on a parameter from DAC.CreateParameter.
			IDataParameter p = DAC.CreateParameter();
			p.ParameterName = name;
			p.Value = value;
			return p;
		}
	}
}
