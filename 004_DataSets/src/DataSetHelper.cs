/*
 * Builds, for one object in a DataSetVi, a slash-separated chain of object keys that leads from
 * one of the dataset's root objects down to that object. Init loads the objects and their parent
 * links from the dataset, turns the links into a per-object list of parent indices, and records
 * the root keys; it must run before GetLocation. GetLocation walks parent links depth-first from
 * the requested object until it reaches a root. SelectOptimalPath chooses among the routes found,
 * and mPaths keeps them until the next Init.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;

namespace DataSets
{
    public class DataSetHelper
    {
        #region Private_Methods
        /// <summary>
        /// One parent relation read from the dataset; it is stored on the child's parent_links
        /// list.
        /// </summary>
        private class dslink
        {
            public DataSetHelper.dsobject parent_object;
            public DataSetHelper.dsobject child_object;

            public dslink(DataSetHelper.dsobject parent_obj, DataSetHelper.dsobject child_obj)
            {
                this.parent_object = parent_obj;
                this.child_object = child_obj;
            }
        }

        /// <summary>
        /// One dataset object; its position in mAllObjects is the index used by the adjacency
        /// matrix and by every path.
        /// </summary>
        private class dsobject
        {
            public List<dslink> parent_links = new List<dslink>();
            public string objkey;
            public string objname;
            public string objtyp;

            public dsobject(string key, string name, string typ)
            {
                this.objkey = key;
                this.objname = name;
                this.objtyp = typ;
            }
        }

        private class adjacent
        {
            /// <summary>
            /// Indices into mAllObjects of this object's parents, in mAllObjects order rather than
            /// link order; a parent linked twice appears twice.
            /// </summary>
            public List<int> indices = new List<int>();
        }

        /// <summary>
        /// Entry i lists the parents of mAllObjects[i]; set by Init and null until then.
        /// </summary>
        private adjacent[] mAdjacencyMatrix;
        /// <summary>
        /// Memo of found routes, keyed by the first index of a selected path; each value is that
        /// path list itself, starting at its key object and ending at a root.
        /// </summary>
        private Dictionary<int, List<int>> mPaths = new Dictionary<int, List<int>>();
        private List<dsobject> mAllObjects = new List<dsobject>();

        /// <summary>
        /// Compares every link of each object with every object in the list, matching parents by
        /// reference, so the work grows with the square of the object count. Always returns true.
        /// </summary>
        private bool GenerateAdjacencyMatrix(List<dsobject> all_objects, out adjacent[] result_adjacency_matrix)
        {
            result_adjacency_matrix = new adjacent[all_objects.Count];
            for (int ii = 0; ii < all_objects.Count; ii++ )
            {
                result_adjacency_matrix[ii] = new adjacent();
                dsobject obj = all_objects[ii];
                for (int idxParents = 0; idxParents < all_objects.Count; idxParents++)
                {
                    dsobject objParent = all_objects[idxParents];
                    for (int idxLink = 0; idxLink < obj.parent_links.Count; idxLink++)
                    {
                        if (obj.parent_links[idxLink].parent_object == objParent)
                            result_adjacency_matrix[ii].indices.Add(idxParents);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps only the shortest candidates and drops those whose name strings repeat. It then
        /// takes the name string that sorts first by length and then by String.Compare. An empty
        /// candidate list leaves optimalPath null. Example: 3-step paths named "DC/Host/VM/" (11
        /// chars) and "DC/Folder/VM/" (13 chars) give the Host one.
        /// </summary>
        private void SelectOptimalPath(List<List<int>> allPaths, out List<int> optimalPath)
        {
            optimalPath = null;
            List<List<int>> minEntries = new List<List<int>>();
            foreach (List<int> path in allPaths)
            {
                // A strictly shorter path restarts the kept set; an equal-length one joins it.
                List<int> minPath = minEntries.Count == 0 ? null : minEntries[0];
                if (minPath == null || path.Count < minPath.Count)
                {
                    minEntries.Clear();
                    minEntries.Add(path);
                }
                else if (path.Count == minPath.Count)
                {
                    minEntries.Add(path);
                }
            }

            Dictionary<string, List<int>> dictPaths = new Dictionary<string, List<int>>();
            List<string> keyPaths = new List<string>();
            foreach (List<int> minPath in minEntries)
            {
                string strKeys = "";
                foreach (int idx in minPath)
                {
                    // Prepending reverses the order, so the string reads from the end of the path
                    // back to its start, each name followed by '/'.
                    strKeys = this.mAllObjects[idx].objname + '/' + strKeys;
                }
                // Paths with identical name sequences collapse to the first one seen, even if they
                // pass through different objects.
                if (!dictPaths.ContainsKey(strKeys))
                {
                    dictPaths.Add(strKeys, minPath);
                    keyPaths.Add(strKeys);
                }
            }

            keyPaths.Sort((string r1, string r2) => { 
                return (r1.Length != r2.Length) ? (r1.Length <= r2.Length ? -1 : +1) : String.Compare(r1, r2);
            });
            if (keyPaths.Count > 0)
                optimalPath = dictPaths[keyPaths[0]];
        }

        /// <summary>
        /// A selected path of this many entries or more is rejected, and that branch reports
        /// failure.
        /// </summary>
        private const Int32 MAX_PATH_SIZE = 1000000;
        /// <summary>
        /// On success passed_objects holds the whole route from the walk's start to a root, and
        /// true is returned; false means there is no route from cur_object. Each branch gets its
        /// own copy of the prefix, so sibling branches do not see each other's steps.
        /// </summary>
        private bool WalkByAdjacencyMatrix(DataSetHelper.adjacent[] adjacency_matrix, List<DataSetHelper.dsobject> all_objects, Int32 cur_object, Int32[] target_object, List<int> passed_objects)
        {
            // Rejects an object already on the current route, which stops recursion on cyclic
            // links.
            if (passed_objects.FindIndex(st => st == cur_object) >= 0)
                return false;

            List<Int32> path = null;
            // A memoized route for this object is appended as a copy and accepted without further
            // search.
            if (this.mPaths.TryGetValue(cur_object, out path))
            {
                passed_objects.AddRange(path.ToArray());
                return true;
            }
            
            // Added before the root test, so a start object that is itself a root yields a
            // one-element route that is not memoized.
            passed_objects.Add(cur_object);

            foreach (Int32 objIdx in target_object)
            {
                if (cur_object == objIdx)
                {
                    return true;
                }
            }

            List<List<int>> newPaths = new List<List<int>>();
            for (int map_idx = 0; map_idx < adjacency_matrix[cur_object].indices.Count; map_idx ++)
            {
                Int32 adjacent_obj = adjacency_matrix[cur_object].indices[map_idx];
                List<Int32> tmpPath = new List<int>();
                // The recursive call extends only this copy of the route so far.
                tmpPath.AddRange(passed_objects.ToArray());
                if (this.WalkByAdjacencyMatrix(adjacency_matrix, all_objects, adjacent_obj, target_object, tmpPath))
                {
                    newPaths.Add(tmpPath);
                }
            }
            List<int> selectedPath = null;
            this.SelectOptimalPath(newPaths, out selectedPath);
            // At a dead end selectedPath is null, passed_objects keeps its contents and false is
            // returned.
            if (selectedPath != null && selectedPath.Count < MAX_PATH_SIZE)
            {
                // Replaces the caller's route with the chosen full route; the caller's list is
                // then stored in mPaths by reference.
                passed_objects.Clear();
                passed_objects.AddRange(selectedPath.ToArray());
                // Remove then Add overwrites any earlier entry. The key is the route's first
                // index, which in a nested call is the walk's start rather than cur_object.
                this.mPaths.Remove(passed_objects[0]);
                this.mPaths.Add(passed_objects[0], passed_objects);
                return true;
            }
            return false;
        }

        private string strRootObjectKeys = "";
        private String[] rootObjectKeys;
        #endregion Private_Methods

        #region Public_Methods

        /// <summary>
        /// Throws ArgumentNullException for a null dataset and InvalidOperationException when no
        /// root key string is returned. The memo, object list and matrix are cleared before
        /// anything is read, so nothing from a previous dataset survives.
        /// </summary>
        public void Init(DataSetVi dsVI)
        {
            if (dsVI == null)
            {
                throw new ArgumentNullException("Failed in analyze dataset consistency because dataset reference is null.");
            }

            this.mPaths.Clear();
            this.mAllObjects.Clear();
            this.mAdjacencyMatrix = null;

            if (DataSetOptions.IsMultipleRootObjectReport(dsVI))
            {
                this.strRootObjectKeys = DataSetOptions.GetMultipleRootObjectKeysFromDatatable(dsVI);
            }
            else
            {
                this.strRootObjectKeys = DataSetOptions.GetRootObjectKeyFromDatatable(dsVI);
            }
            if (String.IsNullOrEmpty(this.strRootObjectKeys))
            {
                throw new InvalidOperationException(String.Format("Failed in getting root object key(s) from dataset."));
            }
            // Several keys are joined by DataSetOptions.separatingString; empty pieces between
            // adjacent separators are dropped.
            this.rootObjectKeys = strRootObjectKeys.Split(new string[] { DataSetOptions.separatingString }, StringSplitOptions.RemoveEmptyEntries);

            // Object indices follow the row order of DataTableObjectsHistory.
            foreach (DataSetVi.DataTableObjectsHistoryRow obj in dsVI.DataTableObjectsHistory)
            {
                dsobject objNew = new dsobject(obj.ObjectKey, obj.Name, obj.Type);
                this.mAllObjects.Add(objNew);
            }
            foreach (DataSetVi.DataTablePropertiesHistoryRow dsConnectorRow in dsVI.DataTablePropertiesHistory)
            {
                // Only property rows whose ReportName contains "_LINK_" describe links. The row's
                // owning object, reached through the relation, is the child, and the row's Value
                // holds the parent's key.
                if (dsConnectorRow.ReportName.Contains("_LINK_"))
                {
                    DataSetVi.DataTableObjectsHistoryRow dsChild = (DataSetVi.DataTableObjectsHistoryRow)(dsConnectorRow.GetParentRow("DataTableObjectsHistory_DataTablePropertiesHistory"));
                    if (dsChild != null)
                    {
                        // Find returns the first object with a matching key, so duplicate keys
                        // link to the earliest row; a link naming an unknown key is skipped.
                        dsobject parent = this.mAllObjects.Find(obj => obj.objkey == dsConnectorRow.Value);
                        dsobject child = this.mAllObjects.Find(obj => obj.objkey == dsChild.ObjectKey);
                        if (parent != null && child != null)
                        {
                            child.parent_links.Add(new dslink(parent, child));
                        }
                    }
                }
            }
            this.GenerateAdjacencyMatrix(this.mAllObjects, out this.mAdjacencyMatrix);
        }

        /// <summary>
        /// Returns the root key first: for a route whose keys are "vm", "host", "dc" in walk order,
        /// the result is "dc/host/vm/", with a trailing slash. Throws InvalidOperationException
        /// when a root key or objKey is not among the loaded objects, or when no route exists.
        /// </summary>
        public String GetLocation(String objKey)
        {
            Int32[] rootObjectsIdx = new int[this.rootObjectKeys.Length];
            for (int rootObjCounter = 0; rootObjCounter < this.rootObjectKeys.Length; rootObjCounter++)
            {
                rootObjectsIdx[rootObjCounter] = this.mAllObjects.FindIndex(obj => obj.objkey == this.rootObjectKeys[rootObjCounter]);
                if (rootObjectsIdx[rootObjCounter] < 0)
                {
                    throw new InvalidOperationException("Failed in find object : '" + this.rootObjectKeys[rootObjCounter] + "'.");
                }
            }

            Int32 currObj = this.mAllObjects.FindIndex(obj => obj.objkey == objKey);
            if (currObj < 0)
            {
                throw new InvalidOperationException("Failed in find object : '" + objKey + "'.");
            }

            List<int> passed_objects = new List<int>();
            if (this.WalkByAdjacencyMatrix(this.mAdjacencyMatrix, this.mAllObjects, currObj, rootObjectsIdx, passed_objects))
            {
                string strPath = "";
                foreach (Int32 objIdx in passed_objects)
                {
                    // Prepending turns the start-first route into a root-first string.
                    strPath = this.mAllObjects[objIdx].objkey + '/' + strPath;
                }
                return strPath;
            }
            else
            {
                throw new InvalidOperationException("Failed in getting path from : '" + objKey + "' to '" + strRootObjectKeys + "'.");
            }

        }
        #endregion Public_Methods

    }
}
