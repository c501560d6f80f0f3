/*
 * Checks that Logger, once given a product and file name, writes each logged string as one line of
 * that file under the local application data folder. A newline inside a message is replaced by the
 * separator passed in.
 */
using System;
using System.IO;
using Utilities;
using Xunit;

namespace Utilities.Tests
{
    public class LoggerTests
    {
        // Logger joins its folder with backslashes; MONO_IOMAP=all (the test command's) makes them folders.
        [Fact]
        public void LogStringAppendsToTheProductsLogUnderLocalApplicationData()
        {
            // A GUID product name gives a fresh folder, which the test deletes afterwards.
            string product = "LoggerTests" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyleno", product);
            try
            {
                Logger.SetProduct(product, "test.log");
                Assert.True(Logger.LogString("first line"));
                Assert.True(Logger.LogString("second\nline", " | "));

                string[] lines = File.ReadAllLines(Path.Combine(folder, "test.log"));
                Assert.Equal(2, lines.Length);
                // Only the " - message" ending is checked; whatever Logger writes before it is
                // left alone.
                Assert.EndsWith(" - first line", lines[0]);
                Assert.EndsWith(" - second | line", lines[1]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
