/*
 * Describes an SMTP server connection and a sender address, and builds a configured SmtpClient
 * from them. Constructors that take a server name create a new Credentials with port 25, while
 * those that take a Credentials object use it as given. CreateSmtpClient then reads host, port,
 * user and timeout from this state.
 */
using System;
using System.Xml.Serialization;

using System.Net.Mail;

namespace Utilities
{
  public class EMailSettings
  {
    /// <summary>
    /// Milliseconds, so 100 seconds; SmtpClient.Timeout uses the same unit.
    /// </summary>
    public const int DEFAULT_TIMEOUT = 100000;
    public const int DEFAULT_PORT = 25;

    private int m_Timeout_ms = EMailSettings.DEFAULT_TIMEOUT;
    public int Timeout_ms
    {
      get { return m_Timeout_ms; }
      set { m_Timeout_ms = value; }
    }
    
    private Credentials m_Creds;
    public Credentials Credentials
    {
      get
      {
        return m_Creds;
      }
      set
      {
        m_Creds = value;
      }
    }

    /// <summary>
    /// Only the host is checked: any non-empty host counts as usable, whatever the port, user or
    /// sender.
    /// </summary>
    public bool IsCorrect()
    {
      return !String.IsNullOrEmpty(Credentials.Host);
    }

    private string m_From;
    public string From
    {
      get { return m_From; }
      set { m_From = value; }
    }

    public EMailSettings() {
      m_From = String.Empty;
      m_Creds = new Credentials();
      m_Creds.Port = DEFAULT_PORT;
    }
    
    public EMailSettings(string smtpServer, string from)
    {
      m_From = from;
      m_Creds = new Credentials();
      m_Creds.Host = smtpServer;
      m_Creds.Port = DEFAULT_PORT;
    }

    public EMailSettings(string smtpServer) : this(smtpServer, String.Empty) { }

    public EMailSettings(Credentials credentials, string from)
    {
      m_From = from;
      m_Creds = credentials;
    }

    public EMailSettings(Credentials credentials) : this(credentials, String.Empty) { }

    /// <summary>
    /// Login credentials are attached only when a user name is set; otherwise the client connects
    /// without them. Each call returns a new client.
    /// </summary>
    public SmtpClient CreateSmtpClient()
    {
      SmtpClient client = new SmtpClient(m_Creds.Host, m_Creds.Port);
      if (!String.IsNullOrEmpty(m_Creds.User))
      {
        client.Credentials = m_Creds.ToNetworkCredential();
      }
      client.Timeout = m_Timeout_ms;
      return client;
    }


  }
}
