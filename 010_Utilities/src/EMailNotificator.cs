/*
 * Sends mail through an SmtpClient built from EMailSettings, with addressing built by
 * EMailMessageSettings from the sender address held in EMailSettings. An instance keeps one client
 * that is rebuilt whenever settings are assigned. The parameterless constructor leaves settings,
 * message settings and client null, so both must be assigned before any HTML send. The static text
 * senders build a fresh client on each call and need no instance.
 */
using System;
using System.Net.Mail;

namespace Utilities
{
	public class EMailNotificator
	{
		private EMailSettings m_Settings;
		private EMailMessageSettings m_MsgSettings;
		private SmtpClient m_Client;

		public EMailSettings EMailSetting
		{
			// Assigning settings rebuilds the client at once, so a null value fails here rather
			// than at send time.
			set{m_Settings = value; m_Client = m_Settings.CreateSmtpClient();}
			get{return m_Settings;}
		}
		public EMailMessageSettings MsgSettings
		{
			set{m_MsgSettings = value;}
			get{return m_MsgSettings;}
		}
		public EMailNotificator(EMailSettings e_mailSettings, EMailMessageSettings msgSettings)
		{
			m_MsgSettings = msgSettings;
			m_Settings = e_mailSettings;
			m_Client = m_Settings.CreateSmtpClient();
		}
		public EMailNotificator()
		{
			m_MsgSettings = null;
			m_Settings = null;
			m_Client = null;
		}
		/// <summary>
		/// Needs both settings objects set; the sender address comes from the transport settings,
		/// not the message settings.
		/// </summary>
		private MailMessage CreateHtmlMailMessage(string htmlCode)
		{
			MailMessage msg = m_MsgSettings.CreateMailMessage(m_Settings.From);
			msg.Body = htmlCode;
			msg.IsBodyHtml = true;
			return msg;
		}
		private void Send(MailMessage msg)
		{
			// Only reachable when the parameterless constructor was used and no settings were
			// assigned.
			if (m_Client == null)
			{
				throw new ArgumentNullException("m_Client == null");
			}
			m_Client.Send(msg);
		}
		public bool SendHtmlMessage(string htmlCode)
		{
			using (MailMessage msg = CreateHtmlMailMessage(htmlCode))
			{
				Send(msg);
			}
			// Every completed send returns true; a failed send surfaces as an exception, never as
			// false.
			return true;
		}
		public bool SendHtmlMessage(string htmlCode, Attachment attach)
		{
			// A null attachment falls back to the plain send with no attachment list.
			if (attach != null) return SendHtmlMessage(htmlCode, new Attachment[]{attach});
			return SendHtmlMessage(htmlCode);
		}
		public bool SendHtmlMessage(string htmlCode, Attachment[] attachments)
		{
			// The using block disposes the message and with it every attachment added below, so
			// the caller cannot reuse those Attachment objects afterward.
			using (MailMessage msg = CreateHtmlMailMessage(htmlCode))
			{
				if (attachments != null)
				{
					foreach (Attachment attach in attachments)
					{
						msg.Attachments.Add(attach);
					}
				}
				Send(msg);
			}
			return true;
		}
		public static void SendTextMessage(EMailSettings settings, EMailMessageSettings msgSettings, string sMessage)
		{
			// Uses the subject stored in the message settings.
			SendTextMessage(settings, msgSettings, sMessage, msgSettings.Subject);
		}
		public static void SendTextMessage(EMailSettings settings, EMailMessageSettings msgSettings, string sMessage, string sSubject)
		{
			SmtpClient client = settings.CreateSmtpClient();
			using (MailMessage mm = msgSettings.CreateMailMessage(settings.From))
			{
				mm.Subject = sSubject;
				mm.Body = sMessage;
				client.Send(mm);
			}
		}
	}
}
