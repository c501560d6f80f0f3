/*
 * Builds up one DataSetVi in memory by appending rows to its tables: objects, properties,
 * connectors, dates, object and property history, audits, audit-property maps and chains. The
 * instance is set once in a constructor, every Add method writes straight into it, and callers
 * read the result through DataSet. Objects, properties and connectors are checked for duplicates
 * before they are inserted. Most adders catch every exception and return false, while the audit,
 * map and chain adders return nothing and let exceptions reach the caller.
 */
namespace DataSets
{
    using System;
    using System.Data;
    using System.Runtime;
    public class DataSetCreator
    {
        /// <summary>
        /// Every Add method writes into this dataset, and both constructors ensure it is never
        /// null.
        /// </summary>
        private DataSetVi dataSet;
        public DataSetVi DataSet
        {
            get { return dataSet; }
        }
        private string protectStr = string.Empty;
        public DataSetCreator()
        {
            dataSet = new DataSetVi();
        }
        /// <summary>
        /// Passing an existing dataset lets new rows be appended to it; a null argument falls back
        /// to a new empty one.
        /// </summary>
        public DataSetCreator(DataSetVi dataSet)
        {
            if (dataSet != null)
            {
                this.dataSet = dataSet;
            }
            else
            {
                this.dataSet = new DataSetVi();
            }
        }
        /// <summary>
        /// Returns false when FindByKey already finds the key or when the insert throws. Columns
        /// are filled by position, so indexes 0 to 2 must keep matching the table's column order.
        /// </summary>
        public bool AddObject(string Key, string Type, string Value)
        {
            try
            {
                DataSetVi.DataTableObjectsRow drNew = null;
                if (dataSet.DataTableObjects.FindByKey(Key) != null)
                    return false;
                drNew = dataSet.DataTableObjects.NewDataTableObjectsRow();
                drNew[0] = Key;
                drNew[1] = Type;
                drNew[2] = Value;
                dataSet.DataTableObjects.Rows.Add(drNew);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Shared body of all four public property overloads. A property is rejected when its
        /// object already has a child row with the same label, compared case-insensitively, and the
        /// same value, compared case-sensitively. For example, with Label "Color" and Value "Red"
        /// present, adding "color"/"Red" returns false but "Color"/"red" is added. If ObjectKey is
        /// not found, the duplicate check is skipped and the row is still added.
        /// </summary>
        private bool AddProperty_(string ObjectKey, int propertyID, string PropKey, string PropNameBase, string PropName, string PropValue, bool ShowInCallout)
        {
            try
            {
                DataSetVi.DataTableObjectsRow objekt = dataSet.DataTableObjects.FindByKey(ObjectKey);
                if (objekt != null)
                {
                    // Child rows are reached through the named relation, so the relation name must
                    // match the dataset schema exactly.
                    DataSetVi.DataTablePropertiesRow[] rows = (DataSetVi.DataTablePropertiesRow[])objekt.GetChildRows("DataTableObjects_DataTableProperties");
                    if (rows != null && rows.Length > 0)
                    {
                        foreach (DataSetVi.DataTablePropertiesRow item in rows)
                        {
                            if (String.Compare(item.Label, PropName, true) == 0 && String.Compare(item.Value, PropValue, false) == 0)
                                return false;
                        }
                    }
                }
                // A null or empty value is never stored and the call reports false.
                if (!String.IsNullOrEmpty(PropValue))
                {
                    DataSetVi.DataTablePropertiesRow drNew = dataSet.DataTableProperties.NewDataTablePropertiesRow();
                    // The generated ID comes from the current row count; with 3 property rows the
                    // new one gets "Property_4".
                    int cnt = dataSet.DataTableProperties.Count + 1;
                    drNew[0] = "Property_" + cnt.ToString();
                    drNew[1] = ObjectKey;
                    drNew[2] = PropKey;
                    drNew[3] = PropNameBase;
                    drNew[4] = PropName;
                    drNew[5] = PropValue;
                    // Positions 6 and 7 hold the callout flag and the numeric property ID; the
                    // order must follow the table's columns.
                    drNew[6] = ShowInCallout;
                    drNew[7] = propertyID;
                    dataSet.DataTableProperties.Rows.Add(drNew);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        public bool AddPropertyEx(string ObjectKey, int propertyID, string PropKey, string PropNameBase, string PropName, string PropValue, bool ShowInCallout)
        {
            return AddProperty_(ObjectKey, propertyID, PropKey, PropNameBase, PropName, PropValue, ShowInCallout);
        }
        /// <summary>
        /// Overloads without a property ID pass -1 in its place.
        /// </summary>
        public bool AddPropertyEx(string ObjectKey, string PropKey, string PropNameBase, string PropName, string PropValue, bool ShowInCallout)
        {
            return AddProperty_(ObjectKey, -1, PropKey, PropNameBase, PropName, PropValue, ShowInCallout);

        }
        /// <summary>
        /// These overloads leave PropKey and PropNameBase null.
        /// </summary>
        public bool AddProperty(string ObjectKey, int propertyID, string PropName, string PropValue, bool ShowInCallout)
        {
            return AddProperty_(ObjectKey, propertyID, null, null, PropName, PropValue, ShowInCallout);
        }
        public bool AddProperty(string ObjectKey, string PropName, string PropValue, bool ShowInCallout)
        {
            return AddProperty_(ObjectKey, -1,null, null, PropName, PropValue, ShowInCallout);
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted literal of a DataTable.Select
        /// filter expression; O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// A connector counts as a duplicate when parent key, child key and type all match; Purpose
        /// is not part of the check, so the same link with another purpose is rejected.
        /// </summary>
        public bool AddConnectorEx(string ParentKey, string ChildKey, string sType, string Purpose)
        {
            DataSetVi.DataTableConnectorsRow drNew = null;
            string sFilter = "Key='" + EscapeFilterValue(ParentKey) + "' AND ChildKey='" + EscapeFilterValue(ChildKey) + "' AND Type='" + EscapeFilterValue(sType) + "'";
            try
            {
                if (dataSet.DataTableConnectors.Select(sFilter).Length == 0)
                {
                    drNew = dataSet.DataTableConnectors.NewDataTableConnectorsRow();
                    drNew.Key = ParentKey;
                    drNew.ChildKey = ChildKey;
                    drNew.Type = sType;
                    drNew.Purpose = Purpose;
                    dataSet.DataTableConnectors.Rows.Add(drNew);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        public bool AddConnector(string ParentKey, string ChildKey, string sType)
        {
            // Adds the connector with an empty purpose.
            return AddConnectorEx(ParentKey, ChildKey, sType, "");
        }
        /// <summary>
        /// No duplicate check is made; false comes only from an exception thrown while the row is
        /// added.
        /// </summary>
        public bool AddDate(int id, DateTime date)
        {
            try
            {
                DataSetVi.DataTableDatesRow row = dataSet.DataTableDates.NewDataTableDatesRow();
                row.ID = id;
                row.Date = date;
                dataSet.DataTableDates.Rows.Add(row);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the row as given with no duplicate check; any exception is turned into false.
        /// </summary>
        public bool AddObjectHistory(int id, string objectKey, string Type, int creationID, int deletionID, string objectName)
        {
            try
            {
                DataSetVi.DataTableObjectsHistoryRow row = dataSet.DataTableObjectsHistory.NewDataTableObjectsHistoryRow();
                row.ID = id;
                row.ObjectKey = objectKey;
                row.Type = Type;
                row.CreationID = creationID;
                row.DeletionID = deletionID;
                row.Name = objectName;
                dataSet.DataTableObjectsHistory.Rows.Add(row);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        public bool AddPropertyHistory(int id, int objectid, string propKey, int creationID, int modificationID, bool isDeleted, int propertyID, string reportname, string reportname_suff, string value)
        {
            // As with current properties, an empty or null value is rejected before any row is
            // created.
            if (String.IsNullOrEmpty(value))
                return false;
            try
            {
                DataSetVi.DataTablePropertiesHistoryRow row = dataSet.DataTablePropertiesHistory.NewDataTablePropertiesHistoryRow();
                row.ID = id;
                row.ObjectID = objectid;
                row.PropKey = propKey;
                row.CreationID = creationID;
                row.ModificationID = modificationID;
                row.IsDeleted = isDeleted;
                row.PropertyID = propertyID;
                row.ReportName = reportname;
                row.ReportNameSuffix = reportname_suff;
                row.Value = value;
                dataSet.DataTablePropertiesHistory.Rows.Add(row);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the adders above, there is no try/catch, so a failing insert throws to the caller
        /// instead of returning false.
        /// </summary>
        public void AddObjectAudit(string name, string status, bool isEvent, string userBy, DateTime completeTime, int requiredpropertyID, string requiredPropertyValue, string description, int objectID)
        {
            DataSetVi.ObjectAuditRow row = dataSet.ObjectAudit.NewObjectAuditRow();
            row.Name = name;
            row.Status = status;
            row.IsEvent = isEvent;
            row.UserBy = userBy;
            row.CompleteTime = completeTime;
            row.RequiredPropertyID = requiredpropertyID;
            row.RequriedPropertyValue = requiredPropertyValue;
            row.Description = description;
            row.ObjectID = objectID;
            dataSet.ObjectAudit.AddObjectAuditRow(row);
        }

        /// <summary>
        /// Adds the map row with no duplicate check or error handling; exceptions propagate.
        /// </summary>
        public void AddObjectAuditPropertyMap(int id, string objectAuditDescription, int propertyID, int objectTypeID)
        {
            DataSetVi.ObjectAuditPropertyMapRow row = dataSet.ObjectAuditPropertyMap.NewObjectAuditPropertyMapRow();
            row.ID = id;
            row.ObjectAuditDescription = objectAuditDescription;
            row.PropertyID = propertyID;
            row.ObjectTypeID = objectTypeID;
            dataSet.ObjectAuditPropertyMap.Rows.Add(row);
        }

        /// <summary>
        /// Records one parent type to child type pair under the given chain ID; exceptions from the
        /// insert propagate to the caller.
        /// </summary>
        public void AddChainRow(int id, int parentTypeID, int childTypeID)
        {
            DataSetVi.ChainRow  row = dataSet.Chain.NewChainRow();
            row.ChainID = id;
            row.ParentType = parentTypeID;
            row.ChildType = childTypeID;
            dataSet.Chain.Rows.Add(row);
        }
    }
}
