// Plain stand-in for Microsoft Excel driven through Microsoft.Office.Interop.Excel (Excel is a host
// program and not served): only the types and members that 014_ReportWriters calls. It is not
// Excel: it has no window and no calculation engine. Workbooks open SpreadsheetML files (as the
// CarlosAg.ExcelXmlWriter replacement writes them), delimited text and HTML tables; sheets hold
// cells with values, formulas and the formats SpreadsheetML can hold; pivot caches and tables,
// charts and workbook connections are recorded as asked. SaveAs always writes SpreadsheetML,
// whatever the file format asked, with the recorded parts in the stand-in's own namespace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application() { Workbooks = new Workbooks(); }

        public string Version { get { return "12.0"; } }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; private set; }
        public XlCalculationState CalculationState { get { return XlCalculationState.xlDone; } }

        /// <summary>Queries are not run in the background here, so there is nothing to wait for.</summary>
        public void CalculateUntilAsyncQueriesDone() { }

        public void Quit()
        {
            foreach (Workbook book in Workbooks)
                book.Close(false, Type.Missing, Type.Missing);
        }

        internal static COMException Error(string message)
        {
            return new COMException(message, unchecked((int)0x800A03EC));
        }

        /// <summary>The item at a 1-based position, or the one a string names (any case).</summary>
        internal static T Item<T>(IList<T> list, object index, Func<T, string> name) where T : class
        {
            T item = index is int
                ? ((int)index >= 1 && (int)index <= list.Count ? list[(int)index - 1] : null)
                : list.FirstOrDefault(i => string.Equals(name(i), index as string, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                throw Error("Invalid index: " + index);
            return item;
        }
    }

    public class ApplicationClass : Application { }

    public class Workbooks : IEnumerable
    {
        internal readonly List<Workbook> List = new List<Workbook>();

        /// <summary>
        /// Opens SpreadsheetML, an HTML table or delimited text (Delimiter when given, else ',' for
        /// .csv and tab otherwise), numbers and dates read in en-US unless Local is true.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            Workbook book = new Workbook(this, Path.GetFullPath(Filename));
            SpreadsheetFile.Load(book, Filename, Delimiter as string, Local is bool && (bool)Local);
            List.Add(book);
            return book;
        }

        /// <summary>Enumerates a copy, so workbooks may be closed while enumerating.</summary>
        public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }
    }

    public class Workbook
    {
        readonly Workbooks owner;
        readonly PivotCaches pivotCaches;

        internal Workbook(Workbooks owner, string fullName)
        {
            this.owner = owner;
            FullName = fullName;
            Worksheets = new Sheets(this);
            Connections = new Connections();
            pivotCaches = new PivotCaches(this);
        }

        internal readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        internal Dictionary<string, string> DefaultStyle;
        internal Worksheet ActiveSheet;

        internal string FullName;
        public Sheets Worksheets { get; private set; }
        public Connections Connections { get; private set; }
        public Chart ActiveChart { get; internal set; }
        public bool ShowPivotChartActiveFields { get; set; }

        public PivotCaches PivotCaches() { return pivotCaches; }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            FullName = Path.GetFullPath((string)Filename);
            SpreadsheetFile.Save(this, FullName);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (SaveChanges is bool && (bool)SaveChanges)
                SpreadsheetFile.Save(this, Filename as string ?? FullName);
            owner.List.Remove(this);
        }
    }

    public class Sheets : IEnumerable
    {
        readonly Workbook book;
        internal readonly List<Worksheet> List = new List<Worksheet>();

        internal Sheets(Workbook book) { this.book = book; }

        public int Count { get { return List.Count; } }

        /// <summary>A 1-based position or a sheet name (any case).</summary>
        public object this[object Index]
        {
            get { return Application.Item(List, Index, s => s.Name); }
        }

        /// <summary>
        /// Adds one worksheet before Before or after After, else before the active sheet, and makes
        /// it the active sheet.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            int n = List.Count + 1;
            while (Find("Sheet" + n) != null)
                n++;
            Worksheet sheet = new Worksheet(book, "Sheet" + n);
            int at = Before is Worksheet ? List.IndexOf((Worksheet)Before)
                : After is Worksheet ? List.IndexOf((Worksheet)After) + 1
                : Math.Max(0, List.IndexOf(book.ActiveSheet));
            List.Insert(at, sheet);
            book.ActiveSheet = sheet;
            return sheet;
        }

        internal Worksheet Find(string name)
        {
            return List.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }
    }

    public class Connections
    {
        internal readonly List<WorkbookConnection> List = new List<WorkbookConnection>();

        /// <summary>A 1-based position or a connection name.</summary>
        public WorkbookConnection this[object Index]
        {
            get { return Application.Item(List, Index, c => c.Name); }
        }

        public WorkbookConnection Add(string Name, string Description, object ConnectionString, object CommandText, object lCmdtype)
        {
            WorkbookConnection connection = new WorkbookConnection { Name = Name, Description = Description };
            connection.OLEDBConnection.Connection = ConnectionString;
            connection.OLEDBConnection.CommandText = CommandText;
            List.Add(connection);
            return connection;
        }
    }

    public class WorkbookConnection
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public OLEDBConnection OLEDBConnection { get; } = new OLEDBConnection();
        internal DateTime? Refreshed;

        /// <summary>Recorded once the source file is found; pivot caches read it when refreshed.</summary>
        public void Refresh()
        {
            SourceFile();
            Refreshed = DateTime.Now;
        }

        /// <summary>SourceDataFile, else the connection's Data Source; it must exist.</summary>
        internal string SourceFile()
        {
            string source = OLEDBConnection.SourceDataFile;
            if (string.IsNullOrEmpty(source))
            {
                string text = OLEDBConnection.Connection as string ?? "";
                int at = text.IndexOf("Data Source=", StringComparison.OrdinalIgnoreCase);
                source = at < 0 ? "" : text.Substring(at + 12).Split(';')[0];
            }
            if (!File.Exists(source))
                throw Application.Error("The data source could not be found: " + source);
            return source;
        }
    }

    public class OLEDBConnection
    {
        public object Connection { get; set; }
        public object CommandText { get; set; }
        public string SourceDataFile { get; set; }
    }
}
