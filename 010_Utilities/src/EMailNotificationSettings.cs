/*
 * Bundles the message settings used for e-mail notifications with an on/off switch and the
 * outcomes (failure, warning, success) that should trigger a message. The shorter constructors
 * chain to the full one and default to enabled, notifying on failure and warning but not on
 * success.
 */
namespace Utilities
{
  public class EMailNotificationSettings
  {
    private bool m_Enabled;
    public bool Enabled
    {
      get { return m_Enabled; }
      set { m_Enabled = value; }
    }

    /// <summary>
    /// Initialised here so the constructor can set the struct's fields in place. Because Reason is
    /// a struct, callers cannot assign NotifyReasons.OnFailure through the property and must read,
    /// modify and reassign the whole value.
    /// </summary>
    private Reason m_Notify = new Reason();
    public Reason NotifyReasons
    {
      get { return m_Notify; }
      set { m_Notify = value; }
    }

    private EMailMessageSettings m_MsgSettings;
    public EMailMessageSettings MsgSettings
    {
      get { return m_MsgSettings; }
      set { m_MsgSettings = value; }
    }

    public EMailNotificationSettings(EMailMessageSettings msgSettings)
      : this(msgSettings, true) { }
    public EMailNotificationSettings(EMailMessageSettings msgSettings, bool Enabled)
      : this(msgSettings, Enabled, true, true, false) { }
    public EMailNotificationSettings(EMailMessageSettings msgSettings, bool Enabled,
                                     bool onFailure, bool onWarning, bool onSuccess)
    {
      m_MsgSettings = msgSettings;
      m_Enabled = Enabled;
      m_Notify.OnFailure = onFailure;
      m_Notify.OnSuccess = onSuccess;
      m_Notify.OnWarning = onWarning;
    }

    /// <summary>
    /// Value type: each read of NotifyReasons yields a copy, and a default Reason has all three
    /// flags false.
    /// </summary>
    public struct Reason
    {
      private bool m_OnFailure;
      public bool OnFailure
      {
        get { return m_OnFailure; }
        set { m_OnFailure = value; }
      }
      private bool m_OnWarning;
      public bool OnWarning
      {
        get { return m_OnWarning; }
        set { m_OnWarning = value; }
      }
      private bool m_OnSuccess;
      public bool OnSuccess
      {
        get { return m_OnSuccess; }
        set { m_OnSuccess = value; }
      }
    }
  }
}
