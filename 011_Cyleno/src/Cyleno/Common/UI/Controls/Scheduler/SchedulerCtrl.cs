/*
 * A Windows Forms control for editing a weekly grid of 24 hour columns by 7 day rows, where each
 * cell stores the id of a CellType in a ScheduleInfo. Day buttons on the left, hour buttons on top
 * and an all button select rows, columns or the whole grid in the SchedulerTable. Checking a cell
 * type's radio button writes that type's id into every selected cell and repaints the table. A
 * grid row becomes a DayOfWeek by adding m_curFirstDayIndex and taking the result modulo 7. The
 * internal methods give the table access to cell types, the description label and the row-to-day
 * mapping.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Cyleno.Common.UI.Controls.Scheduler
{
    public class SchedulerCtrl : UserControl
    {
        #region Private Const

        /// <summary>
        /// The push handlers divide button pixel positions by CellWidth and CellHeight to get grid
        /// indices. For example, a left button at Y=52 gives row 2, so the button layout in the
        /// resources must use these same sizes.
        /// </summary>
        public const int CellWidth = 10;    // Width of cell in pixels
        public const int CellHeight = 26;   // Height of cell in pixels
        public const int CellCountByHor = 24;
        public const int CellCountByVert = 7;

        /// <summary>
        /// LabelMask is used when the selection spans more than one day and LabelShortMask when it
        /// covers a single day. Both are filled in InternalSelectionChanged.
        /// </summary>
        private const string LabelMask = "{0} through {1} from {2} to {3}";
        private const string LabelShortMask = "{0} from {1} to {2}";

        #endregion

        #region Events

        /// <summary>
        /// Occurs whenever the current cell type changed via user manipulations.
        /// </summary>
        public event EventHandler CurrentCellTypeChanged;

        /// <summary>
        /// Occurs whenever the selection has changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnCurrentCellTypeChanged()
        {
            if (CurrentCellTypeChanged != null)
                CurrentCellTypeChanged(this, EventArgs.Empty);
        }
        protected void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Private data

        /// <summary>
        /// Holds the type id of each hour and day cell. It is read by the Internal lookups and
        /// written by btn_CheckedChanged.
        /// </summary>
        ScheduleInfo m_info = new ScheduleInfo();
        private string m_labelMask;
        private CellTypeCollection m_cellTypes;
        /// <summary>
        /// Offset added to a row number before the modulo 7. Init sets it to 0, so row 0 is Sunday,
        /// which matches the left button labels.
        /// </summary>
        private int m_curFirstDayIndex;

        private PushButton m_btnLeft0;
        private PushButtonsPanel m_pnlLeft;
        private PushButton m_btnLeft6;
        private PushButton m_btnLeft5;
        private PushButton m_btnLeft4;
        private PushButton m_btnLeft3;
        private PushButton m_btnLeft2;
        private PushButton m_btnLeft1;
        private PushButton m_btnAll;
        private PushButtonsPanel m_pnlTop;
        private PushButton m_btnTop10;
        private PushButton m_btnTop8;
        private PushButton m_btnTop9;
        private PushButton m_btnTop6;
        private PushButton m_btnTop7;
        private PushButton m_btnTop3;
        private PushButton m_btnTop2;
        private PushButton m_btnTop4;
        private PushButton m_btnTop5;
        private PushButton m_btnTop1;
        private PushButton m_btnTop0;
        private PushButton m_btnTop12;
        private PushButton m_btnTop11;
        private PushButton m_btnTop23;
        private PushButton m_btnTop21;
        private PushButton m_btnTop22;
        private PushButton m_btnTop19;
        private PushButton m_btnTop20;
        private PushButton m_btnTop16;
        private PushButton m_btnTop15;
        private PushButton m_btnTop17;
        private PushButton m_btnTop18;
        private PushButton m_btnTop14;
        private PushButton m_btnTop13;
        private SchedulerTable m_pnlTable;
        private Panel m_pnlCellTypes;
        private PictureBox m_picTime;
        private Label m_lblDesc;
        private IContainer components = null;

        #endregion

        #region Properties

        /// <summary>
        /// CellTypes
        /// </summary>
        [Category("Scheduler")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public CellTypeCollection CellTypes
        {
            get { return m_cellTypes; }
        }

        /// <summary>
        /// Gets or sets all scheduler info.
        /// </summary>
        [Localizable(false), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScheduleInfo ScheduleInfo
        {
            get { return m_info; }
            set
            {
                // The table is invalidated so it repaints from the new data; the value is not
                // checked for null.
                m_info = value;
                m_pnlTable.Invalidate();
            }
        }
        /// <summary>
        /// Current cell type.
        /// </summary>
        public CellType CurrentCellType
        {
            // Returns the first type whose radio button is checked, or null when none is. Radio
            // buttons that share a parent uncheck each other, so normally at most one is checked.
            get
            {
                foreach (CellType type in CellTypes)
                    if (type.TextControl.Checked)
                        return type;
                return null;
            }
            set
            {
                // Checking a radio button raises btn_CheckedChanged, so setting a type also paints
                // the current selection with it. Null unchecks every button and changes no cells.
                if (value != null)
                    value.TextControl.Checked = true;
                else
                {
                    foreach (CellType type in CellTypes)
                        type.TextControl.Checked = false;
                }
            }
        }

        #endregion

        #region Methods

        public SchedulerCtrl()
        {
            // The collection is created before InitializeComponent and receives this control as
            // its owner.
            m_cellTypes = new CellTypeCollection(this);
            InitializeComponent();
            // Init must run after InitializeComponent because it writes to the left buttons
            // created there.
            Init();    // Initialize properties
            m_labelMask = m_lblDesc.Text;  // Save default label mask

            // Set default cell types
            CellType type = new CellType(0, "Permitted");
            type.BackColor = Color.DarkSlateBlue;
            CellTypes.Add(type);
            // Every cell starts as the Permitted type, before the Denied type is added.
            m_info.FillCells(type);
            type = new CellType(1, "Denied");
            type.BackColor = Color.White;
            CellTypes.Add(type);
        }
        /// <summary>
        /// Labels the left buttons Sunday to Saturday from the DayOfWeek names. This matches
        /// GetDayByNumber only while m_curFirstDayIndex is 0.
        /// </summary>
        private void Init()
        {
            m_curFirstDayIndex = 0;
            // Set days for left push buttons panel
            m_btnLeft0.Text = DayOfWeek.Sunday.ToString();
            m_btnLeft1.Text = DayOfWeek.Monday.ToString();
            m_btnLeft2.Text = DayOfWeek.Tuesday.ToString();
            m_btnLeft3.Text = DayOfWeek.Wednesday.ToString();
            m_btnLeft4.Text = DayOfWeek.Thursday.ToString();
            m_btnLeft5.Text = DayOfWeek.Friday.ToString();
            m_btnLeft6.Text = DayOfWeek.Saturday.ToString();
        }

        #region Cell type controls methods

        /// <summary>
        /// Used by List.Sort to order buttons along their panel: by X in horizontal panels and by Y
        /// in vertical ones, as given by the parent's IsVertical. The cast throws if a button's
        /// parent is not a PushButtonsPanel.
        /// </summary>
        private int PushButtonComparison(PushButton b1, PushButton b2)
        {
            int v1 = b1.Location.X;
            int v2 = b2.Location.X;
            bool isVertical = ((PushButtonsPanel)b1.Parent).IsVertical;
            if (isVertical)
            {
                v1 = b1.Location.Y;
                v2 = b2.Location.Y;
            }
            if (v1 < v2)
                return -1;
            else if (v1 > v2)
                return 1;
            else
                return 0;
        }
        private void CreateCellTypeControl(CellType cellType)
        {
            // The color swatch is exactly one grid cell in size, so it shows how a cell of this
            // type is painted.
            Panel img = new Panel();
            img.BorderStyle = BorderStyle.FixedSingle;
            img.Size = new Size(CellWidth, CellHeight);
            img.BackColor = cellType.BackColor;
            m_pnlCellTypes.Controls.Add(img);
            cellType.ImageControl = img;

            RadioButton rb = new RadioButton();
            rb.Text = cellType.DisplayName;
            // Every cell type radio button shares this handler, which applies the checked type to
            // the selection.
            rb.CheckedChanged += new EventHandler(btn_CheckedChanged);
            m_pnlCellTypes.Controls.Add(rb);
            cellType.TextControl = rb;
        }

        #endregion

        #region Internal methods

        internal CellType InternalGetTypeOfCell(int x, int y)
        {
            // x is an hour column and y is a grid row; the row is turned into a day before
            // ScheduleInfo is queried, and FindByID maps the stored id back to a CellType.
            int id = m_info.GetIdOfCell(x, GetDayByNumber(y));
            return m_cellTypes.FindByID(id);
        }
        internal CellType InternalGetTypeOfCells(Rectangle rect)
        {
            // The rectangle is in grid units: Left and Width are hours, and Top and Height are
            // rows turned into consecutive days with wrap-around.
            int id = m_info.GetIdOfCells(rect.Left, GetDaysByNumber(rect.Top, rect.Height), rect.Width);
            return m_cellTypes.FindByID(id);
        }
        internal void InternalUpdateCellTypes()
        {
            int typesCount = CellTypes.Count;
            for (int i = 0; i < typesCount; i++)
            {
                CellType type = CellTypes[i];
                // Only types without controls get them, so repeated calls do not duplicate the
                // swatch and the radio button.
                if (!type.ControlCreated) // Need to create control for new type
                    CreateCellTypeControl(type);
                // Place controls
                int controlsHeight = 29 * typesCount - 3;
                int delta = (m_pnlCellTypes.Height - controlsHeight) / 2;
                type.ImageControl.Location = new Point(0, delta + 29 * i);
                // The radio button sits 5 px right of its swatch and 1 px lower.
                type.TextControl.Location = new Point(type.ImageControl.Size.Width + 5, type.ImageControl.Location.Y + 1);
            }
        }
        internal void InternalSelectionChanged()
        {
            Rectangle rect = m_pnlTable.Selection;
            // Update description
            if (rect == Rectangle.Empty)  // Selection is empty
                m_lblDesc.Text = String.Empty;
            else
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                DateTimeFormatInfo dtf = culture.DateTimeFormat;
                string timeFirstName = Enum.GetName(typeof(DayOfWeek), GetDayByNumber(rect.Top));
                // Bottom - 1 and Right - 1 are the last row and the last column inside the
                // selection. The end time uses minute 59 so the whole last hour is included.
                string timeSecondName = Enum.GetName(typeof(DayOfWeek), GetDayByNumber(rect.Bottom - 1));
                // Times follow the current culture's short time pattern, while day names are the
                // DayOfWeek enum names. With index 0, the rectangle (9,1,8,3) yields "Monday
                // through Wednesday" from 9:00 to 16:59.
                string labelTimeFirst = new DateTime(1, 1, 1, rect.Left, 0, 0).ToString("t");
                string labelTimeSecond = new DateTime(1, 1, 1, rect.Right - 1, 59, 0).ToString("t");
                // Whether the short mask is used depends on the first and last day names being
                // equal.
                if (timeFirstName == timeSecondName)    // Within one day
                    m_lblDesc.Text = String.Format(LabelShortMask,
                        timeFirstName,
                        labelTimeFirst,
                        labelTimeSecond);
                else
                    m_lblDesc.Text = String.Format(LabelMask,
                        timeFirstName,
                        timeSecondName,
                        labelTimeFirst,
                        labelTimeSecond);
            }
            // Also raised when the selection becomes empty.
            OnSelectionChanged();
        }
        internal DayOfWeek GetDayByNumber(int num)
        {
            // Index 0 with num 3 gives Wednesday; index 5 with num 3 gives 8 % 7 = 1, Monday. num
            // plus the index must not be negative, or the cast yields a value outside DayOfWeek.
            return (DayOfWeek)((m_curFirstDayIndex + num) % 7);
        }
        internal DayOfWeek[] GetDaysByNumber(int numFirst, int length)
        {
            DayOfWeek[] days = new DayOfWeek[length];
            // Days wrap past Saturday. Starting at row 5 with length 3, the result is Friday,
            // Saturday, Sunday; a length of 0 gives an empty array.
            for (int i = 0; i < length; i++)
                days[i] = GetDayByNumber(i + numFirst);
            return days;
        }
        #endregion

        #region Control events

        private void btn_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = ((RadioButton)sender);
            // The button being unchecked raises this event too; only the newly checked one applies
            // its type.
            if (rb.Checked)
            {
                CellType type = this.CurrentCellType;
                Rectangle rect = m_pnlTable.Selection;
                if (type != null && rect != Rectangle.Empty)
                {   // Set id's for all cells of selection
                    // Covers Height rows and Width hour columns of the selection. For example,
                    // (0,2,24,1) sets all 24 hours of Tuesday when the index is 0.
                    for (int h = rect.Top; h < rect.Top + rect.Height; h++)
                    {
                        for (int w = rect.Left; w < rect.Left + rect.Width; w++)
                        {
                            m_info.SetIdOfCell(w, GetDayByNumber(h), type);
                        }
                    }
                    m_pnlTable.Invalidate();
                }
            }
        }
        private void m_pnlLeft_PushStateChanged(object sender, EventArgs e)
        {
            if (m_pnlLeft.SelectedButtons.Count > 0)
            {
                // Sorting list of buttons by sorting
                m_pnlLeft.SelectedButtons.Sort(PushButtonComparison);
                // The topmost pushed button's Y divided by CellHeight gives the first row, and the
                // button count gives the number of rows, across all 24 hours. The result matches
                // the pushed buttons only when they are adjacent.
                m_pnlTable.SelectRectangle(
                    new Rectangle(0,
                                   m_pnlLeft.SelectedButtons[0].Location.Y / CellHeight,
                                   CellCountByHor,
                                   m_pnlLeft.SelectedButtons.Count));
            }
            else
                m_pnlTable.SelectRectangle(Rectangle.Empty);
        }
        private void m_pnlTop_PushStateChanged(object sender, EventArgs e)
        {
            if (m_pnlTop.SelectedButtons.Count > 0)
            {
                // Sorting list of buttons by sorting
                m_pnlTop.SelectedButtons.Sort(PushButtonComparison);
                // The leftmost pushed button's X divided by CellWidth gives the first column; a
                // button at X=90 starts at hour 9. The selection spans all 7 rows.
                m_pnlTable.SelectRectangle(
                    new Rectangle(m_pnlTop.SelectedButtons[0].Location.X / CellWidth,
                                   0,
                                   m_pnlTop.SelectedButtons.Count,
                                   CellCountByVert));
            }
            else
                m_pnlTable.SelectRectangle(Rectangle.Empty);
        }
        private void m_btnAll_PushStateChanged(object sender, EventArgs e)
        {
            // Selects the whole grid when pushed; releasing the button does nothing here.
            if (m_btnAll.Pushed)
                m_pnlTable.SelectRectangle(new Rectangle(0, 0, CellCountByHor, CellCountByVert));
        }
        private void m_btnAll_MouseCaptureChanged(object sender, EventArgs e)
        {
            // Finds the direct child control under the cursor. Anything other than m_btnAll,
            // including a control that is not a PushButton and so yields null, clears the
            // selection.
            PushButton btnReal = this.GetChildAtPoint(this.PointToClient(Control.MousePosition)) as PushButton;
            if (btnReal != m_btnAll)
                m_pnlTable.SelectRectangle(Rectangle.Empty);
        }

        #endregion

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls are disposed by the
            // base class through Controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes and positions of all controls come from the resource file. The pixel-to-index
        /// arithmetic in the push handlers therefore depends on those values matching CellWidth and
        /// CellHeight.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SchedulerCtrl));
            this.m_pnlCellTypes = new Panel();
            this.m_picTime = new PictureBox();
            this.m_lblDesc = new Label();
            this.m_pnlTable = new SchedulerTable();
            this.m_pnlTop = new PushButtonsPanel();
            this.m_btnTop23 = new PushButton();
            this.m_btnTop21 = new PushButton();
            this.m_btnTop22 = new PushButton();
            this.m_btnTop19 = new PushButton();
            this.m_btnTop20 = new PushButton();
            this.m_btnTop16 = new PushButton();
            this.m_btnTop15 = new PushButton();
            this.m_btnTop17 = new PushButton();
            this.m_btnTop18 = new PushButton();
            this.m_btnTop14 = new PushButton();
            this.m_btnTop13 = new PushButton();
            this.m_btnTop12 = new PushButton();
            this.m_btnTop11 = new PushButton();
            this.m_btnTop10 = new PushButton();
            this.m_btnTop8 = new PushButton();
            this.m_btnTop9 = new PushButton();
            this.m_btnTop6 = new PushButton();
            this.m_btnTop7 = new PushButton();
            this.m_btnTop3 = new PushButton();
            this.m_btnTop2 = new PushButton();
            this.m_btnTop4 = new PushButton();
            this.m_btnTop5 = new PushButton();
            this.m_btnTop1 = new PushButton();
            this.m_btnTop0 = new PushButton();
            this.m_btnAll = new PushButton();
            this.m_pnlLeft = new PushButtonsPanel();
            this.m_btnLeft6 = new PushButton();
            this.m_btnLeft5 = new PushButton();
            this.m_btnLeft4 = new PushButton();
            this.m_btnLeft3 = new PushButton();
            this.m_btnLeft2 = new PushButton();
            this.m_btnLeft1 = new PushButton();
            this.m_btnLeft0 = new PushButton();
            ((ISupportInitialize)(this.m_picTime)).BeginInit();
            this.m_pnlTop.SuspendLayout();
            this.m_pnlLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnlCellTypes
            // 
            resources.ApplyResources(this.m_pnlCellTypes, "m_pnlCellTypes");
            this.m_pnlCellTypes.Name = "m_pnlCellTypes";
            // 
            // m_picTime
            // 
            resources.ApplyResources(this.m_picTime, "m_picTime");
            this.m_picTime.InitialImage = null;
            this.m_picTime.Name = "m_picTime";
            this.m_picTime.TabStop = false;
            // 
            // m_lblDesc
            // 
            resources.ApplyResources(this.m_lblDesc, "m_lblDesc");
            this.m_lblDesc.Name = "m_lblDesc";
            // 
            // m_pnlTable
            // 
            resources.ApplyResources(this.m_pnlTable, "m_pnlTable");
            this.m_pnlTable.Name = "m_pnlTable";
            // 
            // m_pnlTop
            // 
            this.m_pnlTop.Controls.Add(this.m_btnTop23);
            this.m_pnlTop.Controls.Add(this.m_btnTop21);
            this.m_pnlTop.Controls.Add(this.m_btnTop22);
            this.m_pnlTop.Controls.Add(this.m_btnTop19);
            this.m_pnlTop.Controls.Add(this.m_btnTop20);
            this.m_pnlTop.Controls.Add(this.m_btnTop16);
            this.m_pnlTop.Controls.Add(this.m_btnTop15);
            this.m_pnlTop.Controls.Add(this.m_btnTop17);
            this.m_pnlTop.Controls.Add(this.m_btnTop18);
            this.m_pnlTop.Controls.Add(this.m_btnTop14);
            this.m_pnlTop.Controls.Add(this.m_btnTop13);
            this.m_pnlTop.Controls.Add(this.m_btnTop12);
            this.m_pnlTop.Controls.Add(this.m_btnTop11);
            this.m_pnlTop.Controls.Add(this.m_btnTop10);
            this.m_pnlTop.Controls.Add(this.m_btnTop8);
            this.m_pnlTop.Controls.Add(this.m_btnTop9);
            this.m_pnlTop.Controls.Add(this.m_btnTop6);
            this.m_pnlTop.Controls.Add(this.m_btnTop7);
            this.m_pnlTop.Controls.Add(this.m_btnTop3);
            this.m_pnlTop.Controls.Add(this.m_btnTop2);
            this.m_pnlTop.Controls.Add(this.m_btnTop4);
            this.m_pnlTop.Controls.Add(this.m_btnTop5);
            this.m_pnlTop.Controls.Add(this.m_btnTop1);
            this.m_pnlTop.Controls.Add(this.m_btnTop0);
            resources.ApplyResources(this.m_pnlTop, "m_pnlTop");
            this.m_pnlTop.Name = "m_pnlTop";
            this.m_pnlTop.PushStateChanged += new EventHandler(this.m_pnlTop_PushStateChanged);
            // 
            // m_btnTop23
            // 
            resources.ApplyResources(this.m_btnTop23, "m_btnTop23");
            this.m_btnTop23.AutoPop = false;
            this.m_btnTop23.Name = "m_btnTop23";
            this.m_btnTop23.Pushed = false;
            this.m_btnTop23.UseVisualStyleBackColor = true;
            // 
            // m_btnTop21
            // 
            resources.ApplyResources(this.m_btnTop21, "m_btnTop21");
            this.m_btnTop21.AutoPop = false;
            this.m_btnTop21.Name = "m_btnTop21";
            this.m_btnTop21.Pushed = false;
            this.m_btnTop21.UseVisualStyleBackColor = true;
            // 
            // m_btnTop22
            // 
            resources.ApplyResources(this.m_btnTop22, "m_btnTop22");
            this.m_btnTop22.AutoPop = false;
            this.m_btnTop22.Name = "m_btnTop22";
            this.m_btnTop22.Pushed = false;
            this.m_btnTop22.UseVisualStyleBackColor = true;
            // 
            // m_btnTop19
            // 
            resources.ApplyResources(this.m_btnTop19, "m_btnTop19");
            this.m_btnTop19.AutoPop = false;
            this.m_btnTop19.Name = "m_btnTop19";
            this.m_btnTop19.Pushed = false;
            this.m_btnTop19.UseVisualStyleBackColor = true;
            // 
            // m_btnTop20
            // 
            resources.ApplyResources(this.m_btnTop20, "m_btnTop20");
            this.m_btnTop20.AutoPop = false;
            this.m_btnTop20.Name = "m_btnTop20";
            this.m_btnTop20.Pushed = false;
            this.m_btnTop20.UseVisualStyleBackColor = true;
            // 
            // m_btnTop16
            // 
            resources.ApplyResources(this.m_btnTop16, "m_btnTop16");
            this.m_btnTop16.AutoPop = false;
            this.m_btnTop16.Name = "m_btnTop16";
            this.m_btnTop16.Pushed = false;
            this.m_btnTop16.UseVisualStyleBackColor = true;
            // 
            // m_btnTop15
            // 
            resources.ApplyResources(this.m_btnTop15, "m_btnTop15");
            this.m_btnTop15.AutoPop = false;
            this.m_btnTop15.Name = "m_btnTop15";
            this.m_btnTop15.Pushed = false;
            this.m_btnTop15.UseVisualStyleBackColor = true;
            // 
            // m_btnTop17
            // 
            resources.ApplyResources(this.m_btnTop17, "m_btnTop17");
            this.m_btnTop17.AutoPop = false;
            this.m_btnTop17.Name = "m_btnTop17";
            this.m_btnTop17.Pushed = false;
            this.m_btnTop17.UseVisualStyleBackColor = true;
            // 
            // m_btnTop18
            // 
            resources.ApplyResources(this.m_btnTop18, "m_btnTop18");
            this.m_btnTop18.AutoPop = false;
            this.m_btnTop18.Name = "m_btnTop18";
            this.m_btnTop18.Pushed = false;
            this.m_btnTop18.UseVisualStyleBackColor = true;
            // 
            // m_btnTop14
            // 
            resources.ApplyResources(this.m_btnTop14, "m_btnTop14");
            this.m_btnTop14.AutoPop = false;
            this.m_btnTop14.Name = "m_btnTop14";
            this.m_btnTop14.Pushed = false;
            this.m_btnTop14.UseVisualStyleBackColor = true;
            // 
            // m_btnTop13
            // 
            resources.ApplyResources(this.m_btnTop13, "m_btnTop13");
            this.m_btnTop13.AutoPop = false;
            this.m_btnTop13.Name = "m_btnTop13";
            this.m_btnTop13.Pushed = false;
            this.m_btnTop13.UseVisualStyleBackColor = true;
            // 
            // m_btnTop12
            // 
            resources.ApplyResources(this.m_btnTop12, "m_btnTop12");
            this.m_btnTop12.AutoPop = false;
            this.m_btnTop12.Name = "m_btnTop12";
            this.m_btnTop12.Pushed = false;
            this.m_btnTop12.UseVisualStyleBackColor = true;
            // 
            // m_btnTop11
            // 
            resources.ApplyResources(this.m_btnTop11, "m_btnTop11");
            this.m_btnTop11.AutoPop = false;
            this.m_btnTop11.Name = "m_btnTop11";
            this.m_btnTop11.Pushed = false;
            this.m_btnTop11.UseVisualStyleBackColor = true;
            // 
            // m_btnTop10
            // 
            resources.ApplyResources(this.m_btnTop10, "m_btnTop10");
            this.m_btnTop10.AutoPop = false;
            this.m_btnTop10.Name = "m_btnTop10";
            this.m_btnTop10.Pushed = false;
            this.m_btnTop10.UseVisualStyleBackColor = true;
            // 
            // m_btnTop8
            // 
            resources.ApplyResources(this.m_btnTop8, "m_btnTop8");
            this.m_btnTop8.AutoPop = false;
            this.m_btnTop8.Name = "m_btnTop8";
            this.m_btnTop8.Pushed = false;
            this.m_btnTop8.UseVisualStyleBackColor = true;
            // 
            // m_btnTop9
            // 
            resources.ApplyResources(this.m_btnTop9, "m_btnTop9");
            this.m_btnTop9.AutoPop = false;
            this.m_btnTop9.Name = "m_btnTop9";
            this.m_btnTop9.Pushed = false;
            this.m_btnTop9.UseVisualStyleBackColor = true;
            // 
            // m_btnTop6
            // 
            resources.ApplyResources(this.m_btnTop6, "m_btnTop6");
            this.m_btnTop6.AutoPop = false;
            this.m_btnTop6.Name = "m_btnTop6";
            this.m_btnTop6.Pushed = false;
            this.m_btnTop6.UseVisualStyleBackColor = true;
            // 
            // m_btnTop7
            // 
            resources.ApplyResources(this.m_btnTop7, "m_btnTop7");
            this.m_btnTop7.AutoPop = false;
            this.m_btnTop7.Name = "m_btnTop7";
            this.m_btnTop7.Pushed = false;
            this.m_btnTop7.UseVisualStyleBackColor = true;
            // 
            // m_btnTop3
            // 
            resources.ApplyResources(this.m_btnTop3, "m_btnTop3");
            this.m_btnTop3.AutoPop = false;
            this.m_btnTop3.Name = "m_btnTop3";
            this.m_btnTop3.Pushed = false;
            this.m_btnTop3.UseVisualStyleBackColor = true;
            // 
            // m_btnTop2
            // 
            resources.ApplyResources(this.m_btnTop2, "m_btnTop2");
            this.m_btnTop2.AutoPop = false;
            this.m_btnTop2.Name = "m_btnTop2";
            this.m_btnTop2.Pushed = false;
            this.m_btnTop2.UseVisualStyleBackColor = true;
            // 
            // m_btnTop4
            // 
            resources.ApplyResources(this.m_btnTop4, "m_btnTop4");
            this.m_btnTop4.AutoPop = false;
            this.m_btnTop4.Name = "m_btnTop4";
            this.m_btnTop4.Pushed = false;
            this.m_btnTop4.UseVisualStyleBackColor = true;
            // 
            // m_btnTop5
            // 
            resources.ApplyResources(this.m_btnTop5, "m_btnTop5");
            this.m_btnTop5.AutoPop = false;
            this.m_btnTop5.Name = "m_btnTop5";
            this.m_btnTop5.Pushed = false;
            this.m_btnTop5.UseVisualStyleBackColor = true;
            // 
            // m_btnTop1
            // 
            resources.ApplyResources(this.m_btnTop1, "m_btnTop1");
            this.m_btnTop1.AutoPop = false;
            this.m_btnTop1.Name = "m_btnTop1";
            this.m_btnTop1.Pushed = false;
            this.m_btnTop1.UseVisualStyleBackColor = true;
            // 
            // m_btnTop0
            // 
            resources.ApplyResources(this.m_btnTop0, "m_btnTop0");
            this.m_btnTop0.AutoPop = false;
            this.m_btnTop0.Name = "m_btnTop0";
            this.m_btnTop0.Pushed = false;
            this.m_btnTop0.UseVisualStyleBackColor = true;
            // 
            // m_btnAll
            // 
            resources.ApplyResources(this.m_btnAll, "m_btnAll");
            this.m_btnAll.Name = "m_btnAll";
            this.m_btnAll.Pushed = false;
            this.m_btnAll.UseVisualStyleBackColor = true;
            this.m_btnAll.PushStateChanged += new EventHandler(this.m_btnAll_PushStateChanged);
            this.m_btnAll.MouseCaptureChanged += new EventHandler(this.m_btnAll_MouseCaptureChanged);
            // 
            // m_pnlLeft
            // 
            this.m_pnlLeft.Controls.Add(this.m_btnLeft6);
            this.m_pnlLeft.Controls.Add(this.m_btnLeft5);
            this.m_pnlLeft.Controls.Add(this.m_btnLeft4);
            this.m_pnlLeft.Controls.Add(this.m_btnLeft3);
            this.m_pnlLeft.Controls.Add(this.m_btnLeft2);
            this.m_pnlLeft.Controls.Add(this.m_btnLeft1);
            this.m_pnlLeft.Controls.Add(this.m_btnLeft0);
            resources.ApplyResources(this.m_pnlLeft, "m_pnlLeft");
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.PushStateChanged += new EventHandler(this.m_pnlLeft_PushStateChanged);
            // 
            // m_btnLeft6
            // 
            resources.ApplyResources(this.m_btnLeft6, "m_btnLeft6");
            this.m_btnLeft6.AutoPop = false;
            this.m_btnLeft6.Name = "m_btnLeft6";
            this.m_btnLeft6.Pushed = false;
            this.m_btnLeft6.UseVisualStyleBackColor = true;
            // 
            // m_btnLeft5
            // 
            resources.ApplyResources(this.m_btnLeft5, "m_btnLeft5");
            this.m_btnLeft5.AutoPop = false;
            this.m_btnLeft5.Name = "m_btnLeft5";
            this.m_btnLeft5.Pushed = false;
            this.m_btnLeft5.UseVisualStyleBackColor = true;
            // 
            // m_btnLeft4
            // 
            resources.ApplyResources(this.m_btnLeft4, "m_btnLeft4");
            this.m_btnLeft4.AutoPop = false;
            this.m_btnLeft4.Name = "m_btnLeft4";
            this.m_btnLeft4.Pushed = false;
            this.m_btnLeft4.UseVisualStyleBackColor = true;
            // 
            // m_btnLeft3
            // 
            resources.ApplyResources(this.m_btnLeft3, "m_btnLeft3");
            this.m_btnLeft3.AutoPop = false;
            this.m_btnLeft3.Name = "m_btnLeft3";
            this.m_btnLeft3.Pushed = false;
            this.m_btnLeft3.UseVisualStyleBackColor = true;
            // 
            // m_btnLeft2
            // 
            resources.ApplyResources(this.m_btnLeft2, "m_btnLeft2");
            this.m_btnLeft2.AutoPop = false;
            this.m_btnLeft2.Name = "m_btnLeft2";
            this.m_btnLeft2.Pushed = false;
            this.m_btnLeft2.UseVisualStyleBackColor = true;
            // 
            // m_btnLeft1
            // 
            resources.ApplyResources(this.m_btnLeft1, "m_btnLeft1");
            this.m_btnLeft1.AutoPop = false;
            this.m_btnLeft1.Name = "m_btnLeft1";
            this.m_btnLeft1.Pushed = false;
            this.m_btnLeft1.UseVisualStyleBackColor = true;
            // 
            // m_btnLeft0
            // 
            resources.ApplyResources(this.m_btnLeft0, "m_btnLeft0");
            this.m_btnLeft0.AutoPop = false;
            this.m_btnLeft0.Name = "m_btnLeft0";
            this.m_btnLeft0.Pushed = false;
            this.m_btnLeft0.UseVisualStyleBackColor = true;
            // 
            // SchedulerCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_lblDesc);
            this.Controls.Add(this.m_picTime);
            this.Controls.Add(this.m_pnlCellTypes);
            this.Controls.Add(this.m_pnlTable);
            this.Controls.Add(this.m_pnlTop);
            this.Controls.Add(this.m_btnAll);
            this.Controls.Add(this.m_pnlLeft);
            this.MinimumSize = new Size(438, 277);
            this.Name = "SchedulerCtrl";
            ((ISupportInitialize)(this.m_picTime)).EndInit();
            this.m_pnlTop.ResumeLayout(false);
            this.m_pnlLeft.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
