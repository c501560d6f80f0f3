/*
 * Merges events and task records into one stream of ICylenoEvent items. EventWithTaskManager
 * builds one event source and, only on a VirtualCenter connection, two task sources: one selected
 * by start time and one by completion time. EventWithTaskEnum drains these sources one after
 * another, returning events as they are and wrapping each task in an EventWithTask tagged started
 * or finished. The wrapper takes its time, description prefix and ID from that tag, and shifts
 * task times by the service's server-to-local time difference.
 */
using System.Collections.Generic;
using PerfHelperAPI;
using VimApi;


namespace Cyleno.VimSoap
{
    // Event generated from a task of TaskManager;
    // Returned items have ICylenoEventWithTask interface with some fields specified
    public class EventWithTask : ICylenoEvent, ICylenoEventWithTask
    {
        protected Task m_Task;
        protected CylenoEventWithTaskStatus m_TaskStatus;
        protected readonly string m_DescPrefix;
        protected long m_ID;
        protected System.TimeSpan m_ServerToLocalTimeDiff;

        /// <summary>
        /// i_TaskStatus picks the description prefix, the half of the ID that tells started from
        /// finished, and which task time CreatedTime returns.
        /// </summary>
        internal EventWithTask(Task i_Task, CylenoEventWithTaskStatus i_TaskStatus, System.TimeSpan timeDiff)
        {
            m_Task = i_Task;
            m_TaskStatus = i_TaskStatus;
            m_DescPrefix = (m_TaskStatus == CylenoEventWithTaskStatus.CylenoTaskFinished) ? "Finished: " : "Started: ";
            m_ServerToLocalTimeDiff = timeDiff;
            // unchecked lets a negative hash be cast to uint without an overflow exception, and
            // the uint cast keeps it from sign-extending: hash -1 becomes 0x00000000FFFFFFFF,
            // leaving the status bits untouched.
            unchecked
            {
                // The task status goes in the upper 32 bits, so the started and finished items of
                // the same task get different IDs; the key hash fills the lower 32 bits.
                m_ID = ((long)m_TaskStatus << 32) | (uint)(m_Task.VimTaskInfo.key.GetHashCode());
            }
        }

        public long Id
        {
            get { return m_ID; }
        }

        public string Category
        {
            // category of any task is 'info'
            get { return "info"; }
        }

        public System.DateTime CreatedTime
        {
            get
            {
                System.DateTime l_EventTime;
                // A finished item reports the task's end time and a started item its start time;
                // if that time is missing the getter throws instead of returning a default.
                if (m_TaskStatus == CylenoEventWithTaskStatus.CylenoTaskFinished)
                {
                    if (m_Task.HasEndTime)
                    {
                        l_EventTime = m_Task.EndTime;
                    }
                    else
                    {
                        throw new System.SystemException("Event has no end time");
                    }
                }
                else
                {
                    if (m_Task.HasStartTime)
                    {
                        l_EventTime = m_Task.StartTime;
                    }
                    else
                    {
                        throw new System.SystemException("Event has no start time");
                    }
                }

                System.DateTime l_LocalTime;
                try
                {
                    // The task time is shifted by the server-to-local difference, then
                    // ToUniversalTime treats a Local or Unspecified value as local time and
                    // converts it to UTC; a Utc value is returned unchanged.
                    l_LocalTime = (l_EventTime + m_ServerToLocalTimeDiff).ToUniversalTime();
                }
                catch (System.Exception)
                {
                    throw;
                }

                return l_LocalTime;
            }
        }

        public string typeEvent
        {
            get { return "GeneratedFromTaskEvent"; }
        }

        public string InitiatedBy
        {
            get
            {
                // The user who started the task, as an event's userName; a task that an alarm,
                // a schedule or the system started names no user.
                TaskReasonUser reason = m_Task.VimTaskInfo.reason as TaskReasonUser;
                return reason != null ? reason.userName : null;
            }
        }

