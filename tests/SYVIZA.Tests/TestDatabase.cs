/*
 * Gives each test its own freshly created database: it runs the schema script against a connection
 * string aimed at a new, uniquely named temporary folder, then returns that string.
 */
using System;
using System.Data;
using System.IO;
using SYVIZA.DB;

namespace SYVIZA.Tests
{
	//每个测试一个新数据库：在临时文件夹中由 db/SYVIZA.sql 建立
	public static class TestDatabase
	{
		public static string Create()
		{
			string folder = Path.Combine(Path.GetTempPath(), "syviza-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string connectionString = "server=" + folder + ";database=SYVIZA;uid=sa;pwd=";
			string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SYVIZA.sql"));
			DAC.ExecuteNonQuery(connectionString, CommandType.Text, schema);
			return connectionString;
		}
	}
}
