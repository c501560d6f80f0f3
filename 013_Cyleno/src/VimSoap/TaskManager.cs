/*
 * Loads the task manager's method descriptions once and creates task history enumerators filtered
 * by time and, optionally, by entity. The constructor fetches description.methodInfo and indexes
 * it by key. Each CreateEnum asks the server for a new task collector and hands it, with that map,
 * to a TaskEnum. The entity cache must be loaded first, because the resulting tasks are matched
 * against it.
 */
using System;
using System.Collections.Generic;

using VimApi;

namespace Cyleno.VimSoap
{
    public class TaskManager
    {
        protected ServiceImpl m_Service;
        protected ManagedObjectReference m_VimTaskManager;
        protected Dictionary<string, ElementDescription> m_Type2DetailMap;

        internal TaskManager(ServiceImpl i_Service)
        {
            m_Service = i_Service;
            m_VimTaskManager = m_Service.Connection.VimSic.taskManager;
            init();
        }

        protected void init()
        {
            ManagedObject mo = new ManagedObject(m_Service, m_VimTaskManager);
            mo.Reload("description.methodInfo");
            
            if (null == mo.Content)
                throw new InvalidResponceException();

            // Only one path was requested, so the first property holds the whole
            // ElementDescription array; any other value type throws InvalidResponceException.
            ElementDescription[] methods = mo.Content.propSet[0].val as ElementDescription[];
            if (null == methods)
                throw new InvalidResponceException();

            m_Type2DetailMap = new Dictionary<string, ElementDescription>(methods.Length);
            // TaskEnum looks entries up by TaskInfo.descriptionId; a repeated key keeps the later
            // entry.
            foreach (ElementDescription elt in methods)
                m_Type2DetailMap[elt.key] = elt;
        }

        public TaskEnum CreateEnum(
            Entity i_Entity,
            bool i_Recursive,
            DateTime i_StartTime,
            DateTime i_EndTime,
            TaskFilterSpecTimeOption i_TimeOption)
        {
            if (null == m_Service.EntityCache)
                throw new System.InvalidOperationException("Entities were not loaded");

            TaskFilterSpecByTime time = new TaskFilterSpecByTime();
            // Both bounds pass through ToServerTime, and timeType chooses which task time the
            // range is tested against.
            time.beginTime = m_Service.ToServerTime(i_StartTime);
            time.beginTimeSpecified = true;

            time.endTime = m_Service.ToServerTime(i_EndTime);
            time.endTimeSpecified = true;

            time.timeType = i_TimeOption;

            TaskFilterSpecByEntity entity = null;
            if (i_Entity != null)
            {
                entity = new TaskFilterSpecByEntity();
                entity.entity = i_Entity.VimObject;
                // Recursive includes tasks on the entity and everything below it, otherwise only
                // the entity itself; a null entity leaves out the entity filter.
                entity.recursion =
                    (i_Recursive) ? TaskFilterSpecRecursionOption.all : TaskFilterSpecRecursionOption.self;
            }

            TaskFilterSpec spec = new TaskFilterSpec();
            spec.time = time;
            spec.entity = entity;

            ManagedObjectReference taskCollector =
                m_Service.Connection.SoapService.CreateCollectorForTasks(m_VimTaskManager, spec);

            return new TaskEnum(m_Service, taskCollector, m_Type2DetailMap);
        }

        public TaskEnum CreateEnum(DateTime i_StartTime, DateTime i_EndTime)
        {
            if (null == m_Service.EntityCache)
                throw new System.InvalidOperationException("Entities were not loaded");

            TaskFilterSpecByTime time = new TaskFilterSpecByTime();
            // Unlike the other overload, these times are sent without ToServerTime, there is no
            // entity filter, and the range applies to queued time.
            time.beginTime = i_StartTime;
            time.beginTimeSpecified = true;
            time.endTime = i_EndTime;
            time.endTimeSpecified = true;
            time.timeType = TaskFilterSpecTimeOption.queuedTime;

            TaskFilterSpec spec = new TaskFilterSpec();
            spec.time = time;

            ManagedObjectReference taskCollector =
                m_Service.Connection.SoapService.CreateCollectorForTasks(m_VimTaskManager, spec);

            return new TaskEnum(m_Service, taskCollector, m_Type2DetailMap);
        }

    }
}
