/*
 * Produces the raw data analysis report as an Excel file in two stages. generateImpl copies the
 * file's data set, and Generate builds per-root object-type counts into the ReportHistory.Context
 * kept in mContext. DoGenerate then runs ReportHistory analysis and correction over the copy and
 * writes "Summary" and "Data" worksheets with ExcelXmlWriter to an intermediate file.
 * RawDataExcelObjectModelEngine turns that file into the final report at the target path. If that
 * stage fails with anything but CancelException, the intermediate file is moved to the target and
 * opened, and a warning is raised instead of an error.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

using Utilities;
using static ReportWriters.Utils;
using DataSets;

using CarlosAg.ExcelXmlWriter;

namespace ReportWriters {
	class ReportRawDataExcel : ReportFormatterBase {

		private const string CAPTION = "Raw data analysis report_datasource";

		private ExcelObjectModelEngine m_ExcObjModelEngine = new ExcelObjectModelEngine();
		/// <summary>
		/// Replaced by each Generate call and read by DoGenerate and the worksheet builders, so it
		/// holds state for a single report run and Generate must run first.
		/// </summary>
		private ReportHistory.Context mContext = null;

		/// <summary>
		/// Kept from generateImpl so that Generate, DoGenerate and the second stage report progress
		/// without passing the notificator along.
		/// </summary>
		private Notificator m_Notificator;

		protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName) {

			// A null or empty id list stops generation before any file is written.
			if ((m_ReportIds == null) || (m_ReportIds.Count == 0))
				throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");

			m_Notificator = notificator;

			// The intermediate file sits in the target's folder and is named from CAPTION rather
			// than the report name; the second stage writes the final report to i_TargetFileName.
			string file_path_name = Utils.GenerateReportFileName(
				Path.GetDirectoryName(i_TargetFileName),
				CAPTION,
				getFileExtension(),
				"xlsx"
				);

			Logger.LogString("Raw Data Source File: " + file_path_name);

			// CorrectDataSet rewrites link values, so the report works on its own copy of the
			// file's data set, which the file's other tasks share.
			DataSetVi ds = new DataSetVi();
			ds.Merge(m_File.DataSet);
			Generate(ds, file_path_name);

			try {
				RawDataExcelObjectModelEngine RDEXObjModEngine = new RawDataExcelObjectModelEngine(m_ReportName, m_Notificator);
				RDEXObjModEngine.CreateRawDataReport(file_path_name, i_TargetFileName);
				m_Notificator.FireSuccess(m_ReportName + " successfully generated.");
			} catch (CancelException e) {
				throw e;
			} catch (Exception e) {
				// Fallback: the plain ExcelXmlWriter file is moved to the target name, so the user
				// still gets the data, just without the custom template.
				if (File.Exists(file_path_name)) 
					File.Move(file_path_name, i_TargetFileName);
				// Only a Win32Exception from opening the document is turned into a warning; any
				// other exception from OpenDocument propagates.
				try {
					// open report in Excel and notify the user that the custom template cannot be used
					Utils.OpenDocument(i_TargetFileName);
				} catch (Win32Exception e3) {
					m_Notificator.FireWarning(e3.Message);
				}
				m_Notificator.FireWarning("Some problem with your Excel application. Unable to leverage the custom raw data report template. Details: " + e.Message);				
			}

		}

		/// <summary>
		/// Static so the type id can be read without an instance; getType returns the same value.
		/// </summary>
		public static Guid GetFormatterType() {
			return DataSetOptions.RowDataExcelGUID;
		}

		protected override Guid getType() {
			return GetFormatterType();
		}

		protected override string getFileExtension() {
			return "xls";
		}

		/// <summary>
		/// generateImpl does not use this name; it builds its own intermediate name from the target
		/// folder and CAPTION.
		/// </summary>
		protected override string generateReportFileName() {
			return Utils.GenerateReportFileName(Utils.CreateReportsFolder(m_ReportFolder), m_ReportName, getFileExtension(), "xlsx");
		}

		/// <summary>
		/// Fills mContext.m_objTypeCount with one CMObjectSummary per RootKey. For each object
		/// type, the first Count seen becomes the "before" count and gets an empty "after" counter;
		/// later rows with the same root and type are ignored. Example: rows (R1, VM, 5), (R1, VM,
		/// 7), (R1, Host, 2) give R1 → VM 5, Host 2.
		/// </summary>
		private void Generate(DataSetVi ds, string fileName) {
			if (string.IsNullOrEmpty(fileName)) throw new ArgumentException("Failed in generate Change Management report because file name is null or empty.");
			const string msg = "Initializing.";
			m_Notificator.FireRunning(msg, msg, 0);
			this.mContext = new ReportHistory.Context();
			// Overwritten from each row before it is used; the initial VM value is never read.
			VIObjectType objectType = VIObjectType.VM;
			try {
				foreach (DataSetVi.DataTableObjectTypeSummaryRow row in ds.DataTableObjectTypeSummary) {
					// A failure on any row, such as a bad cast of ObjectType, is wrapped in
					// InvalidOperationException and ends the whole report.
					try {
						objectType = (VIObjectType)row.ObjectType;
						if (!this.mContext.m_objTypeCount.ContainsKey(row.RootKey)) {
							this.mContext.m_objTypeCount.Add(row.RootKey, new ReportHistory.CMObjectSummary());
							this.mContext.m_objTypeCount[row.RootKey].ObjectKey = row.RootKey;
							this.mContext.m_objTypeCount[row.RootKey].ObjectName = row.RootName;
						}
						if (!this.mContext.m_objTypeCount[row.RootKey].ObjectTypeCountBefore.ContainsKey(objectType)) {
							this.mContext.m_objTypeCount[row.RootKey].ObjectTypeCountBefore.Add(objectType, row.Count);
							this.mContext.m_objTypeCount[row.RootKey].ObjectTypeCountAfter.Add(objectType, new ReportHistory.CMObjectCounter());
						}
					} catch (Exception ex) {
						throw new InvalidOperationException("Failed in generating Change Management report.", ex);
					}
				}
			} catch {
				throw;
			}
			m_Notificator.FireRunning(100);
			DoGenerate(ds, fileName);
		}

		/// <summary>
		/// The order matters. Styles are registered first so later cells can name them.
		/// AnalyzeDataSet fills the list from ds and mContext, then CorrectDataSet rewrites ds,
		/// which is why generateImpl passes in a copy. Only after that are the summary and data
		/// sheets built.
		/// </summary>
		private void DoGenerate(DataSetVi ds, string fileName)
		{
			string msg = "Generating " + m_ReportName;
			m_Notificator.FireRunning(msg, msg, 0);
			Workbook book = new Workbook();
			CellStyles.AddStyles(book, new CellStylesLibChangeManagement());
			List<ReportHistory.CMObject> list = new List<ReportHistory.CMObject>();
			ReportHistory.AnalyzeDataSet(ds, this.mContext, list, false);
			ReportHistory.CorrectDataSet(ds, this.mContext, list);
			string rootName = DataSetOptions.GetRootNameFromDatatable(ds);
			CreateSummaryWorksheet(list, book, rootName);
			CreateDataWorksheet(list, ds.DataTableDates, book);
			// Any existing file of that name is deleted before Save writes the new workbook.
			if (File.Exists(fileName)) File.Delete(fileName);
			book.Save(fileName);
		}

		/// <summary>
		/// The "Objects" heading spans seven columns (MergeAcross 6 adds six to its own). The table
		/// sums the "before" counts of each type across all roots: root A with VM 5 and root B with
		/// VM 3 give a single row "VM 8". The date uses the current culture's format.
		/// </summary>
		private void WriteObjectsSummaryTable(Worksheet worksheet, ReportHistory.Context theContext)
		{
			WorksheetRow row = worksheet.Table.Rows.Add();
			WorksheetCell cell ;

			cell = row.Cells.Add("Objects", DataType.String, CellStylesLibChangeManagement.BoldCalibri);
			cell.MergeAcross = 6;
			string dateString = theContext.endDate.ToString(DateTimeFormatInfo.CurrentInfo);
			row = worksheet.Table.Rows.Add();
			cell = row.Cells.Add("Type", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Count as of " + dateString, DataType.String, CellStylesLibChangeManagement.Bottom2Border);

			Dictionary<VIObjectType, int> totalOType = new Dictionary<VIObjectType, int>();
			foreach (KeyValuePair<string, ReportHistory.CMObjectSummary> kvp in theContext.m_objTypeCount) {
				foreach (KeyValuePair<VIObjectType, int> kvp2 in kvp.Value.ObjectTypeCountBefore) {
					if (!totalOType.ContainsKey(kvp2.Key)) totalOType.Add(kvp2.Key, 0);
					totalOType[kvp2.Key] = totalOType[kvp2.Key] + kvp2.Value;
				}
				
			}

			foreach (KeyValuePair<VIObjectType, int> kvp2 in totalOType) {
				row = worksheet.Table.Rows.Add();
				cell = row.Cells.Add(kvp2.Key.ToString(), DataType.String, CellStylesLibChangeManagement.Default); 
				cell = row.Cells.Add(kvp2.Value.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
			}
		}

		/// <summary>
		/// AnalyzeObjectByLocation receives the object list and mContext after the title is written
		/// and before the counts table is read from mContext.
		/// </summary>
		private void CreateSummaryWorksheet(List<ReportHistory.CMObject> lsCMObjects, Workbook workBook, string root) {
		
			Worksheet worksheet = workBook.Worksheets.Add("Summary");

			ReportHistory.AddWorksheetTitle(
				worksheet,
				this.mContext,
				"Raw Data Analysis Report",
				root,
				false);
			
			ReportHistory.AnalyzeObjectByLocation(lsCMObjects, this.mContext);
			WriteObjectsSummaryTable(worksheet, this.mContext);
		}

		/// <summary>
		/// Writes one row per property detail of each object across eight columns. num starts at 1
		/// for the header row, so after N detail rows it holds N + 1, the last row's index.
		/// </summary>
		private void CreateDataWorksheet(List<ReportHistory.CMObject> lsCMObjects, DataSetVi.DataTableDatesDataTable datesTable, Workbook workBook) {
			int num = 1;
			Worksheet worksheet = workBook.Worksheets.Add("Data");
			WorksheetRow row = null;
			WorksheetCell cell = null;
			row = worksheet.Table.Rows.Add();
			cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("ObjectType", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Property name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Property index", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Date", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			cell = row.Cells.Add("Value", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
			foreach (ReportHistory.CMObject cmObject in lsCMObjects) {
				foreach (ReportHistory.CMObject.PropertyDetail propertyDetail in cmObject.PropertyDetails) {
					row = worksheet.Table.Rows.Add();
					cell = row.Cells.Add(cmObject.RootName, DataType.String, CellStylesLibChangeManagement.Default);
					cell = row.Cells.Add(cmObject.LocationName, DataType.String, CellStylesLibChangeManagement.Default);
					cell = row.Cells.Add(cmObject.HistoryObjectRow.Type, DataType.String, CellStylesLibChangeManagement.Default);
					cell = row.Cells.Add(cmObject.Name_, DataType.String, CellStylesLibChangeManagement.Default);
					cell = row.Cells.Add(propertyDetail.FriendlyName_, DataType.String, CellStylesLibChangeManagement.Default);
					// An index of zero or below leaves the cell blank, keeping the eight columns
					// aligned.
					if (propertyDetail.propertyIndex > 0) 
						cell = row.Cells.Add(propertyDetail.propertyIndex.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
					else 
						cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
					string value = "";
					DataType type = DataType.String;
					string style = "";
					// A property whose ModificationID has no date row aborts the whole report
					// rather than writing a row without a date.
					DataSetVi.DataTableDatesRow dataTableDatesRow = datesTable.FindByID(propertyDetail.ModificationID);
					if (dataTableDatesRow == null) throw new InvalidOperationException("Failed in getting modification date by id: '" + propertyDetail.ModificationID + "'.");
					// The date is written in sortable "s" form with DateTime type and the dateTime
					// style.
					cell = row.Cells.Add(dataTableDatesRow.Date.ToString("s"), DataType.DateTime, CellStylesLibChangeManagement.dateTime);
					// ConvertXmlValue supplies both the text and the cell type, and
					// GetXmlCellStyle picks the style from that type, so each value cell can carry
					// its own type.
					ReportHistory.ConvertXmlValue(propertyDetail.Value.Value, out value, out type);
					ReportHistory.GetXmlCellStyle(type, out style);		
					cell = row.Cells.Add(value, type, style);
					num++;
				}
			}

			// Example: three detail rows leave num at 4, giving "R1C1:R4C8", which covers the
			// header and data over all eight columns.
			worksheet.AutoFilter.Range = string.Format("R1C1:R{0}C{1}", num, 8);
			worksheet.Options.Selected = true;
			// The split below row 1 keeps the header visible while the data scrolls.
			worksheet.Options.FreezePanes = true;
			worksheet.Options.SplitHorizontal = 1;
			worksheet.Options.TopRowBottomPane = 1;
			worksheet.Options.ActivePane = 2;
		}

	}
}
