/*
 * Wraps an inventory folder. The constructor reads the folder's name and the reference to its
 * parent from a retrieved property set. CreatePropertySpec requests exactly those two properties.
 * When no parent reference is present, the parent id stays unset.
 */
using VimApi;

namespace Cyleno.VimSoap
{
    public class VimFolder : Entity
    {
        internal const string type_name = "Folder";

        internal const string prop_name = "name";
        internal const string prop_parent = "parent";

        internal VimFolder(ObjectContentAccessor i_Content) : base(i_Content.VimObject)
        {
            m_Name = i_Content.Find<string>(prop_name);
            ManagedObjectReference parent = i_Content.Find<ManagedObjectReference>(prop_parent);
            if (null != parent)
                m_ParentId = parent.Value;
        }

        public static PropertySpec CreatePropertySpec()
        {
            // Asking only for the listed paths (all = false) keeps the retrieved content to the
            // two properties the constructor reads.
            return new PropertySpec {type = type_name, all = false, allSpecified = true,
                                                   pathSet = new[] {prop_name, prop_parent}};
        }
    }
}
