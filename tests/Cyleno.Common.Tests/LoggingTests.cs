/*
 * Tests the file logging of Cyleno.Common.Log and CommonTools.LogFile, each test in its own
 * temporary folder that is deleted with its contents afterwards. One test checks that the log
 * shifts into numbered files past a size limit and keeps only a set count. Another checks that
 * both loggers and CCatcher write into one shared file. The last checks that LogFile.NewLog moves
 * an oversized existing file aside.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CommonTools;
using Cyleno.Common;
using Xunit;

namespace Cyleno.Common.Tests
{
    // Log and LogFile are process-wide: their tests run one after another in this class.
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance gives each test a folder of its own, so one test never
        /// reads another test's logs.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "CylenoCommonTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void LogShiftsItsFileStoragePastTheSizeAndKeepsMaxCountLogs()
        {
            string path = Path.Combine(m_dir, "app.log");
            Log.NewLog(new FileStorage(path), true, true);
            // A 300-byte limit with at most 3 logs. Forty messages exceed that many times over, so
            // the log shifts repeatedly and older files must be dropped.
            Log.Options.LogsMaxSize = 300;
            Log.Options.LogsMaxCount = 3;
            for (int i = 0; i < 40; i++)
            {
                Log.Message("message number " + i);
                // File times are coarse; Shift orders the logs by them.
                Thread.Sleep(15);
            }

            // Only the current file and two shifted ones remain, numbered 1 and 2.
            Assert.Equal(new[] { "app.log", "app1.log", "app2.log" },
                Directory.GetFiles(m_dir).Select(Path.GetFileName).OrderBy(n => n));
            string previous = File.ReadAllText(Path.Combine(m_dir, "app1.log"));
            Assert.Contains("To be continue...", previous);
            string current = File.ReadAllText(path);
            Assert.StartsWith("Continue previous log..." + Environment.NewLine + "Log has been started by", current);
            Assert.Contains("message number 39", current);
            // The declaration runs up to the first '[' after "Logging level". Past that point, the
            // file may hold at most the 300-byte limit plus 100 bytes of slack.
            string declaration = current.Substring(0, current.IndexOf("[", current.IndexOf("Logging level")));
            Assert.True(current.Length <= declaration.Length + 300 + 100);
        }

        [Fact]
        public void LogNewLogWritesCommonToolsLogFileIntoTheSameFile()
        {
            string path = Path.Combine(m_dir, "shared.log");
            // With the third argument false, the test expects no start declaration in the file.
            Log.NewLog(new FileStorage(path), true, false);
            Log.Message("through Cyleno.Common.Log");
            LogFile.AppendToLog("through CommonTools.LogFile", LogFile.Severity.Warning);
            // CCatcher writes the exception's formatted message, "caught 42", at Error level.
            CCatcher.Write(new CommonException("caught {0}", 42));

            // LogFile now points at the file that Log.NewLog opened, so all three writers share
            // one path.
            Assert.Equal(path, LogFile.Info.FullName);
            string text = File.ReadAllText(path);
            Assert.Contains("Info      through Cyleno.Common.Log", text);
            Assert.Contains("]Warning  through CommonTools.LogFile", text);
            Assert.Contains("]Error  caught 42", text);
            Assert.DoesNotContain("Log has been started", text);
        }

        [Fact]
        public void LogFileNewLogShiftsAFileOverMaxLogSizeKilobytes()
        {
            string path = Path.Combine(m_dir, "big.log");
            Directory.CreateDirectory(m_dir);
            // One byte more than MaxLogSize kilobytes, so the file is already too big when the log
            // opens.
            File.WriteAllText(path, new string('x', SOptions.Instance.MaxLogSize * 1024 + 1));

            LogFile.NewLog(path, false);

            // The whole old content moves to big1.log, and big.log starts again empty.
            Assert.Equal(SOptions.Instance.MaxLogSize * 1024 + 1, new FileInfo(Path.Combine(m_dir, "big1.log")).Length);
            Assert.Equal(0, new FileInfo(path).Length);
        }
    }
}
