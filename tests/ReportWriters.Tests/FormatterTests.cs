/*
 * End-to-end tests for the report formatters over sample or hand-built .vmr files, each asserting
 * on what lands on disk. SpreadsheetML output is read as XML, RTF as text and PDF through its page
 * content streams. Every test gets a fresh temp folder and subscribes to the static Notificator
 * event. It records each message and answers the cancel question from mCancel. The last message
 * type serves as the pass or fail signal. A fake xdg-open placed first on PATH logs which files a
 * formatter opened, and Opened polls that log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Linq;
using Cyleno.Vmr;
using DataSets;
using ReportWriters;
using SampleData;
using Utilities;
using Xunit;

namespace ReportWriters.Tests
{
    /// <summary>
    /// Each formatter driven as the viewer's task engine drives it: the factory by type id, then
    /// Generate with a Notificator, a VmrReader and a reports folder. The Notificator's events are
    /// static, so the tests stay in one class and run one at a time.
    /// </summary>
    public class FormatterTests : IDisposable
    {
        /// <summary>
        /// SpreadsheetML namespace. Worksheet elements, their Name attribute and the Data cells are
        /// all looked up in it.
        /// </summary>
        static readonly XNamespace SS = "urn:schemas-microsoft-com:office:spreadsheet";
        static readonly string Desktop = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "desktop");

        readonly string mDir = Path.Combine(Path.GetTempPath(), "rw-tests-" + Guid.NewGuid().ToString("N"));
        readonly List<Notificator.Message> mMessages = new List<Notificator.Message>();
        bool mCancel;

        /// <summary>
        /// The desktop that Process.Start hands a written report to (xdg-open under Mono): a script
        /// first on PATH that notes the file it is given.
        /// </summary>
        static FormatterTests()
        {
            // The log is deleted once per run, so Opened only sees files handed over by this run's
            // tests.
            Directory.CreateDirectory(Desktop);
            File.Delete(Path.Combine(Desktop, "xdg-open.log"));
            string script = Path.Combine(Desktop, "xdg-open");
            // The script appends its first argument to "$0.log", which is xdg-open.log beside the
            // script, the path Opened reads.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> \"$0.log\"\n");
            // A written file is not executable until chmod runs, and WaitForExit makes sure that
            // is done before any test starts.
            Process.Start("chmod", "+x " + script).WaitForExit();
            // Prepending puts this folder ahead of any real xdg-open on PATH.
            Environment.SetEnvironmentVariable("PATH", Desktop + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public FormatterTests()
        {
            Directory.CreateDirectory(mDir);
            // The event is static, so each test instance adds its own handler here and must remove
            // it in Dispose.
            Notificator.MsgEvent += OnMessage;
        }

        public void Dispose()
        {
            // Without unsubscribing, later tests would also call this instance's handler and fill
            // a list no one reads, after its folder is gone.
            Notificator.MsgEvent -= OnMessage;
            Directory.Delete(mDir, true);
        }

        void OnMessage(Notificator.Message msg, out bool cancel)
        {
            // Stores a new Message carrying the ID, Type and MsgString, the only fields the
            // assertions read.
            mMessages.Add(new Notificator.Message(msg.ID) { Type = msg.Type, MsgString = msg.MsgString });
            // False unless a test sets mCancel, so by default no report is stopped.
            cancel = mCancel;
        }

        /// <summary>Runs one report set over a .vmr and returns the files it wrote.</summary>
        string[] Generate(string vmr, Guid type, string name, params string[] reportIds)
        {
            string folder = Path.Combine(mDir, "reports");
            // TryCreateFormatter gives null for an unknown type id, and the next line would then
            // throw, so only known types reach it.
            IReportFormatter formatter = new ReportFormattersFactory().TryCreateFormatter(type);
            formatter.Generate(new Notificator("task"), name, reportIds.ToList(), new VmrReader(vmr), folder);
            // Searches subfolders too, so files inside any folder the formatter creates are
            // returned. A folder that was never created, or was removed, gives an empty array.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary>Runs a predefined report set over the sample, as the viewer queues it.</summary>
        string[] Generate(DataSetOptions.ReportSet set)
        {
            return Generate(Sample.Build(), set);
        }

        /// <summary>Runs a predefined report set over a data set written as a .vmr file.</summary>
        string[] Generate(DataSetVi ds, DataSetOptions.ReportSet set)
        {
            string vmr = Path.Combine(mDir, "sample.vmr");
            // Only the set's own reports are kept in the written file, matching what the viewer
            // would queue for it.
            Sample.WriteVmr(ds, vmr, set.ReportIDs.ToArray());
            return Generate(vmr, set.ReportType, set.Name, set.ReportIDs.ToArray());
        }

        static string Single(string[] files, string pattern)
        {
            // Single throws unless exactly one file name starts with the prefix, so every lookup
            // also asserts that exactly one such file was written.
            return files.Single(f => Path.GetFileName(f).StartsWith(pattern));
        }

        /// <summary>The cell texts of each sheet of a SpreadsheetML file.</summary>
        static Dictionary<string, List<string>> Sheets(string path)
        {
            // Maps sheet name to the text of its Data cells in document order. Duplicate sheet
            // names would make ToDictionary throw.
            return XDocument.Load(path).Root.Elements(SS + "Worksheet").ToDictionary(
                w => (string)w.Attribute(SS + "Name"), w => w.Descendants(SS + "Data").Select(d => d.Value).ToList());
        }

        static List<string> Cells(string path)
        {
            return Sheets(path).Values.SelectMany(c => c).ToList();
        }

        /// <summary>The files handed to the desktop, waiting a moment for the one expected.</summary>
        static string[] Opened(string expected)
        {
            string log = Path.Combine(Desktop, "xdg-open.log");
            // Process.Start returns before the script writes its log, so this polls up to 100
            // times at 50 ms, about 5 seconds. If the file never shows up, whatever was logged is
            // returned and the caller's Contains fails.
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllLines(log).Contains(expected)); i++)
                System.Threading.Thread.Sleep(50);
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        Notificator.MessageType LastType
        {
            // Last throws when no message arrived, which also fails the test.
            get { return mMessages.Last().Type; }
        }

        [Fact]
        public void InventoryExcelListsTheSampleObjects()
        {
            string report = Single(Generate(DataSetOptions.InventoryExcelReportSet), "Report_");
            List<string> cells = Cells(report);
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            // VM names appear upper-cased because the sample gives each VM its key in upper case
            // as its name.
            Assert.Contains("VM-1", cells);
            Assert.Contains("host-2.example.local", cells);
            Assert.Contains("shared-1", cells);
            Assert.Contains("vSwitch0", cells);
        }

        [Fact]
        public void InventoryExcelListsANetworkThatNoHostHolds()
        {
            DataSetVi ds = Sample.Build();
            // A second DataSetAux over the already built data set adds a network linked to the
            // root only, with no host connector.
            DataSetAux aux = new DataSetAux(new DataSetCreator(ds), null);
            aux.AddObject("net-dc", VIObjectType.Network, "DC Network");
            aux.AddProperty("net-dc", VIPropType.Name, "DC Network", true);
            aux.AddConnector("vc", "net-dc", VIObjectType.VI, VIObjectType.Network);
            List<string> cells = Cells(Single(Generate(ds, DataSetOptions.InventoryExcelReportSet), "Report_"));
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Assert.Contains("DC Network", cells);
        }

        [Fact]
        public void StorageCapacityExcelHasTheDatastoresInItsMatrixAndPivotReport()
        {
            string[] files = Generate(DataSetOptions.StorageCapacityExcelReportSet);
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            List<string> matrix = Cells(Single(files, "Storage_Matrix_"));
            Assert.Contains("shared-1", matrix);
            Assert.Contains("local-1", matrix);
            // The storage report is XML in this namespace. Its Connection element points at the
            // matrix workbook by file name, and its PivotItem elements list the datastores.
            XNamespace pivot = "urn:program:stubs:excel";
            XDocument report = XDocument.Load(Single(files, "Storage_Report_"));
            Assert.Contains(Path.GetFileName(Single(files, "Storage_Matrix_")), (string)report.Root.Element(pivot + "Connection").Attribute("Connection"));
            Assert.Contains("shared-1", report.Descendants(pivot + "PivotItem").Select(i => i.Value));
        }

        [Fact]
        public void ChangeManagementExcelShowsWhatChangedBetweenTheCollectionsAndOpensTheReport()
        {
            // The prefix is spelled as the formatter names the file.
            string report = Single(Generate(DataSetOptions.ChangeManagementExcelReportSet), "Change Managment Report");
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Dictionary<string, List<string>> sheets = Sheets(report);
            // VM-3 was created in the second collection, and vm-1's memory went from 4096 to 8192,
            // so both values show in the Data sheet.
            Assert.Contains("VM-3", sheets["Virtual machines"]);
            Assert.Contains("4096", sheets["Data"]);
            Assert.Contains("8192", sheets["Data"]);
            // The report must also have been handed to the desktop and recorded in the fake
            // xdg-open's log.
            Assert.Contains(report, Opened(report));
        }

        [Fact]
        public void ChangeManagementSkipsAnAddedObjectOfATypeItDoesNotKnow()
        {
            DataSetVi ds = Sample.Build();
            // Id 9 follows the sample's eight history objects. The type is one the report does not
            // handle, created in the second collection. The run must still succeed and keep the
            // known change.
            new DataSetCreator(ds).AddObjectHistory(9, "net-opaque", "OpaqueNetwork", 2, 0, "NSX segment");
            Dictionary<string, List<string>> sheets = Sheets(Single(Generate(ds, DataSetOptions.ChangeManagementExcelReportSet), "Change"));
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Assert.Contains("VM-3", sheets["Virtual machines"]);
        }

        [Fact]
        public void RawDataExcelFillsTheTemplateWithTheHistory()
        {
            string[] files = Generate(DataSetOptions.RowDataExcelReportSet);
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            // The data-source workbook holds the history rows, and the main file, named after the
            // set, refers to source_data.
            List<string> cells = Cells(Single(files, "Raw data analysis report_datasource"));
            Assert.Contains("VM-3", cells);
            Assert.Contains("4096", cells);
            Assert.Contains("source_data", File.ReadAllText(Single(files, DataSetOptions.RowDataExcelReportSet.Name)));
        }

        [Fact]
        public void InventoryWordWritesTheObjectTablesAsRtf()
        {
            string report = Single(Generate(DataSetOptions.InventoryWordReportSet), "Inventory Report (Microsoft Word)");
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            string rtf = File.ReadAllText(report);
            // {\rtf opens any RTF document and \trowd starts a table row, so this checks that the
            // output is RTF containing at least one table.
            Assert.StartsWith("{\\rtf", rtf);
            Assert.Contains("\\trowd", rtf);
            Assert.Contains("host-2.example.local", rtf);
            // Example Inc. is the hosts' manufacturer property, so host properties and not just
            // names reach the table.
            Assert.Contains("Example Inc.", rtf);
            Assert.Contains(report, Opened(report));
        }

        [Fact]
        public void InventoryPdfWritesTheObjectTables()
        {
            string report = Single(Generate(DataSetOptions.InventoryPDFReportSet), "Inventory Report (PDF)");
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            iTextSharp.text.pdf.PdfReader pdf = new iTextSharp.text.pdf.PdfReader(report);
            // The page content streams of every page are joined as ASCII. PDF text operators take
            // literal strings in parentheses, hence the asserted form.
            string text = string.Concat(Enumerable.Range(1, pdf.NumberOfPages).Select(p => Encoding.ASCII.GetString(pdf.GetPageContent(p))));
            Assert.Contains("(host-2.example.local)", text);
            Assert.Contains("(Example Inc.)", text);
        }

        static VmrWritter.IExtend Extend(object value, long type, string name = "")
        {
            MemoryStream stream = new MemoryStream();
            // A named string is stored as its raw UTF-8 bytes. An unnamed string and every other
            // value go through BinaryFormatter.
            if (value is string && name != "")
                stream.Write(Encoding.UTF8.GetBytes((string)value), 0, Encoding.UTF8.GetByteCount((string)value));
            else
                new BinaryFormatter().Serialize(stream, value);
            return new VmrWritter.MemoryExtend(stream, type, name);
        }

        /// <summary>
        /// Template with a Welcome sheet and an empty PivotTemplate sheet. The performance tests
        /// later find host names on Welcome and new sheets per counter.
        /// </summary>
        const string PerformanceTemplate = "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">"
            + "<Worksheet ss:Name=\"Welcome\"><Table><Row><Cell><Data ss:Type=\"String\">Performance</Data></Cell></Row></Table></Worksheet>"
            + "<Worksheet ss:Name=\"PivotTemplate\"><Table/></Worksheet></Workbook>";

        /// <summary>
        /// A trend .vmr as the monitor's report writer (005) writes one: a custom report whose
        /// parts are ';'-separated counter data per subsystem, the SpreadsheetML template, the
        /// period and the hosts, as BinaryFormatter values.
        /// </summary>
        string[] GeneratePerformanceReport(Guid type, string counter, params VmrWritter.IExtend[] more)
        {
            // The period runs two hours from the first collection, and both counter rows, at 8 and
            // 9 AM, fall inside it.
            DateTime start = Sample.FirstCollection, end = start.AddHours(2);
            // The caller's extra extends come first in the list, before the fixed ones.
            List<VmrWritter.IExtend> extends = new List<VmrWritter.IExtend>(more)
            {
                Extend("Top;Level 1;Date;DeviceName;Value;\n"
                    + "host-1.example.local;VM-1;3/1/2024 8:00:00 AM;;12.5;\n"
                    + "host-1.example.local;VM-1;3/1/2024 9:00:00 AM;;17.5;\n", 0x00010001, counter),
                Extend(PerformanceTemplate, 2, "Template"),
                Extend((end - start).Ticks, 3),
                Extend((DateTime?)start, 4),
                Extend((DateTime?)end, 5),
                Extend(new List<string> { "host-1.example.local" }, 6),
            };
            string vmr = Path.Combine(mDir, "trend.vmr");
            new VmrWritter("Performance Report").Write(extends, type, vmr);
            // The written file holds one report row. Its type is then looked up through
            // DataSetOptions, and the run uses the row's label and id, as the viewer would.
            DataSetVi.DataTableReportsRow report = new VmrReader(vmr).DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Single();
            return Generate(vmr, DataSetOptions.GetReportType(new VmrReader(vmr).DataSet, report.ReportId), report.Label, report.ReportId);
        }

        static readonly Guid MonitorPerformance2 = new Guid("D74DB4BE-3DE3-4c8e-808B-00B657B737BD");

        [Fact]
        public void MonitorPerformanceChartsEachCounterAndTheVmAvailability()
        {
            DateTime start = Sample.FirstCollection;
            // One hour of up time for VM-1 and an empty down list, passed as the named and unnamed
            // extends 9 and 10.
            IList<KeyValuePair<DateTime, DateTime>> up = new List<KeyValuePair<DateTime, DateTime>> { new KeyValuePair<DateTime, DateTime>(start, start.AddHours(1)) };
            IList<KeyValuePair<DateTime, DateTime>> down = new List<KeyValuePair<DateTime, DateTime>>();
            string report = Single(GeneratePerformanceReport(MonitorPerformance2, "Usage", Extend(up, 9, "VM-1"), Extend(down, 10)), "Performance Report");
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Dictionary<string, List<string>> sheets = Sheets(report);
            // Counter values land in a sheet named DATA plus the chart sheet's name.
            Assert.Contains("12.5", sheets["DATACPU - Usage"]);
            Assert.Contains("CPU - Usage", sheets.Keys);
            Assert.Contains("VM-1", sheets["VM Availability"]);
            Assert.Contains("host-1.example.local", sheets["Welcome"]);
        }

        [Fact]
        public void OlderMonitorPerformanceChartsEachCounter()
        {
            // An older formatter type id, run without the availability extends.
            string report = Single(GeneratePerformanceReport(new Guid("6FAE8E28-89A3-4120-81A1-8BC78F631E35"), "Usage"), "Performance Report");
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Dictionary<string, List<string>> sheets = Sheets(report);
            Assert.Contains("12.5", sheets["DATACPU - Usage"]);
            Assert.Contains("CPU - Usage", sheets.Keys);
            Assert.Contains("host-1.example.local", sheets["Welcome"]);
        }

        [Fact]
        public void ConfiguratorTurnsEachStoredReportIntoAWorkbook()
        {
            string vmr = Path.Combine(mDir, "configurator.vmr");
            // Stores one HTML table as a named extend alongside the sample data set.
            new VmrWritter("Configurator").Write(new[] { Extend("<table><tr><td>Host</td></tr><tr><td>host-1.example.local</td></tr></table>", 1, "Host Configuration Report") },
                new Guid("5FAE8E29-89A3-4120-81A1-8BC78F631E35"), Sample.Build(), vmr);
            // The stored table turns up as a report whose id starts with CustomReport_, and that
            // is the id queued.
            string reportId = new VmrReader(vmr).DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Single(r => r.ReportId.StartsWith("CustomReport_")).ReportId;
            // The workbook's file name has underscores where the report name has spaces.
            string report = Single(Generate(vmr, new Guid("5FAE8E29-89A3-4120-81A1-8BC78F631E35"), "Configurator", reportId), "Host_Configuration_Report");
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Assert.Contains("host-1.example.local", Cells(report));
        }

        [Fact]
        public void AnUnknownReportTypeGivesNoFormatter()
        {
            Assert.Null(new ReportFormattersFactory().TryCreateFormatter(Guid.NewGuid()));
        }

        [Fact]
        public void ASecondRawDataReportOfTheDayTakesTheNextNumberForBothExtensions()
        {
            DataSetOptions.ReportSet set = DataSetOptions.RowDataExcelReportSet;
            string first = Single(Generate(set), set.Name);
            string[] files = Generate(set);
            // Two runs into the same folder leave two files each.
            Assert.Equal(4, files.Length);
            // The second run's workbook carries the _2 counter.
            Assert.Contains(Path.Combine(Path.GetDirectoryName(first), Path.GetFileNameWithoutExtension(first) + "_2.xlsx"), files);
        }

        [Fact]
        public void ChangesBeforeTheHistoryWindowAreNotReported()
        {
            DataSetVi ds = Sample.Build();
            // With the history window starting at the second collection, vm-3's creation and
            // vm-1's change to 8192, both recorded there, are left out, so the window's start
            // bound excludes its own collection.
            DataSetOptions.HistoryStartDateToDatatable(ds, Sample.SecondCollection);
            Dictionary<string, List<string>> sheets = Sheets(Single(Generate(ds, DataSetOptions.ChangeManagementExcelReportSet), "Change"));
            Assert.Equal(Notificator.MessageType.SUCCESS, LastType);
            Assert.DoesNotContain("VM-3", sheets["Virtual machines"]);
            Assert.DoesNotContain("8192", sheets["Data"]);
        }

        [Fact]
        public void PerformanceSheetNamesAreCutTo31CharactersWithoutForbiddenOnes()
        {
            Dictionary<string, List<string>> sheets = Sheets(Single(GeneratePerformanceReport(MonitorPerformance2, "Bus Resets/sec [total] of every disk"), "Performance Report"));
            // Both sheet names are cut to 31 characters, the Excel limit. The '/', '[' and ']'
            // that Excel forbids in sheet names become X. The chart sheet keeps "CPU - " plus 25
            // characters of the counter; the DATA sheet keeps 4 fewer.
            Assert.Contains("CPU - Bus ResetsXsec XtotalX of", sheets.Keys);
            Assert.Contains("12.5", sheets["DATACPU - Bus ResetsXsec Xtotal"]);
        }

        [Fact]
        public void ACancelFromTheViewerStopsTheReportAndRemovesItsFile()
        {
            // Every notification now answers cancel.
            mCancel = true;
            string[] files = Generate(DataSetOptions.InventoryWordReportSet);
            Assert.Equal(Notificator.MessageType.WARNING, LastType);
            Assert.Equal("Process was cancelled by user", mMessages.Last().MsgString);
            // Nothing is left in the reports folder, so the partly written file is gone.
            Assert.Empty(files);
        }
    }
}
