// SQL Server 的替身 (stand-in for SQL Server)：把本项目发送的 T-SQL 改写为 SQLite 能执行的 SQL。
// 处理：select top N、isnull(、@@identity、省略 INTO 的 insert、省略 FROM 的 delete、不用 ';' 分隔的批语句、
// 字符串与 '+' 的连接、int identity(1,1) 自增列，以及 "create procedure 名称 @参数 类型, ... as 一条语句"。
using System.Collections.Generic;
using System.Text;

namespace System.Data.SqlClient
{
	internal static class TSql
	{
		private enum Kind { Space, Str, Word, Num, Punct }

		private sealed class Token
		{
			public Kind Kind;
			public string Text;
			public Token(Kind kind, string text) { Kind = kind; Text = text; }
			public string Lower { get { return Text.ToLowerInvariant(); } }
		}

		internal sealed class Procedure
		{
			public string Name;
			public List<string> Parameters = new List<string>();
			public string Body;
		}

		private static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
		}

		private static List<Token> Lex(string text)
		{
			List<Token> tokens = new List<Token>();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				int start = i;
				Kind kind;
				if (char.IsWhiteSpace(c))
				{
					while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
					kind = Kind.Space;
				}
				else if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
				{
					while (i < text.Length && text[i] != '\n') i++;
					kind = Kind.Space;
				}
				else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					int end = text.IndexOf("*/", i + 2);
					i = end < 0 ? text.Length : end + 2;
					kind = Kind.Space;
				}
				else if (c == '\'' || c == '"' || c == '[')
				{
					char close = c == '[' ? ']' : c;
					i++;
					while (i < text.Length)
					{
						if (text[i] == close)
						{
							if (i + 1 < text.Length && text[i + 1] == close && close != ']') { i += 2; continue; }
							i++;
							break;
						}
						i++;
					}
					kind = c == '\'' ? Kind.Str : Kind.Word;
				}
				else if (char.IsDigit(c))
				{
					while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
					kind = Kind.Num;
				}
				else if (IsWordChar(c))
				{
					while (i < text.Length && IsWordChar(text[i])) i++;
					kind = Kind.Word;
				}
				else
				{
					i++;
					kind = Kind.Punct;
				}
				//注释换成空白,以免吞掉后面补上的 ';'
				bool comment = kind == Kind.Space && !char.IsWhiteSpace(c);
				tokens.Add(new Token(kind, comment ? " " : text.Substring(start, i - start)));
			}
			return tokens;
		}

		private static int NextSig(List<Token> tokens, int i)
		{
			for (i++; i < tokens.Count; i++)
				if (tokens[i].Kind != Kind.Space) return i;
			return -1;
		}

		private static int PrevSig(List<Token> tokens, int i)
		{
			for (i--; i >= 0; i--)
				if (tokens[i].Kind != Kind.Space) return i;
			return -1;
		}

		private static string LowerAt(List<Token> tokens, int i)
		{
			return i < 0 ? "" : tokens[i].Lower;
		}

		//不用 ';' 分隔的批语句：在括号外遇到新语句的关键字时断开
		private static List<List<Token>> Split(List<Token> tokens)
		{
			List<List<Token>> statements = new List<List<Token>>();
			List<Token> current = new List<Token>();
			List<string> words = new List<string>();
			bool sawValues = false;
			string prev = "";
			int depth = 0;
			foreach (Token t in tokens)
			{
				if (t.Kind == Kind.Punct && t.Text == "(") depth++;
				if (t.Kind == Kind.Punct && t.Text == ")") depth--;
				if (depth == 0 && t.Kind == Kind.Punct && t.Text == ";")
				{
					statements.Add(current);
					current = new List<Token>();
					words.Clear();
					sawValues = false;
					prev = "";
					continue;
				}
				if (depth == 0 && t.Kind == Kind.Word && words.Count > 0)
				{
					string w = t.Lower;
					bool isProcedure = words[0] == "create" && words.Count > 1 && (words[1] == "procedure" || words[1] == "proc");
					bool starts = false;
					if (!isProcedure && prev != "on")
					{
						if (w == "select")
							starts = prev != "union" && prev != "all" && prev != "except" && prev != "intersect" && prev != "as"
								&& !(words[0] == "insert" && !sawValues);
						else
							starts = w == "insert" || w == "update" || w == "delete" || w == "create" || w == "drop";
					}
					if (starts)
					{
						statements.Add(current);
						current = new List<Token>();
						words.Clear();
						sawValues = false;
					}
				}
				current.Add(t);
				if (t.Kind != Kind.Space)
				{
					prev = t.Lower;
					if (depth == 0 && t.Kind == Kind.Word)
					{
						words.Add(prev);
						if (prev == "values") sawValues = true;
					}
				}
			}
			statements.Add(current);
			return statements;
		}

		private static string Rewrite(List<Token> tokens)
		{
			int first = NextSig(tokens, -1);
			if (first < 0) return "";
			int second = NextSig(tokens, first);
			if (tokens[first].Lower == "insert" && LowerAt(tokens, second) != "into")
				tokens.Insert(first + 1, new Token(Kind.Space, " into"));
			if (tokens[first].Lower == "delete" && LowerAt(tokens, second) != "from")
				tokens.Insert(first + 1, new Token(Kind.Space, " from"));
			for (int i = 0; i < tokens.Count; i++)
			{
				Token t = tokens[i];
				string w = t.Lower;
				if (t.Kind == Kind.Word && w == "isnull" && LowerAt(tokens, NextSig(tokens, i)) == "(")
					t.Text = "ifnull";
				else if (t.Kind == Kind.Word && w == "@@identity")
					t.Text = "last_insert_rowid()";
				else if (t.Kind == Kind.Punct && t.Text == "+")
				{
					int p = PrevSig(tokens, i), n = NextSig(tokens, i);
					// Only a '+' next to a string literal becomes '||'. A T-SQL concatenation of
					// two string columns or parameters keeps '+', which SQLite treats as numeric
					// addition.
					if ((p >= 0 && tokens[p].Kind == Kind.Str) || (n >= 0 && tokens[n].Kind == Kind.Str))
						t.Text = "||";
				}
				else if (t.Kind == Kind.Word && w == "top")
				{
					string before = LowerAt(tokens, PrevSig(tokens, i));
					int n = NextSig(tokens, i);
					// Only TOP followed by a plain number is rewritten; a form such as top (@n)
					// passes through unchanged.
					if ((before == "select" || before == "distinct") && n >= 0 && tokens[n].Kind == Kind.Num)
					{
						string limit = tokens[n].Text;
						t.Text = "";
						tokens[n].Text = "";
						int depth = 0, end = n + 1;
						for (; end < tokens.Count; end++)
						{
							if (tokens[end].Text == "(") depth++;
							if (tokens[end].Text == ")" && --depth < 0) break;
						}
						tokens.Insert(end, new Token(Kind.Space, " limit " + limit + " "));
					}
				}
				else if (t.Kind == Kind.Word && w == "identity" && LowerAt(tokens, NextSig(tokens, i)) == "(")
				{
					int type = PrevSig(tokens, i);
					int close = i;
					while (close < tokens.Count && tokens[close].Text != ")") close++;
					// The seed and increment of identity(s,i) are dropped. Autoincrement in SQLite
					// counts from 1 in steps of one, so identity(100,5) would start at 1 rather
					// than 100.
					for (int k = i + 1; k <= close && k < tokens.Count; k++) tokens[k].Text = "";
					if (type >= 0) tokens[type].Text = "integer";
					t.Text = "primary key autoincrement";
					int primary = NextSig(tokens, close);
					int key = NextSig(tokens, primary);
					if (LowerAt(tokens, primary) == "primary" && LowerAt(tokens, key) == "key")
					{
						tokens[primary].Text = "";
						tokens[key].Text = "";
					}
				}
			}
			//T-SQL 中数字后面可以紧接关键字（"=0ORDER BY"），SQLite 要求分开
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < tokens.Count; i++)
			{
				if (i > 0 && tokens[i - 1].Kind == Kind.Num && tokens[i].Kind == Kind.Word && tokens[i - 1].Text != "")
					sb.Append(' ');
				sb.Append(tokens[i].Text);
			}
			return sb.ToString().Trim();
		}

		public static string Translate(string text)
		{
			StringBuilder sb = new StringBuilder();
			foreach (List<Token> statement in Split(Lex(text)))
			{
				string sql = Rewrite(statement);
				if (sql.Length > 0)
					sb.Append(sql).Append(";\n");
			}
			return sb.ToString();
		}

		//"create procedure 名称 @p1 类型, ... as 一条语句"，不是存储过程时返回 null
		public static Procedure ParseProcedure(string text)
		{
			List<Token> tokens = Lex(text);
			int i = NextSig(tokens, -1);
			if (LowerAt(tokens, i) != "create") return null;
			i = NextSig(tokens, i);
			if (LowerAt(tokens, i) != "procedure" && LowerAt(tokens, i) != "proc") return null;
			Procedure procedure = new Procedure();
			for (i = NextSig(tokens, i); i >= 0; i = NextSig(tokens, i))
			{
				Token t = tokens[i];
				if (t.Kind == Kind.Word && t.Lower == "as" && procedure.Name != null)
					break;
				if (t.Kind == Kind.Word && t.Text.StartsWith("@"))
				{
					procedure.Parameters.Add(t.Text);
					while (NextSig(tokens, i) >= 0 && tokens[NextSig(tokens, i)].Text != "," && LowerAt(tokens, NextSig(tokens, i)) != "as")
						i = NextSig(tokens, i);
				}
				else if (t.Kind == Kind.Word && procedure.Parameters.Count == 0)
					procedure.Name = t.Text.Trim('[', ']');
			}
			if (i < 0 || procedure.Name == null) return null;
			StringBuilder body = new StringBuilder();
			for (i++; i < tokens.Count; i++) body.Append(tokens[i].Text);
			procedure.Body = body.ToString().Trim();
			return procedure;
		}
	}
}
