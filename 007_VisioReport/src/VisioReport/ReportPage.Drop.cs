using System;
using Microsoft.Office.Interop.Visio;

namespace VisioReport
{
    public partial class ReportPage
    {
        /// <summary>
        /// Drops one shape per entry at 0,0 of the page, in one call; a null entry repeats the
        /// master before it. Gives the IDs of the new shapes in the same order, for layout to
        /// place them later.
        /// </summary>
        public static short[] DropManyShapesToZeroXY(Array objectsToInstance, Page page)
        {
            Array xy = new double[2 * objectsToInstance.Length];
            Array ids;
            page.DropMany(ref objectsToInstance, ref xy, out ids);
            return (short[])ids;
        }
    }
}
