/*
 * Walks two-step relations in a DataSetVi: from an object row through connector rows to the object
 * rows on the far side. GetChildObjects and GetParentObjects use these walks to collect object
 * rows of a given Type. for_each_child and for_each_parent call a callback for each row reached
 * and stop when it returns false.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DataSets
{
    public static class DataSetUtils
    {
        public delegate bool child_func(DataRow row);
        /// <summary>
        /// For each child via relationName1, passes only the first grandchild via relationName2 to
        /// func. Children with no grandchild are skipped, and an exception for one child, including
        /// one thrown by func, is swallowed so the walk goes on.
        /// </summary>
        public static void for_each_child(DataRow row_obj, child_func func, 
            string relationName1, string relationName2)
        {
            DataRow[] childRows = 
                row_obj.GetChildRows(relationName1);
            foreach (DataRow childRow in childRows)
            {
                try
                {
                    DataRow[] granChildRows = 
                        childRow.GetChildRows(relationName2);
                    if (granChildRows.Length > 0)
                    {
                        DataRow granChildRow = granChildRows[0];
                        if (!func(granChildRow))
                            break;
                    }
                }
                catch(Exception)
                {
                }
            }
        }
        public delegate bool parent_func(DataRow row);
        /// <summary>
        /// Mirror of for_each_child with the relations taken in reverse: parents via relationName2
        /// first, then each one's parent via relationName1. Callers therefore pass the names in the
        /// same order to both walks.
        /// </summary>
        public static void for_each_parent(DataRow row_obj, parent_func func, 
            string relationName1, string relationName2)
        {
            DataRow[] parentRows = 
                row_obj.GetParentRows(relationName2);
            foreach (DataRow parentRow in parentRows)
            {
                try
                {
                    DataRow grandParentRow = 
                        parentRow.GetParentRow(relationName1);
                    if (grandParentRow != null)
                    {
                        if (!func(grandParentRow))
                            break;
                    }
                }
                catch(Exception)
                {
                }
            }
        }

        public static List<DataSetVi.DataTableObjectsRow> GetChildObjects(DataRow objRow, string child_type)
        {
            List<DataSetVi.DataTableObjectsRow> res = new List<DataSetVi.DataTableObjectsRow>();
            // The callback always returns true, so every connected object is visited. An object
            // reached through two connectors is added twice, and a row that is not a
            // DataTableObjectsRow throws InvalidCastException, which for_each_child swallows.
            for_each_child(objRow, delegate (DataRow c)
                {
                    DataSetVi.DataTableObjectsRow obj = (DataSetVi.DataTableObjectsRow)c;
                    if (obj.Type == child_type)
                        res.Add(obj);
                    return true;
                }, "DataTableObjects_DataTableConnectors", "DataTableConnectors_DataTableObjects");
            return res;
        }

        public static List<DataSetVi.DataTableObjectsRow> GetParentObjects(DataRow objRow, string parent_type)
        {
            List<DataSetVi.DataTableObjectsRow> res = new List<DataSetVi.DataTableObjectsRow>();
            for_each_parent(objRow, delegate (DataRow p)
                {
                    DataSetVi.DataTableObjectsRow obj = (DataSetVi.DataTableObjectsRow)p;
                    if (obj.Type == parent_type)
                        res.Add(obj);
                    return true;
                }, "DataTableObjects_DataTableConnectors", "DataTableConnectors_DataTableObjects");
            return res;
        }
    }
}
