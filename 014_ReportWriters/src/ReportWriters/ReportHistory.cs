using System;
using System.Collections.Generic;
using System.Data;

using DataSets;

using CarlosAg.ExcelXmlWriter;
using System.Globalization;
using Utilities;
using System.Threading;

namespace ReportWriters
{
    internal static class ReportHistory
    {
      // Helper class containg report time range
      internal class Context
      {
         public int minSessionID = 0;
         public int maxSessionID = 0;
         public DateTime startDate = DateTime.Now;
         public DateTime endDate = DateTime.Now;

         public Dictionary<string, CMObjectSummary> m_objTypeCount = new Dictionary<string, CMObjectSummary>();
      }

      internal class CMObjectCounter
      {
         public int objectAdded;
         public int objectDeleted;
         public int objectMoved;
         public int objectModified;
      }

      /// <summary>
      /// Per-root summary. ObjectTypeCountBefore holds the object count per type at the start of
      /// the range. ObjectTypeCountAfter holds the change counters, which AnalyzeObjectByLocation
      /// fills.
      /// </summary>
      internal class CMObjectSummary
      {
         private string objectKey;
         private string objectName;

         // datacenter/cluster counter before changes
         // [VIObjectType objectType, int count of objects]
         private Dictionary<VIObjectType, int> m_objTypeCountBefore;

         // [VIObjectType objectType, counters of changes]
         private Dictionary<VIObjectType, CMObjectCounter> m_objTypeCountAfter;

         public CMObjectSummary()
         {
            m_objTypeCountBefore = new Dictionary<VIObjectType, int>();
            m_objTypeCountAfter = new Dictionary<VIObjectType, CMObjectCounter>();
         }

         public string ObjectKey
         {
            get { return objectKey; }
            set { objectKey = value; }
         }

          public string ObjectName
         {
            get { return objectName; }
            set { objectName = value; }
         }

         public Dictionary<VIObjectType, int> ObjectTypeCountBefore
         {
            get { return m_objTypeCountBefore; }
            set { m_objTypeCountBefore = value; }
         }

         public Dictionary<VIObjectType, CMObjectCounter> ObjectTypeCountAfter
         {
            get { return m_objTypeCountAfter; }
            set { m_objTypeCountAfter = value; }
         }

      }
      // Helper class represent managed object with calculated property details such as after and before modification
      internal class CMObject
      {
         private DataSetVi.DataTableObjectsHistoryRow historyObjectRow;         // historyAPI.m_dsHistoryAPI.DataTableObjectsHistory
         private string rootKey;                                                // Root object ID
         private string rootName;                                               // Root node object name
         private string locationKey;
         private string locationName;
         private string name_;                                                  // historyAPI.m_dsHistoryAPI.DataTableObjectsHistory.ObjectKey
         private string action;                                                 // object action (added, modified , deleted )
         private DateTime modificationDate;                                     // object modification date
         private int modificationsCount;                                        // counter how many times object has been modified between startdate and enddate
         private int lastModificationID;                                        // last modification id, needed to calculate modification date
         private List<PropertyDetail> lsPropertyDetails;
         /// <summary>
         /// Represent property details of one property
         /// </summary>
         public struct PropertyDetail
         {
            private DataSetVi.DataTablePropertiesHistoryRow previousValue;            // property values before change.  N.B: always contains a value
            private DataSetVi.DataTablePropertiesHistoryRow newValue;                 // property values after changeOR property values when action = action.deleted OR null
            public string action;                                                     // value can be of PropertyAction values OR "deleted" OR "modified" OR "added"
            public int propertyIndex;                                                 // original property index, only usefull for debug

            public DataSetVi.DataTablePropertiesHistoryRow PrevValue
            {
               get { return previousValue; }
               set { previousValue = value; }
            }

            public DataSetVi.DataTablePropertiesHistoryRow NewValue
            {
               get { return newValue; }
               set { newValue = value; }
            }
            /// <summary>
            /// NewValue is preferred. PrevValue is used for deletions, where NewValue is null. It
            /// throws only when both are unset.
            /// </summary>
            public DataSetVi.DataTablePropertiesHistoryRow Value
            {
               get
               {
                   DataSetVi.DataTablePropertiesHistoryRow res = (newValue == null) ? previousValue : newValue;
                  if (res == null)
                     throw new InvalidOperationException("Failed in call IsLink() because due to value isn't assigned.");
                  return res;
               }
            }
            /// <summary>
            /// Check whether property is a link
            /// </summary>
            public bool IsLink()
            {
               return ( this.Value.ReportName.Contains("_LINK_") );
            }
            public int ModificationID
            {
               get { return Value.ModificationID; }
            }

            public string Name_
            {
               get
               {
                  DataSetVi.DataTablePropertiesHistoryRow value = Value;
                  return value.ReportName + " " + value.ReportNameSuffix;
               }
            }

            /// <summary>
            /// Example: ReportName "_LINK_Host" with an empty suffix gives Name_ "_LINK_Host ".
            /// That becomes "Reference to Host " and, once trimmed, "Reference to Host".
            /// </summary>
            public string FriendlyName_
            {
               get
               {
                  string res = Name_;
                  res = res.Replace("_LINK_", "Reference to ");
                  res = res.TrimEnd(new char[] { '_', ' ' });
                  return res;
               }
            }
         }
         /// <summary>
         /// Represent COLLECTION of PROPERTIES for object during analyzed session, FOR EACH PROPERTY action could be
         /// (PropertyAction.added,  PropertyAction.modified,  PropertyAction.deleted) only one action is allowed for each unique property
         /// </summary>
         public enum PropertyAction { added, modified, deleted, max }
        
         public CMObject()
         {
            this.lsPropertyDetails = new List<PropertyDetail>();
         }

         public DataSetVi.DataTableObjectsHistoryRow HistoryObjectRow
         {
            get { return historyObjectRow; }
            set { historyObjectRow = value;  }
         }

