/*
 * Yes/No dialog with an icon, the question text, and a checkbox that callers read through
 * DoNotShowDialogAgain. The settings constructor fills in the caption, the button texts and the
 * icon. On load, both buttons widen to fit their text and are placed right to left. Enter and
 * Escape map to Yes and No, and these close the dialog with DialogResult.Yes or DialogResult.No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cyleno.Common.UI
{
	public class YesNoQuestionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox m_img;
		private System.Windows.Forms.Label m_lblText;
		private System.Windows.Forms.Button m_btnYes;
		private System.Windows.Forms.Button m_btnNo;
		private System.Windows.Forms.CheckBox m_chkDoNotShow;
		// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public YesNoQuestionForm()
		{
			InitializeComponent();
		}

		public YesNoQuestionForm(QuestionFormSettings formSettings, string question, bool IsCheckedShowDialogAgain)
			: this()
		{
			this.m_lblText.Text = question;
			this.m_chkDoNotShow.Checked = IsCheckedShowDialogAgain;
			this.Text = formSettings.Caption;
			m_btnYes.Text = formSettings.GetButtonText(Answer.Yes);
			m_btnNo.Text = formSettings.GetButtonText(Answer.No);
			m_img.Image = GetImage(formSettings.IconType);
		}

		public bool DoNotShowDialogAgain
		{
			get
			{
				return m_chkDoNotShow.Checked;
			}
		}
		/// <summary>
		/// Error, Warning and Information share values with Hand, Exclamation and Asterisk, so they
		/// map here too; None and unlisted values give no image.
		/// </summary>
		private Image GetImage(MessageBoxIcon iconType)
		{
			Icon ico = null;
			switch (iconType)
			{
				case MessageBoxIcon.Hand:
					ico = SystemIcons.Error;
					break;
				case MessageBoxIcon.Exclamation:
					ico = SystemIcons.Exclamation;
					break;
				case MessageBoxIcon.Asterisk:
					ico = SystemIcons.Information;
					break;
				case MessageBoxIcon.None:
					break;
				case MessageBoxIcon.Question:
					ico = SystemIcons.Question;
					break;
			}

			return ico == null ? null : ico.ToBitmap();
		}

		private void YesNoQuestionForm_Load(object sender, EventArgs e)
		{
			using (Graphics g = CreateGraphics())
			{
				// Text 80 pixels wide gives 90, which replaces the 75-pixel default; shorter text
				// keeps 75.
				int newSize = (int)g.MeasureString(m_btnNo.Text, m_btnNo.Font).Width + 10;
				m_btnNo.Width = newSize < m_btnNo.Width ? m_btnNo.Width : newSize;
				// No must be placed first, because Yes is positioned 7 pixels to the left of No.
				m_btnNo.Left = this.ClientSize.Width - m_btnNo.Width - 7;
				newSize = (int)g.MeasureString(m_btnYes.Text, m_btnYes.Font).Width + 10;
				m_btnYes.Width = newSize < m_btnYes.Width ? m_btnYes.Width : newSize;
				m_btnYes.Left = m_btnNo.Left - m_btnYes.Width - 7;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.m_img = new System.Windows.Forms.PictureBox();
			this.m_lblText = new System.Windows.Forms.Label();
			this.m_btnYes = new System.Windows.Forms.Button();
			this.m_btnNo = new System.Windows.Forms.Button();
			this.m_chkDoNotShow = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.m_img)).BeginInit();
			this.SuspendLayout();
			// 
			// m_img
			// 
			this.m_img.Location = new System.Drawing.Point(12, 9);
			this.m_img.Name = "m_img";
			this.m_img.Size = new System.Drawing.Size(32, 32);
			this.m_img.TabIndex = 0;
			this.m_img.TabStop = false;
			// 
			// m_lblText
			// 
			this.m_lblText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblText.Location = new System.Drawing.Point(59, 9);
			this.m_lblText.Name = "m_lblText";
			this.m_lblText.Size = new System.Drawing.Size(272, 33);
			this.m_lblText.TabIndex = 1;
			// 
			// m_btnYes
			// 
			this.m_btnYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.m_btnYes.Location = new System.Drawing.Point(186, 51);
			this.m_btnYes.Name = "m_btnYes";
			this.m_btnYes.Size = new System.Drawing.Size(75, 23);
			this.m_btnYes.TabIndex = 2;
			this.m_btnYes.Text = "&Yes";
			this.m_btnYes.UseVisualStyleBackColor = true;
			// 
			// m_btnNo
			// 
			this.m_btnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.m_btnNo.Location = new System.Drawing.Point(267, 51);
			this.m_btnNo.Name = "m_btnNo";
			this.m_btnNo.Size = new System.Drawing.Size(75, 23);
			this.m_btnNo.TabIndex = 3;
			this.m_btnNo.Text = "&No";
			this.m_btnNo.UseVisualStyleBackColor = true;
			// 
			// m_chkDoNotShow
			// 
			this.m_chkDoNotShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_chkDoNotShow.AutoSize = true;
			this.m_chkDoNotShow.Location = new System.Drawing.Point(12, 85);
			this.m_chkDoNotShow.Name = "m_chkDoNotShow";
			this.m_chkDoNotShow.Size = new System.Drawing.Size(165, 17);
			this.m_chkDoNotShow.TabIndex = 4;
			this.m_chkDoNotShow.Text = "&Do not show this dialog again";
			this.m_chkDoNotShow.UseVisualStyleBackColor = true;
			// 
			// YesNoQuestionForm
			// 
			this.AcceptButton = this.m_btnYes;
			this.CancelButton = this.m_btnNo;
			this.ClientSize = new System.Drawing.Size(352, 114);
			this.Controls.Add(this.m_chkDoNotShow);
			this.Controls.Add(this.m_btnNo);
			this.Controls.Add(this.m_btnYes);
			this.Controls.Add(this.m_lblText);
			this.Controls.Add(this.m_img);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "YesNoQuestionForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.YesNoQuestionForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_img)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
