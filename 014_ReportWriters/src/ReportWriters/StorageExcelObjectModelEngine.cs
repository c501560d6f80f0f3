/*
 * Builds the storage report through Excel interop. CreateStorageReport starts Excel, converts the
 * ExcelXmlWriter matrix file into StorageMatrix_FileName and closes it. It then opens the
 * Storage_Report.xlsx template, points the pivot tables on its three sheets at that file through a
 * single workbook connection, fills title, path/date and licence cells, saves the result as
 * StorageReport_FileName and shows Excel. Several interop calls are bracketed by switching the
 * thread culture to en-US and restoring m_oldCI. On failure, Excel is destroyed, both output files
 * are deleted and the exception is rethrown.
 */
using System;
using System.Data.OleDb;
using System.Globalization;
using System.IO;

using Microsoft.Office.Interop.Excel;

using static ReportWriters.Utils;
using Utilities;

namespace ReportWriters {
	public class StorageExcelObjectModelEngine : ExcelObjectModelEngine {

		private const string TEMPLATE_NAME = "Storage_Report.xlsx";

		/// <summary>
		/// The connection string comes from GetConnectionString for the saved matrix file, and the
		/// command text "Data$" names the sheet it reads.
		/// </summary>
		private WorkbookConnection CreateWorkbookConnection(
			Workbook pivot_wrk_book,
			string StorageMatrixFileName
			) {

			System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

			string connection_string = GetConnectionString(StorageMatrixFileName);

			Logger.LogString("Connection String: " + connection_string);

			WorkbookConnection wrkbk_connection = pivot_wrk_book.Connections.Add(
				"Storage Report Sheet1$",
				"",
				connection_string,
				"Data$",
				3
			);

			System.Threading.Thread.CurrentThread.CurrentCulture = m_oldCI;

			return wrkbk_connection;

		}

		/// <summary>
		/// Each sheet must define the named ranges PathDate and Title. LicenseInfo is written,
		/// along with a hyperlink to the licence link, only when LicenseInformation is set.
		/// </summary>
		private void AddCustomInfo(
			Worksheet wrk_sheet,
			ExcelReportCustomInfo custom_info
			) {

			Range rng_path_date = wrk_sheet.get_Range("PathDate", "PathDate");
			rng_path_date.FormulaLocal = custom_info.CollectionPathAndDate;

			Range rng_title = wrk_sheet.get_Range("Title", "Title");
			rng_title.FormulaLocal = custom_info.ReportCaption;

			if (custom_info.LicenseInformation != null) {
				Range rng_license_info = wrk_sheet.get_Range("LicenseInfo", "LicenseInfo");
				rng_license_info.FormulaLocal = custom_info.LicenseInformation.Message;
				wrk_sheet.Hyperlinks.Add(rng_license_info, custom_info.LicenseInformation.Link, Type.Missing, Type.Missing, custom_info.LicenseInformation.Message);
			}

			return;

		}

		private void AddCustomInfo(
			Workbook wrk_book,
			ExcelReportCustomInfo cust_info
			) {

			AddCustomInfo((Worksheet)wrk_book.Worksheets["Datastores"], cust_info);
			AddCustomInfo((Worksheet)wrk_book.Worksheets["Virtual Disks"], cust_info);
			AddCustomInfo((Worksheet)wrk_book.Worksheets["Logical Disks"], cust_info);

			return;

		}

