/*
 * Describes one kind of schedule cell: an id, a display name and a back color, plus an image
 * control and a radio-button control assigned internally.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Cyleno.Common.UI.Controls.Scheduler
{
    public class CellType
    {
        int m_id;
        string m_displayName;
        Color m_color;

        //Image
        Control m_ctrlImage;

        //Text
        RadioButton m_ctrlText;

        /// <summary>
        /// ID is the value that ScheduleInfo.SetIdOfCell and FillCells store in the grid for this
        /// kind.
        /// </summary>
        public CellType(int id, string displayName)
        {
            m_id = id;
            m_displayName = displayName;
        }

        public int ID
        {
            get { return m_id;}
        }

        [DefaultValue(typeof(Color), "DarkBlue")]
        public Color BackColor
        {
            get { return m_color; }
            set { m_color = value; }
        }

        [DefaultValue("")]
        public string DisplayName
        {
            get { return m_displayName; }
        }

        /// <summary>
        /// True once a text radio button has been assigned; the image control is not checked.
        /// </summary>
        internal bool ControlCreated
        {
            get { return m_ctrlText != null; }
        }

        internal Control ImageControl
        {
            get { return m_ctrlImage; }
            set { m_ctrlImage = value; }
        }

        internal RadioButton TextControl
        {
            get { return m_ctrlText; }
            set { m_ctrlText = value; }
        }
    }
}
