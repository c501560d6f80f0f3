/*
 * Builds Excel workbooks in the ExcelXmlWriter XML format from the object, property and connector
 * tables of a DataSetVi, then passes the saved XML to an Excel conversion engine; if that step
 * fails, the XML file itself is moved into place as the report. GenerateReport runs the inventory
 * report, the storage report, or both, as ExcelReportConfig selects. The inventory path sorts keys
 * by type and writes one property block per object onto a details sheet. It then writes
 * relationship tables onto a contents sheet that hyperlink into those blocks, and resolves the
 * links last, once rows stop shifting. The storage path walks datacenters, clusters, hosts,
 * datastores, disk files and VMs into one flat data sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using CarlosAg.ExcelXmlWriter;

using Utilities;

using DataSets;

namespace ReportWriters
{
	/// <summary>
	/// Holds the dataset, notifier, report caption and path settings. The nested creator classes
	/// get a reference to this object only so they can report progress through its Notificator
	/// property.
	/// </summary>
	public class XMLWriter
	{
        /// <summary>
        /// Base for the sheet writers. It holds the workbook that sheets are added to, the dataset
        /// that rows are read from, and the owning XMLWriter, which subclasses use for progress
        /// notifications.
        /// </summary>
        private class TableCreator
        {
            protected Workbook m_MainBook;
            protected DataSetVi m_DataSetVi;
            protected XMLWriter m_parent = null;

            public TableCreator(XMLWriter parent, DataSetVi dsVi, Workbook book)
            {
                m_parent = parent;
                m_MainBook = book;
                m_DataSetVi = dsVi;
            }
        }

        /// <summary>
        /// One link row to write under an object's properties. mLinkObjKey is the key of the object
        /// to jump to, and it must later be found in m_ObjectsRows. mLinkObjName is the text shown
        /// in the left column, such as Host or Virtual Switch.
        /// </summary>
        private class LinkInfo
        {
            public string mLinkObjKey = "";
            public string mLinkObjName = "";

            public LinkInfo(string linkObjKey, string linkObjName)
            {
                mLinkObjKey = linkObjKey;
                mLinkObjName = linkObjName;
            }
        }

        /// <summary>
        /// Writes the inventory workbook's three sheets. The contents sheet holds section indexes
        /// and relationship tables, the details sheet holds one property block per object, and the
        /// third sheet holds the OS summary. m_ObjectsRows maps each object key to the first row of
        /// its block and is the target of every hyperlink. Object tables must therefore be written
        /// before the relationship tables that refer to them, and InitLinks must be called after
        /// everything else.
        /// </summary>
        private class CommonTableCreator : TableCreator
        {
            /// <summary>
            /// Optional hooks for the table writers. The predicate can drop an object before any of
            /// its rows are written. The value function can replace the text shown for a property,
            /// and it receives all of the object's properties so it can combine several of them.
            /// </summary>
            public delegate bool CreateObjectsTablePred(DataRow obj_row, DataRow[] props);
            public delegate string CreateObjectsTableValueFunc(DataRow[] props, DataRow prop);

            private const string TABLE_OF_CONTENTS_SHEET_CAPTION = "Table of Contents";
            private const string CYLENO_REPORTER_SHEET_CAPTION = "Cyleno Reporter";
            private const string OS_SUMMARY_SHEET_CAPTION = "OS Summary";
            private Worksheet m_TableOfContentSheet;
            private Worksheet m_CylenoReporterSheet;
            private Worksheet m_OsSummarySheet;

            /// <summary>
            /// Exact, case-sensitive linear search; an empty array gives false. Used for the
            /// include and exclude label lists of TableContentInfo.
            /// </summary>
            private bool IsExist(string[] arr, string s)
            {
                foreach(string s1 in arr)
                {
                    if (s1 == s)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Maps an object key to the first row of its block on the details sheet.
            /// Dictionary.Add throws ArgumentException on a repeated key, so each object can be
            /// written as a block, or as a one-column row, only once per workbook.
            /// </summary>
            private Dictionary<string, WorksheetRow> m_ObjectsRows = new Dictionary<string, WorksheetRow>();
            /// <summary>
            /// Link cells whose target object may not have been written yet when the cell is
            /// created. Their HRef is filled in only by InitLinks, after every block exists.
            /// </summary>
            private List<ExcelLink> m_ExcelLinks = new List<ExcelLink>();

            /// <summary>
            /// The three index sections of the contents sheet. Each one inserts its entries under
            /// its own caption row, which SetContent creates, so these stay null until SetContent
            /// runs.
            /// </summary>
            private CObjectsContent m_ObjectsContent = null;
            private CObjectsContent m_RelashionshipsContent = null;
            private CObjectsContent m_OSSummaryContent = null;
            
            public CommonTableCreator(
                XMLWriter parent,
                DataSetVi dsVi, 
                Workbook book
                ) :base(parent,dsVi, book)
			{
				// Sheets appear in the workbook in the order they are added here: contents first,
				// then details, then the OS summary.
				m_TableOfContentSheet = m_MainBook.Worksheets.Add(TABLE_OF_CONTENTS_SHEET_CAPTION); 
				m_CylenoReporterSheet  = m_MainBook.Worksheets.Add(CYLENO_REPORTER_SHEET_CAPTION); 
				m_OsSummarySheet      = m_MainBook.Worksheets.Add(OS_SUMMARY_SHEET_CAPTION);

				// The first two sheets get two 200-point columns for label/value pairs. The
				// summary sheet gets a wide name column plus two narrow ones for the Running and
				// Total counts that DrawOSTable writes.
				m_TableOfContentSheet.Table.Columns.Add(200);
				m_TableOfContentSheet.Table.Columns.Add(200);
				m_CylenoReporterSheet.Table.Columns.Add(200);
				m_CylenoReporterSheet.Table.Columns.Add(200);
				m_OsSummarySheet.Table.Columns.Add(300);
				m_OsSummarySheet.Table.Columns.Add(50);
				m_OsSummarySheet.Table.Columns.Add(50);
            }

			/// <summary>
			/// Writes exactly four rows at the top of the contents sheet: the title, the collection
			/// path and date, a second link row, and a blank row. SetContent inserts its section
			/// captions at fixed indexes 3, 5 and 7, which assumes these four rows already exist,
			/// so this method must be called before SetContent.
			/// </summary>
			public void AddTitleCaption(string sCaption)
			{
				WorksheetRow row = m_TableOfContentSheet.Table.Rows.Add();
				WorksheetCell cell = new WorksheetCell(sCaption, DataType.String,CellStylesLibDefault.TitleCaption);
				// MergeAcross counts extra columns, so 1 makes the title span both 200-point
				// columns of the contents sheet.
				cell.MergeAcross = 1;
                cell.HRef = "http://www.reporter.example/reporter.asp";
				row.Cells.Add(cell);

				row = m_TableOfContentSheet.Table.Rows.Add();
				cell = new WorksheetCell(Utils.FormatCollectionPathAndDateString(m_DataSetVi));
				row.Cells.Add(cell);

				row = m_TableOfContentSheet.Table.Rows.Add();
				cell = new WorksheetCell("Cyleno Software", CellStylesLibDefault.LinkStyle);
				cell.MergeAcross = 1;
                cell.HRef = "http://www.reporter.example/";
				row.Cells.Add(cell);

				// The first section caption is inserted in front of this blank fourth row, at
				// index 3.
				m_TableOfContentSheet.Table.Rows.Add();
			}

			/// <summary>
			/// Inserts three caption/blank pairs after the title rows. Relationships goes in at 3
			/// with its blank at 4, pushing the old blank to 5. Objects goes in at 5 and 6, then
			/// Summary at 7 and 8. Each caption therefore follows the previous section's blank row.
			/// Every table method uses these content objects, so this must run before any of them.
			/// </summary>
			public void SetContent()
			{
				m_RelashionshipsContent = new CObjectsContent(m_TableOfContentSheet);
                m_RelashionshipsContent.AddCaption("Relationships",3);
				m_ObjectsContent = new CObjectsContent(m_TableOfContentSheet);
				m_ObjectsContent.AddCaption("Objects", 5);
				m_OSSummaryContent = new CObjectsContent(m_TableOfContentSheet);
				m_OSSummaryContent.AddCaption("Summary", 7);
            
			}

			/// <summary>
			/// Resolves every deferred hyperlink once all rows exist. Index entries from
			/// AddCellForLinking are linked to their rows' current positions, because later
			/// insertions above them moved them. ExcelLink cells are pointed at blocks that may
			/// have been written after the link cell was made. m_ObjectsContent needs no pass,
			/// because its links target the details sheet, which only grows at the end.
			/// </summary>
			public void InitLinks()
			{		
				m_RelashionshipsContent.LinkCells();
				m_OSSummaryContent.LinkCells();

				foreach(ExcelLink linkToCreate in m_ExcelLinks)
				{
                    linkToCreate.CreateLink(m_ObjectsRows, m_CylenoReporterSheet, CYLENO_REPORTER_SHEET_CAPTION);
				}
			}

			/// <summary>
			/// Appends one label/value row. A label containing "numeric" makes the value a Number
			/// cell, so such labels must carry parseable numbers. When bFirstRow is set, the row
			/// becomes the object's link target in m_ObjectsRows and takes the first-row styles. A
			/// second first row for the same key makes Dictionary.Add throw.
			/// </summary>
			public void SetPropertyToSheet(string sKey ,string sLabel, string sValue, Worksheet sheet, bool bFirstRow)
			{
				WorksheetRow row = sheet.Table.Rows.Add();

				WorksheetCell gLabel = row.Cells.Add(sLabel, DataType.String,CellStylesLibDefault.NormalLeft);
				WorksheetCell gValue = null;
				if(sLabel.Contains("numeric"))
					gValue = row.Cells.Add(sValue, DataType.Number,CellStylesLibDefault.NormalRight);
				else
					gValue= row.Cells.Add(sValue, DataType.String,CellStylesLibDefault.NormalRight);

				if(bFirstRow)
				{
                    m_ObjectsRows.Add(sKey, row);
					gLabel.StyleID = CellStylesLibDefault.NormalFirstLeft;
					gValue.StyleID = CellStylesLibDefault.NormalFirstRight;
				}
			}

			/// <summary>
			/// Writes a captioned details section with one block per key, using tcInfo's filters.
			/// When sProps is set, only those labels are written; otherwise every label except
			/// those in sWithoutProps is written. The first row written for each object becomes its
			/// link target. An empty key list writes nothing. Each key must exist in the objects
			/// table, because the Find result is used directly.
			/// </summary>
			public void CreateObjectTable(List<string> TableObjects,TableContentInfo tcInfo)
			{
				if(TableObjects.Count == 0) return;

				DataTable ObjectTable = m_DataSetVi.DataTableObjects;

				WorksheetRow CaptionRow = m_CylenoReporterSheet.Table.Rows.Add();
				WorksheetCell captionCell = new WorksheetCell(tcInfo.sCaption, DataType.String, CellStylesLibDefault.CaptionStyle);
				captionCell.MergeAcross = 1;

				// The caption's index is read before any more rows are added. Since the details
				// sheet only grows at the end, that index never changes, and the index link can be
				// built right away.
				m_ObjectsContent.AddLink(tcInfo.sCaption ,m_CylenoReporterSheet.Table.Rows.IndexOf(CaptionRow), CYLENO_REPORTER_SHEET_CAPTION);

				CaptionRow.Cells.Add(captionCell);

				foreach(string TableObjectsKey in TableObjects)
				{
					// Child rows through DataTableObjects_DataTableProperties are the object's
					// label/value property rows.
					DataRow[] ObjectProps = ObjectTable.Rows.Find(TableObjectsKey).GetChildRows("DataTableObjects_DataTableProperties");
					// Swaps the first property labelled Name into index 0 so the block starts with
					// the name. The other properties keep the relation's row order, except the one
					// that was at index 0, which moves to the Name's old slot.
					for(int i = 0; i < ObjectProps.Length; i++)
					{
						if(ObjectProps[i]["Label"].ToString() == "Name")
						{
							DataRow temp = ObjectProps[0];
							ObjectProps[0] = ObjectProps[i];
							ObjectProps[i] = temp;
							break;
						}
					}
                    
					// prc holds the last reported progress value between iterations, because
					// Utils.IncRate takes the previous rate as input.
					bool bIsFirstRow = true; int prc = 0;

					for(int i = 0; i < ObjectProps.Length ; i++)
					{
						DataRow _row = ObjectProps[i];
						string sLabel = (string)_row["Label"];
						string sValue = (string)_row["Value"];
						
						// bIsFirstRow is cleared only when a row is actually written. With an
						// include list, the first included label becomes the link target even if
						// Name is not included. If no label passes, the object gets no
						// m_ObjectsRows entry.
						if(tcInfo.sProps != null)
						{
							if(this.IsExist(tcInfo.sProps,sLabel))
							{
								this.SetPropertyToSheet(TableObjectsKey, sLabel, sValue, m_CylenoReporterSheet, bIsFirstRow);
								bIsFirstRow = false;			
							}	
						}
						else
						{
							if(tcInfo.sWithoutProps!= null && this.IsExist(tcInfo.sWithoutProps, sLabel))
								continue;
							this.SetPropertyToSheet(TableObjectsKey, sLabel, sValue, m_CylenoReporterSheet, bIsFirstRow);
							bIsFirstRow = false;			
						}
					    // The progress value depends on this object's property count and index, so
					    // it restarts for each object rather than tracking the whole table.
					    m_parent.Notificator.FireRunning(prc = Utilities.Utils.IncRate(ObjectProps.Length, i, prc, 100));
					}

					// A merged separator row closes each object's block.
					WorksheetRow EmptyRow = m_CylenoReporterSheet.Table.Rows.Add();
					WorksheetCell EmptyCell = new WorksheetCell("",CellStylesLibDefault.SeparatorStyle);
					EmptyCell.MergeAcross = 1;
					EmptyRow.Cells.Add(EmptyCell);
				}
				// An unstyled blank row closes the whole section before the next caption is
				// appended.
				m_CylenoReporterSheet.Table.Rows.Add();
			}

			/// <summary>
			/// Returns the Key of the first object, reached through a connector pointing at the
			/// given row, whose Type equals HostSystem ignoring case. Returns an empty string when
			/// the row is null or no connected object has that type.
			/// </summary>
			public string GetHostKeyFromNetworkKey(DataSetVi.DataTableObjectsRow networkRow)
			{
				string sHostKey = "";

				if(networkRow!= null)
				{
					DataSetVi.DataTableConnectorsRow[] rows = (DataSetVi.DataTableConnectorsRow[])networkRow.GetParentRows("DataTableConnectors_DataTableObjects");
					if(rows != null)
					{
						DataSetVi.DataTableObjectsRow dtObjRow = null;

						foreach(DataSetVi.DataTableConnectorsRow row in rows)
						{
							dtObjRow = (DataSetVi.DataTableObjectsRow)row.GetParentRow("DataTableObjects_DataTableConnectors");
							if(dtObjRow != null && string.Compare(dtObjRow.Type,VIObjectType.HostSystem.ToString(),true) == 0)
							{	
								sHostKey = dtObjRow.Key;
								break;
							}
						}
					}
				}

				return sHostKey;
			}

			/// <summary>
			/// Same Name-to-front swap as in CreateObjectTable, stopping at the first match. If
			/// there is no Name label, the array is left unchanged.
			/// </summary>
			private void SetNamePropertyOnTop(DataRow[] props)
			{
				for(int i = 0; i < props.Length; i++)
				{
					if(props[i]["Label"].ToString() == "Name")
					{
						DataRow temp = props[0];
						props[0] = props[i];
						props[i] = temp;
						return;
						
					}
				}
			}

            /// <summary>
            /// Shorthand with no predicate and no value function.
            /// </summary>
            public void CreateObjectsTableWithEsxAndLinks(List<string> ObjectKeys, TableContentInfo tcInfo)
            {
                CreateObjectsTableWithEsxAndLinks(ObjectKeys, tcInfo, null, null);
            }
            /// <summary>
            /// Links each object to every host connected to it through a connector. Each such host
            /// adds a row labelled Host.
            /// </summary>
            public void CreateObjectsTableWithEsxAndLinks(List<string> ObjectKeys, TableContentInfo tcInfo, CreateObjectsTablePred crPred, CreateObjectsTableValueFunc valFunc)
            {
                KeyValuePair<string, string>[] linkObjectTypes = { 
                    new KeyValuePair<string, string>(VIObjectType.HostSystem.ToString(), "Host"),
                };
                CreateObjectsTableWithLinks(ObjectKeys, tcInfo, crPred, valFunc, linkObjectTypes);
            }

            /// <summary>
            /// For each key found in the objects table, collects the objects one connector upstream
            /// whose Type matches a key in linkObjects, then passes them to the dictionary
            /// overload. Keys missing from the table are dropped. A key listed twice makes
            /// Dictionary.Add throw.
            /// </summary>
            public void CreateObjectsTableWithLinks(List<string> ObjectKeys, TableContentInfo tcInfo, CreateObjectsTablePred crPred, CreateObjectsTableValueFunc valFunc, KeyValuePair<string, string>[] linkObjects)
            {
                Dictionary<string, List<LinkInfo>> Objects = new Dictionary<string, List<LinkInfo>>();
                foreach (string ObjKey in ObjectKeys)
                {
                    DataRow dtObjRow = ((DataTable)m_DataSetVi.DataTableObjects).Rows.Find(ObjKey);
                    if (dtObjRow != null)
                    {
                        Objects.Add(ObjKey, new List<LinkInfo>());

                        // An object's parent rows through DataTableConnectors_DataTableObjects are
                        // the connectors that point at it. Each connector's parent through
                        // DataTableObjects_DataTableConnectors is the object on the other end. For
                        // example, a VM pointed at by a host's connector yields that host here.
                        DataRow[] ConnectorsRows = dtObjRow.GetParentRows("DataTableConnectors_DataTableObjects");
                        foreach (DataRow obj in ConnectorsRows)
                        {
                            DataRow prevObj = obj.GetParentRow("DataTableObjects_DataTableConnectors");
                            if (prevObj != null)
                            {
                                // Every matching upstream object adds a link, so an object
                                // connected to two hosts gets two Host rows. If a type appears
                                // twice in linkObjects, the same object is added twice.
                                foreach (KeyValuePair<string, string> linkObject in linkObjects)
                                {
                                    if (prevObj["Type"].ToString() == linkObject.Key)
                                    {
                                        string sPrevObjKey = prevObj["Key"].ToString();
                                        Objects[ObjKey].Add(new LinkInfo(sPrevObjKey, linkObject.Value));
                                    }
                                }
                            }
                        }
                    }
                }
                CreateObjectsTableWithLinks(Objects, tcInfo, crPred, valFunc);
            }
            /// <summary>
            /// Writes a captioned section with one block per key. Each block holds the properties
            /// sorted Name first, an extra MB row after each virtual disk summary, then one link
            /// row per LinkInfo. Link targets are set later by InitLinks, because the linked
            /// objects may come later in the report. For example, LUN blocks link to hosts before
            /// the Hosts table is written. An empty dictionary writes nothing, but the caption
            /// appears even if the predicate rejects every object.
            /// </summary>
            public void CreateObjectsTableWithLinks(Dictionary<string, List<LinkInfo>> Objects, TableContentInfo tcInfo, CreateObjectsTablePred crPred, CreateObjectsTableValueFunc valFunc)
            {
                if (Objects.Count == 0) return;

				DataTable ObjectTable = m_DataSetVi.DataTableObjects;

				WorksheetRow CaptionRow = m_CylenoReporterSheet.Table.Rows.Add();
				WorksheetCell captionCell = new WorksheetCell(tcInfo.sCaption, DataType.String, CellStylesLibDefault.CaptionStyle);
				captionCell.MergeAcross = 1;

                m_ObjectsContent.AddLink(tcInfo.sCaption ,m_CylenoReporterSheet.Table.Rows.IndexOf(CaptionRow), CYLENO_REPORTER_SHEET_CAPTION);
				CaptionRow.Cells.Add(captionCell);

                string info_exp = "Creating table " + tcInfo.sCaption;
                // Announces the table by caption and resets the progress display to 0 before the
                // per-object updates below.
                m_parent.Notificator.FireRunning(info_exp, info_exp, 0);

                int rate = 0, cnt = 0;
				foreach(string ObjKey in Objects.Keys)
				{
					m_parent.Notificator.FireRunning(rate = Utilities.Utils.IncRate(Objects.Count, cnt, rate, 100));
                    DataRow ObjRow = ObjectTable.Rows.Find(ObjKey);
					DataRow[] ObjProps = ObjRow.GetChildRows("DataTableObjects_DataTableProperties");

                    // A rejected object writes no rows and gets no m_ObjectsRows entry. Any table
                    // that looks it up later has to cope with it being absent.
                    if (crPred != null && !crPred(ObjRow, ObjProps)) continue;
					SetNamePropertyOnTop(ObjProps);

                    // Sorts Name first, then all other labels with string.CompareTo, which is
                    // culture-sensitive. Array.Sort is not stable, so properties with equal labels
                    // have no fixed order. The comparison assumes every child row is a typed
                    // DataTablePropertiesRow; the "as" cast would otherwise give null.
                    Array.Sort(ObjProps, delegate(DataRow x, DataRow y)
                    {
                        DataSetVi.DataTablePropertiesRow x1 = x as DataSetVi.DataTablePropertiesRow;
                        DataSetVi.DataTablePropertiesRow y1 = y as DataSetVi.DataTablePropertiesRow;
                        if (y1.Label.ToString() == x1.Label.ToString())
                            return 0;
                        else
                            if (x1.Label.ToString() == "Name")
                                return -1;
                            else
                                if (y1.Label.ToString() == "Name")
                                    return 1;
                                else
                                    return x1.Label.CompareTo(y1.Label);
                    });

					bool bIsFirstRow = true;
					foreach(DataRow row in ObjProps)
					{
						string sLabel = row["Label"].ToString();
						string sValue = row["Value"].ToString();
						// The value function may change the shown value but not the label. The
						// "numeric" check below uses the label, so a value function applied to a
						// numeric label must still return a number.
						if (valFunc != null)
							sValue = valFunc(ObjProps, row);

						WorksheetRow PropRow = m_CylenoReporterSheet.Table.Rows.Add();
						WorksheetCell cellName = PropRow.Cells.Add(sLabel, DataType.String,CellStylesLibDefault.NormalLeft);
						WorksheetCell cellValue = null;
						if(sLabel.Contains("numeric"))
							cellValue = PropRow.Cells.Add(sValue, DataType.Number,CellStylesLibDefault.NormalRight);
						else
							cellValue = PropRow.Cells.Add(sValue, DataType.String,CellStylesLibDefault.NormalRight);

						// Adds a megabyte row right under any property whose label mentions
						// Virtual Disk (or Disc) and summary. For example, "Virtual Disk 1
						// summary" gets a row labelled "Virtual Disk 1 summary(MB) numeric", so
						// the new label follows the same numeric naming convention.
						if((sLabel.Contains("Virtual Disk") || sLabel.Contains("Virtual Disc")) && sLabel.Contains("summary"))
						{
							WorksheetRow vdrow_mb = m_CylenoReporterSheet.Table.Rows.Add();
							
							string sMbLabel = sLabel + "(MB) numeric";
							WorksheetCell cellNameMB = vdrow_mb.Cells.Add(sMbLabel, DataType.String,CellStylesLibDefault.NormalLeft);
							string sMbValue = sValue.Replace(" KB", string.Empty);
							sMbValue = sMbValue.Replace(",", string.Empty);
							sMbValue = sMbValue.Replace("'", string.Empty);
							double dbValue = Convert.ToDouble(sMbValue);
							dbValue = dbValue / 1024;
							sMbValue = Math.Round(dbValue, 3).ToString();
							WorksheetCell cellValueMB = vdrow_mb.Cells.Add(sMbValue, DataType.Number,CellStylesLibDefault.NormalRight);
						}
						
						// The first property row, Name after sorting, becomes the link target for
						// this object.
						if(bIsFirstRow)
						{
							this.m_ObjectsRows.Add(ObjKey, PropRow);
							cellName.StyleID = CellStylesLibDefault.NormalFirstLeft;
							cellValue.StyleID = CellStylesLibDefault.NormalFirstRight;
							bIsFirstRow = false;
						}
					}

					// Link rows follow the property rows. The visible text is the linked object's
					// Value column, so Rows.Find must locate the linked object; the indexer on a
					// null row would throw.
					foreach(LinkInfo linkInfo in Objects[ObjKey])
					{
						DataRow linkObj = ObjectTable.Rows.Find(linkInfo.mLinkObjKey);
						WorksheetRow LinkRow = m_CylenoReporterSheet.Table.Rows.Add();
						
						LinkRow.Cells.Add(linkInfo.mLinkObjName, DataType.String, CellStylesLibDefault.NormalLeft);
						
						string sLinkObjValue = (string)linkObj["Value"];
						
						WorksheetCell linkCell = LinkRow.Cells.Add(sLinkObjValue, DataType.String, CellStylesLibDefault.LinkRight);
						
						// Only the cell and the target key are stored; the HRef is set by
						// InitLinks.
						ExcelLink hostLink = new ExcelLink(linkCell, linkInfo.mLinkObjKey);
						m_ExcelLinks.Add(hostLink);
					}

					
					// A merged separator row closes each block, as in CreateObjectTable.
					WorksheetRow EmptyRow = m_CylenoReporterSheet.Table.Rows.Add();
					WorksheetCell EmptyCell = new WorksheetCell("", CellStylesLibDefault.SeparatorStyle);
					EmptyCell.MergeAcross = 1;
					EmptyRow.Cells.Add(EmptyCell);
				}

				// Blank row after the whole section; cnt is advanced here, after the loop.
				m_CylenoReporterSheet.Table.Rows.Add();
                cnt++;
			}

            /// <summary>
            /// Removes spaces, then accepts digits with at most one dot or comma between them. The
            /// class [\.,\,] means just a dot or a comma. An empty string also matches, because
            /// both digit runs may be empty.
            /// </summary>
            private static bool CheckValueIsNumber(string value)
            {
                string test = value.Replace(" ", "");
                return System.Text.RegularExpressions.Regex.IsMatch(test, @"^\d*[\.,\,]?\d*$");
            }

            /// <summary>
            /// Writes a captioned section with a Name header and one centred row per object,
            /// holding its Value passed through ReportProtector.EncodePropName. That row becomes
            /// the object's link target. No properties are written. Every key must exist in the
            /// objects table.
            /// </summary>
            public void CreateOneColumnTable(List<string> ObjKeys, TableContentInfo tcInfo)
            {
                if (ObjKeys.Count == 0) return;

                DataTable ObjectTable = m_DataSetVi.DataTableObjects;

                WorksheetRow CaptionRow = m_CylenoReporterSheet.Table.Rows.Add();
                WorksheetCell captionCell = new WorksheetCell(tcInfo.sCaption, DataType.String, CellStylesLibDefault.CaptionStyle);
                captionCell.MergeAcross = 1;

                CaptionRow.Cells.Add(captionCell);

                // Here the caption cell is added before the index link is made; either order
                // works, because only the row's index is used.
                m_ObjectsContent.AddLink(tcInfo.sCaption, m_CylenoReporterSheet.Table.Rows.IndexOf(CaptionRow), CYLENO_REPORTER_SHEET_CAPTION);

                WorksheetRow NameCapRow = m_CylenoReporterSheet.Table.Rows.Add();
                WorksheetCell NameCell = new WorksheetCell("Name", DataType.String, CellStylesLibDefault.GrayNormalCenter);
                NameCell.MergeAcross = 1;
                NameCapRow.Cells.Add(NameCell);

                foreach (string ObjKey in ObjKeys)
                {
                    DataRow ObjRow = ObjectTable.Rows.Find(ObjKey);

                    // The same string is passed as both arguments to EncodePropName.
                    string sValue = Protection.ReportProtector.EncodePropName(ObjRow["Value"].ToString(), ObjRow["Value"].ToString());

                    WorksheetRow objRow = m_CylenoReporterSheet.Table.Rows.Add();
                    WorksheetCell ValueCell = new WorksheetCell(sValue, DataType.String, CellStylesLibDefault.NormalCenter);
                    ValueCell.MergeAcross = 1;
                    objRow.Cells.Add(ValueCell);

                    this.m_ObjectsRows.Add(ObjKey, objRow);
                }

                m_CylenoReporterSheet.Table.Rows.Add();
            }

			/// <summary>
			/// Appends a relationship table to the contents sheet. For each object in the key lists
			/// it writes a row linking to the object's block and to the first upstream object whose
			/// Type is in secObjTypes, or N/A if there is none. Both objects need m_ObjectsRows
			/// entries, or the indexer throws KeyNotFoundException, so object tables must come
			/// first. Does nothing if every list is empty.
			/// </summary>
			public void CreateObjectToObjectTable(List<string>[] firstObjectsKeys,string[] secObjTypes,string sCaption)
			{
				bool bEmpty = true;
				foreach(List<string> firstObjs in firstObjectsKeys)
				{
					if(firstObjs.Count != 0)
					{
						bEmpty = false;
						break;
					}
				}

				if(bEmpty) return;

				DataTable ObjectTable = m_DataSetVi.DataTableObjects;

				WorksheetRow CaptionRow = m_TableOfContentSheet.Table.Rows.Add();
				WorksheetCell captionCell = new WorksheetCell(sCaption, DataType.String, CellStylesLibDefault.CaptionStyle);
				captionCell.MergeAcross = 1;

				// Registers the caption as an entry in the Relationships index. Its link is built
				// in InitLinks, because inserted index rows keep moving this table down.
				m_RelashionshipsContent.AddCellForLinking(m_TableOfContentSheet, CaptionRow, sCaption);
				CaptionRow.Cells.Add(captionCell);

				foreach(List<string> firstObjs in firstObjectsKeys)
				{
					foreach(string ObjKey in firstObjs)
					{
						DataRow   ObjRow   = ObjectTable.Rows.Find(ObjKey);
						string sObjValue = ObjRow["Value"].ToString();
						string sObjKey   = ObjRow["Key"].ToString();

						WorksheetRow Row1 = m_TableOfContentSheet.Table.Rows.Add();
						WorksheetCell cell1 = Row1.Cells.Add(sObjValue, DataType.String, CellStylesLibDefault.LinkLeft);
						// The +1 turns IndexOf's zero-based position into R1C1's one-based row; a
						// block starting at index 4 gives R5C1. The HRef can be set now, because
						// rows are only ever appended to the details sheet.
						int iRow1 = m_CylenoReporterSheet.Table.Rows.IndexOf(this.m_ObjectsRows[sObjKey]);
						// The sheet name is hard-coded here and must match
						// CYLENO_REPORTER_SHEET_CAPTION.
						string sHref1 = string.Format("#'Cyleno Reporter'!R{0}C1",iRow1 + 1);
						cell1.HRef = sHref1;
				
						DataRow[] ObjConnectors = ObjRow.GetParentRows("DataTableConnectors_DataTableObjects");
						bool bIsHostSet = false;
						foreach(DataRow connector in ObjConnectors)
						{
							DataRow SecObj = connector.GetParentRow("DataTableObjects_DataTableConnectors");
							if(SecObj == null) continue;
						
							string sSecObjType = SecObj["Type"].ToString();
							// The inner loop stops at the first matching type, and the outer loop
							// stops once a match is recorded. Only one upstream object is shown
							// even if several match.
							foreach(string secObjType in secObjTypes)
								if(sSecObjType == secObjType) 
								{	
									bIsHostSet = true;
									string sSecObjValue = SecObj["Value"].ToString();
									string sSecObjKey   = SecObj["Key"].ToString();

									WorksheetCell cell2 = Row1.Cells.Add(sSecObjValue, DataType.String, CellStylesLibDefault.LinkRightFirstCell);
									int iRow2 = m_CylenoReporterSheet.Table.Rows.IndexOf(this.m_ObjectsRows[sSecObjKey]);
									cell2.HRef = string.Format("#'Cyleno Reporter'!R{0}C1",iRow2 + 1);
									break;
								}
								if(bIsHostSet) break;
						}

						if(!bIsHostSet)
						{
							Row1.Cells.Add("N/A", DataType.String, CellStylesLibDefault.NormalRight);
						}
					}
					
				}

				// A merged separator row plus a blank row end the table, matching the other
				// relationship tables.
				WorksheetRow emptyRow = m_TableOfContentSheet.Table.Rows.Add();
				WorksheetCell emptyCell = new WorksheetCell("",CellStylesLibDefault.SeparatorStyle);
				emptyCell.MergeAcross = 1;
				emptyRow.Cells.Add(emptyCell);
				m_TableOfContentSheet.Table.Rows.Add();
			}

			/// <summary>
			/// Uses the same layout as CreateObjectToObjectTable, but finds the host with
			/// GetHostKeyFromNetworkKey, which ignores case when comparing the type. When no host
			/// key is found, or it matches no row, the second cell is N/A. A host that is found
			/// must have a block in m_ObjectsRows.
			/// </summary>
			public void CreateNetworksToHostsTable(List<string> NetKeys)
			{
				if(NetKeys.Count == 0) return;

				WorksheetRow CaptionRow = m_TableOfContentSheet.Table.Rows.Add();
				WorksheetCell captionCell = new WorksheetCell("Network to Host", DataType.String, CellStylesLibDefault.CaptionStyle);
				captionCell.MergeAcross = 1;

				m_RelashionshipsContent.AddCellForLinking(m_TableOfContentSheet, CaptionRow, "Network to Host");
				CaptionRow.Cells.Add(captionCell);

				DataTable ObjectTable = m_DataSetVi.DataTableObjects;
				foreach(string ObjKey in NetKeys)
				{				
					DataRow   ObjRow   = ObjectTable.Rows.Find(ObjKey);
					string sObjValue = ObjRow["Value"].ToString();
					string sObjKey   = ObjRow["Key"].ToString();

					WorksheetRow Row1  = m_TableOfContentSheet.Table.Rows.Add();
					WorksheetCell cell1 = Row1.Cells.Add(sObjValue, DataType.String, CellStylesLibDefault.LinkLeft);
					int iRow1 = m_CylenoReporterSheet.Table.Rows.IndexOf(this.m_ObjectsRows[sObjKey]);
					string sHref1 = string.Format("#'Cyleno Reporter'!R{0}C1",iRow1 + 1);
					cell1.HRef = sHref1;

					// The "as" cast yields null for an untyped row, and GetHostKeyFromNetworkKey
					// then returns an empty key.
					string HostKey = GetHostKeyFromNetworkKey(ObjRow as DataSetVi.DataTableObjectsRow);
					DataRow HostRow = ObjectTable.Rows.Find(HostKey);
					if(HostRow == null)
					{
						Row1.Cells.Add("N/A", DataType.String, CellStylesLibDefault.NormalRight);
						continue;
					}
					string sHostValie = HostRow["Value"].ToString();

					WorksheetCell cell2 = Row1.Cells.Add(sHostValie, DataType.String, CellStylesLibDefault.LinkRightFirstCell);
					int iRow2 = m_CylenoReporterSheet.Table.Rows.IndexOf(this.m_ObjectsRows[HostKey]);
					sHref1 = string.Format("#'Cyleno Reporter'!R{0}C1",iRow2 + 1);
					cell2.HRef = sHref1;
				}

				WorksheetRow emptyRow = m_TableOfContentSheet.Table.Rows.Add();
				WorksheetCell emptyCell = new WorksheetCell("",CellStylesLibDefault.SeparatorStyle);
				emptyCell.MergeAcross = 1;
				emptyRow.Cells.Add(emptyCell);
				m_TableOfContentSheet.Table.Rows.Add();
			}

            /// <summary>
            /// Returns the object's Value column unless a value function is given. In that case it
            /// returns the function's result for the property labelled name, ignoring case; if
            /// several properties are labelled name, the last one wins.
            /// </summary>
            private string ApplyValueFuncToName(DataSetVi.DataTableObjectsRow dtObjRow, CreateObjectsTableValueFunc valFunc)
            {
                string res = dtObjRow.Value;
                if (valFunc != null)
                {
                    DataRow[] props = ((DataRow)dtObjRow).GetChildRows("DataTableObjects_DataTableProperties");
                    foreach (DataRow prop in props)
                    {
                        DataSetVi.DataTablePropertiesRow dtRow = (DataSetVi.DataTablePropertiesRow)prop;
                        if (dtRow.Label.ToLower() == "name")
                            res = valFunc(props, prop);
                    }
                }
                return res;
            }

			public void CreateObjectToManyObjectsTable(List<string>[] firstObjectsKeys,string[] secObjTypes,string sCaption)
			{
                CreateObjectToManyObjectsTable(firstObjectsKeys, secObjTypes, sCaption, null);
			}

            /// <summary>
            /// Like CreateObjectToObjectTable, but lists every matching upstream object that has a
            /// details block, one per row, with the first object's cell merged down beside them.
            /// Matches without a block are skipped through TryGetValue. This way LUNs dropped by
            /// CreateLUNTablePred, such as CD-ROM devices, simply vanish from the table instead of
            /// causing an error.
            /// </summary>
            public void CreateObjectToManyObjectsTable(List<string>[] firstObjectsKeys, string[] secObjTypes, string sCaption, CreateObjectsTableValueFunc valFunc)
			{
				bool bEmpty = true;
				foreach(List<string> firstObjs in firstObjectsKeys)
				{
					if(firstObjs.Count != 0)
					{
						bEmpty = false;
						break;
					}
				}

				if(bEmpty) return;

				DataTable ObjectTable = m_DataSetVi.DataTableObjects;
                // MergeAcross 1 makes the caption span both contents columns. DrawCaptionRow also
                // registers it in the Relationships index.
                DrawCaptionRow(sCaption,m_TableOfContentSheet,m_RelashionshipsContent, 1);
				
				foreach(List<string> firstObjs in firstObjectsKeys)
				{
					foreach(string ObjKey in firstObjs)
					{
						DataRow   ObjRow   = ObjectTable.Rows.Find(ObjKey);
						string sObjValue = ObjRow["Value"].ToString();
						string sObjKey   = ObjRow["Key"].ToString();

						WorksheetRow Row1 = m_TableOfContentSheet.Table.Rows.Add();
                        
						// cell1 is created now but added only after the matches are counted,
						// because its MergeDown depends on that count.
						WorksheetCell cell1 = new WorksheetCell(sObjValue, DataType.String, CellStylesLibDefault.LinkLeft);

						int iRow1 = m_CylenoReporterSheet.Table.Rows.IndexOf(this.m_ObjectsRows[sObjKey]);
						string sHref1 = string.Format("#'Cyleno Reporter'!R{0}C1",iRow1 + 1);
						cell1.HRef = sHref1;
				
						DataRow[] ObjConnectors = ObjRow.GetParentRows("DataTableConnectors_DataTableObjects");
						int rescnt = 0;
                        List<WorksheetCell> rescells = new List<WorksheetCell>();

						bool bIsHostSet = false;
						foreach(DataRow connector in ObjConnectors)
						{
							DataRow SecObj = connector.GetParentRow("DataTableObjects_DataTableConnectors");
							if(SecObj == null) continue;
						
							string sSecObjType = SecObj["Type"].ToString();
							foreach(string secObjType in secObjTypes)
								if(sSecObjType == secObjType) 
								{	
									string sSecObjKey = SecObj["Key"].ToString();
                                    // Names go through the value function, so LUN names here take
                                    // the same Vendor:Model:Name form as in the LUN table.
                                    string sSecObjValue = ApplyValueFuncToName((DataSetVi.DataTableObjectsRow)SecObj, valFunc);
                                    WorksheetRow objRow;
                                    if (m_ObjectsRows.TryGetValue(sSecObjKey, out objRow))
                                    {
                                        bIsHostSet = true;
                                        rescnt++;
                                        string sStyle = CellStylesLibDefault.LinkRightFirstCell;
                                        // The first match gets the first-cell style and later
                                        // matches get the plain link style.
                                        if (rescnt > 1) sStyle = CellStylesLibDefault.LinkRight;
                                        WorksheetCell cell2 = new WorksheetCell(sSecObjValue, DataType.String, sStyle);
                                        int iRow2 = m_CylenoReporterSheet.Table.Rows.IndexOf(objRow);
                                        cell2.HRef = string.Format("#'Cyleno Reporter'!R{0}C1", iRow2 + 1);
                                        rescells.Add(cell2);
                                    }
								}
						}

						// N/A counts as one result, so the layout code below handles it like a
						// single match.
						if(!bIsHostSet)
						{
							WorksheetCell cell2 = new WorksheetCell("N/A", DataType.String, CellStylesLibDefault.NormalRight);
                            rescells.Add(cell2);
							rescnt++;
						}
                        // Example with three matches: cell1 gets MergeDown 2 and spans this row
                        // and the next two. Match 1 goes in this row, then a new row is opened for
                        // each of matches 2 and 3. Index 2 puts those in column 2, because column
                        // 1 of their rows is covered by the merge. With one match, no Index is
                        // set.
                        if (rescnt != 0)
                            cell1.MergeDown = rescnt - 1;
                        Row1.Cells.Add(cell1);
                        for (int i = 0; i < rescnt; i++)
                        {
                            WorksheetCell cell2 = rescells[i];
                            if (rescnt > 1)
                            {
                                cell2.Index = 2;
                            }
                            Row1.Cells.Add(cell2);
                            if (i != rescnt - 1)
                                Row1 = m_TableOfContentSheet.Table.Rows.Add();
                        }
					}
					
				}

				WorksheetRow emptyRow = m_TableOfContentSheet.Table.Rows.Add();
				WorksheetCell emptyCell = new WorksheetCell("",CellStylesLibDefault.SeparatorStyle);
				emptyCell.MergeAcross = 1;
				emptyRow.Cells.Add(emptyCell);
				m_TableOfContentSheet.Table.Rows.Add();
			}

			/// <summary>
			/// A cell whose hyperlink is set later, once the target object's block row is known.
			/// </summary>
			private class ExcelLink
			{
				private WorksheetCell m_from;
				private string m_to;

				public ExcelLink(WorksheetCell from, string to)
				{
					m_from = from;
					m_to   = to;
				}

                /// <summary>
                /// Points the cell at column 1 of the target row on the named sheet, in one-based
                /// R1C1 form. Quotes around the sheet name allow names with spaces. Throws
                /// KeyNotFoundException if the target key never got a block or one-column row.
                /// </summary>
                public void CreateLink(Dictionary<string, WorksheetRow> ObjectRows, Worksheet toSheet, string sToSheetName)
				{
					int iRow = toSheet.Table.Rows.IndexOf(ObjectRows[m_to]);
					string sHref = string.Format("#'" + sToSheetName + "'!R{0}C1",iRow + 1);
					m_from.HRef = sHref;
				}
			}

            /// <summary>
            /// An index section on the contents sheet: a caption row followed by entries inserted
            /// directly below it, in the order they were added. m_count tracks how many entries
            /// follow the caption. Rows are inserted rather than appended, so each new entry pushes
            /// every row below it down by one, including later sections and relationship tables.
            /// </summary>
            private class CObjectsContent
            {
                private int                                    m_count;
                private Worksheet                              m_ContentWorkSheet = null;
                private WorksheetRow                           m_capt_row = null;

                /// <summary>
                /// RowIndex is computed when the link is built, not when the entry is made, so the
                /// link accounts for every insertion in between.
                /// </summary>
                class CellForLinking
                {
                    public Worksheet            sheet;
                    public WorksheetRow         row;
                    public string               name;
                    public WorksheetCell        cell_for_link;

                    public int                  RowIndex{get{return sheet.Table.Rows.IndexOf(row);}}
                    public string               SheetName{get{return sheet.Name;}}
                }

                List<CellForLinking>        m_LinkCells = new List<CellForLinking>();
  
                public CObjectsContent(Worksheet ContentWorksheet)
                {
                    m_ContentWorkSheet = ContentWorksheet;
                    m_count = 0;
                }

				/// <summary>
				/// Inserts an entry that will link to a row on any sheet. Example: with the caption
				/// at index 3 and two entries already present, the new entry goes in at 3 + 2 + 1 =
				/// 6. The entry's HRef is set only by LinkCells. AddCaption must have been called
				/// first so m_capt_row is set.
				/// </summary>
				public void AddCellForLinking(Worksheet sheet, WorksheetRow row,string name)
				{
					int iRow = m_ContentWorkSheet.Table.Rows.IndexOf(m_capt_row) + m_count + 1;

					WorksheetRow Row  = new WorksheetRow();
					m_ContentWorkSheet.Table.Rows.Insert(iRow, Row);
					this.m_count++;

					WorksheetCell cell = new WorksheetCell(name, DataType.String, CellStylesLibDefault.LinkStyle);
					Row.Cells.Add(cell);

                    CellForLinking cel_for_link = new CellForLinking();
                    cel_for_link.sheet = sheet;
                    cel_for_link.row = row;
                    cel_for_link.name = name;
                    cel_for_link.cell_for_link = cell;

                    m_LinkCells.Add(cel_for_link);
				}

				/// <summary>
				/// Builds each stored entry's HRef from its target row's current position, plus one
				/// for the one-based row number. Call it only after all insertions are done.
				/// </summary>
				public void LinkCells()
				{
                  
                    foreach (CellForLinking link in m_LinkCells)
                    {
                        string href = string.Format("#'" + link.SheetName + "'!R{0}C1", link.RowIndex + 1);
                        link.cell_for_link.HRef = href;
                    }
				}

				/// <summary>
				/// Unlike AddCellForLinking, this builds the HRef immediately from the given index.
				/// That only works because the details sheet it targets is never inserted into, so
				/// rows keep their indexes.
				/// </summary>
				public void AddLink(string sName, int IndexRow, string sSheet)
				{			
					string sHref = string.Format("#'" + sSheet + "'!R{0}C1",IndexRow + 1);
					WorksheetCell cell = new WorksheetCell(sName, DataType.String, CellStylesLibDefault.LinkStyle);
					cell.HRef = sHref;

					int iRow = m_ContentWorkSheet.Table.Rows.IndexOf(m_capt_row) + m_count + 1;

					WorksheetRow row  = new WorksheetRow();
					m_ContentWorkSheet.Table.Rows.Insert(iRow, row);
					this.m_count++;
					row.Cells.Add(cell);
				}

				/// <summary>
				/// Inserts the caption row at iLastRow and a blank row right after it, pushing
				/// every later row down by two. Entries then go between the caption and that blank
				/// row.
				/// </summary>
				public void AddCaption(string sCaption,int iLastRow)
				{
					WorksheetRow capt_row   = new WorksheetRow();
					WorksheetRow empty_row = new WorksheetRow();
					m_ContentWorkSheet.Table.Rows.Insert(iLastRow, capt_row);
					m_ContentWorkSheet.Table.Rows.Insert(iLastRow + 1, empty_row);
					WorksheetCell cell1 = capt_row.Cells.Add(sCaption, DataType.String, CellStylesLibDefault.ContentCaption);
					this.m_capt_row = capt_row;
				}

				/// <summary>
				/// Appends the caption and blank rows at the end of the sheet instead of inserting
				/// them at a fixed index.
				/// </summary>
				public void AddCaption(string sCaption)
				{
					WorksheetRow capt_row = new WorksheetRow();
					WorksheetRow empty_row = new WorksheetRow();
					m_ContentWorkSheet.Table.Rows.Add(capt_row);
					m_ContentWorkSheet.Table.Rows.Add(empty_row);
					WorksheetCell cell1 = capt_row.Cells.Add(sCaption, DataType.String, CellStylesLibDefault.ContentCaption);
					this.m_capt_row = capt_row;
				}

                /// <summary>
                /// Puts a caption on this section's sheet and registers it as an entry in another
                /// section's index. The other index then links here once LinkCells runs on it.
                /// </summary>
                public void AddAndLinkCaption(string sCaption, CObjectsContent obj_content)
                {
                    this.AddCaption(sCaption);
                    obj_content.AddCellForLinking(m_ContentWorkSheet, m_capt_row, sCaption);
                }

                public void AddAndLinkCaption(string sCaption, int iLastRow, CObjectsContent obj_content)
                {
                    this.AddCaption(sCaption, iLastRow);
                    obj_content.AddCellForLinking(m_ContentWorkSheet, m_capt_row, sCaption);
                }
            }

			/// <summary>
			/// Returns false when the Utils.for_each_parent callback meets a row of type
			/// HostParallelScsiHba. The callback returns false at that point; for every other row
			/// it returns true and res stays true.
			/// </summary>
			private bool CheckForLocalStor(DataSetVi.DataTableObjectsRow dt_obj_row)
			{
				bool res = true;
                Utils.for_each_parent(dt_obj_row, delegate(DataRow obj_row)
						{
							string obj_type = obj_row["Type"].ToString();
							if (obj_type == VIObjectType.HostParallelScsiHba.ToString())
							{
								res = false;
								return false;
							}
							return true;
						}
                    );
				return res;
			}

			/// <summary>
			/// Appends a caption spanning iMergeAcross + 1 columns to MainSheet and registers it in
			/// the given index section. Its link is built later by LinkCells.
			/// </summary>
			private void DrawCaptionRow(string sCaprion,Worksheet MainSheet, CObjectsContent ObjContent, int iMergeAcross)
			{
				WorksheetRow CaptionRow = MainSheet.Table.Rows.Add();
				WorksheetCell CaptionCell = new WorksheetCell(sCaprion, DataType.String, CellStylesLibDefault.CaptionStyle);
				CaptionCell.MergeAcross = iMergeAcross;

				ObjContent.AddCellForLinking(MainSheet, CaptionRow,sCaprion);
				CaptionRow.Cells.Add(CaptionCell);

			}

			/// <summary>
			/// Appends one row of five empty cells with a top-border style.
			/// </summary>
			private void DrawLastRow(Worksheet MainSheet)
			{
				WorksheetRow row = MainSheet.Table.Rows.Add();
				for(int i = 0; i < 5;i++) 
                    row.Cells.Add(string.Empty, DataType.String, CellStylesLibDefault.Top2BorderStyle);

			}
         
			/// <summary>
			/// Per-OS-name counts for the summary sheet: how many VMs there are, and how many are
			/// powered on.
			/// </summary>
			private class OSCount
			{
				public int iTotal;
				public int iRunning;
			}

			/// <summary>
			/// Writes the summary table under a caption registered in the Summary index. Microsoft
			/// entries come first, then the rest, each group in dictionary enumeration order. The
			/// three columns match the widths set in the constructor, and the separator merges
			/// across 2 to span all three.
			/// </summary>
			private void DrawOSTable(Dictionary<string, OSCount>  MicrosoftOS,
				                     Dictionary<string, OSCount>  OtherOS)
			{
				DrawCaptionRow("Operating System Summary",m_OsSummarySheet,m_OSSummaryContent, 2);
				WorksheetRow ColumnRow = m_OsSummarySheet.Table.Rows.Add();
				ColumnRow.Cells.Add("Operating System", DataType.String, CellStylesLibDefault.GrayLeft);
                ColumnRow.Cells.Add("Running" ,DataType.String, CellStylesLibDefault.GrayCenter);
				ColumnRow.Cells.Add("Total", DataType.String, CellStylesLibDefault.GrayRight);
				
				foreach(KeyValuePair<string, OSCount> os in MicrosoftOS)
				{
					string sOsName = os.Key;
					string sTotal  = os.Value.iTotal.ToString();
					string sRunning= os.Value.iRunning.ToString();

					ColumnRow = m_OsSummarySheet.Table.Rows.Add();

					ColumnRow.Cells.Add(sOsName, DataType.String, CellStylesLibDefault.NormalLeft);
					ColumnRow.Cells.Add(sRunning, DataType.Number, CellStylesLibDefault.NormalStyle);
					ColumnRow.Cells.Add(sTotal , DataType.Number, CellStylesLibDefault.NormalRight);
				}

				foreach(KeyValuePair<string, OSCount> os in OtherOS)
				{
					string sOsName = os.Key;
					string sTotal  = os.Value.iTotal.ToString();
					string sRunning= os.Value.iRunning.ToString();

					ColumnRow = m_OsSummarySheet.Table.Rows.Add();

					ColumnRow.Cells.Add(sOsName, DataType.String, CellStylesLibDefault.NormalLeft);
					ColumnRow.Cells.Add(sRunning, DataType.Number, CellStylesLibDefault.NormalStyle);
					ColumnRow.Cells.Add(sTotal , DataType.Number, CellStylesLibDefault.NormalRight);
				}

				WorksheetRow EmptyRow = m_OsSummarySheet.Table.Rows.Add();
				WorksheetCell EmptyCell = new WorksheetCell("",CellStylesLibDefault.SeparatorStyle);
				EmptyCell.MergeAcross = 2;
				EmptyRow.Cells.Add(EmptyCell);
				m_OsSummarySheet.Table.Rows.Add();
			}

			/// <summary>
			/// Counts VMs per Guest OS name and how many are powered on, grouped as Microsoft or
			/// other. Each key must exist in the objects table.
			/// </summary>
			public void CreateOSTable(List<string> VmKeys)
			{
					Dictionary<string, OSCount> MicrosoftOS = new Dictionary<string, OSCount>();
					Dictionary<string, OSCount> OtherOS     = new Dictionary<string, OSCount>();

					DataTable ObjectTable = m_DataSetVi.DataTableObjects;

					foreach(string ObjKey in VmKeys)
					{
						DataRow ObjRow = ObjectTable.Rows.Find(ObjKey);
						DataRow[] ObjProps = ObjRow.GetChildRows("DataTableObjects_DataTableProperties");
						string sName  = "";
						string sState = "";
						int iCounter  = 0;

						// Stops scanning once two matching properties have been counted. Both
						// checks sit after each assignment, so a VM with two Guest OS labels stops
						// before its Power State is read.
						foreach(DataRow _row in ObjProps)
						{
							string sLabel = _row["Label"].ToString();
							if(sLabel.Contains("Guest OS"))
							{
								iCounter++;
								sName  = _row["Value"].ToString();
							}
							if(iCounter >= 2) break;

							if(sLabel.Contains("Power State"))
							{
								iCounter++;
								sState = _row["Value"].ToString();
							}
							if(iCounter >= 2) break;
						}

						// A name containing Microsoft goes to the first group, everything else to
						// the second. A VM without a Guest OS property is counted under an empty
						// name in the second group.
						Dictionary<string, OSCount> os = OtherOS;
						if(sName.Contains("Microsoft"))
						{
							os = MicrosoftOS;
						}
					
						// Example: three VMs with the same OS name, two of them poweredOn, give
						// Total 3 and Running 2. The first VM of a name counts as running only
						// when its state equals poweredOn exactly; later VMs count when the state
						// contains poweredOn.
						if(os.ContainsKey(sName))
						{
							os[sName].iTotal++;
							if(sState.Contains("poweredOn"))
								os[sName].iRunning++;
						}
						else
						{
							OSCount count = new OSCount();
							count.iTotal = 1;
							count.iRunning = 0;
							if(sState == "poweredOn") count.iRunning = 1;
							os.Add(sName,count);
						}
					}
					DrawOSTable(MicrosoftOS, OtherOS);
			}

		}

		/// <summary>
		/// Adds table variants with their own predicates, value functions and link sets on top of a
		/// CommonTableCreator that it creates and shares. The caller writes the remaining tables
		/// through that shared creator.
		/// </summary>
		private class InventoryTableCreator : TableCreator
		{
            public CommonTableCreator GetCommonTableCreator()
            {
                return mCommonTableCreator;
            }

            /// <summary>
            /// Keeps only HostScsiDisk objects, and rejects those that have a Device Type property
            /// equal to cdrom.
            /// </summary>
            private bool CreateLUNTablePred(DataRow obj_row, DataRow[] props)
            {
                DataSetVi.DataTableObjectsRow obj_row1 = (DataSetVi.DataTableObjectsRow)obj_row;
                if (obj_row1.Type != VIObjectType.HostScsiDisk.ToString()) return false;
                foreach (DataRow prop in props)
                {
                    DataSetVi.DataTablePropertiesRow prop1 = (DataSetVi.DataTablePropertiesRow)prop;
                    if (prop1.Label == "Device Type")
                        if (prop1.Value == "cdrom")
                            return false;
                }
                return true;
            }

            /// <summary>
            /// Result slot i holds the value of the last property whose label equals names[i], or
            /// null if there is none.
            /// </summary>
            private string[] GetLunValues(DataRow[] props, string[] names)
            {
                string[] res = new string[names.Length];
                foreach (DataRow prop in props)
                {
                    DataSetVi.DataTablePropertiesRow prop1 = (DataSetVi.DataTablePropertiesRow)prop;
                    for (int i = 0; i < names.Length; i++)
                        if (prop1.Label == names[i])
                            res[i] = prop1.Value;                       
                }
                return res;
            }

            /// <summary>
            /// Rewrites the name property as Vendor:Model:Name, with vendor and model trimmed and
            /// missing ones shown as empty. Example: vendor "V1 ", model "M1" and name "lun0" give
            /// "V1:M1:lun0"; with no vendor it becomes ":M1:lun0". Other properties pass through
            /// unchanged.
            /// </summary>
            private string CreateLUNTableValueFunc(DataRow[] props, DataRow prop)
            {
                DataSetVi.DataTablePropertiesRow prop1 = (DataSetVi.DataTablePropertiesRow)prop;
                if (prop1.Label.ToLower() == "name")
                {
                    string[] vals = GetLunValues(props, new string[] {"Vendor", "Model"});
                    return (vals[0] != null ? vals[0].Trim() : "") + ":" + (vals[1] != null ? vals[1].Trim() : "") + ":" + prop1.Value;
                }
                else
                    return prop1.Value;
            }

            /// <summary>
            /// Writes LUN blocks with host links, dropping CD-ROM devices and showing names in
            /// Vendor:Model:Name form.
            /// </summary>
            public void CreateLUNTable(ReportObjectKeys ObjectKeys, TableContentInfo tcInfo)
            {
                CommonTableCreator.CreateObjectsTablePred pred = new CommonTableCreator.CreateObjectsTablePred(CreateLUNTablePred);
                CommonTableCreator.CreateObjectsTableValueFunc valueFunc = new CommonTableCreator.CreateObjectsTableValueFunc(CreateLUNTableValueFunc);
                List<string> Lunkeys = ObjectKeys.LunKeys;
                mCommonTableCreator.CreateObjectsTableWithEsxAndLinks(Lunkeys, tcInfo, pred, valueFunc);
            }

            /// <summary>
            /// Virtual switch blocks, each followed by a Host row for every host connected to it.
            /// </summary>
            public void CreateVSwitchTable(ReportObjectKeys ObjectKeys, TableContentInfo tcInfo)
            {
                List<string> Swkeys = ObjectKeys.VSwitchKeys;
                mCommonTableCreator.CreateObjectsTableWithEsxAndLinks(Swkeys, tcInfo);
            }

            /// <summary>
            /// Service console blocks linked to every connected host and every connected virtual
            /// switch.
            /// </summary>
            public void CreateServiceConsolesTable(ReportObjectKeys ObjectKeys, TableContentInfo tcInfo)
            {
                List<string> SConsKeys = ObjectKeys.ServiceConsoleKeys;
                KeyValuePair<string, string>[] linkObjectTypes = { 
                    new KeyValuePair<string, string>(VIObjectType.HostSystem.ToString(), "Host"),
                    new KeyValuePair<string, string>(VIObjectType.HostVirtualSwitch.ToString(), "Virtual Switch"),
                };
                mCommonTableCreator.CreateObjectsTableWithLinks(SConsKeys, tcInfo, null, null, linkObjectTypes);
            }
           
            /// <summary>
            /// VMkernel blocks with the same link set as service consoles: all connected hosts and
            /// virtual switches.
            /// </summary>
            public void CreateVMKernelsTable(ReportObjectKeys ObjectKeys, TableContentInfo tcInfo)
            {
                List<string> VMKernKeys = ObjectKeys.VMKernelKeys;
                KeyValuePair<string, string>[] linkObjectTypes = { 
                    new KeyValuePair<string, string>(VIObjectType.HostSystem.ToString(), "Host"),
                    new KeyValuePair<string, string>(VIObjectType.HostVirtualSwitch.ToString(), "Virtual Switch"),
                };
                mCommonTableCreator.CreateObjectsTableWithLinks(VMKernKeys, tcInfo, null, null, linkObjectTypes);
            }

            /// <summary>
            /// Unlike the generic overload, each network gets at most one Host link, taken from
            /// GetHostKeyFromNetworkKey. That is followed by at most one Virtual Switch link, for
            /// the first upstream HostVirtualSwitch. A key listed twice makes Dictionary.Add throw.
            /// </summary>
            public void CreateNetworksTable(ReportObjectKeys ObjectKeys, TableContentInfo tcInfo)
            {
                Dictionary<string, List<LinkInfo>> Objects = new Dictionary<string, List<LinkInfo>>();
                foreach (string ObjKey in ObjectKeys.NetworkKeys)
                {
                    bool hostVirtualSwitchExist = false;
                    Objects.Add(ObjKey, new List<LinkInfo>());
                    DataRow dtObjRow = ((DataTable)m_DataSetVi.DataTableObjects).Rows.Find(ObjKey);
                    if (dtObjRow != null)
                    {
                        string hostKey = mCommonTableCreator.GetHostKeyFromNetworkKey(dtObjRow as DataSetVi.DataTableObjectsRow);
                        if(!string.IsNullOrEmpty(hostKey))
                            Objects[ObjKey].Add(new LinkInfo(hostKey, "Host"));
                        DataRow[] ConnectorsRows = dtObjRow.GetParentRows("DataTableConnectors_DataTableObjects");
                        foreach (DataRow obj in ConnectorsRows)
                        {
                            DataRow prevObj = obj.GetParentRow("DataTableObjects_DataTableConnectors");
                            if (prevObj != null)
                                if (prevObj["Type"].ToString() == VIObjectType.HostVirtualSwitch.ToString())
                                {
                                    if (hostVirtualSwitchExist)
                                        continue;
                                    hostVirtualSwitchExist = true;
                                    string hvsKey = prevObj["Key"].ToString();
                                    Objects[ObjKey].Add(new LinkInfo(hvsKey, "Virtual Switch"));
                                }
                        }
                    }
                }
                mCommonTableCreator.CreateObjectsTableWithLinks(Objects, tcInfo, null, null);
            }

            /// <summary>
            /// Lists local and shared datastores, each with every upstream HostScsiDisk that has a
            /// block, named in the same Vendor:Model:Name form as the LUN table.
            /// </summary>
            public void CreateLUNToDatastoresTable(ReportObjectKeys ObjectKeys)
            {
                CommonTableCreator.CreateObjectsTableValueFunc valueFunc = new CommonTableCreator.CreateObjectsTableValueFunc(CreateLUNTableValueFunc);
                mCommonTableCreator.CreateObjectToManyObjectsTable(new List<string>[]{ObjectKeys.StorageKeys, ObjectKeys.RemoteStorKeys}, new string[] { VIObjectType.HostScsiDisk.ToString() }, "Datastore to LUN", valueFunc);
            }

            /// <summary>
            /// Lists accessible and inaccessible VMs with every upstream HostScsiDisk that has a
            /// block, again using the Vendor:Model:Name form.
            /// </summary>
            public void CreateLUNToVMsTable(ReportObjectKeys ObjectKeys)
            {
                CommonTableCreator.CreateObjectsTableValueFunc valueFunc = new CommonTableCreator.CreateObjectsTableValueFunc(CreateLUNTableValueFunc);
                mCommonTableCreator.CreateObjectToManyObjectsTable(new List<string>[] { ObjectKeys.VMKeys, ObjectKeys.InVMKeys }, new string[] { VIObjectType.HostScsiDisk.ToString() }, "VM to LUN", valueFunc);
            }

            private CommonTableCreator mCommonTableCreator = null;

            public InventoryTableCreator(XMLWriter parent, DataSetVi dsVi, Workbook book) : base(parent, dsVi, book) 
			{
                // Constructing the CommonTableCreator is what adds the three inventory sheets to
                // the workbook.
                mCommonTableCreator = new CommonTableCreator(parent, dsVi, book);
			}
		}

        /// <summary>
        /// Writes the storage report's single Data sheet as a flat table. It walks datastores under
        /// each host and disk files under each datastore, then the VMs using each file. Each level
        /// prints rows with the columns it knows and leaves the rest empty. The m_*_Summary lists
        /// make sure each datastore, VM and disk location gets its summary row only once, even when
        /// reached from several hosts.
        /// </summary>
        private class StorageDataTableCreator : TableCreator
        {
			private const string STORAGE_DATA_SHEET_CAPTION     = "Data";

			private Worksheet                  m_StorageDataSheet;
            private string m_RootName;

            /// <summary>
            /// Dedupe lists: vmx paths already summarised, disk locations already summarised, and
            /// datastore names already printed.
            /// </summary>
            private List<string> m_VM_Summary = new List<string>();
            private List<string> m_VDISK_Summary = new List<string>();
            private List<string> m_Store_Summary = new List<string>();
            /// <summary>
            /// Custom attribute names in dataset order. They define the order of the extra columns
            /// after column 21, in both the header and every data row.
            /// </summary>
            private List<string> m_CustomAttributes = new List<string>();

            /// <summary>
            /// Placement of the host being exported. Datacenter and cluster are N/A when the walk
            /// reached the host without them.
            /// </summary>
            private class EsxInfo
            {
                public string DatacenterName;
                public string ClusterName;
                public string HostName;
            }

            /// <summary>
            /// One datastore as seen from one host. Capacity and FreeSpace stay "0" when no numeric
            /// property is found, and printStorageSummaryRow treats that as absent.
            /// </summary>
            private class StorageInfo
            {
                public EsxInfo ESX_info;
                public string StorageName;
                public string LUN_Name;
                public string StorageType;
                public string Summary;
                public string Capacity = "0";
                public string FreeSpace = "0";
                public string State = "";
            }

            /// <summary>
            /// Properties of one VM collected during exportVirtualMachine. CustomAttributes is
            /// keyed by attribute name.
            /// </summary>
            private class VmInfo
            {
                public string Name;
                public string HasSnapshot;
                public string State = "";
                public Dictionary<string, string> CustomAttributes = new Dictionary<string, string>();
                public VmInfo(string name)
                {
                    Name = name;
                }
            }

            /// <summary>
            /// One disk file reached from a datastore. For snapshot files, Location starts as the
            /// placeholder "snapshot" until the VM's vmx path supplies a real one.
            /// </summary>
            private class VMsFileInfo
            {
                public string VMsFileName;
                public string Size;
                public string Location;
                public bool bSnapshot = false;
                public VMsFileInfo()
                {
                    Size = "0";
                }
            }

            /// <summary>
            /// One guest partition; capacity and free space default to "0".
            /// </summary>
            private class VMLogicalDiskInfo
            {
                public string ldName;
                public string ldCapacity;
                public string ldFreeSpace;
                public VMLogicalDiskInfo()
                {
                    ldCapacity = "0";
                    ldFreeSpace = "0";
                }
            }

            /// <summary>
            /// Adding the Data sheet here makes it the only sheet of the storage workbook. The
            /// custom attribute names must be known before CreateCaptionRow writes the header.
            /// </summary>
            public StorageDataTableCreator(XMLWriter parent, DataSetVi dsVi, Workbook book) : base(parent, dsVi, book)
			{
				m_StorageDataSheet = m_MainBook.Worksheets.Add(STORAGE_DATA_SHEET_CAPTION); 

                DataTable ObjectTable = dsVi.DataTableObjects;
                foreach (DataRow row in ObjectTable.Rows)
                {
                    string sType = row["Type"].ToString();
                    switch (sType)
                    {
                        case "CustomAttribute":
                            m_CustomAttributes.Add(row["Value"].ToString());
                            break;
                    }
                }
			}

            /// <summary>
            /// Writes the header row: 21 fixed columns followed by one "(VM custom)" column per
            /// attribute. The printing methods rely on these positions, for example column 19 for
            /// the snapshot flag.
            /// </summary>
            private void CreateCaptionRow()
            {
                WorksheetRow ColumnRow = m_StorageDataSheet.Table.Rows.Add();
                // Styles the first 19 columns with the number format that GenerateStorageReport
                // registers under this ID before creating this object.
                for (int i = 0; i < 19; i++)
                {
                    WorksheetColumn col = new WorksheetColumn();
                    col.StyleID = "Cyleno-s62";
                    m_StorageDataSheet.Table.Columns.Add(col);
                }
                ColumnRow.Cells.Add("Root");
                ColumnRow.Cells.Add("Datacenter");
                ColumnRow.Cells.Add("Cluster");
                ColumnRow.Cells.Add("Host");
                ColumnRow.Cells.Add("Datastore");
                ColumnRow.Cells.Add("LUN");
                ColumnRow.Cells.Add("File System");
                ColumnRow.Cells.Add("DS Summary");
                ColumnRow.Cells.Add("DS Capacity (GB)");
                ColumnRow.Cells.Add("DS Free (GB)");
                ColumnRow.Cells.Add("Virtual Machine");
                ColumnRow.Cells.Add("VMs");
                ColumnRow.Cells.Add("Virtual Disk");
                ColumnRow.Cells.Add("Virtual Disk Capacity (GB)");
                ColumnRow.Cells.Add("Files");
                ColumnRow.Cells.Add("Logical Disk");
                ColumnRow.Cells.Add("Logical Disk Capacity (GB)");
                ColumnRow.Cells.Add("Logical Disk Free (GB)");
                ColumnRow.Cells.Add("VM Has Snapshot");
                ColumnRow.Cells.Add("State");
                ColumnRow.Cells.Add("VM Storage Type");
                foreach (string name in m_CustomAttributes)
                {
                    ColumnRow.Cells.Add("(VM custom) " + name);
                }
            }
            
            /// <summary>
            /// Writes one cell per known attribute name in header order, and an empty cell when the
            /// VM lacks that attribute, so values stay under the right headers.
            /// </summary>
            private void printCustumAttributes(WorksheetRow row, Dictionary<string, string> attrs)
            {
                foreach (string name in m_CustomAttributes)
                {
                    if (attrs.ContainsKey(name))
                    {
                        row.Cells.Add(attrs[name]);
                    }
                    else
                    {
                        row.Cells.Add();
                    }
                }
            }
            
            /// <summary>
            /// Columns: 1 to 8 placement and datastore, 9 and 10 empty, 11 VM name, 12 the number 1
            /// (so VM counts can be summed). Index 19 skips columns 13 to 18 to reach the snapshot
            /// flag, then 20 is the state, 21 is empty, and custom attributes start at 22.
            /// </summary>
            private void printVmSummaryRow(VmInfo vm, StorageInfo stor_info)
			{
                WorksheetRow row = m_StorageDataSheet.Table.Rows.Add();

                row.Cells.Add(m_RootName);
                row.Cells.Add(stor_info.ESX_info.DatacenterName);
                row.Cells.Add(stor_info.ESX_info.ClusterName);
                row.Cells.Add(stor_info.ESX_info.HostName);
                row.Cells.Add(stor_info.StorageName);
                row.Cells.Add(stor_info.LUN_Name);
                row.Cells.Add(stor_info.StorageType);
                row.Cells.Add(stor_info.Summary);
                row.Cells.Add();
                row.Cells.Add();
                row.Cells.Add(vm.Name);
                WorksheetCell cell = new WorksheetCell("1", DataType.Number);
                row.Cells.Add(cell);
                cell = new WorksheetCell(vm.HasSnapshot);
                cell.Index = 19;
                row.Cells.Add(cell);
                row.Cells.Add(vm.State);
                row.Cells.Add();

                printCustumAttributes(row, vm.CustomAttributes);
			}
			
			/// <summary>
			/// Columns: 1 to 11 as in the VM row, 12 empty, 13 file name, 14 size, 15 location, 16
			/// the "[summary]" marker. Index 19 skips 17 and 18. Then 19 snapshot flag, 20 state,
			/// and 21 the storage type, which is Snapshot File or Virtual Disk.
			/// </summary>
			private void printVirtualDiskSummaryRow(VmInfo vm, VMsFileInfo vdisk_info, StorageInfo stor_info)
			{
                WorksheetRow row = m_StorageDataSheet.Table.Rows.Add();

                row.Cells.Add(m_RootName);
                row.Cells.Add(stor_info.ESX_info.DatacenterName);
                row.Cells.Add(stor_info.ESX_info.ClusterName);
                row.Cells.Add(stor_info.ESX_info.HostName);
                row.Cells.Add(stor_info.StorageName);
                row.Cells.Add(stor_info.LUN_Name);
                row.Cells.Add(stor_info.StorageType);
                row.Cells.Add(stor_info.Summary);
                row.Cells.Add();
                row.Cells.Add();
                row.Cells.Add(vm.Name);
                WorksheetCell cell = new WorksheetCell();
                row.Cells.Add(cell);
                row.Cells.Add(vdisk_info.VMsFileName);
                cell = new WorksheetCell(vdisk_info.Size, DataType.Number);
                row.Cells.Add(cell);
                row.Cells.Add(vdisk_info.Location);
                row.Cells.Add("[summary]");
                cell = new WorksheetCell(vm.HasSnapshot);
                cell.Index = 19;
                row.Cells.Add(cell);
                row.Cells.Add(vm.State);
                row.Cells.Add(vdisk_info.bSnapshot ? "Snapshot File" : "Virtual Disk");

                printCustumAttributes(row, vm.CustomAttributes);
			}
			
			/// <summary>
			/// One row per guest partition. Columns 1 to 11 as in the VM row, then 13 file name and
			/// 15 location. 16 to 18 hold the partition name, capacity and free space, 19 and 20
			/// the snapshot flag and state, and 21 is empty.
			/// </summary>
			private void printCommonRow(VMLogicalDiskInfo log_disk_info, VmInfo vm, 
										VMsFileInfo vdisk_info, StorageInfo stor_info)
			{
							
                WorksheetRow row = m_StorageDataSheet.Table.Rows.Add();

                row.Cells.Add(m_RootName);
                row.Cells.Add(stor_info.ESX_info.DatacenterName);
                row.Cells.Add(stor_info.ESX_info.ClusterName);
                row.Cells.Add(stor_info.ESX_info.HostName);
                row.Cells.Add(stor_info.StorageName);
                row.Cells.Add(stor_info.LUN_Name);
                row.Cells.Add(stor_info.StorageType);
                row.Cells.Add(stor_info.Summary);
                row.Cells.Add();
                row.Cells.Add();
                row.Cells.Add(vm.Name);
                WorksheetCell cell = new WorksheetCell();
                row.Cells.Add(cell);
                row.Cells.Add(vdisk_info.VMsFileName);
                row.Cells.Add(cell);
                row.Cells.Add(vdisk_info.Location);
                row.Cells.Add(log_disk_info.ldName);
                cell = new WorksheetCell(log_disk_info.ldCapacity, DataType.Number);
                row.Cells.Add(cell);
                cell = new WorksheetCell(log_disk_info.ldFreeSpace, DataType.Number);
                row.Cells.Add(cell);
                row.Cells.Add(vm.HasSnapshot);
                row.Cells.Add(vm.State);
                row.Cells.Add();

                printCustumAttributes(row, vm.CustomAttributes);
			}

			/// <summary>
			/// Writes columns 1 to 8, then capacity and free space in 9 and 10 when both differ
			/// from "0". Explicit Index values put zeros in columns 17 and 18 whatever was written
			/// before them.
			/// </summary>
			private void printStorageSummaryRow(StorageInfo stor_info)
			{
                WorksheetRow row = m_StorageDataSheet.Table.Rows.Add();

                row.Cells.Add(m_RootName);
                row.Cells.Add(stor_info.ESX_info.DatacenterName);
                row.Cells.Add(stor_info.ESX_info.ClusterName);
                row.Cells.Add(stor_info.ESX_info.HostName);
                row.Cells.Add(stor_info.StorageName);
                row.Cells.Add(stor_info.LUN_Name);
                row.Cells.Add(stor_info.StorageType);
                row.Cells.Add(stor_info.Summary);
                WorksheetCell cell;
                if (stor_info.Capacity!="0")
                {
                    cell = new WorksheetCell(stor_info.Capacity, DataType.Number);
                    row.Cells.Add(cell);
                }
                if (stor_info.FreeSpace != "0")
                {
                    cell = new WorksheetCell(stor_info.FreeSpace, DataType.Number);
                    row.Cells.Add(cell);
                }

                cell = new WorksheetCell("0", DataType.Number);
                cell.Index = 17;
                row.Cells.Add(cell);
                cell = new WorksheetCell("0", DataType.Number);
                cell.Index = 18;
                row.Cells.Add(cell);

			}

            /// <summary>
            /// Returns the Value of the first upstream object of type HostSystem, or null if the VM
            /// has none.
            /// </summary>
            private string getVmsHost(DataRow vm)
            {
                DataRow[] arr = vm.GetParentRows("DataTableConnectors_DataTableObjects");
                foreach (DataRow curConnector in arr)
                {
                    DataRow objRow = curConnector.GetParentRow("DataTableObjects_DataTableConnectors");
                    if (objRow == null)
                        continue;
                    string curConnectorType = objRow["Type"].ToString();
                    if (curConnectorType == "HostSystem")
                        return objRow["Value"].ToString();
                }
                return null;
            }

            /// <summary>
            /// Case-insensitive host-name match; a VM without a host never matches.
            /// </summary>
            private bool compareVmsHost(DataRow vm, string host_name)
            {
                string hostname = getVmsHost(vm);
                if (hostname == null) return false;
                return hostname.ToLowerInvariant() == host_name.ToLowerInvariant();
            }

			/// <summary>
			/// Exports one VM found through one disk file on one datastore. It skips VMs running on
			/// a different host, so a datastore shared by several hosts only lists a VM under its
			/// own host. The VM and partition rows are printed only the first time this VM's vmx
			/// file is seen on this datastore.
			/// </summary>
			private void exportVirtualMachine(DataRow vm, 
											  VMsFileInfo vdisk_info, 
											StorageInfo stor_info)
			{
                if (!compareVmsHost(vm, stor_info.ESX_info.HostName))
                    return;

				string name = vm["Value"].ToString();
                if (name == "testvm2003")
                {
                    Console.WriteLine(name);
                }
				List<VMLogicalDiskInfo> logic_disks = new List<VMLogicalDiskInfo>();

				DataRow[] props = vm.GetChildRows("DataTableObjects_DataTableProperties");
				
				VmInfo vmInfo = new VmInfo(name);

                bool bStorageSummarized = false;

				foreach(DataRow prop in props)
				{
					string Label = prop["Label"].ToString();

					//get state and storage info
					if (Label.ToLower() == "power state")
					{
						vmInfo.State = prop["Value"].ToString();
					}

					// Example: vmx path "[ds1] vm1/vm1.vmx" on datastore DS1 matches the
					// lowercased prefix "[ds1]". It is recorded only once across the whole export,
					// which stops a second disk of the same VM from repeating its rows.
					if (Label.ToLower() == "vmx file")
					{
                        if (!m_VM_Summary.Contains(prop["Value"].ToString()) &&
                            prop["Value"].ToString().ToLower().StartsWith("[" + stor_info.StorageName.ToLower() + "]"))
                        {
                            m_VM_Summary.Add(prop["Value"].ToString());

                            //mark as processed for any case
                            bStorageSummarized = true;
                        }
						
						//detect a snapshotted vm
						if(vdisk_info.bSnapshot)
						{
							 string location = "";
							 string[] locSpl = prop["Value"].ToString().Split('/');
							 if(locSpl.Length > 1)
							 {
								 for(int i = 0; i < locSpl.Length - 1;i++)
								 {
									location += locSpl[i] + "/";	
								 }

								vdisk_info.Location = location + vdisk_info.VMsFileName;
								vdisk_info.VMsFileName = "Snapshot File";
							 }
						}
					}

                    // Any property whose label equals a custom attribute name is stored under that
                    // name. Dictionary.Add throws if the same label appears twice on one VM.
                    foreach (string name2 in m_CustomAttributes)
                    {
                        if (prop["Label"].ToString() == name2)
                        {
                            vmInfo.CustomAttributes.Add(name2, prop["Value"].ToString());
                        }
                    }

					if (Label == "Has snapshot(s)")
					{
						vmInfo.HasSnapshot = prop["Value"].ToString();
					}

					if (Label.StartsWith("Vmdk File "))
					{
						Console.WriteLine(prop["Value"].ToString());
					}

					//get all partition info
					if(Label.StartsWith("Partition "))
					{
						string[] lab_spl = Label.Split(' ');
						int ldindex = Int32.Parse(lab_spl[1]);
						if(ldindex > logic_disks.Count)
						{
							VMLogicalDiskInfo log_info = new VMLogicalDiskInfo();
							logic_disks.Add(log_info);
						}

						if(lab_spl[2] == "Name")
							logic_disks[ldindex - 1].ldName = prop["Value"].ToString();
						else if(lab_spl[2] == "Capacity")
						{
							if(lab_spl.Length <= 3) continue;
							if(lab_spl[3] == "numeric")
								logic_disks[ldindex - 1].ldCapacity = prop["Value"].ToString();
						}
						else if(lab_spl[2] == "Free")
						{
							if(lab_spl.Length <= 4) continue;
							if(lab_spl[4] == "numeric")
								logic_disks[ldindex - 1].ldFreeSpace = prop["Value"].ToString();
						}

					}
				}

				// Prints a disk summary once per location, and only for locations under this
				// datastore's "[name]" prefix. A snapshot whose location stayed "snapshot" never
				// gets one.
				if (!m_VDISK_Summary.Contains(vdisk_info.Location))
				{
                    if (vdisk_info.Location.ToLower().StartsWith("[" + stor_info.StorageName.ToLower() + "]"))
                    {
                        m_VDISK_Summary.Add(vdisk_info.Location);

                        printVirtualDiskSummaryRow(vmInfo, vdisk_info, stor_info);
                    }
				}
                // Only the first sighting of the VM prints its summary row and one row per
                // collected partition.
                if (bStorageSummarized)
                {
				    printVmSummaryRow(vmInfo, stor_info);

				    foreach(VMLogicalDiskInfo log_disk_info in logic_disks)
					    printCommonRow(log_disk_info, vmInfo, vdisk_info, stor_info);

                }
			}
			
			/// <summary>
			/// Reads a disk file's name, size and location, then exports every VM or orphaned VM
			/// connected upstream of it. The same VMsFileInfo object is passed to each VM, so
			/// changes made for one VM stay visible to the next.
			/// </summary>
			private void exportVMsFile(DataRow vdisk, StorageInfo stor_info)
			{
                VMsFileInfo vdisk_info  = new VMsFileInfo();

                DataRow[] vdisk_props = vdisk.GetChildRows("DataTableObjects_DataTableProperties");
				
				//check is it snapshot
				if(vdisk["Type"].ToString().ToLower() == "vmfile")
				{
					vdisk_info.bSnapshot = true;
					vdisk_info.Location = "snapshot";
					foreach(DataRow prop in vdisk_props)
					{
						string Label = prop["Label"].ToString();
						if(Label.ToLower().StartsWith("vmfile") && Label.ToLower().EndsWith("name"))
							vdisk_info.VMsFileName = prop["Value"].ToString();
						if(Label.ToLower().StartsWith("vmfile") && Label.ToLower().EndsWith("capacity (gb)"))
							vdisk_info.Size = prop["Value"].ToString();
					}
				}
				else
				{
					DataRow[] props = vdisk.GetChildRows("DataTableObjects_DataTableProperties");
					foreach (DataRow prop in props)
					{
						string Label = prop["Label"].ToString();
						if(Label.ToLower().StartsWith("name"))
							vdisk_info.VMsFileName = prop["Value"].ToString();
						if(Label.ToLower().StartsWith("capacity (gb)"))
							vdisk_info.Size = prop["Value"].ToString();
						if(Label.ToLower().StartsWith("location"))
							vdisk_info.Location = prop["Value"].ToString();
					}
				}

                DataRow[] ObjConnectors = vdisk.GetParentRows("DataTableConnectors_DataTableObjects");

                foreach(DataRow connector in ObjConnectors)
				{
					DataRow vm = connector.GetParentRow("DataTableObjects_DataTableConnectors");
					if(vm == null) continue;
						
					string vmType = vm["Type"].ToString();
					if(vmType == "VirtualMachine" || vmType == "OrphanedVirtualMachine") 
						exportVirtualMachine(vm, vdisk_info, stor_info);
				}
			}

			/// <summary>
			/// Builds StorageInfo for one datastore under one host. The LUN is the first upstream
			/// HostScsiDisk, or N/A. The summary row is printed only for the first host that
			/// reaches each datastore name; then every VirtualDisk or VMFile below it is exported.
			/// </summary>
			private void exportDatastore(DataRow stor, EsxInfo Esx_Info)
			{
				StorageInfo stor_info = new StorageInfo();
				stor_info.ESX_info = Esx_Info;
				stor_info.StorageName = stor["Value"].ToString();
				stor_info.LUN_Name = "N/A";

				DataRow[] LunConnectors = stor.GetParentRows("DataTableConnectors_DataTableObjects");
                    foreach(DataRow connector in LunConnectors)
					{
						DataRow lun = connector.GetParentRow("DataTableObjects_DataTableConnectors");
						if(lun == null) continue;
						
						if(lun["Type"].ToString() == "HostScsiDisk")
						{
							stor_info.LUN_Name = lun["Value"].ToString();
							break;
						}	
					}

                DataRow[] storProps = stor.GetChildRows("DataTableObjects_DataTableProperties");
                foreach (DataRow prop in storProps)
				{
					string Label = prop["Label"].ToString();
					if(Label.Contains("FS type"))
						stor_info.StorageType = prop["Value"].ToString();

					if(Label.Contains("Summary"))
						stor_info.Summary = prop["Value"].ToString();

					// Only labels starting "capacity (gb) numeric" or "free space (gb) numeric",
					// ignoring case, fill the numeric columns. Otherwise the "0" defaults remain.
					if(Label.ToLower().StartsWith("capacity (gb) numeric"))
						stor_info.Capacity = prop["Value"].ToString();

					if(Label.ToLower().StartsWith("free space (gb) numeric"))
						stor_info.FreeSpace = prop["Value"].ToString();
				}

				if(!m_Store_Summary.Contains(stor_info.StorageName))
				{
					m_Store_Summary.Add(stor_info.StorageName);
					printStorageSummaryRow(stor_info);
				}

				// Downstream direction: the datastore's own connectors, then the first object each
				// one points at. Connectors pointing at nothing are skipped.
				DataRow[] DiskConnectors = stor.GetChildRows("DataTableObjects_DataTableConnectors");
						
				foreach(DataRow connector in DiskConnectors)
				{
					DataRow[] lower_connectors = connector.GetChildRows("DataTableConnectors_DataTableObjects");
					if(lower_connectors.Length == 0)
					{
						continue;
					}
					
					DataRow disk = lower_connectors[0];
					string disk_type = disk["Type"].ToString();
					if(disk_type == "VirtualDisk" || disk_type == "VMFile")
						exportVMsFile(disk, stor_info);
				}
			}
			/// <summary>
			/// Exports every datastore reachable through this host's connectors whose Type contains
			/// Storage, taking the first object each connector points at.
			/// </summary>
			private void exportHost(DataRow host, string DatacenterName,string ClusterName)
			{
				EsxInfo Esx_Info = new EsxInfo();
				Esx_Info.HostName       = host["Value"].ToString();
				Esx_Info.DatacenterName = DatacenterName;
				Esx_Info.ClusterName    = ClusterName;

				//Enumerate all Datastores
				DataRow[] EsxConnectors = host.GetChildRows("DataTableObjects_DataTableConnectors");
				foreach(DataRow row in EsxConnectors)
				{
					string sObjType = row["Type"].ToString();
					if(sObjType.Contains("Storage"))
					{
						DataRow[] datastore = row.GetChildRows("DataTableConnectors_DataTableObjects");
						if(datastore.Length == 0) continue;

						
						exportDatastore(datastore[0], Esx_Info);
					}

				}
			}

			/// <summary>
			/// The cluster name comes from its Name property, with the last match winning and an
			/// empty name if there is none. Every host reached through a connector whose Type
			/// contains HostSystem is exported with that cluster name.
			/// </summary>
			private void exportCluster(DataRow cluster,string DatacenterName)
			{
				string ClusterName = "";
				DataRow[] props = cluster.GetChildRows("DataTableObjects_DataTableProperties");
				foreach(DataRow row in props)
					if(row["Label"].ToString() == "Name")
						ClusterName = row["Value"].ToString();

				DataRow[] ObjConnectors = cluster.GetChildRows("DataTableObjects_DataTableConnectors");
				foreach(DataRow row in ObjConnectors)
				{
					string sObjType = row["Type"].ToString();
					if(sObjType.Contains("HostSystem"))
					{
						DataRow[] hosts = row.GetChildRows("DataTableConnectors_DataTableObjects");
						if(hosts.Length == 0) continue;

						exportHost(hosts[0], DatacenterName, ClusterName);
					}

				}
			}
			
            /// <summary>
            /// Collects hosts and clusters found directly under the node, or under folders and
            /// datacenters nested at any depth below it.
            /// </summary>
            private DataRow[] getAllHostsAndClustersFromTree(DataRow root)
            {
                return getAllHostsAndClustersFromTree(root, new List<DataRow>());
            }
            private DataRow[] getAllHostsAndClustersFromTree(
                DataRow node, 
                List<DataRow> hosts_and_clusters
                )
            {
                // The callback always returns true. Folders and datacenters are searched
                // recursively into the same shared list; hosts and clusters are collected but not
                // searched further.
                Utils.for_each_child(node,
                    delegate(DataRow obj)
                    {
                        string obj_type = obj["Type"].ToString();
                        if (obj_type == VIObjectType.Folder.ToString() ||
                            obj_type == VIObjectType.Datacenter.ToString())
                            getAllHostsAndClustersFromTree(obj, hosts_and_clusters);
                        if (obj_type == VIObjectType.HostSystem.ToString() ||
                            obj_type == VIObjectType.ClusterComputeResource.ToString())
                            hosts_and_clusters.Add(obj);
                        return true;
                    }
                );
                return hosts_and_clusters.ToArray();
            }
            /// <summary>
            /// Exports every host and cluster found under the datacenter. Hosts found directly get
            /// cluster N/A; clusters export their own hosts.
            /// </summary>
            private void exportDatacenter(
                DataRow datacenter
                )
            {
                string DatacenterName = datacenter["Value"].ToString();
                DataRow[] hostsAndClusters = getAllHostsAndClustersFromTree(datacenter);
                string exp_info = "Exporting datacenter " + DatacenterName;
                m_parent.Notificator.FireRunning(exp_info, exp_info, 0);
                int rate = 0;
                for (int i = 0; i < hostsAndClusters.Length; i++)
				{
					DataRow hostOrCluster = hostsAndClusters[i];
					m_parent.Notificator.FireRunning(rate = Utilities.Utils.IncRate(hostsAndClusters.Length, i, rate, 100));
					string sObjType = hostOrCluster["Type"].ToString();
					if (sObjType == VIObjectType.ClusterComputeResource.ToString())
						exportCluster(hostOrCluster, DatacenterName);
					if (sObjType == VIObjectType.HostSystem.ToString())
						exportHost(hostOrCluster, DatacenterName, "N/A");
                }
            }
			/// <summary>
			/// Looks only at the folder's direct connectors, without recursion. Clusters and hosts
			/// found there get datacenter N/A, and hosts also get cluster N/A.
			/// </summary>
			private void exportFolder(DataRow folder)
            {
                DataRow[] folderItems = folder.GetChildRows("DataTableObjects_DataTableConnectors");
                string exp_info = "Exporting clusters";
                m_parent.Notificator.FireRunning(exp_info, exp_info, 0);
                foreach(DataRow row in folderItems)
				{
					string sObjType = row["Type"].ToString();
					if(sObjType.Contains("ClusterComputeResource"))
					{
						DataRow[] clusters = row.GetChildRows("DataTableConnectors_DataTableObjects");
						if(clusters.Length == 0) continue;
						exportCluster(clusters[0], "N/A");
					}
					if(sObjType.Contains("HostSystem"))
					{
						DataRow[] hosts = row.GetChildRows("DataTableConnectors_DataTableObjects");
						if(hosts.Length == 0) continue;
						exportHost(hosts[0], "N/A", "N/A");
					}
				}
            }
            
            /// <summary>
            /// Writes the header, sets the root name (N/A when empty), then exports the first level
            /// of the hierarchy that exists. Datacenters win over folders, folders over clusters,
            /// and clusters over standalone hosts. Only that one level drives the export; the
            /// method returns once it is done.
            /// </summary>
            public void CreateStorageDataTable()
			{
				this.CreateCaptionRow();

                string sRoot = DataSetOptions.GetRootNameFromDatatable(this.m_DataSetVi);
                if (string.IsNullOrEmpty(sRoot))
                    m_RootName = "N/A";
                else
                    m_RootName = sRoot;

				// DataTable.Select filters on the Type column with an expression string and
				// returns an empty array when nothing matches.
				DataRow[] datacenters = (base.m_DataSetVi.DataTableObjects as DataTable).Select("Type = 'Datacenter'");
					
					if(datacenters != null && datacenters.Length != 0)
					{
						Array.ForEach(datacenters, this.exportDatacenter);
						return;
					}

					DataRow[] folders = (base.m_DataSetVi.DataTableObjects as DataTable).Select("Type = 'Folder'");
					
					if(folders != null && folders.Length != 0)
					{
						Array.ForEach(folders, this.exportFolder);
						return;
					}

                    DataRow[] clusters = (m_DataSetVi.DataTableObjects as DataTable).Select("Type = 'ClusterComputeResource'");
					if(clusters != null && clusters.Length != 0)
					{
                        string exp_info = "Exporting clusters.";
                        m_parent.Notificator.FireRunning(exp_info, exp_info, 0);
                        int rate = 0;
						for(int i = 0; i < clusters.Length; i++)
						{
                            m_parent.Notificator.FireRunning(rate = Utilities.Utils.IncRate(clusters.Length, i, rate, 100));
							DataRow cluster = clusters[i];
							exportCluster(cluster,"N/A");
						}

						return;
					}

					DataRow[] hosts = (m_DataSetVi.DataTableObjects as DataTable).Select("Type = 'HostSystem'");
					if(hosts != null && hosts.Length != 0)
					{
                        string exp_info = "Exporting hosts.";
                        m_parent.Notificator.FireRunning(exp_info, exp_info, 0);
                        int rate = 0;
                        for(int i = 0; i < hosts.Length; i++)
						{
							DataRow host = hosts[i];
                            m_parent.Notificator.FireRunning(rate = Utilities.Utils.IncRate(hosts.Length, i, rate, 100));
							exportHost(host, "N/A","N/A");
						}

						return;
                    
                }
            }
        }


        /// <summary>
        /// Filters for CreateObjectTable. When sProps is set, only those labels are written.
        /// Otherwise every label is written except those in sWithoutProps, and with both null all
        /// properties appear. The other table writers use only sCaption.
        /// </summary>
        private struct TableContentInfo
        {
            public string[] sProps;
            public string[] sWithoutProps;
            public string sCaption;
        }
        /// <summary>
        /// Sorts object keys by type. Several VM types share VMKeys. Unknown types record the type
        /// name in UnknownTypes, not the key.
        /// </summary>
        private class ReportObjectKeys
        {

            public List<string> StorageKeys = new List<string>();
            public List<string> RemoteStorKeys = new List<string>();
            public List<string> VMKeys = new List<string>();
            public List<string> InVMKeys = new List<string>();
            public List<string> Hosts = new List<string>();
            public List<string> UnknownTypes = new List<string>();
            public List<string> NetworkKeys = new List<string>();
            public List<string> pNicKeys = new List<string>();
            public List<string> VSwitchKeys = new List<string>();
            public List<string> ServiceConsoleKeys = new List<string>();
            public List<string> VMKernelKeys = new List<string>();
            public List<string> DatacenterKeys = new List<string>();
            public List<string> ResourcePoolKeys = new List<string>();
            public List<string> ClusterKeys = new List<string>();
            public List<string> FolderKeys = new List<string>();
            public List<string> LunKeys = new List<string>();
            public List<string> ParallelScsiKeys = new List<string>();
            public List<string> InternetScsiKeys = new List<string>();
            public List<string> CustomAttributeKeys = new List<string>();

            /// <summary>
            /// Sorts every object key into exactly one list by its Type. The lists do not overlap,
            /// which matters because writing a key into two object tables would hit a duplicate in
            /// m_ObjectsRows.
            /// </summary>
            public void Initialize(DataSetVi dsVi)
            {
                DataTable ObjectTable = dsVi.DataTableObjects;
                foreach (DataRow row in ObjectTable.Rows)
                {
                    // Direct casts throw InvalidCastException if Type or Key is DBNull.
                    string sType = (string)row["Type"];
                    string sKey =  (string)row["Key"];

                    switch(sType)
                    {
                        case "Storage":
                            StorageKeys.Add(sKey);
                            break;
                        case "SharedStorage":
                            RemoteStorKeys.Add(sKey);
                            break;
                        case "VirtualMachineMultipleCards":
                            VMKeys.Add(sKey);
                            break;
                        case "VirtualMachine":
                            VMKeys.Add(sKey);
                            break;
                        case "OrphanedVirtualMachine":
                            VMKeys.Add(sKey);
                            break;						                        
                        case "VirtualMachineNoNetwork":
                            VMKeys.Add(sKey);
                            break;						
                        case "VirtualMachineInaccessible":
                            InVMKeys.Add(sKey);
                            break;						
                        case "HostSystem":
                            Hosts.Add(sKey);
                            break;						
                        case "Network":
                            NetworkKeys.Add(sKey);
                            break;
                        case "PhysicalNic":
                            pNicKeys.Add(sKey);
                            break;
                        case "HostVirtualSwitch":
                            VSwitchKeys.Add(sKey);
                            break;
                        case "VMKernel":
                            VMKernelKeys.Add(sKey);
                            break;
                        case "ServiceConsole":
                            ServiceConsoleKeys.Add(sKey);
                            break;
                        case "Datacenter":
                            DatacenterKeys.Add(sKey);
                            break;						
                        case "ResourcePool":
                            ResourcePoolKeys.Add(sKey);
                            break;						
                        case "ClusterComputeResource":
                            ClusterKeys.Add(sKey);
                            break;						
                        case "Folder":
                            FolderKeys.Add(sKey);
                            break;
                        case "HostScsiDisk":
                            LunKeys.Add(sKey);
                            break;
                        case "HostParallelScsiHba":
                            ParallelScsiKeys.Add(sKey);
                            break;
                        case "HostInternetScsiHba":
                            InternetScsiKeys.Add(sKey);
                            break;	
                        case "CustomAttribute":
                            CustomAttributeKeys.Add(sKey);
                            break;
                        // The type name is recorded, not the key, so this list can hold repeats.
                        default:
                            UnknownTypes.Add(sType);
                            break;						
                    }
                }
            }
        }

		/// <summary>
		/// Sets the workbook's document title to the report caption and fills its author and
		/// company properties.
		/// </summary>
		private void InitBook(Workbook book)
		{
			book.Properties.Title   = m_ReportCaption;
			book.Properties.Author  = "Cyleno Reporter";
			book.Properties.Company = "Cyleno Software";
		}

        private const string SUCCESSFULLY_GENERATED = "has been successfully generated";

        private const string INVENTORY_REPORT = "Excel report (Inventory)";
        private const string STORAGE_REPORT = "Excel report (Storage)";
        private const string EXCEL_REPORT = "Excel report";

		private string                     m_ReportCaption;
		private DataSetVi                  m_DataSetVi;
        /// <summary>
        /// Exposed so the nested creators can report progress through their parent reference.
        /// </summary>
        public Utilities.Notificator Notificator { get { return m_Notificator; } }
		private Utilities.Notificator      m_Notificator;

        private Utils.ReportsPathInfo m_rep_path_info = null;
        private ExcelReportConfig m_rep_config = null;

        /// <summary>
        /// rep_config must be non-null, because PathInfo is read from it immediately. The caption
        /// comes from the ReportCaption row of the common information table. The default is kept
        /// when that row is missing or its value is empty.
        /// </summary>
        public XMLWriter(
            DataSetVi dsVi, 
			Utilities.Notificator notificator,
            ExcelReportConfig rep_config
		    )
		{
			m_Notificator = notificator;
			m_DataSetVi = dsVi;
            m_rep_config = rep_config; m_rep_path_info = m_rep_config.PathInfo;

			string sReportCaption = "Cyleno Reporter";
			DataRow rw = (m_DataSetVi.DataTableCommonInformation as DataTable).Rows.Find("ReportCaption");

			if(rw != null)
				if(!string.IsNullOrEmpty(rw["Value"].ToString()))
					sReportCaption = rw["Value"].ToString();

			m_ReportCaption = sReportCaption;
		}

        /// <summary>
        /// Each of these getters returns a caption with both filters null, so CreateObjectTable
        /// writes every property. The other writers read only the caption.
        /// </summary>
        private TableContentInfo GetStorageTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
            tcInfo.sCaption = "Datastores";
            tcInfo.sWithoutProps = null;

			return tcInfo;
		}

        private TableContentInfo GetRemoteStorTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sCaption = "Shared Datastores";
			tcInfo.sWithoutProps = null;

			return tcInfo;
		}
        private TableContentInfo GetVMTableContentInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sCaption = "Virtual Machines";
            tcInfo.sWithoutProps = null;
            return tcInfo;
        }

        private TableContentInfo GetInVMTableContentInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sCaption = "Inaccessible Virtual Machines";
            tcInfo.sWithoutProps = null;
            return tcInfo;
        }

        private TableContentInfo GetServersTableContentInfo()
		{
			TableContentInfo tcInfo;
            tcInfo.sProps = null;
			tcInfo.sCaption = "Hosts";
			tcInfo.sWithoutProps = null;

			return tcInfo;
		}
        
		private TableContentInfo GetNetworkTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sCaption = "Networks";
			tcInfo.sWithoutProps = null;

			return tcInfo;
		}

		private TableContentInfo GetPNicTableContentInfo()
		{
			TableContentInfo tcInfo;
            tcInfo.sProps = null;
			tcInfo.sCaption = "Physical Adapters";
			tcInfo.sWithoutProps = null;

			return tcInfo;
		}

		private TableContentInfo GetVSwitchTableContentInfo()
		{
			TableContentInfo tcInfo;
            tcInfo.sProps = null;
			tcInfo.sCaption = "Virtual Switches";
			tcInfo.sWithoutProps = null;

			return tcInfo;
		}

		private TableContentInfo GetVMKernelTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sWithoutProps = null;
            tcInfo.sCaption = "VMKernels";
			return tcInfo;
		}

        private TableContentInfo GetNetworksTableContentInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sWithoutProps = null;
            tcInfo.sCaption = "Networks";
            return tcInfo;
        }

        private TableContentInfo GetServiceConsoleTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sWithoutProps = null;
			tcInfo.sCaption = "Service Consoles";
            return tcInfo;
		}

		private TableContentInfo GetDatacenterTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sWithoutProps = null;
			tcInfo.sCaption = "Datacenters";

			return tcInfo;
		}

        private TableContentInfo GetCustomAttributeContentInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sWithoutProps = null;
            tcInfo.sCaption = "Custom Attributes";

            return tcInfo;
        }

        private TableContentInfo GetResourcePoolContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sWithoutProps = null;
			tcInfo.sCaption = "Resource Pools";

			return tcInfo;
		}

		private TableContentInfo GetClustersTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sWithoutProps = null;
			tcInfo.sCaption = "Clusters";

			return tcInfo;
		}

		private TableContentInfo GetFolderTableContentInfo()
		{
			TableContentInfo tcInfo;
			tcInfo.sProps = null;
			tcInfo.sWithoutProps = null;
			tcInfo.sCaption = "Folders";

			return tcInfo;
		}

        private TableContentInfo GetiScsiAdaptersContentInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sWithoutProps = null;
            tcInfo.sCaption = "iSCSI Adapters";

            return tcInfo;
        }

        private TableContentInfo GetParallelScsiAdaptersInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sWithoutProps = null;
            tcInfo.sCaption = "SCSI Adapters";

            return tcInfo;
        }        

        private TableContentInfo GetLunInfo()
        {
            TableContentInfo tcInfo;
            tcInfo.sProps = null;
            tcInfo.sWithoutProps = null;

            tcInfo.sCaption = "LUNs";

            return tcInfo;
        }

		/// <summary>
		/// Order matters. AddTitleCaption must precede SetContent, whose insert indexes assume four
		/// title rows. All object tables come before the relationship tables, which look up
		/// m_ObjectsRows, and InitLinks comes last. The saved XML is converted to the final report
		/// file; on any conversion failure, the XML is moved to the report file name and opened
		/// instead.
		/// </summary>
		private void GenerateInventoryReport()
		{
            ReportObjectKeys ObjectKeys = new ReportObjectKeys();
            ObjectKeys.Initialize(m_DataSetVi);

			Workbook MainBook = new Workbook();
			InitBook(MainBook);
            // Styles must be in the workbook before any cell refers to them by style ID.
            CellStyles.AddStyles(MainBook, new CellStylesLibDefault());
            InventoryTableCreator tableCreator = new InventoryTableCreator(this, m_DataSetVi,MainBook);
            
            CommonTableCreator commonTableCreator = tableCreator.GetCommonTableCreator();
			commonTableCreator.AddTitleCaption(m_ReportCaption);
			commonTableCreator.SetContent();

            // Object tables are written in this order onto the details sheet, and their captions
            // are listed in the Objects index in the same order.
            commonTableCreator.CreateOneColumnTable(ObjectKeys.CustomAttributeKeys, this.GetCustomAttributeContentInfo());

			commonTableCreator.CreateOneColumnTable(ObjectKeys.DatacenterKeys, this.GetDatacenterTableContentInfo());

            commonTableCreator.CreateObjectTable(ObjectKeys.InternetScsiKeys, this.GetiScsiAdaptersContentInfo());

            commonTableCreator.CreateObjectTable(ObjectKeys.ParallelScsiKeys, this.GetParallelScsiAdaptersInfo());

            // LUN blocks link to hosts whose blocks come later. This is possible because the link
            // cells are finished only by InitLinks.
            tableCreator.CreateLUNTable(ObjectKeys, this.GetLunInfo());

            commonTableCreator.CreateObjectTable(ObjectKeys.RemoteStorKeys, this.GetRemoteStorTableContentInfo());

            commonTableCreator.CreateObjectTable(ObjectKeys.StorageKeys, this.GetStorageTableContentInfo());

			commonTableCreator.CreateObjectTable(ObjectKeys.ClusterKeys, this.GetClustersTableContentInfo());

            commonTableCreator.CreateObjectTable(ObjectKeys.Hosts, this.GetServersTableContentInfo());

            commonTableCreator.CreateObjectTable(ObjectKeys.ResourcePoolKeys, this.GetResourcePoolContentInfo());

            tableCreator.CreateVSwitchTable(ObjectKeys, this.GetVSwitchTableContentInfo());
            

            commonTableCreator.CreateObjectsTableWithEsxAndLinks(ObjectKeys.pNicKeys, this.GetPNicTableContentInfo());
            
            commonTableCreator.CreateOneColumnTable(ObjectKeys.FolderKeys, this.GetFolderTableContentInfo());            

            tableCreator.CreateServiceConsolesTable(ObjectKeys, this.GetServiceConsoleTableContentInfo());

            tableCreator.CreateVMKernelsTable(ObjectKeys, this.GetVMKernelTableContentInfo());

            tableCreator.CreateNetworksTable(ObjectKeys, this.GetNetworksTableContentInfo());

            commonTableCreator.CreateObjectsTableWithEsxAndLinks(ObjectKeys.VMKeys, this.GetVMTableContentInfo());

            commonTableCreator.CreateOneColumnTable(ObjectKeys.InVMKeys, GetInVMTableContentInfo());

            // From here on the relationship tables are appended to the contents sheet. All the
            // object tables they look up are already written.
            commonTableCreator.CreateObjectToManyObjectsTable(
                new List<string>[] {ObjectKeys.StorageKeys, ObjectKeys.RemoteStorKeys}, 
                new string[] { VIObjectType.HostSystem.ToString() }, 
                "Datastore to Host");

            tableCreator.CreateLUNToDatastoresTable(ObjectKeys);

            commonTableCreator.CreateObjectToManyObjectsTable(
                new List<string>[] { ObjectKeys.VMKeys, ObjectKeys.InVMKeys }, 
                new string[] { VIObjectType.Storage.ToString(), VIObjectType.SharedStorage.ToString() },
                "VM to Datastore");

            tableCreator.CreateLUNToVMsTable(ObjectKeys);

            commonTableCreator.CreateObjectToObjectTable(new List<string>[] {ObjectKeys.VMKeys, ObjectKeys.InVMKeys}, new string[] { VIObjectType.HostSystem.ToString()}, "VM to Host");

            commonTableCreator.CreateObjectToObjectTable(new List<string>[] {ObjectKeys.VMKeys, ObjectKeys.InVMKeys}, new string[] { VIObjectType.ResourcePool.ToString()}, "VM to Resource Pool");

            commonTableCreator.CreateObjectToManyObjectsTable(new List<string>[] {ObjectKeys.VMKeys, ObjectKeys.InVMKeys}, new string[] { VIObjectType.Network.ToString()}, "VM to Network");

            commonTableCreator.CreateNetworksToHostsTable(ObjectKeys.NetworkKeys);
			
            commonTableCreator.CreateObjectToManyObjectsTable(new List<string>[] { ObjectKeys.NetworkKeys }, new string[] { VIObjectType.HostVirtualSwitch.ToString() }, "Network to Virtual Switch");

			// The OS summary goes on its own sheet, and its caption is registered in the Summary
			// index.
			commonTableCreator.CreateOSTable(ObjectKeys.VMKeys);

			// Must be the last change to the workbook before Save, because it fixes every HRef to
			// final row positions.
			commonTableCreator.InitLinks();

			string sFileName = m_rep_path_info.ReportFolder_Path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + 
					           "inventory_temp_xml.xml";

            // An earlier temporary file with the same name is removed so Save writes a fresh one.
            if (File.Exists(sFileName))
            {
                File.Delete(sFileName);
            }
            MainBook.Save(sFileName);

            // If conversion succeeds, the temporary XML is deleted. Any exception falls through to
            // the fallback below.
            try
            {
                ExcelObjectModelEngine.ConvertXmlToXlsAndShowInExcel(
                    sFileName, m_rep_path_info.InventoryReport_FileName);
                
                File.Delete(sFileName);
            }
            catch (Exception)
            {
                // Fallback: the XML itself becomes the report file and is opened. Only a
                // Win32Exception from opening it is turned into a warning; the report still counts
                // as generated.
                File.Move(sFileName, m_rep_path_info.InventoryReport_FileName);
                try
                {
                    Utils.OpenDocument(m_rep_path_info.InventoryReport_FileName);
                }
                catch (System.ComponentModel.Win32Exception e2)
                {
                    throw new WarningException(e2.Message);
                }
            }

			m_Notificator.FireSuccess(string.Format("{0} {1}",INVENTORY_REPORT,SUCCESSFULLY_GENERATED));

		}

        /// <summary>
        /// Builds the storage workbook, saves it as temporary XML and has
        /// StorageExcelObjectModelEngine produce the storage report from it. Cancellation is passed
        /// up as is. Any other failure moves the XML to the storage file name, opens it, and then
        /// still throws a WarningException, so no success is reported.
        /// </summary>
        private void GenerateStorageReport()
        {
            Workbook MainBook = new Workbook();

            // This style ID is the one CreateCaptionRow assigns to the first 19 columns, giving
            // numbers six decimal places.
            WorksheetStyle numberStyle = new WorksheetStyle("Cyleno-s62");
            numberStyle.NumberFormat = "0.000000";
            MainBook.Styles.Add(numberStyle);

            string sFileName = m_rep_path_info.ReportFolder_Path +
                                Path.DirectorySeparatorChar + "storage_temp_xml.xml";
            
            InitBook(MainBook);
            try
            {
                StorageDataTableCreator tableCreator = new StorageDataTableCreator(this, m_DataSetVi, MainBook);

                m_Notificator.FireRunning("Excel", "StorageReport", 0);

                tableCreator.CreateStorageDataTable();

                if (File.Exists(sFileName))
                {
                    File.Delete(sFileName);
                }

                MainBook.Save(sFileName);

                StorageExcelObjectModelEngine excelEngine = new StorageExcelObjectModelEngine();
                ExcelReportCustomInfo excel_info = new ExcelReportCustomInfo();
                excel_info.PathInfo = this.m_rep_path_info;
                excel_info.CollectionPathAndDate = Utils.FormatCollectionPathAndDateString(m_DataSetVi);
                excel_info.ReportCaption = m_ReportCaption;
                excelEngine.CreateStorageReport(sFileName, excel_info);

                File.Delete(sFileName);
            }
            catch (CancelException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                File.Move(sFileName, m_rep_path_info.StorageMatrix_FileName);
                try
                {
                    Utils.OpenDocument(m_rep_path_info.StorageMatrix_FileName);
                }
                catch (System.ComponentModel.Win32Exception e2)
                {
                    throw new WarningException(e2.Message);
                }
                throw new WarningException("Some problem with your Excel application. Storage capacity report was not created. Details: " + e.Message);
            }

            m_Notificator.FireSuccess(string.Format("{0} {1}", STORAGE_REPORT, SUCCESSFULLY_GENERATED));

        }

        /// <summary>
        /// Runs the inventory report, then the storage report, as the config selects, and returns
        /// true only if every selected report finished. A failure in the inventory report skips the
        /// storage report. Cancellations and warnings are reported as warnings, anything else as an
        /// error, and each of these returns false.
        /// </summary>
        public bool GenerateReport()
        {
            try
            {
                string collect_path = Utils.GetCollectionPathFromDatatable(m_DataSetVi);

                if (m_rep_config.bInventoryReport)
                    GenerateInventoryReport();

                if (m_rep_config.bStorageReport)
                    GenerateStorageReport();
            }
            catch (CancelException ce)
            {
                this.m_Notificator.FireWarning(ce.Message);
                return false;
            }
            catch (WarningException we)
            {
                this.m_Notificator.FireWarning(we.Message);
                return false;
            }
            catch (Exception e)
            {
                m_Notificator.FireError("Excel report generation failed: " + e.Message);
                return false;
            }
            return true;
        }

    }
}
