/*
 * Runs one pass over the common libraries in a fixed order: logging into a fresh temporary folder,
 * validators and helpers, a shown main window, e-mail under a wait box, then modal dialogs. Nobody
 * has to click: before each call that opens a modal dialog, Answer arms a timer, and the timer
 * closes the first modal form it finds with the chosen result. Pump keeps the message loop running
 * for a fixed time so that non-modal windows can appear and update. The main window lives across
 * EMail and Dialogs and is the owner of the wait box.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CommonTools;
using Cyleno.Common;
using Cyleno.Common.UI;
using Cyleno.Common.UI.Controls;
using Cyleno.Common.UI.Controls.Scheduler;
using Cyleno.UI.Controls;
using Utilities;
using Log = Cyleno.Common.Log;

// Uses the common libraries (010 Utilities, 011 CommonTools and Cyleno.Common) once each:
// logging, e-mail, the dialogs and controls, and the CommonTools helpers.
// Usage: CommonLibrariesExample.exe [smtpHost] [smtpPort]; each dialog is answered after a moment.
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        string smtpHost = args.Length > 0 ? args[0] : "localhost";
        // int.Parse throws FormatException if the second argument is not a number.
        int smtpPort = args.Length > 1 ? int.Parse(args[1]) : 2525;
        string dir = Path.Combine(Path.GetTempPath(), "CommonLibrariesExample");
        // The folder is deleted with its contents, so the log files listed at the end of Logging
        // all come from this run.
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);

        Logging(dir);
        Helpers(dir);
        using (Form main = MainWindow())
        {
            EMail(smtpHost, smtpPort, main);
            Dialogs();
        }
        return 0;
    }

    // CL1
    static void Logging(string dir)
    {
        Logger.SetProduct("CommonLibrariesExample", "example.log");
        Logger.LogString("Utilities.Logger line");
        Console.WriteLine("Utilities.Logger wrote {0}", Logger.LogPath + @"\example.log");

        string path = Path.Combine(dir, "common.log");
        Log.NewLog(new FileStorage(path), true, true);
        Log.Options.LogsMaxSize = 2048;
        Log.Options.LogsMaxCount = 3;
        // The 120 entries are written under a 2048-byte size limit and a count of 3, with at least
        // 5 ms between writes.
        for (int i = 0; i < 120; i++)
        {
            Log.FormatMessage("entry {0} of 120", i);
            System.Threading.Thread.Sleep(5);
        }
        Log.Exception(new InvalidOperationException("sample failure"), "an exception");
        LogFile.AppendToLog("CommonTools.LogFile line in the same file", LogFile.Severity.Warning);
        CCatcher.Write(new CommonException("CCatcher line"));
        // The pattern also matches any other file in the folder whose name starts with "common"
        // and ends in ".log", not just common.log.
        foreach (string file in Directory.GetFiles(dir, "common*.log"))
            Console.WriteLine("Cyleno.Common.Log: {0} ({1} bytes)", Path.GetFileName(file), new FileInfo(file).Length);
    }

    // CL4
    static void Helpers(string dir)
    {
        try
        {
            // The name contains a space. If it is rejected, the CommonException message is
            // printed; otherwise nothing is printed.
            CCommonValidator.ValidateServerName("mail server");
        }
        catch (CommonException ex)
        {
            Console.WriteLine("Validator: 'mail server' rejected: {0}", ex.Message);
        }
        CBoolResult user = CSystemEntityValidator.ValidateUserName("admin");
        // CBoolResult is used directly as the condition, and its Description is printed only when
        // it converts to false.
        Console.WriteLine("Validator: user 'admin' {0}", user ? "accepted" : user.Description);

        // Free space is read once and used for both checks: the first asks for 1,048,576 bytes,
        // the second for 3 GB more than the measured amount.
        long free = new DriveInfo("/").AvailableFreeSpace;
        CCommonValidator.CheckFreeSpace(1024 * 1024, free);
        try
        {
            CCommonValidator.CheckFreeSpace(free + 3L * 1024 * 1024 * 1024, free);
        }
        catch (CommonException ex)
        {
            Console.WriteLine("Free space ({0}): {1}", CHumanReadable.FormatSize(free), ex.Message);
        }

        CommandLine cmd = new CommandLine();
        cmd.AddParam("-log", Path.Combine(dir, "agent.log"));
        cmd.AddParam("-level", SOptions.Instance.Logginglevel);
        cmd.AddParam("-hosts", "esx1", "esx2");
        string command, arguments;
        // The executable path is quoted and put in front of the built parameter string; Split then
        // fills command and arguments from that whole line.
        CommandLine.Split("\"/opt/cyleno/agent\" " + cmd.Build(" ", "=", ","), out command, out arguments);
        Console.WriteLine("CommandLine: command {0}, arguments {1}", command, arguments);
        Console.WriteLine("COptions: log level {0}, {1} logs of {2} KB, check free space {3}",
            SOptions.Instance.Logginglevel, SOptions.Instance.MaxLogCount, SOptions.Instance.MaxLogSize, SOptions.Instance.CheckFreeSpace);

        // IsMutexExist is asked while the mutex is held; the mutex is disposed when the statement
        // ends.
        using (new MachineMutex("Example", "Job", true, 5))
            Console.WriteLine("MachineMutex: held, IsMutexExist {0}", MachineMutex.IsMutexExist("Example", "Job"));

        string secret = ProtectedStorage.PutLocalString("p@ssw0rd");
        // Substring(0, 12) throws if the protected string is shorter than 12 characters.
        Console.WriteLine("ProtectedStorage: {0}... reads back {1}", secret.Substring(0, 12), ProtectedStorage.GetLocalString(secret));

        Process self = ProcessEx.FindProcessById(Process.GetCurrentProcess().Id);
        // -1 is not a valid process ID; the line prints "null" when FindProcessById returns null
        // for it.
        Console.WriteLine("ProcessEx: found {0}; id -1 gives {1}", self.ProcessName, ProcessEx.FindProcessById(-1) == null ? "null" : "a process");

    }

    // CL2
    static void EMail(string host, int port, Form owner)
    {
        EMailSettings settings = new EMailSettings(host, "reporter@example.com");
        // The port from the command line replaces the one in the credentials before anything is
        // sent.
        settings.Credentials.Port = port;
        EMailMessageSettings message = new EMailMessageSettings("admin@example.com", "Cyleno report ready");
        CCommonValidator.ValidateEmailAddress(message.To);

        // The wait box shows only when the work takes longer than two seconds.
        using (new ShowPleaseWait("Sending e-mail...", owner))
        {
            new EMailNotificator(settings, message).SendHtmlMessage("<html><body><b>The report</b> is ready.</body></html>");
            EMailNotificator.SendTextMessage(settings, message, "The report is ready.", "Cyleno text notice");
            // Pumping for 2.6 s keeps the block running longer than the wait box's two seconds.
            // Any form open besides the main window makes the count exceed 1.
            Pump(2600);
            Console.WriteLine("PleaseWait: shown {0}", Application.OpenForms.Count > 1);
        }
        // The extra pumping lets the window loop handle the wait box closing after its dispose.
        Pump(200);
        Console.WriteLine("EMailNotificator: HTML and text messages sent to {0}:{1}", host, port);
    }

    // CL3
    static void Dialogs()
    {
        ScheduleInfo schedule = new ScheduleInfo();
        CellType denied = new CellType(1, "Denied");
        // Hours 9 through 17 are set (nine cells). Monday 10 falls inside that range and Tuesday
        // 10 does not.
        for (int hour = 9; hour < 18; hour++)
            schedule.SetIdOfCell(hour, DayOfWeek.Monday, denied);
        using (SchedulerForm form = new SchedulerForm(schedule))
        {
            // Answer must come before ShowDialog, which blocks. The timer ticks in the message
            // loop that the modal dialog runs.
            Answer(DialogResult.OK);
            if (form.ShowDialog() == DialogResult.OK)
                Console.WriteLine("SchedulerForm: Monday 10:00 denied {0}, Tuesday 10:00 denied {1}",
                    form.ScheduleInfo.GetIdOfCell(10, DayOfWeek.Monday) == denied.ID,
                    form.ScheduleInfo.GetIdOfCell(10, DayOfWeek.Tuesday) == denied.ID);
        }

        ExampleSettings settings = new ExampleSettings();
        Answer(DialogResult.Yes);
        Answer answer = Informer.AskYesNo(settings, "DeleteOldLogs", "Old logs");
        Console.WriteLine("Informer.AskYesNo: {0}, stored '{1}'", answer, settings.DeleteOldLogs);

        Answer(DialogResult.No);
        Console.WriteLine("CConfirmer.ConfirmFileDelete: {0}", CConfirmer.ConfirmFileDelete("common.log"));

        // The editor comes from the UplevelFilter property descriptor, the way a property grid
        // gets it. EditValue receives DropDownHost as its service provider and two flags joined
        // with bitwise OR as its starting value.
        UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetProperties(typeof(ADPicker))["UplevelFilter"].GetEditor(typeof(UITypeEditor));
        object filter = editor.EditValue(new DropDownHost(), adPickerUplevelFilter.DSOP_FILTER_USERS | adPickerUplevelFilter.DSOP_FILTER_COMPUTERS);
        Console.WriteLine("FlagsEditorControl: {0}", filter);

        try
        {
            using (ADPicker picker = new ADPicker())
                picker.ShowDialog();
        }
        catch (Exception ex)
        {
            // Only the exception's type name is printed.
            Console.WriteLine("ADPicker: needs the Windows object picker ({0})", ex.GetType().Name);
        }
    }

    static Form MainWindow()
    {
        Form main = new Form();
        main.Text = "Common libraries example";
        main.ClientSize = new Size(300, 120);
        GroupBoxEx group = new GroupBoxEx();
        group.Text = "Report format";
        group.SetBounds(10, 10, 280, 80);
        main.Controls.Add(group);
        ComboBoxEx formats = new ComboBoxEx();
        formats.Items.AddRange(new object[] { "Excel", "Word", "PDF" });
        formats.SetBounds(10, 25, 200, 21);
        // Index 1 is "Word" and index 2 is "PDF", so the assignment at 225 is the one this handler
        // cancels.
        formats.SelectedIndexChanging += delegate(object sender, ComboBoxEx.IndexCancelEventArgs e)
        {
            e.Cancel = formats.Items[e.NewIndex].Equals("PDF");
        };
        group.Controls.Add(formats);
        // The window is shown before the index changes and pumped afterwards, so it is on screen
        // before EMail uses it as owner.
        main.Show();
        formats.SelectedIndex = 1;
        formats.SelectedIndex = 2;
        Console.WriteLine("ComboBoxEx in GroupBoxEx '{0}': PDF refused, {1} stays selected", group.Text, formats.SelectedItem);
        Pump(300);
        return main;
    }

    // Answers the next modal dialog with the given result once it is shown.
    static void Answer(DialogResult result)
    {
        // This is the Windows Forms timer, so Tick runs on the UI thread. It ticks every 800 ms
        // until it finds a modal form; if none ever opens, it keeps ticking.
        Timer timer = new Timer();
        timer.Interval = 800;
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Modal)
                {
                    // The timer disposes itself, and the return stops the loop, so each Answer
                    // call closes one dialog at most.
                    timer.Dispose();
                    Console.WriteLine("  shown: {0} '{1}'", form.GetType().Name, form.Text);
                    // Setting DialogResult on a modal form closes it and makes ShowDialog return
                    // this value.
                    form.DialogResult = result;
                    return;
                }
            }
        };
        timer.Start();
    }

    static void Pump(int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        // Messages are processed about every 20 ms until the wall-clock deadline passes.
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
    }

    class ExampleSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// The setting is read and written through the base indexer by property name. Its default
        /// comes from the attribute value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1;0;No|Delete the old logs?")]
        public string DeleteOldLogs
        {
            get { return (string)this["DeleteOldLogs"]; }
            set { this["DeleteOldLogs"] = value; }
        }
    }

    // What a property grid gives a UITypeEditor: the drop-down opens in a small window.
    class DropDownHost : IServiceProvider, IWindowsFormsEditorService
    {
        public object GetService(Type serviceType)
        {
            // Only IWindowsFormsEditorService is supplied, and this object is that service; every
            // other type gets null.
            return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        }

        public void DropDownControl(Control control)
        {
            // The editor's control is hosted in a modal form sized to the control, which the
            // Answer call closes with OK.
            using (Form dropDown = new Form())
            {
                dropDown.Text = control.GetType().Name;
                dropDown.ClientSize = control.Size;
                control.Dock = DockStyle.Fill;
                dropDown.Controls.Add(control);
                Answer(DialogResult.OK);
                dropDown.ShowDialog();
                // The control is removed before the form is disposed; otherwise disposing the form
                // would dispose the editor's control with it.
                dropDown.Controls.Remove(control);
            }
        }

        /// <summary>
        /// Does nothing: the drop-down form is closed by the timer armed in DropDownControl.
        /// </summary>
        public void CloseDropDown()
        {
        }

        public DialogResult ShowDialog(Form dialog)
        {
            // No Answer is armed here, so a dialog shown this way stays open until something else
            // closes it.
            return dialog.ShowDialog();
        }
    }
}
