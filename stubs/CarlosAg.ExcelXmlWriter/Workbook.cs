// Replacement for the CarlosAg.ExcelXmlWriter library (not served): only the members that
// 014_ReportWriters calls. A Workbook is saved as an Excel 2003 XML spreadsheet (SpreadsheetML).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace CarlosAg.ExcelXmlWriter
{
    public sealed class Workbook
    {
        internal const string SS = "urn:schemas-microsoft-com:office:spreadsheet";
        internal const string X = "urn:schemas-microsoft-com:office:excel";
        const string O = "urn:schemas-microsoft-com:office:office";

        public DocumentProperties Properties { get; } = new DocumentProperties();
        public WorksheetStyleCollection Styles { get; } = new WorksheetStyleCollection();
        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public void Save(string filename)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                Save(stream);
        }

        public void Save(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartDocument();
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("", "Workbook", SS);
                w.WriteAttributeString("xmlns", "o", null, O);
                w.WriteAttributeString("xmlns", "x", null, X);
                w.WriteAttributeString("xmlns", "ss", null, SS);
                w.WriteStartElement("DocumentProperties", O);
                WriteText(w, "Title", Properties.Title, O);
                WriteText(w, "Author", Properties.Author, O);
                WriteText(w, "Company", Properties.Company, O);
                w.WriteEndElement();
                if (Styles.Count > 0)
                {
                    w.WriteStartElement("", "Styles", SS);
                    foreach (WorksheetStyle style in Styles)
                        style.Write(w);
                    w.WriteEndElement();
                }
                foreach (Worksheet sheet in Worksheets)
                    sheet.Write(w);
                w.WriteEndElement();
            }
        }

        internal static void WriteText(XmlWriter w, string name, string value, string ns)
        {
            if (value != null)
                w.WriteElementString(name, ns, value);
        }

        internal static void WriteAttribute(XmlWriter w, string name, object value)
        {
            if (value != null)
                w.WriteAttributeString("ss", name, SS, value.ToString());
        }
    }

    public sealed class DocumentProperties
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Company { get; set; }
    }

    public sealed class WorksheetCollection : List<Worksheet>
    {
        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(name);
            Add(sheet);
            return sheet;
        }
    }

    public sealed class WorksheetStyleCollection : List<WorksheetStyle>
    {
        public int IndexOf(string id)
        {
            return FindIndex(s => s.ID == id);
        }
    }
}
