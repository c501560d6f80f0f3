/*
 * Checks that licence handling refuses everything, both in process through LicenseSettings and
 * through the /lic switch of the program run as a process of its own.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MonitorSettings.Tests
{
    /// <summary>
    /// The licence stays refused: in the window (CheckLicense, installLicense) and from the
    /// command line (/lic FILE).
    /// </summary>
    public class LicenseTests
    {
        [Fact]
        public void TheWindowShowsNoLicenceAndRefusesAnyFile()
        {
            LicenseSettings settings = new LicenseSettings();
            string statusInfo, message;
            int status;
            Assert.Equal("", settings.CheckLicense(out statusInfo, out status));
            Assert.Equal("License is not installed", statusInfo);
            Assert.Equal(0, status);

            // Three refusals with three messages, chosen by the file: non-empty text is invalid,
            // an empty file is empty, and a deleted path gives the general error.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "KEY-1234-5678");
            Assert.False(settings.installLicense(file, out message));
            Assert.Equal("License is invalid.", message);
            File.WriteAllText(file, "");
            Assert.False(settings.installLicense(file, out message));
            Assert.Equal("License is empty.", message);
            File.Delete(file);
            Assert.False(settings.installLicense(file, out message));
            Assert.Equal("License error", message);

            // After the refused installs the status still reads not installed.
            settings.CheckLicense(out statusInfo, out status);
            Assert.Equal("License is not installed", statusInfo);
        }

        [Fact]
        public void LicCommandExitsWithFailure()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "KEY-1234-5678");
            // Runs the settings assembly under mono with both paths quoted, so spaces stay inside
            // one argument; WaitForExit returns false after 60 s if the process hangs.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(LicenseSettings).Assembly.Location + "\" /lic \"" + file + "\"");
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                Assert.NotEqual(0, process.ExitCode);
            }
            File.Delete(file);
        }
    }
}
