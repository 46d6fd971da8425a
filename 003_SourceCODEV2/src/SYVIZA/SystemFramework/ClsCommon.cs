/*
 * Helpers that turn null or DBNull into "", format parts of the current local date or time, and
 * zero-pad numbers.
 */
using System;

namespace SYVIZA.SystemFramework
{
	/// <summary>
	/// 常用函数
	/// </summary>
	public class ClsCommon
	{
		//空值转为 ""
		public static string DbnullToString(object value)
		{
			return (value == null || value == DBNull.Value) ? "" : value.ToString();
		}

		//今天的日期或现在的时间：yyyy、yy、mm、m、dd、d，或接在日期后的时间 hh:mm:ss、hh时mm分ss
		public static string GetTodayStr(string format)
		{
			DateTime now = DateTime.Now;
			// Lowercase "mm" is the month, as in "03" for March; any unknown format gives "".
			switch (format)
			{
				case "yyyy":
					return now.Year.ToString();
				case "yy":
					return now.ToString("yy");
				case "mm":
					return now.ToString("MM");
				case "m":
					return now.Month.ToString();
				case "dd":
					return now.ToString("dd");
				case "d":
					return now.Day.ToString();
				case "hh:mm:ss":
					// The leading space lets this be appended to a date.
					return now.ToString(" HH:mm:ss");
				case "hh时mm分ss":
					return now.ToString(" HH时mm分ss");
			}
			return "";
		}

		//数字前补 0 到指定的位数
		public static string AddZero(short digits, short number)
		{
			// AddZero(3, 7) gives "007"; longer numbers are never cut.
			return number.ToString().PadLeft(digits, '0');
		}
	}
}
