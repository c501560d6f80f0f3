/*
 * Holds a weekly schedule as a 7 by 24 grid of cell type ids indexed by day of week and hour,
 * where 0 is the cleared value. It round-trips the grid through XML with one element per day
 * holding 24 comma-separated ids, and answers lookups for single hours or blocks of days and
 * hours. Only SetIdOfCell raises CellChanged, and only when an id actually changes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.Serialization;

namespace Cyleno.Common.UI.Controls.Scheduler
{
    [Serializable]
    public class ScheduleInfo
    {
        /// <summary>
        /// Rows are indexed by (int)DayOfWeek, so Sunday is row 0, and columns by hour from 0 to
        /// 23.
        /// </summary>
        private int[][] m_cells;
        public ScheduleInfo()
        {
            m_cells = new int[7][];
            for (int i = 0; i < 7; i++)
                m_cells[i] = new int[24];
        }

        internal int[][] Cells
        {
            get { return m_cells; }
            set { m_cells = value; }
        }

        [field: NonSerialized()]
        public event EventHandler CellChanged;
        protected void OnCellChanged()
        {
            if (CellChanged != null)
                CellChanged(this, EventArgs.Empty);
        }

        public static string Serialize(ScheduleInfo info)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
                xmlDoc.AppendChild(xmlDoc.CreateElement("scheduler"));
                XmlElement day = null;
                // Each DayOfWeek name, Sunday through Saturday, becomes a child of the scheduler
                // root; any failure is rethrown as SerializationException.
                foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
                {
                    day = xmlDoc.CreateElement(d.ToString());
                    day.InnerText = SerializeDay(info.Cells, d);
                    xmlDoc.DocumentElement.AppendChild(day);
                }
                return xmlDoc.OuterXml;
            }
            catch (Exception ex)
            {
                throw new SerializationException("Failed to serialize 'ScheduleInfo'", ex);
            }
        }

        private static string SerializeDay(int[][] cells, DayOfWeek day)
        {
            StringBuilder str = new StringBuilder();
            foreach (int x in cells[(int)day])
            {
                if (str.Length != 0)
                    str.Append(",");

                str.Append(x.ToString());
            }

            return str.ToString();
        }

        public static ScheduleInfo Deserialize(string str)
        {
            ScheduleInfo info = new ScheduleInfo();
            try
            {
                // A null or empty input returns a new schedule with every cell set to 0 instead of
                // throwing.
                if (string.IsNullOrEmpty(str))
                    return info;

                XmlDocument xmlDoc = new XmlDocument();
                // A null XmlResolver keeps LoadXml from resolving external resources such as DTDs.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(str);

                XmlNode day;
                foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
                {
                    day = xmlDoc.DocumentElement[d.ToString()];
                    // A missing day element leaves that day's hours at 0; parse or range failures
                    // surface as SerializationException.
                    if (day != null)
                        DeserializeDay(info.Cells, d, day.InnerText);
                }
            }
            catch (Exception ex)
            {
                throw new SerializationException("Failed to deserialize 'ScheduleInfo'", ex);
            }
            return info;
        }

        private static void DeserializeDay(int[][] cells, DayOfWeek day, string dayString)
        {
            // Values fill hours in order starting from 0. Fewer than 24 values leave the remaining
            // hours unchanged, more than 24 throw IndexOutOfRangeException, and a non-number
            // throws FormatException.
            string[] hours = dayString.Split(new char[] { ',' });
            for (int hour = 0; hour < hours.Length; hour++)
                cells[(int)day][hour] = int.Parse(hours[hour]);
        }

        /// <summary>
        /// Only the hour and the day of week of the given time are compared; minutes and the date
        /// are ignored.
        /// </summary>
        public bool CheckOccurrence(DateTime time, int cellValue)
        {
            int hour = time.Hour;
            return GetIdOfCell(hour, time.DayOfWeek) == cellValue;
        }

        /// <summary>
        /// A null type clears every cell to 0, and any other type writes its id into all 168 cells;
        /// neither path raises CellChanged.
        /// </summary>
        public void FillCells(CellType type)
        {
            if (type == null)
            {
                foreach (int[] row in m_cells)
                    Array.Clear(row, 0, row.Length);
            }
            else
            {
                int typeId = type.ID;
                for (int day = 0; day < 7; day++)
                {
                    for (int hour = 0; hour < 24; hour++)
                        m_cells[day][hour] = typeId;
                }
            }
        }
        /// <summary>
        /// Установка типа у ячейки
        /// </summary>
        /// <param name="x">номер часа</param>
        /// <param name="day">день недели</param>
        /// <param name="type">тип ячейки</param>
        public void SetIdOfCell(int x, DayOfWeek day, CellType type)
        {
            int d = (int)day;
            if (m_cells[d][x] != type.ID)
            {
                m_cells[d][x] = type.ID;
                OnCellChanged();
            }
        }

        /// <summary>
        /// Returns the id shared by hours timeFirst through timeFirst + timeLength - 1 on all given
        /// days, or -1 as soon as two differ. days must hold at least one entry. Example: hours 8
        /// and 9 on Monday and Tuesday all at 2 give 2, but if one of them is 3 the result is -1.
        /// </summary>
        public int GetIdOfCells(int timeFirst, DayOfWeek[] days, int timeLength)
        {
            int idFirst = -1;
            foreach (DayOfWeek d in days)
            {
                for (int i = timeFirst; i < timeFirst + timeLength; i++)
                {
                    if (idFirst != -1 && idFirst != m_cells[(int)d][i])
                        return -1;

                    idFirst = m_cells[(int)d][i];
                }
            }
            return GetIdOfCell(timeFirst, days[0]);
        }

        public int GetIdOfCell(int x, DayOfWeek day)
        {
            return GetIdOfCell((int)day, x);
        }

        /// <summary>
        /// Note the argument order: y is the day row and x is the hour.
        /// </summary>
        public int GetIdOfCell(int y, int x)
        {
            return m_cells[y][x];
        }
    }
}
