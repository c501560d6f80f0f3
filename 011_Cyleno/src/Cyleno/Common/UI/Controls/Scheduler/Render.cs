/*
 * Draws schedule grid parts: a filled cell, and a selection outline made of an inner
 * control-colored rectangle, a solid rectangle and an outer dotted one.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cyleno.Common.UI.Controls.Scheduler
{
    internal class Render
    {
        public Render()
        {
        }

        public void DrawCell(Graphics g, int x, int y, Color color)
        {
            using (Brush brush = new SolidBrush(color))
            {
                // The fill is inset one pixel and is 8 wide by 24 high, since 8 * (3 + 2 * 0) =
                // 24.
                g.FillRectangle(brush, x + 1, y + 1, 8, (8 * (3 + 2 * 0)));
            }
        }

        public void DrawSelection(Graphics g, Rectangle curSelection, Pen selectionPen)
        {
            curSelection.Inflate(-2, -2);
            g.DrawRectangle(SystemPens.Control, curSelection);
            curSelection.Inflate(1, 1);

            // Each rectangle grows one pixel outward, and the caller's pen is left set to Dot
            // afterwards.
            selectionPen.DashStyle = DashStyle.Solid;
            g.DrawRectangle(selectionPen, curSelection);

            curSelection.Inflate(1, 1);
            selectionPen.DashStyle = DashStyle.Dot;
            g.DrawRectangle(selectionPen, curSelection);
        }
    }
}
