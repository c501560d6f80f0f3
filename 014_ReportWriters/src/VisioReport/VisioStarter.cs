/*
 * Runs Visio report generation through an invisible Visio instance and a reporter COM add-in,
 * reporting progress and outcome through a Notificator. InitializeRemoting and
 * InitializeVisioCustomProperties must be called first. They fill the static AddinConfig, which
 * GenerateReport completes with the file, folder and date format and then serializes into a
 * command string. GenerateReport starts Visio hidden, checks that the add-in is present and runs
 * the queue-marker add-on with that command. It learns the outcome from the Notificator result
 * event, which stores it in shared static state. On success Visio is shown and tiled; otherwise,
 * or on an exception, Visio is closed without saving.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;

using Microsoft.Office.Interop.Visio;

using Utilities;
using Cyleno.Vmr;
using RVShared;

namespace VisioReport
{
    public static class VisioStarter
    {        
        #region Constants

        /// <summary>
        /// Name of the Visio add-on that is run with the command string to start generation.
        /// </summary>
        const string QUEUE_MARKER_EVENT = "QueueMarkerEvent";
        const string REPORTER_ADDIN = "CylenoReporterAddin.Connect";
        public const string CANT_OPEN_VISIO = "Can't open Visio. Please check if it is installed on your computer and works properly. You may have to reinstall the program.";
        const string NO_ADDIN = "Cyleno Reporter Add-In is not installed. Please reinstall Cyleno Report Viewer.";
        const string NOT_GENERATED = "Visio Report was not generated. See logs for details. Please connect to Cyleno Support.";
        const string OPENING_VISIO = "Please wait. Opening Visio.";
        const string OPENING_VISIO_DETAILS = "Opening Visio.";
        const string SUCCESSFULLY_GENERATED ="Visio report has been successfully generated.";

        #endregion  // Constants

        #region Data Members

        /// <summary>
        /// Both fields are static, so every call on the class shares the current notificator and
        /// the last reported result.
        /// </summary>
        static Notificator m_Notificator;
        static Notificator.MessageType m_ResultMessageType;

        [DllImport("User32.dll")]
        private static extern bool CloseWindow(IntPtr hWnd);

        [DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("User32.dll")]
        private static extern bool OpenIcon(IntPtr hWnd);

        /// <summary>
        /// Filled in steps: the Initialize routines set remoting and custom properties, and
        /// ConfigAddIn adds the per-report values just before serialization.
        /// </summary>
        static AddinConfig m_AddinConfig = new AddinConfig();
        
        #endregion // Data Members

        #region Methods

        /// <summary>
        /// Builds space-separated key=value pairs; for example, an XML of "&lt;cfg/&gt;" gives
        /// "solution=reporter xml_config=&lt;cfg/&gt;". The XML is inserted as is, without quoting.
        /// </summary>
        static string CreateCommand(string xmlConfig)
        {
            return "solution" + '=' + "reporter" + ' ' +
                "xml_config" + '=' + xmlConfig;
        }

        /// <summary>
        /// Results from other notificators are ignored by comparing IDs, so only the current run's
        /// notificator can set the result.
        /// </summary>
        static void Notificator_ResultEvent(string id, Notificator.MessageType msgType)
        {
            if (m_Notificator.ID == id)
                m_ResultMessageType = msgType;
        }

        public static void GenerateReport(Notificator notificator, string vmrFileName, string targetFolder)
		{			
			try
			{
                m_Notificator = notificator;

                // The add-in's outcome arrives through this static event, not through the return
                // of Run.
                Notificator.ResultEvent += new Notificator.ResultEventHandler(Notificator_ResultEvent);

                String operationName = "Initializing Visio Reporter Add-In.";
                m_Notificator.FireRunning(operationName, operationName, 0);

                // Throws InvalidOperationException if remoting or custom properties were not
                // initialized; the outer catch turns that into an error message.
                ConfigAddIn(vmrFileName, targetFolder);
                String commandText = CreateCommand(m_AddinConfig.Serialize());
                m_Notificator.FireRunning(30);

                InvisibleApp visApp = CreateVisio();

                // hide initial visio window (which has some weird size)
                IntPtr visioWnd = new IntPtr(visApp.WindowHandle);

                // Minimizes, then hides, the window so that the user sees nothing until generation
                // succeeds. A host without a window (handle 0) has nothing to hide, and Mono on
                // Linux has no User32 to call.
                if (visioWnd != IntPtr.Zero)
                {
                    CloseWindow(visioWnd);
                    ShowWindow(visioWnd, 0);
                }

                try
                {
                    m_Notificator.FireRunning(100);

                    operationName = "Starting Visio Reporter Add-In.";
                    m_Notificator.FireRunning(operationName, operationName, 0);                    

                    CheckReporterAddIn(visApp);

                    // Reset so that a value left from an earlier run is not read as this run's
                    // result. The value is read right after Run returns, so only a result reported
                    // before then counts.
                    m_ResultMessageType = default(Notificator.MessageType);
                    Logger.LogString("Raising QueueMarkerEvent");
                    visApp.Addons[QUEUE_MARKER_EVENT].Run(commandText);
                    Logger.LogString("Raised.");

                    Logger.LogString("m_ResultMessageType: " + m_ResultMessageType.ToString());
                    if (m_ResultMessageType == Notificator.MessageType.mtSUCCESS)
                    {
                        Logger.LogString("Show Visio.");

                        m_Notificator.FireRunning(OPENING_VISIO, OPENING_VISIO_DETAILS, 0);
                        visApp.Visible = true;

                        Logger.LogString("Arrange documents.");
                        m_Notificator.FireRunning(50);
                        visApp.Windows.Arrange(VisWindowArrange.visArrangeTileVertical);
                        
                        Logger.LogString("Open Icon.");
                        // open Visio window to bring it to front
                        if (visioWnd != IntPtr.Zero)
                            OpenIcon(visioWnd);

                        m_Notificator.FireSuccess(SUCCESSFULLY_GENERATED);
                    }
                    else
                    {
                        // close Visio always if there wasn't success
                        Clear(visApp);

                        // Any other result closes Visio without a message to the user.
                        if (m_ResultMessageType == Notificator.MessageType.mtERROR ||
                            m_ResultMessageType == Notificator.MessageType.mtWARNING)
                        {
                            m_Notificator.FireError(NOT_GENERATED);
                        }
                    }                    
                }
                catch (Exception e)
                {
                    // Visio is closed before the exception is rethrown, so the outer handlers
                    // report it without leaving the hidden instance open.
                    Logger.LogString(e.Message);
                    Clear(visApp);
                    throw;
                }
			}
			catch (CancelException ce)
			{
                // A CancelException raised anywhere in the run is reported as a warning rather
                // than an error.
                Logger.LogString(ce.Message);
                m_Notificator.FireWarning(ce.Message);
            }
			catch (Exception e)
			{
                // Every other exception reaches the user through FireError with its message. This
                // includes the ApplicationException messages built in CreateVisio and
                // CheckReporterAddIn.
                Logger.LogString(e.Message);
                m_Notificator.FireError(e.Message);
			}
		}

        /// <summary>
        /// Wraps any failure to create the COM object in an ApplicationException with a user-facing
        /// message, logging the original text first.
        /// </summary>
        static InvisibleApp CreateVisio()
        {
            InvisibleApp visApp;
            try
            {
                visApp = new InvisibleAppClass();
            }
            catch (Exception e)
            {
                Logger.LogString(e.Message);

                throw new ApplicationException(CANT_OPEN_VISIO);
            }
            if (visApp == null)
            {
                throw new ApplicationException(CANT_OPEN_VISIO);
            }

            return visApp;
        }

        static void CheckReporterAddIn(InvisibleApp visApp)
        {
            Logger.LogString("Checking Reporter Addin...");
            // Looks the add-in up by name through the COM add-ins collection. Item takes its key
            // by ref as an object, which is why the name is held in an object variable.
            Microsoft.Office.Core.COMAddIns addIns = (Microsoft.Office.Core.COMAddIns)visApp.COMAddIns;
            object addInName = REPORTER_ADDIN;
            Microsoft.Office.Core.COMAddIn addIn = null;

            try
            {
                Logger.LogString("Trying to get Reporter Add-In from Visio...");
                addIn = addIns.Item(ref addInName);
                Logger.LogString("Success.");
            }
            catch (Exception e)
            {
                Logger.LogString(e.Message);
                throw new ApplicationException(NO_ADDIN);
            }
            // A missing add-in gives the same NO_ADDIN message whether the lookup threw or
            // returned null.
            if (addIn == null)
                throw new ApplicationException(NO_ADDIN);
            // Only logs whether the add-in is connected; a disconnected add-in does not stop the
            // run.
            Logger.LogString("Add-In connected: " + addIn.Connect.ToString());
        }

        static void ConfigAddIn(string vmrFileName, string targetFolder)
        {
            // check Remoting was configured
            if (String.IsNullOrEmpty(m_AddinConfig.RemotingConfig.PortName))
                throw new InvalidOperationException("You should initialize remoting before generating reports.");

            ConfigGeneration(vmrFileName, targetFolder);
            // Read from m_Notificator, so this call must come after GenerateReport has stored the
            // notificator for the run.
            m_AddinConfig.RemotingConfig.NotificationMainMessageCode = m_Notificator.GetMainMessageCode();
        }

        static void ConfigGeneration(string vmrFileName, string targetFolder)
        {
            // check VisioCustomProperties was configured
            if (m_AddinConfig.GenerationConfig.VisioCustomProperties == null)
                throw new InvalidOperationException("You should initialize Visio Custom Properties before generating reports.");

            // Overwrites the per-report fields on each call, while the custom properties set
            // earlier are kept.
            m_AddinConfig.GenerationConfig.Source = GenerationSource.gsReport;
            m_AddinConfig.GenerationConfig.VmrFileName = vmrFileName;
            m_AddinConfig.GenerationConfig.TargetFolder = targetFolder;
            m_AddinConfig.GenerationConfig.DateFormatPattern = ReportWriters.Utils.DateFormatPattern;
        }

        static void Clear(InvisibleApp visApp)
        {
            Logger.LogString("Clearing Visio...");
            if (visApp != null)
            {
                Logger.LogString("Setting to Documents status Saved.");
                // Marking every open document as saved lets Quit close Visio without stopping to
                // ask about unsaved changes.
                foreach (Microsoft.Office.Interop.Visio.Document doc in visApp.Documents)
                {
                    doc.Saved = true;
                }
                Logger.LogString("Quit Visio.");
                visApp.Quit();
            }
            Logger.LogString("Visio closed.");
        }

        #endregion  // Methods

        #region Routines called from Dll
        /// <summary>
        /// Must be called before GenerateReport; a config whose PortName is null or empty makes
        /// ConfigAddIn throw.
        /// </summary>
        public static void InitializeRemoting(RemotingConfig remCfg)
        {
            m_AddinConfig.RemotingConfig = remCfg;
        }

        public static void InitializeVisioCustomProperties(DataSets.DataSetOptionsReporterWrapper dsOptWrap)
        {
            // Replaces any earlier custom properties with a new object built from the wrapper's
            // caption, paper-size value and callout flag.
            m_AddinConfig.GenerationConfig.VisioCustomProperties = new VisioCustomProperties();

            m_AddinConfig.GenerationConfig.VisioCustomProperties.CustomReportCaption = dsOptWrap.ReportCaption;
            m_AddinConfig.GenerationConfig.VisioCustomProperties.CustPaperSizeIndex = dsOptWrap.VisioPaperSize;
            m_AddinConfig.GenerationConfig.VisioCustomProperties.ShowCallouts = dsOptWrap.UseCallouts;
        }
        #endregion
    }
}
