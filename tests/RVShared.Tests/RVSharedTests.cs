/*
 * Tests for the shared report settings and helpers. One test round-trips an AddinConfig through
 * its XML form. Another builds dated report folders and numbered file names in a throwaway temp
 * directory. A third checks the whitelist of date patterns.
 */
using System;
using System.IO;
using ReportWriters;
using RVShared;
using Xunit;

namespace RVShared.Tests
{
    public class RVSharedTests
    {
        [Fact]
        public void AddinConfigTravelsAsXmlFromReporterToAddin()
        {
            // The remoting settings and every GenerationConfig field are set to distinct values,
            // so each one's assertion after the round trip can only pass if that field itself
            // survived.
            AddinConfig config = new AddinConfig();
            config.RemotingConfig = new RemotingConfig { PortName = "port", NotificatorService = "svc", NotificationMainMessageCode = "code" };
            config.GenerationConfig.Source = GenerationSource.gsReport;
            config.GenerationConfig.VmrFileName = "/data/a.vmr";
            config.GenerationConfig.TargetFolder = "/reports";
            config.GenerationConfig.DateFormatPattern = "yyyy-MM-dd";
            config.GenerationConfig.VisioCustomProperties = new VisioCustomProperties { ShowCallouts = true, CustomReportCaption = "Caption", CustPaperSizeIndex = 3 };

            // The XML names the source vmr_file even though gsReport was assigned, and the value
            // read back is vmr_file. The test pins that mapping.
            string xml = config.Serialize();
            Assert.Contains("<Source>vmr_file</Source>", xml);
            AddinConfig back = AddinConfig.Deserealize(xml);

            Assert.Equal(GenerationSource.vmr_file, back.GenerationConfig.Source);
            Assert.Equal("/data/a.vmr", back.GenerationConfig.VmrFileName);
            Assert.Equal("/reports", back.GenerationConfig.TargetFolder);
            Assert.Equal("yyyy-MM-dd", back.GenerationConfig.DateFormatPattern);
            Assert.True(back.GenerationConfig.VisioCustomProperties.ShowCallouts);
            Assert.Equal("Caption", back.GenerationConfig.VisioCustomProperties.CustomReportCaption);
            Assert.Equal(3, back.GenerationConfig.VisioCustomProperties.CustPaperSizeIndex);
            Assert.Equal("port", back.RemotingConfig.PortName);
            Assert.Equal("svc", back.RemotingConfig.NotificatorService);
            Assert.Equal("code", back.RemotingConfig.NotificationMainMessageCode);
            // A config that never sets VisioCustomProperties must read back with it still null,
            // not as an empty object.
            Assert.Null(AddinConfig.Deserealize(new AddinConfig().Serialize()).GenerationConfig.VisioCustomProperties);
        }

        [Fact]
        public void ReportFileNamesGoUnderADateFolderWithoutClobbering()
        {
            // A GUID-named root keeps runs from sharing or clobbering each other's folders. The
            // finally block removes it whatever the asserts do.
            string root = Path.Combine(Path.GetTempPath(), "rv-tests-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The expected folder and file names use today's date in the default pattern, the
                // same value the helpers compute internally.
                string date = DateTime.Now.ToString(Utils.DefaultDatePattern);
                string folder = Utils.CreateReportsFolder(root);
                Assert.Equal(Path.Combine(root, date), folder);

                // With no file present, the name is base, underscore, date, extension, with no
                // counter.
                string first = Utils.GenerateReportFileName(folder, "Inventory", "rtf");
                Assert.Equal(Path.Combine(folder, "Inventory_" + date + ".rtf"), first);
                File.WriteAllText(first, "");
                // Once the first name exists on disk, the same request moves to the _2 suffix
                // instead of overwriting it.
                Assert.Equal(Path.Combine(folder, "Inventory_" + date + "_2.rtf"), Utils.GenerateReportFileName(folder, "Inventory", "rtf"));

                File.WriteAllText(Path.Combine(folder, "Raw_" + date + ".xlsx"), "");
                // An existing .xlsx of the same base pushes the .xls name to _2 as well, so every
                // extension passed counts as taken. The trailing slash on the folder changes
                // nothing.
                Assert.Equal(Path.Combine(folder, "Raw_" + date + "_2.xls"), Utils.GenerateReportFileName(folder + "/", "Raw", "xls", "xlsx"));

                // Templates are looked up in a Templates folder beside the running assembly. The
                // assembly's CodeBase URI is turned into a local path to find that directory.
                Assert.Equal(Path.Combine(Path.GetDirectoryName(new Uri(typeof(RVSharedTests).Assembly.CodeBase).LocalPath), "Templates"), Utils.GetTemplateFolderPath());
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void OnlyListedDatePatternsArePossible()
        {
            // The default pattern is both the first listed pattern and the current one.
            Assert.Equal(Utils.DefaultDatePattern, Utils.PossibleDatePatterns[0]);
            Assert.Equal(Utils.DefaultDatePattern, Utils.DateFormatPattern);
            Assert.True(Utils.IsDatePatternPossible("yyyy-MM-dd"));
            Assert.True(Utils.IsDatePatternPossible("dd-MMM-yy"));
            // Only listed patterns pass. The upper-case variant is rejected, so the match is not
            // case-insensitive.
            Assert.False(Utils.IsDatePatternPossible("dd.MM.yyyy"));
            Assert.False(Utils.IsDatePatternPossible("YYYY-MM-DD"));
        }
    }
}
