/*
 * Builds an inventory report as an RTF or PDF document with iTextSharp, using the objects,
 * properties and connectors held in a DataSetVi. GenerateReport runs BuildReport, which asks the
 * nested CommonTableCreator (reached through InventoryTableCreator) for property tables and
 * two-column relation tables. Each table is first filled as a DataTable and then rendered into an
 * iTextSharp Table by WriteDataTableToInnerTable. For normal reports it also counts guest
 * operating systems and writes a title page. It then adds each non-empty table group as a numbered
 * chapter, closes the document and opens the file. Progress, warnings and errors go to the
 * Notificator, and result lines are appended to a StringBuilder.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Data;
using DataSets;
using Utilities;

using Protection;
using System.Reflection;
using System.Resources;

using DataTableObjectsRow = DataSets.DataSetVi.DataTableObjectsRow;
using DataTableConnectorsRow = DataSets.DataSetVi.DataTableConnectorsRow;
using DataTablePropertiesRow = DataSets.DataSetVi.DataTablePropertiesRow;

namespace ReportWriters
{
    /// <summary>
    /// Class that creates report in RTF(PDF) format.
    /// </summary>
    public class RTFPDFWriter
    {
        /// <summary>
        /// Horizontal placement of a whole rendered table. SetWidths maps each value to the
        /// matching iTextSharp alignment string: center, left or right.
        /// </summary>
        public enum TableAlignment
        {
            Center,
            Left,
            Right
        }
        /// <summary>
        /// Alignment for the non-title cells in WriteDataTableToInnerTable. Title cells in row 0
        /// are centred whatever this value is.
        /// </summary>
        public enum CellTextHorizontalAlignment
        {
            Center,
            Left,
            Right
        }
        /// <summary>
        /// Decides which DataTable column holds the compared object and which holds the related
        /// objects in CreateRelationsObjectTable. DirectOrder puts the compared object in column 0,
        /// and ReverseOrder swaps the two columns, including the header row.
        /// </summary>
        private enum RelationOrder
        {
            DirectOrder,
            ReverseOrder
        }

        /// <summary>
        /// Selects how WriteDataTableToInnerTable builds the non-title cells. RelationTable and
        /// OneColumnTable attach a raised superscript chunk to every value cell.
        /// ObjectPropertiesTable attaches one only to column 0 and to title column 1. SummaryTable
        /// falls to the default branch and gets plain text cells.
        /// </summary>
        private enum TableType
        {
            RelationTable,
            ObjectPropertiesTable,
            SummaryTable,
            OneColumnTable
        }

        /// <summary>
        /// Target file path. BuildReport creates or overwrites it and opens it after a successful
        /// build. The file is deleted after a CancelException or any other exception during the
        /// build.
        /// </summary>
        private string strFileOutputPath;
        /// <summary>
        /// Heading of the title page and prefix of every page footer. The constructor sets a
        /// default and replaces it when the data set supplies a non-empty ReportCaption value.
        /// </summary>
        private string caption = null;

        /// <summary>
        /// Receives the status strings and progress percentages, then the final success, warning or
        /// error message from BuildReport.
        /// </summary>
        Utilities.Notificator m_Notificator;

        /// <summary>
        /// Normal-weight shortcut. It goes through the same file lookup and fallback as the
        /// three-argument overload.
        /// </summary>
        private static iTextSharp.text.Font GetFont(int size)
        {
            return GetFont(size, iTextSharp.text.Font.NORMAL);
        }

        /// <summary>
        /// Fixes the font file name to times, so the lookup resolves to times.ttf in the Fonts
        /// folder next to the system directory.
        /// </summary>
        private static iTextSharp.text.Font GetFont(int size, int style)
        {
            return GetFont("times", size, style);
        }
        /// <summary>
        /// Builds the font path from the parent of the system directory. For example,
        /// C:\Windows\System32 gives C:\Windows\ plus Fonts\times.ttf. The file is loaded as an
        /// embedded BaseFont (third argument true) using the body name of the default system
        /// encoding. Only ArgumentException and IOException are turned into the built-in fallback;
        /// other exceptions reach the caller.
        /// </summary>
        private static iTextSharp.text.Font GetFont(string fontName, int size, int style)
        {

            // получаем путь к файлу шрифта
            string fontPath = Environment.SystemDirectory;
            // LastIndexOf finds the final backslash, and adding 1 keeps that backslash in the
            // substring, so the prefix already ends with a separator when Fonts\ is appended.
            int tmp = fontPath.LastIndexOf("\\") + 1;
            fontPath = fontPath.Substring(0, tmp) + "Fonts\\" + fontName + ".ttf";

            iTextSharp.text.Font font = new iTextSharp.text.Font();
            try
            {
                // создаем BaseFont
                iTextSharp.text.pdf.BaseFont bf = iTextSharp.text.pdf.BaseFont.CreateFont(fontPath, System.Text.Encoding.Default.BodyName, true);
                // инициализируем базовый шрифт
                font = new iTextSharp.text.Font(bf, size, style);
            }
            catch (Exception e) when (e is System.ArgumentException || e is System.IO.IOException)
            {
                // If the font file cannot be loaded, the built-in Times Roman is used with the
                // same size and style. Callers always get a usable font. (Under Mono the system
                // directory is empty and the file is not found.)
                font = new iTextSharp.text.Font(iTextSharp.text.Font.TIMES_ROMAN, size, style);
            }
            return font;
        }

        /// <summary>
        /// True, if bool value of commonTableCreator is true.
        /// </summary>
        private bool bCancel
        {
            // Reads the flag that CommonTableCreator sets when a CancelException passes through
            // one of its table builders. BuildReport uses it to skip opening the finished file and
            // to choose the text it records at the end.
            get { return mInvTableCreator.commonTableCreator.Cancel; }
        }

        /// <summary>
        /// Report type.
        /// </summary>
        private ReportType reportType
        {
            // Report type, format and data set are stored once in CommonTableCreator. These
            // properties forward to it, so the writer and the table builders always read the same
            // values.
            get { return mInvTableCreator.commonTableCreator.reportType; }
        }

        /// <summary>
        /// Report RTFPDF type.
        /// </summary>
        private RTFPDFFormat reportFormat
        {
            // Chooses RtfWriter2 or PdfWriter in BuildReport and selects the usage resource entry
            // on the title page.
            get { return mInvTableCreator.commonTableCreator.reportFormat; }
        }

        /// <summary>
        /// Data set VI.
        /// </summary>
        private DataSetVi dsVi
        {
            // Source of every object, property and connector row. The constructor also queries its
            // common information table for the caption.
            get { return mInvTableCreator.commonTableCreator.dsVi; }
        }

        /// <summary>
        /// Delegate to mInvTableCreator.commonTableCreator.getReportPrefix.
        /// </summary>
        /// <returns></returns>
        private string getReportPrefix()
        {
            // Returns PDF report: or Word report: depending on the format. BuildReport removes the
            // colon before composing the final error and success messages.
            return mInvTableCreator.commonTableCreator.getReportPrefix();
        }

        /// <summary>
        /// Delegate to mInvTableCreator.commonTableCreator.ReportTypeStr.
        /// </summary>
        /// <returns></returns>
        private string ReportTypeStr()
        {
            // Same wording as the prefix but without the colon. Here RTF is tested explicitly, so
            // any format other than RTF yields the PDF wording.
            return mInvTableCreator.commonTableCreator.ReportTypeStr();
        }
        
        /// <summary>
        /// Inventory table.
        /// </summary>
        InventoryTableCreator mInvTableCreator = null;
        /// <summary>
        /// String used to display result.
        /// </summary>
        StringBuilder output= new StringBuilder();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="notificator">Notificator to notify about ready parts of report.</param>
        /// <param name="ds">Collection infrmation to build report.</param>
        /// <param name="reportFormat">Type of report (PDF or RTF).</param>
        /// <param name="reportType">Type of report (normal or change management).</param>
        /// <param name="fileOutputPath">Path to file.</param>
        /// <param name="errorString">Error message.</param>
        public RTFPDFWriter(Notificator notificator, DataSetVi ds, RTFPDFFormat reportFormat, ReportType reportType, string fileOutputPath, StringBuilder errorString)
        {
            // The table creator must be built before the caption lookup below, because the dsVi
            // property reads through mInvTableCreator and would throw while it is still null.
            m_Notificator = notificator;
            mInvTableCreator = new InventoryTableCreator(ds, reportFormat, reportType);
            strFileOutputPath = fileOutputPath;

            caption = "Cyleno Reporter";
            // Rows.Find searches by the common information table's primary key. A missing row or
            // an empty Value keeps the default caption.
            DataRow row = ((DataSetVi.DataTableCommonInformationDataTable)dsVi.DataTableCommonInformation).Rows.Find("ReportCaption");
            if (row != null)
                if (!string.IsNullOrEmpty(row["Value"].ToString()))
                    caption = row["Value"].ToString();

            // When the caller passes a builder, updateOutput appends to that builder instead of
            // the private one, so the caller can read the result lines after GenerateReport
            // returns. A null argument keeps the field's own builder.
            if (errorString != null)
                output = errorString;
        }

        /// <summary>
        /// Title page for report.
        /// </summary>
        /// <param name="doc">Document to create title page in.</param>
        /// <param name="sharedDataStores">Amount of shared datastores.</param>
        /// <param name="dataStores">Amount of datastores.</param>
        /// <param name="hosts">Amount of hosts.</param>
        /// <param name="VM">Amount of VMs.</param>
        /// <param name="osDict">Dictionary in form of {name of OS; amounts of OS}.</param>
        /// <returns></returns>
        private bool CreateTitlePage(iTextSharp.text.Document doc, int sharedDataStores, int dataStores, int hosts, int VM, Dictionary<string, OSSummary> osDict)
        {
            // Fills a summary table and an operating-system table and renders both. It then writes
            // the footer, heading, collection line, description, usage text and the two tables,
            // and starts a new page. Any exception abandons the rest of the page and returns
            // false; BuildReport does not test the result.
            CustomTable table = new CustomTable("Summary Table");
            CustomTable osTable = new CustomTable("OS");
            try
            {
                // create table of summary of DS, hosts, VM
                table.tableAlignment = TableAlignment.Center;
                table.cellTextAlgnment = CellTextHorizontalAlignment.Left;
                table.dataTable = new DataTable("Summary Table");
                table.dataTable.Columns.Add("Object", typeof(string));
                table.dataTable.Columns.Add("Total", typeof(string));

                // The header texts are stored as the first data row because
                // WriteDataTableToInnerTable styles row 0 as the grey title row. The DataTable
                // column names are never rendered.
                DataRow row = table.dataTable.NewRow();
                row[0] = "Object"; row[1] = "Total";
                table.dataTable.Rows.Add(row);
                row.AcceptChanges();

                row = table.dataTable.NewRow();
                row[0] = "Shared Datastores"; row[1] = sharedDataStores.ToString();
                table.dataTable.Rows.Add(row);
                row.AcceptChanges();

                row = table.dataTable.NewRow();
                row[0] = "Datastores"; row[1] = dataStores.ToString();
                table.dataTable.Rows.Add(row);
                row.AcceptChanges();

                row = table.dataTable.NewRow();
                row[0] = "Hosts"; row[1] = hosts.ToString();
                table.dataTable.Rows.Add(row);
                row.AcceptChanges();

                row = table.dataTable.NewRow();
                row[0] = "Virtual Machines"; row[1] = VM.ToString();
                table.dataTable.Rows.Add(row);
                row.AcceptChanges();

                table.dataTable.AcceptChanges();
                // SummaryTable makes the renderer take its default branch, giving plain text cells
                // without superscript chunks.
                table.type = TableType.SummaryTable;

                CommonTableCreator commonTableCreator = mInvTableCreator.commonTableCreator;
                // Passed by ref because CustomTable is a struct. SetWidths assigns
                // writtenDownTable on the referenced value, and without ref that assignment would
                // land on a copy, leaving this local's writtenDownTable null.
                commonTableCreator.WriteDataTableToInnerTable(ref table, 1);

                //create table of OS
                if (osDict != null)
                {
                    // Keys are copied into an array so they can be reordered. The loop below reads
                    // counts back from the dictionary by name.
                    string[] arr = new string[osDict.Count];
                    int i = 0;
                    foreach(KeyValuePair<string,OSSummary> pair in osDict)
                        arr[i++] = pair.Key;

                    // Moves names containing Microsoft to the front by swapping each non-matching
                    // slot with the next later match. Example: [Linux, Microsoft A, Solaris,
                    // Microsoft B] becomes [Microsoft A, Linux, Solaris, Microsoft B] at i = 0,
                    // then [Microsoft A, Microsoft B, Solaris, Linux] at i = 1. Names without
                    // Microsoft may change their relative order.
                    for (i = 0; i < (arr.Length - 1); i++)
                    {
                        if ((arr[i].Contains("Microsoft"))) continue;
                        for (int j = (i + 1); j < arr.Length; j++)
                            if ((arr[j].Contains("Microsoft")))
                            {
                                string tempStr = arr[i];
                                arr[i] = arr[j];
                                arr[j] = tempStr;

                                break;
                            }
                    }

                    // Columns added by name alone are string columns, so the integer Running and
                    // Total counts are stored as text.
                    osTable.dataTable = new DataTable("OS Table");
                    osTable.dataTable.Columns.Add("OSName");
                    osTable.dataTable.Columns.Add("OSTotalRunning");
                    osTable.dataTable.Columns.Add("OSTotal");

                    row = osTable.dataTable.NewRow();
                    row[0] = "Operating System"; row[1] = "Running"; row[2] = "Total";
                    osTable.dataTable.Rows.Add(row);
                    row.AcceptChanges();

                    // Walks the reordered array. Each entry is a key of osDict, so the lookups
                    // always find a value. One row is added per operating system after the header
                    // row.
                    for (i = 0; i < osDict.Count; i++)
                    {
                        row = osTable.dataTable.NewRow();
                        row[0] = arr[i]; row[1] = osDict[arr[i]].Running; row[2] = osDict[arr[i]].Total;
                        osTable.dataTable.Rows.Add(row);
                        row.AcceptChanges();
                    }

                    osTable.dataTable.AcceptChanges();
                    osTable.type = TableType.SummaryTable;
                    commonTableCreator.WriteDataTableToInnerTable(ref osTable, 1);
                }
                //create footer
                iTextSharp.text.Phrase Footerbefore = new iTextSharp.text.Phrase(caption + "-" + System.DateTime.Now.ToShortDateString() + "\nPage ",GetFont(10)); 
                iTextSharp.text.Phrase Footerafter = new iTextSharp.text.Phrase("", GetFont(10));
                // The footer is built from a before phrase and an after phrase. iTextSharp places
                // the page number between them, so each footer reads the caption, a hyphen and the
                // current short date, then Page followed by the number on the next line.
                iTextSharp.text.HeaderFooter Footer = new iTextSharp.text.HeaderFooter(Footerbefore, Footerafter);
                doc.Footer = Footer;
                
                iTextSharp.text.Paragraph paragraph;
                iTextSharp.text.Font font ;
                
                font = GetFont(16, iTextSharp.text.Font.BOLD);
                paragraph = new iTextSharp.text.Paragraph(caption, font);
                paragraph.SetAlignment("center");
                doc.Add(paragraph);

                // Utils.FormatCollectionPathAndDateString supplies the line under the caption from
                // the data set. The blank lines that follow separate it from the description
                // section.
                paragraph =
                    new iTextSharp.text.Paragraph(Utils.FormatCollectionPathAndDateString(dsVi) + "\n\n", GetFont(12));
                paragraph.SetAlignment("center");
                doc.Add(paragraph);

                paragraph = new iTextSharp.text.Paragraph("\n\n");
                doc.Add(paragraph);

                paragraph = new iTextSharp.text.Paragraph("Description", GetFont(14, iTextSharp.text.Font.BOLD));
                paragraph.SetAlignment("left");
                doc.Add(paragraph);
                // The reader is declared outside the first try so the usage section below can
                // reuse it.
                ResourceManager reader = null;
                try
                {
                    // Loads string resources by base name from the viewer assembly. If the
                    // assembly or the Description entry cannot be read, the catch writes a
                    // placeholder paragraph instead.
                    reader = new System.Resources.ResourceManager("ReportViewer.Properties.Resources", System.Reflection.Assembly.Load("CylenoReportViewer"));
                    paragraph = new iTextSharp.text.Paragraph(reader.GetString("Description") + "\n\n", GetFont(12));
                    
                }
                catch
                {
                    paragraph = new iTextSharp.text.Paragraph("Description text\n\n", GetFont(12));
                }
                paragraph.SetAlignment("left");
                doc.Add(paragraph);

                paragraph = new iTextSharp.text.Paragraph("Usage and benefits", GetFont(14, iTextSharp.text.Font.BOLD));
                paragraph.SetAlignment("left");
                doc.Add(paragraph);
                // If the resource load above failed, reader is still null, so this call throws and
                // the placeholder usage text is written. PDF output reads the UsagePDF entry and
                // RTF output reads the Usage entry.
                try
                {
                    paragraph = new iTextSharp.text.Paragraph(reader.GetString(reportFormat == RTFPDFFormat.PDF ? "UsagePDF" : "Usage") + "\n\n", GetFont(12));
                    
                }
                catch
                {
                    paragraph = new iTextSharp.text.Paragraph("Usage text\n\n", GetFont(12));
                }
                paragraph.SetAlignment("left");
                doc.Add(paragraph);

                // The summary table and the OS table are nested in one paragraph with an italic
                // Summary heading, separated by a newline chunk.
                paragraph = new iTextSharp.text.Paragraph("Summary \n", GetFont(14, iTextSharp.text.Font.ITALIC));
                paragraph.Add(table.writtenDownTable); // summary
                paragraph.Add(iTextSharp.text.Chunk.Newline);
                paragraph.Add(osTable.writtenDownTable); // OS
                doc.Add(paragraph);

                // Ends the title page so the first chapter starts on a fresh page.
                doc.NewPage();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes tables to document.
        /// </summary>
        /// <param name="doc">Document to include tables in.</param>
        /// <param name="listOfTable">Tables to include.</param>
        /// <param name="chapterNumber">Chapter of document in which tables should be included.</param>
        /// <returns></returns>
        private bool WritingToDocument(iTextSharp.text.Document doc, CustomTable[] listOfTable, int chapterNumber)
        {
            iTextSharp.text.Paragraph paragraph = null;
            iTextSharp.text.Chapter chapter = null;
            try
            {
                // An empty array writes nothing and still returns true. Otherwise all tables go
                // into one chapter whose heading is the first table's DataTable name with every
                // Table substring removed. For example, Network to Host Table gives Network to
                // Host with a trailing space. Each table is preceded by a paragraph holding its
                // objectRelativePath, which the CustomTable constructor sets to an empty string.
                if (listOfTable.Length != 0)
                {
                    // The first table's paragraph uses a 12-point font and the following ones use
                    // 10 points. The difference only shows when objectRelativePath holds text.
                    paragraph = new iTextSharp.text.Paragraph(listOfTable[0].objectRelativePath, GetFont(12, 0));
                    paragraph.Add(listOfTable[0].writtenDownTable);
                    chapter = new iTextSharp.text.Chapter(
                        new iTextSharp.text.Paragraph(listOfTable[0].dataTable.TableName.Replace("Table", ""), GetFont(12, iTextSharp.text.Font.BOLD)),
                        chapterNumber);
                    chapter.Add(paragraph);

                    for (int i = 1; i < listOfTable.Length; i++)
                    {
                        paragraph = new iTextSharp.text.Paragraph(listOfTable[i].objectRelativePath, GetFont(10, 0));
                        paragraph.Add(listOfTable[i].writtenDownTable);
                        chapter.Add(paragraph);
                    }
                    // The chapter is added to the document only after all its tables are attached.
                    // A failure while building it therefore adds none of it and returns false.
                    doc.Add(chapter);
               }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates string of relative (to connected host or datacenter) object path.
        /// </summary>
        /// <param name="objectRow">Object row from collection information.</param>
        /// <param name="relativePath">Relative path to create.</param>
        /// <param name="count">If relativePath contains count of '->' signs then path is created.</param>
        /// <param name="bEnd">True if path is created.</param>
        private void GetObjectRelativePath(DataTableObjectsRow objectRow, ref string relativePath, byte count, ref bool bEnd)
        {
            // Walks up the connector graph. An object's parent connector rows are the connectors
            // that link to it, and each connector's parent row is the object that owns it.
            // Ancestors of type hostsystem, datacenter or rootfolder (compared in lower case) are
            // prepended with an arrow; other ancestors are passed through without adding text.
            DataTableConnectorsRow[] connectorRows = objectRow.GetParentRows("DataTableConnectors_DataTableObjects")
                                                    as DataTableConnectorsRow[];
            // Stops once the path has count arrow-separated segments. Example with count 3: vm1
            // has 1 segment, a host parent makes it h1->vm1, and a datacenter above that makes
            // dc->h1->vm1. The next recursive call then sees 3 segments, sets bEnd and returns,
            // and every later call returns at once.
            if(relativePath.Split(new string[]{"->"},StringSplitOptions.None).Length == count) bEnd = true;
            if (bEnd) return;
            foreach (DataTableConnectorsRow connectorRow in connectorRows)
            {
                DataTableObjectsRow parentRow = connectorRow.GetParentRow("DataTableObjects_DataTableConnectors")
                                            as DataTableObjectsRow;
                if ((parentRow.Type.ToLower() == "hostsystem") || (parentRow.Type.ToLower() == "datacenter") || parentRow.Type.ToLower() == "rootfolder") relativePath = parentRow.Value + "->" + relativePath;
                GetObjectRelativePath(parentRow, ref relativePath, count, ref bEnd);
            }
            return;
        }

        private bool BuildReport()
        {
            // Declared outside the try so the catch blocks can close the document.
            iTextSharp.text.Document myDoc = null;

            // Each relation and one-column table starts with only a name and a null dataTable. The
            // write phase skips any table whose dataTable is still null. Report types other than
            // Normal never fill these tables, so they are left out that way.
            CustomTable hostToDatastoreTable = new CustomTable("Host to Datastore");
            CustomTable networkToHostTable = new CustomTable("Network to Host Table");
            CustomTable datastoreToHostTable = new CustomTable("Datastore to Host Table");
            CustomTable datastoreToLUNTable = new CustomTable("Datastore to LUN Table");
            CustomTable vMtoDatastoreTable = new CustomTable("VM to Datastore Table");
            CustomTable vMToLUNTable = new CustomTable("VM to LUN");
            CustomTable vMToHostTable = new CustomTable("VM to Host Table");
            CustomTable vMToResourcePoolTable = new CustomTable("VM to Resource Pool Table");
            CustomTable networkToVSwitchTable = new CustomTable("Network to Virtual Switch");
            CustomTable vMToNetworkTable = new CustomTable("VM to Network");
            CustomTable datacentersTable = new CustomTable("Datacenter Table");
            CustomTable foldersTable = new CustomTable("Folder Table");
            CustomTable inaccessibleVMsTable = new CustomTable("Inaccessible Virtual Machines");
            CustomTable customAttributesTable = new CustomTable("Custom Attribute");

            // Maps each guest OS name to how many VM tables report it and how many of those are
            // powered on. It is filled only for normal reports and passed to the title page.
            OSSummary ossmr = new OSSummary();
            Dictionary<string, OSSummary> mOSInfo = new Dictionary<string, OSSummary>();

            // Lists of tables.
            List<CustomTable> sharedDataStoresList = new List<CustomTable>();
            // One list per object category, each holding one rendered property table per object.
            // Each category that ends up non-empty becomes one chapter.
            List<CustomTable> dataStoresList = new List<CustomTable>();
            List<CustomTable> hostsTableList = new List<CustomTable>();
            List<CustomTable> sConsTableList = new List<CustomTable>();
            List<CustomTable> resourcePoolTableList = new List<CustomTable>();
            List<CustomTable> vSwitchTableList = new List<CustomTable>();
            List<CustomTable> vmkTableList = new List<CustomTable>();
            List<CustomTable> scsiTableList = new List<CustomTable>();
            List<CustomTable> pNICTableList = new List<CustomTable>();
            List<CustomTable> iSCSITableList = new List<CustomTable>();
            List<CustomTable> lunsTableList = new List<CustomTable>();
            List<CustomTable> networkTableList = new List<CustomTable>();
            List<CustomTable> vmTableList = new List<CustomTable>();
            List<CustomTable> clustersTableList = new List<CustomTable>();
            List<CustomTable> datacentersTableList = new List<CustomTable>();
            List<CustomTable> foldersTableList = new List<CustomTable>();
            List<CustomTable> customAttributesTableList = new List<CustomTable>();
            List<CustomTable> inaccessibleVMsTableList = new List<CustomTable>();
            // Collects the non-empty category lists in the order their chapters are written.
            List<List<CustomTable>> summaryList = new List<List<CustomTable>>();

            try
            {
                // A4 page size. The writer chosen below binds the document to a FileStream opened
                // with FileMode.Create, which replaces any existing file at the path.
                myDoc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);

                if (reportFormat == RTFPDFFormat.RTF)
                    iTextSharp.text.rtf.RtfWriter2.GetInstance(myDoc, new FileStream(strFileOutputPath, FileMode.Create));
                else
                    iTextSharp.text.pdf.PdfWriter.GetInstance(myDoc, new System.IO.FileStream(strFileOutputPath, System.IO.FileMode.Create));

                // The document must be open before content is added. From here on, the catch
                // blocks close it before deleting the file.
                myDoc.Open();

                CommonTableCreator objTableCreator = mInvTableCreator.commonTableCreator;


                //create lists of tables that contain identical objects

                string strWorkingStatus = "Creating lists of objects.";
                // Progress is reported at fixed points: 0 here, then 20, 50 and 80 as the object
                // lists are built. The write loop afterwards reports the rate returned by
                // Utils.IncRate.
                m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);

                // Arguments are the category name used as each table's name, the object types to
                // include, a centred table, left-aligned cells, all properties, whether to append
                // Host rows, and no property filter. An object's Type is a single string, so a
                // datastore falls into at most one of the SharedStorage and Storage lists.
                sharedDataStoresList = objTableCreator.CreateListOfTableByType(
                    "Shared Datastores", new string[] { "SharedStorage" }, TableAlignment.Center,
                    CellTextHorizontalAlignment.Left, true, false, null);

                dataStoresList = objTableCreator.CreateListOfTableByType(
                    "Datastores", new string[] { "Storage" }, TableAlignment.Center, CellTextHorizontalAlignment.Left, true, false, null);

                hostsTableList = objTableCreator.CreateListOfTableByType(
                    "Hosts", new string[] { "HostSystem" }, TableAlignment.Center, CellTextHorizontalAlignment.Left, true, false, null);

                m_Notificator.FireRunning(20);

                // Orphaned VMs share the Virtual Machines list. Host rows are appended for each VM
                // because bDisplayHostField is true here.
                vmTableList = objTableCreator.CreateListOfTableByType(
                    "Virtual Machines", new string[] { "VirtualMachine","OrphanedVirtualMachine" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, true, null);

                resourcePoolTableList = objTableCreator.CreateListOfTableByType(
                    "Resource Pools", new string[] { "ResourcePool" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, false, null);

                vSwitchTableList = objTableCreator.CreateListOfTableByType(
                    "Virtual Switches", new string[] { "HostVirtualSwitch" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, true, null);

                pNICTableList = objTableCreator.CreateListOfTableByType(
                    "Physical Adapters", new string[] { "PhysicalNic" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, true, null);

                m_Notificator.FireRunning(50);

                sConsTableList = objTableCreator.CreateListOfTableByType(
                    "Service Consoles", new string[] { "ServiceConsole" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, true, null);

                vmkTableList = objTableCreator.CreateListOfTableByType(
                    "VM Kernels", new string[] { "VMKernel" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, true, null);

                networkTableList = objTableCreator.CreateListOfTableByType(
                    "Networks", new string[] { "Network" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, true, null);

                // LUN tables go through InventoryTableCreator, which keeps only non-CD-ROM SCSI
                // disks and rewrites their name rows with vendor and model.
                lunsTableList = mInvTableCreator.CreateLUNsTable();

                m_Notificator.FireRunning(80);

                scsiTableList = objTableCreator.CreateListOfTableByType(
                    "SCSI Adapters", new string[] { "HostParallelScsiHba" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, false, null);

                iSCSITableList = objTableCreator.CreateListOfTableByType(
                    "iSCSI Adapters", new string[] { "HostInternetScsiHba" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, false, null);

                clustersTableList = objTableCreator.CreateListOfTableByType(
                    "Clusters", new string[] { "ClusterComputeResource" }, TableAlignment.Center, 
                    CellTextHorizontalAlignment.Left, true, false, null);

                // Datacenters, folders, custom attributes, inaccessible VMs, the relation tables
                // and the title page are built only for normal reports. Other report types get the
                // object category chapters alone, with no title page.
                if (reportType == ReportType.Normal)
                {
                    datacentersTable = objTableCreator.CreateCommonTableByType(
                        "Datacenters", "Datacenter", TableAlignment.Center, CellTextHorizontalAlignment.Left);
                    // A one-column table has a null dataTable when no object of the type exists,
                    // so only tables with content are queued.
                    if(datacentersTable.dataTable != null) datacentersTableList.Add(datacentersTable);

                    foldersTable = objTableCreator.CreateCommonTableByType(
                        "Folders Table", "Folder", TableAlignment.Center, CellTextHorizontalAlignment.Left);
                    if(foldersTable.dataTable != null) foldersTableList.Add(foldersTable);

                    customAttributesTable = objTableCreator.CreateCommonTableByType(
                        "Custom Attributes", "CustomAttribute", TableAlignment.Center, CellTextHorizontalAlignment.Left);
                    if (customAttributesTable.dataTable != null) customAttributesTableList.Add(customAttributesTable);

                    int VMSummaryValue = 0;
                    inaccessibleVMsTable = objTableCreator.CreateCommonTableByType(
                        "Inaccessible Virtual Machines", "VirtualMachineInaccessible", TableAlignment.Center, CellTextHorizontalAlignment.Left);
                    if (inaccessibleVMsTable.dataTable != null)
                    {
                        inaccessibleVMsTableList.Add(inaccessibleVMsTable);
                        VMSummaryValue += inaccessibleVMsTable.dataTable.Rows.Count;
                    }

                    strWorkingStatus = "VM to Host table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    // Reusing each placeholder's tableName keeps the DataTable name, and therefore
                    // the chapter heading, identical to the name given above. VMs are the compared
                    // objects and hosts the relation objects, so each VM row lists the hosts whose
                    // connectors link to it.
                    vMToHostTable = objTableCreator.CreateRelationsObjectTable(vMToHostTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "VM", "Host", new string[] { "VirtualMachine","OrphanedVirtualMachine" }, new string[] { "HostSystem" }, RelationOrder.DirectOrder, 1);

                    strWorkingStatus = "VM to Datastore table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    // Both plain and shared storage count as relation objects. A VM linked from
                    // several datastores gets all their names in one row, joined by semicolons.
                    vMtoDatastoreTable = objTableCreator.CreateRelationsObjectTable(vMtoDatastoreTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "VM", "Datastore", new string[] { "VirtualMachine","OrphanedVirtualMachine" }, new string[] { "Storage", "SharedStorage" }, RelationOrder.DirectOrder, 2);

                    strWorkingStatus = "VM to LUN table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    // VM to LUN and Datastore to LUN go through InventoryTableCreator so that
                    // CD-ROM devices are skipped and disk names carry vendor and model.
                    vMToLUNTable = mInvTableCreator.CreateLUNToVMsTable(vMToLUNTable.tableName, 3);

                    strWorkingStatus = "VM to Resource Pool table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    vMToResourcePoolTable = objTableCreator.CreateRelationsObjectTable(vMToResourcePoolTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "VM", "Resource Pool", new string[] { "VirtualMachine","OrphanedVirtualMachine" }, new string[] { "ResourcePool" }, RelationOrder.DirectOrder, 4);

                    strWorkingStatus = "Network to Host table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    // Hosts are the relation objects here, so each network row lists every host
                    // whose connectors link to that network. Networks reached by no host get N/A.
                    networkToHostTable = objTableCreator.CreateRelationsObjectTable(networkToHostTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "Network", "Host", new string[] { "Network" }, new string[] { "HostSystem" }, RelationOrder.DirectOrder, 5);

                    strWorkingStatus = "Network to Virtual Switch table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);

                    networkToVSwitchTable = objTableCreator.CreateRelationsObjectTable(networkToVSwitchTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "Network", "Virtual Switch", new string[] { "Network" }, new string[] { "HostVirtualSwitch" }, RelationOrder.DirectOrder, 6);

                    strWorkingStatus = "VM to Network table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    vMToNetworkTable = objTableCreator.CreateRelationsObjectTable(vMToNetworkTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "VM", "Network", new string[] { "VirtualMachine","OrphanedVirtualMachine" }, new string[] { "Network" }, RelationOrder.DirectOrder, 6);

                    strWorkingStatus = "Datastores to Host Switch table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    datastoreToHostTable = objTableCreator.CreateRelationsObjectTable(datastoreToHostTable.tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left,
                    "Datastore", "Host", new string[] { "SharedStorage", "Storage" }, new string[] { "HostSystem" }, RelationOrder.DirectOrder, 7);

                    strWorkingStatus = "Datastores to LUN Switch table.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    datastoreToLUNTable = mInvTableCreator.CreateLUNToDatastoresTable(datastoreToLUNTable.tableName, 8);

                    strWorkingStatus = "Creating title page.";
                    m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                    //amount of VM
                    if (vmTableList != null && vmTableList.Count > 0)
                    {
                        //calculate VM value and os info
                        int z = 0;
                        // Only the Virtual Machines list is scanned. Each of its tables holds
                        // Label and Value pairs, with the object's name header as row 0.
                        for (int i = 0; i < vmTableList.Count; i++)
                        {
                            z = 0;
                            // Finds the first row whose label contains Guest OS and counts its
                            // value as one more VM of that OS. Example: three VM tables whose
                            // Guest OS values are Linux, Linux and Windows, with only the first
                            // powered on, give Linux Total 2 and Running 1, and Windows Total 1
                            // and Running 0.
                            for (; z < vmTableList[i].dataTable.Rows.Count; z++)
                                if (vmTableList[i].dataTable.Rows[z][0].ToString().Contains("Guest OS"))
                                {       //calaulate
                                    if (mOSInfo.ContainsKey(vmTableList[i].dataTable.Rows[z][1].ToString()))
                                        mOSInfo[vmTableList[i].dataTable.Rows[z][1].ToString()].Total++;
                                    else
                                    {
                                        ossmr = new OSSummary();
                                        ossmr.Total = 1;
                                        mOSInfo.Add(vmTableList[i].dataTable.Rows[z][1].ToString(), ossmr);
                                    }

                                    // Scans the same table for its first Power State row. Only a
                                    // value containing poweredOn increases Running, and the break
                                    // stops after that first row so one VM cannot count twice.
                                    for (int j = 0; j < vmTableList[i].dataTable.Rows.Count; j++)
                                        if (vmTableList[i].dataTable.Rows[j][0].ToString().Contains("Power State"))
                                        {
                                            if (vmTableList[i].dataTable.Rows[j][1].ToString().Contains("poweredOn"))
                                                mOSInfo[vmTableList[i].dataTable.Rows[z][1].ToString()].Running++;
                                            break;
                                        }
                                    // Only the first Guest OS row of a table counts, so each VM
                                    // adds to at most one OS entry.
                                    break;
                                }
                        }
                    }

                    // Inaccessible VMs are added to the VM total, and subtracting one removes the
                    // header row of the one-column table. Example: 10 VM tables and an
                    // inaccessible table with 3 rows give 10 + 2 = 12.
                    if (inaccessibleVMsTable.dataTable != null)
                        CreateTitlePage(myDoc, sharedDataStoresList.Count, dataStoresList.Count, hostsTableList.Count, vmTableList.Count + (inaccessibleVMsTable.dataTable.Rows.Count-1), mOSInfo);
                    else
                        CreateTitlePage(myDoc, sharedDataStoresList.Count, dataStoresList.Count, hostsTableList.Count, vmTableList.Count, mOSInfo);
                }

                // Chapters are numbered only for what is actually written, starting at 1, so
                // skipped tables leave no gaps. A relation table needs Rows.Count > 1, because row
                // 0 is the header inserted after sorting. Each relation table becomes its own
                // chapter in the fixed order below.
                int chapterNumber = 0;

                //write relation tables
                if (datastoreToHostTable.dataTable != null && datastoreToHostTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { datastoreToHostTable }, ++chapterNumber);

                if (datastoreToLUNTable.dataTable != null && datastoreToLUNTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { datastoreToLUNTable }, ++chapterNumber);

                if (vMtoDatastoreTable.dataTable != null && vMtoDatastoreTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { vMtoDatastoreTable }, ++chapterNumber);

                if (vMToLUNTable.dataTable != null && vMToLUNTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { vMToLUNTable }, ++chapterNumber);

                if (vMToHostTable.dataTable != null && vMToHostTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { vMToHostTable }, ++chapterNumber);

                if (vMToResourcePoolTable.dataTable != null && vMToResourcePoolTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { vMToResourcePoolTable }, ++chapterNumber);

                if (vMToNetworkTable.dataTable != null && vMToNetworkTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { vMToNetworkTable }, ++chapterNumber);

                if (networkToHostTable.dataTable != null && networkToHostTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { networkToHostTable }, ++chapterNumber);

                if (networkToVSwitchTable.dataTable != null && networkToVSwitchTable.dataTable.Rows.Count > 1)
                    WritingToDocument(myDoc, new CustomTable[] { networkToVSwitchTable }, ++chapterNumber);

                // Category chapters follow the relation chapters. Only non-empty lists are queued,
                // and the order of these checks is the order of the chapters in the document.
                if (customAttributesTableList.Count > 0)
                    summaryList.Add(customAttributesTableList);

                if (datacentersTableList.Count > 0)
                    summaryList.Add(datacentersTableList);

                if (iSCSITableList.Count > 0)
                    summaryList.Add(iSCSITableList);

                if (scsiTableList.Count > 0)
                    summaryList.Add(scsiTableList);

                if (lunsTableList.Count > 0)
                    summaryList.Add(lunsTableList);

                if (sharedDataStoresList.Count > 0)
                    summaryList.Add(sharedDataStoresList);

                if (dataStoresList.Count > 0)
                    summaryList.Add(dataStoresList);

                if (clustersTableList.Count > 0)
                    summaryList.Add(clustersTableList);

                if (hostsTableList.Count > 0)
                    summaryList.Add(hostsTableList);

                if (resourcePoolTableList.Count > 0)
                    summaryList.Add(resourcePoolTableList);

                if (vSwitchTableList.Count > 0)
                    summaryList.Add(vSwitchTableList);

                if (pNICTableList.Count > 0)
                    summaryList.Add(pNICTableList);

                if (foldersTableList.Count > 0)
                    summaryList.Add(foldersTableList);

                if (sConsTableList.Count > 0)
                    summaryList.Add(sConsTableList);

                if (vmkTableList.Count > 0)
                    summaryList.Add(vmkTableList);

                if (networkTableList.Count > 0)
                    summaryList.Add(networkTableList);

                if (vmTableList.Count > 0)
                    summaryList.Add(vmTableList);
                
                if (inaccessibleVMsTableList.Count > 0)
                    summaryList.Add(inaccessibleVMsTableList);

                strWorkingStatus = "Writing to document.";
                m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);

                // writingRate carries the last reported percentage into IncRate, and listIndex
                // counts the lists already written.
                int writingRate = 0;
                int listIndex = 0;

                foreach(List<CustomTable> list in summaryList)
                {
                    // Each category list becomes one chapter with one table per object. The return
                    // value is not tested, so a chapter that fails is left out and the loop goes
                    // on.
                    WritingToDocument(myDoc, list.ToArray(), ++chapterNumber);
                    writingRate = Utilities.Utils.IncRate(summaryList.Count, listIndex++, writingRate, 100);
                    m_Notificator.FireRunning(writingRate);
                }

                // Closing finishes the output through the writer and must happen before the file
                // is handed to Utils.OpenDocument.
                myDoc.Close();

                strWorkingStatus = "Opening report.";
                m_Notificator.FireRunning(strWorkingStatus, strWorkingStatus, 0);
                // Opening is skipped when the cancel flag is set. A Win32Exception from opening is
                // recorded as a finished result, raised as a warning and returns false, while the
                // written file stays on disk.
                try
                {
                    if(!bCancel)
                    Utils.OpenDocument(strFileOutputPath);
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    updateOutput(e.Message, true);
                    m_Notificator.FireWarning(e.Message);
                    return false;

                }

            }
            catch (CancelException e)
            {
                // A CancelException from a table builder closes the document and records the
                // message as a finished result. It then warns that the user cancelled, deletes the
                // partial file and returns false.
                myDoc.Close();
                updateOutput(e.Message, true);
                m_Notificator.FireWarning("Process was cancelled by user");
                File.Delete(strFileOutputPath);
                return false;
            }
            catch (Exception e)
            {
                // Any other failure is recorded as a generation failure, reported through
                // FireError and followed by deletion of the partial file. For example, a PDF run
                // that fails with message X reports PDF report generation failed: X.
                myDoc.Close();
                updateOutput(e.Message, false);
                m_Notificator.FireError(getReportPrefix().Replace(":", "") + "generation failed: " + e.Message);
                File.Delete(strFileOutputPath);
                return false;
            }

            // The cancel flag can already be set here when a builder's rethrown CancelException
            // was caught by a caller, for example the catch-all in CreateTitlePage. The line
            // recorded in output follows the flag.
            if (!bCancel)
                updateOutput("has been successfully generated", true);
            else
                updateOutput("Process was cancelled by user", true);

            // The prefix with its colon removed joins the success text, e.g. PDF report has been
            // successfully generated.
            m_Notificator.FireSuccess(getReportPrefix().Replace(":", "") + "has been successfully generated");

            return true;
        }

        /// <summary>
        /// Public entry point. It runs the whole build once and returns true only when BuildReport
        /// does; result lines collect in the builder passed to the constructor.
        /// </summary>
        public bool GenerateReport()
        {
            if (BuildReport()) 
                return true; 
            else
                return false;
        }

        /// <summary>
        /// Updates output to add result string.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="bResult">True if report writing was finished.</param>
        private void updateOutput(string message, bool bResult)
        {
            // Lines start with PDF report or Word report. A failure adds generation failed: and
            // the message only when output does not yet contain that phrase, so a second failure
            // appends a bare PDF report generation failed: line. Success appends the prefix and
            // message, e.g. Word report has been successfully generated.
            string str =(reportFormat == RTFPDFFormat.PDF) ? "PDF report " : "Word report ";
            if (!bResult)
            {
                str += "generation failed: ";
                if(!output.ToString().Contains(str))str += message;
               output.AppendLine(str);
            }
            else
                output.AppendLine(str + message);
        }

        /// <summary>
        /// Inventory table creator struct.
        /// </summary>
        private class InventoryTableCreator
        {
            /// <summary>
            /// Holds the single CommonTableCreator. The outer writer reaches report format, type,
            /// data set and cancel state only through it, and the LUN helpers below wrap its
            /// generic builders with a predicate and a value function.
            /// </summary>
            private CommonTableCreator mCommonTableCreator = null;
            public CommonTableCreator commonTableCreator
            {
                get { return mCommonTableCreator; }
            }

            public InventoryTableCreator(DataSetVi ds, RTFPDFFormat reportFormat, ReportType reportType)
            {
                mCommonTableCreator = new CommonTableCreator(ds, reportFormat, reportType);
            }
            

            /// <summary>
            /// Predicat to create LUN table.
            /// </summary>
            /// <param name="obj_row">Datarow for check.</param>
            /// <param name="props">Properties to check.</param>
            /// <returns>Return false if bad LUN in arguments.</returns>
            private bool CreateLUNTablePred(DataRow obj_row, DataRow[] props)
            {

                // Filter for every LUN table. The object must be a HostScsiDisk, and a Device Type
                // property equal to cdrom excludes it; a disk without that property is kept. The
                // casts require rows from the typed objects and properties tables.
                DataTableObjectsRow tobj_row = (DataTableObjectsRow)obj_row;
                if (tobj_row.Type != VIObjectType.HostScsiDisk.ToString()) return false;

                foreach (DataRow prop in props)
                {
                    DataTablePropertiesRow tprop = (DataTablePropertiesRow)prop;
                    if (tprop.Label == "Device Type")
                        if (tprop.Value == "cdrom") return false;
                }
                return true;
            }

            /// <summary>
            /// Return data row value from props with label in names.
            /// </summary>
            /// <param name="props">Datarows to search in.</param>
            /// <param name="names">Labels to search.</param>
            /// <returns></returns>
            private string[] GetLunValues(DataRow[] props, string[] names)
            {
                // Returns values aligned with names by index. When a label occurs more than once,
                // the last occurrence wins; a label that never occurs leaves null in its slot.
                string[] str = new string[names.Length];

                foreach (DataRow prop in props)
                {
                    DataTablePropertiesRow tprop = (DataTablePropertiesRow)prop;
                    for (int i = 0; i < names.Length; i++)
                        if(tprop.Label == names[i]) str[i] = tprop.Value;
                }
                return str;
            }

            /// <summary>
            /// Function to compare prop.Name to "Name". Transforms LUN name to "vendor+model+Name" string. Turns other rows to prop.Value.
            /// </summary>
            /// <param name="props">Datarows to search in.</param>
            /// <param name="prop">[out] Datarow to compare with "Name" label.</param>
            /// <returns>String as a prop.Value or with LUN.</returns>
            private string CreateLUNTableValueFunc(DataRow[] props, DataRow prop)
            {
                
                // Only a property labelled name, in any case, is rewritten: vendor, model and name
                // are joined by colons, with vendor and model trimmed. Example: Vendor ' V1 ',
                // Model 'M2' and name naa.01 give V1:M2:naa.01, and a missing Vendor gives
                // :M2:naa.01. Any other property returns its value unchanged.
                DataTablePropertiesRow tprop = (DataTablePropertiesRow)prop;
                if (tprop.Label.ToLower() == "name")
                {
                    string[] str = GetLunValues(props, new string[] { "Vendor", "Model" });
                    return (str[0] != null ? str[0].Trim() : "") + ":" + (str[1] != null ? str[1].Trim() : "") + ":" + tprop.Value;

                }
                else return tprop.Value;
            }

            /// <summary>
            /// Creates list off tables with LUN .
            /// </summary>
            /// <returns>Tables with LUNs.</returns>
            public List<CustomTable> CreateLUNsTable()
            {
                // The predicate makes the shared builder skip non-disk and CD-ROM objects, and the
                // value function rewrites the name rows. All properties and Host rows are included
                // for each remaining disk.
                CommonTableCreator.CreateObjectsTablePred fPred = CreateLUNTablePred;
                CommonTableCreator.CreateObjectsTableValueFunc fVal = CreateLUNTableValueFunc;
                return mCommonTableCreator.CreateListOfTableByType("LUNs", new string[] { VIObjectType.HostScsiDisk.ToString() },
                    TableAlignment.Center, CellTextHorizontalAlignment.Left, true,true,null,fPred, fVal);
            }

            /// <summary>
            /// Creates table with VM to LUN .
            /// </summary>
            /// <param name="tableName">Name of table to create.</param>
            /// <param name="order">Row order index number. If -1 index will not be saved.</param>
            /// <returns>Table with VM to LUN relations.</returns>
            public CustomTable CreateLUNToVMsTable(string tableName, int order)
            {
                // Disks are the relation objects and VMs the compared objects. A VM row therefore
                // starts with the rewritten name of the first linked disk, and further disks are
                // appended by their plain Value.
                CommonTableCreator.CreateObjectsTablePred fPred = CreateLUNTablePred;
                CommonTableCreator.CreateObjectsTableValueFunc fVal = CreateLUNTableValueFunc;
                return mCommonTableCreator.CreateRelationsObjectTable(tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left, "VM", "LUN",
                        new string[] { "VirtualMachine","OrphanedVirtualMachine" }, new string[] { "HostScsiDisk" }, RelationOrder.DirectOrder, order, fPred, fVal);
            }

            /// <summary>
            /// Creates table with LUN to datastores relation.
            /// </summary>
            /// <param name="tableName">Name of table to create.</param>
            /// <param name="order">Row order index number. If -1 index will not be saved.</param>
            /// <returns>Table with LUN to datastores relations.</returns>
            public CustomTable CreateLUNToDatastoresTable(string tableName, int order)
            {
                // Same filter and name rewrite as the VM relation, with plain and shared
                // datastores as the compared objects.
                CommonTableCreator.CreateObjectsTablePred fPred = CreateLUNTablePred;
                CommonTableCreator.CreateObjectsTableValueFunc fVal = CreateLUNTableValueFunc;
                return commonTableCreator.CreateRelationsObjectTable(tableName, TableAlignment.Center, CellTextHorizontalAlignment.Left, "Datastore", "LUN",
                        new string[] { "Storage", "SharedStorage" }, new string[] { "HostScsiDisk" }, RelationOrder.DirectOrder, order, fPred, fVal);
            }
        }

        /// <summary>
        /// Common table creator.
        /// </summary>
        private class CommonTableCreator
        {
            /// <summary>
            /// Data set.
            /// </summary>
            private DataSetVi mDSVi = null;
            /// <summary>
            /// Data set, format and type are set only by the constructor and exposed read-only, so
            /// every table built by one creator uses the same settings.
            /// </summary>
            public DataSetVi dsVi
            {
                get { return mDSVi; }
            }

            /// <summary>
            /// Report format.
            /// </summary>
            private RTFPDFFormat mReportFormat;
            public RTFPDFFormat reportFormat
            {
                get { return mReportFormat; }
            }

            /// <summary>
            /// Report type property.
            /// </summary>
            private ReportType mReportType;
            public ReportType reportType
            {
                get { return mReportType; }
            }
            /// <summary>
            /// True if table creating was interrupted
            /// </summary>
            private bool mCancel = false;
            /// <summary>
            /// Becomes true when a CancelException passes through CreateListOfTableByType,
            /// CreateRelationsObjectTable or WriteDataTableToInnerTable, each of which rethrows it.
            /// Nothing in this class sets it back to false.
            /// </summary>
            public bool Cancel
            {
                get { return mCancel; }
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="ds">Collection of information.</param>
            /// <param name="reportFormat">Format of report (PDF or RTF).</param>
            /// <param name="reportType">Type of report(normal or change management).</param>
            public CommonTableCreator(DataSetVi ds, RTFPDFFormat reportFormat, ReportType reportType)
            {
                mDSVi = ds;
                mReportFormat = reportFormat;
                mReportType = reportType;
            }

            /// <summary>
            /// Creates table that contain only names of objects of needed type.
            /// </summary>
            /// <param name="tableName">Name of table.</param>
            /// <param name="type">Type of data to create table from.</param>
            /// <param name="tableAlignment">Align type.</param>
            /// <param name="cellTextAlignment">Text align in cell.</param>
            /// <returns></returns>
            public CustomTable CreateCommonTableByType(string tableName, string type, TableAlignment tableAlignment, CellTextHorizontalAlignment cellTextAlignment)
            {
                // Collects the Value of every object whose Type equals type exactly
                // (case-sensitive) into a single Name column. The DataTable and its Name header
                // row are created at the first match, so the table stays null when nothing matches
                // and callers test dataTable before use. Any exception returns a table whose
                // dataTable, writtenDownTable and properties are all null.
                CustomTable table = new CustomTable(tableName);
                table.type = TableType.OneColumnTable;
                DataRow row = null;
                try
                {
                    foreach (DataTableObjectsRow objectRow in dsVi.DataTableObjects)
                    {
                        if (objectRow.Type == type)
                        {
                            if (table.dataTable == null)
                            {
                                table.cellTextAlgnment = CellTextHorizontalAlignment.Left;
                                table.dataTable = new DataTable(table.tableName);
                                table.dataTable.Columns.Add("Name");
                                row = table.dataTable.NewRow();
                                row[0] = "Name";
                                table.dataTable.Rows.Add(row);
                            }

                            row = table.dataTable.NewRow();
                            row[0] = objectRow.Value;
                            table.dataTable.Rows.Add(row);
                            row.AcceptChanges();
                        }
                    }
                }
                catch
                {
                    table.dataTable = null;
                    table.writtenDownTable = null;
                    table.properties = null;
                    return table;
                }

                // Rendering is skipped for an empty result, which leaves writtenDownTable null.
                if (table.dataTable != null)
                    WriteDataTableToInnerTable(ref table, 1);
                return table;
            }

            /// <summary>
            /// Creates list of tables that contain objects of types of needed type.
            /// </summary>
            /// <param name="tableName">Name of table.</param>
            /// <param name="types">Types of object to create table from.</param>
            /// <param name="tableAlignment">Align type.</param>
            /// <param name="cellTextAlignment">Text align in cell.</param>
            /// <param name="allProperties">True if not only name property should be included to table.</param>
            /// <param name="bDisplayHostField">True if table should contain host column name.</param>
            /// <param name="propertiesName">Name of properties to include.</param>
            /// <returns>List of tables.</returns>
            public List<CustomTable> CreateListOfTableByType(string tableName, string[] types, TableAlignment tableAlignment, CellTextHorizontalAlignment cellTextAlignment,
                                                                bool allProperties, bool bDisplayHostField, string[] propertiesName)
            {
                // Shortcut with no filter predicate and no value function.
                return CreateListOfTableByType(tableName, types, tableAlignment, cellTextAlignment,
                                                                allProperties, bDisplayHostField, propertiesName, null, null);
            }

            /// <summary>
            /// Delegate to create table with predicat and function.
            /// </summary>
            /// <param name="obj_row">Object to check.</param>
            /// <param name="props">Object properties to check.</param>
            /// <returns>Return obj_row type if correct.</returns>
            public delegate bool CreateObjectsTablePred(DataRow obj_row, DataRow[] props);
            /// <summary>
            /// Delegate to create table with predicat and function.
            /// </summary>
            /// <param name="props">Object properties.</param>
            /// <param name="prop">Object property to check.</param>
            /// <returns>String that is placed to correct column.</returns>
            public delegate string CreateObjectsTableValueFunc(DataRow[] props, DataRow prop);

            /// <summary>
            /// Creates list of tables, that contain objects of all needed types.
            /// </summary>
            /// <param name="tableName">Name of tables</param>
            /// <param name="types">Types of objects.</param>
            /// <param name="tableAlignment">Align type.</param>
            /// <param name="cellTextAlignment">Text align in cell.</param>
            /// <param name="allProperties">True if not only name property should be included to table.</param>
            /// <param name="bDisplayHostField">True if table should contain host column name.</param>
            /// <param name="propertiesName">Name of properties to include.</param>
            /// <param name="crPred">Predicat of adding to table.</param>
            /// <param name="valFunc">Function that processes "name" property value.</param>
            /// <returns>List of tables.</returns>
            public List<CustomTable> CreateListOfTableByType(string tableName, string[] types, TableAlignment tableAlignment, CellTextHorizontalAlignment cellTextAlignment,
                                                                bool allProperties, bool bDisplayHostField, string[] propertiesName,
                                                                    CreateObjectsTablePred crPred, CreateObjectsTableValueFunc valFunc)
            {
                // Produces one CustomTable per matching object. The table variable is replaced by
                // each result and its tableName is passed on, so every table in the list carries
                // the name given to the first one.
                List<CustomTable> tableList = new List<CustomTable>();
                CustomTable table = new CustomTable(tableName);
                int tablesRow = 1;

                try
                {
                    foreach (DataTableObjectsRow objectRow in dsVi.DataTableObjects)
                    {
                        // The predicate, when supplied, sees the object and its property rows and
                        // can reject it before the type check runs.
                        DataRow[] propRows = objectRow.GetChildRows("DataTableObjects_DataTableProperties");
                        if (crPred != null && !crPred(objectRow, propRows)) continue;

                        foreach (string type in types)
                            if (objectRow.Type == type)
                            {
                                // Objects whose Type matches none of types are skipped. An object
                                // without property rows comes back with a null dataTable and is
                                // not listed.
                                table = CreateStandartTable(objectRow, table.tableName, tableAlignment, cellTextAlignment, allProperties, bDisplayHostField,
                                                            propertiesName, valFunc);

                                if (table.dataTable != null)
                                {
                                    if (tableList == null) tableList = new List<CustomTable>();

                                    if (table.dataTable != null)
                                    {
                                        // tablesRow counts the tables added so far, starting at 1,
                                        // and is passed to the renderer as the table number.
                                        WriteDataTableToInnerTable(ref table, tablesRow);
                                        tableList.Add(table);
                                        tablesRow++;
                                    }
                                    
                                }
                            }
                    
                    }
                }
                catch(CancelException e)
                {
                    // Records the cancel in the shared flag before passing the exception on, so
                    // BuildReport can read it through bCancel.
                    mCancel = true;
                    throw e;
                }
                catch (Exception)
                {
                    // Any other failure keeps the tables built so far and drops the rest of the
                    // objects.
                    return tableList;
                }
                return tableList;
            }

            /// <summary>
            /// Transforms "name" property value to "vendor+model+Name" if it is needed.
            /// </summary>
            /// <param name="dtObjRow">Object row to check.</param>
            /// <param name="valFunc">Function to transform string.</param>
            /// <returns>String for "name" value column.</returns>
            private string ApplyValueFuncToName(DataTableObjectsRow dtObjRow, CreateObjectsTableValueFunc valFunc)
            {
                // Starts from the object's Value. With a value function, each property labelled
                // name in any case replaces it with the function's result, so the last such
                // property wins. Without a function the object Value is returned unchanged.
                string rowObjectValue = dtObjRow.Value;
                if (valFunc != null)
                {
                    DataRow[] dtPropRows = dtObjRow.GetChildRows("DataTableObjects_DataTableProperties");
                    foreach (DataRow dtPropRow in dtPropRows)
                    {
                        DataTablePropertiesRow propRow = (DataTablePropertiesRow)dtPropRow;
                        if (propRow.Label.ToLower() == "name")
                            rowObjectValue = valFunc(dtPropRows, dtPropRow);
                    }
                }
                return rowObjectValue;
            }

            /// <summary>
            /// Creates table with needed attributes for object in dtObjRow.
            /// </summary>
            /// <param name="dtObjRow">Object for ph to check.</param>
            /// <param name="tableName">Name of table.</param>
            /// <param name="tableAlignment">Align type.</param>
            /// <param name="cellTextAlignment">Text align in cell.</param>
            /// <param name="allProperties">True if not only name property should be included to table.</param>
            /// <param name="bDisplayHostField">True if table should contain host column name.</param>
            /// <param name="propertiesName">Name of properties to include.</param>
            /// <param name="valFunc">Function that transformes "name" property value to "Vendor+Model+Name" if it is need.</param>
            /// <returns>Table with needed attributes.</returns>
            private CustomTable CreateStandartTable(DataTableObjectsRow dtObjRow, string tableName, TableAlignment tableAlignment, CellTextHorizontalAlignment cellTextAlignment,
                                            bool allProperties, bool bDisplayHostField, string[] propertiesName, CreateObjectsTableValueFunc valFunc)
            {
                // Builds a two-column Name and Value table for one object, with the object's name
                // as the header row. An object with no property rows returns a table with a null
                // dataTable.
                CustomTable table = new CustomTable(tableName);
                DataRow row = null;
                DataRow tableRow = null;
                int valueColumnNumber = 1;
                try
                {
                    DataTablePropertiesRow[] propRows =
                        dtObjRow.GetChildRows("DataTableObjects_DataTableProperties") as DataTablePropertiesRow[];
                    if (propRows != null && propRows.Length > 0)
                    {
                        table.dataTable = new DataTable(tableName);
                        table.tableAlignment = tableAlignment;
                        table.cellTextAlgnment = cellTextAlignment;
                        table.properties = propertiesName;

                        table.dataTable.Columns.Add("Name", typeof(string));
                        table.dataTable.Columns.Add("Value", typeof(string));

                        // When allProperties is false and a name list is given, properties are
                        // added in the order of propertiesName, and a name shared by several
                        // properties adds each of them. When allProperties is true this block is
                        // skipped and every property is added in stored order.
                        if (!allProperties && propertiesName != null)
                            for (int i = 0; i < propertiesName.Length; i++)
                                for (int j = 0; j < propRows.Length; j++)
                                    if (propertiesName[i] == propRows[j].Label)
                                    {
                                        row = table.dataTable.NewRow();
                                        row[0] = propRows[j].Label;
                                        string str = propRows[j].Value;
                                        if (valFunc != null) str = valFunc(propRows, propRows[j]);
                                        row[1] = str;
                                        table.dataTable.Rows.Add(row);
                                        row.AcceptChanges();
                                        table.dataTable.AcceptChanges();
                                    }

                        if (allProperties)
                            for (int i = 0; i < propRows.Length; i++)
                            {
                                row = table.dataTable.NewRow();
                                row[0] = propRows[i].Label;
                                string str = propRows[i].Value;
                                if (valFunc != null) str = valFunc(propRows, propRows[i]);
                                row[valueColumnNumber] = str;
                                table.dataTable.Rows.Add(row);
                                table.dataTable.AcceptChanges();
                            }

                        // Adds one Host row for each owning object of type HostSystem, found
                        // through the connectors that link to this object. An object linked from
                        // two hosts gets two Host rows.
                        if (bDisplayHostField)
                        {
                            //add propRow for physical adapter to add host for it
                            DataTableConnectorsRow[] dtConRows =
                                dtObjRow.GetParentRows("DataTableConnectors_DataTableObjects") as DataTableConnectorsRow[];
                            if (dtConRows != null)
                            {
                                DataRow pObjRow = null;
                                foreach (DataTableConnectorsRow forRow in dtConRows)
                                {
                                    pObjRow =
                                    forRow.GetParentRow("DataTableObjects_DataTableConnectors") as DataTableObjectsRow;
                                    if (pObjRow != null)
                                        if (((DataTableObjectsRow)pObjRow).Type == VIObjectType.HostSystem.ToString())
                                        {
                                            row = table.dataTable.NewRow();
                                            row[0] = "Host";
                                            row[valueColumnNumber] = ((DataTableObjectsRow)pObjRow).Value;
                                            table.dataTable.Rows.Add(row);
                                            row.AcceptChanges();
                                            table.dataTable.AcceptChanges();
                                        }
                                }
                            }
                        }
                    }

                    //sorting by name
                    if (table.dataTable != null)
                    {
                        // Rows are sorted by label before the header is inserted, which keeps the
                        // header at index 0. ToTable copies the sorted view into a new DataTable
                        // with the same columns.
                        DataView dv = table.dataTable.DefaultView;
                        dv.Sort = "Name ASC";
                        table.dataTable = dv.ToTable();

                        // The header row pairs Name with the object's display name, possibly
                        // rewritten by valFunc. WriteDataTableToInnerTable renders it as the grey
                        // title. For change-management reports the second cell is overwritten with
                        // Action.
                        tableRow = table.dataTable.NewRow();
                        tableRow[0] = "Name";
                        tableRow[valueColumnNumber] = ApplyValueFuncToName(dtObjRow, valFunc);
                        if (reportType == ReportType.ChangeManagement)
                        {
                            tableRow[1] = "Action";
                        }
                        table.dataTable.Rows.InsertAt(tableRow, 0);
                        table.dataTable.AcceptChanges();
                    }
                }
                catch (Exception)
                {
                    // Any failure yields a table with null content, which callers treat as no
                    // table.
                    table.dataTable = null;
                    table.writtenDownTable = null;
                    table.properties = null;
                    return table;
                }
                return table;
            }

            /// <summary>
            /// Creates table with relations and returns it's object.
            /// </summary>
            /// <param name="tableName">Name of table.</param>
            /// <param name="tableAlignment">Align type.</param>
            /// <param name="cellTextHorizontalAlignment">Text align in cell.</param>
            /// <param name="ColumnName1">Name of first column.</param>
            /// <param name="ColumnName2">Name of second column.</param>
            /// <param name="compareObjects">Array to search objects in.</param>
            /// <param name="RelationObjects">Object type to take into account.</param>
            /// <param name="relationOrder">Relations order in table.</param>
            /// <param name="tableNumber">Index number to mark.</param>
            /// <returns>Table with relations.</returns>
            public CustomTable CreateRelationsObjectTable(string tableName, TableAlignment tableAlignment, CellTextHorizontalAlignment cellTextHorizontalAlignment,
                        string ColumnName1, string ColumnName2, string[] compareObjects, string[] RelationObjects, RelationOrder relationOrder, int tableNumber)
            {
                // Shortcut with no predicate and no value function.
                return CreateRelationsObjectTable(tableName, tableAlignment, cellTextHorizontalAlignment, ColumnName1, ColumnName2, 
                            compareObjects, RelationObjects, relationOrder, tableNumber, null, null);

            }
            /// <summary>
            /// Creates table with relations and returns it's object. Function that creates value in table.
            /// </summary>
            /// <param name="tableName">Name of table.</param>
            /// <param name="tableAlignment">Align type.</param>
            /// <param name="cellTextHorizontalAlignment">Text align in cell.</param>
            /// <param name="compareColumnName">Name of first column.</param>
            /// <param name="relationColumnName">Name of second column.</param>
            /// <param name="compareObjects">Array to search objects in.</param>
            /// <param name="RelationObjects">Object type to take into account.</param>
            /// <param name="relationOrder">Relations order in table.</param>
            /// <param name="tableNumber">Index number to mark.</param>
            /// <param name="crPred">Predicat to compare properties.</param>
            /// <param name="valFunc">Function to process property value.</param>
            /// <returns>Table with relations.</returns>
            public CustomTable CreateRelationsObjectTable(string tableName, TableAlignment tableAlignment, CellTextHorizontalAlignment cellTextHorizontalAlignment,
                                            string compareColumnName, string relationColumnName, string[] compareObjects, string[] RelationObjects, 
                                            RelationOrder relationOrder, int tableNumber, CreateObjectsTablePred crPred, CreateObjectsTableValueFunc valFunc)
            {
                // Builds one row per compared object, listing the related objects linked to it.
                // The connector rows owned by each object of a RelationObjects type lead to the
                // objects they link. Each linked object of a compareObjects type either starts a
                // new row or has the related name appended to its existing row.
                CustomTable table = new CustomTable(tableName);
                table.type = TableType.RelationTable;

                DataRow row;
                List<string> compareObjectKeys = new List<string>();
                // objectNumber is the index of the row being extended. newTable stays true until a
                // matching key is found and is reset to true after each linked object is handled.
                int objectNumber = 0;
                bool newTable = true;
                int compareColumnNumber = 0;
                int relationsColumnNumber = 1;
                // ReverseOrder swaps the column indexes only. The column names still come from
                // compareColumnName and relationColumnName in that order.
                if (relationOrder == RelationOrder.ReverseOrder)
                {
                    compareColumnNumber = 1;
                    relationsColumnNumber = 0;
                }
                table.tableAlignment = tableAlignment;
                table.cellTextAlgnment = cellTextHorizontalAlignment;
                try
                {


                    foreach (DataTableObjectsRow objectRow in dsVi.DataTableObjects)
                    {
                        DataRow[] propRows = objectRow.GetChildRows("DataTableObjects_DataTableProperties");
                        // The predicate filters the relation objects, not the compared ones. For
                        // LUN tables it drops owners that are not disks or are CD-ROMs.
                        if (crPred != null && !crPred(objectRow, propRows)) continue;

                        //search for needed object types
                        for (int i = 0; i < RelationObjects.Length; i++)
                            if (objectRow.Type == RelationObjects[i])
                            {
                                // A relation object with no connectors moves on to the next type
                                // without adding anything.
                                DataTableConnectorsRow[] dtConRows =
                                    objectRow.GetChildRows("DataTableObjects_DataTableConnectors") as DataTableConnectorsRow[];

                                //check for connectors
                                if (dtConRows.Length == 0) continue;

                                for (int j = 0; j < dtConRows.Length; j++)
                                {
                                    //search for connected to needed type objects
                                    DataTableObjectsRow[] dtObjRows =
                                        dtConRows[j].GetChildRows("DataTableConnectors_DataTableObjects") as DataTableObjectsRow[];

                                    // Columns are named after the two headings. The table is
                                    // created at the first connector found, so it stays null when
                                    // no relation object has any connector.
                                    if (table.dataTable == null)
                                    {
                                        table.dataTable = new DataTable();
                                        table.dataTable.TableName = tableName;
                                        table.dataTable.Columns.Add(compareColumnName, typeof(string));
                                        table.dataTable.Columns.Add(relationColumnName, typeof(string));
                                        objectNumber = 0;
                                    }

                                    //Create new row and add 
                                    for (int k = 0; k < dtObjRows.Length; k++)
                                        for (int m = 0; m < compareObjects.Length; m++)
                                            if (dtObjRows[k].Type == compareObjects[m])
                                            {
                                                // compareObjectKeys and the table rows are appended
                                                // together, so a key's position equals its row index
                                                // until the final sort. This is what lets z serve as
                                                // the row to extend.
                                                for (int z = 0; z < compareObjectKeys.Count; z++)
                                                    if (compareObjectKeys[z] == dtObjRows[k].Key)
                                                    {
                                                        newTable = false;
                                                        objectNumber = z;
                                                        break;
                                                    }

                                                // The key, not the display value, decides whether
                                                // the object is new, so two objects with the same
                                                // name still get separate rows. A new row gets the
                                                // compared object's Value, and the first related
                                                // object is written through ApplyValueFuncToName.
                                                if (newTable)
                                                {
                                                    compareObjectKeys.Add(dtObjRows[k].Key);
                                                    row = table.dataTable.NewRow();
                                                    row[compareColumnNumber] = dtObjRows[k].Value;
                                                    // When the compared object is a disk, the HostSystem
                                                    // objects linked from its own connectors are
                                                    // appended in brackets, each passed through
                                                    // ReportProtector.EncodePropName. A disk linked to
                                                    // no host ends with empty brackets.
                                                    if (dtObjRows[k].Type == VIObjectType.HostScsiDisk.ToString())
                                                    { 
                                                        //add Disk Vendor as devices host
                                                        string str1 = "(";
                                                        DataTableConnectorsRow[] dConRows =
                                                                        dtObjRows[k].GetChildRows("DataTableObjects_DataTableConnectors") as DataTableConnectorsRow[];
                                                        foreach (DataTableConnectorsRow dConRow in dConRows)
                                                        {
                                                            DataTableObjectsRow[] dtConRows1 =
                                                                dConRow.GetChildRows("DataTableConnectors_DataTableObjects") as DataTableObjectsRow[];

                                                            foreach (DataTableObjectsRow foRow in dtConRows1)
                                                                if (foRow.Type == VIObjectType.HostSystem.ToString())
                                                                    str1 += ReportProtector.EncodePropName(foRow.Value, foRow.Value);
                                                        }
                                                        row[compareColumnNumber] += str1 + ")";
                                                    }

                                                    //add host value as relations column value
                                                    row[relationsColumnNumber] = ApplyValueFuncToName(objectRow, valFunc);
                                                    table.dataTable.Rows.Add(row);
                                                    objectNumber = table.dataTable.Rows.Count - 1;
                                                }
                                                else // add host as second value
                                                {
                                                    row = table.dataTable.Rows[objectNumber];
                                                    row.BeginEdit();

                                                    // Later relation objects are appended with a
                                                    // semicolon and their plain Value. Example: a VM
                                                    // linked from h1 and then h2 ends with h1; h2.
                                                    row[relationsColumnNumber] = row[relationsColumnNumber] + "; " + objectRow.Value;

                                                    row.EndEdit();
                                                    row.AcceptChanges();
                                                }

                                                newTable = true;
                                            }
                                }
                            }
                    }
                    // Compared objects never reached through any connector are added afterwards
                    // with N/A in the relation column. This way every object of those types
                    // appears once.
                    for (int i = 0; i < dsVi.DataTableObjects.Count; i++)
                        for (int j = 0; j < compareObjects.Length; j++)
                            if (compareObjects[j] == dsVi.DataTableObjects[i].Type)
                                if (!compareObjectKeys.Contains(dsVi.DataTableObjects[i].Key))
                                {
                                    compareObjectKeys.Add(dsVi.DataTableObjects[i].Key);
                                    row = table.dataTable.NewRow();
                                    row[compareColumnNumber] = dsVi.DataTableObjects[i].Value;
                                    row[relationsColumnNumber] = "N/A";
                                    table.dataTable.Rows.Add(row);
                                }
                    if (table.dataTable != null)
                        table.dataTable.AcceptChanges();
                }
                catch (CancelException e)
                {
                    mCancel = true;
                    throw e;
                }
                catch (Exception)
                {
                    // Failures yield a table with null content, which BuildReport skips when
                    // writing chapters.
                    table.dataTable = null;
                    table.writtenDownTable = null;
                    table.properties = null;
                    return table;
                }

                // Rows are sorted by the compared column. The header row is then inserted at index
                // 0, with the names placed according to relationOrder, and the table is rendered.
                if (table.dataTable != null)
                {
                    DataView dv = table.dataTable.DefaultView;
                    dv.Sort = compareColumnName + " ASC";
                    table.dataTable = dv.ToTable();

                    row = table.dataTable.NewRow();
                    row[compareColumnNumber] = compareColumnName;
                    row[relationsColumnNumber] = relationColumnName;
                    table.dataTable.Rows.InsertAt(row, 0);
                    WriteDataTableToInnerTable(ref table, 1);
                }
                return table;
            }

            /// <summary>
            /// Writes dataTable to innerTable that need to be written to report document.
            /// </summary>
            /// <param name="table">Table to check.</param>
            /// <param name="tableNumber">Index number to mark.</param>
            /// <returns>True if it ok.</returns>
            public bool WriteDataTableToInnerTable(ref CustomTable table, int tableNumber)
            {
                // Renders the DataTable into an iTextSharp Table cell by cell and row by row. Row
                // 0 becomes bold, centred, light-grey title cells, and later rows use the value
                // font and the table's cell alignment. Returns false when there is no DataTable or
                // rendering fails; a CancelException sets the cancel flag and is rethrown.
                iTextSharp.text.Cell cell = null;
                iTextSharp.text.Chunk chunk = null;
                // Fonts are created once per call: 10-point bold for titles, 10-point normal for
                // values, and 6-point for the raised superscript chunks.
                iTextSharp.text.Font tableTitleFont = GetFont(10, iTextSharp.text.Font.BOLD);
                iTextSharp.text.Font tableValueFont = GetFont(10, iTextSharp.text.Font.NORMAL);
                iTextSharp.text.Font superscriptFont = GetFont(6, iTextSharp.text.Font.NORMAL);

                string encodedName = "";
                
                // Nothing to render, so writtenDownTable keeps whatever it held.
                if (table.dataTable == null)
                    return false;

                try
                {
                    // Only object property tables carry a header-derived superscript. It is
                    // computed once from the header's two cells and reused for title column 1 and
                    // every column-0 cell. Tables with fewer than two rows or columns keep an
                    // empty string.
                    if (table.type == TableType.ObjectPropertiesTable)
                    {
                        try
                        {
                            if (table.dataTable.Rows.Count >= 2 && table.dataTable.Columns.Count >= 2)
                                //encode name with brackets for native code, because code that has [] and () in it's name trashes report
                                encodedName = ReportProtector.EncodePropNameRTFPDF(table.dataTable.Rows[0][0].ToString(), table.dataTable.Rows[0][1].ToString());
                        }
                        catch
                        { }
                    }

                    // SetWidths creates writtenDownTable with one column per DataTable column, so
                    // it has to run before any AddCell call.
                    SetWidths(ref table);

                    for (int rt = 0; rt < table.dataTable.Rows.Count; rt++)
                    {
                        // Empty cells are replaced by the column's DefaultValue. The change is
                        // written back into the DataTable itself, not only into the rendered cell.
                        for (int ct = 0; ct < table.dataTable.Columns.Count; ct++)
                        {
                            //add default value to some fields
                            if (table.dataTable.Rows[rt][ct].ToString() == "")
                                table.dataTable.Rows[rt][ct] = table.dataTable.Columns[ct].DefaultValue;

                            //title row
                            if (rt == 0)
                            {
                                //if title contains name, output name plus superscript name with brackets
                                if (table.type == TableType.ObjectPropertiesTable && ct == 1)
                                {
                                    chunk = new iTextSharp.text.Chunk(table.dataTable.Rows[rt][ct].ToString(), tableTitleFont);
                                    cell = new iTextSharp.text.Cell(chunk);
                                    chunk = new iTextSharp.text.Chunk(encodedName, superscriptFont);
                                    // SetTextRise lifts the chunk the given number of points above
                                    // the baseline, giving the superscript effect next to the
                                    // title text.
                                    chunk.SetTextRise(10f);
                                    cell.Add(chunk);
                                }
                                //title contains not name
                                else
                                    cell = new iTextSharp.text.Cell(new iTextSharp.text.Phrase(table.dataTable.Rows[rt][ct].ToString(), tableTitleFont));

                                //special title properties
                                cell.BackgroundColor = iTextSharp.text.BaseColor.LightGray;
                                cell.HorizontalAlignment = iTextSharp.text.Rectangle.ALIGN_CENTER;
                            }
                            //all others (non title) rows
                            else
                            {
                                // Relation and one-column tables attach a superscript to every
                                // value cell. It is built by ReportProtector.EncodePropNameRTFPDF
                                // from the literal label name and the cell text.
                                switch (table.type)
                                {
                                    //if cell contains name, output name plus superscript name with brackets
                                    case TableType.ObjectPropertiesTable:
                                        if (ct == 0)
                                        {
                                            chunk = new iTextSharp.text.Chunk(table.dataTable.Rows[rt][ct].ToString(), tableValueFont);
                                            cell = new iTextSharp.text.Cell(chunk);
                                            chunk = new iTextSharp.text.Chunk(encodedName, superscriptFont);
                                            chunk.SetTextRise(10.2f);
                                            cell.Add(chunk);

                                        }
                                        //cell contains not name
                                        else
                                            cell = new iTextSharp.text.Cell(table.dataTable.Rows[rt][ct].ToString());
                                        break;
                                    //works with RTF names stuff
                                    case TableType.RelationTable:
                                        chunk = new iTextSharp.text.Chunk(table.dataTable.Rows[rt][ct].ToString(), tableValueFont);
                                        cell = new iTextSharp.text.Cell(chunk);
                                        //names with superscripts
                                        chunk = new iTextSharp.text.Chunk(
                                            ReportProtector.EncodePropNameRTFPDF("name", table.dataTable.Rows[rt][ct].ToString()), superscriptFont);
                                        chunk.SetTextRise(10f);
                                        cell.Add(chunk);
                                        break;
                                    case TableType.OneColumnTable:
                                        chunk = new iTextSharp.text.Chunk(table.dataTable.Rows[rt][ct].ToString(), tableValueFont);
                                        cell = new iTextSharp.text.Cell(chunk);
                                        string a = ReportProtector.EncodePropNameRTFPDF("name", table.dataTable.Rows[rt][ct].ToString());
                                        //names with superscripts
                                       chunk = new iTextSharp.text.Chunk(
                                            Protection.ReportProtector.EncodePropNameRTFPDF("name", table.dataTable.Rows[rt][ct].ToString()), superscriptFont);
                                        chunk.SetTextRise(10f);
                                        cell.Add(chunk);
                                        
                                        break;
                                    //Standart
                                    default:
                                        // Summary tables and any other type use a cell built from
                                        // the bare string, which does not pass tableValueFont.
                                        cell = new iTextSharp.text.Cell(table.dataTable.Rows[rt][ct].ToString());
                                        break;
                                }

                                // Applied to value cells only. Title cells keep the centring set
                                // above.
                                switch (table.cellTextAlgnment)
                                {
                                    case CellTextHorizontalAlignment.Center:
                                        cell.HorizontalAlignment = iTextSharp.text.Rectangle.ALIGN_CENTER;
                                        break;
                                    case CellTextHorizontalAlignment.Left:
                                        cell.HorizontalAlignment = iTextSharp.text.Rectangle.ALIGN_LEFT;
                                        break;
                                    case CellTextHorizontalAlignment.Right:
                                        cell.HorizontalAlignment = iTextSharp.text.Rectangle.ALIGN_RIGHT;
                                        break;
                                }
                            }

                            //special properties
                            cell.VerticalAlignment = iTextSharp.text.Rectangle.ALIGN_CENTER;
                            // Every cell is vertically centred before it is appended. AddCell
                            // fills the table left to right and row by row, so the nested loops
                            // must run in row-major order for the layout to match the DataTable.
                            table.writtenDownTable.AddCell(cell);
                        }
                    }
                }
                catch (CancelException e)
                {
                    mCancel = true;
                    throw e;
                }
                catch (Exception)
                {
                    // Other failures return false. Cells already added remain in writtenDownTable.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Gets report PDF or Word prefix.
            /// </summary>
            /// <returns></returns>
            public string getReportPrefix()
            {
                return (reportFormat == RTFPDFFormat.PDF) ? "PDF report: " : "Word report: ";
            }

            /// <summary>
            /// Gets report PDF or Word.
            /// </summary>
            /// <returns></returns>
            public string ReportTypeStr()
            {
                return (reportFormat == RTFPDFFormat.RTF) ? "Word report " : "PDF report ";
            }

            /// <summary>
            /// Sets widths of cells in table.
            /// </summary>
            /// <param name="table">Table to work with.</param>
            /// <returns>Is it ok.</returns>
            private bool SetWidths(ref CustomTable table)
            {
                // Creates writtenDownTable with one column per DataTable column and sets its
                // relative column widths, padding and alignment. Returns false without touching
                // the table when the DataTable is null.
                float summ = 0;
                float maxWidth = 0;
                float[] columnWidths;

                //create width for all columns
                if (table.dataTable != null)
                    columnWidths = new float[table.dataTable.Columns.Count];
                else 
                    return false; 
                
                //initialize std font
                iTextSharp.text.Font stdFont = GetFont(10, iTextSharp.text.Font.NORMAL);
                float stringLength;
                // Only the header row (j == 0) updates maxWidth, so each column's share is derived
                // from its title cell text.
                float charSize = 9.43f;
                try
                {
                    //calculate longest string in every column and save it
                    for (int i = 0; i < table.dataTable.Columns.Count; i++)
                    {
                        maxWidth = 0;
                        for (int j = 0; j < table.dataTable.Rows.Count; j++)
                        {
                            stringLength = table.dataTable.Rows[j][i].ToString().Length / charSize;

                            //if title that is older
                            if (j == 0)
                                if (table.dataTable.Rows[j][i].ToString().Length / stringLength > maxWidth / stringLength)
                                    maxWidth = table.dataTable.Rows[j][i].ToString().Length / stringLength;
                                else
                                    maxWidth = maxWidth / stringLength;
                        }

                        //count summ of string lenghts
                        summ += maxWidth;
                        columnWidths[i] = maxWidth;
                    }
                    table.writtenDownTable = new iTextSharp.text.Table(columnWidths.Length);
                    // Padding of 3 on every side of each cell, applied to all cells of the table.
                    table.writtenDownTable.Cellpadding = 3;
                    switch (table.tableAlignment)
                    {
                        case TableAlignment.Center:
                            table.writtenDownTable.SetAlignment("center");
                            break;
                        case TableAlignment.Left:
                            table.writtenDownTable.SetAlignment("left");
                            break;
                        case TableAlignment.Right:
                            table.writtenDownTable.SetAlignment("right");
                            break;
                    }
                    
                    // Width is a percentage of the available width, so 100 makes the table span
                    // the page between margins.
                    table.writtenDownTable.Width = 100;


                    // Column widths are divided by their total so they sum to 1. Example: maxWidth
                    // values 4 and 12 give 0.25 and 0.75.
                    float[] widths = new float[columnWidths.Length];
                    for(int i = 0; i<columnWidths.Length; i++) 
                        widths[i] = columnWidths[i] / summ; //modify componentWidth value to set right table width
                    table.writtenDownTable.Widths = widths;
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }

        private class OSSummary
        {
            /// <summary>
            /// Running counts VMs of this OS whose Power State contains poweredOn. Total counts
            /// every VM table that reports the OS.
            /// </summary>
            public int Running;
            public int Total;
        }

        /// <summary>
        /// Struct to contain non report type table.
        /// </summary>
        private struct CustomTable
        {
            /// <summary>
            /// CustomTable is a struct, so assigning it or passing it by value copies these fields;
            /// methods that fill writtenDownTable take it by ref for that reason. dataTable holds
            /// the content with the header as row 0, and writtenDownTable is its rendered form.
            /// </summary>
            public DataTable dataTable;
            public iTextSharp.text.Table writtenDownTable;
            /// <summary>
            /// Keeps the property-name filter handed to CreateStandartTable. It is reset to null
            /// when a builder fails.
            /// </summary>
            public string[] properties;
            public TableAlignment tableAlignment;
            public CellTextHorizontalAlignment cellTextAlgnment;
            public string tableName;
            public TableType type;
            /// <summary>
            /// Text written above the table by WritingToDocument; it stays empty unless set
            /// elsewhere.
            /// </summary>
            public string objectRelativePath;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="tableName">Name of table.</param>
            public CustomTable(string tableName)
            {
                // Defaults are no content, a centred table, left-aligned cells,
                // ObjectPropertiesTable rendering and an empty relative path. Builders overwrite
                // type where they need a different rendering.
                dataTable = null;
                writtenDownTable = null;
                properties = null;
                tableAlignment = TableAlignment.Center;
                cellTextAlgnment = CellTextHorizontalAlignment.Left;
                this.tableName = tableName;
                type = TableType.ObjectPropertiesTable;
                objectRelativePath = "";
            }
        }
    }
}
