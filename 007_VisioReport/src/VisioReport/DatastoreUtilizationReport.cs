/*
 * Builds a one-page Visio report that sorts datastore objects into three utilization groups.
 * Generate creates the page, sets a compact tree layout, passes the data set to
 * AnalyzeStoragesByFreeSpace and then renders the page. Storage rows are selected by type, and
 * their free-space and capacity properties become a free-space percent per row key. Each row is
 * then linked to one of three group nodes, and each group node is added to the page at most once.
 * The two thresholds default to 25 and 85 and can be overridden from the local machine registry
 * when the report is constructed.
 */
using DataSets;

namespace VisioReport
{
	using Microsoft.Win32;
	using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using Cyleno.Common;

    internal class DatastoreUtilizationReport : Report<DataSetVi>
    {
        private const string PAGE_NAME = "Datastore Utilization";
        private const string FULL_DATASTORE_KEY = "FullDatastoreKey";
        private const string MEDIUM_DATASTORE_KEY = "MediumDatastoreKey";
        private const string FREE_DATASTORE_KEY = "FreeDatastoreKey";

        /// <summary>
        /// Upper bound of the normal band, in percent used; the FullPercentValue registry entry can
        /// override it. A datastore above this value is drawn as over utilized.
        /// </summary>
        private int largeUtilizationPercent = 85;
        /// <summary>
        /// Lower bound of the normal band, in percent used; the FreePercentValue registry entry can
        /// override it. Both bounds are inclusive, so a datastore counts as under utilized only
        /// when it is strictly below this value.
        /// </summary>
        private int smallUtilizationPercent = 25;

        public DatastoreUtilizationReport()
		{
            // Runs in the constructor, so the grouping and the captions built later in Generate
            // both see any overridden thresholds.
            InitValuesRangeFromRegistry();
		}
        
		protected override void Generate(DataSetVi source)
        {
            ReportPage repPage = CreatePage(PAGE_NAME);

			// Set before GenerateReport because ReportPage.Layout copies this value into
			// VisioLayout.
			repPage.LayoutStyle = "compact_tree";

			AnalyzeStoragesByFreeSpace(repPage, source);

			// Must follow the analysis. GenerateReport throws when no object info was queued, for
			// example when no storage has both readable values.
			repPage.GenerateReport();
        }
        