         public string RootKey
         {
            get { return rootKey; }
            set { rootKey = value; }
         }

         public string RootName
         {
            get { return rootName; }
            set { rootName = value; }
         }

         public string LocationKey
         {
            get { return locationKey; }
            set { locationKey = value; }
         }

         public string LocationName
         {
            get { return locationName; }
            set { locationName = value; }
         }

         public string Name_
         {
            get { return name_; }
            set { name_ = value; }
         }
         public DateTime ModificationDate
         {
            get { return modificationDate; }
            set { modificationDate = value; }
         }
         public int ModificationsCount
         {
            get { return modificationsCount; }
            set { modificationsCount = value; }
         }
         public int LastModificationID
         {
            get { return lastModificationID; }
            set { lastModificationID = value; }
         }
         public string Action
         {
            get { return action; }
            set { action = value; }
         }

         public List<PropertyDetail> PropertyDetails
         {
            get { return lsPropertyDetails; }
            set { lsPropertyDetails = value; }
         }

      }  // CMObject
      /// <summary>
      /// Replace object keys referenced by link properties with the names of the referenced objects
      /// </summary>
      internal static void CorrectDataSet(DataSetVi dsVI, Context theContext, List<CMObject> lsCMObjects)
      {
         foreach (CMObject cmObject in lsCMObjects)
         {
            foreach (CMObject.PropertyDetail propDetail in cmObject.PropertyDetails)
            {
               if (propDetail.IsLink())
               {
                  CMObject.PropertyDetail link = propDetail;

                  string filter = null;
                  DataSetVi.DataTableObjectsHistoryRow[] rows;

                  if (link.PrevValue != null)
                  {
                     // Single quotes are doubled because DataTable.Select filter strings delimit
                     // literals with quotes.
                     filter = string.Format("ObjectKey='{0}'", link.PrevValue.Value.Replace("'", "''"));
                     rows = dsVI.DataTableObjectsHistory.Select(filter) as DataSetVi.DataTableObjectsHistoryRow[];
                     if (rows != null && rows.Length > 0)
                        link.PrevValue.Value = rows[0].Name;
                  }

                  if (link.NewValue != null)
                  {
                     filter = string.Format("ObjectKey='{0}'", link.NewValue.Value.Replace("'", "''"));
                     rows = dsVI.DataTableObjectsHistory.Select(filter) as DataSetVi.DataTableObjectsHistoryRow[];
                     if (rows != null && rows.Length > 0)
                        link.NewValue.Value = rows[0].Name;
                  }
               }
            }
         }  
      }
      /// <summary>
      /// Clamps the requested range to the recorded sessions and picks the session IDs that bracket
      /// it. Row 0 is treated as the earliest session and the last row as the latest. If
      /// DataTableDates is null or empty, the Context keeps its defaults.
      /// </summary>
      private static void AnalyzeDates(DataSetVi dsVI, Context theContext)
      {
         if (dsVI.DataTableDates != null && dsVI.DataTableDates.Rows.Count > 0)
         {
            // datatable datetime (south) north start/end date
            theContext.startDate = DataSetOptions.GetHistoryStartDateFromDatatable(dsVI);
            theContext.endDate = DataSetOptions.GetHistoryEndDateFromDatatable(dsVI);
            // min(startDate) max(endDate)

            if (theContext.startDate < dsVI.DataTableDates[0].Date)
               theContext.startDate = dsVI.DataTableDates[0].Date;

            if (theContext.endDate > dsVI.DataTableDates[dsVI.DataTableDates.Rows.Count - 1].Date)
               theContext.endDate = dsVI.DataTableDates[dsVI.DataTableDates.Rows.Count - 1].Date;

            theContext.minSessionID = (int)dsVI.DataTableDates.Rows[0]["ID"];
            theContext.maxSessionID = theContext.minSessionID;

            // Example: sessions with IDs 1, 2, 3 dated day 1, day 5, day 9, and a range from day 6
            // to day 7. minSessionID becomes 2, the latest session on or before the start.
            // maxSessionID becomes 3, the earliest session on or after the end. With a single row,
            // both stay at that row's ID.
            if (dsVI.DataTableDates.Rows.Count > 1)
            {
               TimeSpan diff = TimeSpan.MaxValue;
               int i = 0;
               for (; i < dsVI.DataTableDates.Rows.Count; ++i)
               {
                  int tab_id = (int)dsVI.DataTableDates.Rows[i]["ID"];
                  DateTime tmpDate = dsVI.DataTableDates.FindByID(tab_id).Date;

                  if (tmpDate <= theContext.startDate)
                  {
                     TimeSpan tmpDiff = theContext.startDate - tmpDate;
                     // The comparison is "<=", so when two sessions are equally close the one met
                     // later in row order wins.
                     if (tmpDiff <= diff)
                     {
                        diff = tmpDiff;
                        theContext.minSessionID = tab_id;
                     }
                  }
               }

               // maxSessionID is the closest session to the end date
               diff = TimeSpan.MaxValue;
               i = 0;
               for (; i < dsVI.DataTableDates.Rows.Count; ++i)
               {
                  int tab_id = (int)dsVI.DataTableDates.Rows[i]["ID"];
                  DateTime tmpDate = dsVI.DataTableDates.FindByID(tab_id).Date;

                  if (tmpDate >= theContext.endDate)
                  {
                     TimeSpan tmpDiff = tmpDate - theContext.endDate;
                     // The comparison is "<=", so a tie goes to the later row, as in the
                     // start-date loop.
                     if (tmpDiff <= diff)
                     {
                        diff = tmpDiff;
                        theContext.maxSessionID = tab_id;
                     }
                  }
               }
            }
         }
      }
      /// <summary>
      /// Iterate all objects and properties preperaing CMObjects collection and calculation of deleted and added  objects, also
      /// provide values for modified properties
      /// </summary>
      internal static void AnalyzeDataSet(DataSetVi dsVI, Context theContext, List<CMObject> lsCMObjects, bool history)
      {
         AnalyzeDates(dsVI, theContext); //sets the right startDate and endDate

         DataSetHelper helper = new DataSetHelper();
         helper.Init(dsVI);

         List<string> lsRoots = GetRoots( dsVI );

         for (int i = 0; i < dsVI.DataTableObjectsHistory.Count; ++i)
         {
            DataSetVi.DataTableObjectsHistoryRow historyObjRow = dsVI.DataTableObjectsHistory[i];
            string location = "";
            try
            {
               location = helper.GetLocation(historyObjRow.ObjectKey);
            }
            catch( Exception e )
            {
               Logger.LogException(e);
               // Nothing to do, location will be empty
            }
            
            AnalyzeObject(historyObjRow, location, dsVI, theContext, lsCMObjects, lsRoots, history);
         }
      } // AnalyzeDataSet
      /// <summary>
      /// Returns collection of root node object IDs, if there is no root nodes returns null.
      /// </summary>
      /// <param name="dsVI"></param>
      /// <returns></returns>
      private static List<string> GetRoots(DataSetVi dsVI)
      {
         List<string> lsRoots = null;
         
         if (dsVI.DataTableObjectTypeSummary != null && dsVI.DataTableObjectTypeSummary.Rows != null)
         {
            lsRoots = new List<string>();
            foreach (DataSetVi.DataTableObjectTypeSummaryRow oTSRow in dsVI.DataTableObjectTypeSummary.Rows)
               if (!lsRoots.Contains(oTSRow.RootKey))
                  lsRoots.Add(oTSRow.RootKey);
         }

         return lsRoots;
      }
      /// <summary>
      /// Assigns given analyzing object root node ID and location name fromated Root1->Root2->...->Root.
      /// </summary>
      /// <param name="dsVI"></param>
      /// <param name="lsRoots"></param>
      /// <param name="cmObject"></param>
      /// <param name="location"></param>
      internal static void AssignRootAndLocation(DataSetVi dsVI, List<string> lsRoots, CMObject cmObject, string location)
      {
         if ( cmObject == null )
            throw new InvalidOperationException("Failed in assign root and location due to given cmObject reference is null.");
         
         // default assignment
         string[] roots = new string[0];
         if (!string.IsNullOrEmpty(location))
            roots = location.Split('/');

         if (roots != null)
         {
            // This string goes from the left to the right, 
            // Roots are appended as they come
            for (int i = 0; i < roots.Length - 2; i++)
            {
               DataSetVi.DataTableObjectsHistoryRow[] rows =
                  dsVI.DataTableObjectsHistory.Select("ObjectKey='" + roots[i].Replace("'", "''") + '\'') as DataSetVi.DataTableObjectsHistoryRow[];

               if (rows != null && rows.Length > 0)
               {
                  // Only the first matching root is kept, because RootKey is tested for empty.
                  // AnalyzeObject sets it to "" beforehand so the test holds.
                  if ( lsRoots != null && lsRoots.Contains(roots[i]) && string.IsNullOrEmpty(cmObject.RootKey) )
                  {
                     cmObject.RootKey = roots[i];
                     cmObject.RootName = rows[0].Name;
                  }

                  cmObject.LocationName += "->" + rows[0].Name;
               }
            }
         }
         
         // Root datacenter's VIM object is the VIM root object, 
         // which has a parent = its ID, so in order to show it in a location name
         // the last root entry is appended outside the roots loop
         if (string.IsNullOrEmpty(cmObject.RootKey) && roots != null && roots.Length > 0)
         {
            cmObject.RootKey = roots[0];
            DataSetVi.DataTableObjectsHistoryRow[] rows =
                  dsVI.DataTableObjectsHistory.Select("ObjectKey='" + roots[0].Replace("'", "''") + '\'') as DataSetVi.DataTableObjectsHistoryRow[];
            if (rows != null && rows.Length > 0)
               cmObject.RootName = rows[0].Name;
         }

        // Final assignments
        cmObject.LocationKey = location;
      }

