/*
 * Visio display options for generation: whether callouts are shown, a custom report caption and a
 * custom paper size index. Each is written as its own XML element.
 */
using System.Web;

namespace RVShared
{
    public class VisioCustomProperties
    {
        public VisioCustomProperties()
        {
        }

        [System.Xml.Serialization.XmlElement]
        public bool ShowCallouts
        {
            get
            {
                return m_bShowCallouts;
            }
            set
            {
                m_bShowCallouts = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string CustomReportCaption
        {
            get
            {
                return m_CustomReportCaption;
            }
            set
            {
                m_CustomReportCaption = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public int CustPaperSizeIndex
        {
            get
            {
                return m_CustPaperSizeIndex;
            }
            set
            {
                m_CustPaperSizeIndex = value;
            }
        }

        /// <summary>
        /// Defaults to false, so callouts stay off unless they are set.
        /// </summary>
        private bool m_bShowCallouts;
        /// <summary>
        /// This starts as an empty string, so the caption is empty but not null unless null is
        /// assigned.
        /// </summary>
        private string m_CustomReportCaption = string.Empty;
        /// <summary>
        /// This defaults to 0. The class itself gives the index no range or meaning.
        /// </summary>
        private int m_CustPaperSizeIndex;
    }
}
