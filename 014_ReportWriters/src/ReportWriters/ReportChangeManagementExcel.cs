/*
 * Builds a Change Management workbook as an Excel XML spreadsheet from a report file's data set.
 * generateImpl checks the report ids and works on a merged copy of the data. Generate then fills a
 * fresh Context with per-root object type counts, and DoGenerate has ReportHistory turn the data
 * into a list of changed objects. That list feeds the Summary, Virtual machines and Storages
 * sheets, then CorrectDataSet runs, then the Data sheet is written. Only after all four sheets are
 * built is the file saved, opened and success reported. mContext is the state shared by these
 * steps and the ReportHistory helpers they call.
 */
using System;
using System.Collections.Generic;
using DataSets;
using CarlosAg.ExcelXmlWriter;
using Utilities;
using System.IO;
using static ReportWriters.ReportHistory;

namespace ReportWriters
{
    /// <summary>
    /// Implements generating format by Excel report (Change Management).
    /// </summary>
    class ReportChangeManagementExcel
        : ReportFormatterBase
    {
        /// <summary>
        /// Replaced at the start of each Generate call, so counts from an earlier run never carry
        /// into the next one; every ReportHistory helper in this class reads or fills it.
        /// </summary>
        Context mContext = null;

        #region overriden methods

        /// <summary>
        /// Implements method for GenericReportFormatter. Outputs diff report to Excel file
        /// </summary>
        /// <param name="notificator">Receives the notifications about generating</param>
        /// <param name="i_ReportName">Report name</param>
        /// <param name="i_TargetFileName">Output file</param>
        protected override void generateImpl(
            Notificator notificator,
            string i_ReportName,
            string i_TargetFileName
        )
        {
            // The ids are only checked for presence here and are not used further in this method.
            if (m_ReportIds == null || m_ReportIds.Count == 0)
                throw new InvalidOperationException(
                    "Failed in generating report because report ids array is null or empty."
                );

            // CorrectDataSet rewrites link values, so the report works on its own copy of the
            // file's data set, which the file's other tasks share.
            DataSetVi ds = new DataSetVi();
            // Merge copies the rows of the file's data set into the new set, and every later step
            // reads and changes only this copy.
            ds.Merge(m_File.DataSet);
            Generate(notificator, ds, i_TargetFileName);
        }

        /// <summary>
        ///  Return GUID for this formater
        /// </summary>
        public static Guid GetFormatterType()
        {
            // getType returns this same value, so the static lookup and the instance override
            // always agree.
            return DataSetOptions.ChangeManagementExcelGUID;
        }

        protected override Guid getType()
        {
            return GetFormatterType();
        }
        
        protected override string getFileExtension()
        {
            // Workbook.Save writes SpreadsheetML, which is XML, so the output file takes that
            // extension.
            return "xml";
        }
        #endregion

        #region main methods

        /// <summary>
        /// Collects object type counts per root and calls DoGenerate method
        /// </summary>
        /// <param name="notificator">Receives the notifications about generating</param>
        /// <param name="ds">The dataset for report building</param>
        /// <param name="fileName">Output file</param>
        void Generate(Notificator notificator, DataSetVi ds, string fileName)
        {
            // The file name is checked before any work is done, so an empty name fails fast with
            // nothing written.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException("Failed in generate Change Management report because file name is null or empty.");

            mContext = new Context();
            // calculate count of objects per root and object type
            VIObjectType objType = VIObjectType.NotSet;
            // Each summary row carries a root, an object type and a count. The first row seen for
            // a root creates its CMObjectSummary, and the first row for a type within that root
            // stores the count as the "before" value, paired with an empty "after" counter. Later
            // rows with the same root and type are skipped, so if a root has two Datastore rows
            // with counts 4 and 6, only 4 is kept.
            foreach (DataSetVi.DataTableObjectTypeSummaryRow row in ds.DataTableObjectTypeSummary)
            {
                try
                {
                    // A cast from a number to an enum never throws, so type values without a named
                    // member are still stored as their own keys.
                    objType = (VIObjectType)row.ObjectType;
                    if (!mContext.m_objTypeCount.ContainsKey(row.RootKey))
                    {
                        mContext.m_objTypeCount.Add(row.RootKey, new CMObjectSummary());
                        mContext.m_objTypeCount[row.RootKey].ObjectKey = row.RootKey;
                        mContext.m_objTypeCount[row.RootKey].ObjectName = row.RootName;
                    }
                    if (!mContext.m_objTypeCount[row.RootKey].ObjectTypeCountBefore.ContainsKey(objType))
                    {
                        mContext.m_objTypeCount[row.RootKey].ObjectTypeCountBefore.Add(objType, row.Count);
                        mContext.m_objTypeCount[row.RootKey].ObjectTypeCountAfter.Add(objType, new CMObjectCounter());
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in a row stops the whole report and is wrapped with the original
                    // exception as its inner exception.
                    throw new InvalidOperationException("Failed in generating Change Management report.", ex);
                }
            }
            DoGenerate(notificator, ds, fileName);
        }
        /// <summary>
        /// Generates Change Management report and output results in file which stored in parameter fileName
        /// </summary>
        /// <param name="notificator">Receives the notifications about generating</param>
        /// <param name="ds">The dataset for report building</param>
        /// <param name="fileName">Output file</param>
        void DoGenerate(Notificator notificator, DataSetVi ds, string fileName)
        {
            // create excel XML file
            Workbook workBook = new Workbook();            
            
            // add cell styles library
            CellStyles.AddStyles(workBook, new CellStylesLibChangeManagement());

            List<CMObject> lsCMObjects = new List<CMObject>();

            // Fills lsCMObjects from the data set and mContext. This list is the only input for
            // all the worksheets that follow.
            ReportHistory.AnalyzeDataSet(ds, mContext, lsCMObjects, true);

            // Create report worksheets
            string root = DataSetOptions.GetRootNameFromDatatable(ds);
            // Worksheets appear in the order they are added: Summary, Virtual machines, Storages
            // and then Data.
            CreateSummaryWorksheet(lsCMObjects, workBook, root);
            CreateVMWorksheet(lsCMObjects, workBook, root);
            CreateStorageWorksheet(lsCMObjects, workBook, root);
            // correct dataset by adding artificial data
            ReportHistory.CorrectDataSet(ds, mContext, lsCMObjects);
            // CorrectDataSet runs only after the three summary sheets are built and before this
            // call, so the Data sheet is the only one written after the correction.
            CreateDataWorksheet(lsCMObjects, ds.DataTableDates, workBook);                                    

            // save excel file
            if (File.Exists(fileName))
                File.Delete(fileName);

            // Any existing file at the path is deleted first, so the save always writes a new
            // file.
            workBook.Save(fileName);

            // The document is opened with its default application before success is reported, so
            // an exception while opening it means the success notice is never sent.
            Utils.OpenDocument(fileName);
            notificator.FireSuccess("Successfully generated");
        }

        private void CreateSummaryWorksheet(List<CMObject> lsCMObjects, Workbook workBook, string root)
        {
            // Section 1. Formating and modification summary
            Worksheet worksheet = workBook.Worksheets.Add("Summary");
            // The title goes in first, so the summary tables written below land under it.
            ReportHistory.AddWorksheetTitle(worksheet, mContext, "Change Management Report", root, true);

            // Analyzing diff report by locations
            ReportHistory.AnalyzeObjectByLocation(lsCMObjects, mContext);

            // Write summary information in Excel report
            ReportHistory.WriteVirtualMachineSummaryTable(lsCMObjects, worksheet, mContext);
            // AnalyzeObjectByLocation must run over lsCMObjects before either table is written.
            // The virtual machine table is written first, so it sits above the storage table.
            ReportHistory.WriteStorageSummaryTable(lsCMObjects, worksheet, mContext);
        }

        /// <summary>
        /// Creates worksheet where output data about difference in virtual machines.
        /// </summary>
        void CreateVMWorksheet(List<CMObject> lsCMObjects, Workbook workBook, string root)
        {
            // Holds four stacked sections (added, deleted, modified and moved), each ending in a
            // blank spacer row.
            Worksheet worksheet = workBook.Worksheets.Add("Virtual machines");
            VIObjectType[] objectTypes = new VIObjectType[] { VIObjectType.VirtualMachine };
            
            // set title
            ReportHistory.AddWorksheetTitle(worksheet, mContext, "Virtual Machines Change Management Report", root, true);

            WriteAddedObjects(lsCMObjects, objectTypes, worksheet);
            WriteDeletedObjects(lsCMObjects, objectTypes, worksheet);
            WriteModifiedObjects(lsCMObjects, objectTypes, worksheet);
            WriteMovedObjects(lsCMObjects, objectTypes, worksheet);
        }

        /// <summary>
        /// Creates worksheet where output data about difference in storages.
        /// </summary>
        void CreateStorageWorksheet(List<CMObject> lsCMObjects, Workbook workBook, string root)
        {
            Worksheet worksheet = workBook.Worksheets.Add("Storages");
            // Both datastores and raw disks share this sheet. A storage object matches when its
            // type is either of the two.
            VIObjectType[] objectTypes = new VIObjectType[] { VIObjectType.Datastore, VIObjectType.RAWDisk };
                    
            // set title
            ReportHistory.AddWorksheetTitle(worksheet, mContext, "Storage Change Management Report", root, true);

            WriteAddedObjects(lsCMObjects, objectTypes, worksheet);
            WriteDeletedObjects(lsCMObjects, objectTypes, worksheet);
            WriteModifiedObjects(lsCMObjects, objectTypes, worksheet);
            // Counts how virtual machine links to each datastore or raw disk changed. This is the
            // only summary table built here, and it runs before DoGenerate calls CorrectDataSet.
            WriteObjectSummaryTable("Virtual Machines", lsCMObjects, new VIObjectType[] { VIObjectType.Datastore, VIObjectType.RAWDisk }, new VIObjectType[] { VIObjectType.VirtualMachine }, worksheet);
        }

        /// <summary>
        /// Creates and fills worksheet with detail difference data.
        /// </summary>
        void CreateDataWorksheet(List<CMObject> lsCMObjects, DataSetVi.DataTableDatesDataTable datesTable, Workbook workBook)
        {
            // Starts at 1 for the header row and rises once for each detail row, so after the loop
            // it equals the total number of rows. For example, three detail rows give 4 and the
            // filter range "R1C1:R4C10".
            int rownum = 1; // "Action, Object type, Name, Property name, Property index, Value before, Data, Value after"
            Worksheet worksheet = workBook.Worksheets.Add("Data");
            WorksheetRow row = null;
            WorksheetCell cell = null;

            // Header
            row = worksheet.Table.Rows.Add();
            // Ten header columns; every data row below must add its cells in this same order, or
            // the values fall under the wrong headings.
            cell = row.Cells.Add("Action", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("ObjectType", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Property name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Property index", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Previous value", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Date", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("New value", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
                        
            // store all objects
            foreach (CMObject cmObject in lsCMObjects)
            {
                // One worksheet row is written per property detail, so an object with no details
                // adds no rows.
                foreach (CMObject.PropertyDetail propDet in cmObject.PropertyDetails)
                {
                    row = worksheet.Table.Rows.Add();
                    cell = row.Cells.Add(propDet.action, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(cmObject.RootName, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(cmObject.LocationName, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(cmObject.HistoryObjectRow.Type, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(cmObject.Name_, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(propDet.FriendlyName_, DataType.String, CellStylesLibChangeManagement.Default);

                    // Only positive indexes are shown, as numbers; zero or a negative index leaves
                    // the cell blank so the columns still line up.
                    if (propDet.propertyIndex > 0)
                        cell = row.Cells.Add(propDet.propertyIndex.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
                    else
                        cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);

                    // previous value
                    string prevValue = "";
                    // Both values are overwritten by ConvertXmlValue whenever a value exists, so
                    // the defaults here only matter for readability.
                    DataType type = DataType.String;
                    string style = "";
                    // A missing previous value still needs an empty cell, so the date and new
                    // value stay in their own columns.
                    if (propDet.PrevValue != null)
                    {
                        // convert the value
                        ReportHistory.ConvertXmlValue(propDet.PrevValue.Value, out prevValue, out type);
                        ReportHistory.GetXmlCellStyle(type, out style);
                        cell = row.Cells.Add(prevValue, type, style);
                    }
                    else
                    {
                        cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
                    }

                    // date
                    DataSetVi.DataTableDatesRow dataRow = datesTable.FindByID(propDet.ModificationID);
                    // A detail whose modification id has no date row stops the whole report; since
                    // saving happens later in DoGenerate, no file is written.
                    if (dataRow == null)
                        throw new InvalidOperationException("Failed in getting modification date by id: '" + propDet.ModificationID + "'.");

                    // The "s" format gives a sortable ISO 8601 date and time, such as
                    // 2020-01-31T08:05:00, which is the text form the DateTime cell type expects.
                    cell = row.Cells.Add(dataRow.Date.ToString("s"), DataType.DateTime, CellStylesLibChangeManagement.dateTime);

                    // new value
                    if (propDet.NewValue != null)
                    {
                        // convert the value
                        ReportHistory.ConvertXmlValue(propDet.NewValue.Value, out prevValue, out type);
                        // The new value goes through the same conversion and styling as the
                        // previous value, reusing the same variables.
                        ReportHistory.GetXmlCellStyle(type, out style);
                        cell = row.Cells.Add(prevValue, type, style);
                    }
                    else
                    {
                        cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
                    }
                    rownum++;
                }
            }
            // The column count is fixed at 10 to match the header row, so a new column needs this
            // number changed as well.
            worksheet.AutoFilter.Range = string.Format("R1C1:R{0}C{1}", rownum, 10);
            worksheet.Options.Selected = true; 
            // Together with the split and pane settings below, this freezes the header row above
            // the rows that scroll.
            worksheet.Options.FreezePanes = true; 
            worksheet.Options.SplitHorizontal = 1; 
            worksheet.Options.TopRowBottomPane = 1;
            worksheet.Options.ActivePane = 2;
        }

        /// <summary>
        /// Writes a titled table listing the objects whose action is "added" and whose type is in
        /// objectTypes. An empty spacer row follows the table even when no objects match.
        /// </summary>
        void WriteAddedObjects(List<CMObject> lsCMObjects, VIObjectType[] objectTypes, Worksheet worksheet)
        {
            VIObjectType objType = VIObjectType.NotSet;
            WorksheetRow row = worksheet.Table.Rows.Add();
            WorksheetCell cell = row.Cells.Add("Added", DataType.String, CellStylesLibChangeManagement.BoldCambria);
            // MergeAcross of 3 makes the caption span four cells, the same width as the four
            // header columns below.
            cell.MergeAcross = 3;

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Date", DataType.String, CellStylesLibChangeManagement.Bottom2Border);

            if (lsCMObjects != null && objectTypes != null)
            {
                foreach (CMObject cmObject in lsCMObjects)
                {
                    try
                    {
                        // The type name is parsed without regard to letter case before the action
                        // is checked. If the name has no matching enum member, Parse throws
                        // ArgumentException and the object is skipped; a null name throws
                        // ArgumentNullException, which the same catch handles.
                        objType = (VIObjectType)Enum.Parse(typeof(VIObjectType), cmObject.HistoryObjectRow.Type, true);
                        if (string.Compare(cmObject.Action, "added", true) == 0)
                        {
                            // A type listed twice in objectTypes would write the same object
                            // twice.
                            foreach (VIObjectType objT in objectTypes)
                            {
                                if (objType == objT)
                                {
                                    row = worksheet.Table.Rows.Add();

                                    cell = row.Cells.Add(cmObject.RootName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.LocationName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.Name_, DataType.String, CellStylesLibChangeManagement.Default);
                                    // The date is written in the sortable "s" form and typed as
                                    // DateTime, as in the Data sheet.
                                    cell = row.Cells.Add(cmObject.ModificationDate.ToString("s"), DataType.DateTime, CellStylesLibChangeManagement.dateTime);
                                }
                            }
                        }
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                }
            }

            // A row of four empty cells separates this table from the next section on the sheet.
            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
        }

        /// <summary>
        /// Works the same way as WriteAddedObjects, but for objects whose action is "deleted" in
        /// any letter case.
        /// </summary>
        void WriteDeletedObjects(List<CMObject> lsCMObjects, VIObjectType[] objectTypes, Worksheet worksheet)
        {
            VIObjectType objType = VIObjectType.NotSet;
            WorksheetRow row = worksheet.Table.Rows.Add();
            WorksheetCell cell = row.Cells.Add("Deleted", DataType.String, CellStylesLibChangeManagement.BoldCambria);
            cell.MergeAcross = 3;

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Date", DataType.String, CellStylesLibChangeManagement.Bottom2Border);

            if (lsCMObjects != null && objectTypes != null)
            {
                foreach (CMObject cmObject in lsCMObjects)
                {
                    try
                    {
                        objType = (VIObjectType)Enum.Parse(typeof(VIObjectType), cmObject.HistoryObjectRow.Type, true);
                        if (string.Compare(cmObject.Action, "deleted", true) == 0)
                        {
                            foreach (VIObjectType objT in objectTypes)
                            {
                                if (objT == objType)
                                {
                                    row = worksheet.Table.Rows.Add();

                                    cell = row.Cells.Add(cmObject.RootName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.LocationName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.Name_, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.ModificationDate.ToString("s"), DataType.DateTime, CellStylesLibChangeManagement.dateTime);
                                }
                            }
                        }
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                }
            }

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
        }

        /// <summary>
        /// Works like WriteAddedObjects for objects whose action is "modified", with a fifth column
        /// holding the number of modifications.
        /// </summary>
        void WriteModifiedObjects(List<CMObject> lsCMObjects, VIObjectType[] objectTypes, Worksheet worksheet)
        {
            VIObjectType objType = VIObjectType.NotSet;
            WorksheetRow row = worksheet.Table.Rows.Add();
            WorksheetCell cell = row.Cells.Add("Modified", DataType.String, CellStylesLibChangeManagement.BoldCambria);
            cell.MergeAcross = 3;

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Date", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Modifications", DataType.String, CellStylesLibChangeManagement.Bottom2Border);

            if (lsCMObjects != null && objectTypes != null)
            {
                foreach (CMObject cmObject in lsCMObjects)
                {
                    try
                    {
                        objType = (VIObjectType)Enum.Parse(typeof(VIObjectType), cmObject.HistoryObjectRow.Type, true);
                        if (string.Compare(cmObject.Action, "modified", true) == 0)
                        {
                            foreach (VIObjectType objT in objectTypes)
                            {
                                if (objType == objT)
                                {
                                    row = worksheet.Table.Rows.Add();

                                    cell = row.Cells.Add(cmObject.RootName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.LocationName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.Name_, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.ModificationDate.ToString("s"), DataType.DateTime, CellStylesLibChangeManagement.dateTime);
                                    // The modification count is written as a Number cell so it can
                                    // be summed or sorted in Excel.
                                    cell = row.Cells.Add(cmObject.ModificationsCount.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
                                }
                            }
                        }
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                }
            }

            // The spacer row has five empty cells to match this table's five columns.
            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
        }

        /// <summary>
        /// Works like WriteAddedObjects for objects whose action is "moved"; only the Virtual
        /// machines sheet calls it.
        /// </summary>
        void WriteMovedObjects(List<CMObject> lsCMObjects, VIObjectType[] objectTypes, Worksheet worksheet)
        {
            VIObjectType objType = VIObjectType.NotSet;
            WorksheetRow row = worksheet.Table.Rows.Add();
            WorksheetCell cell = row.Cells.Add("Moved", DataType.String, CellStylesLibChangeManagement.BoldCambria);
            cell.MergeAcross = 3;

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Date", DataType.String, CellStylesLibChangeManagement.Bottom2Border);

            if (lsCMObjects != null && objectTypes != null)
            {
                foreach (CMObject cmObject in lsCMObjects)
                {
                    try
                    {
                        objType = (VIObjectType)Enum.Parse(typeof(VIObjectType), cmObject.HistoryObjectRow.Type, true);
                        if (string.Compare(cmObject.Action, "moved", true) == 0)
                        {
                            foreach (VIObjectType objT in objectTypes)
                            {
                                if (objType == objT)
                                {
                                    row = worksheet.Table.Rows.Add();

                                    cell = row.Cells.Add(cmObject.RootName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.LocationName, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.Name_, DataType.String, CellStylesLibChangeManagement.Default);
                                    cell = row.Cells.Add(cmObject.ModificationDate.ToString("s"), DataType.DateTime, CellStylesLibChangeManagement.dateTime);
                                }
                            }
                        }
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                }
            }

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
        }

        /// <summary>
        /// Works in two passes. The first gives each object of a type in objectTypes a counter
        /// keyed by ObjectKey. The second goes over objects of statisticObjTypes and counts each
        /// link detail whose value equals one of those keys. A detail adds to objectDeleted when it
        /// or its owning object is "deleted", and to objectAdded when it is "added"; other actions
        /// are ignored. Unlike the section writers, this method does not check lsCMObjects for
        /// null.
        /// </summary>
        void WriteObjectSummaryTable(string tableCaption, List<CMObject> lsCMObjects, VIObjectType[] objectTypes, VIObjectType[] statisticObjTypes, Worksheet worksheet)
        {
            int fromAdding = 0;
            Dictionary<string, CMObjectCounter> staticDict = new Dictionary<string, CMObjectCounter>();
            VIObjectType objType = VIObjectType.NotSet;
            
            foreach (CMObject cmObject in lsCMObjects)
            {
                CMObject tCmObject = cmObject;
                foreach (VIObjectType oType in objectTypes)
                {
                    if (string.Compare(tCmObject.HistoryObjectRow.Type, oType.ToString(), true) == 0)
                    {
                        // An object key that appears more than once in the list still gets only
                        // one counter.
                        if (!staticDict.ContainsKey(tCmObject.HistoryObjectRow.ObjectKey))
                            staticDict.Add(tCmObject.HistoryObjectRow.ObjectKey, new CMObjectCounter());
                    }
                }
            }

            foreach (CMObject cmObject in lsCMObjects)
            {
                CMObject tCmObject = cmObject;
                foreach (VIObjectType statObj in statisticObjTypes)
                {
                    if (string.Compare(tCmObject.HistoryObjectRow.Type, statObj.ToString(), true) == 0)
                    {
                        foreach (CMObject.PropertyDetail propDet in tCmObject.PropertyDetails)
                        {
                            // A link's value is matched against the storage object keys, so a link
                            // pointing at an object outside objectTypes is not counted.
                            if (propDet.IsLink() && staticDict.ContainsKey(propDet.Value.Value))
                            {
                                if (string.Compare(propDet.action, "deleted", true) == 0 || string.Compare(tCmObject.Action, "deleted", true) == 0)
                                    staticDict[propDet.Value.Value].objectDeleted++;
                                else if (string.Compare(propDet.action, "added", true) == 0)
                                    staticDict[propDet.Value.Value].objectAdded++;
                            }
                        }
                    }
                }
            }

            WorksheetRow row = worksheet.Table.Rows.Add();
            WorksheetCell cell = row.Cells.Add(tableCaption, DataType.String, CellStylesLibChangeManagement.BoldCambria);
            // MergeAcross of 7 makes the caption span eight cells.
            cell.MergeAcross = 7;
            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("Root", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add("Name", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            cell = row.Cells.Add(tableCaption + " delta", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
            // The delta heading spans two cells: one for the size of the change and one for its
            // direction.
            cell.MergeAcross = 1;

            string action = "";
            for (int i = 0; i < lsCMObjects.Count; ++i)
            {
                if (staticDict.ContainsKey(lsCMObjects[i].HistoryObjectRow.ObjectKey))
                {
                    // write in worksheet
                    row = worksheet.Table.Rows.Add();
                    cell = row.Cells.Add(lsCMObjects[i].RootName, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(lsCMObjects[i].LocationName, DataType.String, CellStylesLibChangeManagement.Default);
                    cell = row.Cells.Add(lsCMObjects[i].Name_, DataType.String, CellStylesLibChangeManagement.Default);
                    // Shows only the size of the net change. For example, 3 links added and 1
                    // deleted gives 2, and the next cell gives the direction.
                    cell = row.Cells.Add(Math.Abs(staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectAdded - staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectDeleted).ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
                    if (staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectDeleted > staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectAdded)
                        action = "deleted";
                    else if (staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectDeleted < staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectAdded)
                        action = "added";
                    else
                        action = "not changed";
                    cell = row.Cells.Add(action, DataType.String, CellStylesLibChangeManagement.Default);

                    // Running net change across all written rows: with datastore A at +3/−1 and B
                    // at 0/−2, the total is 3 − 1 + 0 − 2 = 0. An object listed twice in
                    // lsCMObjects is written and counted twice.
                    fromAdding += staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectAdded;
                    fromAdding -= staticDict[lsCMObjects[i].HistoryObjectRow.ObjectKey].objectDeleted;
                }
            }

            // The sign of the net total picks the action word, so the example above gives 0 with
            // "not changed".
            if (fromAdding > 0)
                action = "added";
            else if (fromAdding < 0)
                action = "deleted";
            else
                action = "not changed";

            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add("Total", DataType.String, CellStylesLibChangeManagement.BoldCalibri);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            cell = row.Cells.Add("", DataType.String, CellStylesLibChangeManagement.Default);
            // The total row shows the size of the net change, with its direction in the next cell,
            // in the same layout as the rows above.
            cell = row.Cells.Add(Math.Abs(fromAdding).ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
            cell = row.Cells.Add(action, DataType.String, CellStylesLibChangeManagement.BoldCalibri);
        }
        #endregion
    }
}
