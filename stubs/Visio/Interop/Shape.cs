// Stand-in for Visio's object model: shapes (with their cells, custom properties, text and
// sub-shapes), the Shapes collection, selections and text ranges (Characters). Shapes keep page
// positions in their PinX/PinY cells; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Visio
{
    public class Shape
    {
        private readonly Dictionary<string, Cell> m_Cells = new Dictionary<string, Cell>();
        private string m_NameU;
        private string m_Text = string.Empty;

        internal Shape(Page page, int id)
        {
            Page = page;
            ID = id;
            Shapes = new Shapes(this);
            PropRows = new List<string>();
        }

        internal int ID { get; private set; }
        internal Master Master { get; set; }
        public Shapes Shapes { get; private set; }

        internal Page Page { get; set; }
        internal Shapes Parent { get; set; }
        internal List<string> PropRows { get; private set; }
        internal string ImportedFile { get; set; }
        internal IEnumerable<Cell> Cells { get { return m_Cells.Values; } }

        internal string SheetName
        {
            get { return "Sheet." + ID; }
        }

        public string NameU
        {
            get { return m_NameU ?? SheetName; }
            set { m_NameU = value; }
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Characters Characters
        {
            get { return new Characters(this); }
        }

        public CellsSRCIndexer CellsSRC
        {
            get { return new CellsSRCIndexer(this); }
        }

        public Cell get_CellsSRC(short Section, short Row, short Column)
        {
            return CellNamed(Cell.NameOf(this, Section, Row, Column));
        }

        public short get_CellExistsU(string localeIndependentCellName, short fExistsLocally)
        {
            // fExistsLocally is ignored in this stub; in Visio a non-zero value counts only cells
            // the shape holds locally, not ones inherited from its master or style.
            return (short)(FindCell(localeIndependentCellName) != null ? -1 : 0);
        }

        /// <summary>
        /// Adds rows to a section; custom-property rows are named Row_1, Row_2, ... Gives the index
        /// of the first new row.
        /// </summary>
        public short AddRows(short Section, short Row, short RowTag, short RowCount)
        {
            // Rows for any section but custom properties are not kept in this stub, which gives
            // Row back unchanged, while Visio adds them too; RowTag is ignored as well.
            if (Section != (short)VisSectionIndices.visSectionProp)
                return Row;
            int first = Math.Min(Math.Max((int)Row, 0), PropRows.Count);
            int number = PropRows.Count;
            for (int i = 0; i < RowCount; i++)
            {
                do number++; while (PropRows.Contains("Prop.Row_" + number));
                PropRows.Insert(first + i, "Prop.Row_" + number);
            }
            return (short)first;
        }

        /// <summary>
        /// SRCStream holds section, row and cell for each formula in turn.
        /// </summary>
        public short SetFormulas(ref Array SRCStream, ref Array formulaArray, short Flags)
        {
            // Flags is ignored: each formula is stored as given, whereas Visio reads formulas in
            // local syntax unless visSetUniversalSyntax is set.
            for (int i = 0; i < formulaArray.Length; i++)
            {
                get_CellsSRC(Convert.ToInt16(SRCStream.GetValue(3 * i)), Convert.ToInt16(SRCStream.GetValue(3 * i + 1)),
                    Convert.ToInt16(SRCStream.GetValue(3 * i + 2))).FormulaU = Convert.ToString(formulaArray.GetValue(i));
            }
            return (short)formulaArray.Length;
        }

        public void Delete()
        {
            if (Parent != null)
                Parent.Items.Remove(this);
            Parent = null;
        }

        public Shape Group()
        {
            Selection selection = new Selection(Page);
            selection.Select(this, (short)VisSelectArgs.visSelect);
            return selection.Group();
        }

        /// <summary>
        /// The shapes inside take the group's place and the group goes, with any glue to it.
        /// </summary>
        public void Ungroup()
        {
            int at = Parent.Items.IndexOf(this);
            foreach (Shape sub in Shapes.Items)
                sub.Parent = Parent;
            Parent.Items.InsertRange(at, Shapes.Items);
            Shapes.Items.Clear();
            Delete();
        }

        public void SendToBack()
        {
            Parent.Items.Remove(this);
            Parent.Items.Insert(0, this);
        }

        public void Copy()
        {
            // The copy goes to the Application's Clipboard list, not to the system clipboard as in
            // Visio.
            Page.Document.Application.Clipboard = new List<Shape> { CloneTo(null, null) };
        }

        internal bool IsOnPage
        {
            get { return Parent != null && (Parent.Owner == null || Parent.Owner.IsOnPage); }
        }

        internal Cell CellNamed(string name)
        {
            Cell cell = FindCell(name);
            if (cell == null)
            {
                cell = new Cell(this, name);
                m_Cells.Add(name, cell);
            }
            return cell;
        }

        // "Prop.Row_1.Value" is the same cell as "Prop.Row_1".
        internal Cell FindCell(string name)
        {
            Cell cell;
            if (name.StartsWith("Prop.") && name.EndsWith(".Value"))
                name = name.Substring(0, name.Length - 6);
            return m_Cells.TryGetValue(name, out cell) ? cell : null;
        }

        internal Shape FindSheet(string name)
        {
            return Page == null ? null : Page.FindSheet(name);
        }

        /// <summary>
        /// A copy with new IDs on page (or detached when page is null), without glue.
        /// </summary>
        internal Shape CloneTo(Page page, Shapes parent)
        {
            Shape copy = new Shape(page, page == null ? 0 : page.NextID());
            copy.m_NameU = m_NameU;
            copy.m_Text = m_Text;
            copy.Master = Master;
            copy.ImportedFile = ImportedFile;
            copy.PropRows.AddRange(PropRows);
            foreach (Cell cell in m_Cells.Values)
                copy.CellNamed(cell.Name).FormulaU = cell.FormulaU;
            foreach (Shape sub in Shapes.Items)
                sub.CloneTo(page, copy.Shapes);
            if (parent != null)
            {
                copy.Parent = parent;
                parent.Items.Add(copy);
            }
            return copy;
        }

        internal IEnumerable<Shape> WithSubShapes()
        {
            yield return this;
            foreach (Shape sub in Shapes.Items)
                foreach (Shape s in sub.WithSubShapes())
                    yield return s;
        }
    }

    public class Shapes : IEnumerable
    {
        internal readonly List<Shape> Items = new List<Shape>();

        internal Shapes(Shape owner)
        {
            Owner = owner;
        }

        internal Shape Owner { get; private set; }

        public int Count
        {
            get { return Items.Count; }
        }

        // 1-based, as in Visio.
        public Shape this[int index]
        {
            get { return Items[index - 1]; }
        }

        /// <summary>
        /// Finds a shape by ID here or inside groups.
        /// </summary>
        public Shape get_ItemFromID16(short nID)
        {
            foreach (Shape shape in Items)
                foreach (Shape s in shape.WithSubShapes())
                    if (s.ID == nID)
                        return s;
            throw new ArgumentException("No shape has the ID " + nID + ".");
        }

        public IEnumerator GetEnumerator()
        {
            return Items.ToArray().GetEnumerator();
        }
    }

    public class Selection
    {
        private readonly Page m_Page;
        private readonly List<Shape> m_Shapes = new List<Shape>();

        internal Selection(Page page)
        {
            m_Page = page;
        }

        internal List<Shape> Items
        {
            get { return m_Shapes; }
        }

        public void Select(Shape SheetObject, short SelectAction)
        {
            // SelectAction is ignored and the shape is always added, unlike Visio, where the
            // action can also deselect the shape or clear the selection.
            if (!m_Shapes.Contains(SheetObject))
                m_Shapes.Add(SheetObject);
        }

        /// <summary>
        /// The group takes the place of the first selected shape, with its pin at the middle of
        /// the shapes' pins; the shapes keep their page positions.
        /// </summary>
        public Shape Group()
        {
            if (m_Shapes.Count == 0)
                throw new InvalidOperationException("Nothing is selected.");
            Shapes parent = m_Shapes[0].Parent;
            Shape group = new Shape(m_Page, m_Page.NextID());
            double x = 0, y = 0;
            foreach (Shape shape in m_Shapes)
            {
                x += shape.CellNamed("PinX").ResultIU / m_Shapes.Count;
                y += shape.CellNamed("PinY").ResultIU / m_Shapes.Count;
            }
            group.CellNamed("PinX").ResultIU = x;
            group.CellNamed("PinY").ResultIU = y;
            group.Parent = parent;
            parent.Items.Insert(parent.Items.IndexOf(m_Shapes[0]), group);
            foreach (Shape shape in m_Shapes)
            {
                shape.Delete();
                shape.Parent = group.Shapes;
                group.Shapes.Items.Add(shape);
            }
            return group;
        }

        public void Move(double dx, double dy, VisUnitCodes UnitsNameOrCode)
        {
            foreach (Shape shape in m_Shapes)
            {
                foreach (string pin in new[] { "PinX", "PinY" })
                {
                    Cell cell = shape.CellNamed(pin);
                    cell.set_Result(UnitsNameOrCode, cell.get_Result(UnitsNameOrCode) + (pin == "PinX" ? dx : dy));
                }
            }
        }

        public void Copy()
        {
            List<Shape> copies = new List<Shape>();
            foreach (Shape shape in m_Shapes)
                copies.Add(shape.CloneTo(null, null));
            // The copies go to the Application's Clipboard list, not to the system clipboard as in
            // Visio.
            m_Page.Document.Application.Clipboard = copies;
        }

        public void Layout()
        {
            m_Page.Place(m_Shapes);
        }
    }

    /// <summary>
    /// A range of a shape's text, from Begin to End. Custom fields are worked out when added and
    /// stay as plain text.
    /// </summary>
    public class Characters
    {
        private readonly Shape m_Shape;
        private int m_Begin;
        private int m_End;

        internal Characters(Shape shape)
        {
            m_Shape = shape;
            m_End = shape.Text.Length;
        }

        public int Begin
        {
            get { return m_Begin; }
            set
            {
                m_Begin = Clip(value);
                m_End = Math.Max(m_End, m_Begin);
            }
        }

        public int End
        {
            get { return m_End; }
            set { m_End = Math.Max(Clip(value), m_Begin); }
        }

        public int CharCount
        {
            get { return m_End - m_Begin; }
        }

        public string Text
        {
            get { return m_Shape.Text.Substring(m_Begin, m_End - m_Begin); }
            set { Replace(value ?? string.Empty); }
        }

        public void set_CharProps(short CellIndex, short newValue)
        {
            string name = ((VisCellIndices)CellIndex).ToString().Replace("visCharacter", "Char.");
            // One cell for the whole shape is set, unlike Visio, which gives the property only to
            // the characters in this range.
            m_Shape.CellNamed(name).ResultIU = newValue;
        }

        public void AddCustomFieldU(string Formula, short Format)
        {
            Replace(Cell.ToText(Cell.Evaluate(Formula, m_Shape, 0)));
        }

        private int Clip(int index)
        {
            return Math.Max(0, Math.Min(index, m_Shape.Text.Length));
        }

        private void Replace(string text)
        {
            string old = m_Shape.Text;
            m_Shape.Text = old.Substring(0, m_Begin) + text + old.Substring(m_End);
            m_End = m_Begin + text.Length;
        }
    }
}
