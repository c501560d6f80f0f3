/*
 * UserControl that hosts a GroupBox placed 7 pixels to the left and sized 10 wider and 2 taller
 * than itself, so the box's left, right and bottom edges fall outside the visible area. Text reads
 * and writes the box caption. A custom control collection decides where children go. With a Site
 * set, they stay on the UserControl, brought to front. Otherwise they move into the inner box and
 * are shifted 7 pixels right to offset its position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cyleno.UI.Controls
{
	[Designer(typeof(GroupBoxExDesigner))]
	public class GroupBoxEx : UserControl
	{
		private GroupBox m_grp;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_grp = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// m_grp
			// 
			this.m_grp.Location = new System.Drawing.Point(-7, 0);
			this.m_grp.Name = "m_grp";
			this.m_grp.Size = new System.Drawing.Size(225, 105);
			this.m_grp.TabIndex = 0;
			this.m_grp.TabStop = false;
			this.m_grp.Text = "m_grpBoxEx1";
			// 
			// GroupBoxEx
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_grp);
			this.Name = "GroupBoxEx";
			this.Size = new System.Drawing.Size(215, 103);
			this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components = null;

		public GroupBoxEx()
		{
			InitializeComponent();
			components = new System.ComponentModel.Container();
		}

		[ Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		EditorBrowsable(EditorBrowsableState.Always)]
		public override string Text
		{
			get 
			{ 
				return m_grp.Text; 
			}
			set
			{
				m_grp.Text = value;
			}
		}

		internal GroupBox InternalGroupBox
		{
			get
			{
				return m_grp;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Example: 215x103 gives a 225x105 box spanning x from -7 to 218.
			m_grp.Size = new Size(Width + 10, Height + 2);
		}

		protected override System.Windows.Forms.Control.ControlCollection CreateControlsInstance()
		{
			return new ChildControlCollection(this); ;
		}

		class ChildControlCollection : Control.ControlCollection
		{
			public ChildControlCollection(GroupBoxEx owner) : base( owner )
			{
			}

			public override void Add(Control value)
			{
				GroupBoxEx owner = (GroupBoxEx) Owner;
				// InitializeComponent adds the inner box through this same method, so it must go
				// to the base collection and not into itself.
				if( value == owner.InternalGroupBox )
					base.Add(value);
				else if(owner.Site != null)
				{
					base.Add( value );
					value.BringToFront();
				}
				else
				{
					// A child at Left 0 is shifted on its first location change instead, which
					// lets a location set after Add still get the 7-pixel offset.
					if( value.Left == 0 )
						value.LocationChanged += new EventHandler(value_LocationChanged);
					else
						value.Left += 7;
					owner.InternalGroupBox.Controls.Add( value );
				}
			}

			void value_LocationChanged( object sender, EventArgs e )
			{
				Control ctrl = (Control) sender;
				// Unhooking makes the shift happen once; a new delegate for the same method and
				// target compares equal, so it removes the handler that was added.
				ctrl.LocationChanged -= new EventHandler(value_LocationChanged);
				ctrl.Left += 7;
			}
			public override void Remove(Control value)
			{
				GroupBoxEx owner = (GroupBoxEx) Owner;
				// Removal mirrors Add: at design time the child is on the UserControl, otherwise
				// it is in the inner box.
				if( value == owner.InternalGroupBox )
					base.Remove(value);
				else if(owner.Site != null )
				{
					base.Remove(value);
					//Здесь могут быть проблемы, т.к. контрол может не содержатся в контейнере в котором мы его хотим удалить
				}
				else
					owner.InternalGroupBox.Controls.Remove(value);
			}
		}
	}
}
