using System.Drawing;
using System.Resources;

namespace MonitorSettings.Properties
{
    /// <summary>
    /// The images the dialogs share; background is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("MonitorSettings.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap background
        {
            get { return (Bitmap)resourceManager.GetObject("background"); }
        }
    }
}
