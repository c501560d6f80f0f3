/*
 * Fetches the server's event type descriptions once and then opens filtered event enumerations.
 * The constructor reads the service's connection and event manager reference, then init asks the
 * property collector for only "description.eventInfo". From those descriptions it builds a map
 * from event type key to description detail, leaving out every detail whose fullFormat is
 * "<internal>". CreateEnum turns a local time window, an optional entity with a recursion choice,
 * and category and type filters into an EventFilterSpec. It then has the server create an event
 * collector and hands that collector and the shared map to a new EventEnum, which reads the
 * results page by page.
 */
using System;
using System.Collections.Generic;

using VimApi;
using PerfHelperAPI;

namespace Cyleno.VimSoap
{
    public class EventManager
    {
        internal EventManager(ServiceImpl i_Service)
        {
            m_Service = i_Service;
            m_Connection = i_Service.Connection;
            m_VimEventManager = m_Connection.VimSic.eventManager;
            // init reads m_Connection and m_VimEventManager, so both must be assigned before this
            // call.
            init();
        }
        
        #region Init
        protected void init()
        {
            VimApi.PropertySpec eventPropSpec = new VimApi.PropertySpec();
            eventPropSpec.all = false;
            eventPropSpec.allSpecified = true;
            // With all set to false and allSpecified set to true, the server returns only the
            // listed path rather than every property of the event manager.
            eventPropSpec.pathSet = (new string[] { "description.eventInfo" });
            eventPropSpec.type = m_VimEventManager.type;

            VimApi.ObjectSpec objSpec = new VimApi.ObjectSpec();
            objSpec.obj = m_VimEventManager;
            VimApi.PropertyFilterSpec filterSpec = new VimApi.PropertyFilterSpec();
            filterSpec.objectSet = new VimApi.ObjectSpec[] { objSpec };
            filterSpec.propSet = new VimApi.PropertySpec[] { eventPropSpec };

            VimApi.ObjectContent[] objContent = m_Connection.SoapService.RetrieveProperties(m_Connection.VimSic.propertyCollector, new VimApi.PropertyFilterSpec[] { filterSpec });
            // The response must hold at least one object whose first property is an array of event
            // details; anything else throws InvalidResponceException, so the EventManager is never
            // built.
            if(objContent.Length == 0 || objContent[0].propSet.Length==0 || !(objContent[0].propSet[0].val is VimApi.EventDescriptionEventDetail[])) {
                throw new InvalidResponceException();
            }
            VimApi.EventDescriptionEventDetail[] eventsTypeDescription = (VimApi.EventDescriptionEventDetail[]) objContent[0].propSet[0].val;
            // The capacity is the full array length, but internal entries are skipped, so the map
            // can end up smaller; a repeated key overwrites the earlier entry.
            m_Type2DetailMap = new Dictionary<string, VimApi.EventDescriptionEventDetail>(eventsTypeDescription.Length);
            foreach(VimApi.EventDescriptionEventDetail curEventTypeDesc in eventsTypeDescription) {
                // skip events not for printing
                if (curEventTypeDesc.fullFormat != "<internal>")
                    m_Type2DetailMap[curEventTypeDesc.key]=curEventTypeDesc;
            }
        }
        #endregion

        public ICylenoEventEnum CreateEnum(DateTime i_StartDateLocal, DateTime i_EndDateLocal, Entity i_Entity, bool i_Recurse, string[] i_CategoryFilter, string[] i_TypeFilter)
        {
            // Event targets are later looked up in the service's entity cache, so enumeration is
            // refused until that cache exists.
            if(null == m_Service.EntityCache)
                throw new System.InvalidOperationException("Entities were not loaded");
            VimApi.EventFilterSpecByTime timeFilter = new VimApi.EventFilterSpecByTime();
            // Both local bounds go through ToServerTime so the window matches the server clock;
            // each value is sent only because its Specified flag is set to true.
            timeFilter.beginTime = m_Service.ToServerTime(i_StartDateLocal); timeFilter.beginTimeSpecified = true;
            timeFilter.endTime = m_Service.ToServerTime(i_EndDateLocal); timeFilter.endTimeSpecified = true;

            VimApi.EventFilterSpecByEntity entityFilter = null;
            if (null != i_Entity)
            {
                entityFilter = new VimApi.EventFilterSpecByEntity();
                entityFilter.entity = i_Entity.VimObject;
                // A null i_Entity leaves the entity filter null and i_Recurse unused; otherwise
                // "all" takes in the entity's children and "self" only the entity itself.
                entityFilter.recursion = i_Recurse ? VimApi.EventFilterSpecRecursionOption.all : VimApi.EventFilterSpecRecursionOption.self;
            }
            VimApi.EventFilterSpec filterSpec = new VimApi.EventFilterSpec();
            filterSpec.disableFullMessage = false; filterSpec.disableFullMessageSpecified = true;
            filterSpec.entity = entityFilter;
            filterSpec.eventChainIdSpecified = false;
            filterSpec.time = timeFilter;
            filterSpec.category = i_CategoryFilter;
            filterSpec.type = i_TypeFilter;

            // The collector is a server-side object; EventEnum.Dispose, or its finalizer, destroys
            // it through the connection.
            VimApi.ManagedObjectReference eventCollector = m_Connection.SoapService.CreateCollectorForEvents(m_VimEventManager, filterSpec);

            // The enumerator receives this same dictionary instance, not a copy, so a later change
            // to the map would show in open enumerators.
            return new EventEnum(m_Service, eventCollector, m_Type2DetailMap);
        }

        #region Private data
        protected Connection m_Connection;
        protected ServiceImpl m_Service;
        protected VimApi.ManagedObjectReference m_VimEventManager;
        protected Dictionary<string, VimApi.EventDescriptionEventDetail> m_Type2DetailMap;
        protected IList<Entity> m_EntityCache;
        #endregion
    }
}
