// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Management.Smo, not the real
// library): the server, its databases and their tables as 006 MonitorSettings reads them, and the
// network browse, over System.Data.SqlClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
	public static class SmoApplication
	{
		/// <summary>
		/// The SQL servers "on the network": those that the application setting
		/// AvailableSqlServers lists, separated by semicolons. The Name column is the first.
		/// </summary>
		public static DataTable EnumAvailableSqlServers()
		{
			DataTable servers = new DataTable("SqlServers");
			servers.Columns.Add("Name", typeof(string));
			string setting = ConfigurationManager.AppSettings["AvailableSqlServers"] ?? "";
			foreach (string name in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				servers.Rows.Add(name.Trim());
			return servers;
		}
	}

	public class Server
	{
		public readonly ServerConnection ConnectionContext;
		public readonly DatabaseCollection Databases;

		public Server(string name)
		{
			Name = name;
			ConnectionContext = new ServerConnection(name);
			Databases = new DatabaseCollection(this);
		}

		public string Name { get; private set; }

		/// <summary>
		/// Ends every session that uses the database.
		/// </summary>
		public void KillAllProcesses(string databaseName)
		{
			List<long> sessions = new List<long>();
			SqlCommand select = new SqlCommand("SELECT spid FROM master..sysprocesses WHERE dbid = DB_ID(@name)", ConnectionContext.SqlConnectionObject);
			select.Parameters.AddWithValue("@name", databaseName);
			using (SqlDataReader reader = select.ExecuteReader())
				while (reader.Read())
					sessions.Add(Convert.ToInt64(reader.GetValue(0)));
			foreach (long spid in sessions)
				new SqlCommand("KILL " + spid, ConnectionContext.SqlConnectionObject).ExecuteNonQuery();
		}

		/// <summary>
		/// Drops the database; it throws when the database is missing or in use.
		/// </summary>
		public void KillDatabase(string database)
		{
			new SqlCommand("DROP DATABASE [" + database.Replace("]", "]]") + "]", ConnectionContext.SqlConnectionObject).ExecuteNonQuery();
			Databases.Refresh();
		}
	}

	/// <summary>
	/// The server's databases, read on first use; a name that isn't there reads them again.
	/// </summary>
	public sealed class DatabaseCollection
	{
		private readonly Server m_Server;
		private List<Database> m_Databases;

		internal DatabaseCollection(Server server)
		{
			m_Server = server;
		}

		public int Count
		{
			get { return list().Count; }
		}

		public Database this[int index]
		{
			get { return list()[index]; }
		}

		/// <summary>
		/// Null when the server has no database of that name.
		/// </summary>
		public Database this[string name]
		{
			get
			{
				Database found = list().Find(d => d.Name == name);
				if (found == null)
				{
					Refresh();
					found = list().Find(d => d.Name == name);
				}
				return found;
			}
		}

		public bool Contains(string name)
		{
			return this[name] != null;
		}

		internal void Refresh()
		{
			m_Databases = null;
		}

		private List<Database> list()
		{
			if (m_Databases == null)
			{
				List<Database> databases = new List<Database>();
				using (SqlDataReader reader = new SqlCommand("SELECT name, database_id FROM sys.databases", m_Server.ConnectionContext.SqlConnectionObject).ExecuteReader())
					while (reader.Read())
						databases.Add(new Database(m_Server, reader.GetString(0), Convert.ToInt32(reader.GetValue(1)) <= 4));
				m_Databases = databases;
			}
			return m_Databases;
		}
	}

	public class Database
	{
		private readonly Server m_Server;

		internal Database(Server server, string name, bool isSystemObject)
		{
			m_Server = server;
			Name = name;
			IsSystemObject = isSystemObject;
		}

		public string Name { get; private set; }

		/// <summary>
		/// master, tempdb, model and msdb: the databases numbered 1 to 4.
		/// </summary>
		public bool IsSystemObject { get; private set; }

		/// <summary>
		/// The user tables, read from the database at each call.
		/// </summary>
		public TableCollection Tables
		{
			get
			{
				List<Table> tables = new List<Table>();
				using (SqlConnection connection = m_Server.ConnectionContext.Open(Name))
				using (SqlDataReader reader = new SqlCommand("SELECT name FROM sys.tables", connection).ExecuteReader())
					while (reader.Read())
						tables.Add(new Table(reader.GetString(0)));
				return new TableCollection(tables);
			}
		}
	}

	public sealed class TableCollection : IEnumerable
	{
		private readonly List<Table> m_Tables;

		internal TableCollection(List<Table> tables)
		{
			m_Tables = tables;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Tables.GetEnumerator();
		}
	}

	public class Table
	{
		internal Table(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
