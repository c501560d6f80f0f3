/*
 * Keeps a static catalogue of report kinds as ReportSet objects, and reads and writes per-report
 * settings in a DataSetVi. Each report kind has a string id, and each set groups ids under one
 * report-type GUID. InitReportSets fills mReportSets once, on demand, from GetReportType. The
 * *ToDataSet methods build a ReportInfo and pass it to ReportInfoToDataSet, which writes the
 * report row and its type-filter rows. Single settings such as caption, callouts, root object and
 * history dates are name/value rows in DataTableCommonInformation, written by
 * CommonRecordToDataSet and read by GetCommonRecordFromDataSet; each getter converts the stored
 * object back to its own type.
 */
namespace DataSets
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;
    using System.Threading;
    /// <summary>
    /// Every member is static, so all datasets in the process share the same ReportSet instances
    /// and their ReportIDs lists.
    /// </summary>
    public static class DataSetOptions
    {
        // Visio report
        public static string VisioReportFistPageId = "VisioReportFistPage";
        public static string VisioReportSecondPageId = "VisioReportSecondPage";
        


        // Visio network and configuration reports
        public static string VisioNetworkReport = "VisioConfiguratorReportNetwork";
        public static string VisioNetworkConfigurationReport = "VisioConfiguratorReportConfiguration";

        /// <summary>
        /// Both configurator sets and VisioReportSet carry the same type GUID, so GetReportType
        /// gives the same answer for any of their ids. Static initializers run in textual order, so
        /// these sets can read the id fields declared above them; an id field declared further down
        /// would still be null here.
        /// </summary>
        public static ReportSet VisioConfiguratorStorageSet = new ReportSet(VisioReportGUID,
            "Storage Configuration Report (Microsoft Visio)",
            new string[] { VisioReportFistPageId, VisioReportSecondPageId });
        public static ReportSet VisioConfiguratorNetworkSet = new ReportSet(VisioReportGUID,
            "Network Configuration Report (Microsoft Visio)",
            new string[] { VisioNetworkReport, VisioNetworkConfigurationReport });
        
        /// <summary>
        /// Keys of rows in DataTableCommonInformation; a setter and its getter must use the same
        /// key for a value to round-trip.
        /// </summary>
        private const string ReportCaption = "ReportCaption";
        private const string UseCallouts = "UseCallouts";
        private const string ShowLocalStorages = "ShowLocalStorages";	// show storage devices that directly attached to esx or some other device
        // internal report IDs
        public static string VisioReportStorageId = "VisioReportStorage";
        public static string VisioReportNetworkId = "VisioReportNetwork";
        public static string VisioReportConfigurationId = "VisioReportConfiguration";
        public static string VisioReportVMotionId = "VisioReportVMotion";
        public static string VisioReportStorageFreeSpaceId = "VisioReportStorageFreeSpace";
        public static string VisioReportPermissionsId = "VisioReportPermissions";
        // Visio report set
        public static ReportSet VisioReportSet = new ReportSet(VisioReportGUID,
            "Infrastructure Report (Microsoft Visio)",
            new string[] { VisioReportStorageId, VisioReportNetworkId,
                    VisioReportConfigurationId, VisioReportVMotionId, VisioReportStorageFreeSpaceId,
                    VisioReportPermissionsId});
     
        // Inventory Excel Report    
        public static string InventoryExcelReportId = "InventoryExcelReport";
        /// <summary>
        /// Each report kind from here on pairs an id string with a type GUID and a one-id
        /// ReportSet; InitReporterSets registers every one of these sets.
        /// </summary>
        public static Guid InventoryExcelGUID = new Guid("{15A266B1-ACFF-4030-95FE-6C2C04B4A7F7}");

        public static ReportSet InventoryExcelReportSet = new ReportSet(InventoryExcelGUID,
            "Inventory Report (Microsoft Excel)",
            new string[] { InventoryExcelReportId });

        //Storage Capacity Report Excel
        public static string StorageCapacityExcelReportId = "StorageCapacityExcelReport";
        public static Guid StorageCapacityExcelGUID = new Guid("{DBEEDAA9-11C9-47a6-AB69-00CF6C5967EB}");

        public static ReportSet StorageCapacityExcelReportSet = new ReportSet(StorageCapacityExcelGUID,
            "Storage Capacity Report (Microsoft Excel)",
            new string[] { StorageCapacityExcelReportId });


        //ChangeLevel Back Management Excel Report
        public static string ChangeManagementExcelReportId = "ExcelChangeBackManagementReport";
        public static Guid ChangeManagementExcelGUID = new Guid("{A8289067-9056-4c5d-91D5-EFC53FAA7F8C}");

        public static ReportSet ChangeManagementExcelReportSet = new ReportSet(ChangeManagementExcelGUID,
            "Change Managment Report (Microsoft Excel)",
            new string[] { ChangeManagementExcelReportId });



        // Inventory Word Report
        public static string InventoryWordReportId = "WordReport";
        public static Guid InventoryWordGUID = new Guid("{C0B06D9D-B050-4b53-A63F-EA6E6700C7C5}");

        public static ReportSet InventoryWordReportSet = new ReportSet(InventoryWordGUID,
            "Inventory Report (Microsoft Word)",
            new string[] { InventoryWordReportId });
        
        // Inventory PDF Report
        public static string InventoryPDFReportId = "PDFReport";
        public static Guid InventoryPDFGUID = new Guid("{C3DC8883-39A2-4589-B35E-4947AED3054D}");

        public static ReportSet InventoryPDFReportSet = new ReportSet(InventoryPDFGUID,
            "Inventory Report (PDF)",
            new string[] { InventoryPDFReportId });
                
        // Row Data Excel Report
        public static string RowDataExcelReportID = "RowDataExcelReport";
        public static Guid RowDataExcelGUID = new Guid("{80571954-8FBD-44e5-903C-40DD4DB8CA93}");

        public static ReportSet RowDataExcelReportSet = new ReportSet(RowDataExcelGUID,
          	"Raw Data Analysis Report (Microsoft Excel)",
			new string[] { RowDataExcelReportID });
        
        // Roles and Permissions Excel Report
        public static string PermissionsExcelReportID = "PermissionsMultipathreport";
        public static Guid PermissionsExcelGUID = new Guid("{192f62c5-b4af-4ad0-88fd-ea8afea03244}");

        public static ReportSet PermissionsExcelReportSet = new ReportSet(PermissionsExcelGUID,
			"Permissions Report (Microsoft Excel)",
			new string[] { PermissionsExcelReportID });

        // Multipath Excel Report
        public static string MultipathExcelReportID = "MultipathExcelReport";
        public static Guid MultipathExcelGUID = new Guid("{678cff78-d4fc-4730-ad2c-8787abae3039}");

        public static ReportSet MultipathExcelReportSet = new ReportSet(MultipathExcelGUID,
            "Multipath Report (Microsoft Excel)",
            new string[] { MultipathExcelReportID });
        // Multipath Visio Report

        public static string MultipathVisioReportID = "VisioMultipathReport";
        public static Guid MultipathVisioGUID = new Guid("{f91add77-f380-4b24-a1cc-482356b4e14e}");

        public static ReportSet MultipathVisioReportSet = new ReportSet(MultipathVisioGUID,
            "Multipath Report (Microsoft Visio)",
            new string[] { MultipathVisioReportID });

        /// <summary>
        /// Values one report contributes to the dataset. Fields left unset stay null or false,
        /// which is what the Excel, Word and PDF writers below leave for label, layout and
        /// coefficient.
        /// </summary>
        private class ReportInfo
        {
            public string ReportId;
            public string ReportLabel;
            public string LayoutStyle;
            public string[] Filter;
            public bool UseCoefficient;
        }

        /// <summary>
        /// Adds one (ReportId, type) row to DataTableTypes per Filter entry, then adds the report
        /// row unless DataTableReports already finds a row keyed by this id. Type rows are appended
        /// on every call with no duplicate check, so calling a writer twice with the same filter
        /// adds its types twice while the report row stays single. A null Filter adds no type rows.
        /// Example: a filter of two strings on a fresh dataset gives two type rows and one report
        /// row.
        /// </summary>
        private static void ReportInfoToDataSet(DataSetVi dsVi, ReportInfo rep_info)
        {
            DataSetVi.DataTableTypesDataTable dt_types = dsVi.DataTableTypes;
            if (rep_info.Filter != null)
            {
                foreach (string type in rep_info.Filter)
                {
                    dt_types.Rows.Add(new object[] { rep_info.ReportId, type });              
                }
            }
            if (dsVi.DataTableReports.Rows.Find(rep_info.ReportId) == null)
                dsVi.DataTableReports.Rows.Add(new object[] { rep_info.ReportId, rep_info.ReportLabel, rep_info.LayoutStyle, rep_info.UseCoefficient });            
        }

        /// <summary>
        /// Registry that GetReportType searches. It is assigned only in InitReportSets, which only
        /// GetReportType calls, so ReportSets returns null until the first GetReportType call.
        /// </summary>
        private static List<ReportSet> mReportSets = null;
        /// <summary>
        /// Guards the one-time fill of mReportSets.
        /// </summary>
        private static object mSyncLock = new object();
        public static List<ReportSet> ReportSets { get { return mReportSets; } }

        /// <summary>
        /// Groups report ids under one report-type GUID; ID names the set itself and is separate
        /// from ReportType.
        /// </summary>
        public class ReportSet
        {
            /// <summary>
            /// The three-argument constructor keeps this random value, so ID differs from run to
            /// run; the four-argument constructor sets a fixed one.
            /// </summary>
            private Guid mID = Guid.NewGuid();
            private string mName = "UnknownReport";
            private Guid mReportType = new Guid();
            private List<string> mReportIDs = new List<string>();

            public Guid ID { get { return mID; } }
            public string Name { get { return mName; } set { mName = value; } }
            public Guid ReportType { get { return mReportType; } }

            /// <summary>
            /// Returns the internal list itself, so a caller that edits it changes the shared
            /// static set that GetReportType searches.
            /// </summary>
            public List<string> ReportIDs { get { return mReportIDs; } }

            /// <summary>
            /// The ids are copied into the list; a null array makes AddRange throw
            /// ArgumentNullException.
            /// </summary>
            public ReportSet(Guid reportTyp, string name, params string[] reportIds)
            {
                mName = name;
                mReportType = reportTyp;                
                mReportIDs.AddRange(reportIds);
            }
            public ReportSet(Guid id, Guid reportTyp, string name, params string[] reportIds)
            {
                mID = id;
                mName = name;
                mReportType = reportTyp;
                mReportIDs.AddRange(reportIds);
            }
        }

        /// <summary>
        /// The null check sits inside the lock, so a second caller waits and then finds the list
        /// already built. Reporter sets are added before configurator sets, and GetReportType
        /// searches in that order.
        /// </summary>
        private static void InitReportSets()
        {
            lock (mSyncLock)
            {
                if (mReportSets == null)
                {
                    mReportSets = new List<ReportSet>();
                    InitReporterSets();
                    InitConfiguratorSets();
                }
            }
        }
        
        /// <summary>
        /// Builds the common-information key that records a report's type, e.g. "WordReport" gives
        /// "WordReport_Type".
        /// </summary>
        private static string GetReportTypePropertyName(string i_ReportId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(i_ReportId);
            sb.Append("_Type");

            return sb.ToString();
        }

        /// <summary>
        /// Resolves a report id to its type GUID in two steps: first a per-dataset &lt;id&gt;_Type
        /// row, then the static registry. Example: for "WordReport" with no "WordReport_Type" row,
        /// it finds InventoryWordReportSet and returns InventoryWordGUID. For an id made by
        /// CustomReportToDataSet, the stored row answers first. An id found in neither place throws
        /// InvalidOperationException.
        /// </summary>
        public static Guid GetReportType(DataSetVi i_DataSet, string i_ReportId)
        {
            InitReportSets();

            // Filter text for DataTable.Select, e.g. Property='WordReport_Type', with the key
            // placed inside single quotes as a string literal.
            StringBuilder searchExpression = new StringBuilder();
            searchExpression.Append("Property='");
            searchExpression.Append(GetReportTypePropertyName(i_ReportId));
            searchExpression.Append('\'');

            DataSetVi.DataTableCommonInformationRow[] found_rows = 
                (DataSetVi.DataTableCommonInformationRow[])i_DataSet.DataTableCommonInformation.Select(searchExpression.ToString());

            if (found_rows.Length > 0)
            {
                // Several rows for one key cannot be mapped to a single type, so it throws instead
                // of picking one.
                if (found_rows.Length != 1)
                {
                    throw new Exception("Unable to resolve ambiguity in getting report type for report id: '" + i_ReportId + "'.");
                }

                // The stored text must parse as a GUID, as CustomReportToDataSet writes it;
                // otherwise the Guid constructor throws FormatException.
                return new Guid(found_rows[0].Value.ToString());
            }

            // Takes the first set whose ReportIDs holds the id exactly (case-sensitive ==). With
            // the ids as initialized here, each appears in only one set, so list order does not
            // change the answer.
            ReportSet repSet = mReportSets.Find(delegate(ReportSet reportSet)
                {
                    return reportSet.ReportIDs.FindIndex(delegate(string repId) {
                            return repId == i_ReportId;
                        }) >= 0;
                });

            if (repSet != null)
                return repSet.ReportType;

            throw new InvalidOperationException("Failed in getting report type for report id: '" + i_ReportId + "'.");
        }

        /// <summary>
        /// Produces "CustomReport_" followed by the 36-character hyphenated GUID text in lower
        /// case.
        /// </summary>
        private static string MakeCustomReportName(Guid i_CustomReportGuid)
        {
            return "CustomReport_" + i_CustomReportGuid.ToString().ToLower();
        }

        /// <summary>
        /// Registers a user-named report under a fresh id and records its type, so GetReportType
        /// resolves it from the dataset instead of the registry. The report row gets the given
        /// label, no layout, UseCoefficient false and no type-filter rows. Each call makes a new
        /// id, so the same name given twice yields two reports. The returned id is what
        /// WriteCustomReportInfo and later lookups need.
        /// </summary>
        public static string CustomReportToDataSet(DataSetVi i_DataSet, string i_Name, Guid i_CustomReportType)
        {
            Guid customReportGuid = Guid.NewGuid();
            
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportLabel = i_Name;
            rep_info.ReportId = MakeCustomReportName(customReportGuid);
            
            ReportInfoToDataSet(i_DataSet, rep_info);

            //Save report guid
            i_DataSet.DataTableCommonInformation.AddDataTableCommonInformationRow(
                GetReportTypePropertyName(rep_info.ReportId), i_CustomReportType.ToString());
            // Commits only the common-information table; the report row added through
            // ReportInfoToDataSet is not accepted here.
            i_DataSet.DataTableCommonInformation.AcceptChanges();

            return rep_info.ReportId;
        }

        /// <summary>
        /// Appends one extends row (type, size, report id, name) and commits that table. Nothing
        /// checks that the id exists or replaces an earlier row, so repeated calls add more rows.
        /// </summary>
        public static void WriteCustomReportInfo(DataSetVi i_DataSet, string i_ReportId, long i_Type, long i_Size, string i_Name)
        {
            DataSetVi.DataTableExtendsRow extRow = i_DataSet.DataTableExtends.NewDataTableExtendsRow();
            extRow.Type = i_Type;
            extRow.Size = i_Size;
            extRow.ReportId = i_ReportId;
            // A null name is stored as an empty string.
            if (i_Name == null)
                extRow.Name = String.Empty;
            else
                extRow.Name = i_Name;

            i_DataSet.DataTableExtends.AddDataTableExtendsRow(extRow);
            i_DataSet.DataTableExtends.AcceptChanges();
        }

        /// <summary>
        /// Returns a new 38-byte array on each call: the ASCII text of the braced GUID. Changing it
        /// therefore does not affect other callers.
        /// </summary>
        public static byte[] GetCustomReportSectionMark()
        {
            return Encoding.ASCII.GetBytes("{1662F454-BA53-43dd-A7D0-3AC873C5F564}");
        }

        /// <summary>
        /// Runs only from InitReportSets, while the lock is held and after the reporter sets are
        /// added.
        /// </summary>
        private static void InitConfiguratorSets()
        {
            mReportSets.Add(VisioConfiguratorNetworkSet);
            mReportSets.Add(VisioConfiguratorStorageSet);
        }


        /// <summary>
        /// Being a property rather than a field, it gives the real GUID to the static initializers
        /// above, even though it is declared after them. Each call parses the same string into an
        /// equal value.
        /// </summary>
        public static Guid VisioReportGUID
        {
            get
            {
                return new Guid("{BD68A174-3FC4-4192-8826-1011609DB2C9}");
            }
        }

        /// <summary>
        /// Registers the Visio infrastructure set and the nine single-report sets; a set added
        /// neither here nor in InitConfiguratorSets is unknown to GetReportType.
        /// </summary>
        private static void InitReporterSets()
        {
            mReportSets.Add(VisioReportSet);
            mReportSets.Add(InventoryExcelReportSet);
            mReportSets.Add(StorageCapacityExcelReportSet);
            mReportSets.Add(ChangeManagementExcelReportSet);
            mReportSets.Add(InventoryWordReportSet);
            mReportSets.Add(InventoryPDFReportSet);
            mReportSets.Add(RowDataExcelReportSet);
            mReportSets.Add(PermissionsExcelReportSet);
            mReportSets.Add(MultipathExcelReportSet);
            mReportSets.Add(MultipathVisioReportSet);
        }

        /// <summary>
        /// The Visio writers differ only in id, label, layout name and UseCoefficient. The storage
        /// and free-space reports set UseCoefficient true, the network and configuration reports
        /// false, and all four pass the caller's type filter through.
        /// </summary>
        public static void VisioStorageReportFreeSpaceToDataSet(DataSetVi dsVi, string[] filter)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = VisioReportStorageFreeSpaceId;
            rep_info.ReportLabel = "Datastore Utilization";
            rep_info.LayoutStyle = "compact_tree";
            rep_info.Filter = filter;
            rep_info.UseCoefficient = true;

            ReportInfoToDataSet(dsVi, rep_info);
        }
        
        public static void VisioStorageReportToDataSet(DataSetVi dsVi, string[] filter)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = VisioReportStorageId;
            rep_info.ReportLabel = "Storage";
            rep_info.LayoutStyle = "radial_center_to_center";
            rep_info.Filter = filter;
            rep_info.UseCoefficient = true;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void VisioNetworkReportToDataSet(DataSetVi dsVi, string[] filter)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = VisioReportNetworkId;
            rep_info.ReportLabel = "Network";
            rep_info.LayoutStyle = "tree_left_to_right";
            rep_info.Filter = filter;
            rep_info.UseCoefficient = false;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void VisioConfigurationReportToDataSet(DataSetVi dsVi, string[] filter)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = VisioReportConfigurationId;
            rep_info.ReportLabel = "Configuration";
            rep_info.LayoutStyle = "compact_tree";
            rep_info.Filter = filter;
            rep_info.UseCoefficient = false;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        /// <summary>
        /// Takes no filter, so it adds no DataTableTypes rows; the permissions writer below does
        /// the same.
        /// </summary>
        public static void VisioVMotionReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = VisioReportVMotionId;
            rep_info.ReportLabel = "VMotion";
            rep_info.LayoutStyle = "radial_center_to_center";
            rep_info.Filter = null;
            rep_info.UseCoefficient = false;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void VisioPermissionsReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = VisioReportPermissionsId;
            rep_info.ReportLabel = "Permissions";
            rep_info.LayoutStyle = "compact_tree";
            rep_info.Filter = null;
            rep_info.UseCoefficient = false;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static string separatingString = ";";

        /// <summary>
        /// The Excel, Word and PDF writers set only the report id, so their report row gets a null
        /// label and layout, UseCoefficient false and no type rows.
        /// </summary>
        public static void InventoryExcelReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = InventoryExcelReportId;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void StorageCapacityExcelReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = StorageCapacityExcelReportId;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void ChangeManagementExcelReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = ChangeManagementExcelReportId;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void RawDataExcelReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = RowDataExcelReportID;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void InventoryWordReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = InventoryWordReportId;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void InventoryPDFReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = InventoryPDFReportId;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void PermissionsExcelReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = PermissionsExcelReportID;

            ReportInfoToDataSet(dsVi, rep_info);
        }

        public static void MultipathExcelReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = MultipathExcelReportID;

            ReportInfoToDataSet(dsVi, rep_info);
        }
        /// <summary>
        /// Sets label and layout but no filter, so it adds no type rows; UseCoefficient keeps its
        /// default false.
        /// </summary>
        public static void MultipathVisioReportToDataSet(DataSetVi dsVi)
        {
            ReportInfo rep_info = new ReportInfo();
            rep_info.ReportId = MultipathVisioReportID;
            rep_info.ReportLabel = "Multipath";
            rep_info.LayoutStyle = "compact_tree";

            
            ReportInfoToDataSet(dsVi, rep_info);
        }

        //Common proeprties
        static void CommonRecordToDataSet(DataSetVi dsVi, string sPropName, object PropValue)
        {
            DataSetVi.DataTableCommonInformationRow res = (DataSetVi.DataTableCommonInformationRow)dsVi.DataTableCommonInformation.Rows.Find(sPropName);
            if (res == null)
            {
                dsVi.DataTableCommonInformation.Rows.Add(new object[] { sPropName, PropValue });
            }
            else
            {
                res[1] = PropValue;
            }
        }

        /// <summary>
        /// Returns column 1 of the row for the name, or null when there is none. Convert.ToString,
        /// Convert.ToBoolean and Convert.ToInt32 turn that null into an empty string, false and 0,
        /// which is what the getters below return for an unset key.
        /// </summary>
        static object GetCommonRecordFromDataSet(DataSetVi dsVi, string sPropName)
        {
            DataSetVi.DataTableCommonInformationRow res = (DataSetVi.DataTableCommonInformationRow)dsVi.DataTableCommonInformation.Rows.Find(sPropName);
            if (res == null)
                return null;
            return res[1];
        }

        #region RawDataAnalysis    
        /// <summary>
        /// Keys for the two raw-data analysis strings, shared by the setter and both getters below.
        /// </summary>
        private static string RawDataAnalysisAttributes = "RawDataAnalysisAttributes";
        private static string RawDataAnalysisAttributesProperties = "RawDataAnalysisAttributesProperties";


        /// <summary>
        /// Writes both strings on every call, replacing any earlier values.
        /// </summary>
        public static void RawDataAnalysisOptionsToDataTable(DataSetVi dsVi,
			string customAttributes, string properties)
        {
			CommonRecordToDataSet(dsVi, RawDataAnalysisAttributes, customAttributes);
            CommonRecordToDataSet(dsVi, RawDataAnalysisAttributesProperties, properties);
        }

        public static string GetRawDataAnalysisCustomAttributesFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToString(GetCommonRecordFromDataSet(dsVi, RawDataAnalysisAttributes));
        }

        public static string GetRawDataAnalysisCustomAttributesPropertiesFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToString(GetCommonRecordFromDataSet(dsVi, RawDataAnalysisAttributesProperties));
        }
        #endregion

        public static void ReportCaptionToDatatable(DataSetVi dsVi, string RepCaption)
        {
            CommonRecordToDataSet(dsVi, ReportCaption, RepCaption);
        }

        public static string GetReportCaptionFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToString(GetCommonRecordFromDataSet(dsVi, ReportCaption));
        }
        /// <summary>
        /// Booleans are stored as objects; the matching getter converts them back with
        /// Convert.ToBoolean, which also accepts the text True or False.
        /// </summary>
        public static void UseCalloutsToDatatable(DataSetVi dsVi, bool bUseCallouts)
        {
            CommonRecordToDataSet(dsVi, UseCallouts, bUseCallouts);
        }

        public static void ShowLocalStoragesToDatatable(DataSetVi dsVi, bool bShowLocalStorages)
        {
            CommonRecordToDataSet(dsVi, ShowLocalStorages, bShowLocalStorages);
        }

        public static bool GetUseCalloutsFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToBoolean(GetCommonRecordFromDataSet(dsVi, UseCallouts));
        }

        public static bool GetShowLocalStoragesFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToBoolean(GetCommonRecordFromDataSet(dsVi, ShowLocalStorages));
        }
        /// <summary>
        /// Height and width go to two records under literal key names instead of the static key
        /// fields.
        /// </summary>
        public static void VisioPageSizeToDatatable(DataSetVi dsVi, double Height, double Width)
        {
            CommonRecordToDataSet(dsVi, "VisioPageHeight", Height);
            CommonRecordToDataSet(dsVi, "VisioPageWidth", Width);
        }

        static string VisioPaperSize = "VisioPaperSize";
        static string ShowVM = "ShowVM";

        public static void VisioPaperSizeToDatatable(DataSetVi dsVi, int paper_size)
        {
            CommonRecordToDataSet(dsVi, VisioPaperSize, paper_size);
        }

        /// <summary>
        /// A missing record converts to 0.
        /// </summary>
        public static int GetVisioPaperSizeFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToInt32(GetCommonRecordFromDataSet(dsVi, VisioPaperSize));
        }

        static string CollectionPath = "CollectionPath";
        static string RootObject = "RootObject";
        static string RootObjectKey = "RootObjectKey";
        static string ServerName = "ServerName";
        static string MultipleRootObjectKey = "MultipleRootObjectKey";
        static string MultipleRootObjectReport = "MultipleRootObjectReport";

        /// <summary>
        /// Also sets MultipleRootObjectReport to false. Whichever of this method and
        /// MultipleRootObjectKeyToDatatable runs last decides IsMultipleRootObjectReport, and the
        /// other key's row is left in place.
        /// </summary>
        public static void RootObjectKeyToDatatable(DataSetVi dsVi, string ObjectKey)
        {
            CommonRecordToDataSet(dsVi, RootObjectKey, ObjectKey);
            CommonRecordToDataSet(dsVi, MultipleRootObjectReport, false);
        }

        public static void MultipleRootObjectKeyToDatatable(DataSetVi dsVi, string objectKeys)
        {
            CommonRecordToDataSet(dsVi, MultipleRootObjectKey, objectKeys);
            CommonRecordToDataSet(dsVi, MultipleRootObjectReport, true);
        }

        /// <summary>
        /// Reads the flag through its text form: a stored true gives "True", which bool.TryParse
        /// accepts. A missing row or text that does not parse gives false.
        /// </summary>
        public static bool IsMultipleRootObjectReport(DataSetVi dsVi)
        {
            bool isMultipleRoot = false;
            object recordValue = GetCommonRecordFromDataSet(dsVi, MultipleRootObjectReport);
            if (recordValue != null)
            {
                bool parsedValue;
                if (bool.TryParse(recordValue.ToString(), out parsedValue))
                {
                    isMultipleRoot = parsedValue;
                }
            }
            return isMultipleRoot;
        }

        /// <summary>
        /// Unlike the Convert-based getters, this direct cast yields null for a missing row, not an
        /// empty string; the same holds for the root name and server name getters.
        /// </summary>
        public static string GetRootObjectKeyFromDatatable(DataSetVi dsVi)
        {
            return (string)GetCommonRecordFromDataSet(dsVi, RootObjectKey);
        }

        public static string GetMultipleRootObjectKeysFromDatatable(DataSetVi dsVi)
        {
            return (string)GetCommonRecordFromDataSet(dsVi, MultipleRootObjectKey);
        }

        public static void RootNameToDatatable(DataSetVi dsVi, string RootName)
        {
            CommonRecordToDataSet(dsVi, RootObject, RootName);
        }

        public static string GetRootNameFromDatatable(DataSetVi dsVi)
        {
            return (string)GetCommonRecordFromDataSet(dsVi, RootObject);
        }

        public static void ServerNameToDatatable(DataSetVi dsVI, string serverName)
        {
            CommonRecordToDataSet(dsVI, ServerName, serverName);
        }

        public static string GetServerNameFromDatatable(DataSetVi dsVI)
        {
            return (string)GetCommonRecordFromDataSet(dsVI, ServerName);
        }

        public static void CollectionPathToDatatable(DataSetVi dsVi, string ColPath)
        {
            CommonRecordToDataSet(dsVi, CollectionPath, ColPath);
        }

        /// <summary>
        /// A missing path comes back as an empty string, not null.
        /// </summary>
        public static string GetCollectionPathFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToString(GetCommonRecordFromDataSet(dsVi, CollectionPath));
        }

        public static void CollectionDateToDatatable(DataSetVi dsVi, string ColDate)
        {
            CommonRecordToDataSet(dsVi, "CollectionDate", ColDate);
        }

        public static void ShowVMToDatatable(DataSetVi dsVi, bool bShowVM)
        {
            CommonRecordToDataSet(dsVi, ShowVM, bShowVM);
        }

        public static bool GetShowVMFromDatatable(DataSetVi dsVi)
        {
            return Convert.ToBoolean(GetCommonRecordFromDataSet(dsVi, ShowVM));
        }

        /// <summary>
        /// Stores the date under HistoryStartDate as a Windows file time, a long that ToFileTime
        /// converts from local time to UTC. The thread culture is switched to en-US for the write
        /// and restored in finally, so the caller's culture survives even when ToFileTime or the
        /// write throws.
        /// </summary>
        public static void HistoryStartDateToDatatable(DataSetVi dsVi, DateTime ColDate)
        {
            CultureInfo CurInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                CommonRecordToDataSet(dsVi, "HistoryStartDate", ColDate.ToFileTime());
            }
            catch(Exception e)
            {
                throw e;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = CurInfo;
            }
        }

        /// <summary>
        /// A missing row returns DateTime.Now. Otherwise it parses the stored text as a long file
        /// time, and FromFileTime converts it back to local time, so a value written and read in
        /// the same time zone round-trips. The caller's culture is restored in finally on every
        /// path.
        /// </summary>
        public static DateTime GetHistoryStartDateFromDatatable(DataSetVi dsVi)
        {
            CultureInfo CurInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                DataSetVi.DataTableCommonInformationRow dsRow = (DataSetVi.DataTableCommonInformationRow)(dsVi.DataTableCommonInformation.Rows.Find("HistoryStartDate"));
                if (dsRow == null)
                {
                    return DateTime.Now;
                }

                long fileTime = 0;
                // A failed parse is ignored and leaves fileTime at 0, which FromFileTime turns
                // into the file-time epoch in local time.
                long.TryParse((string)dsRow["Value"], out fileTime);
                return DateTime.FromFileTime(fileTime);
            }
            catch(Exception e)
            {
                throw e;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = CurInfo;
            }

        }

        /// <summary>
        /// Same steps as HistoryStartDateToDatatable, under the HistoryEndDate key.
        /// </summary>
        public static void HistoryEndDateToDatatable(DataSetVi dsVi, DateTime ColDate)
        {
            CultureInfo CurInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                CommonRecordToDataSet(dsVi, "HistoryEndDate", ColDate.ToFileTime());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = CurInfo;
            }
        }

        /// <summary>
        /// Same steps as GetHistoryStartDateFromDatatable, reading HistoryEndDate; a missing row
        /// also gives DateTime.Now.
        /// </summary>
        public static DateTime GetHistoryEndDateFromDatatable(DataSetVi dsVi)
        {
            CultureInfo CurInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

                DataSetVi.DataTableCommonInformationRow dsRow = (DataSetVi.DataTableCommonInformationRow)(dsVi.DataTableCommonInformation.Rows.Find("HistoryEndDate"));
                if (dsRow == null)
                {
                    return DateTime.Now;
                }
                long fileTime = 0;
                long.TryParse((string)dsRow["Value"], out fileTime);
                return DateTime.FromFileTime(fileTime);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = CurInfo;
            }
        }

        
        
    }
}
