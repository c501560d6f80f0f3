/*
 * Builds Visio shape and connector descriptions from the rows of a typed DataSet of objects,
 * connectors and properties, and reads report settings from its common-information table. For
 * objects, ReadVisioObjects or ReadVisioObject passes each row to VisioObjInfoCreator.DoWork with
 * a per-page rule set. DoWork runs the rule set's predicates, fills caption and properties, and
 * then runs custom actions in order, which may rewrite the type or key. Connectors go through
 * VisioConnectorInfoCreator, where a network action swaps endpoint keys for moRef values so that
 * they match the rekeyed Network shapes. Both VM filters read Engine.VisioReportsConfig.ShowVMs,
 * so that flag must be set before any rows are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VisioReport.Properties;
using DataSets;
using Microsoft.Office.Interop.Visio;



namespace VisioReport
{   
    static class DataSetUtils
    {
        /// <summary>
        /// Returning false from any predicate stops DoWork before a shape description is built for
        /// the row.
        /// </summary>
        public delegate bool VisObjInfoCreatePredicate(DataSetVi.DataTableObjectsRow objRow);
        /// <summary>
        /// Runs after caption and properties are filled, so an action can inspect properties and
        /// then replace Type or Key.
        /// </summary>
        public delegate void VisObjInfoCustomAction(VisioObjInfo visObjInfo, DataSetVi.DataTableObjectsRow objRow);
        /// <summary>
        /// Receives the finished connector and may rewrite its From and To ends in place.
        /// </summary>
        public delegate void VisioConnectorInfoCustomAction(VisioConnectorInfo visConnInfo);


        /// <summary>
        /// Object rules for one report page. One predicate drops duplicate networks by moRef, and
        /// four ordered actions rewrite VM types and network keys.
        /// </summary>
        public class InfrastructureVMsCreatorRules : IVisioObjCreatorRules
        {
            /// <summary>
            /// One checker serves both the create predicate and the last custom action, so both see
            /// the same page.
            /// </summary>
            private readonly PortGroupNetworkObjChecker    mPortgroupNetworkChecker = null;

            public InfrastructureVMsCreatorRules(ReportPage page)
            {
                mPortgroupNetworkChecker = new PortGroupNetworkObjChecker(page);
            }

            #region IVisioObjCreatorRules Members


            /// <summary>
            /// A fresh array is built on every get, and DoWork reads it once per row.
            /// </summary>
            public virtual VisObjInfoCustomAction[] CustomActions
            {
                get 
                {
                    // Order matters: each action only handles types "VirtualMachine" or
                    // "OrphanedVirtualMachine", so whichever action renames the type first stops
                    // the later VM actions. An inaccessible VM becomes "ErrorVM" first, whatever
                    // its network cards; SetVMTypeByNetworks then rewrites the type of every
                    // other VM, and only a VM with one card keeps "VirtualMachine" for the
                    // power-state action.
                    return new VisObjInfoCustomAction[]
                           {
                               InaccessibleVMChecker.CheckForInaccessible,
                               VMsNetworksChecker.SetVMTypeByNetworks,
                               setTypeByPowerState,
                               mPortgroupNetworkChecker.ModifyObjectKeyForNetworks
                           };
                }
            }

            public virtual VisObjInfoCreatePredicate[] CreatePredicates
            {
                get
                {
                    return new VisObjInfoCreatePredicate[] 
                           {
                               mPortgroupNetworkChecker.CheckForCreate
                           };
                }
            }



            #endregion
        }

        /// <summary>
        /// Connector rules whose only action rewrites network connector ends to moRef values.
        /// </summary>
        public class InfrastructureVMsConnectorCreatorRules : IVisioConnectorCreatorRules
        {
            private readonly PortGroupNetworkConnChecker    mPortgroupNetworkChecker = null;

            public InfrastructureVMsConnectorCreatorRules(DataSetVi dsVi)
            {
                // When dsVi is null the checker returns early, and connectors keep their original
                // ends.
                mPortgroupNetworkChecker = new PortGroupNetworkConnChecker(dsVi);
            }

            #region IVisioConnectorCreatorRules Members

            public virtual VisioConnectorInfoCustomAction[] CustomActions
            {
                get
                {
                    return new VisioConnectorInfoCustomAction[] 
                           {
                               mPortgroupNetworkChecker.ModifyConnectorsForNetworks
                           };
                }
            }

            #endregion
        }


        public interface IVisioObjCreatorRules
        {
            VisObjInfoCustomAction[] CustomActions { get; }
            VisObjInfoCreatePredicate[] CreatePredicates { get; }
        }

        public interface IVisioConnectorCreatorRules
        {
            VisioConnectorInfoCustomAction[] CustomActions { get; }
        }



        public static class VisioObjInfoCreator
        {
            /// <summary>
            /// A null creatorRules means no filtering and no actions: the shape is built from the
            /// row alone. Predicates run before the properties are read, so a rejected row returns
            /// null without building anything.
            /// </summary>
            public static VisioObjInfo DoWork(DataSetVi.DataTableObjectsRow objRow, IVisioObjCreatorRules creatorRules)
            {
                if (null != creatorRules)
                {
                    VisObjInfoCreatePredicate[] checkingProcs = creatorRules.CreatePredicates;

                    if (null != checkingProcs && 0 < checkingProcs.Length)
                    {
                        foreach (VisObjInfoCreatePredicate Predicate in checkingProcs)
                        {
                            // Stops at the first predicate that returns false, so later predicates
                            // are not evaluated for that row.
                            if (!Predicate(objRow)) return null;
                        }
                    }
                }


                // Type and Key start as the raw row values. Actions such as
                // ModifyObjectKeyForNetworks may replace them, which changes the key the page
                // stores.
                VisioObjInfo visObjInfo = new VisioObjInfo(objRow.Type, objRow.Key);

                visObjInfo.Caption = ReadObjectsCaption(objRow);
                visObjInfo.Properties = ReadObjectProperties(objRow);

                if (null != creatorRules)
                {
                    VisObjInfoCustomAction[] customActions = creatorRules.CustomActions;

                    if (null != customActions && 0 < customActions.Length)
                    {
                        // Actions run in array order, and each one sees the changes made by the
                        // earlier ones.
                        foreach (VisObjInfoCustomAction action in customActions)
                        {
                            action(visObjInfo, objRow);
                        }
                    }
                }
                
                return visObjInfo;
            }
	    }

        public static class VisioConnectorInfoCreator
        {
            /// <summary>
            /// Returns null for connectors whose shapes IsShouldIgnor would also hide, so no
            /// connector points at an absent shape.
            /// </summary>
            public static VisioConnectorInfo DoWork(DataSetVi.DataTableConnectorsRow connRow, IVisioConnectorCreatorRules creatorRules)
            {
                string type = connRow.Type;

                # region VMs filter

                if (false == Engine.VisioReportsConfig.ShowVMs)
                {
                    // The second test adds nothing, because "OrphanedVirtualMachine" already ends
                    // with "VirtualMachine". Unlike IsShouldIgnor, these are suffix matches on the
                    // connector type.
                    if (type.EndsWith("VirtualMachine") || type.EndsWith("OrphanedVirtualMachine"))
                    {
                        return null;
                    }

                    else if (type.EndsWith("NetworkDisconnected"))
                    {
                        return null;
                    }
                }
                # endregion

                // The row's Key becomes the From end and ChildKey becomes the To end.
                VisioConnectorInfo visConnInfo = new VisioConnectorInfo(connRow.Key, connRow.ChildKey, type);
                if (null != creatorRules)
                {
                    VisioConnectorInfoCustomAction[] customActions = creatorRules.CustomActions;

                    if (null != customActions && 0 < customActions.Length)
                    {
                        foreach (VisioConnectorInfoCustomAction action in customActions)
                        {
                            action(visConnInfo);
                        }
                    }
                }

                return visConnInfo;
            }
        }



        private static class VMsNetworksChecker
        {
            /// <summary>
            /// Counts the network objects linked to the VM through its connector rows. Example:
            /// parents "Network" and "Network" give a count of 2, which keeps
            /// "VirtualMachineMultipleCards". One network gives "VirtualMachine". None, or any
            /// "Disconnected" parent, gives "VirtualMachineNoNetwork".
            /// </summary>
            private static string DoSetVMTypeByNetworks(System.Data.DataRow RepObj)
            {
                string parentTypeCategory = "VirtualMachineMultipleCards";
                int networkCounter = 0;

                // Connector rows related to the VM row through this relation. Each one leads to
                // the object at its other end.
                DataSetVi.DataTableConnectorsRow[] repConns = (DataSetVi.DataTableConnectorsRow[])RepObj.GetParentRows("DataTableConnectors_DataTableObjects");
                DataSetVi.DataTableObjectsRow repParent = null;

                foreach (DataSetVi.DataTableConnectorsRow repCon in repConns)
                {
                    repParent = (DataSetVi.DataTableObjectsRow)repCon.GetParentRow("DataTableObjects_DataTableConnectors");
                    if (null != repParent)
                    {
                        // Contains is a substring match, so a type such as "NetworkDisconnected"
                        // is counted here before the disconnected check resets the count.
                        if (repParent.Type.Contains("Network"))
                        {
                            networkCounter++;
                        }

                        if (repParent.Type.Contains("Disconnected"))
                        {
                            networkCounter = 0; // For disconnected networks we consider: "no network"
                            break; // We assume that if there is a "disconnected" card that there is no other one.
                        }

                    }
                }

                // There is no default case: counts of 2 or more keep the initial
                // "VirtualMachineMultipleCards".
                switch (networkCounter)
                {
                    case 0:
                        parentTypeCategory = "VirtualMachineNoNetwork";
                        break;
                    case 1:
                        parentTypeCategory = "VirtualMachine";
                        break;
                }

                return parentTypeCategory;
            }

            public static void SetVMTypeByNetworks(VisioObjInfo vm, DataSetVi.DataTableObjectsRow repObj)
            {
                if (false == CheckForVM(vm))
                {
                    return;
                }

                // Overwrites every remaining VM type, including "OrphanedVirtualMachine", with a
                // type based on its network count.
                vm.Type = DoSetVMTypeByNetworks(repObj);
            }
        }

        private class InaccessibleVMChecker
        {
            /// <summary>
            /// Static, so it is read once on first use of the class and then compared against
            /// property labels.
            /// </summary>
            private static string ConnectionStateProp = DataSetViProp.GetProp(VIPropType.connectionState).ReportName;

            private const string InaccessibleValue = "inaccessible";

            /// <summary>
            /// Marks the shape as an error VM and appends a reason property that is shown in the
            /// callout.
            /// </summary>
            private static void representInaccessibleVM(VisioObjInfo visObjInf)
            {
                visObjInf.Type = "ErrorVM";
                VisObjProperty errorProp = new VisObjProperty();
                errorProp.name = "InaccessibleErrorReason";
                errorProp.label = Resources.ErrorReason;
                errorProp.prop_value = InaccessibleValue;
                errorProp.show_in_callout = true;
                visObjInf.Properties.Add(errorProp);
            }

            /// <summary>
            /// Only the first property whose label matches the connection-state name decides the
            /// result. A VM with no such property counts as accessible.
            /// </summary>
            private static bool checkForInaccessible(IEnumerable<VisObjProperty> listOfProps)
            {
                foreach (VisObjProperty prop in listOfProps)
                {
                    if (prop.label == ConnectionStateProp)
                    {
                        return (prop.prop_value == InaccessibleValue);
                    }
                }
                return false;
            }

            /// <summary>
            /// Runs first among the VM actions. Once a VM becomes "ErrorVM", CheckForVM rejects it,
            /// so the actions after this one leave it alone.
            /// </summary>
            public static void CheckForInaccessible(VisioObjInfo vm, DataSetVi.DataTableObjectsRow repObj)
            {
                if (false == CheckForVM(vm))
                {
                    return;
                }

                if (true == checkForInaccessible(vm.Properties))
                {
                    representInaccessibleVM(vm);
                }
            }

        }

        private class PortGroupNetworkConnChecker
        {
            private DataSetVi mDataSetVi = null;

            public PortGroupNetworkConnChecker(DataSetVi dsVi)
            {
                mDataSetVi   = dsVi;
            }

            /// <summary>
            /// Returns the value of the first property row with an exactly equal label, or null
            /// when no label matches.
            /// </summary>
            private string GetPropertyValue(DataSetVi.DataTableObjectsRow objRow, string strLabel)
            {
                DataSetVi.DataTablePropertiesRow[] objProps = objRow.GetDataTablePropertiesRows();

                foreach (DataSetVi.DataTablePropertiesRow objProp in objProps)
                {
                    if (objProp.Label == strLabel)
                    {
                        return objProp.Value;
                    }
                }
                return null;
            }

            /// <summary>
            /// Handles connectors whose type starts with "Network" or ends with "Network" or
            /// "NetworkDisconnected". Each end that is the key of a Network or NetworkDisconnected
            /// object is replaced by that object's moRef value, so the connector links to the moRef
            /// key given to network shapes.
            /// </summary>
            public void ModifyConnectorsForNetworks(VisioConnectorInfo visConnInfo)
            {
                if (!visConnInfo.Type.StartsWith("Network")
                 && !visConnInfo.Type.StartsWith("NetworkDisconnected")
                 && !visConnInfo.Type.EndsWith("Network")
                 && !visConnInfo.Type.EndsWith("NetworkDisconnected"))
                {
                    return;
                }

                if (null == mDataSetVi) return;

                string moRefPropName = DataSetViProp.GetProp(VIPropType.moRef).ReportName;

                DataSetVi.DataTableObjectsRow selRowFrom = null;
                DataSetVi.DataTableObjectsRow selRowTo = null;

                // EscapeFilterValue doubles single quotes, so a key O'Net becomes 'O''Net' in the
                // filter expression. Only the first matching row is used.
                var selectRowFrom = mDataSetVi.DataTableObjects.Select(String.Format("Key = '{0}' and (Type = '{1}' or Type = '{2}')", EscapeFilterValue(visConnInfo.From), "Network", "NetworkDisconnected"));

                if (null != selectRowFrom && 0 < selectRowFrom.Length)
                {
                    selRowFrom = (DataSetVi.DataTableObjectsRow)selectRowFrom[0];
                }

                if (null != selRowFrom)
                {
                    string strMoVal = GetPropertyValue(selRowFrom, moRefPropName);
                    // An end keeps its original key when the object has no moRef property or the
                    // value is empty.
                    if (false == String.IsNullOrEmpty(strMoVal))
                    {
                        visConnInfo.From = strMoVal;
                    }
                }


                // The To end is resolved independently of the From end, so either, both or neither
                // may change.
                var selectRowTo = mDataSetVi.DataTableObjects.Select(String.Format("Key = '{0}' and (Type = '{1}' or Type = '{2}')", EscapeFilterValue(visConnInfo.To), "Network", "NetworkDisconnected"));

                if (null != selectRowTo && 0 < selectRowTo.Length)
                {
                    selRowTo = (DataSetVi.DataTableObjectsRow)selectRowTo[0];
                }

                if (null != selRowTo)
                {
                    string strMoVal = GetPropertyValue(selRowTo, moRefPropName);

	                if (false == String.IsNullOrEmpty(strMoVal))
                    {
                        visConnInfo.To = strMoVal;
                    }
                }
            }
        }

        private class PortGroupNetworkObjChecker
        {
            private ReportPage mReportPage = null;

            public PortGroupNetworkObjChecker(ReportPage page)
            {
                mReportPage = page;
            }

            /// <summary>
            /// Exact, case-sensitive match: "NetworkDisconnected" and other compound types are not
            /// treated as networks here.
            /// </summary>
            public static bool CheckForNetwork(string sType)
            {
                return (sType == "Network");
            }

            /// <summary>
            /// Rejects a Network row only when it has a non-empty moRef and the page reports that
            /// it already holds that moRef for the same type. Several Network rows sharing one
            /// moRef therefore yield a single shape per page. Every other row passes.
            /// </summary>
            public bool CheckForCreate(DataSetVi.DataTableObjectsRow objRow)
            {
                if (CheckForNetwork(objRow.Type))
                {
                    if (null != mReportPage)
                    {
                        string moRefPropName = DataSetViProp.GetProp(VIPropType.moRef).ReportName;
                        string moRefVal = "";

                        DataSetVi.DataTablePropertiesRow[] propRows = objRow.GetDataTablePropertiesRows();

                        if(null != propRows)
                        {
                            // There is no break, so if several rows carry the moRef label, the
                            // last one's value is used. Rows with a null label are skipped.
                            foreach(DataSetVi.DataTablePropertiesRow propRow in propRows)
                            {
                                if(false == propRow.IsLabelNull() && propRow.Label == moRefPropName)
                                {
                                    moRefVal = propRow.Value;
                                }
                            }
                        }

                        if (false == String.IsNullOrEmpty(moRefVal) && mReportPage.IsContainsObjInfo(moRefVal, objRow.Type))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Gives a Network shape the moRef value as its key. This is the key that
            /// PortGroupNetworkConnChecker writes into connector ends and that CheckForCreate looks
            /// up. List.Find takes the first match and leaves the key unchanged when there is none.
            /// </summary>
            public void ModifyObjectKeyForNetworks(VisioObjInfo visObjInfo, DataSetVi.DataTableObjectsRow objRow)
            {
                string moRefPropName = DataSetViProp.GetProp(VIPropType.moRef).ReportName;

                if (CheckForNetwork(objRow.Type))
                {
                    VisObjProperty moRefProp = visObjInfo.Properties.Find(objProp => objProp.label == moRefPropName);

                    if (null != moRefProp)
                    {
                        visObjInfo.Key = moRefProp.prop_value;
                    }
                }
            }
        }




        public static bool CheckForVM(VisioObjInfo visObjInfo)
        {
            return CheckForVM(visObjInfo.Type);
        }

        /// <summary>
        /// Exact names only. Once an action has rewritten the type (for example to "ErrorVM" or
        /// "VirtualMachineNoNetwork"), later VM actions treat the object as a non-VM.
        /// </summary>
        public static bool CheckForVM(string sType)
        {
            return ((sType == "VirtualMachine") || (sType == "OrphanedVirtualMachine"));
        }

        /// <summary>
        /// Turns a VM whose power-state property equals "poweredOn" into "RunningVM". Any other
        /// value, or no such property, leaves the type unchanged.
        /// </summary>
        private static void setTypeByPowerState(VisioObjInfo vm_info, DataSetVi.DataTableObjectsRow repObj)
        {
            if (!CheckForVM(vm_info))
                return;

            string power_state_prop = DataSetViProp.GetProp(VIPropType.powerState).ReportName;

            // The loop keeps going after a match. Later matches assign the same value again.
            foreach (var prop in vm_info.Properties)
            {
                if (prop.label == power_state_prop && prop.prop_value == "poweredOn" && (vm_info.Type != "ProblemVM"))
                {
                    vm_info.Type = "RunningVM";
                }
            }
        }

        /// <summary>
        /// Comparisons are case-insensitive. Example: a "network" row with value "LAN" and a
        /// property labelled "VlanId" = 10 gives the caption "LAN\nVLANID: 10". Only the first VLAN
        /// label is appended.
        /// </summary>
        public static string ReadObjectsCaption(DataSetVi.DataTableObjectsRow repObj)
        {
            string caption = string.Empty;
            if (0 == string.Compare(repObj.Type, "VMKernel", true))
            {
                caption = "VMKernel";
            }
            else if (0 == string.Compare(repObj.Type, "ServiceConsole", true))
            {
                caption = "Service Console";
            }
            else
            {
                caption = repObj.Value;
            }

            if (0 == string.Compare(repObj.Type, "Network", true))
            {
                DataSetVi.DataTablePropertiesRow[] props = repObj.GetDataTablePropertiesRows();
                if (null != props && 0 < props.Length)
                {
                    foreach (DataSetVi.DataTablePropertiesRow prop in props)
                    {
                        if (prop.Label.ToLower() == "vlanid")
                        {
                            caption += "\nVLANID: " + prop.Value;
                            break;
                        }
                    }
                }
            }

            return caption;
        }


        /// <summary>
        /// Copies every property row in order but moves name-labelled properties to the front.
        /// Example: rows A, Name, B give [A], then [Name, A], then [Name, A, B]. A name row that
        /// comes first is simply added, since the list is empty. If there are several name rows,
        /// the last one ends up first.
        /// </summary>
        public static List<VisObjProperty> ReadObjectProperties(DataSetVi.DataTableObjectsRow repObj)
        {
            List<VisObjProperty> res = new List<VisObjProperty>();
            DataSetVi.DataTablePropertiesRow[] propRows = repObj.GetDataTablePropertiesRows();

            foreach (DataSetVi.DataTablePropertiesRow propRow in propRows)
            {
                VisObjProperty prop = new VisObjProperty();
                prop.name = propRow.Key;
                prop.label = propRow.Label;
                prop.prop_value = propRow.Value;
                prop.show_in_callout = propRow.ShowInCallout;
                if (false == (CheckForNameProperty(prop) && TryInsertAtFirst(res, prop)))
                {
                    res.Add(prop);
                }
            }

            // Uses the row's raw type, so both plain and orphaned VMs get host entries whatever
            // actions later change.
            if (CheckForVM(repObj.Type))
            {
                AddHostToProperties(repObj, res);
            }

            return res;
        }

        private static bool CheckForNameProperty(VisObjProperty prop)
        {
            return prop.label == DataSetViProp.GetProp(VIPropType.name).ReportName;
        }

        /// <summary>
        /// Inserts at index 0 only when the list already has items, and returns false otherwise so
        /// the caller appends instead.
        /// </summary>
        private static bool TryInsertAtFirst(IList list, object obj)
        {
            if (0 < list.Count)
            {
                list.Insert(0, obj);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds one "Host" property for each HostSystem object that GetParentObjects returns for
        /// the VM. None is shown in callouts.
        /// </summary>
        private static void AddHostToProperties(DataSetVi.DataTableObjectsRow repObj, List<VisObjProperty> res)
        {
            // Processing VM -- adding host info to properties
            List<DataSetVi.DataTableObjectsRow> hostRows = GetParentObjects(repObj, "HostSystem");

            foreach (DataSetVi.DataTableObjectsRow hostRow in hostRows)
            {
                Random propRandomPostfix = new Random();

                VisObjProperty vmHostProp = new VisObjProperty();

                // Need to make unique names
                vmHostProp.name = repObj.Key + "_host_name_" + propRandomPostfix.Next();
                vmHostProp.label = "Host";
                vmHostProp.prop_value = hostRow.Value;
                vmHostProp.show_in_callout = false;
                res.Add(vmHostProp);
            }
        }

        /// <summary>
        /// Falls back to the built-in default title when the "ReportCaption" row is missing or its
        /// value is empty. Rows.Find needs the table to have a primary key.
        /// </summary>
        private static string getCaptionFromDataset(DataSetVi ds)
        {
            string val = "Cyleno Reporter";
            DataRow caption = ds.DataTableCommonInformation.Rows.Find("ReportCaption");
            if (caption != null && !String.IsNullOrEmpty(caption["Value"].ToString()))
                val = caption["Value"].ToString();
            return val;
        }

        /// <summary>
        /// A missing "UseCallouts" row means no callouts. A value that Convert.ToBoolean cannot
        /// convert raises an exception.
        /// </summary>
        private static bool getUseCalloutsFromDataset(DataSetVi ds)
        {
            DataRow useCalloutsRow = ds.DataTableCommonInformation.Rows.Find("UseCallouts");
            if (useCalloutsRow == null)
                return false;
            return Convert.ToBoolean(useCalloutsRow["Value"]);
        }

        /// <summary>
        /// int.Parse throws on a non-numeric value. A number outside the enum is still cast and
        /// returned as is.
        /// </summary>
        private static VisPaperSizes getPaperSizeFromDataset(DataSetVi ds)
        {
            DataRow vis_paper_size = ds.DataTableCommonInformation.Rows.Find("VisioPaperSize");
            if (vis_paper_size != null)
                return (VisPaperSizes)(int.Parse(vis_paper_size["Value"].ToString()));
            return VisPaperSizes.visPaperSizeUnknown;
        }

        /// <summary>
        /// Reads the row keyed "ShowVM". When it is missing, VMs are hidden, which turns on the VM
        /// filters in IsShouldIgnor and the connector creator.
        /// </summary>
        private static bool getShowVMsFromDataset(DataSetVi ds)
        {
            DataRow showVMs = ds.DataTableCommonInformation.Rows.Find("ShowVM");
            if (showVMs == null)
                return false;
            return Convert.ToBoolean(showVMs["Value"]);
        }

        private static string getCollectedPathAndDateFromDataset(DataSetVi ds)
        {
            return ReportWriters.Utils.FormatCollectionPathAndDateString(ds);
        }

        /// <summary>
        /// DataTable.Select string literals are delimited by single quotes, so each quote inside
        /// the value is doubled. A null value is returned as null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return (null == value) ? value : value.Replace("'", "''");
        }



        /// <summary>
        /// Fills caption, source and date text, callout flag, paper size and VM visibility on the
        /// given config. Any parse failure in the helpers propagates to the caller.
        /// </summary>
        public static void ExtractVisioReportConfig(DataSetVi ds, VisioReportsConfig visRepCfg)
        {

            visRepCfg.ReportsCaption = getCaptionFromDataset(ds);
            Cyleno.Common.Log.Message("Reports Caption from DataSet: " + visRepCfg.ReportsCaption);

            visRepCfg.CollectedFromOnDate = getCollectedPathAndDateFromDataset(ds);

            visRepCfg.UseCallouts = getUseCalloutsFromDataset(ds);

            visRepCfg.PaperSize = getPaperSizeFromDataset(ds);
            
            visRepCfg.ShowVMs = getShowVMsFromDataset(ds);
        }

        /// <summary>
        /// Case-sensitive substring test, so any report id containing "Visio" counts.
        /// </summary>
        public static bool IsVisioReport(string reportId)
        {
            return reportId.Contains("Visio");
        }

        public static bool IsVMotionReport(string reportId)
        {
            return (reportId == DataSetOptions.VisioReportVMotionId);
        }

        public static bool IsStorageFreeSpaceReport(string reportId)
        {
            return (reportId == DataSetOptions.VisioReportStorageFreeSpaceId);
        }

        public static bool IsConfigurationReport(String reportId)
        {
            return (reportId == DataSetOptions.VisioReportConfigurationId);
        }


        internal static bool IsNetworkReport(string reportId)
        {
            return reportId == DataSetOptions.VisioReportNetworkId;
        }   

        internal static bool IsStorageReport(string reportId)
        {
            return reportId == DataSetOptions.VisioReportStorageId;
        }

        /// <summary>
        /// Looks up the object row whose Key equals the root key from DataSetOptions and copies its
        /// key, type and value. It throws InvalidOperationException when no row matches or the type
        /// does not parse. The first row is used if several match.
        /// </summary>
        public static RootObject GetRootObjectFromDataSet(DataSetVi ds)
        {
            RootObject rootObj = new RootObject();

            // Getting Key of the root object
            string rootObjKey = DataSetOptions.GetRootObjectKeyFromDatatable(ds);

            // Getting root data row from DataSetOptions.rootObjKey
            string filter = "Key=" + "\'" + EscapeFilterValue(rootObjKey) + "\'";
            DataRow[] rows = ds.DataTableObjects.Select(filter);

            if (rows.Length == 0)
            {
                throw new InvalidOperationException("Failed in getting datarow for objectkey: \'" + rootObjKey + "\'.");
            }

            DataSetVi.DataTableObjectsRow rootDatarow = (DataSetVi.DataTableObjectsRow)rows[0];

            rootObj.Key = rootDatarow.Key;

            try
            {
                // The parse ignores case and, as Enum.Parse does, also accepts a numeric string.
                rootObj.Type = (VIObjectType)Enum.Parse(typeof(VIObjectType), rootDatarow.Type, true);
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed in converse the type of object \'" + rootDatarow.Key + "\' to VIObjectType because it type is unknown: \'" + rootDatarow.Type + "\'.");
            }

            rootObj.Name = rootDatarow.Value;

            return rootObj;
        }


        /// <summary>
        /// When VMs are hidden, skips VM rows (exact type names) and "NetworkDisconnected" rows.
        /// When they are shown, it never skips anything.
        /// </summary>
        public static bool IsShouldIgnor(DataSetVi.DataTableObjectsRow objRow)
        {
            if (false == Engine.VisioReportsConfig.ShowVMs)
            {
                if (DataSetUtils.CheckForVM(objRow.Type))
                {
                    return true;
                }

                if ("NetworkDisconnected" == objRow.Type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the keys of the shapes actually added, after the actions ran. A Network shape's
        /// key is therefore its moRef value. Rows that are ignored or rejected by a predicate add
        /// nothing.
        /// </summary>
        public static List<string> ReadVisioObjects(IEnumerable<DataSetVi.DataTableObjectsRow> ReportObjects, ReportPage page)
        {
            List<string> addedObjs = new List<string>();

            foreach (DataSetVi.DataTableObjectsRow rep_obj in ReportObjects)
            {
                if (!IsShouldIgnor(rep_obj))
                {
                    // A new rule set per row means a new checker bound to the same page. Each
                    // duplicate check sees the objects added by earlier rows.
                    VisioObjInfo visObjInfo = VisioObjInfoCreator.DoWork(rep_obj, new InfrastructureVMsCreatorRules(page));

                    if (null != visObjInfo)
                    {
                        page.AddVisioObjectInfo(visObjInfo);
                        addedObjs.Add(visObjInfo.Key);
                    }
                }
            }
            return addedObjs;
        }

        /// <summary>
        /// Unlike ReadVisioObjects, this does not apply IsShouldIgnor. It returns an empty string
        /// when the create predicate rejects the row.
        /// </summary>
        public static string ReadVisioObject(DataSetVi.DataTableObjectsRow rep_obj, ReportPage page)
        {
            VisioObjInfo visObjInfo = null;
            visObjInfo = VisioObjInfoCreator.DoWork(rep_obj, new InfrastructureVMsCreatorRules(page));

            if (null != visObjInfo)
                page.AddVisioObjectInfo(visObjInfo);

            return ((null != visObjInfo) ? visObjInfo.Key : "");
        }


        /// <summary>
        /// Collects the object rows that for_each_child visits whose type equals child_type
        /// exactly. Each visited row must be an objects row, or the cast throws.
        /// </summary>
        public static List<DataSetVi.DataTableObjectsRow> GetChildObjects(DataRow objRow, string child_type)
        {
            List<DataSetVi.DataTableObjectsRow> res = new List<DataSetVi.DataTableObjectsRow>();
            ReportWriters.Utils.for_each_child(objRow, delegate(DataRow c) {
                DataSetVi.DataTableObjectsRow row = (DataSetVi.DataTableObjectsRow)c;
                if (row.Type == child_type)
                    res.Add(row);
                return true;
            });
            return res;
        }

        /// <summary>
        /// Same as GetChildObjects but over the rows for_each_parent visits. AddHostToProperties
        /// uses it to find HostSystem objects.
        /// </summary>
        public static List<DataSetVi.DataTableObjectsRow> GetParentObjects(DataRow objRow, string parent_type)
        {
            List<DataSetVi.DataTableObjectsRow> res = new List<DataSetVi.DataTableObjectsRow>();
            ReportWriters.Utils.for_each_parent(objRow, delegate(DataRow p) {
                DataSetVi.DataTableObjectsRow row = (DataSetVi.DataTableObjectsRow)p;
                if (row.Type == parent_type)
                    res.Add(row);
                return true;
            });
            return res;
        }
    }
}
