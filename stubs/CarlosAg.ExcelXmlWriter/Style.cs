// Replacement for the CarlosAg.ExcelXmlWriter library (not served): cell styles, written as
// SpreadsheetML Style elements. The enums hold the values 014_ReportWriters uses; the first of
// each is "not set" where a style may leave it out.
using System.Collections.Generic;
using System.Xml;

namespace CarlosAg.ExcelXmlWriter
{
    public enum StylePosition { Top, Bottom, Left, Right }
    public enum LineStyleOption { Continuous, Double }
    /// <summary>
    /// Only Automatic and Center exist here, whereas the library's horizontal alignment also has
    /// Left, Right and further values that this stub cannot express.
    /// </summary>
    public enum StyleHorizontalAlignment { Automatic, Center }
    /// <summary>
    /// Top is missing here, though the library's vertical alignment offers it.
    /// </summary>
    public enum StyleVerticalAlignment { Automatic, Bottom, Center }
    public enum StyleInteriorPattern { NotSet, Solid }
    public enum UnderlineStyle { None, Single }

    public sealed class WorksheetStyle
    {
        public WorksheetStyle(string id) { ID = id; }

        public string ID { get; set; }
        public string Name { get; set; }
        public string NumberFormat { get; set; }
        public WorksheetStyleFont Font { get; } = new WorksheetStyleFont();
        public WorksheetStyleAlignment Alignment { get; } = new WorksheetStyleAlignment();
        public WorksheetStyleInterior Interior { get; } = new WorksheetStyleInterior();
        public WorksheetStyleBorderCollection Borders { get; } = new WorksheetStyleBorderCollection();

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("", "Style", Workbook.SS);
            Workbook.WriteAttribute(w, "ID", ID);
            Workbook.WriteAttribute(w, "Name", Name);
            Alignment.Write(w);
            if (Borders.Count > 0)
            {
                w.WriteStartElement("", "Borders", Workbook.SS);
                foreach (WorksheetStyleBorder border in Borders)
                {
                    w.WriteStartElement("", "Border", Workbook.SS);
                    Workbook.WriteAttribute(w, "Position", border.Position);
                    Workbook.WriteAttribute(w, "LineStyle", border.LineStyle);
                    Workbook.WriteAttribute(w, "Weight", border.Weight);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            Font.Write(w);
            Interior.Write(w);
            if (NumberFormat != null)
            {
                w.WriteStartElement("", "NumberFormat", Workbook.SS);
                Workbook.WriteAttribute(w, "Format", NumberFormat);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public sealed class WorksheetStyleFont
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        /// <summary>Size in points; 0 keeps the default size.</summary>
        public int Size { get; set; }
        public string Color { get; set; }
        public string FontName { get; set; }
        public UnderlineStyle Underline { get; set; }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("", "Font", Workbook.SS);
            Workbook.WriteAttribute(w, "FontName", FontName);
            Workbook.WriteAttribute(w, "Size", Size > 0 ? (object)Size : null);
            Workbook.WriteAttribute(w, "Color", Color);
            Workbook.WriteAttribute(w, "Bold", Bold ? "1" : null);
            Workbook.WriteAttribute(w, "Italic", Italic ? "1" : null);
            Workbook.WriteAttribute(w, "Underline", Underline == UnderlineStyle.None ? null : (object)Underline);
            w.WriteEndElement();
        }
    }

    public sealed class WorksheetStyleAlignment
    {
        public StyleHorizontalAlignment Horizontal { get; set; }
        public StyleVerticalAlignment Vertical { get; set; }
        public bool WrapText { get; set; }
        public int Indent { get; set; }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("", "Alignment", Workbook.SS);
            Workbook.WriteAttribute(w, "Horizontal", Horizontal);
            Workbook.WriteAttribute(w, "Vertical", Vertical);
            Workbook.WriteAttribute(w, "Indent", Indent > 0 ? (object)Indent : null);
            Workbook.WriteAttribute(w, "WrapText", WrapText ? "1" : null);
            w.WriteEndElement();
        }
    }

    public sealed class WorksheetStyleInterior
    {
        public string Color { get; set; }
        public StyleInteriorPattern Pattern { get; set; }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("", "Interior", Workbook.SS);
            Workbook.WriteAttribute(w, "Color", Color);
            Workbook.WriteAttribute(w, "Pattern", Pattern == StyleInteriorPattern.NotSet ? null : (object)Pattern);
            w.WriteEndElement();
        }
    }

    public sealed class WorksheetStyleBorder
    {
        public StylePosition Position { get; set; }
        public LineStyleOption LineStyle { get; set; }
        public int Weight { get; set; }
    }

    public sealed class WorksheetStyleBorderCollection : List<WorksheetStyleBorder>
    {
        public WorksheetStyleBorder Add(StylePosition position, LineStyleOption lineStyle, int weight)
        {
            WorksheetStyleBorder border = new WorksheetStyleBorder { Position = position, LineStyle = lineStyle, Weight = weight };
            Add(border);
            return border;
        }
    }
}
