/*
 * Adapter that lets COM clients drive a performance report: Init opens the monitoring database and
 * creates the report writer, after which the add methods and write-only properties pass their
 * values straight to that writer. Init must come first, since every other member uses the writer
 * it creates. Write starts the report asynchronously and returns the controller wrapped for COM,
 * while this object also keeps the controller.
 */
using System;
using MonitorWebAccess.Performance;

namespace MonitorWebAccess
{
    public class ReportWriterComWrapper : IReportWriterComWrapper
    {
        private MonitorWebAccess m_MWA;
        private ReportWritter m_Report;
        private ReportWritter.AsyncWriteController m_Controller;

        /// <summary>
        /// Creates a new database access object and report writer on each call, replacing any
        /// earlier writer together with the nodes, counters and settings already given to it.
        /// </summary>
        public void Init(string i_DatabaseHost, string i_DatabaseName)
        {
            m_MWA = new MonitorWebAccess(i_DatabaseHost, i_DatabaseName);
            m_Report = m_MWA.CreatePerformanceWritter();
        }

        public void AddNode(long i_Node)
        {
            m_Report.AddNodeId(i_Node);
        }

        /// <summary>
        /// Counter values are expected to be the bit constants from PerfData, passed on as given.
        /// </summary>
        public void AddCounter(long i_Counter)
        {
            m_Report.AddCounter(i_Counter);
        }

        /// <summary>
        /// Each call starts a new asynchronous write and overwrites the stored controller; the
        /// returned wrapper is initialised with that same controller.
        /// </summary>
        public IAsyncWriteControllerComWrapper Write()
        {
            m_Controller = m_Report.WriteAsync();
            AsyncWriteControllerComWrapper l_ControllerWrapper = new AsyncWriteControllerComWrapper();
            l_ControllerWrapper.Init(m_Controller);
            return l_ControllerWrapper;
        }

        public DateTime StartTime
        {
            set
            {
                m_Report.StartDateUtc = value;
            }
        }
        
        public DateTime EndTime
        {
            set
            {
                m_Report.EndDateUtc = value;
            }
        }


        /// <summary>
        /// The integer is cast directly to ReportWritter.Types, so the caller must pass a number
        /// that matches a member of that enum.
        /// </summary>
        public int Type
        {
            set
            {
                m_Report.Type = (ReportWritter.Types)value;
            }
        }


        public string TargetFileName
        {
            set
            {
                m_Report.TargetFileName = value;
            }
        }

        
        public string TemplateFileName
        {
            set
            {
                m_Report.TemplateFileName = value;
            }
        }


        public string Caption
        {
            set
            {
                m_Report.Caption = value;
            }
        }

        
        public string Author
        {
            set
            {
                m_Report.Author = value;
            }
        }

        
        public bool VmAvailability
        {
            set
            {
                m_Report.VmAvailability = value;
            }
        }

        public int MaxPointCount
        {
            set
            {
                m_Report.MaxPointCount = value;
            }
        }
    }
}
