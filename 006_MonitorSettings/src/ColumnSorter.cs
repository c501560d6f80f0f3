using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace MonitorSettings
{
    /// <summary>
    /// Sorts ListView rows by one column: column 1 compares as sizes, column 2 as dates, and any
    /// other as text ignoring case.
    /// </summary>
    public class ColumnSorter : IComparer
    {
        /// <summary> Specifies the column to be sorted </summary>
        private int ColumnToSort;
        /// <summary> Specifies the order in which to sort (i.e. 'Ascending'). </summary>
        private SortOrder OrderOfSort;
        /// <summary> Case insensitive comparer object </summary>
        private CaseInsensitiveComparer ObjectCompare;

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary>
        public ColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'none'
            OrderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            ObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative for 'x' less than 'y' and positive for 'x' greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            int Result;
            // Callers must pass ListViewItems whose SubItems reach SortColumn; anything else
            // throws.
            ListViewItem listItemX = (ListViewItem)x;
            ListViewItem listItemY = (ListViewItem)y;

            // Column 1 holds sizes as "<number> <unit>": "12 KB" gives 12288, and "500 B" gives
            // 500. Any unit other than KB is taken as it is, and text without a space counts as 0.
            // A non-numeric number throws FormatException. In the default unchecked context, sizes
            // from 2,097,152 KB up wrap past int.MaxValue.
            if (ColumnToSort == 1)
            {
                string aItemX = listItemX.SubItems[ColumnToSort].Text;
                string aItemY = listItemY.SubItems[ColumnToSort].Text;
                int iX = 0;
                int iY = 0;
                string end = "";
                int cutIndex = aItemX.LastIndexOf(" ");
                if (cutIndex != -1)
                {
                    end = aItemX.Substring(cutIndex + 1);
                    if (end == "KB")
                        iX = Convert.ToInt32(aItemX.Substring(0, cutIndex)) * 1024;
                    else
                        iX = Convert.ToInt32(aItemX.Substring(0, cutIndex));
                }
                cutIndex = aItemY.LastIndexOf(" ");
                if (cutIndex != -1)
                {
                    end = aItemY.Substring(cutIndex + 1);
                    if (end == "KB")
                        iY = Convert.ToInt32(aItemY.Substring(0, cutIndex)) * 1024;
                    else
                        iY = Convert.ToInt32(aItemY.Substring(0, cutIndex));
                }
                Result = ObjectCompare.Compare(iX, iY);
            }
            else if (ColumnToSort == 2)
            {
                // Column 2 holds dates parsed with the current culture; text that does not parse
                // throws.
                Result = ObjectCompare.Compare(Convert.ToDateTime(listItemX.SubItems[ColumnToSort].Text), Convert.ToDateTime(listItemY.SubItems[ColumnToSort].Text));
            }
            else
                // Compare the two items
                Result = ObjectCompare.Compare(listItemX.SubItems[ColumnToSort].Text, listItemY.SubItems[ColumnToSort].Text);

            // Calculate correct return value based on object comparison
            if (OrderOfSort == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return Result;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-Result);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
        /// </summary>
        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        /// <summary>
        /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
        /// </summary>
        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }

    }
}
