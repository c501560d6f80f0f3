// Stand-in for Microsoft.Office.Interop.Excel (Excel is not served): pivot caches, pivot tables
// and charts, recorded as asked and saved with the workbook. Nothing is summed or drawn: a pivot
// table knows its fields and their items from its source's header row and values, read from
// cells of the workbook or, over a workbook connection, from the file the connection points at.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class PivotCaches : IEnumerable
    {
        readonly Workbook book;
        internal readonly List<PivotCache> List = new List<PivotCache>();

        internal PivotCaches(Workbook book) { this.book = book; }

        /// <summary>A cache over a range, or over a reference such as "Data!R1C1:R20C5".</summary>
        public PivotCache Create(XlPivotTableSourceType SourceType, object SourceData, object Version)
        {
            // SourceType and Version are ignored in this stub, whereas Excel uses both when it
            // builds the cache.
            Range range = SourceData as Range;
            return Add(new PivotCache(book) { SourceData = range != null ? range.Reference : (string)SourceData });
        }

        internal PivotCache Add(PivotCache cache)
        {
            List.Add(cache);
            return cache;
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    public class PivotCache
    {
        internal readonly Workbook Book;
        internal string SourceData;
        internal WorkbookConnection Connection;
        internal DateTime? Refreshed;

        internal PivotCache(Workbook book) { Book = book; }

        public PivotTable CreatePivotTable(object TableDestination, object TableName, object ReadData, object DefaultVersion)
        {
            Range at = (Range)TableDestination;
            // ReadData and DefaultVersion are ignored here, and a missing TableName (Type.Missing)
            // throws on the string cast, where Excel names the table itself.
            PivotTable table = new PivotTable(this, at.Sheet, at.Row1, at.Col1) { Name = (string)TableName };
            table.LoadFields();
            at.Sheet.PivotTableList.Add(table);
            return table;
        }

        /// <summary>Reads the fields of each pivot table over this cache again.</summary>
        public void Refresh()
        {
            foreach (Worksheet sheet in Book.Worksheets)
                foreach (PivotTable table in sheet.PivotTableList.Where(t => t.Cache == this))
                    table.LoadFields();
            Refreshed = DateTime.Now;
        }
    }

    public class PivotTable
    {
        internal readonly PivotCache Cache;
        internal readonly Worksheet Sheet;
        internal readonly int Row, Column;
        internal readonly List<PivotField> Fields = new List<PivotField>();
        internal bool[] GroupPeriods;

        internal PivotTable(PivotCache cache, Worksheet sheet, int row, int column)
        {
            Cache = cache;
            Sheet = sheet;
            Row = row;
            Column = column;
            ColumnGrand = RowGrand = true;
        }

        public string Name { get; set; }
        public bool ColumnGrand { get; set; }
        public bool RowGrand { get; set; }

        /// <summary>A field by name or 1-based position.</summary>
        public object PivotFields(object Index)
        {
            return Application.Item(Fields, Index, f => f.Name);
        }

        public void ChangeConnection(WorkbookConnection conn)
        {
            Cache.Connection = conn;
            Cache.SourceData = null;
            LoadFields();
        }

        /// <summary>The table's top left cell.</summary>
        public Range GetPivotData(object DataField, object Field1, object Item1, object Field2, object Item2,
            object Field3, object Item3, object Field4, object Item4, object Field5, object Item5, object Field6,
            object Item6, object Field7, object Item7, object Field8, object Item8, object Field9, object Item9,
            object Field10, object Item10, object Field11, object Item11, object Field12, object Item12,
            object Field13, object Item13, object Field14, object Item14)
        {
            // Every argument is ignored in this stub, whereas Excel returns the cell that holds
            // the data field's value for the given field and item pairs.
            return new Range(Sheet, Row, Column, Row, Column);
        }

        /// <summary>
        /// The fields are the source's header row and each field's items its distinct values below,
        /// "(blank)" for an empty cell; set fields keep their settings. A connection's source is the
        /// sheet its CommandText names ("Data$") in the file it points at.
        /// </summary>
        internal void LoadFields()
        {
            Range source;
            if (Cache.Connection != null)
            {
                string file = Cache.Connection.SourceFile();
                Workbook book = new Workbook(null, file);
                SpreadsheetFile.Load(book, file, null, false);
                source = ((Worksheet)book.Worksheets[(Cache.Connection.OLEDBConnection.CommandText as string ?? "").TrimEnd('$')]).UsedRange;
            }
            else if (Cache.SourceData != null)
                source = Range.Parse(Cache.Book, Cache.SourceData);
            else
                return;
            for (int c = source.Col1; c <= source.Col2; c++)
            {
                string name = Text(source.Sheet.GetCell(source.Row1, c, false));
                PivotField field = Fields.Find(f => f.Name == name);
                if (field == null)
                    Fields.Add(field = new PivotField { Name = name });
                field.Items.Clear();
                for (int r = source.Row1 + 1; r <= source.Row2; r++)
                {
                    string item = Text(source.Sheet.GetCell(r, c, false));
                    item = item == "" ? "(blank)" : item;
                    if (!field.Items.Any(i => i.Name == item))
                        field.Items.Add(new PivotItem { Name = item });
                }
            }
        }

        static string Text(Cell cell)
        {
            return cell == null ? "" : Convert.ToString(cell.Value, CultureInfo.CurrentCulture);
        }
    }

    public class PivotField
    {
        internal readonly PivotItems Items = new PivotItems();

        public string Name { get; internal set; }
        public XlPivotFieldOrientation Orientation { get; set; }
        public object Position { get; set; }
        public XlConsolidationFunction Function { get; set; }
        public object ShowDetail { get; set; }
        public bool EnableMultiplePageItems { get; set; }
        public object CurrentPage { get; set; }

        /// <summary>All items when Index is missing, else the item at a 1-based position or by name.</summary>
        public dynamic PivotItems(object Index)
        {
            if (Index == null || Index == Type.Missing)
                return Items;
            return Application.Item(Items, Index, i => i.Name);
        }
    }

    public class PivotItems : List<PivotItem> { }

    public class PivotItem
    {
        public string Name { get; internal set; }
    }

    public class Shapes
    {
        readonly Worksheet sheet;
        internal readonly List<Shape> List = new List<Shape>();

        internal Shapes(Worksheet sheet) { this.sheet = sheet; }

        public Shape AddChart(object XlChartType, object Left, object Top, object Width, object Height)
        {
            Shape shape = new Shape(sheet, Convert.ToDouble(Left), Convert.ToDouble(Top), Convert.ToDouble(Width), Convert.ToDouble(Height));
            if (XlChartType is XlChartType)
                shape.Chart.ChartType = (XlChartType)XlChartType;
            List.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        readonly Worksheet sheet;
        internal readonly double Left, Top, Width, Height;
        internal readonly Chart Chart = new Chart();

        internal Shape(Worksheet sheet, double left, double top, double width, double height)
        {
            this.sheet = sheet;
            Left = left; Top = top; Width = width; Height = height;
        }

        /// <summary>Selecting a chart's shape makes it the workbook's active chart.</summary>
        public object Select(object Replace)
        {
            sheet.Book.ActiveChart = Chart;
            return true;
        }
    }

    public class Chart
    {
        internal Range Source;
        internal readonly SortedDictionary<XlAxisType, Axis> AxisList = new SortedDictionary<XlAxisType, Axis>();

        public XlChartType ChartType { get; set; }
        public ChartTitle ChartTitle { get; } = new ChartTitle();

        /// <summary>
        /// PlotBy is ignored in this stub, whereas Excel uses it to choose whether series run by
        /// rows or by columns.
        /// </summary>
        public void SetSourceData(Range Source, object PlotBy) { this.Source = Source; }

        public object Axes(object Type, XlAxisGroup AxisGroup)
        {
            Axis axis;
            // AxisGroup is ignored, so each axis type has one axis here, whereas Excel keeps
            // primary and secondary axes apart.
            if (!AxisList.TryGetValue((XlAxisType)Type, out axis))
                AxisList[(XlAxisType)Type] = axis = new Axis();
            return axis;
        }
    }

    public class Axis
    {
        public bool ReversePlotOrder { get; set; }
        public double MaximumScale { get; set; }
        public TickLabels TickLabels { get; } = new TickLabels();
    }

    public class TickLabels
    {
        public object NumberFormat { get; set; }
    }

    public class ChartTitle
    {
        public string Text { get; set; }
    }
}
