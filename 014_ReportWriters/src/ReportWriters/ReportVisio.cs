/*
 * Produces the Visio form of a report. It sets Visio custom properties from the loaded data set,
 * then hands generation to VisioStarter, which writes into the report folder.
 */
using System;
using DataSets;
using System.IO;
using Microsoft.Office.Interop.Visio;
using Utilities;

namespace ReportWriters
{
    internal class ReportVisio : ReportFormatterBase
    {
        #region Overriden Methods

        protected override void generateImpl(Notificator notificator,
            String i_ReportName, String i_TargetFileName)
        {
            // Report ids must be present even though they aren't passed on; a null or empty set
            // stops here before Visio is touched.
            if ((null == m_ReportIds) || (0 == m_ReportIds.Count))
            {
                throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");
            }
            try
            {
                // Custom properties are set first from a wrapper over the file's data set; the
                // report is then generated under the file's name.
                VisioReport.VisioStarter.InitializeVisioCustomProperties(new DataSetOptionsReporterWrapper(m_File.DataSet));
                VisioReport.VisioStarter.GenerateReport(notificator,
                    m_File.Name, m_ReportFolder);
            }
            catch (FileNotFoundException exc)
            {
                // A missing file here is taken to mean Visio is unavailable, so the message is
                // logged and replaced by a user-facing error.
                Logger.LogString(exc.Message);
                throw new ApplicationException("Can't open Visio. Please check if it is installed on your computer and works properly. You may have to reinstall the program.");
            }

        }

        public static Guid GetFormatterType() { return DataSets.DataSetOptions.VisioReportGUID; }
        protected override Guid getType() { return GetFormatterType(); }
        protected override String getFileExtension() { return "vsd"; }

        #endregion
    }
}
