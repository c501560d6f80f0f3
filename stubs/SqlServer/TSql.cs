// Stand-in for Microsoft SQL Server (not the real product): rewrites the T-SQL forms that the
// project sends and MariaDB (in its MSSQL sql_mode) does not take. Everything else passes as it is.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
	internal enum TokenKind { Word, Name, String, Number, Variable, Symbol, Raw }

	/// <summary>
	/// Name is a [bracketed] or "quoted" identifier, Raw is text already written for MariaDB.
	/// </summary>
	internal sealed class Token
	{
		public readonly TokenKind Kind;
		public readonly string Text;

		public Token(TokenKind kind, string text)
		{
			Kind = kind;
			Text = text;
		}

		public bool IsName
		{
			get { return Kind == TokenKind.Word || Kind == TokenKind.Name; }
		}

		public bool Is(string text)
		{
			return (Kind == TokenKind.Word || Kind == TokenKind.Symbol) && string.Equals(Text, text, StringComparison.OrdinalIgnoreCase);
		}
	}

	internal enum StatementKind { Sql, Use, Begin, Commit, Rollback, Exec, If, Nothing }

	/// <summary>
	/// Sql holds the MariaDB text; for Use the database, for Exec the procedure, whose Arguments
	/// pair a parameter name (null when given by position) with a MariaDB expression; for If the
	/// query of the condition, which runs Then when true.
	/// </summary>
	internal sealed class Statement
	{
		public readonly StatementKind Kind;
		public readonly string Sql;
		public List<KeyValuePair<string, string>> Arguments;
		public Statement Then;

		public Statement(StatementKind kind, string sql)
		{
			Kind = kind;
			Sql = sql;
		}
	}

	/// <summary>
	/// T-SQL that the stand-in does not take; it reaches the client as a SQL Server error.
	/// </summary>
	internal sealed class TSqlException : Exception
	{
		public TSqlException(string message) : base(message) { }
	}

	internal static class TSql
	{
		/// <summary>
		/// Tables and procedures of the current database, as sysobjects has them: id is a hash
		/// of the name, so object_id and OBJECTPROPERTY agree with it.
		/// </summary>
		private const string Objects = "SELECT TABLE_NAME AS name, CRC32(TABLE_NAME) & 2147483647 AS id, IF(TABLE_TYPE = 'VIEW', 'V', 'U') AS xtype FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() "
			+ "UNION ALL SELECT ROUTINE_NAME, CRC32(ROUTINE_NAME) & 2147483647, IF(ROUTINE_TYPE = 'PROCEDURE', 'P', 'FN') FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE()";

		/// <summary>
		/// The databases as sys.databases has them: database_id is 1 for master, else a hash of the
		/// name over the int range, so that two databases hardly ever share one (KILL by DB_ID).
		/// </summary>
		private const string Databases = "(SELECT SCHEMA_NAME AS name, CAST(IF(SCHEMA_NAME = 'master', 1, 5 + CRC32(SCHEMA_NAME) % 2147483643) AS INT) AS database_id FROM information_schema.SCHEMATA "
			+ "WHERE SCHEMA_NAME NOT IN ('information_schema', 'mysql', 'performance_schema', 'sys'))";

		/// <summary>
		/// Column types of CREATE TABLE, DECLARE and procedure parameters that MariaDB names otherwise.
		/// </summary>
		private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "image", "LONGBLOB" }, { "ntext", "LONGTEXT" }, { "text", "LONGTEXT" }, { "bit", "BOOLEAN" }, { "datetime", "DATETIME(3)" },
		};

		/// <summary>
		/// Words that start a statement or a clause: a batch starting with any other word calls a
		/// procedure, and a catalog view followed by one has no alias.
		/// </summary>
		private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "TRUNCATE", "WITH", "DECLARE", "SET", "IF", "WHILE",
			"BEGIN", "COMMIT", "ROLLBACK", "EXEC", "EXECUTE", "USE", "GRANT", "REVOKE", "PRINT", "RETURN", "KILL", "SAVE", "MERGE",
			"WHERE", "ORDER", "GROUP", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "ON", "UNION", "HAVING", "FOR",
		};

		/// <summary>
		/// A batch as MariaDB statements. CREATE or ALTER PROCEDURE takes the whole batch, as in
		/// T-SQL; other batches are split at semicolons.
		/// </summary>
		public static List<Statement> Translate(string batch)
		{
			List<Token> all = Tokenize(batch);
			dropSchemas(all);
			List<Statement> result = new List<Statement>();
			if (all.Count > 2 && (all[0].Is("CREATE") || all[0].Is("ALTER")) && (all[1].Is("PROC") || all[1].Is("PROCEDURE")))
			{
				if (all[0].Is("ALTER"))
					result.Add(new Statement(StatementKind.Sql, "DROP PROCEDURE IF EXISTS " + emit(all.GetRange(2, 1))));
				result.Add(new Statement(StatementKind.Sql, procedure(all)));
				return result;
			}
			foreach (List<Token> t in split(all, ";"))
				if (t.Count > 0)
					result.Add(statement(t, result.Count == 0));
			return result;
		}

		private static Statement statement(List<Token> t, bool first)
		{
			Token head = t[0];
			if (head.Is("USE") && t.Count == 2)
				return new Statement(StatementKind.Use, t[1].Text);
			if (head.Is("IF"))
			{
				int depth = 0, at = 1;
				for (; at < t.Count; at++)
				{
					if (t[at].Is("("))
						depth++;
					else if (t[at].Is(")"))
						depth--;
					else if (depth == 0 && at > 1 && t[at].Kind == TokenKind.Word && Keywords.Contains(t[at].Text) && !t[at].Is("SET"))
						break;
				}
				if (at == t.Count)
					throw new TSqlException("Incorrect syntax: IF without a statement");
				List<Token> condition = t.GetRange(1, at - 1);
				rewrite(condition, false);
				Statement result = new Statement(StatementKind.If, "SELECT " + emit(condition));
				result.Then = statement(t.GetRange(at, t.Count - at), false);
				return result;
			}
			if (head.Is("SET") && t.Count > 1 && t[1].Kind == TokenKind.Word && !t[1].Is("TRANSACTION"))
				return new Statement(StatementKind.Nothing, null);
			if (head.Is("BEGIN") && t.Count > 1 && (t[1].Is("TRAN") || t[1].Is("TRANSACTION")))
				return new Statement(StatementKind.Begin, null);
			if (head.Is("COMMIT"))
				return new Statement(StatementKind.Commit, null);
			if (head.Is("ROLLBACK"))
				return new Statement(StatementKind.Rollback, null);
			if (head.Is("EXEC") || head.Is("EXECUTE") || first && head.IsName && !Keywords.Contains(head.Text))
			{
				int at = head.Is("EXEC") || head.Is("EXECUTE") ? 1 : 0;
				if (at >= t.Count || !t[at].IsName)
					throw new TSqlException("Only EXEC of a procedure by name is served in a batch");
				Statement exec = new Statement(StatementKind.Exec, t[at].Text);
				exec.Arguments = new List<KeyValuePair<string, string>>();
				foreach (List<Token> a in split(t.GetRange(at + 1, t.Count - at - 1), ","))
				{
					if (a.Count == 0)
						continue;
					string name = null;
					if (a.Count > 2 && a[0].Kind == TokenKind.Variable && a[1].Is("="))
					{
						name = a[0].Text;
						a.RemoveRange(0, 2);
					}
					if (a.Count > 1 && (a[a.Count - 1].Is("OUTPUT") || a[a.Count - 1].Is("OUT")))
						a.RemoveAt(a.Count - 1);
					rewrite(a, false);
					exec.Arguments.Add(new KeyValuePair<string, string>(name, emit(a)));
				}
				return exec;
			}
			if (head.Is("CREATE") && t.Count > 2 && t[1].Is("DATABASE"))
				return new Statement(StatementKind.Sql, "CREATE DATABASE " + emit(t.GetRange(2, 1)));
			if (head.Is("DROP") && t.Count > 1 && t[1].Is("PROC"))
				t[1] = new Token(TokenKind.Word, "PROCEDURE");
			if (head.Is("CREATE") || head.Is("ALTER"))
				types(t);
			rewrite(t, false);
			return new Statement(StatementKind.Sql, emit(t));
		}

		/// <summary>
		/// CREATE PROCEDURE name @a type [= default] [OUTPUT], ... AS [BEGIN] statements; [END]
		/// becomes a MariaDB procedure whose parameters and variables are named _a; EXEC (string +
		/// @variable + ...) inside it becomes EXECUTE IMMEDIATE.
		/// </summary>
		private static string procedure(List<Token> t)
		{
			int bodyAt = 3;
			while (bodyAt < t.Count && !t[bodyAt].Is("AS"))
				bodyAt++;
			List<Token> header = t.GetRange(3, bodyAt - 3);
			if (header.Count > 1 && header[0].Is("(") && header[header.Count - 1].Is(")"))
				header = header.GetRange(1, header.Count - 2);
			List<string> parameters = new List<string>();
			foreach (List<Token> p in split(header, ","))
			{
				if (p.Count == 0 || p[0].Kind != TokenKind.Variable)
					continue;
				bool output = p[p.Count - 1].Is("OUTPUT") || p[p.Count - 1].Is("OUT");
				int end = p.FindIndex(k => k.Is("=") || k.Is("OUTPUT") || k.Is("OUT"));
				if (end > 0)
					p.RemoveRange(end, p.Count - end);
				types(p);
				rewrite(p, true);
				parameters.Add((output ? "INOUT " : "IN ") + emit(p));
			}

			List<Token> body = t.GetRange(bodyAt + 1, t.Count - bodyAt - 1);
			if (body.Count > 1 && body[0].Is("BEGIN") && body[body.Count - 1].Is("END"))
				body = body.GetRange(1, body.Count - 2);
			StringBuilder sql = new StringBuilder("CREATE PROCEDURE ").Append(emit(t.GetRange(2, 1)))
				.Append('(').Append(string.Join(", ", parameters)).Append(") BEGIN ");
			foreach (List<Token> s in split(body, ";"))
			{
				if (s.Count == 0 || s[0].Is("RETURN") || s[0].Is("SET") && s.Count > 1 && s[1].Kind == TokenKind.Word && !s[1].Is("TRANSACTION"))
					continue;
				if ((s[0].Is("EXEC") || s[0].Is("EXECUTE")) && s.Count > 1 && s[1].Is("("))
				{
					List<string> parts = new List<string>();
					foreach (List<Token> part in split(s.GetRange(2, close(s, 1) - 2), "+"))
					{
						rewrite(part, true);
						parts.Add(emit(part));
					}
					sql.Append("EXECUTE IMMEDIATE CONCAT(").Append(string.Join(", ", parts)).Append("); ");
					continue;
				}
				if (s[0].Is("DECLARE"))
					types(s);
				rewrite(s, true);
				sql.Append(emit(s)).Append("; ");
			}
			return sql.Append("END").ToString();
		}

		/// <summary>
		/// Maps the column types named in Types, (max) sizes and IDENTITY; drops CLUSTERED,
		/// NONCLUSTERED and ON [PRIMARY]. A type is a word that follows a column or variable name.
		/// </summary>
		private static void types(List<Token> t)
		{
			for (int i = 1; i < t.Count; i++)
			{
				Token k = t[i];
				if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED"))
				{
					t.RemoveAt(i--);
					continue;
				}
				if ((k.Is("ON") || k.Is("TEXTIMAGE_ON")) && i + 1 < t.Count && t[i + 1].Kind == TokenKind.Name && t[i + 1].Text == "PRIMARY")
				{
					t.RemoveRange(i--, 2);
					continue;
				}
				if (k.Kind != TokenKind.Word || !t[i - 1].IsName && t[i - 1].Kind != TokenKind.Variable)
					continue;
				string mapped;
				if (i + 3 < t.Count && t[i + 1].Is("(") && t[i + 2].Is("max") && t[i + 3].Is(")"))
				{
					t.RemoveRange(i + 1, 3);
					t[i] = new Token(TokenKind.Word, k.Is("varbinary") ? "LONGBLOB" : "LONGTEXT");
				}
				else if (k.Is("IDENTITY"))
				{
					if (i + 1 < t.Count && t[i + 1].Is("("))
						t.RemoveRange(i + 1, close(t, i + 1) - i);
					t[i] = new Token(TokenKind.Word, "AUTO_INCREMENT");
				}
				else if (Types.TryGetValue(k.Text, out mapped))
					t[i] = new Token(TokenKind.Word, mapped);
			}
		}

		/// <summary>
		/// TOP n, the catalog views sysobjects, sys.objects, sys.tables, sys.procedures,
		/// sys.databases and sysprocesses, object_id(), DB_ID() and OBJECTPROPERTY(); in a procedure
		/// @variable becomes _variable.
		/// </summary>
		private static void rewrite(List<Token> t, bool inProcedure)
		{
			top(t);
			for (int i = 0; i < t.Count; i++)
			{
				Token k = t[i];
				if (inProcedure && k.Kind == TokenKind.Variable && !k.Text.StartsWith("@@"))
				{
					t[i] = new Token(TokenKind.Word, "_" + k.Text.Substring(1));
					continue;
				}
				if (!k.IsName)
					continue;
				if (i + 1 < t.Count && t[i + 1].Is("(") && (k.Is("object_id") || k.Is("OBJECTPROPERTY") || k.Is("DB_ID")))
				{
					int end = close(t, i + 1);
					List<List<Token>> args = split(t.GetRange(i + 2, end - i - 2), ",");
					string property = args.Count > 1 && args[1].Count == 1 ? args[1][0].Text : "";
					rewrite(args[0], inProcedure);
					string arg = emit(args[0]);
					string sql;
					if (k.Is("DB_ID"))
						sql = "(SELECT d_.database_id FROM " + Databases + " d_ WHERE d_.name = " + arg + ")";
					else if (k.Is("object_id"))
						sql = "(SELECT q_.id_ FROM (SELECT id AS id_, name AS name_ FROM (" + Objects + ") o_) q_ WHERE q_.name_ = SUBSTRING_INDEX(REPLACE(REPLACE("
							+ arg + ", '[', ''), ']', ''), '.', -1))";
					else
					{
						string type = property.Equals("IsProcedure", StringComparison.OrdinalIgnoreCase) ? "P"
							: property.Equals("IsUserTable", StringComparison.OrdinalIgnoreCase) || property.Equals("IsTable", StringComparison.OrdinalIgnoreCase) ? "U"
							: property.Equals("IsView", StringComparison.OrdinalIgnoreCase) ? "V" : null;
						sql = type == null ? "NULL" : "(SELECT q_.xtype_ = '" + type + "' FROM (SELECT id AS id_, xtype AS xtype_ FROM (" + Objects + ") o_) q_ WHERE q_.id_ = " + arg + ")";
					}
					t.RemoveRange(i, end - i + 1);
					t.Insert(i, new Token(TokenKind.Raw, sql));
					continue;
				}

				int at = i;
				if (k.Text.Equals("master", StringComparison.OrdinalIgnoreCase) && i + 2 < t.Count && t[i + 1].Is("."))
					at = i + 2;
				string view = t[at].Text.ToLowerInvariant();
				int length = 1;
				if (view == "sys" && at + 2 < t.Count && t[at + 1].Is("."))
				{
					view = "sys." + t[at + 2].Text.ToLowerInvariant();
					length = 3;
				}
				string derived;
				switch (view)
				{
					case "sysobjects":
					case "sys.objects": derived = "(SELECT name, id, id AS object_id, xtype, xtype AS type FROM (" + Objects + ") o_)"; break;
					case "sys.tables": derived = "(SELECT name, id AS object_id FROM (" + Objects + ") o_ WHERE xtype = 'U')"; break;
					case "sys.procedures": derived = "(SELECT name, id AS object_id FROM (" + Objects + ") o_ WHERE xtype = 'P')"; break;
					case "sys.databases": derived = Databases; break;
					case "sysprocesses":
					case "sys.sysprocesses": derived = "(SELECT p_.ID AS spid, d_.database_id AS dbid FROM information_schema.PROCESSLIST p_ LEFT JOIN " + Databases + " d_ ON d_.name = p_.DB)"; break;
					default: continue;
				}
				int next = at + length;
				bool aliased = next < t.Count && (t[next].Is("AS") || t[next].Kind == TokenKind.Name || t[next].Kind == TokenKind.Word && !Keywords.Contains(t[next].Text));
				t.RemoveRange(i, next - i);
				t.Insert(i, new Token(TokenKind.Raw, aliased ? derived : derived + " AS `" + view.Substring(view.IndexOf('.') + 1) + "`"));
			}
		}

		/// <summary>
		/// SELECT/UPDATE/DELETE [DISTINCT] TOP n|(n) ... becomes ... LIMIT n at the end of that
		/// query, its closing parenthesis or the statement's end.
		/// </summary>
		private static void top(List<Token> t)
		{
			for (int i = 0; i < t.Count; i++)
			{
				if (!t[i].Is("SELECT") && !t[i].Is("UPDATE") && !t[i].Is("DELETE"))
					continue;
				int at = i + 1;
				if (at < t.Count && (t[at].Is("DISTINCT") || t[at].Is("ALL")))
					at++;
				if (at + 1 >= t.Count || !t[at].Is("TOP"))
					continue;
				int end = t[at + 1].Is("(") ? close(t, at + 1) + 1 : at + 2;
				List<Token> count = t[at + 1].Is("(") ? t.GetRange(at + 2, end - at - 3) : t.GetRange(at + 1, 1);
				if (end < t.Count && (t[end].Is("PERCENT") || t[end].Is("WITH") && end + 1 < t.Count && t[end + 1].Is("TIES")))
					throw new TSqlException("TOP ... PERCENT and WITH TIES are not served by the stand-in");
				t.RemoveRange(at, end - at);
				int depth = 0, limitAt = at;
				for (; limitAt < t.Count; limitAt++)
				{
					if (t[limitAt].Is("("))
						depth++;
					else if (t[limitAt].Is(")") && depth-- == 0)
						break;
				}
				t.Insert(limitAt, new Token(TokenKind.Word, "LIMIT"));
				t.InsertRange(limitAt + 1, count);
			}
		}

		/// <summary>
		/// dbo.name becomes name and db..name db.name: one MariaDB database holds one schema.
		/// </summary>
		private static void dropSchemas(List<Token> t)
		{
			for (int i = 0; i + 1 < t.Count; i++)
			{
				if (t[i].IsName && t[i].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 1].Is("."))
					t.RemoveRange(i--, 2);
				else if (t[i].Is(".") && t[i + 1].Is("."))
					t.RemoveAt(i + 1);
			}
		}

		/// <summary>
		/// Splits at a separator outside parentheses.
		/// </summary>
		private static List<List<Token>> split(List<Token> t, string separator)
		{
			List<List<Token>> parts = new List<List<Token>> { new List<Token>() };
			int depth = 0;
			foreach (Token k in t)
			{
				if (k.Is("("))
					depth++;
				else if (k.Is(")"))
					depth--;
				if (depth == 0 && k.Is(separator))
					parts.Add(new List<Token>());
				else
					parts[parts.Count - 1].Add(k);
			}
			return parts;
		}

		private static int close(List<Token> t, int open)
		{
			int depth = 0;
			for (int i = open; i < t.Count; i++)
			{
				if (t[i].Is("("))
					depth++;
				else if (t[i].Is(")") && --depth == 0)
					return i;
			}
			throw new TSqlException("Incorrect syntax: a parenthesis is not closed");
		}

		public static List<Token> Tokenize(string s)
		{
			List<Token> t = new List<Token>();
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				char n = i + 1 < s.Length ? s[i + 1] : '\0';
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (c == '-' && n == '-')
				{
					while (i < s.Length && s[i] != '\n')
						i++;
					continue;
				}
				if (c == '/' && n == '*')
				{
					int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? s.Length : end + 2;
					continue;
				}
				if ((c == 'N' || c == 'n') && n == '\'')
					c = s[++i];
				int start = i;
				if (c == '\'' || c == '[' || c == '"')
				{
					char closing = c == '[' ? ']' : c;
					StringBuilder text = new StringBuilder();
					for (i++; ; i++)
					{
						if (i >= s.Length)
							throw new TSqlException("Unclosed quotation mark after the character string '" + text + "'.");
						if (s[i] != closing)
							text.Append(s[i]);
						else if (i + 1 < s.Length && s[i + 1] == closing)
							text.Append(s[i++]);
						else
							break;
					}
					i++;
					t.Add(new Token(c == '\'' ? TokenKind.String : TokenKind.Name, text.ToString()));
				}
				else if (c == '@' || c == '_' || c == '#' || char.IsLetter(c))
				{
					for (i++; i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0); i++) { }
					t.Add(new Token(c == '@' ? TokenKind.Variable : TokenKind.Word, s.Substring(start, i - start)));
				}
				else if (char.IsDigit(c) || c == '.' && char.IsDigit(n))
				{
					for (i++; i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || (s[i] == '+' || s[i] == '-') && (s[i - 1] == 'e' || s[i - 1] == 'E') && s[start] != '0'); i++) { }
					t.Add(new Token(TokenKind.Number, s.Substring(start, i - start)));
				}
				else
				{
					string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
					int length = two == "<>" || two == "!=" || two == "<=" || two == ">=" ? 2 : 1;
					t.Add(new Token(TokenKind.Symbol, s.Substring(i, length)));
					i += length;
				}
			}
			return t;
		}

		/// <summary>
		/// Names go out in backquotes, strings with MariaDB's escapes.
		/// </summary>
		private static string emit(List<Token> t)
		{
			StringBuilder sql = new StringBuilder();
			Token previous = null;
			foreach (Token k in t)
			{
				if (previous != null && !previous.Is("(") && !previous.Is(".") && !k.Is(")") && !k.Is(",") && !k.Is(".")
					&& !(k.Is("(") && (previous.IsName || previous.Kind == TokenKind.Raw)))
					sql.Append(' ');
				if (k.Kind == TokenKind.Name)
					sql.Append('`').Append(k.Text.Replace("`", "``")).Append('`');
				else if (k.Kind == TokenKind.String)
					sql.Append('\'').Append(k.Text.Replace("\\", "\\\\").Replace("'", "''")).Append('\'');
				else
					sql.Append(k.Text);
				previous = k;
			}
			return sql.ToString();
		}
	}
}
