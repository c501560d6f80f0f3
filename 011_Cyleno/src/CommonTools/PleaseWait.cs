using System.Drawing;
using System.Windows.Forms;

namespace CommonTools
{
    /// <summary>
    /// Small borderless box with a wait message, kept above its owner; ShowPleaseWait shows it.
    /// An empty message shows "Please wait...".
    /// </summary>
    public class PleaseWait : Form
    {
        private Label m_lblMessage;

        public PleaseWait(string message, Form owner)
        {
            m_lblMessage = new Label();
            m_lblMessage.Dock = DockStyle.Fill;
            m_lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            m_lblMessage.BorderStyle = BorderStyle.FixedSingle;
            m_lblMessage.Text = string.IsNullOrEmpty(message) ? "Please wait..." : message;
            Controls.Add(m_lblMessage);

            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(260, 60);
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            Owner = owner;
        }
    }
}
