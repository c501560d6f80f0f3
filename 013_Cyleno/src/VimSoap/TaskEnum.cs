/*
 * Pages through a server task history collector and turns each raw TaskInfo into a Task, joining
 * it with TaskManager's description map and the service's entity cache.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

using VimApi;

namespace Cyleno.VimSoap
{
    [ClassInterface(ClassInterfaceType.None)]
    public class TaskEnum : EnumOnVimCollector<VimApi.TaskInfo>
    {
        protected const int m_cLoadCount = 1000;
        protected IDictionary<string, VimApi.ElementDescription> m_Type2DetailMap;

        internal TaskEnum(ServiceImpl i_Service,
            VimApi.ManagedObjectReference i_VimTaskCollector,
            IDictionary<string, VimApi.ElementDescription> i_Type2DetailMap)
            : base(i_Service, i_VimTaskCollector)
        {
            m_Type2DetailMap = i_Type2DetailMap;
        }

        public Task Current
        {
            get
            {
                // A new Task is built on every read; a descriptionId missing from the map throws
                // KeyNotFoundException.
                return vim2CylenoTask(_current);
            }
        }

        public bool MoveNext()
        {
            return moveNext();
        }

        protected override VimApi.TaskInfo[] readNext()
        {
            // Asks for at most 1000 tasks per round trip.
            return m_Service.Connection.SoapService.ReadNextTasks(m_VimCollector, m_cLoadCount);
        }

        protected Task vim2CylenoTask(TaskInfo i_VimTask)
        {
            return new Task(i_VimTask, m_Service.EntityCache, m_Type2DetailMap[i_VimTask.descriptionId]);
        }

    }

}
