/*
 * A Visio COM add-in that reacts to marker events: each marker's context string is logged and
 * handed to ParseCommand, and failures are logged rather than thrown back to Visio. Its other
 * private helpers connect to a remote Notificator over IPC, read a VMR file, apply custom
 * properties to a DataSetVi and run VisioReport.Engine. All of them report through the
 * UserNotificator held in a field. ConnectByRemoting has to succeed before ReadVMR or
 * GenerateReport runs, because those call that field without a null check.
 */
using System;
using System.Text.RegularExpressions;
using Extensibility;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Visio;
using Cyleno.Messaging;
using Cyleno.Vmr;
using RVShared;
using Utilities;
using Cyleno.Common;
using Log = Cyleno.Common.Log;
using DataSets;
using VisioReport;

namespace VisioReportingAddin
{
    [ProgId("CylenoReporterAddin.Connect")]
    [Guid("837D5171-B631-40ED-B541-337E362FD0AB")]
    public partial class Connect : IDTExtensibility2
    {
        private Microsoft.Office.Interop.Visio.Application m_VisioApp;
        private object addInInstance;
        private UserNotificator m_UserNotificator;

        public Connect()
        {
            // Logging is set up when the add-in object is created, before any event arrives.
            AppInit.InitLog();
        }

        private void m_VisioApp_MarkerEvent(Microsoft.Office.Interop.Visio.Application app, int SequenceNum, string ContextString)
        {
            Log.Message(LogLevels.Information, "MarkerEvent occurred with command: " + ContextString);
            try
            {
                ParseCommand(ContextString);
            }
            catch (Exception ex)
            {
                // Swallowed after logging, so a bad command does not escape the event handler.
                Log.Exception(ex);
            }
        }

        private Regex CreateRegex()
        {
            // (?s) lets the final .+ span line breaks; group 1 is the word after solution= and
            // group 2 is everything after xml_config=, so "solution=Net xml_config=<a>" followed
            // by a line break and "</a>" gives Net and the two-line XML.
            return new Regex(@"(?s)solution=(\w+)\s+xml_config=(.+)");
        }

        private void ApplyVisioCustomPropertiesToDataSet(DataSetVi dataSetVi, VisioCustomProperties visioCustomProperties)
        {
            DataSetOptionsReporterWrapper dataSetOptionsReporter = new DataSetOptionsReporterWrapper(dataSetVi);
            // Copies the callout, caption and paper-size settings into the dataset through the
            // wrapper.
            dataSetOptionsReporter.UseCallouts = visioCustomProperties.ShowCallouts;
            dataSetOptionsReporter.ReportCaption = visioCustomProperties.CustomReportCaption;
            dataSetOptionsReporter.VisioPaperSize = visioCustomProperties.CustPaperSizeIndex;
        }

        private VmrReader ReadVMR(string vmrFileName)
        {
            try
            {
                Log.Message("Source file: " + vmrFileName, "Reading VMR file...");
                m_UserNotificator.AddLog(VisioReport.Properties.Resources.ReadVMR);
                return new VmrReader(vmrFileName);
            }
            catch (CancelException ce)
            {
                Log.Exception(ce);
                m_UserNotificator.StopWorking(Result.Warning, ce.Message);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                m_UserNotificator.StopWorking(Result.Failed, ex.Message);
            }
            // Reached only after a failure has been reported, so callers must check for null.
            return null;
        }

        private void GenerateReport(DataSetVi dsVi, string destFolder)
        {
            try
            {
                Log.Message("Destination folder: " + destFolder, "Start to generate reports.");
                // The engine reports its own outcome; this catch handles only what escapes it.
                VisioReport.Engine.GenerateReports(dsVi, destFolder, m_VisioApp, m_UserNotificator);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                m_UserNotificator.StopWorking(Result.Failed, ex.Message);
            }
        }

        private bool ConnectByRemoting(RemotingConfig remCfg)
        {
            try
            {
                Log.Message("Initializing Remoting client...",
                    "PortName: " + remCfg.PortName + Environment.NewLine + "Notificator Service: " + remCfg.NotificatorService);
                // Gets the remote Notificator by IPC port and service name, then selects its main
                // message by the configured code before wrapping it.
                Notificator notificator = IpcRemoting.GetObject<Notificator>(remCfg.PortName, remCfg.NotificatorService);

                notificator.InitMainMessageByCode(remCfg.NotificationMainMessageCode);
                m_UserNotificator = new UserNotificator(notificator);
                Log.Message("Notificator received.");

                string log = @"Reporter Add-Ins detailed log: " + Log.Storage.FullName;
                m_UserNotificator.AddLog(log);
                // Copies the notificator's own log string into the add-in log.
                m_UserNotificator.LogNotificator();
                return true;
            }
            catch (CancelException ce)
            {
                Log.Exception(ce);
                m_UserNotificator.StopWorking(Result.Warning, ce.Message);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                // The wrapper may still be null when getting the remote object fails.
                if (m_UserNotificator != null)
                {
                    m_UserNotificator.StopWorking(Result.Failed, ex.Message);
                }
            }
            // false tells the caller that no notificator connection was made.
            return false;
        }

        /// <summary>
        /// The remaining IDTExtensibility2 callbacks do nothing.
        /// </summary>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }
    }
}
