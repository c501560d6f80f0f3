// Stand-in for Visio's object model: drawing pages and the Pages collection. Shapes are dropped
// from masters, imported or drawn; Layout only places them (a grid spaced by the page's avenue
// cells, connectors between the shapes they are glued to); nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Visio
{
    public class Page
    {
        internal Page(Document document, int number)
        {
            Document = document;
            NameU = "Page-" + number;
            Shapes = new Shapes(null);
            PageSheet = new Shape(this, 0);
            PageSheet.CellNamed("PageWidth").FormulaU = "210 mm";
            PageSheet.CellNamed("PageHeight").FormulaU = "297 mm";
            PageSheet.CellNamed("PrintPageOrientation").FormulaU = "1";
            PageSheet.CellNamed("AvenueSizeX").FormulaU = "0.375 in";
            PageSheet.CellNamed("AvenueSizeY").FormulaU = "0.375 in";
        }

        internal Document Document { get; private set; }
        public Shapes Shapes { get; private set; }
        public Shape PageSheet { get; private set; }

        public string NameU { get; set; }
        internal int LastID { get; set; }

        internal int NextID()
        {
            return ++LastID;
        }

        public Selection CreateSelection(VisSelectionTypes SelType, VisSelectMode IterationMode = VisSelectMode.visSelModeSkipSuper, object Data = null)
        {
            Selection selection = new Selection(this);
            if (SelType == VisSelectionTypes.visSelTypeAll)
                selection.Items.AddRange(Shapes.Items);
            return selection;
        }

        /// <summary>
        /// Drops a copy of a master (or of a shape) with its pin at x, y (inches).
        /// </summary>
        public Shape Drop(object ObjectToDrop, double xPos, double yPos)
        {
            Master master = ObjectToDrop as Master;
            Shape source = master != null ? master.Template : ObjectToDrop as Shape;
            if (source == null)
                throw new ArgumentException("Only a master or a shape can be dropped.");
            Shape shape = source.CloneTo(this, Shapes);
            if (master != null)
            {
                shape.Master = Document.Masters.AddCopy(master);
                shape.NameU = master.NameU + "." + shape.ID;
            }
            shape.CellNamed("PinX").ResultIU = xPos;
            shape.CellNamed("PinY").ResultIU = yPos;
            return shape;
        }

        /// <summary>
        /// Drops one shape per entry; a null entry repeats the last master given. XYArray holds an
        /// x, y pair per entry (the last pair is used for the rest). Gives the count dropped.
        /// </summary>
        public short DropMany(ref Array ObjectsToInstance, ref Array XYArray, out Array IDArray)
        {
            short[] ids = new short[ObjectsToInstance.Length];
            object last = null;
            int pairs = XYArray == null ? 0 : XYArray.Length / 2;
            for (int i = 0; i < ids.Length; i++)
            {
                last = ObjectsToInstance.GetValue(i) ?? last;
                if (last == null)
                    throw new ArgumentException("The first object to drop is missing.");
                int pair = Math.Min(i, pairs - 1);
                double x = pair < 0 ? 0 : Convert.ToDouble(XYArray.GetValue(2 * pair));
                double y = pair < 0 ? 0 : Convert.ToDouble(XYArray.GetValue(2 * pair + 1));
                ids[i] = (short)Drop(last, x, y).ID;
            }
            IDArray = ids;
            return (short)ids.Length;
        }

        /// <summary>
        /// Brings a picture file onto the page as a shape that names the file.
        /// </summary>
        public Shape Import(string FileName)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException("The file to import was not found.", FileName);
            Shape shape = NewShape();
            shape.ImportedFile = Path.GetFileName(FileName);
            return shape;
        }

        public Shape DrawRectangle(double x1, double y1, double x2, double y2)
        {
            Shape shape = NewShape();
            shape.CellNamed("PinX").ResultIU = (x1 + x2) / 2;
            shape.CellNamed("PinY").ResultIU = (y1 + y2) / 2;
            return shape;
        }

        public void Layout()
        {
            Place(Shapes.Items);
        }

        public Window OpenDrawWindow()
        {
            return Document.Application.Windows.Open(this);
        }

        /// <summary>
        /// Puts copies of what was copied last onto this page, where they were.
        /// </summary>
        public void Paste()
        {
            foreach (Shape shape in Document.Application.Clipboard)
                shape.CloneTo(this, Shapes);
        }

        public void Delete(short fRenumberPages)
        {
            Document.Pages.Items.Remove(this);
        }

        internal Shape NewShape()
        {
            Shape shape = new Shape(this, NextID());
            shape.Parent = Shapes;
            Shapes.Items.Add(shape);
            return shape;
        }

        /// <summary>
        /// "Sheet.N" names the shape of ID N; other names are matched against NameU.
        /// </summary>
        internal Shape FindSheet(string name)
        {
            foreach (Shape top in Shapes.Items)
                foreach (Shape shape in top.WithSubShapes())
                    if (shape.SheetName == name || shape.NameU == name)
                        return shape;
            return null;
        }

        /// <summary>
        /// Shapes go on a grid of one-inch places with the page's avenues between them, in their
        /// order; a connector (a shape with glued ends) goes midway between the shapes it joins.
        /// </summary>
        internal void Place(IList<Shape> shapes)
        {
            List<Shape> boxes = new List<Shape>();
            List<Shape> connectors = new List<Shape>();
            foreach (Shape shape in shapes)
                (shape.FindCell("BeginX") != null || shape.FindCell("EndX") != null ? connectors : boxes).Add(shape);

            double stepX = 1 + PageSheet.CellNamed("AvenueSizeX").ResultIU;
            double stepY = 1 + PageSheet.CellNamed("AvenueSizeY").ResultIU;
            int columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(boxes.Count)));
            int rows = (boxes.Count + columns - 1) / columns;
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].CellNamed("PinX").ResultIU = stepX * (i % columns + 0.5);
                boxes[i].CellNamed("PinY").ResultIU = stepY * (rows - i / columns - 0.5);
            }
            foreach (Shape connector in connectors)
            {
                foreach (string pin in new[] { "PinX", "PinY" })
                {
                    double sum = 0;
                    int ends = 0;
                    foreach (string end in new[] { "BeginX", "EndX" })
                    {
                        Cell cell = connector.FindCell(end);
                        if (cell != null && cell.GluedTo != null && cell.GluedTo.Shape.IsOnPage)
                        {
                            sum += cell.GluedTo.Shape.CellNamed(pin).ResultIU;
                            ends++;
                        }
                    }
                    if (ends > 0)
                        connector.CellNamed(pin).ResultIU = sum / ends;
                }
            }
        }
    }

    public class Pages
    {
        internal readonly List<Page> Items = new List<Page>();
        private readonly Document m_Document;
        private int m_Added;

        internal Pages(Document document)
        {
            m_Document = document;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        // 1-based, as in Visio.
        public Page this[int index]
        {
            get { return Items[index - 1]; }
        }

        public Page Add()
        {
            Page page = new Page(m_Document, ++m_Added);
            Items.Add(page);
            m_Document.ActivePage = page;
            return page;
        }
    }
}
