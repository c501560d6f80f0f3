/*
 * Writes an inventory report as an RTF file by passing the loaded data set to RTFPDFWriter in RTF
 * mode, after rejecting a missing or empty report id list.
 */
using System.Text;

using DataSets;
using Utilities;

namespace ReportWriters
{	
	internal class ReportInventoryWord : ReportFormatterBase
	{
		protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName)
		{
			// checks
			if (m_ReportIds == null || m_ReportIds.Count == 0)
				throw new System.InvalidOperationException("Failed in generating report because report ids array is null or empty.");

			// Nothing is appended before the writer receives this header builder.
			StringBuilder headerBuilder = new StringBuilder();

			RTFPDFWriter rtfPDFWriter = new RTFPDFWriter(notificator, m_File.DataSet, RTFPDFFormat.RTF, ReportType.Normal, i_TargetFileName, headerBuilder);
			rtfPDFWriter.GenerateReport();
		}

		public static System.Guid GetFormatterType()
		{ 
			return DataSetOptions.InventoryWordGUID; 
		}

		/// <summary>
		/// Delegates to the static method so both report the same GUID.
		/// </summary>
		protected override System.Guid getType() { return GetFormatterType(); }

		protected override string getFileExtension() { return "rtf"; }
	}
}
