/*
 * Turns the stored Excel extends of a report into spreadsheet files, one for each extend; only the
 * first report id is used. Each extend's stream is copied to a temporary file, which Excel 2007 or
 * later converts into a uniquely named file beside the target, and that Excel instance stays open
 * for the user. If Excel cannot be started or the conversion throws, the temporary file is copied
 * unchanged to that name and passed to Utils.OpenDocument instead. The class is identified by a
 * fixed Guid that both GetFormatterType and getType return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cyleno.Vmr;
using Utilities;
using System.Diagnostics;

using Excel = Microsoft.Office.Interop.Excel;

namespace ReportWriters
{
    internal class ReportConfiguratorExcel : ReportFormatterBase
    {
        protected const long m_cBufferSize = 2 * 1024 * 1024; //2 Mb

        protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName)
        {
            // Fails before any work when no report id was stored, since only m_ReportIds[0] is
            // used below.
            if (null == m_ReportIds || 0 == m_ReportIds.Count)
                throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");

            string reportId = m_ReportIds[0];

            notificator.FireRunning("Opening extends.", "Opening extends.", 0);

            long i2005Type = 1;
            IList<VmrReader.Extend> excelExtendsCandidateCollection = m_File.OpenExtends(reportId, i2005Type);

            // One 2 MB buffer is reused for every extend; each pass writes only the nReadBytes
            // just read, so a short final read copies no stale bytes.
            byte[] fileByteCollection = new byte[m_cBufferSize];

            foreach (VmrReader.Extend currentExcelExtendsCandidate in excelExtendsCandidateCollection)
            {
                string excelTextDebugResult = "Start generating " + currentExcelExtendsCandidate.Name + " report";
                notificator.FireRunning(excelTextDebugResult, excelTextDebugResult, 0);

                //Report File Name Specific
                string excelReportName = GetNameReportForFileName(currentExcelExtendsCandidate.Name);
                string currentReportNameXls = Utils.GenerateUniqueFileName(Path.GetDirectoryName(i_TargetFileName), excelReportName, "xls");
                // Path.GetTempFileName creates an empty file; FileMode.Create below truncates it
                // and fills it with the extend's content.
                string temporaryReportNameHtml = Path.GetTempFileName();

                // Save Excel 2005 report file in html
                using (FileStream htmlFileStream = new FileStream(temporaryReportNameHtml, FileMode.Create, FileAccess.Write))
                {
                    int nReadBytes;
                    while ((nReadBytes = currentExcelExtendsCandidate.Stream.Read(fileByteCollection, 0, fileByteCollection.Length)) > 0)
                    {
                        htmlFileStream.Write(fileByteCollection, 0, nReadBytes);
                    }
                }

                if (File.Exists(temporaryReportNameHtml))
                {
                    Excel.Application excelApp = null;

                    try
                    {
                        excelApp = ExcelObjectModelEngine.CreateExcel2007();
                        ExcelObjectModelEngine.ConvertXmlFileToXlsAndGetWorkbook(excelApp, temporaryReportNameHtml, currentReportNameXls);
                        excelApp.Visible = true;
                        // The visible instance stays open for the user.
                        excelApp = null;
                    }
                    catch (Exception)
                    {
                        // Fallback when Excel is missing, too old, or the conversion throws: the
                        // raw temporary file is copied as-is under the .xls name and opened.
                        File.Copy(temporaryReportNameHtml, currentReportNameXls);

                        Utils.OpenDocument(currentReportNameXls);
                    }
                    finally
                    {
                        // Runs in every case to remove the temporary file. Excel is destroyed only
                        // when it was started but not handed to the user, because the success path
                        // sets excelApp to null.
                        File.Delete(temporaryReportNameHtml);

                        if (excelApp != null)
                            ExcelObjectModelEngine.DestroyExcelApplication(excelApp);
                    }

                    notificator.FireRunning("Generation complete", "Generation complete", 100);
                    notificator.FireSuccess("Excel report has been successfully generated");
                }
                else
                {
                    notificator.FireError("File not found.");
                }
            }
        }

        /// <summary>
        /// Joins the first three space-separated words with underscores: "Monthly Host Config
        /// Summary" gives "Monthly_Host_Config". A name with fewer than three words throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetNameReportForFileName(string reportName)
        {
            string[] nameParts = reportName.Split(new char[] { ' ' });

            return nameParts[0] + "_" + nameParts[1] + "_" + nameParts[2];
        }

        static protected Guid m_Type = new Guid("5FAE8E29-89A3-4120-81A1-8BC78F631E35");
        #region private data

        public static Guid GetFormatterType()
        {
            return m_Type;
        }

        protected override Guid getType()
        {
            return m_Type;
        }

        protected override string getFileExtension()
        {
            // Used by the base class's generateReportFileName as the extension of the target file
            // name.
            return "xls";
        }
    }
}
#endregion
