/*
 * Drives Excel through COM interop: it starts an instance and checks its version, converts XML
 * spreadsheet files to the Open XML workbook format, opens and saves workbooks, finds pivot
 * tables, and closes all workbooks before quitting. Each group of Excel calls runs with the thread
 * culture switched to en-US. The static helpers restore the culture they found on entry in a
 * finally block. The instance helpers instead reset it to m_oldCI, captured when the object was
 * built. All conversion paths go through ConvertXmlFileToXlsAndGetWorkbook, which leaves the saved
 * workbook open, so callers either close it, show it, or swap the result into place.
 */
using System;
using System.IO;
using System.Threading;
using System.Globalization;

using Utilities;

using Excel = Microsoft.Office.Interop.Excel;

namespace ReportWriters
{
    public class ExcelObjectModelEngine
    {
        /// <summary>
        /// Major version numbers that CheckVersion compares with the parsed Application.Version;
        /// any installed version at or above the required one passes.
        /// </summary>
        protected const double Excel2007Version = 12.0;
        protected const double Excel2003Version = 11.0;
        /// <summary>
        /// Extension without a dot, because Path.ChangeExtension adds the dot itself: "report.xml"
        /// becomes "report.xlsx".
        /// </summary>
        public const string XLSX = "xlsx";

        /// <summary>
        /// Concatenates the OLEDB; prefix, the ACE 12.0 provider, the given file as the data source
        /// and an engine type setting, in that order, and logs the result before returning it.
        /// </summary>
        protected string GetConnectionString(string sourceFileName)
        {
            string oleDbPrefix = "OLEDB;";
            string connectionStringForExcel2007 = "Provider=Microsoft.ACE.OLEDB.12.0;";

            string dataSource = "Data Source=" + sourceFileName + ";";
            string jetOLEDBEngineType = "Jet OLEDB:Engine Type=35;";

            string connString = oleDbPrefix + connectionStringForExcel2007 + dataSource + jetOLEDBEngineType;

            Logger.LogString("GetConnectionString result: " + connString);

            return connString;
        }

        /// <summary>
        /// Prefers a customised template: for "Raw_Data.xlsx" it returns
        /// "&lt;folder&gt;/Raw_Data_custom.xlsx" if that file exists, otherwise
        /// "&lt;folder&gt;/Raw_Data.xlsx", whose existence is not checked.
        /// </summary>
        protected static string GetTemplateFileName(string templateName)
        {
            string templateFolder = Utils.GetTemplateFolderPath();
            string fileNameOnly = Path.GetFileNameWithoutExtension(templateName);
            string extensionOnly = Path.GetExtension(templateName);
            string templateNameCustom = templateFolder + Path.DirectorySeparatorChar + fileNameOnly + "_custom" + extensionOnly;

            if (File.Exists(templateNameCustom))
                return templateNameCustom;

            return templateFolder + Path.DirectorySeparatorChar + templateName;
        }

