/*
 * Remoting settings inside AddinConfig: a port name, a notificator service name and a main
 * notification message code. Each is a plain string that is written as its own XML element.
 */
using System.Web;

namespace RVShared
{
    public class RemotingConfig
    {
        public RemotingConfig()
        {

        }

        [System.Xml.Serialization.XmlElement]
        public string PortName
        {
            get
            {
                return m_PortName;
            }
            set
            {
                m_PortName = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string NotificatorService
        {
            get
            {
                return m_NotificatorService;
            }
            set
            {
                m_NotificatorService = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string NotificationMainMessageCode
        {
            get
            {
                return m_NotificationMainMessageCode;
            }
            set
            {
                m_NotificationMainMessageCode = value;
            }
        }

        /// <summary>
        /// All three fields start as null, not as empty strings. Code that reads them must handle
        /// null when the config never assigned them.
        /// </summary>
        private string m_PortName;
        private string m_NotificatorService;
        private string m_NotificationMainMessageCode;
    }
}
