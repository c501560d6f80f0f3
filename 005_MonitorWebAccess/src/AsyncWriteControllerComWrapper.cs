/*
 * Forwards progress, finish state, result and cancellation to an AsyncWriteController through the
 * interface; Init must supply the controller before any member is used, since none checks it for
 * null.
 */
using static MonitorWebAccess.Performance.ReportWritter;
using System.Security.Permissions;

namespace MonitorWebAccess
{
    public class AsyncWriteControllerComWrapper :
        IAsyncWriteControllerComWrapper
    {
        AsyncWriteController m_Controller; 
        #region IAsyncWriteControllerComWrapper Members

        public AsyncWriteControllerComWrapper()
        {
        }

        public void Init(AsyncWriteController i_Controller)
        {
            m_Controller = i_Controller;
        }

        public float CurrentProgress
        {
            get { return m_Controller.CurrentProgress;}
        }

        /// <summary>
        /// Exposes only the result's Message, or an empty string while Result is null.
        /// </summary>
        public string Result
        {
            get 
            { 
                if(m_Controller.Result != null)
                    return m_Controller.Result.Message;

                return "";
            }
        }

        public bool IsFinished
        {
            get { return m_Controller.IsFinished; }
        }

        public void Cancel()
        {
            m_Controller.Cancel();
        }

        #endregion
    }
}
