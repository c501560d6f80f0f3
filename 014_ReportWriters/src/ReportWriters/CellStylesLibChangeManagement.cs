/*
 * Builds the named SpreadsheetML cell styles for the change-management workbook and hands them out
 * through Styles. The constructor calls each private factory once, in a fixed order, and keeps the
 * results in one list. The static string properties return the IDs the factories assign, so
 * writers can point a cell at a style by that same key. Every style uses fixed fonts and colors
 * except the date-time style, whose number format is tied to the current thread's culture when the
 * object is constructed.
 */
using System;
using System.Collections.Generic;
using CarlosAg.ExcelXmlWriter;
using System.Threading;

namespace ReportWriters
{
    public class CellStylesLibChangeManagement : ICellStylesLib
    {
        public static string Default
        {
            get { return "Default"; }
        }
        public static string Bottom2Border
        {
            get { return "Bottom2Border"; }
        }
        public static string BoldCalibri
        {
            get { return "BoldCalibri"; }
        }
        public static string BoldCambria
        {
            get { return "BoldCambria"; }
        }
        
        /// <summary>
        /// Returns "DateTime", which differs in case from the property name; use this property
        /// rather than a literal so the ID matches the created style.
        /// </summary>
        public static string dateTime
        {
            get { return "DateTime"; }
        }        
        /// <summary>
        /// The ID is "WorkSheetTitle", with a capital S, so a typed literal "WorksheetTitle" would
        /// not match.
        /// </summary>
        public static string WorksheetTitle
        {
            get { return "WorkSheetTitle"; }
        }
        /// <summary>
        /// Filled only by the constructor, with one entry per factory and six entries in all.
        /// </summary>
        List<WorksheetStyle> mStyles = new List<WorksheetStyle>();

        public IEnumerable<WorksheetStyle> Styles
        {
            get
            {
                return mStyles;
            }
           
        }

        #region constructors
        public CellStylesLibChangeManagement()
        {
            // The order of these calls is the order in which Styles yields the styles.
            mStyles.Add(CreateDefaultStyle());
            mStyles.Add(CreateBottom2BorderStyle());
            mStyles.Add(CreateBoldCalibriStyle());
            mStyles.Add(CreateDateTimeStyle());
            mStyles.Add(CreateWorksheetTitleStyle());
            mStyles.Add(CreateBoldCambriaStyle());
        }
        #endregion constructors
        #region Actual Creation Methods
        WorksheetStyle CreateDefaultStyle()
        {
            WorksheetStyle defaultStyle = new WorksheetStyle(Default);
            // The ID stays "Default" while the display name becomes "Normal"; in SpreadsheetML the
            // style with ID Default is the base that other styles fall back on.
            defaultStyle.Name = "Normal";
            defaultStyle.Font.FontName = "Calibri";
            defaultStyle.Font.Color = "#000000";
            defaultStyle.Alignment.Vertical = StyleVerticalAlignment.Bottom;

            return defaultStyle;
        }
        WorksheetStyle CreateBottom2BorderStyle()
        {
            WorksheetStyle bottom2BorderStyle = new WorksheetStyle(Bottom2Border);
            bottom2BorderStyle.Font.Bold = true;
            bottom2BorderStyle.Alignment.WrapText = false;
            bottom2BorderStyle.Font.FontName = "Calibri";
            bottom2BorderStyle.Font.Color = "#000000";
            // Adds a double line under the cell with weight 3, the look this style's ID names.
            bottom2BorderStyle.Borders.Add(StylePosition.Bottom, LineStyleOption.Double, 3);
            return bottom2BorderStyle;
        }
        WorksheetStyle CreateBoldCalibriStyle()
        {
            WorksheetStyle boldCalibriStyle = new WorksheetStyle(BoldCalibri);
            boldCalibriStyle.Font.Bold = true;
            boldCalibriStyle.Alignment.WrapText = false;
            boldCalibriStyle.Font.FontName = "Calibri";
            boldCalibriStyle.Font.Color = "#000000";            
            return boldCalibriStyle;
        }
        WorksheetStyle CreateBoldCambriaStyle()
        {
            // This builds the 14 pt Cambria style.
            WorksheetStyle boldCambriaStyle = new WorksheetStyle(BoldCambria);
            boldCambriaStyle.Font.Bold = true;
            boldCambriaStyle.Alignment.WrapText = false;
            boldCambriaStyle.Font.FontName = "Cambria";
            boldCambriaStyle.Font.Size = 14;
            boldCambriaStyle.Font.Color = "#003366";
            return boldCambriaStyle;
        }        
        WorksheetStyle CreateDateTimeStyle()
        {
            WorksheetStyle dateTimeStyle = new WorksheetStyle(dateTime);
            // Formats the LCID as lowercase hex, so 1033 becomes "409", the form Excel's [$-...]
            // locale prefix takes.
            string culture = Thread.CurrentThread.CurrentCulture.LCID.ToString("x");
            // With LCID 1033 this gives [$-409]m/d/yy\ h:mm\ AM/PM;@; the backslashes keep the
            // spaces literal, and the ;@ section shows text values unchanged.
            dateTimeStyle.NumberFormat = "[$-" + culture + "]m/d/yy\\ h:mm\\ AM/PM;@";

            return dateTimeStyle;
        }
        WorksheetStyle CreateWorksheetTitleStyle()
        {
            WorksheetStyle worksheetTitleStyle = new WorksheetStyle(WorksheetTitle);
            worksheetTitleStyle.Font.FontName = "Cambria";
            // Sized 26 and centered, making it the largest style here, above the 14 pt Cambria
            // one.
            worksheetTitleStyle.Font.Size = 26;
            worksheetTitleStyle.Font.Color = "#003366";
            worksheetTitleStyle.Alignment.Horizontal = StyleHorizontalAlignment.Center;
            worksheetTitleStyle.Alignment.Vertical = StyleVerticalAlignment.Bottom;
            
            return worksheetTitleStyle;
        }
        #endregion Actual Creation Methods
    }
}