      /// <summary>
      /// Initializes object name from ObjectHistoryRow
      /// </summary>
      internal static void AssignName(CMObject cmObject)
      {
         if (cmObject == null)
            throw new InvalidOperationException("Failed in assign name due to given cmObject reference is null.");

         // Find the latest name (modified or set on creation)
         DataSetVi.DataTablePropertiesHistoryRow[] objProps = cmObject.HistoryObjectRow.GetChildRows
                        ("DataTableObjectsHistory_DataTablePropertiesHistory")
                        as DataSetVi.DataTablePropertiesHistoryRow[];

         string name = null;
         int nameModificationId = int.MinValue;

         foreach (DataSetVi.DataTablePropertiesHistoryRow prop in objProps)
            if (String.Compare(prop.ReportName, "name", true) == 0)
               if (nameModificationId < prop.ModificationID)
               {
                  // According to Datasetvi2.xsd modificationID always not null
                  nameModificationId = prop.ModificationID;
                  name = prop.Value;
               }

         // Initialize CMObject name
         // If Name was not found, assign its ObjectKey
         cmObject.Name_ = ( name != null ) ? name : cmObject.HistoryObjectRow.ObjectKey;
      }
      /// <summary>
      /// Analyzes given objectsHistoryRow, according to it, to properties and results of that analysing provides actions for every property and for object too
      /// </summary>
      internal static void AnalyzeObject(DataSetVi.DataTableObjectsHistoryRow historyObjRow, string location, DataSetVi dsVI, 
                    Context theContext, List<CMObject> lsCMObjects, List<string> lsRoots, bool history)
      {
         //create new managed object by collecting all information for one ObjectHistoryRow object
         CMObject objectToAnalyze = new CMObject();
         objectToAnalyze.HistoryObjectRow = historyObjRow;

         // The object's own creation session is the starting point for LastModificationID.
         // Property changes can only raise it.
         if (objectToAnalyze.HistoryObjectRow != null)
            objectToAnalyze.LastModificationID = objectToAnalyze.HistoryObjectRow.CreationID; //initialized lastModificationID with object created moment

         objectToAnalyze.RootKey = ""; // Default root key uses when we have a root node object, see AssignRootAndLocation.

         AssignRootAndLocation(dsVI, lsRoots, objectToAnalyze, location);
         AssignName(objectToAnalyze);
        
         // !!! all object properties values are analyzed here !!!
         AnalyzeObjectProperties_(dsVI, theContext.minSessionID, theContext.maxSessionID, objectToAnalyze, history);
         // SessionID scope, managed object about its changes
         AnalyzeObjectAction(theContext.minSessionID, theContext.maxSessionID, dsVI.DataTableDates, objectToAnalyze, history);

         lsCMObjects.Add(objectToAnalyze);
      }//End of Analyze Object

