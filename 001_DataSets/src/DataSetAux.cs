/*
 * Passes each object, property and connector through an optional IDataSetFilter and, if it passes,
 * forwards it to the wrapped DataSetCreator with names derived from the VI enums. A null filter
 * lets every call through. A rejected call returns false without touching the creator. Property
 * names come from the DataSetViProp table, so GetProp throws for a property type that has no table
 * entry. A connector's type name is the parent type name followed by the child type name, the same
 * strings DataSetReport builds for its Visio filters.
 */
namespace DataSets
{
    public class DataSetAux
    {
        private readonly DataSetCreator mDSCreator;
        private readonly IDataSetFilter mDSFilter;

        public bool AddObject(string Key, VIObjectType Typ, string Value)
        {
            if (mDSFilter != null && !mDSFilter.CheckObject(Typ))
            {
                return false;
            }
            return mDSCreator.AddObject(Key, Typ.ToString(), Value);
        }

        public bool AddPropertyEx(string ObjectKey, string PropKey, VIPropType PropTyp, int PropIndex, string PropValue, bool ShowInCallout)
        {
            if (mDSFilter != null && !mDSFilter.CheckProperty(PropTyp))
            {
                return false;
            }
            DataSetViProp prop = DataSetViProp.GetProp(PropTyp);
            // With an index, the index goes between the base name and the suffix: PartitionName
            // with index 2 gives "Partition 2 Name".
            string reportName = prop.ReportName + " " + PropIndex;
            if (!string.IsNullOrEmpty(prop.ReportNameSuffix))
            {
                reportName = reportName + " " + prop.ReportNameSuffix;
            }
            return mDSCreator.AddPropertyEx(ObjectKey, PropKey, prop.NameBase, reportName, PropValue, ShowInCallout);
        }

        public bool AddPropertyEx(string ObjectKey, string PropKey, VIPropType PropTyp, string PropValue, bool ShowInCallout)
        {
            if (mDSFilter != null && !mDSFilter.CheckProperty(PropTyp))
            {
                return false;
            }
            DataSetViProp prop = DataSetViProp.GetProp(PropTyp);            
            // Without an index, the suffix follows the base name directly, so PartitionName gives
            // "Partition Name".
            string reportName = prop.ReportName;
            if (!string.IsNullOrEmpty(prop.ReportNameSuffix))
            {
                reportName = prop.ReportName + " " + prop.ReportNameSuffix;
            }
            return mDSCreator.AddPropertyEx(ObjectKey, PropKey, prop.NameBase, reportName, PropValue, ShowInCallout);
        }

        public bool AddProperty(string ObjectKey, VIPropType PropTyp, string PropValue, bool ShowInCallout)
        {
            if (mDSFilter != null && !mDSFilter.CheckProperty(PropTyp))
            {
                return false;
            }
            DataSetViProp prop = DataSetViProp.GetProp(PropTyp);
            // No PropKey is passed and the suffix is dropped, so ConfigIssueMessage is reported as
            // just "Config Issue".
            return mDSCreator.AddPropertyEx(ObjectKey, null, prop.NameBase, prop.ReportName, PropValue, ShowInCallout);
        }

        public bool AddConnector_(string ParentKey, string ChildKey, VIObjectType ParentType, VIObjectType ChildType, VIPropType PurposeTyp)
        {
            if (mDSFilter != null)
            {
                // Only the two object types are checked here; the purpose property type is never
                // passed to CheckProperty.
                if (!mDSFilter.CheckObject(ParentType) || !mDSFilter.CheckObject(ChildType))
                {
                    return false;
                }
            }
            return mDSCreator.AddConnectorEx(ParentKey, ChildKey, ParentType.ToString() + ChildType.ToString(), PurposeTyp.ToString());
        }

        public bool AddConnector(string ParentKey, string ChildKey, VIObjectType ParentType, VIObjectType ChildType)
        {
            if (mDSFilter != null)
            {
                if (!mDSFilter.CheckObject(ParentType) || !mDSFilter.CheckObject(ChildType))
                {
                    return false;
                }
            }
            // The link name comes from the parent type, so a HostSystem parent gives
            // "_LINK_HostSystem_", which is also a member name in VIPropType.
            return mDSCreator.AddConnectorEx(ParentKey, ChildKey, ParentType.ToString() + ChildType.ToString(), LinkName(ParentType.ToString()));
        }

        static private string LinkName(string keyName)
        {
            return "_LINK_" + keyName + "_";
        }

        // Class is to integrate a filteration functionality. 

        public DataSetVi DataSet { get { return mDSCreator.DataSet; } }

        public DataSetAux(DataSetCreator creator, IDataSetFilter filter)
        {
            mDSCreator = creator;
            mDSFilter = filter;
        }
    }
}
