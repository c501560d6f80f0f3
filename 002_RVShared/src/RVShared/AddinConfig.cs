/*
 * Root object of the add-in's XML configuration, deriving from XmlStringSerializable<AddinConfig>.
 * It holds one generation section and one remoting section, each written as a child element.
 */
using System.Web;
using Utilities;


namespace RVShared
{
    public class AddinConfig : XmlStringSerializable<AddinConfig>
    {
        public AddinConfig() { }

        [System.Xml.Serialization.XmlElement]
        public GenerationConfig GenerationConfig
        {
            get
            {
                return m_GenerationConfig;
            }

            set
            {
                m_GenerationConfig = value;
            }
        }

        [System.Xml.Serialization.XmlElement]
        public RemotingConfig RemotingConfig
        {
            get
            {
                return m_RemotingConfig;
            }

            set
            {
                m_RemotingConfig = value;
            }
        }
        
        /// <summary>
        /// Both sections are created along with the object, so they read as empty sections rather
        /// than null until a setter replaces them.
        /// </summary>
        private GenerationConfig m_GenerationConfig = new GenerationConfig();
        private RemotingConfig m_RemotingConfig = new RemotingConfig();
    }
}
