/*
 * Drives generation of Visio report files from a DataSetVi. GenerateReports stores the notificator
 * and Visio application in static fields, opens the stencils and reads the report configuration
 * from the dataset. It then sends each Visio report row through WorkUpReport to the report class
 * matching its ID, and finally opens every file it produced. All log, progress and result messages
 * go through the IUserNotificator, and a CancelException raised by it ends the run as a warning.
 * The network and configuration reports first rewrite their rows in the dataset's DataTableTypes,
 * using the name lists that VisioReportsFiltes builds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DataSets;
using System.Data;
using System.IO;
using ReportWriters;
using RVShared;
using Cyleno.Common;
using System.Collections.Specialized;
using Microsoft.Office.Interop.Visio;
using Utilities;
using Log = Cyleno.Common.Log;

namespace VisioReport
{
    static class Engine
    {
        private const string LEGEND_FILE_NAME = "Legend.bmp";
        /// <summary>
        /// Passed to GenerateFileName_ without a leading dot.
        /// </summary>
        public const string VISIO_EXTENSION = "vsd";

        /// <summary>
        /// Static state set by GenerateReports and read by the other methods; it lives for the
        /// whole process rather than for one run, so nothing may read VisioApp or UserNotificator
        /// before a run has set them.
        /// </summary>
        private static Microsoft.Office.Interop.Visio.Application m_VisioApp;
        private static IUserNotificator m_UserNotificator;
        private static VisioReportsConfig m_VisRepsConfig;
        /// <summary>
        /// Paths of the reports written in the current run, in report-table order; OpenDocuments
        /// opens them at the end of the run.
        /// </summary>
        private static StringCollection m_ReportFiles;

        /// <summary>
        /// The config object and the file list are created once here and reused by every run, which
        /// is why GenerateReports clears the list instead of replacing it.
        /// </summary>
        static Engine()
        {
            m_VisRepsConfig = new VisioReportsConfig();
            m_ReportFiles = new StringCollection();
        }

        #region Accessors

        internal static Microsoft.Office.Interop.Visio.Application VisioApp
        {
            get { return Engine.m_VisioApp; }
        }

        internal static IUserNotificator UserNotificator
        {
            get { return Engine.m_UserNotificator; }
        }

        internal static VisioReportsConfig VisioReportsConfig
        {
            get { return Engine.m_VisRepsConfig; }
        }

        internal static string LegendFileName
        {
            // Joins the current path and the file name with the platform separator, so on Windows
            // a folder C:\Tools gives C:\Tools\Legend.bmp.
            get { return Utilities.Utils.GetCurrentPath() + System.IO.Path.DirectorySeparatorChar + LEGEND_FILE_NAME; }
        }

        #endregion

        /// <summary>
        /// Метод запускает процесс заполнения VISIO документов тела
        /// </summary>
        public static void GenerateReports(DataSetVi dsVi, string destinationFolder, Microsoft.Office.Interop.Visio.Application visApp, IUserNotificator notificator)
        {
            // Stored before the try so that both catch blocks can report through it.
            m_UserNotificator = notificator;

            try
            {
                m_UserNotificator.AddLog(Properties.Resources.InitializeGenerator);

                // Drops file names left over from an earlier run, since the list is static.
                m_ReportFiles.Clear();
                m_VisioApp = visApp;
                // Opened once per run, before any report is built.
                Stencils.OpenStencils(visApp);
                m_UserNotificator.SetProgress(50);
                

                m_UserNotificator.AddLog(Properties.Resources.ReadData);

                //Extract Visio Report's Configuration
                DataSetUtils.ExtractVisioReportConfig(dsVi, m_VisRepsConfig);

                //Start to generate reports...
                DataSetVi.DataTableReportsDataTable dtReports = dsVi.DataTableReports;
                Log.Message("Reports count: " + dtReports.Count.ToString());

                foreach (DataRow dr in dtReports.Rows)
                {
                    try
                    {
                        string reportLabel = dr["Label"].ToString();
                        string reportID = dr["ReportId"].ToString();

                        StringBuilder sbMessage = new StringBuilder();
                        sbMessage.AppendLine("Report Label: " + reportLabel);
                        sbMessage.AppendLine("Report ID: " + reportID);

                        Log.Message(sbMessage.ToString());

                        // Rows whose ID is not a Visio report are logged and skipped, and no file
                        // is created for them.
                        bool isVisioReport = DataSetUtils.IsVisioReport(reportID);
                        Log.Message("Is Visio Report: " + isVisioReport.ToString());

                        if (!isVisioReport)
                            continue;

                        // The file name is built from the destination folder and the report label.
                        string reportFileName = ReportWriters.Utils.GenerateFileName_(destinationFolder, reportLabel, VISIO_EXTENSION);
                        WorkUpReport(dsVi, dr, reportFileName);

                        // Added only after WorkUpReport returns, so a report that throws is never
                        // opened later.
                        m_ReportFiles.Add(reportFileName);
                    }
                    catch (Exception ex)
                    {
                        // A failing report is logged and shown to the user, and the loop moves on
                        // to the next row.
                        Log.Exception(ex);
                        m_UserNotificator.AddLog(ex.Message);
                    }
                }

                m_UserNotificator.AddLog(Properties.Resources.SaveReports);
                // Opens the files in generation order; if an open throws, the success message is
                // skipped and the run ends in the Failed branch below.
                OpenDocuments();
                m_UserNotificator.StopWorking(Result.Succeed, Properties.Resources.SuccessfullyGenerated);
            }
            catch (CancelException ce)
            {
                // A cancellation raised outside the per-report loop ends the run as a warning, not
                // as a failure.
                Log.Exception(ce);
                m_UserNotificator.StopWorking(Result.Warning, ce.Message);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                m_UserNotificator.StopWorking(Result.Failed, ex.Message);
            }
        }

        private static void OpenDocuments()
        {
            Documents visDocs = VisioApp.Documents;
            foreach (string fileName in m_ReportFiles)
            {
                Log.Message("Opening document: " + fileName);
                // Each path is opened in the running Visio instance; an exception stops the
                // remaining opens.
                visDocs.Open(fileName);
                Log.Message("Opened.");
            }
        }

        /// <summary>
        /// The first matching check wins. The vMotion, storage and configuration reports return
        /// early, the configuration report after rewriting its filter. The network report only
        /// rewrites its filter and then falls through to InfrastructureReport, as does any other ID.
        /// </summary>
        private static void WorkUpReport(DataSetVi dsVi, DataRow report_row, string reportFileName)
        {
            string reportID = report_row["ReportId"].ToString();

            //Check for report type
            if (DataSetUtils.IsVMotionReport(reportID))
            {
                VMotionReport vMotionReport = new VMotionReport();
                vMotionReport.Generate(dsVi, reportID, reportFileName);
                return;
            }
            if (DataSetUtils.IsStorageFreeSpaceReport(reportID))
            {
                DatastoreUtilizationReport datastoreUtilizationReport = new DatastoreUtilizationReport();
                datastoreUtilizationReport.Generate(dsVi, reportID, reportFileName);
                return;
            }
            if (DataSetUtils.IsConfigurationReport(reportID))
            {
                // The filter is rewritten in the shared dataset before the report object is
                // created, and the change stays in the dataset for later rows of the same run.
                ChangeConfigurationReportFilter(dsVi);
                ConfigurationReport configurationReport = new ConfigurationReport(dsVi);
                // The cast holds because the row comes from the typed DataTableReports table.
                configurationReport.Generate((DataSetVi.DataTableReportsRow)report_row, reportID, reportFileName);
                return;
            }
            if (DataSetUtils.IsNetworkReport(reportID))
            {
                ChangeNetworkReportFilter(dsVi);
            }

            //Default handling
            InfrastructureReport infrastructureReport = new InfrastructureReport(dsVi);
            infrastructureReport.Generate((DataSetVi.DataTableReportsRow)report_row, reportID, reportFileName);
        }

        /// <summary>
        /// Метод конкотенации отчетов
        /// </summary>
        private static void ConcatenateReportDocuments(string destinationFolder)
        {
            Log.Message("Concatenating reports...");
            // At least one generated file is required; a null or empty list throws before any
            // document is created.
            if ((m_ReportFiles == null) || (m_ReportFiles.Count == 0))
            {
                throw new InvalidOperationException(Properties.Resources.ErrorsOccured);
            }
            //Создаем общий документ
            Document mainDoc = CreateDocumentUsingConfig(m_VisioApp);

            // The first destination is the application's active page, so this expects the document
            // just added to be the active one.
            Page destinationPage = m_VisioApp.ActivePage;
            VisioLayout visioLayout = new VisioLayout();

            //Сообщение для пользователя
            int progressRatio = 10;
            // progressRatio starts at 10; each IncRate result is stored back and passed in on the
            // next pass, with 80 as the last argument.
            for (int i = 0; i < m_ReportFiles.Count; i++)
            {
                string reportFileName = m_ReportFiles[i];

                UserNotificator.SetProgress(progressRatio = Utilities.Utils.IncRate(m_ReportFiles.Count, i, progressRatio, 80));
                Log.Message("Opening report...", reportFileName);
                Document doc;
                try
                {
                    // A file that fails to open is logged and skipped, and it stays on disk
                    // because the delete below is never reached.
                    doc = m_VisioApp.Documents.Add(reportFileName);
                }
                catch (Exception ex) 
                {
                    Log.Exception(ex);
                    continue; 
                }
                Log.Message("Opened.", "Transferring pages...");
                // Visio page collections are 1-based, so j runs from 1 to Count inclusive.
                for (int j = 1; j <= doc.Pages.Count; j++)
                {
                    Page sourcePage = doc.Pages[j];
                    // The destination page takes the source page's universal name, which CopyPast
                    // later puts into the border caption.
                    destinationPage.NameU = sourcePage.NameU;
                    //Вставляем фигуры из одной страницы в новый документ
                    CopyPast(destinationPage, sourcePage, visioLayout);
                    //Добавляем новую страницу
                    destinationPage = mainDoc.Pages.Add();
                }
                Log.Message("Closing and deleting temp document...");
                // Marking the temporary document as saved lets Close run without a save prompt;
                // the temporary file is then deleted.
                doc.Saved = true;
                doc.Close();

                File.Delete(reportFileName);
                Log.Message("Deleted.");
            }
            //Удаляем последнюю страницу
            destinationPage.Delete(0);

            SaveDoc(destinationFolder, mainDoc);
            
            //Сообщение для пользователя
            m_UserNotificator.SetProgress(100);
        }

        private static void SaveDoc(string destinationFolder, Document mainDoc)
        {
            // The merged document is named from the fixed label Infrastructure inside the
            // destination folder.
            string path = ReportWriters.Utils.GenerateFileName_(destinationFolder, "Infrastructure", VISIO_EXTENSION);
            UserNotificator.SetProgress(85);
            Log.Message("Transferred.", string.Format("Saving concatenated document to {0}...", path));
            mainDoc.SaveAs(path);
            Log.Message("Saved.");
        }

        private static void CopyPast(Microsoft.Office.Interop.Visio.Page destinationPage, Microsoft.Office.Interop.Visio.Page sourcePage, VisioLayout layout)
        {
            // An empty source page is left alone: its destination page gets no fitting, no shapes
            // and no border.
            if (sourcePage.Shapes.Count == 0) return;
            Log.Message("Fitting page...");
            layout.FitPageForDrawingOnAnotherPage(sourcePage, destinationPage);
            Log.Message("Fitted. Creating selection...");
            //Выбор элементов
            Selection sel = sourcePage.CreateSelection(VisSelectionTypes.visSelTypeAll, VisSelectMode.visSelModeOnlySuper, null);
            Log.Message("Created. Copying...");
            //Копирование
            sel.Copy();
            Log.Message("Copied. pasting...");
            //С этой страницы копируем и вставляем на все сгенерированные страницы
            double x = VisioLayout.GetPageWidthCell(destinationPage).ResultIU;
            double y = VisioLayout.GetPageHeightCell(destinationPage).ResultIU;

            // Paste runs with a drawing window open on the destination page, scrolled to the page
            // centre (half the width and height in internal units); the window is closed straight
            // after.
            Window newWindow = destinationPage.OpenDrawWindow();
            newWindow.ScrollViewTo(x / 2, y / 2);
            destinationPage.Paste();
            newWindow.Close();
            Log.Message("Pasted.");
            Log.Message("Drawing rectangle and copying it to clipboard...");
            // A rectangle from (1,5) to (5,1) is drawn on the source page, copied and deleted, so
            // afterwards the clipboard holds that rectangle instead of the pasted selection.
            Shape drawingRectangle = sourcePage.DrawRectangle(1, 5, 5, 1);
            drawingRectangle.Copy();
            drawingRectangle.Delete();

            //Заполнить прямоугольник подложки данными
            Log.Message("Ready. Dropping border...");
            // The caption is the configured reports caption, a colon and the page name, so
            // Infrastructure and Hosts give "Infrastructure: Hosts"; the date comes from
            // CollectedFromOnDate.
            ReportPage.DropVisioBorder(destinationPage, m_VisRepsConfig.ReportsCaption + ": " + destinationPage.NameU, m_VisRepsConfig.CollectedFromOnDate);
            Log.Message("Dropped.");
        }

        public static Document CreateDocumentUsingConfig(Microsoft.Office.Interop.Visio.Application visApp)
        {                            
            // An empty template name makes Visio create a blank drawing.
            Document doc = visApp.Documents.Add(string.Empty);
            // Printing is set to fit the drawing onto its pages.
            doc.PrintFitOnPages = true;
            //Если в конфигурации для формата бумаги для распечатки доступно значение корректное для Visio, то устанавливаем значение для атрибута PaperSize в соответсвии со значением из конфигурации
            if (VisioReportsConfig.PaperSize != VisPaperSizes.visPaperSizeUnknown)
            {
                // A usable size from the config is applied to the new document.
                doc.PaperSize = VisioReportsConfig.PaperSize;
            }
            else
            {  //если в конфигурации для форматов бумаги для распечатки не задан корректный формат для Visio, то берем формат созданного документа
                // visPaperSizeUnknown means the config holds no usable size, so the new document's
                // default size is written back to the shared config, and later calls apply that
                // size.
                VisioReportsConfig.PaperSize = doc.PaperSize;
            }

            return doc;
        }

        private static void ChangeNetworkReportFilter(DataSetVi dsVi)
        {
            ChangeFilter(dsVi, DataSetOptions.VisioReportNetworkId, VisioReportsFiltes.NetworkFilter);
        }

        private static void ChangeConfigurationReportFilter(DataSetVi dsVi)
        {
            ChangeFilter(dsVi, DataSetOptions.VisioReportConfigurationId, VisioReportsFiltes.VisioConfigurationFilter);
        }

        private static void ChangeFilter(DataSetVi dsVi, string reportID, IEnumerable<string> filter)
        {
            ChangeFilter(dsVi.DataTableTypes, reportID, filter);
        }

        private static void ChangeFilter(DataSetVi.DataTableTypesDataTable dtTypes, string reportID, IEnumerable<string> filter)
        {
            // The ID is placed in single quotes inside a DataTable filter expression; the matches
            // come back as an array, so they can be removed without changing a collection that is
            // being enumerated.
            DataRow[] foundRows = dtTypes.Select(string.Format("ReportId = '{0}'", reportID));
            foreach (DataRow foundRow in foundRows)
            {
                dtTypes.Rows.Remove(foundRow);
            }

            foreach (string s in filter)
            {
                // Each entry becomes a new row holding the report ID and a type name, so the
                // report's rows are replaced by the filter list: 19 rows for the network filter
                // and 15 for the configuration filter.
                dtTypes.Rows.Add(reportID, s);
            }
        }
    }    

    /// <summary>
    /// Holds fixed object-type and connection-type lists for the network and configuration reports,
    /// and flattens each pair of lists into type-name strings.
    /// </summary>
    class VisioReportsFiltes
    {
        /// <summary>
        /// Seven object types for the network report.
        /// </summary>
        private static VIObjectType[] NetworkObjFilter = new VIObjectType[]
        {
            VIObjectType.VirtualMachine,
	        VIObjectType.HostSystem,
	        VIObjectType.HostVirtualSwitch,
	        VIObjectType.PhysicalNic,
	        VIObjectType.Network,
	        VIObjectType.VMKernel,             
	        VIObjectType.ServiceConsole
        };

        /// <summary>
        /// Twelve parent-to-child pairs for the network report, each turned into one joined name.
        /// </summary>
        private static VIConnType[] NetworkConnFilter = new VIConnType[]
        {
            new VIConnType(VIObjectType.HostSystem, VIObjectType.VirtualMachine),
	        new VIConnType(VIObjectType.HostVirtualSwitch, VIObjectType.VMKernel),
	        new VIConnType(VIObjectType.HostVirtualSwitch, VIObjectType.ServiceConsole),
	        new VIConnType(VIObjectType.PhysicalNic, VIObjectType.HostVirtualSwitch),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.PhysicalNic),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.HostSystem),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.HostVirtualSwitch),
	        new VIConnType(VIObjectType.ServiceConsole, VIObjectType.Network),
	        new VIConnType(VIObjectType.VMKernel, VIObjectType.Network),
	        new VIConnType(VIObjectType.VirtualMachine, VIObjectType.HostSystem),
	        new VIConnType(VIObjectType.VirtualMachine, VIObjectType.PhysicalNic),
	        new VIConnType(VIObjectType.VirtualMachine, VIObjectType.HostVirtualSwitch)
        };

        /// <summary>
        /// Five object types for the configuration report.
        /// </summary>
        private static VIObjectType[] ConfigurationObjFilter = new VIObjectType[]
        {
	        VIObjectType.VirtualMachine,
	        VIObjectType.Datastore,
	        VIObjectType.HostSystem,
	        VIObjectType.PhysicalNic,
	        VIObjectType.Network	          
        };

        /// <summary>
        /// Ten pairs for the configuration report, including Datastore to Datastore and HostSystem
        /// to HostSystem.
        /// </summary>
        private static VIConnType[] ConfigurationConnFilter = new VIConnType[]
        {
            new VIConnType(VIObjectType.VirtualMachine, VIObjectType.Datastore),
	        new VIConnType(VIObjectType.VirtualMachine, VIObjectType.HostSystem),
	        new VIConnType(VIObjectType.VirtualMachine, VIObjectType.PhysicalNic),
	        new VIConnType(VIObjectType.Datastore, VIObjectType.Network),
	        new VIConnType(VIObjectType.Datastore, VIObjectType.Datastore),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.Datastore),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.VirtualMachine),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.PhysicalNic),
	        new VIConnType(VIObjectType.PhysicalNic, VIObjectType.Datastore),
	        new VIConnType(VIObjectType.HostSystem, VIObjectType.HostSystem)
        };

        /// <summary>
        /// Lists the object type names first, then each pair as the parent name directly followed
        /// by the child name, so VIConnType(HostSystem, VirtualMachine) gives
        /// HostSystemVirtualMachine.
        /// </summary>
        private static string[] GetFilter(VIObjectType[] objs, VIConnType[] conns)
        {
            List<string> filter = new List<string>();
            foreach (VIObjectType obj in objs)
            {
                filter.Add(obj.ToString());
            }

            foreach (VIConnType conn in conns)
            {
                filter.Add(conn.mParentTyp.ToString() + conn.mChildTyp.ToString());
            }

            return filter.ToArray();
        }

        #region Accessors

        /// <summary>
        /// Both properties build a new array on every read, so a caller can change the result
        /// without touching the lists above.
        /// </summary>
        public static string[] NetworkFilter { get { return GetFilter(NetworkObjFilter, NetworkConnFilter); } }
        public static string[] VisioConfigurationFilter { get { return GetFilter(ConfigurationObjFilter, ConfigurationConnFilter); } }

        #endregion
    }
}
