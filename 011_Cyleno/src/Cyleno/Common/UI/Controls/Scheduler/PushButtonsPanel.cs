/*
 * Panel of push buttons where a drag pushes the contiguous run of buttons between the pressed
 * button and the button under the pointer. Its control collection accepts only PushButton children
 * and sends their mouse and push-state events back to the panel. Mouse down stores the anchor
 * button and clears the selection. Mouse move re-pushes the range. Losing capture unpushes every
 * button and ends the drag. Each push-state change updates SelectedButtons, unless that update is
 * suspended, and then raises PushStateChanged.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cyleno.Common.UI.Controls.Scheduler
{
	internal class PushButtonsPanel : Panel
	{
		#region Internal classes

		public class ControlCollection : Control.ControlCollection
		{
			public ControlCollection( Control ctrl ) : base(ctrl) {
			}
			public new PushButtonsPanel Owner
			{
				get
				{
					return (PushButtonsPanel) base.Owner;
				}
			}
			/// <summary>
			/// Any child that is not a PushButton throws ArgumentException, so every cast to
			/// PushButton elsewhere in the panel relies on this check.
			/// </summary>
			public override void Add(Control value)
			{
				PushButton newBtn = value as PushButton;
				if(newBtn == null )
					throw new ArgumentException("Adding invalid type of control");
				newBtn.AutoPop = false;
				newBtn.MouseDown += new MouseEventHandler(btn_MouseDown);
				newBtn.MouseMove += new MouseEventHandler(btn_MouseMove);
				newBtn.MouseCaptureChanged += new EventHandler(btn_MouseCaptureChanged);
				newBtn.PushStateChanged += new EventHandler(btn_PushStateChanged);
				base.Add(newBtn);
			}
			void btn_PushStateChanged(object sender, EventArgs e)
			{
				Owner.InternalPushStateChanged( (PushButton)sender);
			}
			void btn_MouseMove(object sender, MouseEventArgs e)
			{
				Owner.InternalMouseMove( e.Location );
			}
			void btn_MouseDown(object sender, MouseEventArgs e)
			{
				Owner.InternalMouseDown((PushButton)sender);
			}
			void btn_MouseCaptureChanged(object sender, EventArgs e)
			{
				Owner.InternalMouseCaptureChanged((PushButton)sender);
			}
		}
		#endregion

		/// <summary>
		/// Buttons in the order they became pushed, with no duplicates; cleared at each mouse down.
		/// </summary>
		List<PushButton> m_selectedBtns;

		public PushButtonsPanel()
		{
			m_selectedBtns = new List<PushButton>();
		}

		private EventHandler m_pushStateChanged;
		public event EventHandler PushStateChanged
		{
			add
			{
				m_pushStateChanged += value;
			}
			remove
			{
				m_pushStateChanged -= value;
			}
		}
		protected virtual void OnPushStateChanged()
		{
			if( m_pushStateChanged != null )
				m_pushStateChanged( this, EventArgs.Empty );
		}
		public bool IsVertical
		{
			get
			{
				// A panel taller than it is wide compares button Y positions, otherwise X
				// positions; a square panel counts as horizontal.
				return Height > Width;
			}
		}
		public List<PushButton> SelectedButtons
		{
			get
			{
				return m_selectedBtns;
			}
		}
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new ControlCollection(this);
		}

		PushButton m_btnFirstPushed;

		internal void InternalMouseDown(PushButton btn)
		{
			m_btnFirstPushed = btn;
			m_selectedBtns.Clear();
		}
		internal void InternalMouseMove(Point position )
		{
			if( m_btnFirstPushed != null )
			{
				// The position argument is ignored; the screen cursor position is converted to
				// panel coordinates, because the event's location is relative to the button that
				// raised it.
				PushButton btn = GetChildAtPoint(PointToClient(Control.MousePosition)) as PushButton;
				if( btn != null )
				{
					int start = IsVertical ? m_btnFirstPushed.Location.Y : m_btnFirstPushed.Location.X;
					int end = IsVertical ? btn.Location.Y : btn.Location.X;

					// The XOR steps swap the values so that start <= end, which lets the drag go
					// either way. Example: press at X=60 and pointer at X=20 gives the range
					// 20..60, both ends included.
					if( start > end )
					{
						start = start ^ end;
						end = end ^ start;
						start = start ^ end;
					}

					// Buttons outside the range are set unpushed, so dragging back toward the
					// anchor releases them.
					foreach( PushButton ctrl in Controls )
					{
						ctrl.Pushed = (IsVertical ? ctrl.Location.Y >= start : ctrl.Location.X >= start ) && 
							(IsVertical ? ctrl.Location.Y <= end : ctrl.Location.X <= end);
					}
				}
			}
		}

		bool m_susspendSelectionChanges;
		internal void InternalMouseCaptureChanged(PushButton btn)
		{
			try
			{
				// With the pointer still over a button, the flag makes InternalPushStateChanged
				// skip ChangeSelection for the unpushes below, so SelectedButtons keeps the
				// dragged range. With the pointer elsewhere, those unpushes remove the buttons
				// from the list.
				if (GetChildAtPoint(PointToClient(MousePosition)) as PushButton != null)
				{
					//Skip this event. The selection procedure is preformed.
					m_susspendSelectionChanges = true;
				}
				foreach (Control ctrl in Controls)
					((PushButton)ctrl).Pushed = false;
				m_btnFirstPushed = null;
			}
			finally
			{
				m_susspendSelectionChanges = false;
			}
		}
		internal void InternalPushStateChanged(PushButton btn)
		{
			//some selection precedure in progress
			if (!m_susspendSelectionChanges)
				ChangeSelection( btn );
			OnPushStateChanged();
		}

		void ChangeSelection(PushButton btn)
		{
			if( btn.Pushed )
			{
				if( !m_selectedBtns.Contains( btn ) )
					m_selectedBtns.Add( btn );
			}
			else
				m_selectedBtns.Remove( btn );
		}
	}
}
