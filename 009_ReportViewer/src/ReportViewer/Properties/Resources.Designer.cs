namespace ReportViewer.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The viewer's images and texts (Properties/Resources.resx); the images are blank placeholders.
    /// 014 RTFPDFWriter reads Description, Usage and UsagePDF by name from this assembly.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ReportViewer.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap cancel
        {
            get { return (Bitmap)ResourceManager.GetObject("cancel"); }
        }

        internal static Bitmap details
        {
            get { return (Bitmap)ResourceManager.GetObject("details"); }
        }

        internal static string CloseConfirm
        {
            get { return ResourceManager.GetString("CloseConfirm"); }
        }
    }
}
