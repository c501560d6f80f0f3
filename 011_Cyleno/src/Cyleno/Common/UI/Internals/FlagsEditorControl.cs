/*
 * Shows every name of an enum as a checkbox in a list, with the box checked when all bits of that
 * member are set in the given value. Flags returns the checked names joined by ", ", or "0" when
 * none is checked. A tooltip shows an item's text when that text is wider than the list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Cyleno.Common.UI.Internals
{
	internal class FlagsEditorControl : UserControl
	{
		private System.Windows.Forms.CheckedListBox lstFlags;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;
		private int	ItemProperty;
		private System.Array Values;
		private int iTip;

		public FlagsEditorControl(object Item)
		{
			InitializeComponent();
			// Unboxing to int works only for enums whose underlying type is int; other enums throw
			// InvalidCastException here.
			ItemProperty = (int) Item;
			int k = 0; iTip = -1;
			Values = Enum.GetValues(Item.GetType());
			string it;
			string[] its = Enum.GetNames(Item.GetType());
			for(int i=0; i < its.Length; i++)
			{
				it = its[i];
				// An item is checked when (member & value) - member is zero. Example: value 5 and
				// member 4 give 4-4=0, so checked; member 2 gives 0-2=-2, so unchecked. A zero
				// member is always checked. k advances in step with i.
				lstFlags.Items.Add(it, !(Convert.ToBoolean( ((int) Values.GetValue(k) & ItemProperty) - (int) Values.GetValue(k++))));
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lstFlags = new System.Windows.Forms.CheckedListBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lstFlags
			// 
			this.lstFlags.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lstFlags.CheckOnClick = true;
			this.lstFlags.Location = new System.Drawing.Point(4, 4);
			this.lstFlags.Name = "lstFlags";
			this.lstFlags.Size = new System.Drawing.Size(176, 90);
			this.lstFlags.TabIndex = 0;
			this.lstFlags.MouseMove += new MouseEventHandler(lstFlags_MouseMove);
			// 
			// FlagsEditorControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.lstFlags});
			this.Name = "FlagsEditorControl";
			this.Size = new System.Drawing.Size(184, 116);
			this.Resize += new System.EventHandler(this.FlagsEditorControl_Load);
			this.Load += new System.EventHandler(this.FlagsEditorControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void FlagsEditorControl_Load(object sender, System.EventArgs e)
		{
			lstFlags.Left=lstFlags.Top =0;
			lstFlags.Width = ClientSize.Width;
			lstFlags.Height= ClientSize.Height;
		}
		private void lstFlags_MouseMove(object sender, MouseEventArgs e)
		{
			int i = lstFlags.IndexFromPoint(e.X,e.Y);
			// The text is measured only when the hovered index changes; a pointer over empty space
			// throws, and the empty catch swallows that.
			if (i != iTip)
			{ 
				Graphics g = lstFlags.CreateGraphics();
				try
				{
					object Item = lstFlags.Items[lstFlags.IndexFromPoint(e.X,e.Y)];
					string text = lstFlags.GetItemText(Item);
					if (g.MeasureString(text, lstFlags.Font).Width > lstFlags.DisplayRectangle.Width)
					{
						iTip = i;
					    toolTip.SetToolTip(lstFlags, lstFlags.GetItemText(Item));
					}
					else
					{
						toolTip.RemoveAll();
						iTip = -1;
					}
				}
				catch
				{
				}
				g.Dispose();
			}
		}
		public string Flags
		{
			get
			{
				String dest = "0";
				foreach(object item in lstFlags.CheckedItems)
					dest = (dest == "0" ? "" : dest) + (dest == "0" ? "" : ", ") +  item.ToString();
				return dest;
			}
		}
	}
}
