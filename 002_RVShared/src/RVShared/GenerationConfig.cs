/*
 * Generation settings inside AddinConfig: where the input comes from, the .vmr file name, the
 * target folder, a date format pattern and the Visio display options. Each property reads and
 * writes its backing field directly and is written as its own XML element. The class performs no
 * validation, and it does not connect these values to any other code.
 */
using System.Web;

namespace RVShared
{
    public class GenerationConfig
    {
        public GenerationConfig()
        {

        }

        [System.Xml.Serialization.XmlElement]
        public GenerationSource Source
        {
            get
            {
                return m_Source;
            }
            set
            {
                m_Source = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string VmrFileName
        {
            get
            {
                return m_VmrFileName;
            }
            set
            {
                m_VmrFileName = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string TargetFolder
        {
            get
            {
                return m_TargetFolder;
            }
            set
            {
                m_TargetFolder = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string DateFormatPattern
        {
            get
            {
                return m_DateFormatPattern;
            }
            set
            {
                m_DateFormatPattern = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public VisioCustomProperties VisioCustomProperties
        {
            get
            {
                return m_VisCustProps;
            }
            set
            {
                m_VisCustProps = value;
            }
        }

        /// <summary>
        /// The default is the enum's first member, vmr_file (value 0), because no other value is
        /// assigned here.
        /// </summary>
        private GenerationSource m_Source;
        private string m_VmrFileName;
        private string m_TargetFolder;
        /// <summary>
        /// No default is set here, so the pattern stays null until it is assigned. It is not
        /// checked against any list of allowed patterns.
        /// </summary>
        private string m_DateFormatPattern;
        /// <summary>
        /// Unlike the sections of AddinConfig, this field starts as null. A caller must assign a
        /// VisioCustomProperties before it reads ShowCallouts or the other members.
        /// </summary>
        private VisioCustomProperties m_VisCustProps;
    }
}
