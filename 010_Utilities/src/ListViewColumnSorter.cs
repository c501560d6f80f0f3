using System;
using System.Collections;
using System.Windows.Forms;

namespace Utilities
{
	/// <summary>
	/// This class is an implementation of the 'IComparer' interface.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int m_ColumnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder m_OrderOfSort;
		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private CaseInsensitiveComparer m_ObjectCompare;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter()
		{
			// Initialize the column to '0'
			m_ColumnToSort = 0;

			// Initialize the sort order to 'none'
			m_OrderOfSort = SortOrder.None;

			// Initialize the CaseInsensitiveComparer object
			m_ObjectCompare = new CaseInsensitiveComparer();
		}

		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(object x, object y)
		{
			// Compares subitem text case-insensitively, so numbers sort as text: "10" comes before
			// "9".
			int compareResult = 0;
			ListViewItem listviewX, listviewY;

			// Cast the objects to be compared to ListViewItem objects
			listviewX = (ListViewItem)x;
			// Both arguments must be ListViewItem; any other type throws InvalidCastException.
			listviewY = (ListViewItem)y;

			// An item without the sort column compares equal to every item, so it keeps no defined
			// position.
			if (m_ColumnToSort >= listviewX.SubItems.Count || 
				m_ColumnToSort >= listviewY.SubItems.Count)
				return compareResult;
			
			// Compare the two items
			compareResult = m_ObjectCompare.Compare(listviewX.SubItems[m_ColumnToSort].Text, 
				listviewY.SubItems[m_ColumnToSort].Text);

			// Calculate correct return value based on object comparison
			if (m_OrderOfSort == SortOrder.Ascending)
			{
				// Ascending sort is selected, return normal result of compare operation
				return compareResult;
			}
			else if (m_OrderOfSort == SortOrder.Descending)
			{
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			}
			// Return '0' to indicate they are equal
			return 0;
		}

		/// <summary>
		/// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn
		{
			// Not range-checked. A column past an item's subitems makes that item compare equal to
			// all others.
			set
			{
				m_ColumnToSort = value;
			}
			get
			{
				return m_ColumnToSort;
			}
		}

		/// <summary>
		/// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
		/// </summary>
		public SortOrder Order
		{
			// None makes every pair compare equal, which leaves the order to the sort algorithm.
			set
			{
				m_OrderOfSort = value;
			}
			get
			{
				return m_OrderOfSort;
			}
		}
	}
}