        /// <summary>
        /// None of the partial descriptions apply to a task item; only FormattedFullDesc carries
        /// text.
        /// </summary>
        public string NotFormattedOnVmDesc
        {
            get { return null; }
        }

        public string NotFormattedOnHostDesc
        {
            get { return null; }
        }

        public string NotFormattedOnDatacenterDesc
        {
            get { return null; }
        }

        public string NotFormattedOnCompResDesc
        {
            get { return null; }
        }

        public string NotFormattedFullDesc
        {
            get { return null; }
        }

        public string FormattedFullDesc
        {
            // For example, a task whose description is X yields "Started: X" or "Finished: X".
            get { return m_DescPrefix + m_Task.Description; }
        }

        // This class doen't return any arguments from server -- it is null in any returned items
        public string[] NotFormattedSubstrings
        {
            get { return null; }
        }

        public string[] FormattedSubstrings
        {
            get { return null; }
        }

        public ICylenoEntity Entity
        {
            get { return m_Task.Entity; }
        }

        string ICylenoEventWithTask.typeEventWithTask
        {
            // Explicit interface members, so typeEventWithTask and Status can be reached only
            // through an ICylenoEventWithTask reference.
            get { return m_Task.Type; }
        }
        
        CylenoEventWithTaskStatus ICylenoEventWithTask.Status
        {
            get { return m_TaskStatus; }
        }
    }

    // Enumerator returning combined events from EventManager and tasks from TaskManager;
    // Returned enumerator contains events in order: events, tasks that started, tasks that finished
    public class EventWithTaskEnum : ICylenoEventEnum
    {
        /// <summary>
        /// Sources in the order they are drained: the event source first, then started tasks and
        /// finished tasks when present.
        /// </summary>
        protected List<EnumInfo> m_EnumInfos;
        /// <summary>
        /// Index of the source that MoveNext and Current read; it equals the list count once every
        /// source is exhausted.
        /// </summary>
        protected int m_CurrentEnumIndex;
        protected ServiceImpl m_Service;

        /// <summary>
        /// Pairs a source with its kind so that MoveNext and Current know which type to cast m_Enum
        /// to.
        /// </summary>
        protected class EnumInfo
        {
            public readonly EnumType m_Type;
            public readonly object m_Enum;

            public EnumInfo(EnumType i_Type, object i_Enum)
            {
                m_Type = i_Type;
                m_Enum = i_Enum;
            }
        }

        protected enum EnumType
        {
            Event,
            StartedTask,
            FinishedTask
        };
        
        /// <summary>
        /// The event source is required because its Service supplies the time difference for task
        /// items. A null task source is left out, so the list holds one to three entries.
        /// </summary>
        internal EventWithTaskEnum(EventEnum i_EventEnum, TaskEnum i_StartedTaskEnum, TaskEnum i_FinishedTaskEnum)
        {
            m_Service = i_EventEnum.Service;
            
            m_EnumInfos = new List<EnumInfo>(3);
            m_EnumInfos.Add(new EnumInfo(EnumType.Event, i_EventEnum));
            if (i_StartedTaskEnum != null)
            {
                m_EnumInfos.Add(new EnumInfo(EnumType.StartedTask, i_StartedTaskEnum));
            }
            if (i_FinishedTaskEnum != null)
            {
                m_EnumInfos.Add(new EnumInfo(EnumType.FinishedTask, i_FinishedTaskEnum));
            }

            m_CurrentEnumIndex = 0;
        }

