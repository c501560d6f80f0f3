/*
 * Reads the product name from the version resource of the executable that started the process.
 */
using System.Reflection;
using System.Diagnostics;

namespace CommonTools
{
    public class EnvironmentEx
    {
        public static string GetProductName()
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            return info.ProductName;
        }
    }
}
