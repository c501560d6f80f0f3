/*
 * Client facade over the PSService web-service proxy. It holds two proxy instances and keeps their
 * URLs in step. Categories are fetched through one proxy and excluded objects through the other.
 * Each returned proxy item is converted into a wrapper behind the Cyleno interfaces. A null reply
 * from either call becomes an empty array, so callers never receive null from these methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using BusinessViewAccessor.BusinessViewAPI;
using BusinessViewWsProxy = BusinessViewAccessor.BusinessViewAPI.PSService;

namespace Cyleno.BusinessView {
    [Guid("DA9D98A7-132D-4fac-AAA7-73087FCD8879")]
    public class Service : IService
    {
        BusinessViewWsProxy m_WebService;

        BusinessViewAccessor.BusinessViewAPI.PSService m_BVService;

        public Service()
        {
            m_WebService = new BusinessViewWsProxy();
            m_BVService = new BusinessViewAccessor.BusinessViewAPI.PSService();
        }

        /// <summary>
        /// The getter reads only the first proxy's URL. The two proxies match only when the URL is
        /// set through this property.
        /// </summary>
        public string Url
        {
            get
            {
                return m_WebService.Url;
            }

            set
            {
                m_WebService.Url = value;
                m_BVService.Url = value;
            }
        }

        public ICategoryInfo[] GetCategories()
        {
            BusinessViewAccessor.BusinessViewAPI.PartitionSerializationItem[] items = m_WebService.GetCategories();

            if (items == null)
                return new ICategoryInfo[0];

            // Array.ConvertAll calls psi2ci once per item, so the result keeps the reply's order
            // and length.
            return Array.ConvertAll<BusinessViewAccessor.BusinessViewAPI.PartitionSerializationItem,
                ICategoryInfo>(items, psi2ci);
        }

        public IExcludedObject[] GetExcludedObjects()
        {
            // Only this proxy uses the default credentials, and the flag is set again on every
            // call before the request is sent.
            m_BVService.UseDefaultCredentials = true;
            BusinessViewAccessor.BusinessViewAPI.ExcludedObject[] excludeds = m_BVService.GetExcludedObjects("");

            if (excludeds == null)
                return new IExcludedObject[0];

            // Each proxy object is wrapped by reference rather than copied, so its fields are read
            // lazily through the wrapper.
            return Array.ConvertAll<BusinessViewAccessor.BusinessViewAPI.ExcludedObject,
                IExcludedObject>(excludeds, WrapExcludedObject);
        }

        protected static ICategoryInfo psi2ci(BusinessViewAccessor.BusinessViewAPI.PartitionSerializationItem i_Item)
        {
            return new CategoryInfo(i_Item);
        }

        protected static IExcludedObject WrapExcludedObject(BusinessViewAccessor.BusinessViewAPI.ExcludedObject i_Item)
        {
            return new ExcludedObjectWrapper(i_Item);
        }
    }
}
