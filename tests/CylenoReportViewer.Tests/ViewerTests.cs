using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DataSets;
using GUIUtils;
using ReportViewer;
using ReportViewer.Options;
using SampleData;
using Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CylenoReportViewer.Tests
{
    /// <summary>
    /// The viewer's jobs through TaskManagementEngine and the forms, as MainForm joins them. The
    /// engine, its queue, Notificator.MsgEvent and GUIVIAPI.Config are process-wide, so the tests
    /// run one at a time.
    /// </summary>
    public class ViewerTests : IDisposable
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Process.GetCurrentProcess().Id);
        readonly string m_Reports = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        readonly List<Notificator.Message> m_Messages = new List<Notificator.Message>();
        readonly ManualResetEvent m_Completed = new ManualResetEvent(false);
        readonly ManualResetEvent m_Hold = new ManualResetEvent(true);
        bool m_Cancel;

        static ViewerTests()
        {
            // The formatters hand each written report to the desktop (xdg-open): a silent one here.
            string desktop = Path.Combine(Root, "desktop");
            Directory.CreateDirectory(desktop);
            File.WriteAllText(Path.Combine(desktop, "xdg-open"), "#!/bin/sh\n");
            Process.Start("chmod", "+x " + Path.Combine(desktop, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", desktop + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public ViewerTests()
        {
            Directory.CreateDirectory(m_Reports);
            GUIVIAPI.Config.m_ReportsFolder = m_Reports + Path.DirectorySeparatorChar;
            GUIVIAPI.Config.m_ReportTitle = string.Empty;
            Notificator.MsgEvent += onMessage;
            TaskManagementEngine.Instance().AllTaskCompletedEv += onCompleted;
        }

        public void Dispose()
        {
            Notificator.MsgEvent -= onMessage;
            TaskManagementEngine.Instance().AllTaskCompletedEv -= onCompleted;
        }

        void onMessage(Notificator.Message msg, out bool cancel)
        {
            lock (m_Messages)
                m_Messages.Add(new Notificator.Message(msg.ID) { Type = msg.Type, MsgString = msg.MsgString });
            // A held task waits here, generating, until the test lets it go on.
            if (msg.Type == Notificator.MessageType.RUNNING)
                m_Hold.WaitOne();
            cancel = m_Cancel && msg.Type == Notificator.MessageType.RUNNING;
        }

        void onCompleted()
        {
            m_Completed.Set();
        }

        string sample(params string[] reportIds)
        {
            string path = Path.Combine(m_Reports, "sample.vmr");
            Sample.WriteVmr(path, reportIds);
            return path;
        }

        /// <summary>Opens the file as File > Open does and waits for the queue to drain.</summary>
        void generate(string file)
        {
            TaskManagementEngine.Instance().AddTasksFromFile(file);
            Assert.True(m_Completed.WaitOne(TimeSpan.FromMinutes(2)), "the queue did not finish");
        }

        Notificator.Message[] final(Notificator.MessageType type)
        {
            lock (m_Messages)
                return m_Messages.Where(m => m.Type == type).ToArray();
        }

        string[] reports()
        {
            return Directory.GetFiles(m_Reports, "*", SearchOption.AllDirectories).Select(Path.GetFileName).ToArray();
        }

        [Fact]
        public void AFileQueuesOneTaskPerReportSetAndWritesTheReportsUnderTheDate()
        {
            string file = sample(DataSetOptions.InventoryWordReportId, DataSetOptions.InventoryPDFReportId,
                DataSetOptions.VisioReportNetworkId, DataSetOptions.VisioReportVMotionId, DataSetOptions.PermissionsExcelReportID);
            generate(file);

            // The two Visio reports belong to one built-in set, so they make one task.
            Assert.Equal(4, final(Notificator.MessageType.PENDING).Length);
            Assert.Contains(final(Notificator.MessageType.ERROR), m => m.MsgString.StartsWith("Unknown report type."));
            string date = DateTime.Now.ToString(ReportWriters.Utils.DateFormatPattern);
            Assert.True(File.Exists(Path.Combine(m_Reports, date, "Inventory Report (PDF)_" + date + ".pdf")));
            Assert.Contains("Inventory Report (Microsoft Word)_" + date + ".rtf", reports());
            Assert.Equal(file, ReportViewer.Properties.Settings.Default.LastFiles.Cast<string>().Last());
        }

        [Fact]
        public void ChangeManagementAndRawDataOfOneFileAreTheSameInEitherOrder()
        {
            string[] changes = DataSetOptions.ChangeManagementExcelReportSet.ReportIDs.ToArray();
            string[] raw = DataSetOptions.RowDataExcelReportSet.ReportIDs.ToArray();
            Assert.Equal(historyCells("changes-first", changes.Concat(raw)), historyCells("raw-first", raw.Concat(changes)));
        }

        /// <summary>
        /// The cells of the change management and raw data reports of one file, whose report rows,
        /// and so the viewer's tasks, come in the given order.
        /// </summary>
        string[] historyCells(string folder, IEnumerable<string> reportIds)
        {
            DataSetVi ds = Sample.Build();
            foreach (string id in reportIds)
            {
                DataRow row = ds.DataTableReports.Select().First(r => (string)r["ReportId"] == id);
                object[] values = row.ItemArray;
                ds.DataTableReports.Rows.Remove(row);
                ds.DataTableReports.Rows.Add(values);
            }
            folder = Path.Combine(m_Reports, folder);
            Sample.WriteVmr(ds, folder + ".vmr", reportIds.ToArray());
            GUIVIAPI.Config.m_ReportsFolder = folder + Path.DirectorySeparatorChar;
            m_Completed.Reset();
            generate(folder + ".vmr");
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            return new[] { "Change Managment Report*", "Raw data analysis report_datasource*" }
                .Select(pattern => Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).Single())
                .SelectMany(file => XDocument.Load(file).Descendants(ss + "Data").Select(d => d.Value)).ToArray();
        }

        [Fact]
        public void ABrokenFileIsAnErrorRowAndLeavesTheRecentFiles()
        {
            string file = Path.Combine(m_Reports, "broken.vmr");
            File.WriteAllText(file, "not a report");

            Exception error = Assert.ThrowsAny<Exception>(() => TaskManagementEngine.Instance().AddTasksFromFile(file));
            Assert.StartsWith("Wrong format.", error.Message);
            Assert.Contains(final(Notificator.MessageType.ERROR), m => m.MsgString == error.Message);
            Assert.DoesNotContain(file, ReportViewer.Properties.Settings.Default.LastFiles.Cast<string>());
        }

        [Fact]
        public void AReportOfNoKnownTypeIsRefusedBeforeAnyTask()
        {
            DataSetVi ds = Sample.Build();
            ds.DataTableReports.Rows.Add("CustomReport", "Custom report");
            string file = Path.Combine(m_Reports, "custom.vmr");
            new Cyleno.Vmr.VmrWritter().Write(ds, file);

            Assert.Throws<InvalidOperationException>(() => TaskManagementEngine.Instance().AddTasksFromFile(file));
            Assert.Empty(final(Notificator.MessageType.PENDING));
        }

        [Fact]
        public void CancelEndsTheRunningTaskWithAWarningAndNoReport()
        {
            m_Cancel = true;
            generate(sample(DataSetOptions.InventoryWordReportId));

            Assert.Equal(CancelException.DEFAULT_MESSAGE, Assert.Single(final(Notificator.MessageType.WARNING)).MsgString);
            Assert.Empty(final(Notificator.MessageType.SUCCESS));
            Assert.DoesNotContain(reports(), f => f.EndsWith(".rtf"));
        }

        [Fact]
        public void OptionsReachTheNextGeneration()
        {
            OptionsForm options = new OptionsForm();
            options.txtReportsFolder.Text = m_Reports;
            options.txtReportTitle.Text = "Lab inventory";
            options.cbDateFormat.SelectedItem = "yyyy-MM-dd";
            options.btnOK_Click(null, EventArgs.Empty);
            try
            {
                generate(sample(DataSetOptions.InventoryWordReportId));
            }
            finally
            {
                GUIVIAPI.Config.DateFormatPattern = ReportWriters.Utils.DefaultDatePattern;
            }

            string date = DateTime.Now.ToString("yyyy-MM-dd");
            string rtf = File.ReadAllText(Path.Combine(m_Reports, date, "Inventory Report (Microsoft Word)_" + date + ".rtf"));
            Assert.Contains("Lab inventory", rtf);
        }

        /// <summary>
        /// The window's jobs in one test, as it registers the viewer's remoting services once a
        /// process: progress rows, the tray, and the close confirmation while generating.
        /// </summary>
        [Fact]
        public void TheWindowKeepsRowsInQueuedOrderHidesToTheTrayAndClosesAnywayWhileGenerating()
        {
            GUIVIAPI.Config.sendToTray = true;
            MainForm form = new MainForm(string.Empty);
            try
            {
                // The window's settings name the reports folder: the test's own stays.
                GUIVIAPI.Config.m_ReportsFolder = m_Reports + Path.DirectorySeparatorChar;
                form.Show();
                // Six files' rows, queued while the first task is held, stay in queued order.
                m_Hold.Reset();
                string[] ids = new[] { DataSetOptions.InventoryWordReportSet, DataSetOptions.InventoryPDFReportSet, DataSetOptions.InventoryExcelReportSet,
                    DataSetOptions.StorageCapacityExcelReportSet, DataSetOptions.ChangeManagementExcelReportSet, DataSetOptions.RowDataExcelReportSet }
                    .SelectMany(set => set.ReportIDs).ToArray();
                foreach (string name in new[] { "a", "b", "c", "d", "e", "f" })
                {
                    string file = Path.Combine(m_Reports, name + ".vmr");
                    Sample.WriteVmr(file, ids);
                    TaskManagementEngine.Instance().AddTasksFromFile(file);
                }
                ListView rows = (ListView)form.Controls.Find("lvTasks", true)[0];
                string[] queued = rows.Items.Cast<ListViewItem>().Select(r => r.Name).ToArray();
                Assert.Equal(36, queued.Length);
                Assert.Equal(queued.OrderBy(int.Parse), queued);
                // The file name column, clicked twice, sorts descending.
                MethodInfo click = typeof(MainForm).GetMethod("lvTasks_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                click.Invoke(form, new object[] { rows, new ColumnClickEventArgs(4) });
                click.Invoke(form, new object[] { rows, new ColumnClickEventArgs(4) });
                Assert.EndsWith("f.vmr", rows.Items[0].SubItems[4].Text);
                Assert.EndsWith("a.vmr", rows.Items[35].SubItems[4].Text);
                typeof(MainForm).GetMethod("btnCancel_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                drain();

                form.Close();
                Assert.False(form.IsDisposed);
                Assert.False(form.Visible);

                // Exit while a task is generating: Close anyway? is answered OK.
                m_Hold.Reset();
                TaskManagementEngine.Instance().AddTasksFromFile(sample(DataSetOptions.InventoryWordReportId));
                GUIVIAPI.Config.m_ReportTitle = "Saved title";
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                        open.DialogResult = DialogResult.OK;
                };
                answer.Start();
                ToolStripMenuItem exit = (ToolStripMenuItem)typeof(MainForm).GetField("exitToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                exit.PerformClick();
                answer.Stop();
                Assert.True(form.IsDisposed);
                ReportViewer.Properties.Settings.Default.Reload();
                Assert.Equal("Saved title", ReportViewer.Properties.Settings.Default.ReportsTitle);
                // The task's next message no longer reaches the closed window.
                bool cancel;
                Notificator.FireMsgEvent(new Notificator.Message("closed") { Type = Notificator.MessageType.SUCCESS }, out cancel);
            }
            finally
            {
                // The window lives as long as the program; here the next tests must not reach it.
                Notificator.MsgEvent -= (Notificator.MsgEventHandler)Delegate.CreateDelegate(typeof(Notificator.MsgEventHandler), form, "MainForm_MsgEvent");
                TaskManagementEngine.Instance().AllTaskCompletedEv -= (TaskManagementEngine.AllTaskCompletedEvHandler)Delegate.CreateDelegate(typeof(TaskManagementEngine.AllTaskCompletedEvHandler), form, "MainForm_AllTaskCompletedEv");
                drain();
                GUIVIAPI.Config.sendToTray = false;
                if (!form.IsDisposed)
                    form.Dispose();
            }
        }

        /// <summary>
        /// Lets a held task go on and the window take the queue's messages until it is empty and
        /// its completion event, which follows, has come here and not to the next test.
        /// </summary>
        void drain()
        {
            m_Hold.Set();
            DateTime end = DateTime.Now.AddMinutes(2);
            while ((TaskManagementEngine.IsGenerating || !m_Completed.WaitOne(0)) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            m_Completed.Reset();
        }

        [Fact]
        public void TheDetailsDialogShowsTheTaskLog()
        {
            MainForm.MessageItemDetail detail = new MainForm.MessageItemDetail("7");
            detail.FileName = "/tmp/x.vmr";
            detail.WriteLine("Starting generation");
            detail.WriteLine("Starting generation");
            detail.WriteLine("Creating table Networks");
            using (FrmTaskDetails dialog = new FrmTaskDetails(detail))
            {
                string log = dialog.Controls.Find("txtLog", false)[0].Text;
                Assert.Single(log.Split('\n'), l => l.Contains("Starting generation"));
                Assert.Contains("Creating table Networks", log);
            }
        }

        [Fact]
        public void ASecondStartHandsItsFileToTheRunningViewer()
        {
            // Each start runs with its own home, so its settings, reports and IPC port stay in the test's folder.
            string home = Path.Combine(m_Reports, "home");
            Directory.CreateDirectory(home);
            string file = sample(DataSetOptions.InventoryPDFReportId, DataSetOptions.VisioReportNetworkId);
            using (Process first = start(home, ""))
            {
                try
                {
                    // The window starts its log once it serves the IPC port.
                    for (int i = 0; i < 300 && !File.Exists(Path.Combine(home, ".local/share/Cyleno/DalvaTra/report_viewer.log")); i++)
                        Thread.Sleep(100);
                    using (Process second = start(home, "\"" + file + "\""))
                    {
                        bool handedOver = second.WaitForExit(30000);
                        if (!handedOver)
                            second.Kill();
                        Assert.True(handedOver);
                    }
                    string folder = Path.Combine(home, "My Cyleno Reports");
                    // The PDF comes from a formatter, the Visio drawing from the add-in that reports back over IPC.
                    for (int i = 0; i < 120 && !(Directory.Exists(folder) && Directory.GetFiles(folder, "*.pdf", SearchOption.AllDirectories).Any()
                        && Directory.GetFiles(folder, "Network_*.vsd", SearchOption.AllDirectories).Any()); i++)
                        Thread.Sleep(500);
                    Assert.False(first.HasExited);
                    Assert.NotEmpty(Directory.GetFiles(folder, "*.pdf", SearchOption.AllDirectories));
                    Assert.NotEmpty(Directory.GetFiles(folder, "Network_*.vsd", SearchOption.AllDirectories));
                }
                finally
                {
                    if (!first.HasExited)
                        first.Kill();
                    first.WaitForExit();
                }
            }
        }

        static Process start(string home, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CylenoReportViewer.exe") + "\" " + arguments);
            info.UseShellExecute = false;
            info.EnvironmentVariables["HOME"] = home;
            // Mono keeps the IPC port as a socket in the temp folder: this one is the test's own, so
            // a viewer running elsewhere on the machine is not reached.
            info.EnvironmentVariables["TMPDIR"] = home;
            return Process.Start(info);
        }
    }
}
