/*
 * Shows report-generation tasks as rows in a list view, driven by messages that
 * Utilities.Notificator raises through MsgEvent. MainForm_MsgEvent hands the shared cancel flag
 * back to the caller, then uses a blocking Invoke to pass each message to doOutputMessage on the
 * UI thread. doOutputMessage finds or creates the row keyed by the message ID and keeps that
 * task's text log in m_Details. Settings are copied into GUIVIAPI.Config at construction and
 * written back when the form really closes. Event handlers are attached in Load and detached in
 * FormClosing, which may instead hide the window to the tray.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ReportViewer.Options;

namespace ReportViewer
{
	/// <summary>
	/// Main window listing the report generation tasks.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuStrip msMenu;
        private System.Windows.Forms.ToolStripMenuItem progressBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miFile;
        private System.Windows.Forms.ToolStripMenuItem miView;
        private System.Windows.Forms.ToolStripMenuItem miTools;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ToolStripMenuItem miOpen;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.ToolStripMenuItem miStatusBar;
        private System.Windows.Forms.ToolStripMenuItem miOptions;
        private System.Windows.Forms.ToolStripMenuItem miAbout;
        private System.Windows.Forms.NotifyIcon RepViewerNotification;
        private System.Windows.Forms.ContextMenuStrip TrayMenu;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip tsBottom;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripButton btnCancel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnDetails;
        private System.Windows.Forms.ImageList TaskImageList;
        private System.Windows.Forms.ToolStripStatusLabel ProgressLable;
        private System.Windows.Forms.ListView lvTasks;
        private System.Windows.Forms.ColumnHeader chRepType;
        private System.Windows.Forms.ColumnHeader chStatus;
        private System.Windows.Forms.ColumnHeader chDate;
        private System.Windows.Forms.ColumnHeader chCompletion;
        private System.Windows.Forms.ColumnHeader chDetails;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem OpenToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip TaskMenu;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem recentFilesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ColumnHeader chVMRFileName;

		/// <summary>
		/// These values are image indexes into TaskImageList, whose entries 0 to 4 are keyed
		/// pending, in-progress, complete, warning and error in InitializeComponent, so the two
		/// orders must stay in step.
		/// </summary>
		private const int TASK_STATUS_PENDING	= 0;
		private const int TASK_STATUS_RUNNING	= 1;
		private const int TASK_STATUS_SUCCESS	= 2;
		private const int TASK_STATUS_WARNING	= 3;
		private const int TASK_STATUS_ERROR		= 4;

		/// <summary>
		/// Set from MainForm_MsgEvent when an ERROR or WARNING message arrives;
		/// MainForm_AllTaskCompletedEv reads both flags to choose the tray summary and then clears
		/// them.
		/// </summary>
		private bool haveErrorsInTask = false;
		private bool haveWarningsInTask = false;

        /// <summary>
        /// Only becomes lvTasks.ListViewItemSorter on the first column click, so the Sort call in
        /// the PENDING branch uses it only after that click.
        /// </summary>
        private ListViewColumnSorter lvColumnSorter;

		/// <summary>
		/// Per-task log keyed by the task ID that is also the row's Name, so the Details dialog can
		/// find a row's log from the selected row.
		/// </summary>
		public class MessageItemDetail
		{
			private string m_ID;
			private System.Text.StringBuilder m_sLog = new System.Text.StringBuilder();
			private string m_sLastMsg = string.Empty;
			private string m_sFileName = string.Empty;
			public MessageItemDetail(string sId)
			{
				m_ID = sId;
			}
			/// <summary>
			/// Skips only a line equal to the one just before it: "A","A","B","A" logs A, B, A.
			/// Each stored line is prefixed with the current local time.
			/// </summary>
			public void WriteLine(string sLine)
			{
				if (m_sLastMsg == sLine)
				{
					return;
				}
				m_sLastMsg = sLine;
				m_sLog.AppendLine(DateTime.Now.ToString() + " " + sLine);
			}
			/// <summary>
			/// Set only in the PENDING branch, and only when the task has a non-empty report file
			/// name.
			/// </summary>
			public string FileName
			{
				get { return m_sFileName; }
				set { m_sFileName = value; }
			}

			public string sLog
			{
				get
				{
					return m_sLog.ToString();
				}
			}

			public string ID
			{
				get
				{
					return m_ID;
				}
			}
		}

		/// <summary>
		/// Cooperative cancel flag shared by all tasks. btnCancel_Click or a confirmed close sets
		/// it, each MsgEvent callback returns it as bCancel, and MainForm_AllTaskCompletedEv clears
		/// it.
		/// </summary>
		private static bool endProgress;
        /// <summary>
        /// Two service types are registered on this server in the constructor, and FormClosing
        /// closes it.
        /// </summary>
        Utilities.IpcRemoting m_IpcRemoting = LocalRemoting.RemotingServer;
		private string fileName;
        /// <summary>
        /// Keys equal msg.ID and the matching ListViewItem.Name, which is how btnDetails_Click maps
        /// a selected row to its log.
        /// </summary>
        private Dictionary<string, MessageItemDetail> m_Details = new System.Collections.Generic.Dictionary<string, ReportViewer.MainForm.MessageItemDetail>();

		/// <summary>
		/// fileName may be empty. When it is not, Load queues the file's tasks and Shown keeps the
		/// window hidden.
		/// </summary>
		public MainForm(string fileName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.fileName = fileName;

            // Service types are registered under fixed names and must be in place before any task
            // can report through them.
            m_IpcRemoting.AddType<LRMediator>("ViewerMediatorService");
            m_IpcRemoting.AddType<Utilities.Notificator>("ViewerNotificatorService");
            VisioReport.VisioStarter.InitializeRemoting(LocalRemoting.RemotingConfig);

			lvColumnSorter = new ListViewColumnSorter();

			// Runs before Load so GUIVIAPI.Config already holds the user's settings when the first
			// tasks are added.
			this.LoadProps();

            Utilities.Logger.SetProduct("DalvaTra", @"report_viewer.log");
			Utilities.Logger.LogStart();
		}

        /// <summary>
        /// True only for a real exit: set by both Exit menu items and by task-manager or shutdown
        /// close reasons. Otherwise the close box only hides the window when sendToTray is on.
        /// </summary>
        private bool m_CloseNow = false;
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Copies persisted settings into GUIVIAPI.Config; saveProps writes the same fields back.
		/// Two values are repaired first: an empty reports folder becomes the default folder, and
		/// an empty date pattern, or one that IsDatePatternPossible rejects, becomes "M-d-yyyy".
		/// Both repairs are written into Settings, so they are saved on close.
		/// </summary>
		private void LoadProps()
		{
			GUIUtils.GUIVIAPI.Config.m_CalloutsVisibilityState = (GUIUtils.GUIVIAPI.CalloutsVisibilityState)Properties.Settings.Default.ShowCallouts;
			GUIUtils.GUIVIAPI.Config.sendToTray = Properties.Settings.Default.SendToTray;
			GUIUtils.GUIVIAPI.Config.KeepData = Properties.Settings.Default.KeepData;
            GUIUtils.GUIVIAPI.Config.m_CustPaperSizeState = (GUIUtils.GUIVIAPI.CustPaperSizeState)Properties.Settings.Default.UseCustPSize;
            GUIUtils.GUIVIAPI.Config.PaperSizeIndex = Properties.Settings.Default.PaperSizeIndex;
			if (string.IsNullOrEmpty(Properties.Settings.Default.ReportsFolder))
			{
                Properties.Settings.Default.ReportsFolder = GUIUtils.GUIVIAPI.Config.GetDefaultReportFolder();
			}
			GUIUtils.GUIVIAPI.Config.m_ReportsFolder = Properties.Settings.Default.ReportsFolder;

			GUIUtils.GUIVIAPI.Config.m_ReportTitle = Properties.Settings.Default.ReportsTitle;

			if (string.IsNullOrEmpty(Properties.Settings.Default.DateFormatPattern) ||
				IsBadPattern(Properties.Settings.Default.DateFormatPattern))
				Properties.Settings.Default.DateFormatPattern = "M-d-yyyy";
			GUIUtils.GUIVIAPI.Config.DateFormatPattern = Properties.Settings.Default.DateFormatPattern;

		}

		private bool IsBadPattern(string pattern)
		{
			return !ReportWriters.Utils.IsDatePatternPossible(pattern);
		}

		/// <summary>
		/// Invoke is synchronous, so the thread that raised the message waits until the row is
		/// updated. The tray and status helpers below use BeginInvoke and only queue their work.
		/// </summary>
		private void OutputMessage(Utilities.Notificator.Message msg)
		{
			this.Invoke(new OutputMessageDelegate(doOutputMessage), new object[] { msg });
		}

		private void ShowTextInTray(string s, ToolTipIcon icon)
		{
			this.BeginInvoke(new ShowTextInTrayDelegate(doShowTextInTray), new object[] { s, icon });
		}
		private void ShowTextInStatusBar(string s)
		{
			this.BeginInvoke(new ShowTextInStatusBarDelegate(doShowTextInStatusBar), new object[] { s });
		}

		/// <summary>
		/// Adds five named cells after the item's own text (the status), in the same order as the
		/// columns: Progress, Details, Report type, File name, Date. Code reads cells by name, so
		/// the order matters only for what each column shows. Callers must set item.Name
		/// themselves.
		/// </summary>
		private ListViewItem CreateMessageItem()
		{
			ListViewItem item = new ListViewItem();
			item.SubItems.Add(string.Empty).Name = "Completion";
			item.SubItems.Add(string.Empty).Name = "Details";
			item.SubItems.Add(string.Empty).Name = "RepType";
			item.SubItems.Add(string.Empty).Name = "VMRFileName";
			item.SubItems.Add(string.Empty).Name = "Date";
			lvTasks.Items.Add(item);
			return item;
		}

		public delegate void OutputMessageDelegate(Utilities.Notificator.Message msg);
		/// <summary>
		/// Handles a single message on the UI thread. Find(msg.ID, false) matches the row whose
		/// Name is the ID. PENDING always creates a row. OUT, WARNING and ERROR reuse an existing
		/// row together with its m_Details entry, or create both. Any exception inside is
		/// discarded, so a failed update leaves the row as it was.
		/// </summary>
		private void doOutputMessage(Utilities.Notificator.Message msg)
		{
			try
			{
				MessageItemDetail oDetail = null;
				ListViewItem newItem = null;
				ListViewItem[] rItems = lvTasks.Items.Find(msg.ID, false);
				if (rItems.Length > 0) newItem = rItems[0];
				TaskManagementEngine.ReportTask item = TaskManagementEngine.GetReportTaskByID(msg.ID);
				switch (msg.Type)
				{
					case Utilities.Notificator.MessageType.PENDING:
						{
							newItem = CreateMessageItem();
							newItem.ImageIndex = TASK_STATUS_PENDING;
							newItem.Text = "Pending";
							SetTaskInfo(newItem, item);
							newItem.SubItems["Date"].Text = DateTime.Now.ToString();
							string sKey = msg.ID;
							newItem.Name = sKey;
							oDetail = new MessageItemDetail(sKey);
							if (!string.IsNullOrEmpty(item.ReportFileName))
								oDetail.FileName = item.ReportFileName;
							// Same key as newItem.Name, keeping the row and its log reachable from
							// each other.
							m_Details.Add(oDetail.ID, oDetail);
							// Places the new row according to whatever sorter is currently set.
							lvTasks.Sort();
							ShowTextInTray("Task was added", ToolTipIcon.Info);
							break;
						}
					case Utilities.Notificator.MessageType.OUT:
						{
							if (newItem == null)
							{
								newItem = CreateMessageItem();
								SetTaskInfo(newItem, item);
								newItem.SubItems["Date"].Text = DateTime.Now.ToString();
								string sKey = msg.ID;
								newItem.Name = sKey;
								oDetail = new MessageItemDetail(sKey);
								m_Details.Add(oDetail.ID, oDetail);
							}
							else oDetail = m_Details[msg.ID];
							// The full DetailedMessage goes to the log; only the short MsgString
							// is shown in the row.
							oDetail.WriteLine(msg.DetailedMessage);
							// Text and icon change only on the first OUT message after the pending
							// or new state.
							if (newItem.Text != "Running")
							{
								newItem.Text = "Running";
								newItem.ImageIndex = TASK_STATUS_RUNNING;
							}
							string sDisplay = msg.MsgString;
							if (newItem.SubItems["Details"].Text != msg.MsgString)
								newItem.SubItems["Details"].Text = msg.MsgString;
							// Example: Progress 40 gives "40%". If the cell held "35%", the status
							// bar shows "msg (40%)" and the cell is updated. If it already held
							// "40%", only msg is shown.
							string sProgress = string.Format("{0}%", msg.Progress);
							if (newItem.SubItems["Completion"].Text != sProgress)
							{
								sDisplay += " (" + (newItem.SubItems["Completion"].Text = sProgress) + ")";
							}
							this.lblStatus.Text = sDisplay;
							break;
						}

					case Utilities.Notificator.MessageType.SUCCESSFUL:
						{
							if (newItem == null)
							{
								newItem = CreateMessageItem();
							}
							newItem.ImageIndex = TASK_STATUS_SUCCESS;
							newItem.Text = "Success";
							newItem.SubItems["Details"].Text = msg.MsgString;
							newItem.SubItems["Completion"].Text = string.Empty;
							SetTaskInfo(newItem, item);
							newItem.SubItems["Date"].Text = DateTime.Now.ToString();
							newItem = null;
							break;
						}

					// WARNING and ERROR handle the row the same way: log the detail, set the final
					// icon and text, and clear the progress cell. ERROR also resets the status bar
					// and shows a tray balloon.
					case Utilities.Notificator.MessageType.WARNING:
						{
							if (newItem == null)
							{
								newItem = CreateMessageItem();
								string sKey = msg.ID;
								newItem.Name = sKey;
								oDetail = new MessageItemDetail(sKey);
								m_Details.Add(oDetail.ID, oDetail);
							}
							else oDetail = m_Details[msg.ID];
							oDetail.WriteLine(msg.DetailedMessage);
							newItem.ImageIndex = TASK_STATUS_WARNING;
							newItem.Text = "Warning";
							newItem.SubItems["Details"].Text = msg.MsgString;
							newItem.SubItems["Completion"].Text = string.Empty;
							SetTaskInfo(newItem, item);
							newItem.SubItems["Date"].Text = DateTime.Now.ToString();
							newItem = null;
							break;
						}

					case Utilities.Notificator.MessageType.ERROR:
						{
							if (newItem == null)
							{
								newItem = CreateMessageItem();
								string sKey = msg.ID;
								newItem.Name = sKey;
								oDetail = new MessageItemDetail(sKey);
								m_Details.Add(oDetail.ID, oDetail);
							}
							else oDetail = m_Details[msg.ID];
							oDetail.WriteLine(msg.DetailedMessage);
							newItem.ImageIndex = TASK_STATUS_ERROR;
							newItem.Text = "Error";
							newItem.SubItems["Details"].Text = msg.MsgString;
							newItem.SubItems["Completion"].Text = string.Empty;
							SetTaskInfo(newItem, item);
							newItem.SubItems["Date"].Text = DateTime.Now.ToString();
							newItem = null;
							this.ShowTextInStatusBar("Ready");
							ShowTextInTray("Task execution failed", ToolTipIcon.Error);
							break;
						}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// A task with no report file name leaves any file name already shown in that cell
		/// unchanged.
		/// </summary>
		private static void SetTaskInfo(ListViewItem item, TaskManagementEngine.ReportTask rep_task)
		{
			item.SubItems["RepType"].Text = rep_task.Name;
			if (!string.IsNullOrEmpty(rep_task.ReportFileName)) item.SubItems["VMRFileName"].Text = rep_task.ReportFileName;
		}

		public delegate void OutputTextDelegate(string msg, string details, int prg, bool doLog);
		public delegate void ShowTextInTrayDelegate(string s, ToolTipIcon icon);
		/// <summary>
		/// Balloons appear only while the window is hidden, which in practice means while it sits
		/// in the tray.
		/// </summary>
		private void doShowTextInTray(string s, ToolTipIcon icon)
		{
			if (this.Visible)
				return;
			this.RepViewerNotification.BalloonTipText = s;
			this.RepViewerNotification.BalloonTipIcon = icon;
			this.RepViewerNotification.ShowBalloonTip(30);
		}

		public delegate void ShowTextInStatusBarDelegate(string s);
		private void doShowTextInStatusBar(string s)
		{
			this.lblStatus.Text = s;
		}

		private delegate void UpdateVisbilityDelegate(bool doEnable);

		/// <summary>
		/// Runs on the thread that raised the message. bCancel is read before the row is updated,
		/// and the error and warning flags are set after the blocking Invoke returns.
		/// </summary>
		private void MainForm_MsgEvent(Utilities.Notificator.Message msg, out bool bCancel)
		{
			bCancel = endProgress;
			OutputMessage(msg);
			if (msg.Type == Utilities.Notificator.MessageType.ERROR)
				OnErrorOccured();
			else if (msg.Type == Utilities.Notificator.MessageType.WARNING)
				OnWarningOccured();
		}

		/// <summary>
		/// An empty or null string writes a separator to the log instead of text.
		/// </summary>
		private void doLog(string logString)
		{
			if (!string.IsNullOrEmpty(logString))
				Utilities.Logger.LogString(logString);
			else
				Utilities.Logger.WriteSeparator();
		}

		private delegate void ExitDelegate();
		private void exit()
		{
			this.BeginInvoke(new ExitDelegate(doExit), null);
		}

		private void doExit()
		{
		}

		/// <summary>
		/// Called from Load to apply the saved status-bar setting to both the menu check mark and
		/// the strip.
		/// </summary>
		private void initControls()
		{
			this.miStatusBar.Checked = Properties.Settings.Default.ShowStatusBar;
			this.tsBottom.Visible = Properties.Settings.Default.ShowStatusBar;
		}

		/// <summary>
		/// Mirrors LoadProps and also stores the status-bar check, then persists everything with
		/// Save.
		/// </summary>
		private void saveProps()
		{
			Properties.Settings.Default.ShowStatusBar = miStatusBar.Checked;
			Properties.Settings.Default.SendToTray = GUIUtils.GUIVIAPI.Config.sendToTray;
			Properties.Settings.Default.ShowCallouts = (int)GUIUtils.GUIVIAPI.Config.m_CalloutsVisibilityState;
			Properties.Settings.Default.ReportsFolder = GUIUtils.GUIVIAPI.Config.m_ReportsFolder;
			Properties.Settings.Default.UseCustPSize = (int)GUIUtils.GUIVIAPI.Config.m_CustPaperSizeState;
            Properties.Settings.Default.PaperSizeIndex = GUIUtils.GUIVIAPI.Config.PaperSizeIndex;
			Properties.Settings.Default.KeepData = GUIUtils.GUIVIAPI.Config.KeepData;
			Properties.Settings.Default.ReportsTitle = GUIUtils.GUIVIAPI.Config.m_ReportTitle;
			Properties.Settings.Default.DateFormatPattern = GUIUtils.GUIVIAPI.Config.DateFormatPattern;

			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Stores the chosen path in fileName and queues its tasks. This method creates no rows;
		/// rows appear as doOutputMessage handles the resulting messages. Load errors are shown as
		/// a warning box.
		/// </summary>
		private void miOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Cyleno Report files (*.vmr)|*.vmr|All files (*.*)|*.*";
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				fileName = ofd.FileName;
				try
				{
					TaskManagementEngine.Instance().AddTasksFromFile(fileName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		private void miExit_Click(object sender, System.EventArgs e)
		{
            m_CloseNow = true;
			this.Close();
		}

		/// <summary>
		/// CheckOnClick toggles Checked before Click fires, so Checked already holds the new state
		/// here.
		/// </summary>
		private void miStatusBar_Click(object sender, System.EventArgs e)
		{
			this.tsBottom.Visible = miStatusBar.Checked;
		}

		private void miAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm oaboutForm = new AboutForm();
			oaboutForm.ShowDialog();
		}

		private void miOptions_Click(object sender, System.EventArgs e)
		{
			OptionsForm oOptionsForm = new OptionsForm();
			oOptionsForm.ShowDialog();
		}

		/// <summary>
		/// Steps run in order. Shutdown reasons force a real close. Tray mode hides the window and
		/// cancels the close. While tasks are generating, the user must confirm, and OK sets
		/// endProgress. Then handlers are detached, settings saved, remoting closed and the tray
		/// icon hidden. Exceptions are only logged, and the close goes ahead.
		/// </summary>
		private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
                if ((e.CloseReason == CloseReason.TaskManagerClosing) || (e.CloseReason == CloseReason.WindowsShutDown)) m_CloseNow = true;
				if (GUIUtils.GUIVIAPI.Config.sendToTray && !m_CloseNow)
				{
					this.Visible = false;
					e.Cancel = true;
					return;
				}

				if (TaskManagementEngine.IsGenerating)
				{
					if (MessageBox.Show(Properties.Resources.CloseConfirm,
						"DalvaTra",
						MessageBoxButtons.OKCancel) == DialogResult.Cancel)
					{
						e.Cancel = true;
                        // Reset so a later close-box click hides to the tray again instead of
                        // exiting.
                        m_CloseNow = false;
						return;
					}
					endProgress = true;
				}
				// The form is really closing: running tasks no longer report to it.
				Utilities.Notificator.MsgEvent -= new Utilities.Notificator.MsgEventHandler(MainForm_MsgEvent);
				TaskManagementEngine.Instance().AllTaskCompletedEv -= new TaskManagementEngine.AllTaskCompletedEvHandler(MainForm_AllTaskCompletedEv);
				TaskManagementEngine.Instance().StartGeneration -= new TaskManagementEngine.StartGenerationEvHandler(MainForm_StartGeneration);
				saveProps();

                m_IpcRemoting.Close();
                RepViewerNotification.Visible = false;
			}
			catch (Exception ex)
			{
				Utilities.Logger.LogString(ex.Message);
				Utilities.Logger.LogString(ex.StackTrace);
			}
		}

		/// <summary>
		/// Handlers are attached before the command-line file is loaded, so messages from its tasks
		/// already reach this form.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			this.initControls();

			Utilities.Notificator.MsgEvent += new Utilities.Notificator.MsgEventHandler(MainForm_MsgEvent);
			TaskManagementEngine.Instance().AllTaskCompletedEv += new TaskManagementEngine.AllTaskCompletedEvHandler(MainForm_AllTaskCompletedEv);
			TaskManagementEngine.Instance().StartGeneration += new TaskManagementEngine.StartGenerationEvHandler(MainForm_StartGeneration);

			if (!string.IsNullOrEmpty(fileName))
			{
				try
				{
					TaskManagementEngine.Instance().AddTasksFromFile(fileName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		private void MainForm_StartGeneration()
		{

		}

		private void DisableCancel()
		{
			this.btnCancel.Enabled = false;
		}

		private void EnableCancel()
		{
			this.btnCancel.Enabled = true;
		}

		private void OnErrorOccured()
		{
			haveErrorsInTask = true;
		}
		private void OnWarningOccured()
		{
			haveWarningsInTask = true;
		}

		/// <summary>
		/// Errors outrank warnings when choosing the balloon. DisableCancel and the status text are
		/// marshalled with BeginInvoke. The flags are cleared so the next batch starts clean.
		/// </summary>
		private void MainForm_AllTaskCompletedEv()
		{
			this.BeginInvoke(new MethodInvoker(DisableCancel));
			endProgress = false;
			this.ShowTextInStatusBar("Ready");
			if (haveErrorsInTask)
				ShowTextInTray("Completed with errors", ToolTipIcon.Error);
			else if (haveWarningsInTask)
				ShowTextInTray("Completed with warnings", ToolTipIcon.Warning);
			else
				ShowTextInTray("Completed successfully", ToolTipIcon.Info);
			haveErrorsInTask = false;
			haveWarningsInTask = false;
		}

		/// <summary>
		/// Started with a file, the window stays hidden and the tasks run with only the tray icon
		/// visible.
		/// </summary>
		private void MainForm_Shown(object sender, System.EventArgs e)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				this.Visible = true;
			}
			else
			{
				this.Visible = false;
			}
		}

		/// <summary>
		/// Only a left click restores the window; right clicks are left to the tray context menu.
		/// </summary>
		private void RepViewerNotifycation_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			this.Visible = true;
			if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
				this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.Activate();
			fileName = string.Empty;
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
            m_CloseNow = true;
			this.Close();
		}

		/// <summary>
		/// Sets only the shared flag, not a particular task's state. It takes effect when a running
		/// task next raises a message and reads bCancel.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			endProgress = true;
		}

		/// <summary>
		/// MultiSelect is off, so only the first selected row is used. A row whose Name has no
		/// m_Details entry opens nothing.
		/// </summary>
		private void btnDetails_Click(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection selItems = this.lvTasks.SelectedItems;
			if (selItems.Count == 0) return;
			MessageItemDetail oSelectedDetail;
			if (!m_Details.TryGetValue(selItems[0].Name, out oSelectedDetail))
			{
				return;
			}
			FrmTaskDetails oFrm = new FrmTaskDetails(oSelectedDetail);
			oFrm.ShowDialog(this);
		}

        /// <summary>
        /// Clicking the same column flips the order; clicking a new column sorts it ascending.
        /// </summary>
        private void lvTasks_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvColumnSorter.Order == SortOrder.Ascending)
                {
                    lvColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvColumnSorter.SortColumn = e.Column;
                lvColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.lvTasks.ListViewItemSorter = lvColumnSorter;
            this.lvTasks.Sort();
        }

		/// <summary>
		/// Cancel is enabled only for a row whose status text is "Running", the same literal
		/// doOutputMessage writes, so both must change together.
		/// </summary>
		private void lvTasks_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lvTasks.SelectedItems.Count == 0)
			{
				btnDetails.Enabled = false;
				DisableCancel();
				return;
			}
			if (lvTasks.SelectedItems[0].Text == "Running")
				EnableCancel();
			else
				DisableCancel();
			btnDetails.Enabled = true;
		}

		public void OpenToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			this.Show();

			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.Activate();
		}

		private void lvTasks_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			btnDetails_Click(sender, e);
		}

		/// <summary>
		/// These Paint handlers copy the toolbar buttons' enabled state onto the menu items each
		/// time they are drawn.
		/// </summary>
		private void cancelToolStripMenuItem_Paint(object sender, PaintEventArgs e)
		{
			cancelToolStripMenuItem.Enabled = btnCancel.Enabled;
		}

		private void detailsToolStripMenuItem_Paint(object sender, PaintEventArgs e)
		{
			detailsToolStripMenuItem.Enabled = btnDetails.Enabled;
		}

		private void cancelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			btnCancel_Click(sender, e);
		}

		private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			btnDetails_Click(sender, e);
		}

		private void RepViewerNotifycation_BalloonTipClicked(object sender, EventArgs e)
		{
			this.Visible = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.Activate();
		}

		/// <summary>
		/// Rebuilt every time the File menu opens. The collection is listed from its last entry to
		/// its first. Each item shows the file name, and its tooltip holds the full path that the
		/// click handler reads back. A null collection shows a disabled "Empty" item; an empty
		/// collection shows no items.
		/// </summary>
		private void miFile_DropDownOpening(object sender, EventArgs e)
		{
			System.Collections.Specialized.StringCollection files =
			Properties.Settings.Default.LastFiles;
			this.recentFilesMenuItem.DropDownItems.Clear();
			if (files == null)
			{
				ToolStripItem empty = recentFilesMenuItem.DropDownItems.Add("Empty");
				empty.Enabled = false;
			}
			else
			{
				for (int i = files.Count - 1; i >= 0; i--)
				{
					ToolStripItem fileItem = recentFilesMenuItem.DropDownItems.Add(System.IO.Path.GetFileName(files[i]));
					fileItem.ToolTipText = files[i];
				}
			}
		}

		private void recentFilesMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// This local shadows the fileName field, so a recent-file load leaves the field
			// unchanged.
			string fileName = e.ClickedItem.ToolTipText;

			try
			{
				TaskManagementEngine.Instance().AddTasksFromFile(fileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void detailsToolStripMenuItem1_Paint(object sender, PaintEventArgs e)
		{
			((ToolStripMenuItem)sender).Enabled = btnDetails.Enabled;
		}

		private void lvTasks_DragOver(object sender, DragEventArgs e)
		{
			// Accepts any drag as a copy; DragDrop then ignores data that is not a file list.
			e.Effect = DragDropEffects.Copy;
		}

		/// <summary>
		/// Files are queued in drop order. The first failure skips the rest and shows its message,
		/// and the field keeps the last path attempted.
		/// </summary>
		private void lvTasks_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

				if (files != null)
				{
					for (int i = 0; i < files.Length; i++)
					{
						this.fileName = files[i];
						TaskManagementEngine.Instance().AddTasksFromFile(this.fileName);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the tray icon, context menus and image list created with
			// this.components, so disposing it also removes them.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.msMenu = new System.Windows.Forms.MenuStrip();
            this.miFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.recentFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.miView = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.miStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.miTools = new System.Windows.Forms.ToolStripMenuItem();
            this.miOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.progressBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RepViewerNotification = new System.Windows.Forms.NotifyIcon(this.components);
            this.TrayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.OpenToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnCancel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDetails = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBottom = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressLable = new System.Windows.Forms.ToolStripStatusLabel();
            this.TaskImageList = new System.Windows.Forms.ImageList(this.components);
            this.lvTasks = new System.Windows.Forms.ListView();
            this.chStatus = new System.Windows.Forms.ColumnHeader();
            this.chCompletion = new System.Windows.Forms.ColumnHeader();
            this.chDetails = new System.Windows.Forms.ColumnHeader();
            this.chRepType = new System.Windows.Forms.ColumnHeader();
            this.chVMRFileName = new System.Windows.Forms.ColumnHeader();
            this.chDate = new System.Windows.Forms.ColumnHeader();
            this.TaskMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.msMenu.SuspendLayout();
            this.TrayMenu.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tsBottom.SuspendLayout();
            this.TaskMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // msMenu
            // 
            this.msMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFile,
            this.miView,
            this.miTools,
            this.miHelp});
            this.msMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.msMenu.Location = new System.Drawing.Point(0, 0);
            this.msMenu.Name = "msMenu";
            this.msMenu.Size = new System.Drawing.Size(903, 24);
            this.msMenu.TabIndex = 0;
            // 
            // miFile
            // 
            this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miOpen,
            this.recentFilesMenuItem,
            this.toolStripSeparator4,
            this.miExit});
            this.miFile.Name = "miFile";
            this.miFile.Size = new System.Drawing.Size(35, 20);
            this.miFile.Text = "&File";
            this.miFile.DropDownOpening += new System.EventHandler(this.miFile_DropDownOpening);
            // 
            // miOpen
            // 
            this.miOpen.Name = "miOpen";
            this.miOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.miOpen.Size = new System.Drawing.Size(163, 22);
            this.miOpen.Text = "&Open...";
            this.miOpen.Click += new System.EventHandler(this.miOpen_Click);
            // 
            // recentFilesMenuItem
            // 
            this.recentFilesMenuItem.Name = "recentFilesMenuItem";
            this.recentFilesMenuItem.Size = new System.Drawing.Size(163, 22);
            this.recentFilesMenuItem.Text = "Recent Files";
            this.recentFilesMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.recentFilesMenuItem_DropDownItemClicked);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(160, 6);
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Size = new System.Drawing.Size(163, 22);
            this.miExit.Text = "E&xit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miView
            // 
            this.miView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.detailsToolStripMenuItem1,
            this.miStatusBar});
            this.miView.Name = "miView";
            this.miView.Size = new System.Drawing.Size(41, 20);
            this.miView.Text = "&View";
            // 
            // detailsToolStripMenuItem1
            // 
            this.detailsToolStripMenuItem1.Image = global::ReportViewer.Properties.Resources.details;
            this.detailsToolStripMenuItem1.Name = "detailsToolStripMenuItem1";
            this.detailsToolStripMenuItem1.Size = new System.Drawing.Size(135, 22);
            this.detailsToolStripMenuItem1.Text = "&Details";
            this.detailsToolStripMenuItem1.Paint += new System.Windows.Forms.PaintEventHandler(this.detailsToolStripMenuItem1_Paint);
            this.detailsToolStripMenuItem1.Click += new System.EventHandler(this.btnDetails_Click);
            // 
            // miStatusBar
            // 
            this.miStatusBar.Checked = true;
            this.miStatusBar.CheckOnClick = true;
            this.miStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.miStatusBar.Name = "miStatusBar";
            this.miStatusBar.Size = new System.Drawing.Size(135, 22);
            this.miStatusBar.Text = "Status Bar";
            this.miStatusBar.Click += new System.EventHandler(this.miStatusBar_Click);
            // 
            // miTools
            // 
            this.miTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miOptions});
            this.miTools.Name = "miTools";
            this.miTools.Size = new System.Drawing.Size(44, 20);
            this.miTools.Text = "&Tools";
            // 
            // miOptions
            // 
            this.miOptions.Name = "miOptions";
            this.miOptions.Size = new System.Drawing.Size(134, 22);
            this.miOptions.Text = "&Options...";
            this.miOptions.Click += new System.EventHandler(this.miOptions_Click);
            // 
            // miHelp
            // 
            this.miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAbout});
            this.miHelp.Name = "miHelp";
            this.miHelp.Size = new System.Drawing.Size(40, 20);
            this.miHelp.Text = "&Help";
            // 
            // miAbout
            // 
            this.miAbout.Name = "miAbout";
            this.miAbout.Size = new System.Drawing.Size(185, 22);
            this.miAbout.Text = "&About Report Viewer";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // progressBarToolStripMenuItem
            // 
            this.progressBarToolStripMenuItem.Name = "progressBarToolStripMenuItem";
            this.progressBarToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // RepViewerNotification
            // 
            this.RepViewerNotification.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.RepViewerNotification.BalloonTipText = "Generating reports...";
            this.RepViewerNotification.BalloonTipTitle = "DalvaTra";
            this.RepViewerNotification.ContextMenuStrip = this.TrayMenu;
            this.RepViewerNotification.Icon = ((System.Drawing.Icon)(resources.GetObject("RepViewerNotification.Icon")));
            this.RepViewerNotification.Text = "DalvaTra";
            this.RepViewerNotification.Visible = true;
            this.RepViewerNotification.BalloonTipClicked += new System.EventHandler(this.RepViewerNotifycation_BalloonTipClicked);
            this.RepViewerNotification.MouseClick += new System.Windows.Forms.MouseEventHandler(this.RepViewerNotifycation_MouseClick);
            // 
            // TrayMenu
            // 
            this.TrayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenToolStripMenuItem1,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.TrayMenu.Name = "TrayMenu";
            this.TrayMenu.Size = new System.Drawing.Size(115, 54);
            // 
            // OpenToolStripMenuItem1
            // 
            this.OpenToolStripMenuItem1.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.OpenToolStripMenuItem1.Name = "OpenToolStripMenuItem1";
            this.OpenToolStripMenuItem1.Size = new System.Drawing.Size(114, 22);
            this.OpenToolStripMenuItem1.Text = "Open";
            this.OpenToolStripMenuItem1.Click += new System.EventHandler(this.OpenToolStripMenuItem1_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(111, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCancel,
            this.toolStripSeparator1,
            this.btnDetails,
            this.toolStripSeparator2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(903, 36);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnCancel
            // 
            this.btnCancel.Enabled = false;
            this.btnCancel.Image = global::ReportViewer.Properties.Resources.cancel;
            this.btnCancel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(43, 33);
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 36);
            // 
            // btnDetails
            // 
            this.btnDetails.Enabled = false;
            this.btnDetails.Image = global::ReportViewer.Properties.Resources.details;
            this.btnDetails.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDetails.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Size = new System.Drawing.Size(43, 33);
            this.btnDetails.Text = "&Details";
            this.btnDetails.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 36);
            // 
            // tsBottom
            // 
            this.tsBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.ProgressLable});
            this.tsBottom.Location = new System.Drawing.Point(0, 446);
            this.tsBottom.Name = "tsBottom";
            this.tsBottom.Size = new System.Drawing.Size(903, 22);
            this.tsBottom.TabIndex = 2;
            this.tsBottom.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(38, 17);
            this.lblStatus.Text = "Ready";
            // 
            // ProgressLable
            // 
            this.ProgressLable.Name = "ProgressLable";
            this.ProgressLable.Size = new System.Drawing.Size(0, 17);
            // 
            // TaskImageList
            // 
            this.TaskImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TaskImageList.ImageStream")));
            this.TaskImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.TaskImageList.Images.SetKeyName(0, "status_pending.png");
            this.TaskImageList.Images.SetKeyName(1, "status_inProgress.png");
            this.TaskImageList.Images.SetKeyName(2, "status_complete.png");
            this.TaskImageList.Images.SetKeyName(3, "status_warning.png");
            this.TaskImageList.Images.SetKeyName(4, "status_error.png");
            // 
            // lvTasks
            // 
            this.lvTasks.AllowDrop = true;
            this.lvTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chStatus,
            this.chCompletion,
            this.chDetails,
            this.chRepType,
            this.chVMRFileName,
            this.chDate});
            this.lvTasks.ContextMenuStrip = this.TaskMenu;
            this.lvTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvTasks.FullRowSelect = true;
            this.lvTasks.HideSelection = false;
            this.lvTasks.Location = new System.Drawing.Point(0, 60);
            this.lvTasks.MultiSelect = false;
            this.lvTasks.Name = "lvTasks";
            this.lvTasks.ShowItemToolTips = true;
            this.lvTasks.Size = new System.Drawing.Size(903, 386);
            this.lvTasks.SmallImageList = this.TaskImageList;
            this.lvTasks.TabIndex = 3;
            this.lvTasks.UseCompatibleStateImageBehavior = false;
            this.lvTasks.View = System.Windows.Forms.View.Details;
            this.lvTasks.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvTasks_MouseDoubleClick);
            this.lvTasks.SelectedIndexChanged += new System.EventHandler(this.lvTasks_SelectedIndexChanged);
            this.lvTasks.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvTasks_DragDrop);
            this.lvTasks.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvTasks_ColumnClick);
            this.lvTasks.DragOver += new System.Windows.Forms.DragEventHandler(this.lvTasks_DragOver);
            // 
            // chStatus
            // 
            this.chStatus.Text = "Status";
            this.chStatus.Width = 86;
            // 
            // chCompletion
            // 
            this.chCompletion.Text = "Progress";
            this.chCompletion.Width = 71;
            // 
            // chDetails
            // 
            this.chDetails.Text = "Details";
            this.chDetails.Width = 240;
            // 
            // chRepType
            // 
            this.chRepType.Text = "Report type";
            this.chRepType.Width = 110;
            // 
            // chVMRFileName
            // 
            this.chVMRFileName.Text = "File name";
            this.chVMRFileName.Width = 260;
            // 
            // chDate
            // 
            this.chDate.Text = "Date";
            this.chDate.Width = 128;
            // 
            // TaskMenu
            // 
            this.TaskMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cancelToolStripMenuItem,
            this.detailsToolStripMenuItem});
            this.TaskMenu.Name = "TaskMenu";
            this.TaskMenu.Size = new System.Drawing.Size(118, 48);
            // 
            // cancelToolStripMenuItem
            // 
            this.cancelToolStripMenuItem.Image = global::ReportViewer.Properties.Resources.cancel;
            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            this.cancelToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.cancelToolStripMenuItem.Text = "&Cancel";
            this.cancelToolStripMenuItem.Paint += new System.Windows.Forms.PaintEventHandler(this.cancelToolStripMenuItem_Paint);
            this.cancelToolStripMenuItem.Click += new System.EventHandler(this.cancelToolStripMenuItem_Click);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Image = global::ReportViewer.Properties.Resources.details;
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.detailsToolStripMenuItem.Text = "&Details";
            this.detailsToolStripMenuItem.Paint += new System.Windows.Forms.PaintEventHandler(this.detailsToolStripMenuItem_Paint);
            this.detailsToolStripMenuItem.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(903, 468);
            this.Controls.Add(this.lvTasks);
            this.Controls.Add(this.tsBottom);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.msMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msMenu;
            this.Name = "MainForm";
            this.Text = "DalvaTra";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.msMenu.ResumeLayout(false);
            this.msMenu.PerformLayout();
            this.TrayMenu.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tsBottom.ResumeLayout(false);
            this.tsBottom.PerformLayout();
            this.TaskMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}


}