      /// <summary>
      /// Analyzing all properties (actions and values) which attached to CMObject cmObject and set action for it
      /// </summary>
      internal static void AnalyzeObjectAction(int startSessionID, int endSessionID, DataSetVi.DataTableDatesDataTable dates, CMObject cmObj, bool history)
      { 
         // A non-history run has no window, so every object is reported as added and gets no
         // modification date.
         if (!history)
         {
            cmObj.Action = CMObject.PropertyAction.added.ToString();
            return;
         }

         DataSetVi.DataTableDatesRow searchDateRow = null;
         //***** first check for deleted objects
         if (cmObj.HistoryObjectRow.DeletionID > startSessionID && cmObj.HistoryObjectRow.DeletionID <= endSessionID)
         {
            cmObj.Action = "deleted";
            
            searchDateRow = dates.FindByID(cmObj.HistoryObjectRow.DeletionID);
            if (searchDateRow != null)
               cmObj.ModificationDate = searchDateRow.Date;
            return;
         }
         
         //Object was created?(between start and end sessionID) assign date from history
         searchDateRow = dates.FindByID(cmObj.HistoryObjectRow.CreationID);
         if (searchDateRow != null)
            cmObj.ModificationDate = searchDateRow.Date;

         //***** Check for added objects
         if (cmObj.HistoryObjectRow.CreationID > startSessionID && cmObj.HistoryObjectRow.CreationID <= endSessionID)
         {
            //finally created object provided by ManagedObjectReference, that object could be moved or just added in modified scope
            cmObj.Action = "added";
            return;
         }
         
         //Accumulate information for all properties which have been modified for end and start sessions
         Dictionary<string, bool> linkPropList = new Dictionary<string, bool>(); // first we have to check if the object has been moved

         //***** Check for moved objects
         for (int i = 0; i < cmObj.PropertyDetails.Count; ++i)
         {
            // Check if we should skip the property
            if (IsPropertyNeedSkip(cmObj, cmObj.PropertyDetails[i]))
               continue;
            
            if (cmObj.PropertyDetails[i].ModificationID > startSessionID &&
                    cmObj.PropertyDetails[i].ModificationID <= endSessionID)
            {
               //number of involved properties greater than 0, so this object modified at least one property from session,
               //check for property's action
               if (string.Compare(cmObj.PropertyDetails[i].action, "deleted", true) == 0 || 
                   string.Compare(cmObj.PropertyDetails[i].action, "modified", true) == 0 || 
                   string.Compare(cmObj.PropertyDetails[i].action, "added", true) == 0)
               {
                  cmObj.Action = "modified";
                  //if object has been modified then 1) increase count of involved properties 2) last session ID
                  cmObj.ModificationsCount = cmObj.ModificationsCount + 1;
                  cmObj.LastModificationID = Math.Max(cmObj.PropertyDetails[i].ModificationID, cmObj.LastModificationID);

                  // If property is a link, detect object 'Moved' state
                  if (cmObj.PropertyDetails[i].IsLink() && (string.Compare(cmObj.PropertyDetails[i].action, "deleted", true) == 0 || string.Compare(cmObj.PropertyDetails[i].action, "added", true) == 0))
                  {
                     // A link removed and re-added under the same name means the reference now
                     // points elsewhere. The move overrides "modified": the count is reset to 1
                     // and the scan stops at that property.
                     if (linkPropList.ContainsKey(cmObj.PropertyDetails[i].Name_))
                     {
                        cmObj.Action = "moved";
                        cmObj.ModificationsCount = 1;
                        cmObj.LastModificationID = cmObj.PropertyDetails[i].ModificationID;
                        break;
                     }
                     else
                        linkPropList.Add(cmObj.PropertyDetails[i].Name_, true);
                  } 
               }
            }
         }
      
         // Only objects with at least one in-window property change get their date moved to the
         // latest change.
         if (cmObj.ModificationsCount > 0)
         {
            searchDateRow = dates.FindByID(cmObj.LastModificationID);
            if (searchDateRow != null)
               cmObj.ModificationDate = searchDateRow.Date;
         }
      } // AnalyzeObjectAction

