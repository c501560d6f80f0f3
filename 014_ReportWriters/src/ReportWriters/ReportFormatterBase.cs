/*
 * Supplies the shared flow for report formatters. The explicit IReportFormatter.Generate validates
 * its input, stores the name, folder, ids and reader in protected fields, reports progress 0, and
 * calls the subclass's generateImpl. The target file name passed to generateImpl is built from the
 * folder, the name and the subclass's extension. A lock on a per-instance object serializes
 * Generate calls on one formatter, since they write these shared fields. Progress reaches handlers
 * of the interface's OnProgress event through the raiseProgress overloads.
 */
using System;
using System.Collections.Generic;

using Cyleno.Vmr;
using Utilities;

using Excel = Microsoft.Office.Interop.Excel;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace ReportWriters
{
    /// <summary>
    /// The class that represents the base interface for all report classes.
    /// </summary>
    public abstract class ReportFormatterBase : IReportFormatter
    {
        protected List<string>  m_ReportIds = new List<string>();           // Specify the list of the report Id's for one particular report.
        protected string        m_ReportName = "";                          // The name of the report
        protected string        m_ReportFolder = string.Empty;              // Specify report savefolder

        #region implementation of IReportFormatter interface

        /// <summary>
        /// Explicit event accessors forward subscriptions to the private progressDelegate field
        /// that raiseProgress invokes.
        /// </summary>
        event FormatterProgressDelegate IReportFormatter.OnProgress
        {
            add { progressDelegate += value; }
            remove { progressDelegate -= value; }
        }

        void IReportFormatter.Generate(Notificator notificator, string i_ReportName, List<string> i_ReportIds, VmrReader i_File, string reportFolder)
        {
            lock (m_GenerateLock)
            {
                // Throws a bare ArgumentException when the ids are null or empty or the reader is
                // null; the name and folder are not checked.
                if (null == i_ReportIds || 0 == i_ReportIds.Count || null == i_File)
                    throw new ArgumentException();

                m_ReportName        = i_ReportName;
                m_ReportFolder      = reportFolder;
                m_ReportIds.AddRange(i_ReportIds.ToArray());
                m_File              = i_File;

                raiseProgress(0.0f);
                // The target name is computed from the fields just stored, before generateImpl
                // runs; subclasses may override generateReportFileName to change it.
                generateImpl(notificator, m_ReportName, generateReportFileName());
            }    // lock
        }

        System.Guid IReportFormatter.Type
        {
            get { return getType(); }
        }

        string IReportFormatter.FileExtension
        {
            get { return getFileExtension(); }
        }

        #endregion

        #region Abstract methods

        protected abstract void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName);

        protected abstract Guid getType();

        protected abstract string getFileExtension();

        #endregion

        #region private members

        protected void raiseProgress(float i_Progress)
        {
            raiseProgress(null, null, i_Progress);
        }

        protected void raiseProgress(string i_Message, float i_Progress)
        {
            raiseProgress(i_Message, null, i_Progress);
        }

        /// <summary>
        /// Does nothing when there are no handlers; null messages are sent as empty strings, so
        /// handlers never receive null text.
        /// </summary>
        protected void raiseProgress(string i_Message, string i_DetailedMessage, float i_Progress)
        {
            if (null != progressDelegate)
	        {
                progressDelegate(this, new FormatterProgressEventArgs(i_Message != null ? i_Message : string.Empty, i_DetailedMessage != null ? i_DetailedMessage : string.Empty, i_Progress));
	        }
        }

        protected virtual string generateReportFileName()
        {
            return Utils.GenerateFileName_(m_ReportFolder, m_ReportName, getFileExtension());
        }

        #endregion

        #region abstract data

        protected VmrReader m_File;

        #endregion

        #region private data

        private FormatterProgressDelegate   progressDelegate;
        object                              m_GenerateLock      = new object();

        #endregion
    }

}