		/// <summary>
		/// All three pivot tables share one connection. Only Virtual Disks and Logical Disks
		/// collapse "Virtual Machine", and any SystemException from collapsing is swallowed, so the
		/// report still completes with that field expanded.
		/// </summary>
		public void AttachRealData(
			Workbook StorageReportWrkBook,
			string StorageMatrixFileName
			) {

			WorkbookConnection wrkbk_connection = CreateWorkbookConnection(StorageReportWrkBook, StorageMatrixFileName);

			PivotTable pt;

			pt = GetPivotTable(StorageReportWrkBook, "Datastores", "Datastores");
			pt.ChangeConnection(wrkbk_connection);

			pt = GetPivotTable(StorageReportWrkBook, "Virtual Disks", "Virtual Disks");
			pt.ChangeConnection(wrkbk_connection);

			try {
				this.CollapseEntireField(pt, "Virtual Machine");
			}catch(SystemException){
				
			}

			pt = GetPivotTable(StorageReportWrkBook, "Logical Disks", "Logical Disks");
			pt.ChangeConnection(wrkbk_connection);

			try {
				this.CollapseEntireField(pt, "Virtual Machine");
			}catch(SystemException){
				
			}

			return;

		}

		/// <summary>
		/// Excel is left open and visible on success. On failure it is destroyed, the partly
		/// written InventoryReport_FileName is deleted and the culture is restored.
		/// </summary>
		public void ConvertXmlToXlsAndShowInExcel(
			string ExcelXmlFileName,
			ReportsPathInfo rep_path_info
			) {

			Microsoft.Office.Interop.Excel.Application excObject = null;

			try {

				excObject = CreateExcel2007();

				Microsoft.Office.Interop.Excel.Workbook workbook = ConvertXmlFileToXlsAndGetWorkbook(
					excObject, 
					ExcelXmlFileName,
					rep_path_info.InventoryReport_FileName
					);

				excObject.Visible = true;

			}catch(Exception e) {

				DestroyExcelApplication(excObject);

				if (File.Exists(rep_path_info.InventoryReport_FileName))
					File.Delete(rep_path_info.InventoryReport_FileName);

				System.Threading.Thread.CurrentThread.CurrentCulture = m_oldCI;

				throw e;

			}

			return;

		}

		private void CollapseEntireField(PivotTable pt, string FieldName) {

			System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

			PivotField pf = (PivotField)pt.PivotFields(FieldName);
			// Setting ShowDetail to false collapses every item of the field.
			pf.ShowDetail = false;

			System.Threading.Thread.CurrentThread.CurrentCulture = m_oldCI;

			return;

		}

		public void CreateStorageReport(
			string ExcelXmlStorageMatrix,
			ExcelReportCustomInfo custom_info
			) {

			ReportsPathInfo rep_path_info = custom_info.PathInfo;

			Microsoft.Office.Interop.Excel.Application excObject = null;

			try {

				excObject = CreateExcel2007();

				Microsoft.Office.Interop.Excel.Workbook wrk_book = ConvertXmlFileToXlsAndGetWorkbook(
					excObject, 
					ExcelXmlStorageMatrix,
					rep_path_info.StorageMatrix_FileName
					);

				// The matrix workbook is closed without saving changes before the template opens;
				// AttachRealData reaches it again only through the connection, by file name.
				System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

				wrk_book.Close(false, Type.Missing, false);

				System.Threading.Thread.CurrentThread.CurrentCulture = m_oldCI;

				string file_name = GetTemplateFileName(TEMPLATE_NAME);
				Workbook StorageReportWrkBook = OpenWorkbook(excObject, file_name);

				AttachRealData(StorageReportWrkBook, rep_path_info.StorageMatrix_FileName);
				AddCustomInfo(StorageReportWrkBook, custom_info);
				
				SaveWorkbook(StorageReportWrkBook, rep_path_info.StorageReport_FileName);

				excObject.Visible = true;
			}
			catch(Exception e) {

				// DestroyExcelApplication receives excObject even when Excel failed to start and
				// the variable is still null.
				DestroyExcelApplication(excObject);

				if (File.Exists(rep_path_info.StorageMatrix_FileName))
					File.Delete(rep_path_info.StorageMatrix_FileName);

				if (File.Exists(rep_path_info.StorageReport_FileName))
					File.Delete(rep_path_info.StorageReport_FileName);

				System.Threading.Thread.CurrentThread.CurrentCulture = m_oldCI;
	
				throw e;
			}

			return;

		}

	} // end class StorageExcelObjectModelEngine

} // end namespace