      /// <summary>
      /// Gives motivated answer to question if the given property should be skipped 
      /// </summary>
      /// <param name="cmObject">Current object, should not be null</param>
      /// <param name="propertyDetail">property to check</param>
      /// <returns></returns>
      private static bool IsPropertyNeedSkip(CMObject cmObject, CMObject.PropertyDetail propertyDetail)
      {
         bool skip = false;
         if (cmObject != null && propertyDetail.Value != null)
         {
            // The Free Space inside a Partition of a VM can be ignored since the same is inside
            // the Datastore the partition lives on

            if ((propertyDetail.Value.ReportNameSuffix.Contains("Free Space (GB)") ||
                 propertyDetail.Value.ReportNameSuffix.Contains("Free Space numeric (GB)")) &&
                 propertyDetail.Name_.Contains("Partition") &&
                 (string.Compare(cmObject.HistoryObjectRow.Type, "virtualmachine", true) == 0))
            {
               skip = true;
            }
         }

         return skip;
      }
      /// <summary>
      /// Groups given properties according PropKey field
      /// </summary>
      private static void GroupPropertiesByKey_(List<DataSetVi.DataTablePropertiesHistoryRow> historyPropsList, out Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>> historyPropsByKey)
      {
         if (historyPropsList == null)
            throw new ArgumentNullException("Failed in group properties by key because properties list reference is null.");
         
         historyPropsByKey = new Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>>();
         foreach (DataSetVi.DataTablePropertiesHistoryRow historyProp in historyPropsList)
         {
            string key = (historyProp.IsPropKeyNull()) ? "" : historyProp.PropKey;
            if (!historyPropsByKey.ContainsKey(key))
               historyPropsByKey.Add(key, new List<DataSetVi.DataTablePropertiesHistoryRow>());
            historyPropsByKey[key].Add(historyProp);
         }
      } // GroupPropertiesByKey_
      /// <summary>
      /// Groups given properties according report name
      /// </summary>
      private static void GroupPropertiesByName_(DataSetVi.DataTablePropertiesHistoryRow[] objHistoryProps, out Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>> historyPropsByName)
      {
         if ( objHistoryProps == null )
            throw new ArgumentNullException("Failed in group properties by name because properties array reference is null.");
         
         historyPropsByName = new Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>>();
         foreach (DataSetVi.DataTablePropertiesHistoryRow historyProp in objHistoryProps)
         {
            if (!historyPropsByName.ContainsKey(historyProp.ReportName))
               historyPropsByName.Add(historyProp.ReportName, new List<DataSetVi.DataTablePropertiesHistoryRow>());
            historyPropsByName[historyProp.ReportName].Add(historyProp);
         }
      } // GroupPropertiesByName_
      /// <summary>
      /// Groups given properties according report name suffix
      /// </summary>
      private static void GroupPropertiesByPropId_(List<DataSetVi.DataTablePropertiesHistoryRow> historyPropsList, out Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>> historyPropsByPropId)
      {
         if ( historyPropsList == null )
            throw new ArgumentNullException("Failed in group properties by key because properties list reference is null.");

         historyPropsByPropId = new Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>>();
         foreach (DataSetVi.DataTablePropertiesHistoryRow historyProp in historyPropsList)
         {
            string key = historyProp.ReportNameSuffix;
            if (!historyPropsByPropId.ContainsKey(key))
               historyPropsByPropId.Add(key, new List<DataSetVi.DataTablePropertiesHistoryRow>());
            historyPropsByPropId[key].Add(historyProp);
         }
      }
      /// <summary>
      /// Combine property details from property history and accumulate them in lsPropertyDetails collection
      /// </summary>
      private static void AnalyzeObjectProperties_(DataSetVi dsVI, int startSessionID, int endSessionID, CMObject cmObject, bool history)
      {
         DataSetVi.DataTablePropertiesHistoryRow[] objectHistoryProperties = cmObject.HistoryObjectRow.GetChildRows
            ("DataTableObjectsHistory_DataTablePropertiesHistory") as DataSetVi.DataTablePropertiesHistoryRow[];
      
         //***** building up collection of PropertyDetail analyzing multi-index history
         Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>> historyPropsByName = null;
         GroupPropertiesByName_(objectHistoryProperties, out historyPropsByName);
          
         foreach (KeyValuePair<string, List<DataSetVi.DataTablePropertiesHistoryRow>> kvpPropsByName in historyPropsByName)
         {  // iterating through properties by name 
             int historyRecordIndex = 0;
             Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>> historyPropsByKey = null;
             GroupPropertiesByKey_(kvpPropsByName.Value, out historyPropsByKey);
      
             foreach (KeyValuePair<string, List<DataSetVi.DataTablePropertiesHistoryRow>> kvpPropsByKey in historyPropsByKey)
             { // iterating through properties by key
                 // When a name has several keys, each key group gets a 1-based position. For
                 // example, keys "" and "a" get 1 and 2. A name with a single key uses -1.
                 int parentRecordIndex = (historyPropsByKey.Keys.Count > 1) ? ++historyRecordIndex : -1;

                 Dictionary<string, List<DataSetVi.DataTablePropertiesHistoryRow>> historyPropsByPropId = null;
                 GroupPropertiesByPropId_(kvpPropsByKey.Value, out historyPropsByPropId);

                 foreach (KeyValuePair<string, List<DataSetVi.DataTablePropertiesHistoryRow>> kvpPropsById in historyPropsByPropId)
                 {
                    DataSetVi.DataTablePropertiesHistoryRow[] historyProperties 
                        = kvpPropsById.Value.ToArray(); 

                    AnalyzePropertyAction_(startSessionID, endSessionID, cmObject, historyProperties, parentRecordIndex, history);
                 } //iterating through properties
             } // iterating through properties by key
         }// iterating through properties by name
      } //End  AnalyzeObjectProperties_
      /// <summary>
      /// Return PropertyAction for given enumerator(index) based on comparing with next property element
      /// </summary>
      private static CMObject.PropertyAction AnalyzeValuePairs_(int startSessionID, int endSessionID, DataSetVi.DataTablePropertiesHistoryRow[] historyProperties, 
                                    int index, out DataSetVi.DataTablePropertiesHistoryRow prevValue, out DataSetVi.DataTablePropertiesHistoryRow newValue)
      {
         if (index <= 0 || index >= historyProperties.Length)
            throw new ArgumentException(string.Format("Failed in analyze value pairs because given index '{0}' is out of bound  historyProperties array.", index));

         prevValue = null;
         newValue = null;

         DataSetVi.DataTablePropertiesHistoryRow crntProp = historyProperties[index];
         // ModificationID equal to CreationID marks the row that first created the property. A
         // created row flagged as deleted is treated as inconsistent data and throws.
         if (crntProp.ModificationID == crntProp.CreationID)
         { // first time was created
            if (crntProp.CreationID > startSessionID && crntProp.CreationID <= endSessionID)
            {
                if (crntProp.IsDeleted) //object  should be added
                   throw new InvalidOperationException(string.Format("Failed in analyze value pairs because " +
                      "property with id '{0}', object id {1} is corrupt.", crntProp.ID, crntProp.ObjectID));
                prevValue = null;
                newValue = crntProp;
                return CMObject.PropertyAction.added;
            }
            else
               return CMObject.PropertyAction.max; 
         }  // prop.IsCreated 
         else if (crntProp.IsDeleted)
         {
            // For a deletion, only the deleted row is kept, as PrevValue. NewValue stays null, so
            // PropertyDetail.Value falls back to the deleted row.
            if (crntProp.ModificationID > startSessionID && crntProp.ModificationID <= endSessionID)
            {
                if (crntProp.ModificationID == crntProp.CreationID) // object should be added!!! but IsDeleted value is corrupt
                {
                    throw new InvalidOperationException(string.Format("Failed in analyze value pairs because " +
                       "property with id '{0}', object id {1} is corrupt.", crntProp.ID, crntProp.ObjectID));
                }
                else
                {
                    prevValue = crntProp;
                    newValue = null;  //If deleted all others are ignored
                    return CMObject.PropertyAction.deleted;
                }
            }
            else
               return CMObject.PropertyAction.max;
         } //end else if (crntProp.IsDeleted) 
         else //object has been modified only
         {
            if (crntProp.ModificationID > startSessionID && crntProp.ModificationID <= endSessionID)
            {
                // A plain modification pairs this row with the preceding row of the sorted array
                // as the old value.
                prevValue = historyProperties[index - 1];
                newValue = crntProp;
                return CMObject.PropertyAction.modified;
            }
            else
               return CMObject.PropertyAction.max;
         }
      }// End AnalyzeValuePairs_
      /// <summary>
      /// Stamp each propery with appropriate action
      /// </summary>
      private static void AnalyzePropertyAction_(int startSessionID, int endSessionID, CMObject cmObject, 
                                DataSetVi.DataTablePropertiesHistoryRow[] historyProperties, int propIndex, bool history)
      {
         if ( cmObject == null )
            throw new ArgumentNullException("Failed in analyze property action due to object reference is null.");
         if (historyProperties == null)
            throw new ArgumentNullException("Failed in analyze property action due to history properties array reference is null.");
         
         CMObject.PropertyDetail propDetail;

         // Without history, every property is reported once as added. PrevValue and NewValue refer
         // to the same first row, so Value and IsLink still work.
         if (!history) //not consolidated
         {
             if (historyProperties.Length < 1)
                return;
             propDetail = new CMObject.PropertyDetail();
             propDetail.PrevValue = historyProperties[0];
             propDetail.NewValue = historyProperties[0];
             propDetail.propertyIndex = propIndex;
             propDetail.action = CMObject.PropertyAction.added.ToString();
             cmObject.PropertyDetails.Add(propDetail);
             return;
         }

         // A single record has no predecessor to compare with, so it can only be an addition. It
         // counts when created after the start session and no later than the end session.
         if (historyProperties.Length < 2)
         {
             if (historyProperties[0].CreationID > startSessionID && historyProperties[0].CreationID <= endSessionID)
             { // new item has been added - add new element
                 propDetail = new CMObject.PropertyDetail();
                 propDetail.PrevValue = null;
                 propDetail.NewValue = historyProperties[0];
                 propDetail.propertyIndex = propIndex;
                 propDetail.action = CMObject.PropertyAction.added.ToString();
                 cmObject.PropertyDetails.Add(propDetail);
             }
             return;
         }

         DataSetVi.DataTablePropertiesHistoryRow prevValue = null;
         DataSetVi.DataTablePropertiesHistoryRow newValue = null;

         // The sort must happen before pairing, because AnalyzeValuePairs_ takes index - 1 as the
         // previous value. Rows with equal ModificationID keep no guaranteed order.
         Array.Sort(historyProperties, delegate(DataSetVi.DataTablePropertiesHistoryRow r1, DataSetVi.DataTablePropertiesHistoryRow r2)
         {
             if (r1.ModificationID > r2.ModificationID)
                 return 1;
             if (r1.ModificationID < r2.ModificationID)
                 return -1;
             return 0;
         }
         );

         //second index location provided by  SessionId!!! 
         for (int i = 1; i < historyProperties.Length; ++i)
         {
            prevValue = null;
            newValue = null;

            CMObject.PropertyAction action = AnalyzeValuePairs_(startSessionID, endSessionID, historyProperties, i, out prevValue, out newValue);

            if (action != CMObject.PropertyAction.max)
            {
               propDetail = new CMObject.PropertyDetail();
               propDetail.PrevValue = prevValue;
               propDetail.NewValue = newValue;
               propDetail.propertyIndex = propIndex;
               propDetail.action = action.ToString();

               cmObject.PropertyDetails.Add(propDetail);
            }
         }
      } //End of AnalyzePropertyAction_
     /// <summary>
      /// Calculate counter values either before object changes or after for objects being analyzed
      /// </summary>
      internal static void AnalyzeObjectByLocation(List<CMObject> lsCMObjects, Context theContext)
      {
         VIObjectType objType = VIObjectType.unresolved;
         if (lsCMObjects == null || lsCMObjects.Count == 0)
            return;

          //collect count of objects added or deleted per dc(cluster)

         foreach (CMObject obj in lsCMObjects)
         {
            try
            {
               // The type name is parsed without regard to case, so "VirtualMachine" and
               // "virtualmachine" both map to the same enum value.
               objType = (VIObjectType)Enum.Parse(typeof(VIObjectType), obj.HistoryObjectRow.Type, true);
               if (theContext.m_objTypeCount.ContainsKey(obj.RootKey) && theContext.m_objTypeCount[obj.RootKey].ObjectTypeCountAfter.ContainsKey(objType))
               {
                  if (string.Compare(obj.Action, "added", true) == 0)
                     theContext.m_objTypeCount[obj.RootKey].ObjectTypeCountAfter[objType].objectAdded++;
                  else if (string.Compare(obj.Action, "deleted", true) == 0)
                     theContext.m_objTypeCount[obj.RootKey].ObjectTypeCountAfter[objType].objectDeleted++;
                  else if (string.Compare(obj.Action, "modified", true) == 0)
                     theContext.m_objTypeCount[obj.RootKey].ObjectTypeCountAfter[objType].objectModified++;
                  else if (string.Compare(obj.Action, "moved", true) == 0)
                     theContext.m_objTypeCount[obj.RootKey].ObjectTypeCountAfter[objType].objectMoved++;
               }
            }
            catch (ArgumentException)
            {
            }
         }
      }

