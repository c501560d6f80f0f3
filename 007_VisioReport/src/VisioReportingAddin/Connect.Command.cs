using System;
using System.Text.RegularExpressions;
using Extensibility;
using Microsoft.Office.Interop.Visio;
using Cyleno.Vmr;
using RVShared;
using Log = Cyleno.Common.Log;

namespace VisioReportingAddin
{
    /// <summary>
    /// The add-in's connection to Visio and its one command: the report command that
    /// VisioStarter queues through the QueueMarkerEvent add-on.
    /// </summary>
    public partial class Connect
    {
        /// <summary>
        /// Visio hands itself in when it loads the add-in; from then on every marker event
        /// reaches m_VisioApp_MarkerEvent.
        /// </summary>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            m_VisioApp = (Microsoft.Office.Interop.Visio.Application)application;
            addInInstance = addInInst;
            m_VisioApp.MarkerEvent += new EApplication_MarkerEventEventHandler(m_VisioApp_MarkerEvent);
        }

        /// <summary>
        /// "solution=reporter xml_config=&lt;AddinConfig&gt;": connects back to the caller's
        /// notificator, reads the .vmr and generates its Visio reports into the target folder.
        /// Another solution or a string of another form is only logged. Each step reports its own
        /// failure through the notificator and stops the command.
        /// </summary>
        private void ParseCommand(string command)
        {
            Match match = CreateRegex().Match(command);
            if (!match.Success || match.Groups[1].Value != AddinCmdValues.SOLUTION_REPORTER)
            {
                Log.Warning("Command ignored.", command);
                return;
            }

            AddinConfig config = AddinConfig.Deserealize(match.Groups[2].Value);
            if (!ConnectByRemoting(config.RemotingConfig))
                return;

            GenerationConfig generation = config.GenerationConfig;
            // The report file names carry the date in the caller's pattern.
            if (!String.IsNullOrEmpty(generation.DateFormatPattern))
                ReportWriters.Utils.DateFormatPattern = generation.DateFormatPattern;

            using (VmrReader vmr = ReadVMR(generation.VmrFileName))
            {
                if (vmr == null)
                    return;
                ApplyVisioCustomPropertiesToDataSet(vmr.DataSet, generation.VisioCustomProperties);
                GenerateReport(vmr.DataSet, generation.TargetFolder);
            }
        }
    }
}