        /// <summary>
        /// Returns the object rows whose Type is one of GetStorageTypes. It returns null, after
        /// logging, when DataTable.Select throws.
        /// </summary>
        private DataSetVi.DataTableObjectsRow[] GetAllStorages(DataSetVi dsVI)
        {
            DataSetVi.DataTableObjectsRow[] rows = null;

            string[] storageTypes = GetStorageTypes();

            if ((storageTypes == null) || (storageTypes.Length == 0))
            {
                throw new InvalidOperationException("((storageTypes == null) || (storageTypes.Length == 0))");
            }

            string filterExpr = "Type in (";

            foreach (string type in storageTypes)
            {
                filterExpr += " '" + type + "',";
            }

            // For the two types the loop yields "Type in ( 'Storage', 'SharedStorage',". The
            // trailing comma is removed here and the closing parenthesis is added next.
            filterExpr = filterExpr.Remove(filterExpr.Length - 1, 1);

            filterExpr += ')';

            try
            {
                rows = (DataSetVi.DataTableObjectsRow[])dsVI.DataTableObjects.Select(filterExpr);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return rows;
        }

        private string[] GetStorageTypes()
        {
            return new string[] { "Storage", "SharedStorage" };
        }

        private Dictionary<string, float> GetStoragesWithFreeSpaceInPercent(DataSetVi dsVi)
        {
            // A null result means the Select failed. The exception below then stops the report
            // instead of rendering an empty page.
            DataSetVi.DataTableObjectsRow[] storages = GetAllStorages(dsVi);

            if (storages == null)
            {
                throw new InvalidOperationException("Storages was not returned.");
            }

            return CalculateStorageFreeSpaceInPercent(storages);
        }

        /// <summary>
        /// For each storage, scans its child property rows for the free-space and capacity labels
        /// and stores free/capacity*100 under the row key. A row is left out when either value is
        /// missing or unparsable, or when capacity is zero. If a key repeats, the first value is
        /// kept, and a null input gives an empty dictionary.
        /// </summary>
        private Dictionary<string, float> CalculateStorageFreeSpaceInPercent(DataSetVi.DataTableObjectsRow[] storages)
        {
            Dictionary<string, float> dicOut = new Dictionary<string, float>();

            if (storages != null) 
            {
                // Labels are compared case-insensitively against these two strings.
                string free  = "Free Space (GB) numeric";
                string total = "Capacity (GB) numeric";

                bool bFreeRead  = false;
                bool bTotalRead = false;

                float FreeGB    = 0.0f;
                float TotalGB   = 0.0f;
                float OutResult = 0.0f;

                DataSetVi.DataTablePropertiesRow[] properties = null;

                for (int curStorInd = 0; curStorInd < storages.Length; curStorInd++)
                {
                    properties = (DataSetVi.DataTablePropertiesRow[])storages[curStorInd].GetChildRows("DataTableObjects_DataTableProperties");

                    if (properties != null)
                    {
                        for (int curPropInd = 0; curPropInd < properties.Length; curPropInd++)
                        {
                            if (string.Compare(properties[curPropInd].Label, free, true) == 0)
                            {
                                // Parsing uses the invariant culture and allows thousands
                                // separators, so "1,024.5" reads as 1024.5. On failure the flag
                                // stays false, and continue skips the early-exit check below.
                                if (false == float.TryParse( properties[curPropInd].Value, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out FreeGB ))
                                {
                                    continue;
                                }

                                bFreeRead = true;
                            }
                            else if (string.Compare(properties[curPropInd].Label, total, true) == 0)
                            {
                                if (false == float.TryParse( properties[curPropInd].Value, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out TotalGB ))
                                {
                                    continue;
                                }

                                bTotalRead = true;
                            }

                            // Stops once both values are found, so later duplicate labels on the
                            // same storage are ignored.
                            if (bFreeRead && bTotalRead)
                            {
                                break;
                            }
                        }
                    }

                    // The zero-capacity guard avoids a division by zero. Example: free 30 and
                    // capacity 120 give (30/120)*100 = 25 percent free.
                    if ((TotalGB != 0.0f) && bFreeRead && bTotalRead)
                    {
                        OutResult = (FreeGB / TotalGB) * 100.0f;

                        if (!dicOut.ContainsKey(storages[curStorInd].Key))
                        {
                            dicOut.Add(storages[curStorInd].Key, OutResult);
                        }
                    }

                    // The flags are reset for each storage. FreeGB and TotalGB carry over, but
                    // they are used only when both flags were set by the current storage.
                    bFreeRead  = false;
                    bTotalRead = false;
                }
            }

            return dicOut;
        }

        /// <summary>
        /// Adds each measured datastore to the page and links it to its utilization group.
        /// Datastores without a computed percent are not drawn here at all.
        /// </summary>
        private void AnalyzeStoragesByFreeSpace(ReportPage repPage, DataSetVi dsVi)
        {
            Dictionary<string, float> freeSpaceInPercentByDatastores = GetStoragesWithFreeSpaceInPercent(dsVi);
                        
            if (freeSpaceInPercentByDatastores != null)
            {
                bool bAddedFreeDatastoreObj    = false;
                bool bAddedMediumDatastoreObj = false;
                bool bAddedFullDatastoreObj     = false;

                foreach (KeyValuePair<string, float> keyValue in freeSpaceInPercentByDatastores)
                {
                    DataSetVi.DataTableObjectsRow datastoreRow = dsVi.DataTableObjects.FindByKey(keyValue.Key);

                    DataSetUtils.ReadVisioObject(datastoreRow, repPage);

                    // Converts free to used. For example, 25 percent free gives 75 percent used,
                    // which falls in the default 25..85 band and is treated as normal.
                    float utilizationPercent = 100.0f - keyValue.Value;

                    // Both ends are inclusive: 25 and 85 are normal, 85.5 is over utilized and
                    // 24.9 is under utilized.
                    if ((smallUtilizationPercent <= utilizationPercent) && (utilizationPercent <= largeUtilizationPercent))
                    {
                        // The group node is added on first use, so the page shows only groups that
                        // have members.
                        if (!bAddedMediumDatastoreObj)
                        {
                            AddMediumDatastoreObject(repPage);
                            bAddedMediumDatastoreObj = true;
                        }

                        ConnectToMedium(repPage, datastoreRow);
                    }
                    else if (utilizationPercent > largeUtilizationPercent)
                    {
                        if (!bAddedFullDatastoreObj)
                        {
                            AddFullDatastoreObject(repPage);
                            bAddedFullDatastoreObj = true;
                        }

                        ConnectToFull(repPage, datastoreRow);
                    }
                    else
                    {
                        if (!bAddedFreeDatastoreObj)
                        {
                            AddFreeDatastoreObject(repPage);
                            bAddedFreeDatastoreObj = true;
                        }

                        ConnectToFree(repPage, datastoreRow);
                    }
                }
            }
        }

        /// <summary>
        /// The connector joins the fixed group key and the datastore key. Its type appends the row
        /// Type, for example "FullDatastore" plus "SharedStorage". Both endpoints need queued
        /// object info by the time GenerateReport runs, or ReportPage deletes the connector shape.
        /// </summary>
        private void ConnectToFull(ReportPage repPage, DataSetVi.DataTableObjectsRow datastoreRow)
        {
            VisioConnectorInfo vci = new VisioConnectorInfo(FULL_DATASTORE_KEY,
                datastoreRow.Key, "FullDatastore" + datastoreRow.Type);

            repPage.AddVisioConnector(vci, false);
        }

        private void ConnectToMedium(ReportPage repPage, DataSetVi.DataTableObjectsRow datastoreRow)
        {
            VisioConnectorInfo vci = new VisioConnectorInfo(MEDIUM_DATASTORE_KEY,
                datastoreRow.Key, "MediumDatastore" + datastoreRow.Type);

            repPage.AddVisioConnector(vci, false);
        }

        private void ConnectToFree(ReportPage repPage, DataSetVi.DataTableObjectsRow datastoreRow)
        {
            VisioConnectorInfo vci = new VisioConnectorInfo(FREE_DATASTORE_KEY,
                datastoreRow.Key, "FreeDatastore" + datastoreRow.Type);

            repPage.AddVisioConnector(vci, false);
        }
        
        private void AddFullDatastoreObject(ReportPage repPage)
        {
            // Produces a two-line caption, for example "Over Utilized" followed by "(more than
            // 85%)".
            string caption = string.Format("Over Utilized" + Environment.NewLine + "(more than {0}%)", largeUtilizationPercent);
            AddDatastoreUtilizationObject(repPage, FULL_DATASTORE_KEY, "FullDatastore", caption);
        }

        private void AddMediumDatastoreObject(ReportPage repPage)
        {
            string caption = string.Format("Normal Utilization" + Environment.NewLine + "({0}% to {1}%)", smallUtilizationPercent, largeUtilizationPercent);
            AddDatastoreUtilizationObject(repPage, MEDIUM_DATASTORE_KEY, "MediumDatastore", caption);
        }

        private void AddFreeDatastoreObject(ReportPage repPage)
        {
            string caption = string.Format("Under Utilized" + Environment.NewLine + "(less than {0}%)", smallUtilizationPercent);
            AddDatastoreUtilizationObject(repPage, FREE_DATASTORE_KEY, "FreeDatastore", caption);
        }

        /// <summary>
        /// The type string picks the stencil master when ReportPage drops shapes. The key is fixed,
        /// so repeated calls with the same key are logged as duplicates and skipped by
        /// AddVisioObjectInfo.
        /// </summary>
        private void AddDatastoreUtilizationObject(ReportPage repPage, string key, string type, string caption)
        {
            VisioObjInfo visInfo = new VisioObjInfo(type, key);
            visInfo.Caption = caption;

            repPage.AddVisioObjectInfo(visInfo);
        }
        
		/// <summary>
		/// Reads two integers from a fixed HKEY_LOCAL_MACHINE subkey. FreePercentValue sets the
		/// lower bound and FullPercentValue sets the upper bound. A default stays in place when the
		/// path is empty, the subkey is absent or the value is missing.
		/// </summary>
		private void InitValuesRangeFromRegistry()
		{
			RegistryKey rkSubKey;

            string registrySubKeyPath = GetRegistryPath();

            object objLargeUtilizationPercent = null;
            object objSmallUtilizationPercent = null;

			if ( false == string.IsNullOrEmpty( registrySubKeyPath ) )
			{
				rkSubKey = Registry.LocalMachine;
			    
                // OpenSubKey opens the key read-only and returns null when the subkey does not
                // exist, which leaves both objects null.
                rkSubKey = rkSubKey.OpenSubKey( registrySubKeyPath );

				if ( null != rkSubKey )
				{
                    objSmallUtilizationPercent = rkSubKey.GetValue("FreePercentValue");
                    objLargeUtilizationPercent = rkSubKey.GetValue("FullPercentValue");
				}
			}

            if ( null != objLargeUtilizationPercent )
			{
				// The registry object is unboxed directly to int.
				largeUtilizationPercent = (int)objLargeUtilizationPercent;
			}

			if ( null != objSmallUtilizationPercent )
			{
				smallUtilizationPercent = (int)objSmallUtilizationPercent;
			}
		}

        private string GetRegistryPath()
        {
            return "software\\cyleno\\Cyleno Report Viewer";
        }
    }
}