      /// <summary>
      /// DateTime values get the date style. Every other type uses the default style.
      /// </summary>
      internal static void GetXmlCellStyle(DataType newValueTyp, out String cellStyle)
      {
          cellStyle = CellStylesLibChangeManagement.Default;
                       
          if (newValueTyp == DataType.DateTime)
              cellStyle = CellStylesLibChangeManagement.dateTime;
      } // GetXmlCellStyle

      /// <summary>
      ///  Excel requires us to convert number and date values(xsi attribut = number or time) to culture neuttral string formats
      ///  do not change given value in case its string (strValue xsi:type="xsd:string" )
      /// </summary>
      internal static void ConvertXmlValue(string srcValue, out String newValue, out DataType newValueType)
      {
          newValue = srcValue;
          newValueType = DataType.String;

          System.Globalization.CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture; // save original culture

          try
          {
              Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");   // number should be parsed in en-US culture
              double numValue;

              if (double.TryParse(srcValue, out numValue))
              {
                  newValue = numValue.ToString();   // List, TextReports: RAM 4294836224, double.MaxValue
                                                      // double.Parse( "123.456" ) = 123.456
                                                      // double.Parse( "123" ) = 123.00
                  newValueType = DataType.Number;
              }
              else
              {
                  DateTime dateTime;

                  if (DateTime.TryParse(srcValue, out dateTime))
                  {
                      // insert no milliseconds
                      newValue = dateTime.ToString("s"); // %m/%d/%Y %T "1/11/2007 12:34:52 PM"
                      newValueType = DataType.DateTime; ;
                  }
              }
          }
          catch (Exception e)
          {
              throw e;
          }
          finally
          {
              Thread.CurrentThread.CurrentCulture = cultureInfo; // back to original culture
          }

      } //End of ConvertXmlValue

