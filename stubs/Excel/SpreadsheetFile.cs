// Stand-in for Microsoft.Office.Interop.Excel (Excel is not served): how the stand-in reads and
// writes files. It reads SpreadsheetML (Excel 2003 XML), HTML tables and delimited text, and
// writes SpreadsheetML. Workbook connections, pivot tables and charts, which SpreadsheetML has no
// place for, go in elements of the namespace "urn:program:stubs:excel" (prefix p):
//   <p:Connection Name= Description= Connection= CommandText= SourceDataFile= Refreshed=/> in the Workbook,
//   <p:PivotTable Name= Location="R5C1" Connection= | Source="Data!R1C1:R9C4" RowGrand= ColumnGrand= GroupPeriods= Refreshed=>
//     <p:PivotField Name= Orientation="xlRowField" Function= Position= ShowDetail= CurrentPage=><p:PivotItem>name</p:PivotItem>
//     </p:PivotField></p:PivotTable> (items are written, not read) and
//   <p:Chart Type= Left= Top= Width= Height= Source= Title=><p:Axis Type= .../></p:Chart> in a Worksheet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
    internal static class SpreadsheetFile
    {
        static readonly XNamespace SS = "urn:schemas-microsoft-com:office:spreadsheet";
        static readonly XNamespace X = "urn:schemas-microsoft-com:office:excel";
        static readonly XNamespace O = "urn:schemas-microsoft-com:office:office";
        static readonly XNamespace P = "urn:program:stubs:excel";
        /// <summary>
        /// Saved formulas go through this pattern into absolute RnCm form whether or not the
        /// reference had a $, so a relative reference is saved as a fixed one; Excel writes
        /// relative references in SpreadsheetML as R[n]C[m] offsets from the cell.
        /// </summary>
        static readonly Regex a1Reference = new Regex(@"(?<![\w.$])\$?([A-Z]{1,3})\$?(\d+)(?![\w(])");
        static readonly Regex r1c1Reference = new Regex(@"(?<![\w.])R(\d+)C(\d+)(?![\w(])");
        const RegexOptions html = RegexOptions.Singleline | RegexOptions.IgnoreCase;

        internal static void Load(Workbook book, string path, string delimiter, bool local)
        {
            string text = File.ReadAllText(path);
            string head = text.TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
            if (text.IndexOf('\0') >= 0)
                throw Application.Error("The file format is not valid: " + path);
            string name = Path.GetFileNameWithoutExtension(path);
            if (head.StartsWith("<") && text.Contains(SS.NamespaceName))
                ReadXml(book, XDocument.Parse(text).Root);
            else if (head.StartsWith("<"))
                ReadHtml(NewSheet(book, name), text, path);
            else
            {
                char separator = !string.IsNullOrEmpty(delimiter) ? delimiter[0]
                    : Path.GetExtension(path).ToLowerInvariant() == ".csv" ? ',' : '\t';
                ReadText(NewSheet(book, name), text, separator, local ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo("en-US"));
            }
            book.ActiveSheet = book.Worksheets.List.FirstOrDefault();
        }

        /// <summary>A sheet named as Excel names one for a file: cut to 31 characters.</summary>
        static Worksheet NewSheet(Workbook book, string name)
        {
            Worksheet sheet = new Worksheet(book, name.Length > 31 ? name.Substring(0, 31) : name);
            book.Worksheets.List.Add(sheet);
            return sheet;
        }

        static void ReadText(Worksheet sheet, string text, char separator, CultureInfo culture)
        {
            string[] lines = text.TrimStart('\uFEFF').Split('\n');
            for (int r = 0; r < lines.Length; r++)
            {
                List<string> fields = new List<string>();
                StringBuilder field = new StringBuilder();
                bool quoted = false;
                string line = lines[r].TrimEnd('\r');
                for (int i = 0; i < line.Length; i++)
                {
                    if (line[i] == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                        field.Append(line[++i]);
                    else if (line[i] == '"')
                        quoted = !quoted;
                    else if (line[i] == separator && !quoted)
                    {
                        fields.Add(field.ToString());
                        field.Clear();
                    }
                    else
                        field.Append(line[i]);
                }
                fields.Add(field.ToString());
                for (int c = 0; c < fields.Count; c++)
                    if (fields[c].Length > 0)
                        new Range(sheet, r + 1, c + 1, r + 1, c + 1).Enter(fields[c], culture);
            }
        }

        static void ReadHtml(Worksheet sheet, string text, string path)
        {
            MatchCollection rows = Regex.Matches(text, @"<tr\b[^>]*>(.*?)</tr>", html);
            if (rows.Count == 0)
                throw Application.Error("The file format is not valid: " + path);
            for (int r = 0; r < rows.Count; r++)
            {
                MatchCollection cells = Regex.Matches(rows[r].Groups[1].Value, @"<t[dh]\b[^>]*>(.*?)</t[dh]>", html);
                for (int c = 0; c < cells.Count; c++)
                {
                    string value = WebUtility.HtmlDecode(Regex.Replace(cells[c].Groups[1].Value, "<[^>]*>", "")).Trim();
                    if (value.Length > 0)
                        new Range(sheet, r + 1, c + 1, r + 1, c + 1).Enter(value, CultureInfo.CurrentCulture);
                }
            }
        }

        static void ReadXml(Workbook book, XElement root)
        {
            foreach (XElement property in root.Elements(O + "DocumentProperties").Elements())
                book.Properties[property.Name.LocalName] = property.Value;
            Dictionary<string, Dictionary<string, string>> styles = new Dictionary<string, Dictionary<string, string>>();
            foreach (XElement style in root.Elements(SS + "Styles").Elements(SS + "Style"))
            {
                Dictionary<string, string> format = new Dictionary<string, string>();
                foreach (XElement part in style.Elements())
                    foreach (XElement element in part.Name.LocalName == "Borders" ? part.Elements() : new[] { part })
                    {
                        string prefix = element == part ? part.Name.LocalName : "Border." + (string)element.Attribute(SS + "Position");
                        foreach (XAttribute attribute in element.Attributes().Where(a => a.Name.Namespace == SS && a.Name.LocalName != "Position"))
                            format[prefix + ":" + attribute.Name.LocalName] = attribute.Value;
                    }
                styles[(string)style.Attribute(SS + "ID")] = format;
            }
            styles.TryGetValue("Default", out book.DefaultStyle);
            ReadNames(root, book.Names);
            foreach (XElement element in root.Elements(P + "Connection"))
                book.Connections.Add((string)element.Attribute("Name"), (string)element.Attribute("Description"),
                    (string)element.Attribute("Connection"), (string)element.Attribute("CommandText"), null)
                    .OLEDBConnection.SourceDataFile = (string)element.Attribute("SourceDataFile");
            foreach (XElement element in root.Elements(SS + "Worksheet"))
                ReadSheet(NewSheet(book, (string)element.Attribute(SS + "Name")), element, styles);
        }

        static void ReadNames(XElement parent, Dictionary<string, string> names)
        {
            foreach (XElement name in parent.Elements(SS + "Names").Elements(SS + "NamedRange"))
                names[(string)name.Attribute(SS + "Name")] = (string)name.Attribute(SS + "RefersTo");
        }

        static void ReadSheet(Worksheet sheet, XElement element, Dictionary<string, Dictionary<string, string>> styles)
        {
            Dictionary<string, string> format;
            ReadNames(element, sheet.Names);
            int column = 0, row = 0;
            foreach (XElement part in element.Elements(SS + "Table").Elements(SS + "Column"))
            {
                column = (int?)part.Attribute(SS + "Index") ?? column + 1;
                for (int last = column + ((int?)part.Attribute(SS + "Span") ?? 0); column <= last; column++)
                {
                    ColumnInfo info = sheet.GetColumn(column);
                    // A width in points becomes a width in characters through a fixed 7-pixel
                    // digit and 5 pixels of padding, at 0.75 points a pixel: 54 points gives (72 -
                    // 5) / 7, about 9.57. Excel instead takes the digit width from the workbook's
                    // default font.
                    info.Width = part.Attribute(SS + "Width") == null ? info.Width : ((double)part.Attribute(SS + "Width") / 0.75 - 5) / 7;
                    info.Hidden = (string)part.Attribute(SS + "Hidden") == "1";
                    if (styles.TryGetValue((string)part.Attribute(SS + "StyleID") ?? "", out format))
                        info.Format = format;
                }
                column--;
            }
            foreach (XElement rowElement in element.Elements(SS + "Table").Elements(SS + "Row"))
            {
                row = (int?)rowElement.Attribute(SS + "Index") ?? row + 1;
                column = 0;
                foreach (XElement part in rowElement.Elements(SS + "Cell"))
                {
                    column = (int?)part.Attribute(SS + "Index") ?? column + 1;
                    Cell cell = sheet.GetCell(row, column, true);
                    cell.MergeAcross = (int?)part.Attribute(SS + "MergeAcross") ?? 0;
                    cell.MergeDown = (int?)part.Attribute(SS + "MergeDown") ?? 0;
                    cell.HRef = (string)part.Attribute(SS + "HRef");
                    string formula = (string)part.Attribute(SS + "Formula");
                    // Only absolute RnCm references turn back into A1 form here. Excel also reads
                    // relative R[n]C[m] and mixed forms, which this stub leaves in the formula as
                    // written.
                    cell.Formula = formula == null ? null : r1c1Reference.Replace(formula, m => Worksheet.ColumnLetters(int.Parse(m.Groups[2].Value)) + m.Groups[1].Value);
                    if (styles.TryGetValue((string)part.Attribute(SS + "StyleID") ?? "", out format))
                        cell.Format = format;
                    XElement data = part.Element(SS + "Data");
                    if (data != null)
                        cell.Value = ReadValue((string)data.Attribute(SS + "Type"), data.Value);
                    column += cell.MergeAcross;
                }
            }
            string visible = (string)element.Elements(X + "WorksheetOptions").Elements(X + "Visible").FirstOrDefault();
            // Any value other than Visible hides the sheet, so SheetVeryHidden loads as
            // xlSheetHidden, where Excel keeps the sheet very hidden. On save, only xlSheetHidden
            // writes a Visible element.
            sheet.Visible = visible == null || visible == "Visible" ? XlSheetVisibility.xlSheetVisible : XlSheetVisibility.xlSheetHidden;
            foreach (XElement part in element.Elements(P + "PivotTable"))
                ReadPivotTable(sheet, part);
        }

        static object ReadValue(string type, string text)
        {
            double number;
            DateTime date;
            if (type == "Number" && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            if (type == "DateTime" && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            if (type == "Boolean")
                return text == "1";
            return text;
        }

        static void ReadPivotTable(Worksheet sheet, XElement element)
        {
            Workbook book = sheet.Book;
            Range location = Range.Parse(book, "'" + sheet.Name.Replace("'", "''") + "'!" + (string)element.Attribute("Location"));
            PivotCache cache = book.PivotCaches().Add(new PivotCache(book) { SourceData = (string)element.Attribute("Source") });
            if (element.Attribute("Connection") != null)
                cache.Connection = book.Connections[(string)element.Attribute("Connection")];
            PivotTable table = new PivotTable(cache, sheet, location.Row1, location.Col1)
            {
                Name = (string)element.Attribute("Name"),
                RowGrand = (bool?)element.Attribute("RowGrand") ?? true,
                ColumnGrand = (bool?)element.Attribute("ColumnGrand") ?? true,
            };
            foreach (XElement field in element.Elements(P + "PivotField"))
                table.Fields.Add(new PivotField
                {
                    Name = (string)field.Attribute("Name"),
                    Orientation = (XlPivotFieldOrientation)Enum.Parse(typeof(XlPivotFieldOrientation), (string)field.Attribute("Orientation") ?? "xlHidden"),
                    Function = (XlConsolidationFunction)Enum.Parse(typeof(XlConsolidationFunction), (string)field.Attribute("Function") ?? "xlSum"),
                });
            if (cache.SourceData != null)
                table.LoadFields();
            sheet.PivotTableList.Add(table);
        }

        internal static void Save(Workbook book, string path)
        {
            Dictionary<string, string> styleIds = new Dictionary<string, string>();
            List<XElement> styles = new List<XElement>();
            Func<Dictionary<string, string>, XAttribute> styleOf = format =>
            {
                if (format == null || format.Count == 0)
                    return null;
                string key = string.Join("\n", format.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value));
                string id;
                if (!styleIds.TryGetValue(key, out id))
                {
                    styleIds[key] = id = "s" + (styleIds.Count + 1);
                    styles.Add(StyleElement(id, format));
                }
                return new XAttribute(SS + "StyleID", id);
            };
            List<XElement> sheets = book.Worksheets.List.Select(sheet => SheetElement(sheet, styleOf)).ToList();
            if (book.DefaultStyle != null)
                styles.Insert(0, StyleElement("Default", book.DefaultStyle));
            XElement root = new XElement(SS + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", SS),
                new XAttribute(XNamespace.Xmlns + "o", O), new XAttribute(XNamespace.Xmlns + "x", X),
                new XAttribute(XNamespace.Xmlns + "p", P), new XAttribute("xmlns", SS),
                new XElement(O + "DocumentProperties", book.Properties.Select(p => new XElement(O + p.Key, p.Value))),
                new XElement(SS + "Styles", styles),
                NamesElement(book.Names),
                book.Connections.List.Select(c => new XElement(P + "Connection", Attribute("Name", c.Name),
                    Attribute("Description", c.Description), Attribute("Connection", c.OLEDBConnection.Connection),
                    Attribute("CommandText", c.OLEDBConnection.CommandText), Attribute("SourceDataFile", c.OLEDBConnection.SourceDataFile),
                    Attribute("Refreshed", c.Refreshed))),
                sheets);
            new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""), root).Save(path);
        }

        static XAttribute Attribute(string name, object value)
        {
            return value == null ? null : new XAttribute(name, value is Enum ? value.ToString() : value);
        }

        static XAttribute Attribute(XName name, object value)
        {
            return value == null ? null : new XAttribute(name, value);
        }

        static XElement NamesElement(Dictionary<string, string> names)
        {
            return names.Count == 0 ? null : new XElement(SS + "Names", names.Select(n =>
                new XElement(SS + "NamedRange", new XAttribute(SS + "Name", n.Key), new XAttribute(SS + "RefersTo", n.Value))));
        }

        static XElement StyleElement(string id, Dictionary<string, string> format)
        {
            XElement style = new XElement(SS + "Style", new XAttribute(SS + "ID", id));
            foreach (IGrouping<string, KeyValuePair<string, string>> group in format.GroupBy(p => p.Key.Substring(0, p.Key.IndexOf(':'))).OrderBy(g => g.Key))
            {
                XElement part = new XElement(SS + group.Key);
                if (group.Key.StartsWith("Border."))
                {
                    part = new XElement(SS + "Border", new XAttribute(SS + "Position", group.Key.Substring(7)));
                    XElement borders = style.Element(SS + "Borders");
                    if (borders == null)
                        style.Add(borders = new XElement(SS + "Borders"));
                    borders.Add(part);
                }
                else
                    style.Add(part);
                foreach (KeyValuePair<string, string> pair in group)
                    part.Add(new XAttribute(SS + pair.Key.Substring(pair.Key.IndexOf(':') + 1), pair.Value));
            }
            return style;
        }

        static XElement SheetElement(Worksheet sheet, Func<Dictionary<string, string>, XAttribute> styleOf)
        {
            XElement table = new XElement(SS + "Table", sheet.ColumnInfos.Select(c => new XElement(SS + "Column",
                new XAttribute(SS + "Index", c.Key), new XAttribute(SS + "Width", Math.Round((c.Value.Width * 7 + 5) * 0.75, 2)),
                c.Value.Hidden ? new XAttribute(SS + "Hidden", "1") : null, styleOf(c.Value.Format))));
            HashSet<long> covered = new HashSet<long>();
            foreach (IGrouping<int, KeyValuePair<long, Cell>> row in sheet.Cells.GroupBy(p => Worksheet.Row(p.Key)))
            {
                XElement rowElement = new XElement(SS + "Row", new XAttribute(SS + "Index", row.Key));
                foreach (KeyValuePair<long, Cell> pair in row.Where(p => !covered.Contains(p.Key)))
                {
                    Cell cell = pair.Value;
                    int column = Worksheet.Column(pair.Key);
                    for (int r = 0; r <= cell.MergeDown; r++)
                        for (int c = 0; c <= cell.MergeAcross; c++)
                            covered.Add(Worksheet.Key(row.Key + r, column + c));
                    rowElement.Add(new XElement(SS + "Cell", new XAttribute(SS + "Index", column),
                        cell.MergeAcross > 0 ? new XAttribute(SS + "MergeAcross", cell.MergeAcross) : null,
                        cell.MergeDown > 0 ? new XAttribute(SS + "MergeDown", cell.MergeDown) : null,
                        styleOf(cell.Format), Attribute(SS + "HRef", cell.HRef),
                        Attribute(SS + "Formula", cell.Formula == null ? null
                            : a1Reference.Replace(cell.Formula, m => "R" + m.Groups[2].Value + "C" + Worksheet.ColumnNumber(m.Groups[1].Value))),
                        DataElement(cell.Value)));
                }
                table.Add(rowElement);
            }
            return new XElement(SS + "Worksheet", new XAttribute(SS + "Name", sheet.Name), NamesElement(sheet.Names), table,
                new XElement(X + "WorksheetOptions", sheet.Visible == XlSheetVisibility.xlSheetHidden ? new XElement(X + "Visible", "SheetHidden") : null),
                sheet.PivotTableList.Select(PivotTableElement),
                sheet.Shapes.List.Select(s => new XElement(P + "Chart", Attribute("Type", s.Chart.ChartType), Attribute("Left", s.Left),
                    Attribute("Top", s.Top), Attribute("Width", s.Width), Attribute("Height", s.Height),
                    Attribute("Source", s.Chart.Source == null ? null : s.Chart.Source.Reference), Attribute("Title", s.Chart.ChartTitle.Text),
                    s.Chart.AxisList.Select(a => new XElement(P + "Axis", Attribute("Type", a.Key), Attribute("ReversePlotOrder", a.Value.ReversePlotOrder),
                        Attribute("MaximumScale", a.Value.MaximumScale), Attribute("NumberFormat", a.Value.TickLabels.NumberFormat))))));
        }

        static XElement DataElement(object value)
        {
            if (value == null)
                return null;
            string type = value is double ? "Number" : value is DateTime ? "DateTime" : value is bool ? "Boolean" : "String";
            string text = value is double ? XmlConvert.ToString((double)value)
                : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)
                : value is bool ? ((bool)value ? "1" : "0") : value.ToString();
            return new XElement(SS + "Data", new XAttribute(SS + "Type", type), text);
        }

        static XElement PivotTableElement(PivotTable table)
        {
            return new XElement(P + "PivotTable", Attribute("Name", table.Name), Attribute("Location", "R" + table.Row + "C" + table.Column),
                Attribute("Connection", table.Cache.Connection == null ? null : table.Cache.Connection.Name),
                Attribute("Source", table.Cache.SourceData), Attribute("RowGrand", table.RowGrand), Attribute("ColumnGrand", table.ColumnGrand),
                Attribute("GroupPeriods", table.GroupPeriods == null ? null : string.Join(",", table.GroupPeriods.Select(p => p ? 1 : 0))),
                Attribute("Refreshed", table.Cache.Refreshed),
                table.Fields.Select(f => new XElement(P + "PivotField", Attribute("Name", f.Name), Attribute("Orientation", f.Orientation),
                    f.Orientation == XlPivotFieldOrientation.xlDataField ? Attribute("Function", f.Function) : null,
                    Attribute("Position", f.Position), Attribute("ShowDetail", f.ShowDetail), Attribute("CurrentPage", f.CurrentPage),
                    f.Items.Select(i => new XElement(P + "PivotItem", i.Name)))));
        }
    }
}
