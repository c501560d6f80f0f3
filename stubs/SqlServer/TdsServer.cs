// Stand-in for Microsoft SQL Server (not the real product): a TDS 7.4 listener on 127.0.0.1 for the
// managed System.Data.SqlClient, with the integrated-security (SPNEGO/NTLM) login. Statements are
// run by MariaDB (Engine), one MariaDB database per SQL Server database.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn
{
	/// <summary>
	/// Accepts connections on a loopback port; each runs on its own thread until the client leaves.
	/// </summary>
	public sealed class TdsServer : IDisposable
	{
		public const string DefaultMariaDb = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root";

		private readonly TcpListener m_Listener;
		private readonly string m_MariaDb;
		private int m_Spid = 50;

		/// <summary>
		/// Port 0 picks a free port; a null or empty MariaDB connection string uses DefaultMariaDb.
		/// </summary>
		public TdsServer(int port, string mariaDbConnectionString)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			// One MariaDB connection per session, unpooled: KILL of a session's spid must not reach
			// an idle pooled connection that another session takes next.
			m_MariaDb = new MySqlConnectionStringBuilder(string.IsNullOrEmpty(mariaDbConnectionString) ? DefaultMariaDb : mariaDbConnectionString)
			{ AllowUserVariables = true, Database = "", Pooling = false }.ConnectionString;
		}

		public int Port
		{
			get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
		}

		/// <summary>
		/// Creates the "master" database if MariaDB lacks it, then listens.
		/// </summary>
		public void Start()
		{
			using (MySqlConnection db = new MySqlConnection(m_MariaDb))
			{
				db.Open();
				new MySqlCommand("CREATE DATABASE IF NOT EXISTS master", db).ExecuteNonQuery();
			}
			m_Listener.Start();
			Thread accept = new Thread(acceptLoop);
			accept.IsBackground = true;
			accept.Start();
		}

		public void Dispose()
		{
			m_Listener.Stop();
		}

		private void acceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = m_Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				TdsSession session = new TdsSession(client, m_MariaDb, Interlocked.Increment(ref m_Spid));
				Thread thread = new Thread(session.Run);
				thread.IsBackground = true;
				thread.Start();
			}
		}
	}

	/// <summary>
	/// One client connection: packets in, token streams out.
	/// </summary>
	internal sealed class TdsSession
	{
		private const byte PktBatch = 0x01, PktRpc = 0x03, PktReply = 0x04, PktAttention = 0x06,
			PktTransaction = 0x0E, PktLogin = 0x10, PktSspi = 0x11, PktPrelogin = 0x12;

		private readonly TcpClient m_Client;
		private readonly Stream m_Stream;
		private readonly string m_MariaDb;
		private readonly int m_Spid;
		private int m_PacketSize = 4096;
		private Engine m_Engine;
		private string m_LoginDatabase;

		public TdsSession(TcpClient client, string mariaDb, int spid)
		{
			m_Client = client;
			m_Stream = client.GetStream();
			m_MariaDb = mariaDb;
			m_Spid = spid;
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte type, status;
					byte[] message = readMessage(out type, out status);
					TdsWriter reply = new TdsWriter();
					if ((status & 0x18) != 0 && m_Engine != null)
					{
						// RESETCONNECTION: a pooled connection is handed to a new user.
						m_Engine.Reset(m_LoginDatabase, (status & 0x10) == 0);
						reply.EnvChange(18, new byte[0], new byte[0]);
					}
					switch (type)
					{
						case PktPrelogin:
							send(preloginReply());
							continue;
						case PktLogin:
							if (!login(message))
								return;
							continue;
						case PktBatch:
							m_Engine.Batch(Encoding.Unicode.GetString(message, headersLength(message), message.Length - headersLength(message)), reply);
							break;
						case PktRpc:
							m_Engine.Rpc(new TdsReader(message, headersLength(message)), reply);
							break;
						case PktTransaction:
							m_Engine.TransactionRequest(new TdsReader(message, headersLength(message)), reply);
							break;
						case PktAttention:
							reply.Done(TdsWriter.Done_, TdsWriter.DoneAttention, 0, 0);
							break;
						default:
							throw new InvalidDataException("TDS packet type " + type + " is not served");
					}
					send(reply.ToArray());
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is EndOfStreamException || e is ObjectDisposedException))
					Console.Error.WriteLine("SQL Server stand-in: session " + m_Spid + ": " + e);
			}
			finally
			{
				if (m_Engine != null)
					m_Engine.Dispose();
				m_Client.Close();
			}
		}

		/// <summary>
		/// ALL_HEADERS, sent before batches, RPCs and transaction requests since TDS 7.2, is skipped.
		/// </summary>
		private static int headersLength(byte[] message)
		{
			return BitConverter.ToInt32(message, 0);
		}

		/// <summary>
		/// Version 11.0.2100, no encryption, no MARS.
		/// </summary>
		private static byte[] preloginReply()
		{
			byte[][] options = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			MemoryStream data = new MemoryStream();
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				data.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length }, 0, 5);
				offset += options[i].Length;
			}
			data.WriteByte(0xFF);
			foreach (byte[] option in options)
				data.Write(option, 0, option.Length);
			return data.ToArray();
		}

		/// <summary>
		/// LOGIN7: SQL logins and integrated security (an NTLM token, bare or in SPNEGO, answered
		/// with a challenge) are accepted; the database must exist in MariaDB.
		/// </summary>
		private bool login(byte[] p)
		{
			TdsReader r = new TdsReader(p, 0);
			int requestedPacketSize = BitConverter.ToInt32(p, 8);
			string database = r.LoginString(68);
			if ((p[25] & 0x80) != 0)
			{
				int sspiLength = BitConverter.ToUInt16(p, 80);
				if (sspiLength == 0xFFFF)
					sspiLength = BitConverter.ToInt32(p, 90);
				byte[] negotiate = new byte[sspiLength];
				Buffer.BlockCopy(p, BitConverter.ToUInt16(p, 78), negotiate, 0, sspiLength);
				byte[] challenge = Ntlm.Challenge(negotiate);
				TdsWriter sspi = new TdsWriter();
				sspi.Byte(0xED);
				sspi.UShort(challenge.Length);
				sspi.Bytes(challenge);
				send(sspi.ToArray());
				byte type, status;
				readMessage(out type, out status);
				if (type != PktSspi)
					throw new InvalidDataException("SSPI answer expected, got packet type " + type);
			}

			if (database.Length == 0)
				database = "master";
			TdsWriter reply = new TdsWriter();
			try
			{
				m_Engine = new Engine(m_MariaDb, database);
			}
			catch (MySqlException e)
			{
				reply.Message(TdsWriter.ErrorToken, 4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed. (" + e.Message + ")");
				reply.Done(TdsWriter.Done_, TdsWriter.DoneError, 0, 0);
				send(reply.ToArray());
				return false;
			}
			m_LoginDatabase = database;
			reply.EnvChange(1, database, "master");
			reply.EnvChange(7, TdsWriter.Collation, new byte[0]);
			reply.EnvChange(2, "us_english", "");
			byte[] name = Encoding.Unicode.GetBytes("Microsoft SQL Server");
			reply.Byte(0xAD);
			reply.UShort(1 + 4 + 1 + name.Length + 4);
			reply.Byte(1);
			reply.Bytes(new byte[] { 0x74, 0, 0, 4, (byte)(name.Length / 2) });
			reply.Bytes(name);
			reply.Bytes(new byte[] { 11, 0, 0x08, 0x34 });
			int packetSize = requestedPacketSize >= 512 && requestedPacketSize <= 32767 ? requestedPacketSize : 4096;
			reply.EnvChange(4, packetSize.ToString(), m_PacketSize.ToString());
			reply.Done(TdsWriter.Done_, 0, 0, 0);
			send(reply.ToArray());
			m_PacketSize = packetSize;
			return true;
		}

		private byte[] readMessage(out byte type, out byte status)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			status = 0;
			bool first = true;
			while (true)
			{
				readExact(header, 8);
				if (first)
				{
					type = header[0];
					status = header[1];
					first = false;
				}
				int length = (header[2] << 8 | header[3]) - 8;
				byte[] body = new byte[length];
				readExact(body, length);
				message.Write(body, 0, length);
				if ((header[1] & 1) != 0)
					return message.ToArray();
			}
		}

		private void readExact(byte[] buffer, int count)
		{
			for (int done = 0; done < count; )
			{
				int n = m_Stream.Read(buffer, done, count - done);
				if (n <= 0)
					throw new EndOfStreamException();
				done += n;
			}
		}

		private void send(byte[] data)
		{
			int offset = 0;
			byte packetId = 1;
			do
			{
				int n = Math.Min(m_PacketSize - 8, data.Length - offset);
				byte[] packet = new byte[n + 8];
				packet[0] = PktReply;
				packet[1] = (byte)(offset + n >= data.Length ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				packet[4] = (byte)(m_Spid >> 8);
				packet[5] = (byte)m_Spid;
				packet[6] = packetId++;
				Buffer.BlockCopy(data, offset, packet, 8, n);
				m_Stream.Write(packet, 0, packet.Length);
				offset += n;
			} while (offset < data.Length);
		}
	}
}
