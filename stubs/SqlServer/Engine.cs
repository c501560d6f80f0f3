// Stand-in for Microsoft SQL Server (not the real product): runs a session's batches, RPCs and
// transaction requests on its own MariaDB connection and writes the results as TDS tokens.
using System;
using System.Collections.Generic;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn
{
	internal sealed class Engine : IDisposable
	{
		private static readonly string[] Isolation = { null, "READ UNCOMMITTED", "READ COMMITTED", "REPEATABLE READ", "SERIALIZABLE", "REPEATABLE READ" };
		private static long s_LastTransaction;

		private readonly MySqlConnection m_Db;
		private long m_Transaction;

		/// <summary>
		/// Throws MySqlException when the database does not exist.
		/// </summary>
		public Engine(string mariaDb, string database)
		{
			m_Db = new MySqlConnection(mariaDb);
			m_Db.Open();
			try
			{
				m_Db.ChangeDatabase(database);
				nonQuery("SET SESSION sql_mode = 'MSSQL', SESSION autocommit = 1");
			}
			catch
			{
				m_Db.Dispose();
				throw;
			}
		}

		/// <summary>
		/// A session that ends rolls its open transaction back, as SQL Server does when a client
		/// leaves; else the pooled MariaDB connection would keep it, and its locks, open. A KILLed
		/// session's connection is gone, and its transaction with it: the rollback fails, whichever
		/// way (a MariaDB error, a closed socket).
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (m_Transaction != 0)
					nonQuery("ROLLBACK");
			}
			catch (Exception)
			{
			}
			m_Db.Dispose();
		}

		/// <summary>
		/// A pooled connection handed on: its open transaction (unless kept) ends, and the login's
		/// database is current again.
		/// </summary>
		public void Reset(string database, bool rollback)
		{
			if (rollback && m_Transaction != 0)
			{
				nonQuery("ROLLBACK");
				m_Transaction = 0;
			}
			if (m_Db.Database != database)
				m_Db.ChangeDatabase(database);
		}

		public void Batch(string text, TdsWriter w)
		{
			bool ok = run(text, null, w, TdsWriter.Done_);
			w.Done(TdsWriter.Done_, ok ? 0 : TdsWriter.DoneError, 0, 0);
		}

		/// <summary>
		/// sp_executesql (by id 10 or by name) runs its statement with the named values; any
		/// other name is a stored procedure, called with its parameters by name or position.
		/// </summary>
		public void Rpc(TdsReader r, TdsWriter w)
		{
			int nameLength = r.UShort();
			string name = nameLength != 0xFFFF ? r.UnicodeString(nameLength) : r.UShort() == 10 ? "sp_executesql" : "";
			r.UShort();
			List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
			while (!r.AtEnd)
			{
				string parameter = r.BVarChar();
				r.Byte();
				values.Add(new KeyValuePair<string, object>(parameter, r.TypedValue()));
			}
			name = name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']');

			bool ok;
			if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
				ok = run((string)values[0].Value, values.GetRange(Math.Min(2, values.Count), values.Count - Math.Min(2, values.Count)), w, TdsWriter.DoneInProc);
			else
			{
				List<KeyValuePair<string, string>> arguments = new List<KeyValuePair<string, string>>();
				List<KeyValuePair<string, object>> bound = new List<KeyValuePair<string, object>>();
				for (int i = 0; i < values.Count; i++)
				{
					arguments.Add(new KeyValuePair<string, string>(values[i].Key, "@p" + i));
					bound.Add(new KeyValuePair<string, object>("@p" + i, values[i].Value));
				}
				ok = guarded(w, delegate { query(call(name, arguments, bound), bound, w, TdsWriter.DoneInProc); });
			}
			w.ReturnStatus(ok ? 0 : -6);
			w.Done(TdsWriter.DoneProc, ok ? 0 : TdsWriter.DoneError, 0, 0);
		}

		/// <summary>
		/// Begin (with its isolation level), commit, rollback (to a savepoint when named) and save.
		/// </summary>
		public void TransactionRequest(TdsReader r, TdsWriter w)
		{
			int request = r.UShort();
			bool ok = guarded(w, delegate
			{
				switch (request)
				{
					case 5:
						int isolation = r.Byte();
						if (isolation > 0 && isolation < Isolation.Length)
							nonQuery("SET TRANSACTION ISOLATION LEVEL " + Isolation[isolation]);
						begin(w);
						break;
					case 7:
						finish(w, "COMMIT", 9);
						break;
					case 8:
						string savepoint = r.AtEnd ? "" : r.BVarChar();
						if (savepoint.Length > 0)
							nonQuery("ROLLBACK TO SAVEPOINT `" + savepoint.Replace("`", "``") + "`");
						else
							finish(w, "ROLLBACK", 10);
						break;
					case 9:
						nonQuery("SAVEPOINT `" + r.BVarChar().Replace("`", "``") + "`");
						break;
					default:
						throw new TSqlException("Transaction manager request " + request + " is not served");
				}
			});
			w.Done(TdsWriter.Done_, ok ? 0 : TdsWriter.DoneError, 0, 0);
		}

		private bool run(string text, List<KeyValuePair<string, object>> values, TdsWriter w, byte done)
		{
			return guarded(w, delegate
			{
				foreach (Statement s in TSql.Translate(text))
					execute(s, values, w, done);
			});
		}

		private void execute(Statement s, List<KeyValuePair<string, object>> values, TdsWriter w, byte done)
		{
			switch (s.Kind)
			{
				case StatementKind.Nothing:
					break;
				case StatementKind.If:
					using (MySqlCommand condition = command(s.Sql, values))
					{
						object value = condition.ExecuteScalar();
						if (value != null && !(value is DBNull) && Convert.ToInt64(value) != 0)
							execute(s.Then, values, w, done);
					}
					break;
				case StatementKind.Use:
					string old = m_Db.Database;
					m_Db.ChangeDatabase(s.Sql);
					w.EnvChange(1, s.Sql, old);
					w.Done(done, TdsWriter.DoneMore, 0, 0);
					break;
				case StatementKind.Begin:
					begin(w);
					w.Done(done, TdsWriter.DoneMore, 0, 0);
					break;
				case StatementKind.Commit:
				case StatementKind.Rollback:
					finish(w, s.Kind == StatementKind.Commit ? "COMMIT" : "ROLLBACK", s.Kind == StatementKind.Commit ? 9 : 10);
					w.Done(done, TdsWriter.DoneMore, 0, 0);
					break;
				case StatementKind.Exec:
					query(call(s.Sql, s.Arguments, values), values, w, done);
					break;
				default:
					query(s.Sql, values, w, done);
					break;
			}
		}

		/// <summary>
		/// Runs the action; a MariaDB error or untranslatable T-SQL becomes an ERROR token.
		/// </summary>
		private static bool guarded(TdsWriter w, Action action)
		{
			try
			{
				action();
				return true;
			}
			catch (Exception e) when (e is MySqlException || e is TSqlException)
			{
				int number = 50000;
				MySqlException m = e as MySqlException;
				if (m != null)
				{
					switch (m.Number)
					{
						case 1146: number = 208; break;
						case 1054: number = 207; break;
						case 1064: number = 102; break;
						case 1062: number = 2627; break;
						case 1305: number = 2812; break;
						case 1049: number = 911; break;
						case 1050: number = 2714; break;
						case 1007: number = 1801; break;
						case 1008: number = 3701; break;
					}
				}
				w.Message(TdsWriter.ErrorToken, number, 16, e.Message);
				return false;
			}
		}

		/// <summary>
		/// CALL text for a procedure: arguments by name go to the procedure's parameter of that
		/// name (_name in MariaDB), the others in order; missing ones are NULL.
		/// </summary>
		private string call(string procedure, List<KeyValuePair<string, string>> arguments, List<KeyValuePair<string, object>> values)
		{
			List<string> names = new List<string>();
			using (MySqlCommand cmd = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() "
				+ "AND SPECIFIC_NAME = @procedure AND ROUTINE_TYPE = 'PROCEDURE' AND PARAMETER_MODE IS NOT NULL ORDER BY ORDINAL_POSITION", m_Db))
			{
				cmd.Parameters.AddWithValue("@procedure", procedure);
				using (MySqlDataReader r = cmd.ExecuteReader())
					while (r.Read())
						names.Add(r.GetString(0).TrimStart('_').ToLowerInvariant());
			}
			List<string> sql = new List<string>(names.Count);
			foreach (string unused in names)
				sql.Add("NULL");
			int position = 0;
			foreach (KeyValuePair<string, string> a in arguments)
			{
				int index = string.IsNullOrEmpty(a.Key) ? position++ : names.IndexOf(a.Key.TrimStart('@').ToLowerInvariant());
				if (index < 0 || index >= sql.Count)
					throw new TSqlException("Procedure or function " + procedure + " has no parameter " + (string.IsNullOrEmpty(a.Key) ? "at position " + index : a.Key) + ".");
				sql[index] = a.Value;
			}
			return "CALL `" + procedure.Replace("`", "``") + "`(" + string.Join(", ", sql) + ")";
		}

		/// <summary>
		/// Sends each result set (COLMETADATA, ROWs, DONE with the row count), or for a statement
		/// without one, a DONE with the rows that INSERT, UPDATE or DELETE touched.
		/// </summary>
		private void query(string sql, List<KeyValuePair<string, object>> values, TdsWriter w, byte done)
		{
			using (MySqlCommand cmd = command(sql, values))
			{
				using (MySqlDataReader r = cmd.ExecuteReader())
				{
					bool results = false;
					do
					{
						if (r.FieldCount == 0)
							continue;
						results = true;
						var schema = r.GetColumnSchema();
						List<Column> columns = new List<Column>();
						for (int i = 0; i < r.FieldCount; i++)
							columns.Add(new Column(r.GetName(i), r.GetFieldType(i), schema[i].ColumnSize ?? -1, schema[i].NumericPrecision, schema[i].NumericScale));
						w.ColumnMetadata(columns);
						object[] row = new object[r.FieldCount];
						long rows = 0;
						for (; r.Read(); rows++)
						{
							r.GetValues(row);
							w.Row(columns, row);
						}
						w.Done(done, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CmdSelect, rows);
					} while (r.NextResult());
					if (!results)
					{
						string verb = sql.Substring(0, Math.Min(6, sql.Length)).ToUpperInvariant();
						bool counted = r.RecordsAffected >= 0 && (verb == "INSERT" || verb == "UPDATE" || verb == "DELETE");
						w.Done(done, TdsWriter.DoneMore | (counted ? TdsWriter.DoneCount : 0), TdsWriter.CmdInsert, counted ? r.RecordsAffected : 0);
					}
				}
			}
		}

		private MySqlCommand command(string sql, List<KeyValuePair<string, object>> values)
		{
			MySqlCommand result = new MySqlCommand(sql, m_Db);
			if (values != null)
				foreach (KeyValuePair<string, object> v in values)
					result.Parameters.AddWithValue(v.Key, v.Value);
			return result;
		}

		private void nonQuery(string sql)
		{
			using (MySqlCommand cmd = new MySqlCommand(sql, m_Db))
				cmd.ExecuteNonQuery();
		}

		private void begin(TdsWriter w)
		{
			nonQuery("START TRANSACTION");
			m_Transaction = Interlocked.Increment(ref s_LastTransaction);
			w.EnvChange(8, BitConverter.GetBytes(m_Transaction), new byte[0]);
		}

		private void finish(TdsWriter w, string sql, int change)
		{
			nonQuery(sql);
			w.EnvChange(change, new byte[0], BitConverter.GetBytes(m_Transaction));
			m_Transaction = 0;
		}
	}
}
