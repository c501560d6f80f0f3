/*
 * Wraps one server TaskInfo with its method description and, when found, the cached entity it ran
 * on. The entity is looked up once in the constructor. Times come back in UTC and throw
 * InvalidOperationException when the server did not send them, so callers check HasStartTime or
 * HasEndTime first.
 */
using System;
using System.Collections.Generic;

using VimApi;

namespace Cyleno.VimSoap
{
    public class Task
    {
        protected VimApi.TaskInfo m_VimTaskInfo;
        protected VimApi.ElementDescription m_TaskDescription;
        protected Entity m_Entity;

        internal Task(TaskInfo i_VimTaskInfo, IList<Entity> i_EntitiesCache, ElementDescription i_TaskDesc)
        {
            m_VimTaskInfo = i_VimTaskInfo;
            m_TaskDescription = i_TaskDesc;

            // This is a linear scan with IsEqual where the first match wins; Entity stays null
            // when no cached entity matches the task's entity.
            foreach (Entity ent in i_EntitiesCache)
                if (ent.IsEqual(m_VimTaskInfo.entity))
                {
                    m_Entity = ent;
                    break;
                }
        }

        public string Type
        {
            get
            {
                return m_VimTaskInfo.descriptionId;
            }
        }

        public bool HasStartTime
        {
            get
            {
                return m_VimTaskInfo.startTimeSpecified;
            }
        }

        public DateTime StartTime
        {
            get
            {
                if (!HasStartTime)
                    throw new InvalidOperationException();
                return m_VimTaskInfo.startTime.ToUniversalTime();
            }
        }

        public bool HasEndTime
        {
            get
            {
                return m_VimTaskInfo.completeTimeSpecified;
            }
        }

        public DateTime EndTime
        {
            get
            {
                if (!HasEndTime)
                    throw new InvalidOperationException();
                return m_VimTaskInfo.completeTime.ToUniversalTime();
            }
        }

        public string Label
        {
            get
            {
                return m_TaskDescription.label;
            }
        }

        public string Description
        {
            get
            {
                return m_TaskDescription.summary;
            }
        }

        public VimApi.TaskInfo VimTaskInfo
        {
            get
            {
                return m_VimTaskInfo;
            }
        }

        public Entity Entity
        {
            get
            {
                return m_Entity;
            }
        }
    }
}
