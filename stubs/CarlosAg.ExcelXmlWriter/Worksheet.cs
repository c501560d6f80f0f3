// Replacement for the CarlosAg.ExcelXmlWriter library (not served): worksheets, their table of
// rows, cells and columns, and the worksheet options, written as SpreadsheetML.
using System.Collections.Generic;
using System.Xml;

namespace CarlosAg.ExcelXmlWriter
{
    /// <summary>
    /// Only three data types exist here, whereas the library also has Boolean and Error, so cells
    /// of those types cannot be written with this stub.
    /// </summary>
    public enum DataType { String, Number, DateTime }

    public sealed class Worksheet
    {
        public Worksheet(string name) { Name = name; }

        public string Name { get; set; }
        public WorksheetTable Table { get; } = new WorksheetTable();
        public WorksheetOptions Options { get; } = new WorksheetOptions();
        public WorksheetAutoFilter AutoFilter { get; } = new WorksheetAutoFilter();

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("", "Worksheet", Workbook.SS);
            Workbook.WriteAttribute(w, "Name", Name);
            w.WriteStartElement("", "Table", Workbook.SS);
            foreach (WorksheetColumn column in Table.Columns)
            {
                w.WriteStartElement("", "Column", Workbook.SS);
                Workbook.WriteAttribute(w, "StyleID", column.StyleID);
                Workbook.WriteAttribute(w, "Width", column.Width == 0 ? null : (object)column.Width);
                w.WriteEndElement();
            }
            foreach (WorksheetRow row in Table.Rows)
            {
                w.WriteStartElement("", "Row", Workbook.SS);
                foreach (WorksheetCell cell in row.Cells)
                    cell.Write(w);
                w.WriteEndElement();
            }
            w.WriteEndElement();
            Options.Write(w);
            if (AutoFilter.Range != null)
            {
                w.WriteStartElement("AutoFilter", Workbook.X);
                w.WriteAttributeString("x", "Range", Workbook.X, AutoFilter.Range);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public sealed class WorksheetAutoFilter
    {
        public string Range { get; set; }
    }

    public sealed class WorksheetOptions
    {
        public bool Selected { get; set; }
        public bool FreezePanes { get; set; }
        public int SplitHorizontal { get; set; }
        public int TopRowBottomPane { get; set; }
        public int ActivePane { get; set; }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("WorksheetOptions", Workbook.X);
            if (Selected)
                w.WriteElementString("Selected", Workbook.X, "");
            if (FreezePanes)
            {
                w.WriteElementString("FreezePanes", Workbook.X, "");
                w.WriteElementString("FrozenNoSplit", Workbook.X, "");
            }
            if (SplitHorizontal > 0)
            {
                w.WriteElementString("SplitHorizontal", Workbook.X, SplitHorizontal.ToString());
                w.WriteElementString("TopRowBottomPane", Workbook.X, TopRowBottomPane.ToString());
            }
            if (ActivePane > 0)
            {
                w.WriteElementString("ActivePane", Workbook.X, ActivePane.ToString());
                w.WriteStartElement("Panes", Workbook.X);
                w.WriteStartElement("Pane", Workbook.X);
                w.WriteElementString("Number", Workbook.X, ActivePane.ToString());
                w.WriteEndElement();
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public sealed class WorksheetTable
    {
        public WorksheetRowCollection Rows { get; } = new WorksheetRowCollection();
        public WorksheetColumnCollection Columns { get; } = new WorksheetColumnCollection();
    }

    public sealed class WorksheetRowCollection : List<WorksheetRow>
    {
        public WorksheetRow Add()
        {
            WorksheetRow row = new WorksheetRow();
            Add(row);
            return row;
        }
    }

    public sealed class WorksheetColumnCollection : List<WorksheetColumn>
    {
        public WorksheetColumn Add()
        {
            return Add(0);
        }

        public WorksheetColumn Add(int width)
        {
            WorksheetColumn column = new WorksheetColumn(width);
            Add(column);
            return column;
        }
    }

    public sealed class WorksheetColumn
    {
        public WorksheetColumn() { }
        public WorksheetColumn(int width) { Width = width; }

        /// <summary>Width in points; 0 keeps the default width.</summary>
        public int Width { get; set; }
        public string StyleID { get; set; }
    }

    public sealed class WorksheetRow
    {
        public WorksheetCellCollection Cells { get; } = new WorksheetCellCollection();
    }

    public sealed class WorksheetCellCollection : List<WorksheetCell>
    {
        public WorksheetCell Add()
        {
            return Append(new WorksheetCell());
        }

        public WorksheetCell Add(string text)
        {
            return Append(new WorksheetCell(text));
        }

        public WorksheetCell Add(string text, DataType type, string styleID)
        {
            return Append(new WorksheetCell(text, type, styleID));
        }

        WorksheetCell Append(WorksheetCell cell)
        {
            Add(cell);
            return cell;
        }
    }

    public sealed class WorksheetCellData
    {
        public DataType Type { get; set; }
        /// <summary>The cell's text; null writes the cell without data.</summary>
        public string Text { get; set; }
    }

    public sealed class WorksheetCell
    {
        public WorksheetCell() { }
        public WorksheetCell(string text) : this(text, DataType.String, null) { }
        public WorksheetCell(string text, DataType type) : this(text, type, null) { }
        public WorksheetCell(string text, string styleID) : this(text, DataType.String, styleID) { }

        public WorksheetCell(string text, DataType type, string styleID)
        {
            Data.Text = text;
            Data.Type = type;
            StyleID = styleID;
        }

        public WorksheetCellData Data { get; } = new WorksheetCellData();
        public string StyleID { get; set; }
        public string HRef { get; set; }
        /// <summary>1-based column of the cell; 0 places it after the previous cell.</summary>
        public int Index { get; set; }
        public int MergeAcross { get; set; }
        public int MergeDown { get; set; }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("", "Cell", Workbook.SS);
            Workbook.WriteAttribute(w, "Index", Index > 0 ? (object)Index : null);
            Workbook.WriteAttribute(w, "MergeAcross", MergeAcross > 0 ? (object)MergeAcross : null);
            Workbook.WriteAttribute(w, "MergeDown", MergeDown > 0 ? (object)MergeDown : null);
            Workbook.WriteAttribute(w, "StyleID", string.IsNullOrEmpty(StyleID) ? null : StyleID);
            Workbook.WriteAttribute(w, "HRef", HRef);
            if (Data.Text != null)
            {
                w.WriteStartElement("", "Data", Workbook.SS);
                Workbook.WriteAttribute(w, "Type", Data.Type);
                w.WriteString(Data.Text);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }
}