      /// <summary>
      /// Writes the title merged across 11 cells, then a Scope row, then either the date range or
      /// only the end date. A blank row follows as a spacer before the next table.
      /// </summary>
      internal static void AddWorksheetTitle(Worksheet worksheet, Context theContext,string title, string root, bool useDateRange)
      {
         // Report title row 
         WorksheetRow row = worksheet.Table.Rows.Add();
         WorksheetCell cell = null;

         cell = row.Cells.Add();
         cell.StyleID = CellStylesLibChangeManagement.WorksheetTitle;
         cell.Data.Type = DataType.String;
         cell.Data.Text = title;
         cell.MergeAcross = 10;

         row = worksheet.Table.Rows.Add();
         cell = row.Cells.Add();
         cell.StyleID = CellStylesLibChangeManagement.BoldCalibri;
         cell.Data.Type = DataType.String;
         cell.Data.Text = "Scope";

         cell = row.Cells.Add();
         cell.StyleID = CellStylesLibChangeManagement.Default;
         cell.Data.Type = DataType.String;
         cell.Data.Text = root;

         if (useDateRange)
         {
            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add();
            cell.StyleID = CellStylesLibChangeManagement.BoldCalibri;
            cell.Data.Type = DataType.String;
            cell.Data.Text = "Date range";

            cell = row.Cells.Add();
            cell.StyleID = CellStylesLibChangeManagement.dateTime; // date time cell style
            cell.Data.Type = DataType.DateTime; // date
            // DateTime cells take the sortable "s" text, so the value does not depend on the
            // current culture.
            cell.Data.Text = theContext.startDate.ToString("s");

            cell = row.Cells.Add();
            cell.StyleID = CellStylesLibChangeManagement.dateTime; // date time cell style
            cell.Data.Type = DataType.DateTime; // date
            cell.Data.Text = theContext.endDate.ToString("s");
         }
         else
         {
            row = worksheet.Table.Rows.Add();
            cell = row.Cells.Add();
            cell.StyleID = CellStylesLibChangeManagement.BoldCalibri;
            cell.Data.Type = DataType.String;
            cell.Data.Text = "Date";

            cell = row.Cells.Add();
            cell.StyleID = CellStylesLibChangeManagement.dateTime; // date time cell style
            cell.Data.Type = DataType.DateTime; // date
            cell.Data.Text = theContext.endDate.ToString("s");
         }
         row = worksheet.Table.Rows.Add();
      } // AddWorksheetTitle

       
      /// <summary>
      /// Only objTypes[0] is set here, as datastore.
      /// </summary>
      internal static void WriteStorageSummaryTable(List<CMObject> lsCMObjects, Worksheet worksheet, Context theContext)
      {
         string tableCaption = "Storages";
         VIObjectType[] objTypes = new VIObjectType[2];
         objTypes[0] = VIObjectType.datastore;
         
         WriteObjectSummaryTable(tableCaption, objTypes, lsCMObjects, worksheet, theContext, false);
      }

      internal static void WriteVirtualMachineSummaryTable(List<CMObject> lsCMObjects, Worksheet worksheet, Context theContext)
      {
         WriteObjectSummaryTable("Virtual Machines",
                                       new VIObjectType[] { VIObjectType.virtualmachine },
                                       lsCMObjects,
                                       worksheet,
                                       theContext, true);
      }

