using VimApi;
using PerfHelperAPI;

namespace PerfHelper
{
    public class FakeEntity : ICylenoEntity
    {
        public FakeEntity(string i_Id, string i_Type, string i_Name, string i_ParentId)
        {
            // Id and typeEntity both read back from this reference, so it is the only store for
            // the identifier and the type.
            m_Object    = new ManagedObjectReference();
            m_Object.type = i_Type;
            m_Object.Value = i_Id;

            m_Name      = i_Name;
            m_ParentId  = i_ParentId;
        }


        public string Id
        {
            get { return m_Object.Value; }
        }

        public string typeEntity
        {
            get { return m_Object.type; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string ParentId
        {
            get { return m_ParentId; }
        }

        public ManagedObjectReference Object
        {
            get { return m_Object; }
        }

        #region Fields
        protected string m_Name;
        protected string m_ParentId;
        protected ManagedObjectReference m_Object;
        #endregion
    }

    public class FakeHostSystem : FakeEntity, IHostSystem 
    {
        public FakeHostSystem(string i_Id, string i_Type, string i_Name, string i_ParentId)
            : base(i_Id, i_Type, i_Name, i_ParentId) { }


        public IHardwareSensor[] GetSensors()
        {
            // Callers get null here, not an empty array, so they must check for null before
            // iterating; GetVmfsMountInfo below behaves the same way.
            return null;
        }

        public IHostVmfsMountInfo[] GetVmfsMountInfo()
        {
            return null;
        }
    }
}
