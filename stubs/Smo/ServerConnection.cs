// Stand-in for SQL Server Management Objects' connection (Microsoft.SqlServer.Management.Common,
// not the real library): the members 006 MonitorSettings calls, over System.Data.SqlClient.
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
	/// <summary>
	/// The connection of a Server. LoginSecure logs in with integrated security; ConnectAsUser
	/// passes the user's name and password along with it, as DBSettings.checkDB does.
	/// </summary>
	public sealed class ServerConnection
	{
		private readonly string m_ServerInstance;
		private SqlConnection m_Connection;

		public bool LoginSecure = true;
		public bool ConnectAsUser;
		public string ConnectAsUserName = "";
		public string ConnectAsUserPassword = "";

		public ServerConnection(string serverInstance)
		{
			m_ServerInstance = serverInstance;
		}

		/// <summary>
		/// Opens the connection to master; a wrong server name or a refused login throws.
		/// </summary>
		public void Connect()
		{
			Disconnect();
			m_Connection = Open("master");
		}

		public void Disconnect()
		{
			if (m_Connection != null)
				m_Connection.Dispose();
			m_Connection = null;
		}

		/// <summary>
		/// The open connection to master, opened on first use.
		/// </summary>
		internal SqlConnection SqlConnectionObject
		{
			get
			{
				if (m_Connection == null)
					Connect();
				return m_Connection;
			}
		}

		/// <summary>
		/// A new connection to the database, with this connection's login.
		/// </summary>
		internal SqlConnection Open(string database)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = m_ServerInstance;
			builder.InitialCatalog = database;
			builder.IntegratedSecurity = LoginSecure;
			if (ConnectAsUser)
			{
				builder.UserID = ConnectAsUserName;
				builder.Password = ConnectAsUserPassword;
			}
			SqlConnection connection = new SqlConnection(builder.ConnectionString);
			connection.Open();
			return connection;
		}
	}
}
