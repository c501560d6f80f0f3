// Stand-in for Visio's object model: the ShapeSheet cell. A cell holds a formula; its result is
// worked out when read: numbers with units (mm, cm, in), TRUE/FALSE, "text", GUARD(...), '&'
// joins and references to cells of other shapes ('Name'!Prop.Row_1.Label). Glue is kept as a
// reference to the target cell, so SaveAs can write it as a connection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Visio
{
    public class Cell
    {
        private static readonly string[] ObjectCells =
        {
            "PinX", "PinY", "BeginX", "EndX", "AlignCenter", "LineColor", "PlaceStyle", "RouteStyle",
            "EnableGrid", "AvenueSizeX", "AvenueSizeY", "PageWidth", "PageHeight", "PrintPageOrientation"
        };

        /// <summary>
        /// Only mm, cm and in are understood as units, while Visio also accepts others such as
        /// points, feet and metres.
        /// </summary>
        private static readonly Regex Length = new Regex(
            @"^([-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)\s*(mm|cm|in)?$", RegexOptions.IgnoreCase);

        private string m_Formula = string.Empty;

        internal Cell(Shape shape, string name)
        {
            Shape = shape;
            Name = name;
        }

        internal Shape Shape { get; private set; }
        internal string Name { get; private set; }
        internal Cell GluedTo { get; set; }

        public string Formula
        {
            get { return m_Formula; }
            set { SetFormula(value); }
        }

        /// <summary>
        /// FormulaU shares the one formula with Formula, while in Visio Formula uses local syntax
        /// and FormulaU universal syntax, so the two can differ.
        /// </summary>
        public string FormulaU
        {
            get { return m_Formula; }
            set { SetFormula(value); }
        }

        /// <summary>
        /// The result in internal units (inches for lengths).
        /// </summary>
        public double ResultIU
        {
            get { return ToNumber(Evaluate(m_Formula, Shape, 0)); }
            set { SetFormula(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public double get_Result(VisUnitCodes UnitsNameOrCode)
        {
            return ResultIU * PerInch(UnitsNameOrCode);
        }

        /// <summary>
        /// Only millimetres get a unit here. Every other unit code writes a bare number, which is
        /// read back as inches, and get_Result likewise scales only millimetres, while Visio
        /// converts for each unit code.
        /// </summary>
        public void set_Result(VisUnitCodes UnitsNameOrCode, double newValue)
        {
            string unit = UnitsNameOrCode == VisUnitCodes.visMillimeters ? " mm" : string.Empty;
            SetFormula(newValue.ToString("R", CultureInfo.InvariantCulture) + unit);
        }

        public void GlueTo(Cell CellObject)
        {
            SetFormula(Reference(CellObject));
            GluedTo = CellObject;
        }

        internal string ResultText
        {
            get { return ToText(Evaluate(m_Formula, Shape, 0)); }
        }

        /// <summary>
        /// A glue stays while the new formula still refers to its target (e.g. GUARD around it).
        /// Moving a group's pin moves the shapes inside it along.
        /// </summary>
        private void SetFormula(string formula)
        {
            bool movesGroup = (Name == "PinX" || Name == "PinY") && Shape.Shapes.Count > 0;
            double before = movesGroup ? ResultIU : 0;
            m_Formula = formula ?? string.Empty;
            if (GluedTo != null && m_Formula.IndexOf(Reference(GluedTo), StringComparison.Ordinal) < 0)
                GluedTo = null;
            if (movesGroup)
            {
                double delta = ResultIU - before;
                foreach (Shape sub in Shape.Shapes.Items)
                {
                    Cell pin = sub.CellNamed(Name);
                    pin.ResultIU = pin.ResultIU + delta;
                }
            }
        }

        internal static string Reference(Cell cell)
        {
            return "'" + cell.Shape.SheetName.Replace("'", "''") + "'!" + cell.Name;
        }

        internal static string NameOf(Shape shape, short section, short row, short cell)
        {
            switch ((VisSectionIndices)section)
            {
                case VisSectionIndices.visSectionProp:
                    string rowName = row < shape.PropRows.Count ? shape.PropRows[row] : "Prop.Row_" + (row + 1);
                    return cell == (short)VisCellIndices.visCustPropsLabel ? rowName + ".Label" : rowName;
                case VisSectionIndices.visSectionControls:
                    return "Controls.Row_" + (row + 1) + (cell == (short)VisCellIndices.visCtlY ? ".Y" : ".X");
                case VisSectionIndices.visSectionObject:
                    if (cell >= 0 && cell < ObjectCells.Length)
                        return ObjectCells[cell];
                    break;
            }
            // Cells not listed above get a made-up name of this form, not the cell name Visio
            // uses.
            return string.Format("Section{0}.Row{1}.Cell{2}", section, row, cell);
        }

        internal static string Quote(string text)
        {
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        internal static string ToText(object value)
        {
            return value is double ? ((double)value).ToString(CultureInfo.InvariantCulture) : (string)value;
        }

        private static double ToNumber(object value)
        {
            if (value is double)
                return (double)value;
            double inches;
            return TryLength(((string)value).Trim(), out inches) ? inches : 0;
        }

        private static double PerInch(VisUnitCodes units)
        {
            return units == VisUnitCodes.visMillimeters ? 25.4 : 1;
        }

        private static bool TryLength(string text, out double inches)
        {
            inches = 0;
            Match m = Length.Match(text);
            if (!m.Success)
                return false;
            inches = double.Parse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            switch (m.Groups[2].Value.ToLowerInvariant())
            {
                case "mm": inches /= 25.4; break;
                case "cm": inches /= 2.54; break;
            }
            return true;
        }

        /// <summary>
        /// Gives a double or a string. What is not understood stays as its own text.
        /// </summary>
        internal static object Evaluate(string formula, Shape context, int depth)
        {
            string f = formula.Trim();
            if (f.StartsWith("="))
                f = f.Substring(1).Trim();
            // GUARD is only stripped off here, and no other function or arithmetic operator such
            // as + or * is worked out, while Visio evaluates them.
            while (f.StartsWith("GUARD(", StringComparison.OrdinalIgnoreCase) && f.EndsWith(")"))
                f = f.Substring(6, f.Length - 7).Trim();

            List<string> terms = SplitJoins(f);
            if (terms.Count == 1)
                return EvaluateTerm(f, context, depth);
            StringBuilder joined = new StringBuilder();
            foreach (string term in terms)
                joined.Append(ToText(EvaluateTerm(term.Trim(), context, depth)));
            return joined.ToString();
        }

        private static object EvaluateTerm(string term, Shape context, int depth)
        {
            if (term.Length == 0)
                return 0.0;
            if (term.Length >= 2 && term[0] == '"' && term[term.Length - 1] == '"')
                return term.Substring(1, term.Length - 2).Replace("\"\"", "\"");
            if (string.Equals(term, "TRUE", StringComparison.OrdinalIgnoreCase))
                return 1.0;
            if (string.Equals(term, "FALSE", StringComparison.OrdinalIgnoreCase))
                return 0.0;
            double inches;
            if (TryLength(term, out inches))
                return inches;

            string sheet = null;
            string cellName = term;
            if (term[0] == '\'')
            {
                int close = 1;
                while (close < term.Length && (term[close] != '\'' || (close + 1 < term.Length && term[close + 1] == '\'')))
                    close += term[close] == '\'' ? 2 : 1;
                if (close + 1 < term.Length && term[close + 1] == '!')
                {
                    sheet = term.Substring(1, close - 1).Replace("''", "'");
                    cellName = term.Substring(close + 2);
                }
            }
            else if (term.IndexOf('!') > 0)
            {
                sheet = term.Substring(0, term.IndexOf('!'));
                cellName = term.Substring(sheet.Length + 1);
            }
            Shape target = sheet == null ? context : context.FindSheet(sheet);
            Cell cell = target == null ? null : target.FindCell(cellName);
            if (cell == null || depth > 32)
                return term;
            return Evaluate(cell.m_Formula, target, depth + 1);
        }

        // Splits at '&' outside "text" and 'sheet names'.
        private static List<string> SplitJoins(string f)
        {
            List<string> terms = new List<string>();
            bool inText = false, inName = false;
            int start = 0;
            for (int i = 0; i < f.Length; i++)
            {
                char c = f[i];
                if (c == '"' && !inName)
                    inText = !inText;
                else if (c == '\'' && !inText)
                    inName = !inName;
                else if (c == '&' && !inText && !inName)
                {
                    terms.Add(f.Substring(start, i - start));
                    start = i + 1;
                }
            }
            terms.Add(f.Substring(start));
            return terms;
        }
    }

    /// <summary>
    /// Lets callers write shape.CellsSRC[section, row, cell] as well as get_CellsSRC(...).
    /// </summary>
    public class CellsSRCIndexer
    {
        private readonly Shape m_Shape;

        internal CellsSRCIndexer(Shape shape)
        {
            m_Shape = shape;
        }

        public Cell this[short Section, short Row, short Column]
        {
            get { return m_Shape.get_CellsSRC(Section, Row, Column); }
        }
    }
}
