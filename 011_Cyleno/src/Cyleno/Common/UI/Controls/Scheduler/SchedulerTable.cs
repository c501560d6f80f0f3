/*
 * A panel that draws the parent SchedulerCtrl's grid of cells, each coloured by its cell type, and
 * lets the user drag out a rectangular selection with the left mouse button. The selection is kept
 * in cell coordinates and scaled to pixels only when painting. Each change goes through
 * SelectRectangle, which pushes the selected cells' type and a change notification to the parent
 * and then repaints. SelectRectangle therefore requires the table to sit directly inside a
 * SchedulerCtrl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cyleno.Common.UI.Controls.Scheduler
{

	public class SchedulerTable : Panel
	{

		public SchedulerTable()
		{
			m_curSelection = Rectangle.Empty;
			// The whole grid is redrawn on every selection change during a drag, and double
			// buffering avoids flicker.
			this.DoubleBuffered = true;
			m_selectionPen = new Pen(Color.Black, 1);
		}

		private SchedulerCtrl SchedulerControl
		{
			get { return this.Parent as SchedulerCtrl; }
		}


		public Rectangle Selection
		{
			get { return m_curSelection; }
		}

		public void SelectRectangle(Rectangle rect)
		{
			SchedulerCtrl sc = this.SchedulerControl;

			m_curSelection = rect;

			// Rectangle.Empty clears the selection, and the parent's current cell type becomes
			// null.
			CellType ct = rect == Rectangle.Empty ? null : sc.InternalGetTypeOfCells(m_curSelection);

			sc.CurrentCellType = ct;
			sc.InternalSelectionChanged();
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Render render = new Render();
			SchedulerCtrl sc = this.SchedulerControl;

			for (int y = 0; y < SchedulerCtrl.CellCountByVert; y++)
			{
				for (int x = 0; x < SchedulerCtrl.CellCountByHor; x++)
				{
					// In design mode (Site set) every cell is drawn white without asking the
					// parent.
					CellType ct = this.Site != null ? null : sc.InternalGetTypeOfCell(x, y);
					render.DrawCell(e.Graphics, x * SchedulerCtrl.CellWidth, y * SchedulerCtrl.CellHeight, ct == null ? Color.White : ct.BackColor);
				}
			}

			if (m_curSelection != Rectangle.Empty)
			{
				// Cell units become pixels: selection (2,1,3,2) starts at 2*CellWidth,
				// 1*CellHeight and spans 3 cells wide and 2 high.
				Rectangle rect = new Rectangle(m_curSelection.Left * SchedulerCtrl.CellWidth, m_curSelection.Top * SchedulerCtrl.CellHeight, m_curSelection.Width * SchedulerCtrl.CellWidth, m_curSelection.Height * SchedulerCtrl.CellHeight); 
				render.DrawSelection(e.Graphics, rect, m_selectionPen);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
		}

		/// <summary>
		/// Clamps to columns 0–23 and rows 0–6; a drag outside the panel at cell (30,-2) becomes
		/// (23,0).
		/// </summary>
		private Point ConvertToSafeBoundsPoint(Point pt)
		{
			pt.X = pt.X < 0 ? 0 : pt.X;
			pt.Y = pt.Y < 0 ? 0 : pt.Y;

			pt.X = pt.X >= 24 ? 23 : pt.X;
			pt.Y = pt.Y >= 7 ? 6 : pt.Y;

			return pt;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button == MouseButtons.Left)
			{
				// Integer division maps the pixel to its cell. The press selects that single cell
				// and anchors the drag.
				m_ptStartSelection = ConvertToSafeBoundsPoint(new Point(e.X / SchedulerCtrl.CellWidth, e.Y / SchedulerCtrl.CellHeight));
				
				SelectRectangle(new Rectangle(m_ptStartSelection
							, new Size(1, 1)));


			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (e.Button == MouseButtons.Left)
			{
				Point pt = ConvertToSafeBoundsPoint(new Point(e.X / SchedulerCtrl.CellWidth, e.Y / SchedulerCtrl.CellHeight));

				// Normalizing from the anchor lets drags go up or left as well: anchor (5,3) and
				// current (2,1) give x=2, y=1, width 4, height 3, and the +1 keeps both end cells
				// included.
				int x = Math.Min(m_ptStartSelection.X, pt.X);
				int y = Math.Min(m_ptStartSelection.Y, pt.Y);

				Rectangle rect = new Rectangle(x, y
					, Math.Max(m_ptStartSelection.X, pt.X) - x + 1
					, Math.Max(m_ptStartSelection.Y, pt.Y) - y + 1);

				SelectRectangle(rect);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Left)
				m_ptStartSelection = Point.Empty;
		}
		
		private Rectangle m_curSelection;
		private Pen m_selectionPen;
		private Point m_ptStartSelection;
	}
}
