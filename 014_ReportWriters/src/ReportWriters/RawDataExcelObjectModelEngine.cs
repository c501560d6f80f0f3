using System;
using System.Text;
using System.IO;
using System.Threading;

using Utilities;

using Excel = Microsoft.Office.Interop.Excel;

namespace ReportWriters
{
    public class RawDataExcelObjectModelEngine : ExcelObjectModelEngine 
    {
        #region Constants

        private const uint RPC_E_SERVERCALL_RETRYLATER = 0x8001010A;
        private const int MAX_RETRY = 5;

        private const string SOURCE_DATA = "source_data";  
        
        private const string TEMPLATE_NAME = "Raw_Data.xlsx";

        #endregion

        #region Constructor """""""""""""""""""""""""""""""""

        public RawDataExcelObjectModelEngine(string reportName, Notificator notificator)
        {
            m_ReportName = reportName;
            m_Notificator = notificator;
        }
        #endregion

        #region Public Methods """""""""""""""""""""""""""""""

        protected Excel.Workbook LinkTemplate(Excel.Application excelApp, string templateFileName
            , string sourceFileName)
        {
            Excel.Workbook res = OpenTemplate(excelApp, templateFileName);

            sourceFileName = ConvertXmlToExcelFormat(excelApp, sourceFileName);

            const string message = "Linking Data.";
            m_Notificator.FireRunning(message, message, 0);

            Logger.LogString("Getting source connection...");
            Excel.WorkbookConnection workbookConnection = res.Connections[SOURCE_DATA];

            Logger.LogString("Change connection string.");
            workbookConnection.OLEDBConnection.Connection = GetConnectionString(sourceFileName);

            StringBuilder connStringMessage = new StringBuilder();
            connStringMessage.AppendLine("Change source file.");
            connStringMessage.AppendLine("Current source file: " + workbookConnection.OLEDBConnection.SourceDataFile);

            Logger.LogString(connStringMessage.ToString(), Environment.NewLine);
            workbookConnection.OLEDBConnection.SourceDataFile = sourceFileName;

            Logger.LogString("Changed. Refresh connection.");

            m_Notificator.FireRunning(2);

            workbookConnection.Refresh();

            excelApp.CalculateUntilAsyncQueriesDone();

            m_Notificator.FireRunning(60);

            Logger.LogString("Refresh Pivot Caches.");

            Excel.PivotCaches pivotCaches = res.PivotCaches();
            if (pivotCaches != null)
            {
                foreach (Excel.PivotCache pivotCache in pivotCaches)
                {
                    pivotCache.Refresh();
                } 
            }

            Logger.LogString("Linking completed.");

            m_Notificator.FireRunning(100);

            return res;
        }

        private Excel.Workbook OpenTemplate(Excel.Application excelApp, string templateFileName)
        {
            const string message = "Opening template.";
            m_Notificator.FireRunning(message, message, 0);

            Logger.LogString(message);
            Excel.Workbook res = OpenWorkbook(excelApp, templateFileName);

            WaitForExcel(excelApp);

            m_Notificator.FireRunning(80);

            return res;
        }


        private void WaitForExcel(Excel.Application excelApp)
        {
            Exception returnException = null;

            // Handle stopping the operation before proceeding...
            bool userClickedCancel;
            try
            {
                m_Notificator.FireRunning(50);
            }
            catch (Exception ex)
            {
                Logger.LogString(ex.Message);
                returnException = ex;
                m_Notificator.FireRunning("Stopping... Please wait.", "Stopping.", 0, out userClickedCancel);
            }

            for ( int retryCount = 0; retryCount < MAX_RETRY; retryCount++)
            { 
                try
                {
                    Logger.LogString("Opened. CalculationState: " + excelApp.CalculationState.ToString());
                    // Do some operations with the Excel application like manipulating
                    // worksheets, cells, ranges, etc. Based on this info we can determine if we 
                    // were successful in connection to Excel.
                    break;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    Logger.LogString(ex.Message);

                    uint errorCode = (uint)ex.ErrorCode;
                    if (errorCode == RPC_E_SERVERCALL_RETRYLATER)
                    {
                        // This is to recover from this error (0x8001010A)	RPC_E_SERVERCALL_RETRYLATER	
                        // Call was rejected by callee. 
                        // More info: http://support.microsoft.com/kb/316567

                        Thread.Sleep(3 * 1000); // sleep and retry.
                    }
                    else
                    {
                        Logger.LogString("ComException with HRESULT: " + errorCode.ToString("x"));
                        throw ex;
                    }
                }
            }

            if (returnException != null)
                throw returnException;
        }

        public void CreateRawDataReport(string sourceDataFile, string targetFile)
        {
            string templateFileName = GetTemplateFileName(TEMPLATE_NAME);

            StringBuilder debug_message = new StringBuilder();
            debug_message.AppendLine("Creating Template Report.");
            debug_message.AppendLine("Target File Name: " + targetFile);
            debug_message.AppendLine("Template File Name: " + templateFileName);
            debug_message.AppendLine("Creating Excel...");

            Logger.LogString(debug_message.ToString(), Environment.NewLine);

            string notSupportedMsg = "Only Excel 2007 is supported for " + m_ReportName;

            Excel.Application excelApp = null;
            try
            {
                excelApp = CreateExcel2007(notSupportedMsg);

                Logger.LogString("Created. Link Template.");

                Excel.Workbook workbook = LinkTemplate(excelApp, templateFileName, sourceDataFile);

                const string message = "Saving Report.";
                Logger.LogString(message);

                m_Notificator.FireRunning(message, message, 0);

                Logger.LogString("Changing extension for target file.");
                targetFile = Path.ChangeExtension(targetFile, XLSX);
                Logger.LogString("New target file: " + targetFile);

                SaveWorkbook(workbook, targetFile);

                Logger.LogString("Saved.");

                m_Notificator.FireRunning(100);

                excelApp.Visible = true;
            }
            catch (Exception ex)
            {
                Logger.LogString(ex.Message);
                DestroyExcelApplication(excelApp);
                if (File.Exists(targetFile))
                    File.Delete(targetFile);

                Thread.CurrentThread.CurrentCulture = m_oldCI;

                throw ex;
            }

        }

        #endregion

        #region Private members """""""""""""""""""""""""""""

        string m_ReportName;
        Notificator m_Notificator;
        #endregion
    }
}
