/*
 * Lets callers veto object and property types before DataSetAux adds them.
 */
namespace DataSets
{
    public interface IDataSetFilter
    {
        bool CheckObject(VIObjectType objTyp);

        bool CheckProperty(VIPropType propTyp);
    }
}
