/*
 * Produces the storage capacity report as Excel-readable XML. generateImpl first checks that
 * report ids were chosen. It then builds an ExcelReportConfig for a storage report and hands the
 * loaded data set to XMLWriter.
 */
using System;
using System.IO;
using System.Data;

using Cyleno.Vmr;

using Utilities;

namespace ReportWriters
{
	class ReportStorageCapacityExcel : ReportFormatterBase
    {
		protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName)
        {
            // A null or empty id list stops the run before any output is written.
            if (m_ReportIds == null || m_ReportIds.Count == 0)
                throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");

            ExcelReportConfig cfg = new ExcelReportConfig();
            cfg.bInventoryReport = false;// true - is not important
            cfg.bStorageReport = true;
            // Only the folder of the target file is used here, to derive the path information for
            // the Excel output.
            cfg.PathInfo = Utils.GeneratePathInfoForExcel_(Path.GetDirectoryName(i_TargetFileName));

            XMLWriter xmlWriter = new XMLWriter(m_File.DataSet, notificator, cfg);
            xmlWriter.GenerateReport();
        }

        /// <summary>
        /// GUID of formatter - ReportType property stores here
        /// </summary>
		public static Guid GetFormatterType()
		{
			return DataSets.DataSetOptions.StorageCapacityExcelGUID;
		}
		protected override Guid getType()
		{
			return GetFormatterType();
		}

        protected override string getFileExtension()
        { return "xml"; }
    }
}
