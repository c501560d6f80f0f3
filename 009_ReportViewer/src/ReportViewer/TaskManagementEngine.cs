/*
 * Queues report-generation tasks built from a report file and runs them one after another on a
 * background thread. AddTasksFromFile opens the file, writes configured options into its data set,
 * groups the report rows into report sets and enqueues one ReportTask per set. Each task takes its
 * own reference to the file through AddRef. One generation thread drains the shared static queue
 * under m_SyncLock, and the m_IsGenerating flag decides whether a new thread must be started. Each
 * task reports its progress through its own notificator, and AllTaskCompletedEv is raised once the
 * queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cyleno.Vmr;
using System.Windows.Forms;
using VisioReport;
using GUIUtils;
using ReportViewer.Properties;

namespace ReportViewer
{
	internal class TaskManagementEngine
	{
		#region Events, Delegates
		public delegate void AllTaskCompletedEvHandler();

		public delegate void StartGenerationEvHandler();

		public event AllTaskCompletedEvHandler AllTaskCompletedEv;
		public event StartGenerationEvHandler StartGeneration;
		#endregion

		#region Subclasses
		/// <summary>
		/// Generate wraps generateImpl so that an exception from a task becomes a notification
		/// instead of leaving the generation loop.
		/// </summary>
		internal abstract class ReportTaskBase
		{
			private string m_ID;
			protected Utilities.Notificator m_Notificator;

			public abstract string Name { get; }

			protected abstract bool generateImpl();

			protected ReportTaskBase(string I_ID)
			{
				m_ID = I_ID;
				// Every notification from this task is tagged with its ID.
				m_Notificator = new Utilities.Notificator(m_ID);
			}
			public string ID
			{
				get
				{
					return m_ID;
				}
			}
			public void Generate()
			{
				try
				{
					m_Notificator.FireRunning("Starting generation", "Starting generation", 0);
					// The bool returned by generateImpl is not used; the outcome reaches listeners
					// only as notifications.
					this.generateImpl();
				}
				catch (Utilities.CancelException ce)
				{
					//task execution was interrupted
					m_Notificator.FireWarning(ce.Message);
				}
				catch (Exception e)
				{
					// The exception is not rethrown, so doGenerateTasks goes on with the next
					// queued task.
					m_Notificator.FireError(e.Message);
				}
			}
			public void NotifyAboutPending()
			{
				m_Notificator.FirePending(String.Empty);
			}
			public void NotifyAboutError(string errMsg)
			{
				m_Notificator.FireError(errMsg);
			}
		}

		/// <summary>
		/// Generates one report set from one file, using the formatter that the factory returns for
		/// the set's report type.
		/// </summary>
		internal class ReportTask : ReportTaskBase
		{
			protected VmrReader m_VmrFile;
			protected DataSets.DataSetOptions.ReportSet m_ReportSet;
			protected ReportWriters.ReportFormattersFactory m_ReportFactory;

			internal ReportTask(string i_ID, VmrReader i_VmrFile, DataSets.DataSetOptions.ReportSet i_ReportSet, ReportWriters.ReportFormattersFactory i_ReportFactory)
				: base(i_ID)
			{
				m_VmrFile = i_VmrFile;
				m_ReportSet = i_ReportSet;
				m_ReportFactory = i_ReportFactory;
			}

			protected override bool generateImpl()
			{
				// A set with no report IDs fails here, and Generate turns the exception into an
				// error notification.
				if (m_ReportSet == null || m_ReportSet.ReportIDs.Count == 0)
					throw new InvalidOperationException("Failed in generating report '" + this.Name + "' because it contains no reports.");

				ReportWriters.IReportFormatter frm = m_ReportFactory.TryCreateFormatter(m_ReportSet.ReportType);

				if (frm == null)
					throw new Exception(
						string.Format("Unknown report type. ({0})",
						m_ReportSet.ReportType));

				// The handler is removed in the finally block, so the formatter no longer holds it
				// whether Generate returns or throws.
				frm.OnProgress += new ReportWriters.FormatterProgressDelegate(this.OnFormatterProgress);
				try
				{
					frm.Generate(m_Notificator, m_ReportSet.Name, m_ReportSet.ReportIDs, m_VmrFile, GUIVIAPI.Config.m_ReportsFolder);
				}
				finally
				{
					frm.OnProgress -= new ReportWriters.FormatterProgressDelegate(this.OnFormatterProgress);
				}

				// Balances the AddRef taken in AddReportTask when this task was queued.
				m_VmrFile.Release();

				return true;
			}

			private void OnFormatterProgress(object i_Sender, ReportWriters.FormatterProgressEventArgs i_Args)
			{
				// Formatter progress is forwarded as a running notification, with the progress
				// value cast to int.
				m_Notificator.FireRunning(i_Args.Message, i_Args.DetailedMessage, (int)i_Args.Progress);
			}

			public override string Name
			{
				get { return m_ReportSet.Name; }
			}

			public string ReportFileName
			{
				get
				{
					return this.m_VmrFile.Name;
				}
			}
		}
		#endregion

		#region Fields, Properties
		/// <summary>
		/// The queue and map are static, so they are shared by every caller of Instance. The queue
		/// is accessed under m_SyncLock, and m_AllTasks keeps every task ever added so that
		/// GetReportTaskByID can find it.
		/// </summary>
		private static Queue<ReportTaskBase> m_TaskQueue = new Queue<ReportTaskBase>();
		private static Dictionary<string, ReportTaskBase> m_AllTasks = new Dictionary<string, ReportTaskBase>();

		private static bool m_IsGenerating = false;
		private static object m_SyncLock = new Object();

		/// <summary>
		/// Task IDs and the IDs of error entries in AddError come from this one counter, so the two
		/// never share a number.
		/// </summary>
		private static int m_iLastID = 0;

		private static TaskManagementEngine m_Instance = null;

		private Thread generationThread;

		protected ReportWriters.ReportFormattersFactory m_ReportFactory = new ReportWriters.ReportFormattersFactory();

		public static bool IsGenerating
		{
			get
			{
				return m_IsGenerating;
			}
		}
		#endregion

		#region Constructor
		private TaskManagementEngine()
		{
		}

		/// <summary>
		/// Double-checked locking: the second null check inside the lock stops two threads from
		/// both creating an instance.
		/// </summary>
		public static TaskManagementEngine Instance()
		{
			if (m_Instance == null)
			{
				lock (m_SyncLock)
				{
					if (m_Instance == null)
					{
						m_Instance = new TaskManagementEngine();					
					}
				}
			}

			return m_Instance;
		}
		#endregion

		#region Task generation loop
		private static void doGenerateTasks()
		{
			while (true)
			{
				// The loop ends once the queue is empty. The flag is cleared under the same lock,
				// so tasks enqueued after this check start a new generation thread.
				ReportTaskBase oTask;
				lock (m_SyncLock)
				{
					if (m_TaskQueue.Count == 0)
					{
						m_IsGenerating = false;
						break;
					}
					oTask = m_TaskQueue.Dequeue();
				}
				// Generate runs outside the lock, so callers can enqueue more tasks while a report
				// is being written.
				oTask.Generate();
			}

			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			
			// The flag is cleared before the completion event fires, so a handler that adds more
			// files starts a new generation thread.
			// The event is raised on the background generation thread, not on the UI thread.
			if (m_Instance.AllTaskCompletedEv != null)
				m_Instance.AllTaskCompletedEv();
		}
		/// <summary>
		/// The flag is set before the thread starts, so AddTasksFromFile calls made while the queue
		/// is being drained only enqueue work.
		/// </summary>
		private void GenerateTasks()
		{
			m_IsGenerating = true;

			generationThread = new Thread(doGenerateTasks);
			generationThread.IsBackground = true;
			generationThread.Start();
		}
		#endregion

		private string ERROR_REPORT_NAME
		{
			get
			{
				return DataSets.DataSetOptions.InventoryWordReportSet.Name;
			}
		}
		private void AddError(string sErr)
		{
			// If m_iLastID is 3, the error gets ID "3" and the next task or error gets "4".
			string sID = m_iLastID.ToString();
			m_iLastID++;
			Utilities.Notificator.FireError(sID, sErr);
		}
		internal static ReportTask GetReportTaskByID(string id)
		{
			ReportTaskBase tsk;
			m_AllTasks.TryGetValue(id, out tsk);
			// Returns null both for an unknown ID and for a task that is not a ReportTask.
			if (tsk != null && tsk is ReportTask)
				return (ReportTask)tsk;
			return null;
		}
		private void AddReportTask(DataSets.DataSetOptions.ReportSet reportSet, VmrReader i_File)
		{
			if (reportSet.ReportIDs.Count == 0)
				throw new ArgumentException("Failed in adding report task, because no reports in task.");

			string sID = m_iLastID.ToString();
			// The ID is taken before the counter is incremented. AddRef gives the task its own
			// reference, which it releases after a successful generation.
			ReportTask tsk = new ReportTask(sID, i_File.AddRef(), reportSet, m_ReportFactory);
			lock (m_SyncLock)
			{
				m_TaskQueue.Enqueue(tsk);
			}
			// Dictionary.Add throws on a duplicate key; the counter is incremented after each add,
			// so each new ID is unused.
			m_AllTasks.Add(sID, tsk);

			m_iLastID++;

			// Listeners see the pending state only after the task is already queued.
			tsk.NotifyAboutPending();
		}
        private void RemoveFileNameFromSettings(string FileName)
        {
            Settings set = ReportViewer.Properties.Settings.Default;
            System.Collections.Specialized.StringCollection strCol = set.LastFiles;
            strCol.Remove(FileName);

        }
		private void AddFileNameToSettings(string fName)
		{
			Settings set = ReportViewer.Properties.Settings.Default;
			System.Collections.Specialized.StringCollection strCol = set.LastFiles;
			if (strCol == null) strCol = new System.Collections.Specialized.StringCollection();
			strCol.Remove(fName);

			// Keeps at most five recent names, with the newest last. Opening c when the list is
			// a,b,c,d,e gives a,b,d,e,c. Opening f when the list is a,b,c,d,e drops a and gives
			// b,c,d,e,f.
			if (strCol.Count >= 5)
				strCol.RemoveAt(0);
			strCol.Add(fName);

			set.LastFiles = strCol;
			set.Save();
		}
		/// <summary>
		/// Rows whose ID belongs to a predefined set of the same type are gathered into one output
		/// set carrying that set's ID and name. Any other row gets a new set of its own, named by
		/// its label. For example, rows A and B in predefined set S plus row C in none give two
		/// sets: S{A,B} and a new set {C}.
		/// </summary>
		private void GenerateReportSets(DataSets.DataSetVi dsVi, out List<DataSets.DataSetOptions.ReportSet> theReports)
		{
			theReports = new List<DataSets.DataSetOptions.ReportSet>();
			for (int i = 0; i < dsVi.DataTableReports.Rows.Count; i++)
			{
				DataSets.DataSetVi.DataTableReportsRow reportRow = (DataSets.DataSetVi.DataTableReportsRow)dsVi.DataTableReports.Rows[i];

				Guid reportTyp = DataSets.DataSetOptions.GetReportType(dsVi, reportRow.ReportId);
				if (reportTyp == Guid.Empty)
					throw new InvalidOperationException("Failed in getting report type for report id: '" + reportRow.ReportId + "'.");

				// A predefined set matches only if both its report type and its ID list agree with
				// the row.
				DataSets.DataSetOptions.ReportSet dsRepSet = DataSets.DataSetOptions.ReportSets.Find(
							delegate(DataSets.DataSetOptions.ReportSet candidate)
							{
								return candidate.ReportType == reportTyp && candidate.ReportIDs.FindIndex(delegate(string repId){ return repId == reportRow.ReportId;}) >= 0;
							});

				DataSets.DataSetOptions.ReportSet repSet = null;

				if (dsRepSet == null)
				{
					repSet = new DataSets.DataSetOptions.ReportSet(reportTyp, reportRow.Label, reportRow.ReportId);
					theReports.Add(repSet);
				}
				else
				{
					repSet = theReports.Find(delegate(DataSets.DataSetOptions.ReportSet set) { return set.ID == dsRepSet.ID; });
					if (repSet != null)
					{
						repSet.ReportIDs.Add(reportRow.ReportId);
					}
					else
					{
						repSet = new DataSets.DataSetOptions.ReportSet(dsRepSet.ID, reportTyp, dsRepSet.Name, reportRow.ReportId);
						theReports.Add(repSet);
					}
				}
			}
		}
		/// <summary>
		/// Read set of report tasks from the file and add it to the queue of generation
		/// </summary>
		/// <param name="FileName"></param>
		public void AddTasksFromFile(string FileName)
		{
			DataSets.DataSetVi dsVi = null;

			// The name is recorded before the file is opened and removed again in either catch
			// block if opening fails.
			AddFileNameToSettings(FileName);

			VmrReader oFile = null;
			try
			{
				oFile = new VmrReader(FileName);
				dsVi = oFile.DataSet;
			}
			catch (VmrReader.VmrCurruptedException ex)
			{
                RemoveFileNameFromSettings(FileName);
 			    string err = "Wrong format. " + FileName + " is not a correct Cyleno Report file";
				AddError(err);
				// Both failure paths post an error notification and then throw, so no tasks are
				// queued for this file.
				throw new Exception(err, ex);
			}
			catch (System.Exception ex)
			{
				RemoveFileNameFromSettings(FileName);
				AddError(ex.Message);
				throw ex;
			}

			// Configured options are written into the loaded data set before the report sets and
			// tasks are built from it.
			if (!String.IsNullOrEmpty(GUIVIAPI.Config.m_ReportTitle))
				DataSets.DataSetOptions.ReportCaptionToDatatable(dsVi, GUIVIAPI.Config.m_ReportTitle);

			CalloutsVisibilityStateToDataSet(dsVi);
			CustPaperSizeToDataSet(dsVi);

			List<DataSets.DataSetOptions.ReportSet> theReportSets = null;

			GenerateReportSets(dsVi, out theReportSets);

			foreach (DataSets.DataSetOptions.ReportSet repSet in theReportSets)
				AddReportTask(repSet, oFile);

			// StartGeneration is raised on the calling thread before the generation thread is
			// started.
			if (!m_IsGenerating)
			{
				if (StartGeneration != null)
					StartGeneration();
				GenerateTasks();
			}
			// Drops this method's reference to the file; each queued task holds its own from
			// AddRef.
			oFile.Release();
		}

		/// <summary>
		/// Adds choice of custom paper size into the data set
		/// </summary>
		/// <param name="dsVi"></param>
		private void CustPaperSizeToDataSet(DataSets.DataSetVi dsVi)
		{
			// Only these two states write a paper size; any other state leaves the data set's
			// paper size as it is.
			if (GUIVIAPI.Config.m_CustPaperSizeState == GUIVIAPI.CustPaperSizeState.UseCustomPaperSize)
				DataSets.DataSetOptions.VisioPaperSizeToDatatable(dsVi,
					VisioHelper.IndexToPaperSize(GUIVIAPI.Config.PaperSizeIndex));
			
			if (GUIVIAPI.Config.m_CustPaperSizeState == GUIVIAPI.CustPaperSizeState.DoNotUseCustomPaperSize)
				DataSets.DataSetOptions.VisioPaperSizeToDatatable(dsVi,
					VisioHelper.UnknownPaperSize);
		}

		/// <summary>
		/// Adds choice of Page Callouts visibility into the data set
		/// </summary>
		/// <param name="dsVi">Dataset containg information to generation</param>
		private void CalloutsVisibilityStateToDataSet(DataSets.DataSetVi dsVi)
		{
			// UseFromVmr keeps the file's own setting; otherwise callouts are enabled only for
			// Show.
			if (GUIVIAPI.Config.m_CalloutsVisibilityState == GUIVIAPI.CalloutsVisibilityState.UseFromVmr)
				return;

			DataSets.DataSetOptions.UseCalloutsToDatatable(dsVi,
				(GUIVIAPI.Config.m_CalloutsVisibilityState == GUIVIAPI.CalloutsVisibilityState.Show));
		}

	}
}
