// Stand-in for Visio's object model: documents, stencils and masters. A drawing is saved as XML
// (pages, shapes with master, text, cells and custom properties, and connections); Open and Add
// read that back. A stencil is the same format holding only Master elements, e.g.
//   <VisioDocument><Master Name="ESX" /><Master Name="Border"><Shape Name="Title">
//     <Prop Name="CaptionField" Value="" /></Shape></Master></VisioDocument>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Microsoft.Office.Interop.Visio
{
    public class Documents : IEnumerable
    {
        internal readonly List<Document> Items = new List<Document>();
        private readonly Application m_Application;

        internal Documents(Application application)
        {
            m_Application = application;
        }

        /// <summary>
        /// A new untitled drawing of one page, or one based on the file named.
        /// </summary>
        public Document Add(string FileName)
        {
            Document document;
            if (string.IsNullOrEmpty(FileName))
            {
                document = new Document(m_Application);
                document.Pages.Add();
            }
            else
            {
                document = DrawingFile.Read(m_Application, FileName);
            }
            Items.Add(document);
            return document;
        }

        public Document Open(string FileName)
        {
            Document document = DrawingFile.Read(m_Application, FileName);
            document.Saved = true;
            Items.Add(document);
            return document;
        }

        /// <summary>
        /// Flags is ignored in this stub, unlike Visio, which uses it to open the file read-only,
        /// docked, hidden or as a copy, among other options.
        /// </summary>
        public Document OpenEx(string FileName, short Flags)
        {
            return Open(FileName);
        }

        public IEnumerator GetEnumerator()
        {
            return Items.ToArray().GetEnumerator();
        }
    }

    public class Document
    {
        internal Document(Application application)
        {
            Application = application;
            Pages = new Pages(this);
            Masters = new Masters();
            Company = AlternateNames = string.Empty;
        }

        internal Application Application { get; private set; }
        public Pages Pages { get; private set; }
        public Masters Masters { get; private set; }
        public bool Saved { get; set; }
        public bool PrintFitOnPages { get; set; }
        public VisPaperSizes PaperSize { get; set; }
        public string Company { get; set; }
        public string AlternateNames { get; set; }
        internal Page ActivePage { get; set; }

        public void Close()
        {
            Application.Documents.Items.Remove(this);
        }

        public void SaveAs(string FileName)
        {
            // Whatever the extension, this stub writes its own XML layout, unlike Visio, which
            // picks the file format from the extension given.
            DrawingFile.Write(this, FileName);
            Saved = true;
        }
    }

    public class Masters
    {
        internal readonly List<Master> Items = new List<Master>();

        /// <summary>
        /// A name that is not there throws.
        /// </summary>
        public Master this[string NameU]
        {
            get
            {
                // Only a name is taken here, and a missing one raises ArgumentException, unlike
                // Visio, whose Masters also take a 1-based index and report a missing name as a
                // COM error.
                Master master = Find(NameU);
                if (master == null)
                    throw new ArgumentException("No master is named '" + NameU + "'.");
                return master;
            }
        }

        internal Master Find(string nameU)
        {
            return Items.Find(m => string.Equals(m.NameU, nameU, StringComparison.OrdinalIgnoreCase));
        }

        // A master dropped from a stencil is copied into the drawing once.
        internal Master AddCopy(Master master)
        {
            Master own = Find(master.NameU);
            if (own == null)
            {
                own = new Master(master.NameU, master.Template);
                Items.Add(own);
            }
            return own;
        }
    }

    public class Master
    {
        internal Master(string nameU, Shape template)
        {
            NameU = nameU;
            Template = template;
        }

        internal string NameU { get; private set; }
        internal Shape Template { get; private set; }
    }

    internal static class DrawingFile
    {
        internal static void Write(Document document, string path)
        {
            using (XmlWriter w = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("VisioDocument");
                w.WriteAttributeString("Company", document.Company ?? string.Empty);
                w.WriteAttributeString("AlternateNames", document.AlternateNames ?? string.Empty);
                w.WriteAttributeString("PaperSize", ((int)document.PaperSize).ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("PrintFitOnPages", document.PrintFitOnPages ? "1" : "0");
                foreach (Master master in document.Masters.Items)
                {
                    w.WriteStartElement("Master");
                    w.WriteAttributeString("Name", master.NameU);
                    WriteBody(w, master.Template);
                    w.WriteEndElement();
                }
                foreach (Page page in document.Pages.Items)
                {
                    w.WriteStartElement("Page");
                    w.WriteAttributeString("Name", page.NameU);
                    WriteBody(w, page.PageSheet);
                    foreach (Shape shape in page.Shapes.Items)
                        WriteShape(w, shape);
                    foreach (Shape top in page.Shapes.Items)
                        foreach (Shape shape in top.WithSubShapes())
                            foreach (Cell cell in shape.Cells)
                                if (cell.GluedTo != null && cell.GluedTo.Shape.IsOnPage)
                                {
                                    w.WriteStartElement("Connect");
                                    w.WriteAttributeString("FromSheet", shape.ID.ToString(CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("FromCell", cell.Name);
                                    w.WriteAttributeString("ToSheet", cell.GluedTo.Shape.ID.ToString(CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("ToCell", cell.GluedTo.Name);
                                    w.WriteEndElement();
                                }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        private static void WriteShape(XmlWriter w, Shape shape)
        {
            w.WriteStartElement("Shape");
            w.WriteAttributeString("ID", shape.ID.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("Name", shape.NameU);
            if (shape.Master != null)
                w.WriteAttributeString("Master", shape.Master.NameU);
            WriteBody(w, shape);
            w.WriteEndElement();
        }

        // Custom properties are written as Prop elements with their label and value.
        private static void WriteBody(XmlWriter w, Shape shape)
        {
            if (shape.Text.Length > 0)
                w.WriteAttributeString("Text", shape.Text);
            if (shape.ImportedFile != null)
                w.WriteAttributeString("Import", shape.ImportedFile);
            List<string> rows = new List<string>(shape.PropRows);
            foreach (Cell cell in shape.Cells)
            {
                if (cell.FormulaU.Length == 0)
                    continue;
                if (!cell.Name.StartsWith("Prop."))
                {
                    w.WriteStartElement("Cell");
                    w.WriteAttributeString("N", cell.Name);
                    w.WriteAttributeString("F", cell.FormulaU);
                    w.WriteEndElement();
                }
                else
                {
                    string row = cell.Name.EndsWith(".Label") ? cell.Name.Substring(0, cell.Name.Length - 6) : cell.Name;
                    if (!rows.Contains(row))
                        rows.Add(row);
                }
            }
            foreach (string row in rows)
            {
                w.WriteStartElement("Prop");
                w.WriteAttributeString("Name", row.Substring(5));
                Cell label = shape.FindCell(row + ".Label");
                Cell value = shape.FindCell(row);
                w.WriteAttributeString("Label", label == null ? string.Empty : label.ResultText);
                w.WriteAttributeString("Value", value == null ? string.Empty : value.ResultText);
                w.WriteEndElement();
            }
            foreach (Shape sub in shape.Shapes.Items)
                WriteShape(w, sub);
        }

        internal static Document Read(Application application, string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            XmlElement root = xml.DocumentElement;
            if (root.Name != "VisioDocument")
                throw new IOException("'" + path + "' is not a drawing or stencil file.");

            Document document = new Document(application);
            document.Company = root.GetAttribute("Company");
            document.AlternateNames = root.GetAttribute("AlternateNames");
            document.PrintFitOnPages = root.GetAttribute("PrintFitOnPages") == "1";
            int paperSize;
            int.TryParse(root.GetAttribute("PaperSize"), NumberStyles.Integer, CultureInfo.InvariantCulture, out paperSize);
            document.PaperSize = (VisPaperSizes)paperSize;

            foreach (XmlElement element in root.SelectNodes("Master"))
            {
                Shape template = new Shape(null, 0);
                ReadBody(element, template, document);
                document.Masters.Items.Add(new Master(element.GetAttribute("Name"), template));
            }
            foreach (XmlElement element in root.SelectNodes("Page"))
            {
                Page page = document.Pages.Add();
                page.NameU = element.GetAttribute("Name");
                ReadBody(element, page.PageSheet, document);
                foreach (XmlElement connect in element.SelectNodes("Connect"))
                {
                    Shape from = page.Shapes.get_ItemFromID16(short.Parse(connect.GetAttribute("FromSheet"), CultureInfo.InvariantCulture));
                    Shape to = page.Shapes.get_ItemFromID16(short.Parse(connect.GetAttribute("ToSheet"), CultureInfo.InvariantCulture));
                    from.CellNamed(connect.GetAttribute("FromCell")).GluedTo = to.CellNamed(connect.GetAttribute("ToCell"));
                }
            }
            if (document.Pages.Count > 0)
                document.ActivePage = document.Pages[1];
            return document;
        }

        // The page element's own cells and shapes belong to its page sheet and page.
        private static void ReadBody(XmlElement element, Shape shape, Document document)
        {
            shape.Text = element.GetAttribute("Text");
            if (element.HasAttribute("Import"))
                shape.ImportedFile = element.GetAttribute("Import");
            Page page = shape.Page;
            Shapes subShapes = shape == (page == null ? null : page.PageSheet) ? page.Shapes : shape.Shapes;
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                    continue;
                if (child.Name == "Cell")
                {
                    shape.CellNamed(child.GetAttribute("N")).FormulaU = child.GetAttribute("F");
                }
                else if (child.Name == "Prop")
                {
                    string row = "Prop." + child.GetAttribute("Name");
                    shape.PropRows.Add(row);
                    shape.CellNamed(row).FormulaU = Cell.Quote(child.GetAttribute("Value"));
                    shape.CellNamed(row + ".Label").FormulaU = Cell.Quote(child.GetAttribute("Label"));
                }
                else if (child.Name == "Shape")
                {
                    int id;
                    int.TryParse(child.GetAttribute("ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
                    Shape sub = new Shape(page, id);
                    if (page != null)
                        page.LastID = Math.Max(page.LastID, id);
                    if (child.HasAttribute("Name"))
                        sub.NameU = child.GetAttribute("Name");
                    sub.Master = document.Masters.Find(child.GetAttribute("Master"));
                    sub.Parent = subShapes;
                    subShapes.Items.Add(sub);
                    ReadBody(child, sub, document);
                }
            }
        }
    }
}
