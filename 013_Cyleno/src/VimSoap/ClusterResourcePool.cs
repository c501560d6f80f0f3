/*
 * Wraps a resource pool object fetched through the VIM property collector, reading its name and
 * its parent's reference value from the retrieved content. CreatePropertySpec asks for exactly
 * those two properties, and both sides use the same constants. Without a parent, m_ParentId is
 * never set.
 */
using VimApi;

namespace Cyleno.VimSoap
{
	public class ClusterResourcePool: Entity
	{
		#region Fields

		internal const string type_name = "ResourcePool";
		internal const string prop_name = "name";
		internal const string prop_parent = "parent";

		#endregion

		#region Constructor

		internal ClusterResourcePool(ObjectContentAccessor i_Content) :
			base( i_Content.VimObject )
		{
			m_Name = i_Content.Find<string>( prop_name );
			ManagedObjectReference parent = i_Content.Find<ManagedObjectReference>( prop_parent );
			if( parent != null )
				m_ParentId = parent.Value;
		}

		#endregion

		#region Other routines

		public static PropertySpec CreatePropertySpec()
		{
			PropertySpec ps = new PropertySpec();
			ps.type = ClusterResourcePool.type_name;
			ps.all = false;
			ps.allSpecified = true;
			ps.pathSet = new string[] {
				ClusterResourcePool.prop_name, ClusterResourcePool.prop_parent };

			return ps;
		} 

		#endregion
	}
}
