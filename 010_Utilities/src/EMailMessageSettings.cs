/*
 * Holds the recipients and subject of one e-mail and turns them into a System.Net.Mail.MailMessage
 * for a given sender. CreateMailMessage sets the sender, splits each of the To, Cc and Bcc strings
 * into addresses through FillAddressCollection, and then copies the subject. Clone gives a shallow
 * member copy, which is independent of the source because every field is an int or an immutable
 * string.
 */
using System;
using System.Xml.Serialization;
using System.Net.Mail;

namespace Utilities
{
  [Serializable()]
  public class EMailMessageSettings : System.ICloneable
  {
    private int m_id;
    public int ID
    {
      get { return m_id; }
      set { m_id = value; }
    }
    private string m_To;
    public string To
    {
      get { return m_To; }
      set { m_To = value; }
    }
    private string m_Subject;
    public string Subject
    {
      get { return m_Subject; }
      set { m_Subject = value; }
    }
    private string m_Cc;
    public string Cc
    {
      get { return m_Cc; }
      set { m_Cc = value; }
    }
    private string m_Bcc;
    public string Bcc
    {
      get { return m_Bcc; }
      set { m_Bcc = value; }
    }

    /// <summary>
    /// ID, Cc and Bcc keep their defaults (0 and null), and a null Cc or Bcc adds no addresses when
    /// the message is built.
    /// </summary>
    public EMailMessageSettings(string to, string subject)
    {
      m_To = to;
      m_Subject = subject;
    }

    /// <summary>
    /// Subject stays null, so the built message has a null subject.
    /// </summary>
    public EMailMessageSettings(string to) : this(to, null) { }

    public MailMessage CreateMailMessage(string from)
    {
      MailMessage result = new MailMessage();
      // MailAddress throws for a null, empty or malformed sender, so from must hold a valid
      // address before any recipients are added.
      result.From = new MailAddress(from);

      FillAddressCollection(m_To, result.To);
      FillAddressCollection(m_Cc, result.CC);
      FillAddressCollection(m_Bcc, result.Bcc);

      result.Subject = m_Subject;

      return result;
    }

    /// <summary>
    /// Comma and semicolon both separate addresses and empty pieces are skipped, so "a;;b," adds
    /// two entries, and a null or empty string adds none. Each piece is parsed by MailAddress,
    /// which throws on an invalid one and leaves the collection partly filled.
    /// </summary>
    private void FillAddressCollection(string addrString, MailAddressCollection addrCol)
    {
      if (String.IsNullOrEmpty(addrString)) return;
      string[] addresses = addrString.Split(new char[] { ',', ';' });
      foreach (string addressStr in addresses)
      {
        if (!String.IsNullOrEmpty(addressStr))
        {
          addrCol.Add(new MailAddress(addressStr));
        }
      }
    }

    #region ICloneable Members

    public object Clone()
    {
      return this.MemberwiseClone();
    }

    #endregion
  }
}
