/*
 * Adapts a remote Notificator to IUserNotificator. Each call reselects the main message by the
 * code saved from the previous call, fires its event, then saves the code the notificator reports
 * afterwards, so every call works on the current main message. A cancel flag returned by the
 * notificator is turned into a CancelException, which ends the engine's run.
 */
using System;
using System.Text;
using Utilities;
using Cyleno.Messaging;
using Cyleno.Common;
using Log = Cyleno.Common.Log;
using RVShared;
using ReportWriters;
using VisioReport;

namespace VisioReportingAddin
{
    class UserNotificator : IUserNotificator
    {
        private Notificator m_Notificator;
        private string m_NotificationMessageCode;

        public UserNotificator(Notificator notificator)
        {
            m_Notificator = notificator;
            // Starts from the main message code the notificator holds when the wrapper is built.
            m_NotificationMessageCode = notificator.GetMainMessageCode();
        }

        public void LogNotificator()
        {
            string notificatorLog = m_Notificator.GetLogString();
            Log.Message(notificatorLog);
        }

        #region IUserNotificator Members

        public void AddLog(string message, string description)
        {
            m_Notificator.InitMainMessageByCode(m_NotificationMessageCode);
            bool cancel;
            // Progress.NotSpecified sends the text without a progress value.
            m_Notificator.FireRunning(message, description, (int)Progress.NotSpecified, out cancel);
            m_NotificationMessageCode = m_Notificator.GetMainMessageCode();
            if (cancel)
            {
                // Thrown only after the code is saved, so a later call still finds the right
                // message.
                throw new CancelException();
            }
        }

        public void SetProgress(int progress)
        {
            m_Notificator.InitMainMessageByCode(m_NotificationMessageCode);

            bool cancel;
            m_Notificator.FireRunning(progress, out cancel);
            m_NotificationMessageCode = m_Notificator.GetMainMessageCode();
            if (cancel)
            {
                throw new CancelException();
            }
        }

        public void AddLog(string message)
        {
            m_Notificator.InitMainMessageByCode(m_NotificationMessageCode);
            bool cancel;
            // The message also serves as its own description.
            m_Notificator.FireRunning(message, message, (int)Progress.NotSpecified, out cancel);
            m_NotificationMessageCode = m_Notificator.GetMainMessageCode();
            if (cancel)
            {
                throw new CancelException();
            }
        }

        /// <summary>
        /// Logs an error when the notificator ID is empty, adding the notificator's log string, or
        /// when it is null; it changes nothing.
        /// </summary>
        private void VerifyNotificator()
        {
            if (m_Notificator.ID == string.Empty)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("AddLog: m_Notificator.ID is empty.");
                sb.AppendLine(m_Notificator.GetLogString());
                Log.Error(sb.ToString());
            }

            if (m_Notificator.ID == null)
            {
                string message = "AddLog: m_Notificator.ID is null.";
                Log.Error(message);
            }
        }

        public void StopWorking(Result res, string msg)
        {
            m_Notificator.InitMainMessageByCode(m_NotificationMessageCode);

            // Any Result other than these three fires no message, but the result event below is
            // still fired.
            switch (res)
            {
                case Result.Failed:
                    m_Notificator.FireError(msg);
                    break;
                case Result.Succeed:
                    m_Notificator.FireSuccess(msg);
                    break;
                case Result.Warning:
                    m_Notificator.FireWarning(msg);
                    break;
            }

            // The code is saved and applied again between the outcome message and FireResultEvent,
            // so the result event goes to the message that is current after the outcome.
            m_NotificationMessageCode = m_Notificator.GetMainMessageCode();
            m_Notificator.InitMainMessageByCode(m_NotificationMessageCode);
            m_Notificator.FireResultEvent();
            m_NotificationMessageCode = m_Notificator.GetMainMessageCode();
        } 

        #endregion
    }
}
