// Stand-in for Visio's object model (Microsoft.Office.Interop.Visio): not Visio, and no drawing
// engine. It is the plain host that the report writers start (InvisibleAppClass) and that the
// Visio add-in works in: documents, pages, shapes and cells kept in memory and saved as XML (see
// Document.cs), COM add-ins loaded by ProgId (Office's COMAddIns) and the QueueMarkerEvent add-on,
// which raises MarkerEvent with its argument, as Visio does for add-ins listening to it.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Visio
{
    public delegate void EApplication_MarkerEventEventHandler(Application app, int SequenceNum, string ContextString);

    public class Application
    {
        private int m_MarkerSequence;

        protected Application()
        {
            Documents = new Documents(this);
            Windows = new Windows();
            Addons = new Addons(this);
            COMAddIns = new COMAddIns(this);
            Clipboard = new List<Shape>();
        }

        public event EApplication_MarkerEventEventHandler MarkerEvent;

        public Documents Documents { get; private set; }
        public Windows Windows { get; private set; }
        public Addons Addons { get; private set; }
        public COMAddIns COMAddIns { get; private set; }
        public bool Visible { get; set; }

        // There is no window to hand out.
        public int WindowHandle
        {
            get { return 0; }
        }

        /// <summary>
        /// The page last added to the document last added or opened that is still open.
        /// </summary>
        public Page ActivePage
        {
            get { return Documents.Items.Count == 0 ? null : Documents.Items[Documents.Items.Count - 1].ActivePage; }
        }

        internal List<Shape> Clipboard { get; set; }

        public void Quit()
        {
            COMAddIns.Disconnect();
            Documents.Items.Clear();
            Windows.Items.Clear();
        }

        internal void RaiseMarkerEvent(string contextString)
        {
            EApplication_MarkerEventEventHandler handler = MarkerEvent;
            int sequence = ++m_MarkerSequence;
            if (handler != null)
                handler(this, sequence, contextString);
        }
    }

    public class InvisibleApp : Application
    {
        protected InvisibleApp()
        {
        }
    }

    /// <summary>
    /// Starts a host with no visible window, as the report writers do.
    /// </summary>
    public class InvisibleAppClass : InvisibleApp
    {
    }

    public class Addons
    {
        private const string QueueMarkerEvent = "QueueMarkerEvent";
        private readonly Application m_Application;

        internal Addons(Application application)
        {
            m_Application = application;
        }

        /// <summary>
        /// Only QueueMarkerEvent is installed; another name throws.
        /// </summary>
        public Addon this[string NameU]
        {
            get
            {
                if (!string.Equals(NameU, QueueMarkerEvent, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("No add-on is named '" + NameU + "'.");
                return new Addon(m_Application);
            }
        }
    }

    public class Addon
    {
        private readonly Application m_Application;

        internal Addon(Application application)
        {
            m_Application = application;
        }

        /// <summary>
        /// Raises MarkerEvent with the argument before it returns.
        /// </summary>
        public void Run(object ArgString)
        {
            m_Application.RaiseMarkerEvent(Convert.ToString(ArgString));
        }
    }

    public class Windows
    {
        internal readonly List<Window> Items = new List<Window>();

        // No window is drawn, so there is nothing to move.
        public void Arrange(VisWindowArrange ArrangeFlags)
        {
        }

        internal Window Open(Page page)
        {
            Window window = new Window(this);
            Items.Add(window);
            return window;
        }
    }

    public class Window
    {
        private readonly Windows m_Windows;

        internal Window(Windows windows)
        {
            m_Windows = windows;
        }

        // Pasting keeps the shapes where they were, so the view plays no part.
        public void ScrollViewTo(double x, double y)
        {
        }

        public void Close()
        {
            m_Windows.Items.Remove(this);
        }
    }
}
