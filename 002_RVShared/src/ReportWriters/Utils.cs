/*
 * Static helpers for report writers. They read the common-information table and connector
 * relations of a DataSetVi, write a data set as XML, and build report paths. A path is built in
 * two steps: a folder is prepared, either as a dated subfolder or as the given folder, and then
 * GenerateUniqueFileName probes the disk for the first caption_date[_n].ext name that is not taken
 * yet. The date format pattern is shared static state. It is read at every call, so changing it
 * affects every later folder and file name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DataSets;
using System.Diagnostics;

using System.IO;

using System.Xml;
using Microsoft.Win32;

namespace ReportWriters
{
    public enum LicenseStates {Normal, Evaluation, NotEnoughLicense}

    public static class Utils
    {
        /// <summary>
        /// The setter accepts any string without checking it. Callers can use IsDatePatternPossible
        /// first; an unsuitable pattern only shows up when DateTime.ToString formats a name.
        /// </summary>
        public static string DateFormatPattern
        {
            get
            {
                return m_DateFormatPattern;
            }
            set
            {
                m_DateFormatPattern = value;
            }
        }

        public const string DefaultDatePattern = "M-d-yyyy";

        /// <summary>
        /// Each listed pattern uses literal hyphens, so the formatted date can be part of a folder
        /// or file name. A '/' in a pattern would be replaced by the culture's date separator.
        /// </summary>
        public static readonly string [] PossibleDatePatterns = 
            {
                DefaultDatePattern
                , "M-d-yy"
                , "MM-dd-yy"
                , "MM-dd-yyyy"
                , "yy-MM-dd"
                , "yyyy-MM-dd"
                , "dd-MMM-yy"
            };

        public static bool IsDatePatternPossible(string pattern) 
        {
            // This is an exact, case-sensitive match through string.Equals, so "mm-dd-yy" is
            // rejected even though "MM-dd-yy" is listed. A null pattern throws instead of
            // returning false.
            return Array.Exists(PossibleDatePatterns, pattern.Equals);
        }

        private static string m_DateFormatPattern = DefaultDatePattern;


        // common entire methods

        static public void for_each_child(System.Data.DataRow row_obj, DataSetUtils.child_func func)
        {
            // Binds DataSetUtils.for_each_child to the fixed pair of relation names between the
            // objects and connectors tables. for_each_parent passes the same pair in the same
            // order.
            DataSetUtils.for_each_child(row_obj, func
                                         , "DataTableObjects_DataTableConnectors"
                                         , "DataTableConnectors_DataTableObjects");
        }

        static public void for_each_parent(System.Data.DataRow row_obj, DataSetUtils.parent_func func)
        {
            DataSetUtils.for_each_parent(row_obj, func
                                            , "DataTableObjects_DataTableConnectors"
                                            , "DataTableConnectors_DataTableObjects");
        }


        static public string GetCollectionPathFromDatatable(DataSetVi dsVi)
        {
            // Rows.Find searches by primary key, so the common-information table must have one
            // (otherwise Find throws MissingPrimaryKeyException). A missing CollectionPath row
            // yields an empty string, not null.
            DataRow row = dsVi.DataTableCommonInformation.Rows.Find("CollectionPath");
            
            if (row == null)
                return string.Empty;

            return row["Value"].ToString();
        }

        static public string GetCollectionDateFromDatatable(DataSetVi dsVi)
        {
            DataRow row = dsVi.DataTableCommonInformation.Rows.Find("CollectionDate");

            if (row == null)
                return string.Empty;

            return row["Value"].ToString();
        }


        static public string FormatCollectionPathAndDateString(DataSetVi dsVi)
        {
            string sCollectedFrom = GetCollectionPathFromDatatable(dsVi);
            string sDate = GetCollectionDateFromDatatable(dsVi);

            // When both rows are missing, the result is "Collected from  on ", with empty gaps
            // where the values would be.
            return string.Format("Collected from {0} on {1}", sCollectedFrom, sDate);
        }

        public static bool GetLicenseInformationFromDatatable(DataSetVi dsVi, out string theMessage, out string theLink)
        {
            theMessage = "";
            theLink = "";

            return false;
        }

        static public bool DoSearialize(string fileName, DataSetVi dataSet)
        {
            // An empty file name is also rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName is null");


            XmlWriterSettings xws = new XmlWriterSettings();
            // Encoding.Unicode is UTF-16, so the file is written in UTF-16 rather than UTF-8.
            xws.Encoding = System.Text.Encoding.Unicode;
            using (XmlWriter writer = System.Xml.XmlWriter.Create(fileName, xws))
            {
                writer.WriteStartDocument();
                // The schema and data are wrapped in an element named after the runtime type, such
                // as DataSetVi. The schema comes before the data, so a reader must step inside
                // this wrapper element before loading.
                writer.WriteStartElement(dataSet.GetType().Name);
                dataSet.WriteXmlSchema(writer);
                dataSet.WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();

                writer.Flush();
                writer.Close();
            }
            return true;
        }

        // return full path to a folder
        static public string CreateReportsFolder(string reportsFolder)
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(reportsFolder))
            {
                Directory.CreateDirectory(reportsFolder);
            }

            string sDate = DateTime.Now.ToString(m_DateFormatPattern);

            // An empty reportsFolder throws IndexOutOfRangeException here, because there is no
            // last character to test.
            if (reportsFolder[reportsFolder.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                reportsFolder += System.IO.Path.DirectorySeparatorChar;
            }

            // With the default pattern, "C:\Reports" becomes "C:\Reports\" plus the month-day-year
            // text, and the result has no trailing separator. Calls on the same day reuse the same
            // folder.
            string sPath = reportsFolder + sDate;

            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }

            return sPath;
        }

        static public string GenerateUniqueFileName(string sDir, string sCaption, string sExt)
        {
            // GenerateDate also strips one trailing separator from sDir, so CreateName does not
            // produce a doubled separator.
            string sDate = GenerateDate(ref sDir);

            return GenerateUniqueFileNameByDate(sDir, sCaption, sExt, sDate);
        }

        static private string GenerateDate(ref string sDir)
        {
            string sDate = DateTime.Now.ToString(m_DateFormatPattern);

            if (sDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                // This matters because PrepareFolderPath always returns a folder ending in a
                // separator. Only one separator is removed.
                sDir = sDir.Remove(sDir.Length - 1);
            }

            return sDate;
        }

        static public string GenerateUniqueFileName(string sDir, string sCaption, string sExt, string sAltExt)
        {
            string sDate = GenerateDate(ref sDir);

            return GenerateUniqueFileNameByDate(sDir, sCaption, sExt, sAltExt, sDate);
        }

        static private string GenerateUniqueFileNameByDate(string sDir, string sCaption, string sExt, string sDate)
        {
            // The first candidate has no counter. After that the numbering starts at 2: if
            // Report_D.xls exists, the next candidate is Report_D_2.xls, then Report_D_3.xls.
            string sName = CreateName(sDir, sCaption, sExt, sDate);

            int iter = 2;

            while (File.Exists(sName))
            {
                sName = CreateName(sDir, sCaption, sExt, sDate, iter);
                iter++;
            }

            return sName;
        }

        static private string GenerateUniqueFileNameByDate(string sDir, string sCaption, string sExt, string sAltExt, string sDate)
        {
            // A name counts as free only when neither extension exists. For example, asking for
            // xlsx with alt xls when Report_D.xls exists moves on to Report_D_2.xlsx. The returned
            // name always uses sExt.
            if (!File.Exists(CreateName(sDir, sCaption, sExt, sDate)) && !File.Exists(CreateName(sDir, sCaption, sAltExt, sDate)))
            {
                return CreateName(sDir, sCaption, sExt, sDate);
            }

            int iter = 2;

            while (File.Exists(CreateName(sDir, sCaption, sExt, sDate, iter)) || File.Exists(CreateName(sDir, sCaption, sAltExt, sDate, iter)))
            {
                iter++;
            }

            return CreateName(sDir, sCaption, sExt, sDate, iter);
        }

        static private string CreateName(string sDir, string sCaption, string sExt, string sDate)
        {
            return sDir + System.IO.Path.DirectorySeparatorChar + sCaption + "_" + sDate + "." + sExt;
        }

        static private string CreateName(string sDir, string sCaption, string sExt, string sDate, int iter)
        {
            // The result has the form dir + separator + caption + "_" + date + "_" + counter + "."
            // + ext. The caption is inserted exactly as given.
            return sDir + System.IO.Path.DirectorySeparatorChar + sCaption + "_" + sDate + "_" + iter.ToString() + "." + sExt;
        }
        
        static public string GenerateFileName_(string reportsFolder, string sExt)
        {
            // The file goes into a dated subfolder, so the date appears twice, as in
            // Reports\D\Report_D.xls.
            string sDir = CreateReportsFolder(reportsFolder);

            return GenerateUniqueFileName(sDir, "Report", sExt);
        }

        static public string GenerateFileName_(string reportsFolder, string sCaption, string sExt)
        {
            string sDir = CreateReportsFolder(reportsFolder);

            return GenerateUniqueFileName(sDir, sCaption, sExt);
        }

        /// <summary>
        /// A plain holder filled in by GeneratePathInfoForExcel_. Its fields stay null unless that
        /// method sets them.
        /// </summary>
        public class ReportsPathInfo
        {
            public string InventoryReport_FileName;
            public string StorageMatrix_FileName;
            public string StorageReport_FileName;
            public string TemplateFolder_Path;
            public string ReportFolder_Path;
        }

        public static ReportsPathInfo GeneratePathInfoForExcel_(string reportsFolder)
        {
            // Unlike GenerateFileName_, this uses no dated subfolder, so the files go directly
            // into reportsFolder.
            string itsFolder = PrepareFolderPath(reportsFolder);

            ReportsPathInfo rpi = new ReportsPathInfo();

            string sDir = rpi.ReportFolder_Path = itsFolder;
            // Each name is probed on its own. The three captions differ, so the names cannot
            // collide with each other even though none of the files exists yet. The storage report
            // uses xlsx, while the other two use xls.
            rpi.InventoryReport_FileName = GenerateUniqueFileName(sDir, "Report", "xls");
            rpi.StorageReport_FileName = GenerateUniqueFileName(sDir, "Storage_Report", "xlsx");
            rpi.StorageMatrix_FileName = GenerateUniqueFileName(sDir, "Storage_Matrix", "xls");
            rpi.TemplateFolder_Path    = GetTemplateFolderPath();

            return rpi;
        }

        public static string GenerateReportFileName(string folder, string caption, string extension)
        {
            // The same as GenerateFileName_, but without the dated subfolder.
            string itsFolder = PrepareFolderPath(folder);
            return GenerateUniqueFileName(itsFolder, caption, extension);
        }
        public static string GenerateReportFileName(string folder, string caption, string extension, string alter_extension)
        {
            string itsFolder = PrepareFolderPath(folder);
            return GenerateUniqueFileName(itsFolder, caption, extension, alter_extension);
        }

        private static string PrepareFolderPath(string reportsFolder)
        {
            // TrimEnd removes every trailing separator and one is then added back, so "C:\R\\"
            // becomes "C:\R\". A null folder throws NullReferenceException.
            string folder = reportsFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (!Directory.Exists(folder))                      Directory.CreateDirectory(folder);

            return folder;
        }
        
        /// <summary>
        /// Hands a written report to the desktop, which opens it with its program. Mono's shell
        /// execute never reaches xdg-open for a document on Linux, so there xdg-open is started
        /// itself; a missing xdg-open throws Win32Exception, as a missing handler does on Windows.
        /// </summary>
        public static void OpenDocument(string fileName)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + fileName + "\"") { UseShellExecute = false });
            else
                Process.Start(fileName);
        }

        /// <summary>
        /// Resolves the folder next to the program that runs (its application base), not next to
        /// this assembly, so it follows whichever program loaded the add-in. The process's main
        /// module would be the runtime itself under Mono.
        /// </summary>
        public static string GetTemplateFolderPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
        }
    }
}
