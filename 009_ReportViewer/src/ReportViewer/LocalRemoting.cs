using System;
using RVShared;

namespace ReportViewer
{
	/// <summary>
	/// The viewer's IPC endpoint: a second start reaches LRMediator there, and the Visio add-in the
	/// Notificator service.
	/// </summary>
	internal static class LocalRemoting
	{
		public const string PortName = "ReportViewerPortName";
		public const string NotificatorService = "ViewerNotificatorService";

		public static Utilities.IpcRemoting RemotingServer
		{
			get { return Utilities.IpcRemoting.ServerInstance(PortName); }
		}

		public static RemotingConfig RemotingConfig
		{
			get
			{
				RemotingConfig config = new RemotingConfig();
				config.PortName = PortName;
				config.NotificatorService = NotificatorService;
				return config;
			}
		}

		/// <summary>
		/// Only one process can open the port, so this tells the first start from a second one
		/// where a named mutex is not shared between processes (Mono).
		/// </summary>
		public static bool TryOpenServer()
		{
			try
			{
				return RemotingServer != null;
			}
			catch (Exception exc)
			{
				Utilities.Logger.LogException(exc);
				return false;
			}
		}
	}
}