        public bool MoveNext()
        {
            try
            {
                // Once past the last source, every further call returns false.
                if (m_CurrentEnumIndex == m_EnumInfos.Count)
                {
                    return false;
                }

                bool l_Result = false;
                EnumInfo l_Info = m_EnumInfos[m_CurrentEnumIndex];
                switch (l_Info.m_Type)
                {
                    case EnumType.Event:
                        EventEnum l_Enum = (EventEnum)l_Info.m_Enum;
                        l_Result = l_Enum.MoveNext();
                        break;

                    case EnumType.StartedTask:
                    case EnumType.FinishedTask:
                        TaskEnum l_TaskEnum = (TaskEnum)l_Info.m_Enum;
                        l_Result = l_TaskEnum.MoveNext();
                        break;
                }

                // An exhausted source moves the index on and retries by recursion, so empty
                // sources are skipped. With three sources that are all empty, the depth is four
                // calls.
                if (l_Result == false)
                {
                    m_CurrentEnumIndex++;
                    return this.MoveNext();
                }

                return true;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Meaningful only after MoveNext returned true. Each read of a task item wraps it in a new
        /// EventWithTask, tagged by the source it came from.
        /// </summary>
        public ICylenoEvent Current
        {
            get
            {
                try
                {
                    EnumInfo l_Info = m_EnumInfos[m_CurrentEnumIndex];
                    switch (l_Info.m_Type)
                    {
                        case EnumType.Event:
                            EventEnum l_EventEnum = (EventEnum)l_Info.m_Enum;
                            return l_EventEnum.Current;

                        case EnumType.StartedTask:
                            TaskEnum l_StartedTaskEnum = (TaskEnum)l_Info.m_Enum;
                            return new EventWithTask(l_StartedTaskEnum.Current, CylenoEventWithTaskStatus.CylenoTaskStarted, m_Service.ServerToLocalTimeDiff);

                        case EnumType.FinishedTask:
                            TaskEnum l_FinishedTaskEnum = (TaskEnum)l_Info.m_Enum;
                            return new EventWithTask(l_FinishedTaskEnum.Current, CylenoEventWithTaskStatus.CylenoTaskFinished, m_Service.ServerToLocalTimeDiff);
                    }

                    return null;
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
        }
    }

    // Manager than should be used to create combined enumerators (events+tasks)
    public class EventWithTaskManager
    {
        protected ServiceImpl m_Service;
        protected EventManager m_EventManager;
        protected TaskManager m_TaskManager;

        internal EventWithTaskManager(ServiceImpl i_Service)
        {
            m_Service = i_Service;
            m_EventManager = m_Service.EventManager;
            m_TaskManager = m_Service.TaskManager;
        }

        /// <summary>
        /// The category and type filters go only to the event source, so task items are not
        /// filtered by them; the window, entity and recursion flag apply to all sources.
        /// </summary>
        public ICylenoEventEnum CreateEnum(
            Entity i_Entity,
            bool i_Recursive,
            System.DateTime i_StartTime,
            System.DateTime i_EndTime,
            string[] i_CategoryFilter,
            string[] i_TypeFilter)
        {
          
            TaskEnum l_StartedTaskEnum;
            TaskEnum l_FinishedTaskEnum;

            // Task sources are created only for a VirtualCenter connection; otherwise the combined
            // enumerator yields events alone.
            if (m_Service.Connection.IsVirtualCenter)
            {
                // One query selects tasks by start time and the other by completion time, so a
                // task that both starts and finishes in the window appears twice, once per status,
                // with different IDs.
                l_StartedTaskEnum = m_TaskManager.CreateEnum(
                    i_Entity,
                    i_Recursive,
                    i_StartTime, i_EndTime,
                    TaskFilterSpecTimeOption.startedTime);
                l_FinishedTaskEnum = m_TaskManager.CreateEnum(
                    i_Entity,
                    i_Recursive,
                    i_StartTime, i_EndTime,
                    TaskFilterSpecTimeOption.completedTime);
            }
            else
            {
                l_StartedTaskEnum = null;
                l_FinishedTaskEnum = null;
            }

            // The result is cast to EventEnum because EventWithTaskEnum reads its Service and
            // drives it through that type.
            return new EventWithTaskEnum(
                    (EventEnum) m_EventManager.CreateEnum(i_StartTime, i_EndTime, i_Entity, i_Recursive, i_CategoryFilter, i_TypeFilter),
                    l_StartedTaskEnum,
                    l_FinishedTaskEnum);
        }
    }
}
