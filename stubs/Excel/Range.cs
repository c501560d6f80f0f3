// Stand-in for Microsoft.Office.Interop.Excel (Excel is not served): worksheets, ranges and
// their cells. A cell's format is kept as SpreadsheetML style attributes ("Font:Bold" = "1",
// "Border.Right:LineStyle" = "Continuous"); theme colours and tints, which SpreadsheetML cannot
// hold, are accepted and dropped. Formulas are kept, not calculated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Worksheet cells are kept in a sparse sorted map keyed by row and column, and a Range is only
    /// a sheet plus the numbers of its corner cells, so each setter walks that box and writes into
    /// the cell or column records it finds; unlike Excel, a formula is stored as text and never
    /// calculated.
    /// </summary>
    internal class Cell
    {
        public object Value;
        public string Formula;
        public string HRef;
        public int MergeAcross, MergeDown;
        public Dictionary<string, string> Format;

        public Cell Clone()
        {
            Cell copy = (Cell)MemberwiseClone();
            copy.Format = Format == null ? null : new Dictionary<string, string>(Format);
            return copy;
        }
    }

    internal class ColumnInfo
    {
        public double Width = 8.43;
        public bool Hidden;
        public Dictionary<string, string> Format;
    }

    public class Worksheet
    {
        internal const int MaxRow = 1048576, MaxColumn = 16384;
        static readonly char[] invalidNameChars = { ':', '\\', '/', '?', '*', '[', ']' };

        internal readonly Workbook Book;
        internal readonly SortedDictionary<long, Cell> Cells = new SortedDictionary<long, Cell>();
        internal readonly SortedDictionary<int, ColumnInfo> ColumnInfos = new SortedDictionary<int, ColumnInfo>();
        internal readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<PivotTable> PivotTableList = new List<PivotTable>();
        string name;

        internal Worksheet(Workbook book, string name)
        {
            Book = book;
            this.name = name;
            Hyperlinks = new Hyperlinks();
            Shapes = new Shapes(this);
        }

        /// <summary>Up to 31 characters, none of : \ / ? * [ ], and unique in the workbook.</summary>
        public string Name
        {
            get { return name; }
            set
            {
                Worksheet other = Book.Worksheets.Find(value);
                if (string.IsNullOrEmpty(value) || value.Length > 31 || value.IndexOfAny(invalidNameChars) >= 0
                    || (other != null && other != this))
                    throw Application.Error("Cannot rename a sheet to " + value);
                name = value;
            }
        }

        public XlSheetVisibility Visible { get; set; }
        public Hyperlinks Hyperlinks { get; private set; }
        public Shapes Shapes { get; private set; }

        public Range Columns { get { return new Range(this, 1, 1, MaxRow, MaxColumn) { kind = 2 }; } }

        /// <summary>The box around every cell that holds a value, a formula or a format; A1 when none.</summary>
        public Range UsedRange
        {
            get
            {
                if (Cells.Count == 0)
                    return new Range(this, 1, 1, 1, 1);
                int r1 = MaxRow, c1 = MaxColumn, r2 = 1, c2 = 1;
                foreach (long key in Cells.Keys)
                {
                    int r = Row(key), c = Column(key);
                    r1 = Math.Min(r1, r); r2 = Math.Max(r2, r);
                    c1 = Math.Min(c1, c); c2 = Math.Max(c2, c);
                }
                return new Range(this, r1, c1, r2, c2);
            }
        }

        public Range get_Range(object Cell1, [Optional] object Cell2)
        {
            return new Range(this, 1, 1, 1, 1).get_Range(Cell1, Cell2);
        }

        /// <summary>A pivot table by name or 1-based position.</summary>
        public object PivotTables(object Index)
        {
            return Application.Item(PivotTableList, Index, t => t.Name);
        }

        public void Activate() { Book.ActiveSheet = this; }

        public void Delete()
        {
            Book.Worksheets.List.Remove(this);
            if (Book.ActiveSheet == this)
                Book.ActiveSheet = Book.Worksheets.List.FirstOrDefault();
        }

        internal static long Key(int row, int column) { return (long)(row - 1) * MaxColumn + column - 1; }
        internal static int Row(long key) { return (int)(key / MaxColumn) + 1; }
        internal static int Column(long key) { return (int)(key % MaxColumn) + 1; }

        internal Cell GetCell(int row, int column, bool create)
        {
            Cell cell;
            if (!Cells.TryGetValue(Key(row, column), out cell) && create)
                Cells[Key(row, column)] = cell = new Cell();
            return cell;
        }

        internal ColumnInfo GetColumn(int column)
        {
            ColumnInfo info;
            if (!ColumnInfos.TryGetValue(column, out info))
                ColumnInfos[column] = info = new ColumnInfo();
            return info;
        }

        /// <summary>Column letters to number: "A" is 1, "AA" is 27.</summary>
        internal static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char c in letters.ToUpperInvariant())
                n = n * 26 + c - 'A' + 1;
            return n;
        }

        internal static string ColumnLetters(int column)
        {
            string s = "";
            for (; column > 0; column = (column - 1) / 26)
                s = (char)('A' + (column - 1) % 26) + s;
            return s;
        }
    }

    public class Range
    {
        static readonly Regex cellAddress = new Regex(@"^\$?([A-Za-z]{1,3})\$?(\d+)$");
        static readonly Regex columnsAddress = new Regex(@"^\$?([A-Za-z]{1,3}):\$?([A-Za-z]{1,3})$");
        static readonly Regex r1c1Address = new Regex(@"^R(\d+)C(\d+)(?::R(\d+)C(\d+))?$");

        internal readonly Worksheet Sheet;
        internal readonly int Row1, Col1, Row2, Col2;
        internal int kind; // 0 cells, 1 rows, 2 columns: what Count counts

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2)
        {
            Sheet = sheet;
            Row1 = Math.Min(row1, row2); Row2 = Math.Max(row1, row2);
            Col1 = Math.Min(col1, col2); Col2 = Math.Max(col1, col2);
        }

        public int Row { get { return Row1; } }
        public Range Rows { get { return new Range(Sheet, Row1, Col1, Row2, Col2) { kind = 1 }; } }
        public Range Columns { get { return new Range(Sheet, Row1, Col1, Row2, Col2) { kind = 2 }; } }
        public int Count { get { return kind == 1 ? Row2 - Row1 + 1 : kind == 2 ? Col2 - Col1 + 1 : (Row2 - Row1 + 1) * (Col2 - Col1 + 1); } }
        public Range EntireColumn { get { return new Range(Sheet, 1, Col1, Worksheet.MaxRow, Col2) { kind = 2 }; } }

        bool WholeColumns { get { return Row1 == 1 && Row2 == Worksheet.MaxRow; } }

        /// <summary>Positions in points: rows are 15 points high, a column of width w is (7w + 5) * 0.75 wide.</summary>
        public object Top { get { return (Row1 - 1) * 15.0; } }
        public object Left { get { return ColumnsWidth(1, Col1 - 1); } }
        public object Width { get { return ColumnsWidth(Col1, Col2); } }

        double ColumnsWidth(int from, int to)
        {
            double points = 0;
            for (int c = from; c <= to; c++)
            {
                ColumnInfo info;
                double width = Sheet.ColumnInfos.TryGetValue(c, out info) ? info.Width : 8.43;
                points += (width * 7 + 5) * 0.75;
            }
            return points;
        }

        /// <summary>
        /// An address relative to this range ("A1", "B2:C3", "A:C"), a defined name of the
        /// sheet or workbook, or a range; a second argument widens it to the box around both.
        /// </summary>
        public Range get_Range(object Cell1, [Optional] object Cell2)
        {
            Range first = Resolve(Cell1);
            Range second = Cell2 == null || Cell2 == Type.Missing ? first : Resolve(Cell2);
            return new Range(Sheet, Math.Min(first.Row1, second.Row1), Math.Min(first.Col1, second.Col1),
                Math.Max(first.Row2, second.Row2), Math.Max(first.Col2, second.Col2));
        }

        /// <summary>An address relative to this range, e.g. Columns["A:A", Type.Missing].</summary>
        public Range this[object RowIndex, [Optional] object ColumnIndex]
        {
            get { return Resolve(RowIndex); }
        }

        Range Resolve(object reference)
        {
            Range range = reference as Range;
            if (range != null)
                return range;
            string text = (reference as string ?? "").Trim();
            Match m = cellAddress.Match(text);
            if (m.Success)
                return Offset(int.Parse(m.Groups[2].Value), Worksheet.ColumnNumber(m.Groups[1].Value));
            string[] parts = text.Split(':');
            if (parts.Length == 2 && cellAddress.IsMatch(parts[0]) && cellAddress.IsMatch(parts[1]))
            {
                Range a = Resolve(parts[0]), b = Resolve(parts[1]);
                return new Range(Sheet, a.Row1, a.Col1, b.Row2, b.Col2);
            }
            m = columnsAddress.Match(text);
            if (m.Success)
                return new Range(Sheet, 1, Col1 + Worksheet.ColumnNumber(m.Groups[1].Value) - 1,
                    Worksheet.MaxRow, Col1 + Worksheet.ColumnNumber(m.Groups[2].Value) - 1) { kind = 2 };
            string refersTo;
            if (Sheet.Names.TryGetValue(text, out refersTo) || Sheet.Book.Names.TryGetValue(text, out refersTo))
            {
                Range named = Parse(Sheet.Book, refersTo);
                if (named.Sheet != Sheet)
                    throw Application.Error("The name " + text + " refers to another sheet");
                return named;
            }
            throw Application.Error("Bad range: " + text);
        }

        Range Offset(int row, int column)
        {
            return new Range(Sheet, Row1 + row - 1, Col1 + column - 1, Row1 + row - 1, Col1 + column - 1);
        }

        /// <summary>"Sheet!R1C1:R2C2", "'My sheet'!A1" or "=Sheet!$A$1:$B$2", in the given workbook.</summary>
        internal static Range Parse(Workbook book, string reference)
        {
            string text = reference.TrimStart('=');
            int bang = text.LastIndexOf('!');
            string sheetName = text.Substring(0, Math.Max(bang, 0)).Trim('\'').Replace("''", "'");
            Worksheet sheet = book.Worksheets.Find(sheetName);
            if (sheet == null)
                throw Application.Error("Bad reference: " + reference);
            string address = text.Substring(bang + 1);
            Match m = r1c1Address.Match(address);
            if (!m.Success)
                return sheet.get_Range(address, Type.Missing);
            int r1 = int.Parse(m.Groups[1].Value), c1 = int.Parse(m.Groups[2].Value);
            return m.Groups[3].Success
                ? new Range(sheet, r1, c1, int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value))
                : new Range(sheet, r1, c1, r1, c1);
        }

        internal string Reference
        {
            get
            {
                return "'" + Sheet.Name.Replace("'", "''") + "'!R" + Row1 + "C" + Col1
                    + (Row1 == Row2 && Col1 == Col2 ? "" : ":R" + Row2 + "C" + Col2);
            }
        }

        internal IEnumerable<Cell> EachCell()
        {
            for (int r = Row1; r <= Row2; r++)
                for (int c = Col1; c <= Col2; c++)
                    yield return Sheet.GetCell(r, c, true);
        }

        /// <summary>
        /// Value can only be written here; Excel's Range.Value can also be read.
        /// </summary>
        public object Value { set { Enter(value, CultureInfo.CurrentCulture); } }
        public void set_Value(object RangeValueDataType, object value) { Enter(value, CultureInfo.CurrentCulture); }

        /// <summary>
        /// Formula and FormulaLocal are handled alike here, both read in the current culture; Excel
        /// takes Formula in en-US conventions and only FormulaLocal in the user's.
        /// </summary>
        public object Formula { set { Enter(value, CultureInfo.CurrentCulture); } }
        public object FormulaLocal { set { Enter(value, CultureInfo.CurrentCulture); } }

        /// <summary>
        /// Entered as typed into every cell: "=..." is a formula, text that reads as a number or a
        /// date in the given culture becomes one; a date gets the "General Date" format.
        /// </summary>
        internal void Enter(object input, CultureInfo culture)
        {
            object value = input;
            string formula = null;
            string text = input as string;
            if (text != null && text.StartsWith("="))
            {
                formula = text;
                value = null;
            }
            else if (text != null)
                value = ParseText(text, culture);
            else if (input is DateTime || input is bool || input == null) { }
            else if (input is IConvertible)
                value = Convert.ToDouble(input, CultureInfo.InvariantCulture);
            else
                value = input.ToString();
            foreach (Cell cell in EachCell())
            {
                cell.Value = value;
                cell.Formula = formula;
                if (value is DateTime && (cell.Format == null || !cell.Format.ContainsKey("NumberFormat:Format")))
                    SetFormat(cell, "NumberFormat:Format", "General Date");
            }
        }

        static object ParseText(string text, CultureInfo culture)
        {
            double number;
            DateTime date;
            if (text.Trim().Length == 0)
                return text;
            if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out number))
                return number;
            if (DateTime.TryParse(text, culture, DateTimeStyles.None, out date))
                return date;
            return text;
        }

        public object NumberFormat { set { Format("NumberFormat:Format", value.ToString()); } }
        public object HorizontalAlignment { set { Format("Alignment:Horizontal", value.ToString().Replace("xlHAlign", "")); } }
        public object VerticalAlignment { set { Format("Alignment:Vertical", value.ToString().Replace("xlVAlign", "")); } }
        public Font Font { get { return new Font(this); } }
        public Interior Interior { get { return new Interior(this); } }
        public Borders Borders { get { return new Borders(this); } }

        /// <summary>Applies one format to each cell; on whole columns, to the columns and their cells.</summary>
        internal void Format(string key, string value)
        {
            if (!WholeColumns)
            {
                foreach (Cell cell in EachCell())
                    SetFormat(cell, key, value);
                return;
            }
            for (int c = Col1; c <= Col2; c++)
                SetFormat(Sheet.GetColumn(c), key, value);
            foreach (KeyValuePair<long, Cell> pair in Sheet.Cells)
                if (Worksheet.Column(pair.Key) >= Col1 && Worksheet.Column(pair.Key) <= Col2)
                    SetFormat(pair.Value, key, value);
        }

        static void SetFormat(Cell cell, string key, string value)
        {
            cell.Format = cell.Format == null ? new Dictionary<string, string>() : new Dictionary<string, string>(cell.Format);
            cell.Format[key] = value;
        }

        static void SetFormat(ColumnInfo column, string key, string value)
        {
            column.Format = column.Format ?? new Dictionary<string, string>();
            column.Format[key] = value;
        }

        public object ColumnWidth
        {
            set
            {
                for (int c = Col1; c <= Col2; c++)
                    Sheet.GetColumn(c).Width = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Hides whole columns.</summary>
        public object Hidden
        {
            set
            {
                // Excel also hides whole rows through Hidden; here anything but whole columns
                // throws.
                if (!WholeColumns)
                    throw Application.Error("Only whole columns can be hidden");
                for (int c = Col1; c <= Col2; c++)
                    Sheet.GetColumn(c).Hidden = (bool)value;
            }
        }

        /// <summary>Merges the area (each row apart when Across is true), keeping the top left value.</summary>
        public object Merge(object Across)
        {
            bool across = Across is bool && (bool)Across;
            for (int r = Row1; r <= Row2; r++)
                for (int c = Col1; c <= Col2; c++)
                {
                    Cell cell = Sheet.GetCell(r, c, true);
                    bool first = c == Col1 && (across || r == Row1);
                    cell.MergeAcross = first ? Col2 - Col1 : 0;
                    cell.MergeDown = first && !across ? Row2 - Row1 : 0;
                    if (!first)
                    {
                        cell.Value = null;
                        cell.Formula = null;
                    }
                }
            return null;
        }

        /// <summary>
        /// Setting false does nothing here, while Excel unmerges the cells.
        /// </summary>
        public object MergeCells { set { if ((bool)value) Merge(false); } }

        /// <summary>Nothing is shown, so a selection changes nothing.</summary>
        public object Select() { return true; }

        /// <summary>Copies values, formulas, formats and merges to the area starting at Destination's top left.</summary>
        public object Copy(object Destination)
        {
            // Destination must be a Range here; Excel, given no destination, copies to the
            // clipboard instead.
            Range target = (Range)Destination;
            List<KeyValuePair<long, Cell>> source = Sheet.Cells.Where(p => Worksheet.Row(p.Key) >= Row1 && Worksheet.Row(p.Key) <= Row2
                && Worksheet.Column(p.Key) >= Col1 && Worksheet.Column(p.Key) <= Col2).ToList();
            foreach (KeyValuePair<long, Cell> pair in source)
                target.Sheet.Cells[Worksheet.Key(Worksheet.Row(pair.Key) - Row1 + target.Row1, Worksheet.Column(pair.Key) - Col1 + target.Col1)] = pair.Value.Clone();
            return true;
        }

        /// <summary>
        /// Groups the dates of the pivot table that this cell belongs to; the periods are recorded
        /// on that table.
        /// </summary>
        public object Group(object Start, object End, object By, object Periods)
        {
            // Start, End and By are ignored here and only Periods is kept, whereas Excel uses them
            // to set the grouping range and step.
            PivotTable table = Sheet.PivotTableList.LastOrDefault(t => t.Row <= Row1 && t.Column <= Col1);
            if (table == null)
                throw Application.Error("Cannot group that selection");
            table.GroupPeriods = (bool[])Periods;
            return true;
        }
    }

    public class Font
    {
        readonly Range range;
        internal Font(Range range) { this.range = range; }

        public object Bold { set { range.Format("Font:Bold", (bool)value ? "1" : "0"); } }
        public object Size { set { range.Format("Font:Size", Convert.ToString(value, CultureInfo.InvariantCulture)); } }
    }

    public class Interior
    {
        readonly Range range;
        internal Interior(Range range) { this.range = range; }

        /// <summary>An RGB value as Excel gives it, red in the low byte.</summary>
        public object Color
        {
            set
            {
                int bgr = Convert.ToInt32(value);
                range.Format("Interior:Color", string.Format("#{0:X2}{1:X2}{2:X2}", bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF));
                range.Format("Interior:Pattern", "Solid");
            }
        }

        public object Pattern { set { range.Format("Interior:Pattern", value.ToString().Replace("xlPattern", "")); } }
        /// <summary>
        /// PatternColorIndex is accepted and dropped here, unlike Excel, which sets the pattern
        /// colour.
        /// </summary>
        public object PatternColorIndex { set { } }
        public object ThemeColor { set { } }
        public object TintAndShade { set { } }
        public object PatternTintAndShade { set { } }
    }

    public class Borders
    {
        readonly Range range;
        internal Borders(Range range) { this.range = range; }

        public Border this[XlBordersIndex Index]
        {
            get
            {
                // Every index but xlEdgeRight gives the bottom edge here; Excel gives the edge or
                // inside line that was asked for.
                return Index == XlBordersIndex.xlEdgeRight
                    ? new Border(new Range(range.Sheet, range.Row1, range.Col2, range.Row2, range.Col2), "Right")
                    : new Border(new Range(range.Sheet, range.Row2, range.Col1, range.Row2, range.Col2), "Bottom");
            }
        }
    }

    public class Border
    {
        readonly Range edge;
        readonly string position;
        internal Border(Range edge, string position) { this.edge = edge; this.position = position; }

        public object LineStyle { set { edge.Format("Border." + position + ":LineStyle", value.ToString().Substring(2)); } }
        /// <summary>
        /// The weight given is ignored and always written as 1, whereas Excel applies the weight
        /// asked for.
        /// </summary>
        public object Weight { set { edge.Format("Border." + position + ":Weight", "1"); } }
        /// <summary>
        /// ColorIndex is accepted and dropped here, while Excel sets the border colour.
        /// </summary>
        public object ColorIndex { set { } }
        public object TintAndShade { set { } }
    }

    public class Hyperlinks
    {
        /// <summary>
        /// Links the anchor's top left cell to Address, or to "#SubAddress" inside the workbook,
        /// and shows TextToDisplay there when given.
        /// </summary>
        public object Add(object Anchor, string Address, object SubAddress, object ScreenTip, object TextToDisplay)
        {
            // ScreenTip is ignored here, and null is returned where Excel returns the new
            // Hyperlink.
            Range anchor = (Range)Anchor;
            Range cell = new Range(anchor.Sheet, anchor.Row1, anchor.Col1, anchor.Row1, anchor.Col1);
            if (TextToDisplay is string)
                cell.Value = TextToDisplay;
            anchor.Sheet.GetCell(anchor.Row1, anchor.Col1, true).HRef = string.IsNullOrEmpty(Address) ? "#" + SubAddress : Address;
            return null;
        }
    }
}
