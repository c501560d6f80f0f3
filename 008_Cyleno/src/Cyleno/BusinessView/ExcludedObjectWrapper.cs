/*
 * Adapts a web-service ExcludedObject to the IExcludedObject interface. It holds the proxy object
 * and forwards each property read to the matching field, so callers never handle proxy types.
 */
using System.Diagnostics.CodeAnalysis;
using BusinessViewAccessor.BusinessViewAPI;

namespace Cyleno.BusinessView {
    class ExcludedObjectWrapper : IExcludedObject
    {
        private BusinessViewAccessor.BusinessViewAPI.ExcludedObject m_ExcludedObject;

        public ExcludedObjectWrapper(BusinessViewAccessor.BusinessViewAPI.ExcludedObject i_Source)
        {
            m_ExcludedObject = i_Source;
        }

        public string VCenterServer
        {
            get { return m_ExcludedObject.vCenterServer; }
        }

        public string ObjectMORef
        {
            get { return m_ExcludedObject.ObjectMoRef; }
        }

    }
}
