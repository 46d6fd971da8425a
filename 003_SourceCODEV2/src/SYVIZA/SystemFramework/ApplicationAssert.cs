/*
 * Throws ApplicationException with the text when the condition holds, and reports the caller's
 * source line.
 */
using System;
using System.Diagnostics;

namespace SYVIZA.SystemFramework
{
	/// <summary>
	/// 错误检查：所有调用者在出错的地方传入 true，并依靠这里停止执行。
	/// </summary>
	public class ApplicationAssert
	{
		//条件为真时抛出带有错误信息的 ApplicationException
		public static void CheckCondition(bool condition, string errorText, int lineNumber)
		{
			if (condition)
				throw new ApplicationException(errorText);
		}

		//调用者所在的行号
		public static int LineNumber
		{
			get
			{
				// Frame 1 is the caller; this gives 0 without debug symbols.
				return new StackFrame(1, true).GetFileLineNumber();
			}
		}
	}
}
