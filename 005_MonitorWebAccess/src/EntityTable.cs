/*
 * Loads all Infrastructure rows and turns them into a tree for display. LoadWithHierarchy drops
 * ComputeResource nodes and folders directly under a VCenter or Datacenter, and re-points each
 * remaining node's UI parent past the dropped ones. makeHierarchy then builds root entries from
 * parentless nodes and attaches the rest by repeated depth-first search.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Collections;

namespace MonitorWebAccess
{
public class EntityTable : db.Table<Entity>
{
	internal EntityTable(db.Connection i_Connection, Database i_Database)
		: base(i_Connection, Schemes.Entity)
	{ m_Database = i_Database; }

	override protected Entity createObject(SqlDataReader i_SqlReader)
	{ return new Entity(i_SqlReader, m_Connection, m_Database); }
	
	protected static IList<EntityHierarchy> makeHierarchy(IList<EntityUI> i_List)
	{
		IList<EntityHierarchy> hier = new List<EntityHierarchy>();

		// An empty input gives an empty tree; a non-empty input with no UIParentID of 0 is treated
		// as corruption.
		if(i_List.Count == 0)
			return hier;
			
		for(int i = i_List.Count, j = 0; j < i; ++j)
		{
			if(i_List[j].UIParentID == 0)
				hier.Add(new EntityHierarchy(i_List[j]));
		}
		if(hier.Count == 0)
			throw new DatabaseCorruptedException();
			
		// Roots are passed too; they find no parent and are skipped. Entries whose parent is not
		// attached yet are retried in further passes until a pass attaches nothing.
		List<EntityUI> pending = new List<EntityUI>(i_List);
		for(int before = -1; pending.Count != before; )
		{
			before = pending.Count;
			List<EntityUI> rest = new List<EntityUI>();
			foreach(EntityUI ui in pending)
			{
				if(!addChildToHierarchy(hier, ui))
					rest.Add(ui);
			}
			pending = rest;
		}
			
		// Entries whose UI parent never appears in the tree stay in pending and are left out of
		// the result.
		return hier;
	}
	
	public IList<EntityHierarchy> LoadWithHierarchy()
	{
		IList<Entity> list = Load();
		Dictionary<long, Entity.Types> validEntities = new Dictionary<long, Entity.Types>();
		foreach(Entity e in list)
		{
			if(e.Type == Entity.Types.VCenter || e.Type == Entity.Types.Datacenter)
				validEntities[e.ID] = e.Type;
		}
		//оказывается не все типы нод унаследуются от Folder, поэтому попросту фильтруем всё, что осталось - сжимаем дерево
		Dictionary<long, long> remap = new Dictionary<long, long>();
		foreach(Entity e in list)
		{
			if(e.Type == Entity.Types.ComputeResource)
				remap[e.ID] = e.ParentID;
			else if(e.Type == Entity.Types.Folder && validEntities.ContainsKey(e.ParentID))
				remap[e.ID] = e.ParentID;
		}
		List<EntityUI> list2 = new List<EntityUI>();
		foreach(Entity e in list)
		{
			if(!remap.ContainsKey(e.ID))
			{
				EntityUI ui = new EntityUI(e);
				list2.Add(ui);
				// Follows remap chains until the parent is a kept node. With Datacenter 5, Folder
				// 7 under 5 and a host under 7, the host's UIParentID goes from 7 to 5.
				while(remap.ContainsKey(list2[list2.Count - 1].UIParentID))
				{
					list2[list2.Count - 1].UIParentID = remap[list2[list2.Count - 1].UIParentID];
				}
			}
		}
		return makeHierarchy(list2);
	}
	
	/// <summary>
	/// Linear scan; returns -1 when no entity has the ID.
	/// </summary>
	protected static int findObjectIndexByID(IList<Entity> i_Objs, long i_ID)
	{
		for(int i = 0, j = i_Objs.Count; i < j; ++i)
		{
			if(i_Objs[i].ID == i_ID)
				return i;
		}
		return -1;
	}
	
	/// <summary>
	/// Searches the tree depth-first and attaches the child under the first node whose ID equals
	/// its UIParentID; returning true stops the search.
	/// </summary>
	protected static bool addChildToHierarchy(IList<EntityHierarchy> i_Hierarchy, EntityUI i_Child)
	{
		foreach(EntityHierarchy hier in i_Hierarchy)
		{
			if(hier.Entity.ID == i_Child.UIParentID)
			{
				hier.Childs.Add(new EntityHierarchy(i_Child));
				return true;
			}
			if(addChildToHierarchy(hier.Childs, i_Child))
				return true;
		}
		return false;
	}
	
	protected Database m_Database;
}
}
