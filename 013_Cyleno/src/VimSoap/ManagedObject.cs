/*
 * Fetches the properties of one managed object through the property collector and keeps the raw
 * reply for callers to read. Each Reload builds a filter with one object spec, no traversal, and
 * one property spec for the object's own type. That spec asks for every property or for a given
 * path list, and the reply replaces the previous one. Contents is null until the first Reload.
 */
using VimApi;

namespace Cyleno.VimSoap
{
    internal class ManagedObject
    {
        protected ServiceImpl m_Service;
        protected ManagedObjectReference m_VimObject;

        protected ObjectContent[] m_VimContent;

        internal ManagedObject(ServiceImpl i_Service, ManagedObjectReference i_VimObject)
        {
            m_Service = i_Service;
            m_VimObject = i_VimObject;
        }

        /// <summary>
        /// Загружает все описание объекта
        /// </summary>
        public void Reload()
        {
            ObjectSpec oSpec = new ObjectSpec();
            oSpec.obj = m_VimObject;

            PropertySpec pSpec = new PropertySpec();
            pSpec.type = m_VimObject.type;
            // all is paired with allSpecified because the serializer leaves the flag out unless
            // allSpecified is true.
            pSpec.all = true;
            pSpec.allSpecified = true;

            PropertyFilterSpec fSpec = new PropertyFilterSpec();
            fSpec.propSet = new PropertySpec[] { pSpec };
            fSpec.objectSet = new ObjectSpec[] { oSpec };

            m_VimContent = m_Service.Connection.SoapService.RetrieveProperties(m_Service.Connection.VimSic.propertyCollector, new PropertyFilterSpec[] { fSpec });
        }

        /// <summary>
        /// Загружает указанные свойства объекта
        /// </summary>
        /// <param name="i_Path">свойства</param>
        public void Reload(string i_Path)
        {
            // A single path such as "description.methodInfo", as TaskManager requests, goes
            // through the array overload.
            Reload(new string[] { i_Path });
        }

        /// <summary>
        /// Загружает указанные свойства объекта
        /// </summary>
        /// <param name="i_PathSet">массив свойств</param>
        public void Reload(string[] i_PathSet)
        {
            ObjectSpec oSpec = new ObjectSpec();
            oSpec.obj = m_VimObject;

            PropertySpec pSpec = new PropertySpec();
            pSpec.type = m_VimObject.type;
            pSpec.all = false;
            pSpec.allSpecified = true;
            pSpec.pathSet = i_PathSet;

            PropertyFilterSpec fSpec = new PropertyFilterSpec();
            fSpec.propSet = new PropertySpec[] { pSpec };
            fSpec.objectSet = new ObjectSpec[] { oSpec };

            m_VimContent = m_Service.Connection.SoapService.RetrieveProperties(m_Service.Connection.VimSic.propertyCollector, new PropertyFilterSpec[] { fSpec });
        }

        public VimApi.ObjectContent[] Contents
        {
            get
            {
                return m_VimContent;
            }
        }

        public VimApi.ObjectContent Content
        {
            get
            {
                // This returns null both before any Reload and for an empty reply; otherwise it
                // returns the first result, the only object requested.
                if (null == m_VimContent || 0 == m_VimContent.Length)
                    return null;
                return m_VimContent[0];
            }
        }

    }

}
