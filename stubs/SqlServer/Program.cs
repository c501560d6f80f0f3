// Stand-in for Microsoft SQL Server (not the real product): the entry point of a small TDS server
// on 127.0.0.1 that hands each statement to MariaDB.
using System;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>
	/// Usage: SqlServerStandIn.exe [--port N]. The port comes from --port, else SQLSERVER_PORT, else
	/// 14330; 0 picks a free one. SQLSERVER_MARIADB is the MySqlConnector connection string of the
	/// MariaDB server (default: root over the local socket). Runs until killed.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string port = Environment.GetEnvironmentVariable("SQLSERVER_PORT");
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--port")
					port = args[i + 1];

			TdsServer server = new TdsServer(string.IsNullOrEmpty(port) ? 14330 : int.Parse(port),
				Environment.GetEnvironmentVariable("SQLSERVER_MARIADB"));
			server.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + server.Port);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
