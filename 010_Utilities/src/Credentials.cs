/*
 * Holds the host, port, user name and password for a connection as a plain serializable object,
 * with the strings starting empty instead of null; ToNetworkCredential passes on only the user
 * name and password, so the caller must use host and port itself.
 */
using System;

namespace Utilities
{
	[Serializable]
	public class Credentials
	{
		public Credentials()
		{
		}

		public Credentials(string host, int port, string usr, string pwd)
		{
			mHost = host;
			mPort = port;
			mUsr = usr;
			mPwd = pwd;
		}

		private string mHost = String.Empty;
		private int mPort;
		private string mUsr = string.Empty;
		private string mPwd = string.Empty;

		public string Host
		{
			get { return mHost; }
			set { mHost = value; }
		}
		public int Port
		{
			get { return mPort; }
			set { mPort = value; }
		}
		public string User
		{
			get { return mUsr; }
			set { mUsr = value; }
		}
		public string Password
		{
			get { return mPwd; }
			set { mPwd = value; }
		}
		public System.Net.NetworkCredential ToNetworkCredential()
		{
			return new System.Net.NetworkCredential(this.mUsr, this.mPwd);
		}
	}
}
