/*
 * Keeps the cell types of a scheduler control. Every Add or Remove tells the owning control to
 * update its cell types. FindByID scans the list in order and returns the first match, or null if
 * none matches.
 */
using System.Collections;

namespace Cyleno.Common.UI.Controls.Scheduler
{
	public class CellTypeCollection : CollectionBase
	{
		private SchedulerCtrl m_owner;

		public CellTypeCollection(SchedulerCtrl owner)
		{
			m_owner = owner;
		}

		public CellType this[int index]
		{
			get
			{
				return (CellType)List[index];
			}
		}

		public void Add(CellType cell)
		{
			List.Add(cell);
			m_owner.InternalUpdateCellTypes();
		}

		public void Remove(CellType cell)
		{
			List.Remove(cell);
			m_owner.InternalUpdateCellTypes();
		}

		public CellType FindByID(int id)
		{
			foreach (CellType cellType in List)
				if (cellType.ID == id)
					return cellType;
			return null;
		}
	}
}