      internal static void WriteObjectSummaryTable(string tableCaption, VIObjectType[] objTypes, List<CMObject> lsCMObjects,
                                                                Worksheet worksheet, Context theContext, bool showMoved)
      {
          //counter changes for all storages
          int storageCountBefore = 0;
          int storageCountAfter = 0;
          int storageCountModified = 0;
          int storageCountMoved = 0;
          int storageCountAdded = 0;
          int storageCountDeleted = 0;
          int tmpStorageModified = 0;
          int tmpStorageMoved = 0;

          int tmpCountBefore = 0;
          int tmpCountAfter = 0;
          int tmpStorageAdded = 0;
          int tmpStorageDeleted = 0;
          
          // The second column is given a width of 140 so the date-bearing header texts fit.
          worksheet.Table.Columns.Add();
          worksheet.Table.Columns.Insert(1, new WorksheetColumn(140));

          WorksheetRow wsr = worksheet.Table.Rows.Add();
          WorksheetCell wc = wsr.Cells.Add(tableCaption, DataType.String, CellStylesLibChangeManagement.BoldCambria);
          wc.MergeAcross = 6;

         // The header dates use the current culture, unlike the title rows, because they are plain
         // text.
         string dateFrom = theContext.startDate.ToString(DateTimeFormatInfo.CurrentInfo);
         string dateTo = theContext.endDate.ToString(DateTimeFormatInfo.CurrentInfo);
         wsr = worksheet.Table.Rows.Add();
         wc = wsr.Cells.Add("Location", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         wc = wsr.Cells.Add("Count as of " + dateFrom, DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         wc = wsr.Cells.Add("Count as of " + dateTo, DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         // "Delta" spans two columns: the absolute difference, then the direction word written
         // below it.
         wc = wsr.Cells.Add("Delta", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         wc.MergeAcross = 1;
         wc = wsr.Cells.Add("Added", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         wc = wsr.Cells.Add("Deleted", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         wc = wsr.Cells.Add("Modified", DataType.String, CellStylesLibChangeManagement.Bottom2Border);
         if (showMoved)
             wc = wsr.Cells.Add("Moved", DataType.String, CellStylesLibChangeManagement.Bottom2Border);

         string status = "";
         foreach (KeyValuePair<string, CMObjectSummary> keyPair in theContext.m_objTypeCount)
         {
               tmpStorageModified = 0;
               tmpStorageMoved = 0;
               tmpCountBefore = 0;
               tmpCountAfter = 0;
               tmpStorageAdded = 0;
               tmpStorageDeleted = 0;


            foreach (VIObjectType objType in objTypes)
            {
               // Change counters are read only for types that also have a before count, so a type
               // missing from ObjectTypeCountBefore contributes nothing.
               if (keyPair.Value.ObjectTypeCountBefore.ContainsKey(objType))
               {
                  tmpCountBefore += keyPair.Value.ObjectTypeCountBefore[objType];

                  if (keyPair.Value.ObjectTypeCountAfter.ContainsKey(objType))
                  {
                     tmpStorageDeleted += keyPair.Value.ObjectTypeCountAfter[objType].objectDeleted;  //count deleted for current storage
                     tmpStorageModified += keyPair.Value.ObjectTypeCountAfter[objType].objectModified;//count modified for current storage
                     tmpStorageMoved += keyPair.Value.ObjectTypeCountAfter[objType].objectMoved;      //count moved for current storage
                     tmpStorageAdded += keyPair.Value.ObjectTypeCountAfter[objType].objectAdded;      //count added for current storage
                  }
               }
            }
            // The count after the range is derived, not read. Example: 10 before, 3 added and 1
            // deleted gives 12 after, a delta of 2, and the status "added". Modified and moved
            // objects do not change the count.
            tmpCountAfter = tmpCountBefore + tmpStorageAdded - tmpStorageDeleted;
            storageCountBefore += tmpCountBefore;
            storageCountAfter += tmpCountAfter;
            storageCountModified += tmpStorageModified;
            storageCountMoved += tmpStorageMoved;
            storageCountAdded += tmpStorageAdded;
            storageCountDeleted += tmpStorageDeleted;

            if ((tmpCountBefore == 0) && (tmpCountAfter == 0) && (tmpStorageModified == 0) && (tmpStorageMoved == 0))
               continue;

            if (tmpCountBefore > tmpCountAfter)
               status = "deleted";
            else if (tmpCountBefore < tmpCountAfter)
               status = "added";
            else
               status = "not changed";

            wsr = worksheet.Table.Rows.Add();
            wc = wsr.Cells.Add(keyPair.Value.ObjectName, DataType.String, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(tmpCountBefore.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(tmpCountAfter.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(Math.Abs(tmpCountBefore-tmpCountAfter).ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(status, DataType.String, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(tmpStorageAdded.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(tmpStorageDeleted.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
            wc = wsr.Cells.Add(tmpStorageModified.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
            if (showMoved)
               wc = wsr.Cells.Add(tmpStorageMoved.ToString(), DataType.Number, CellStylesLibChangeManagement.Default);
         }

         // The total's status follows the same rule as each row: it compares the summed before and
         // after counts.
         if (storageCountBefore - storageCountAfter > 0)
            status = "deleted";
         else if (storageCountBefore - storageCountAfter < 0)
            status = "added";
         else
            status = "not changed";

         wsr = worksheet.Table.Rows.Add();
         wc = wsr.Cells.Add("Total", DataType.String, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(storageCountBefore.ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(storageCountAfter.ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(Math.Abs(storageCountBefore-storageCountAfter).ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(status, DataType.String, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(storageCountAdded.ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(storageCountDeleted.ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
         wc = wsr.Cells.Add(storageCountModified.ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);
         if (showMoved)
             wc = wsr.Cells.Add(storageCountMoved.ToString(), DataType.Number, CellStylesLibChangeManagement.BoldCalibri);

         wsr = worksheet.Table.Rows.Add();
      } // WriteObjectSummaryTable
   }
}
