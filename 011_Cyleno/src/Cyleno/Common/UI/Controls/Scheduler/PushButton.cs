/*
 * A button that paints itself raised or sunken according to a Pushed flag. A mouse press sets the
 * flag and a change of mouse capture clears it, and each real change raises PushStateChanged and
 * repaints.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Cyleno.Common.UI.Controls.Scheduler
{
    public class PushButton : ButtonBase
    {
        bool m_pushed;
        bool m_autoPop = true;

        public PushButton()
        {
        }

        public bool Pushed
        {
            get { return m_pushed; }
            set
            {
                // Setting the same value again raises no event and causes no repaint.
                if (m_pushed != value)
                {
                    m_pushed = value;
                    OnPushStateChanged();
                    this.Invalidate();
                }
            }
        }

        [DefaultValue(true)]
        public bool AutoPop
        {
            get { return m_autoPop; }
            set { m_autoPop = value; }
        }

        public event EventHandler PushStateChanged;

        protected virtual void OnPushStateChanged()
        {
            if (PushStateChanged != null)
                PushStateChanged(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            Pushed = true;
        }

        /// <summary>
        /// Capture changes when the mouse is released or capture is lost, so the button pops back
        /// up after a press.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            Pushed = false;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            Rectangle r = this.ClientRectangle;

            pevent.Graphics.FillRectangle(SystemBrushes.Control, r);
            Pen light = SystemPens.ControlLightLight, dark = SystemPens.ControlDark;

            // When raised, the top and left edges use the light pen and the bottom and right edges
            // the dark pen; the pens swap when pushed to give the sunken look. Right and Bottom
            // are reduced by one because they lie just outside the client area.
            g.DrawLine(m_pushed ? dark : light, r.Left, r.Bottom - 1, r.Left, r.Top);
            g.DrawLine(m_pushed ? dark : light, r.Left, r.Top, r.Right - 1, r.Top);
            g.DrawLine(m_pushed ? light : dark, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            g.DrawLine(m_pushed ? light : dark, r.Right - 1, r.Bottom - 1, r.Left, r.Bottom - 1);

            TextRenderer.DrawText(g, Text, this.Font, r,
                this.ForeColor, this.BackColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }
    }
}