        /// <summary>
        /// Opens the source in the given Excel instance and saves it under XlsFile in Open XML
        /// workbook format, whatever extension XlsFile has. The workbook stays open and is
        /// returned, so the caller must close it or keep it shown; if Open or SaveAs throws, the
        /// exception propagates and nothing is closed here.
        /// </summary>
        public static Excel.Workbook ConvertXmlFileToXlsAndGetWorkbook(Excel.Application ExcelApp
            , string ExcelXmlFileName, string XlsFile)
        {
            Logger.LogString("ConvertXmlFileToXlsAndGetWorkbook");

            CultureInfo prevCI = Thread.CurrentThread.CurrentCulture;
            // Excel calls run under en-US formatting from here on; the finally block puts the
            // caller's culture back even when Open or SaveAs fails.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            Excel.Workbook src_wrkb = null;

            try
            {
                Logger.LogString("Opening Xml " + ExcelXmlFileName + "...");

                // After the file name, UpdateLinks is 1 and ReadOnly is false; every other option
                // keeps Excel's default.
                src_wrkb = ExcelApp.Workbooks.Open(ExcelXmlFileName,
                                1,
                                false,
                                Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing);

                Logger.LogString("Opened. Saving Xls...");

                src_wrkb.SaveAs(XlsFile, Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing,
                                Excel.XlSaveAsAccessMode.xlExclusive, Excel.XlSaveConflictResolution.xlLocalSessionChanges,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                Logger.LogString("Saved.");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = prevCI;
            }

            return src_wrkb;
        }

        /// <summary>
        /// Derives the target by swapping the extension (C:\r\a.xml gives C:\r\a.xlsx), converts,
        /// then deletes the source XML; if the conversion throws, the delete is not reached and the
        /// XML remains.
        /// </summary>
        public static string ConvertXmlToExcelFormat(Excel.Application excelApp, string xmlFile)
        {
            string dest_file = Path.ChangeExtension(xmlFile, XLSX);

            ConvertXmlToExcelFormat(excelApp, xmlFile, dest_file);

            Logger.LogString("Delete xml file...");
            File.Delete(xmlFile);
            Logger.LogString("Deleted.");

            return dest_file;
        }

        /// <summary>
        /// Converts to destFile, then closes the returned workbook without saving again, because
        /// SaveAs has already written it.
        /// </summary>
        public static void ConvertXmlToExcelFormat(Excel.Application excelApp, string sourceFile, string destFile)
        {
            Logger.LogString("Converting xml from " + sourceFile + " to excel format " + destFile);

            CultureInfo prevCI = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            try
            {
                Excel.Workbook resultWokbook = ConvertXmlFileToXlsAndGetWorkbook(excelApp, sourceFile, destFile);

                Logger.LogString("Closing Workbook...");
                resultWokbook.Close(false, Type.Missing, false);
                Logger.LogString("Closed.");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = prevCI;
            }
        }

        /// <summary>
        /// Converts a file in place. The result is first written to a randomly named file in the
        /// same directory. File.Replace then moves it over fileName and keeps the previous file as
        /// a .bak beside it. Keeping the temporary file in the same directory keeps both files on
        /// one volume, which File.Replace needs.
        /// </summary>
        public static void ConvertXmlToXls(Excel.Application excelApp, string fileName, out string xmlFileBackupName)
        {
            Logger.LogString("Converting XmlToXls...");

            string tempDestFile = fileName;

            // For C:\r\a.xml this yields C:\r\ followed by a random name from
            // Path.GetRandomFileName, so it cannot clash with the source name.
            string tempResultFileName = Path.GetDirectoryName(tempDestFile.TrimEnd(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + Path.GetRandomFileName();

            Logger.LogString("Temp file name: " + tempResultFileName);

            CultureInfo prevCI = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            try
            {
                Excel.Workbook resultWokbook = ConvertXmlFileToXlsAndGetWorkbook(excelApp, fileName, tempResultFileName);

                Logger.LogString("Closing Workbook...");
                resultWokbook.Close(false, Type.Missing, false);
                Logger.LogString("Closed.");

                // For C:\r\a.xml the backup path is C:\r\a.bak: same folder and base name,
                // extension replaced by .bak.
                xmlFileBackupName = Path.GetDirectoryName(fileName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fileName) + ".bak";

                Logger.LogString("Replace file. Backup file: " + xmlFileBackupName);
                File.Replace(tempResultFileName, fileName, xmlFileBackupName);
                Logger.LogString("Replace completed.");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = prevCI;
            }
        }

        /// <summary>
        /// Same in-place conversion, then the .bak copy of the original is deleted, so only the
        /// converted file is left under the original name.
        /// </summary>
        public static void ConvertXmlToXls(Excel.Application excelApp, string fileName)
        {
            string backupName;
            ConvertXmlToXls(excelApp, fileName, out backupName);
            File.Delete(backupName);
        }

        /// <summary>
        /// Opens the file read-write under en-US, then sets the culture to m_oldCI, the value
        /// captured when this object was created, not the one current on entry.
        /// </summary>
        protected Excel.Workbook OpenWorkbook(Excel.Application excelApp, string fileName)
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Logger.LogString("Open Workbook.");

            Excel.Workbook wrk_book = excelApp.Workbooks.Open(fileName, 1, false,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing);

            Thread.CurrentThread.CurrentCulture = m_oldCI;
            return wrk_book;
        }

        /// <summary>
        /// Saves in Open XML workbook format with exclusive access, then likewise resets the
        /// culture to m_oldCI.
        /// </summary>
        protected void SaveWorkbook(Excel.Workbook wrk_book, string fileName)
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            wrk_book.SaveAs(fileName, Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing,
                                        Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlExclusive,
                                        Excel.XlSaveConflictResolution.xlLocalSessionChanges,
                                        Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            Thread.CurrentThread.CurrentCulture = m_oldCI;
        }

        /// <summary>
        /// Finds the worksheet by name, then the pivot table by name on that sheet, under en-US,
        /// and resets the culture to m_oldCI before returning.
        /// </summary>
        protected Excel.PivotTable GetPivotTable(Excel.Workbook pivot_wrk_book, string WorkSheetName, string PivotTableName)
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Excel.Worksheet wrk_sheet = (Excel.Worksheet)pivot_wrk_book.Worksheets[WorkSheetName];
            Excel.PivotTable pivotTable = (Excel.PivotTable)wrk_sheet.PivotTables(PivotTableName);

            Thread.CurrentThread.CurrentCulture = m_oldCI;

            return pivotTable;
        }

        /// <summary>
        /// Closes every open workbook without saving, then quits Excel; a null instance is ignored.
        /// The caller's culture is restored even if a close or Quit throws.
        /// </summary>
        public static void DestroyExcelApplication(Excel.Application ExcelApp)
        {
            if (ExcelApp != null)
            {
                CultureInfo prevCI = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                try
                {
                    foreach (Excel.Workbook workbook in ExcelApp.Workbooks)
                    {
                        if (workbook != null)
                            workbook.Close(false, Type.Missing, false);
                    }

                    ExcelApp.Quit();
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = prevCI;
                }
            }
        }

        public static Excel.Application CreateExcel2007(string notSupportedMsg)
        {
            return CreateExcel(notSupportedMsg, Excel2007Version);
        }

        /// <summary>
        /// Starts a new Excel instance and rejects it when its version is older than
        /// correctVersion. Any exception from creating the COM object is replaced by one carrying
        /// only notSupportedMsg.
        /// </summary>
        public static Excel.Application CreateExcel(string notSupportedMsg, double correctVersion)
        {
            CultureInfo prevCI = Thread.CurrentThread.CurrentCulture;
            // Also governs Double.Parse in CheckVersion, so a version string such as "12.0" is
            // read with a dot as the decimal separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            Excel.Application res = null;

            try
            {
                try
                {
                    res = new Excel.ApplicationClass();
                }
                catch (Exception)
                {
                    throw new Exception(notSupportedMsg);
                }

                if (res == null)
                    throw new Exception(notSupportedMsg);

                CheckVersion(res, correctVersion, notSupportedMsg);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = prevCI;
            }

            return res;
        }

        public static Excel.Application CreateExcel2007()
        {
            return CreateExcel2007("Only Excel 2007 is supported.");
        }

        public static Excel.Application CreateExcel2003()
        {
            return CreateExcel("Only Excel 2003 is supported.", Excel2003Version);
        }

        static void CheckVersionFor2007(Excel.Application app, string notSupportedMsg)
        {
            CheckVersion(app, Excel2007Version, notSupportedMsg);
        }

        /// <summary>
        /// Parses Application.Version with the current culture and throws when it is lower. For
        /// example, "11.0" against 12.0 gives "You have Excel 11.0 installed on the computer. "
        /// followed by notSupportedMsg, while "14.0" passes.
        /// </summary>
        static void CheckVersion(Excel.Application app, double correctVersion, string notSupportedMsg)
        {
            double appVersion = Double.Parse(app.Version);
            if (appVersion < correctVersion)
            {
                string currentVersionMsg = string.Format("You have Excel {0} installed on the computer. ", app.Version);
                throw new Exception(currentVersionMsg + notSupportedMsg);
            }
        }

        /// <summary>
        /// Puts the report name into the rejection text, e.g. "Only Excel 2007 is supported for
        /// Inventory report."
        /// </summary>
        public static Excel.Application CreateExcel2007ForReport(string reportName)
        {
            string notSupportedMsg = string.Format("Only Excel 2007 is supported for {0} report.", reportName);
            return CreateExcel2007(notSupportedMsg);
        }

        /// <summary>
        /// On success Excel is made visible with the converted workbook left open for the user, and
        /// the instance is not released here. On any failure the instance is shut down, a partly
        /// written destination file is removed and the exception is thrown again.
        /// </summary>
        public static void ConvertXmlToXlsAndShowInExcel(string sourceXmlFileName, string destXlsFileName)
        {
            Excel.Application excelApp = null;
            try
            {
                excelApp = CreateExcel2007();
                Excel.Workbook res = ConvertXmlFileToXlsAndGetWorkbook(excelApp, sourceXmlFileName, destXlsFileName);
                excelApp.Visible = true;
            }
            catch (Exception ex)
            {
                DestroyExcelApplication(excelApp);
                if (File.Exists(destXlsFileName))
                    File.Delete(destXlsFileName);

                throw ex;
            }
        } 

        /// <summary>
        /// Set by the field initializer when an instance is constructed; OpenWorkbook, SaveWorkbook
        /// and GetPivotTable reset the thread culture to this value.
        /// </summary>
        protected CultureInfo m_oldCI = Thread.CurrentThread.CurrentCulture;
    }
}
