/*
 * Builds an Excel performance report from a report file's extends by driving Excel through COM
 * interop. generateImpl reads the period length and copies the template extend into a temporary
 * workbook. For each data subsystem, it copies every matching data extend to a temp file, imports
 * it as a hidden sheet, and builds a pivot table and line chart on a new sheet. Each chart sheet
 * gets a link on the Welcome sheet and a link back to it; the Welcome sheet is then filled with
 * the period, hosts and creation time. The instance fields hold per-run Excel objects and paths,
 * so the helpers only work in the order generateImpl calls them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using Cyleno.Vmr;
using System.Threading;
using System.Globalization;
using Utilities;

namespace ReportWriters
{
    class ReportMonitorPerformance : ReportFormatterBase
    {
        #region aux_types
        /// <summary>
        /// Pairs one subsystem's combined data extend type with file and sheet names; the loop in
        /// generateImpl reads only ExtendType, and sheet names come from the extends themselves.
        /// </summary>
        protected struct FileSheetType
        {
            public readonly string FileName;
            public readonly string SheetName;
            public readonly Int64 ExtendType;
            public readonly string PivotSheetName;

            public FileSheetType( string i_FileName, string i_DataSheetName, string i_PivotSheetName,
                Int64 i_ExtendType )
            {
                FileName = i_FileName;
                SheetName = i_DataSheetName;
                ExtendType = i_ExtendType;
                PivotSheetName = i_PivotSheetName;
            }
        }

        /// <summary>
        /// Describes one data column: its column letter, the header text used to look up the pivot
        /// field, and the orientation that field gets in createPivotChart.
        /// </summary>
        protected class ExcelColumnInfo
        {
            public readonly string ExcelColumnName;
            public readonly string ColumnValueRangeName;
            public readonly string DisplayName;
            public readonly XlPivotFieldOrientation Orientation;

            public ExcelColumnInfo( string i_ExcelColumnName, string i_DisplayName,
                XlPivotFieldOrientation i_Orientation )
            {
                ExcelColumnName = i_ExcelColumnName;
                // Address of the header cell in row 1, e.g. "B" gives "B1".
                ColumnValueRangeName = i_ExcelColumnName + "1";
                Orientation = i_Orientation;
                DisplayName = i_DisplayName;
            }
        }

        /// <summary>
        /// Collects column/value pairs in the order they are added.
        /// </summary>
        protected class PivotTableFilter
        {
            public struct ColumnValue
            {
                public ExcelColumnInfo m_ColumnInfo;
                public object m_Value;

                public ColumnValue( ExcelColumnInfo i_ColumnInfo, object i_Value )
                {
                    m_ColumnInfo = i_ColumnInfo;
                    m_Value = i_Value;
                }
            }

            public void Add( ExcelColumnInfo i_ColumnInfo, object i_Value )
            {
                m_Filters.Add( new ColumnValue( i_ColumnInfo, i_Value ) );
            }

            public IList<ColumnValue> Values
            {
                get
                {
                    return m_Filters;
                }
            }

            /// <summary>
            /// Each value goes to row 2 of its column, addressed relative to i_Range's top-left
            /// cell; e.g. a filter on column "D" writes D2 of that range.
            /// </summary>
            public void ToRange( Range i_Range, Worksheet i_DataSheet )
            {
                var row = i_Range.Row;
                foreach( ColumnValue f in m_Filters )
                {
                    string rangeName = f.m_ColumnInfo.ExcelColumnName + 2;
                    var cell = i_Range.get_Range( rangeName, Type.Missing );
                    cell.Value = f.m_Value;
                }
            }

            protected IList< ColumnValue > m_Filters = new List< ColumnValue >();
        }

        /// <summary>
        /// Set as the Binder before every Deserialize call in this class, restricting which types
        /// BinaryFormatter may create from extend data.
        /// </summary>
        internal sealed class ExtendValueBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType( string assemblyName, string typeName )
            {
                // Only Int64, DateTime, nullable DateTime, List<string> and the lists of
                // DateTime pairs (ReportMonitorPerformance2's uptime and downtime periods) from
                // mscorlib are accepted. Returning null lets the formatter resolve those types
                // itself. Any other type throws SerializationException, which stops
                // deserialization of that extend.
                if( ( assemblyName != null ) && assemblyName.StartsWith( "mscorlib," ) && ( typeName != null ) &&
                    ( typeName == "System.Int64" || typeName == "System.DateTime" ||
                      typeName.StartsWith( "System.Nullable`1[[System.DateTime," ) ||
                      typeName.StartsWith( "System.Collections.Generic.List`1[[System.String," ) ||
                      typeName.StartsWith( "System.Collections.Generic.List`1[[System.Collections.Generic.KeyValuePair`2[[System.DateTime," ) ||
                      typeName.StartsWith( "System.Collections.Generic.KeyValuePair`2[[System.DateTime," ) ) )
                {
                    return null;
                }

                throw new System.Runtime.Serialization.SerializationException( "Unexpected type in report data: " + typeName );
            }
        }
        #endregion

        public ReportMonitorPerformance()
            : base()
        {
            // nop
        }

        /// <summary>
        /// Identifier of this formatter, returned by GetFormatterType and getType.
        /// </summary>
        protected static Guid m_Type = new Guid( "6FAE8E28-89A3-4120-81A1-8BC78F631E35" );

        public static Guid GetFormatterType()
        {
            return m_Type;
        }

        #region column_names_and_constants
        /// <summary>
        /// An extend type packs two parts: the low 16 bits give the kind and the high 16 bits the
        /// data subsystem. E.g. CPU data is 0x00010000 + 1 = 0x00010001; masking with
        /// ExtendTypeMask_Type gives 1, and masking with ExtendTypeMask_DataSubsystem gives
        /// 0x00010000.
        /// </summary>
        protected const Int64 ExtendTypeMask_Type = 0x0000FFFF;
        protected const Int64 ExtendTypeMask_DataSubsystem = 0xFFFF0000;

        protected const Int64 ExtendType_Data = 1;
        protected const Int64 ExtendType_Template = 2;
        protected const Int64 ExtendType_Timespan = 3;
        protected const Int64 ExtendType_PeriodStart = 4;
        protected const Int64 ExtendType_PeriodEnd = 5;
        protected const Int64 ExtendType_Hosts = 6;

        protected const Int64 ExtendType_Data_CPU = 0x00010000;
        protected const Int64 ExtendType_Data_Memory = 0x00020000;
        protected const Int64 ExtendType_Data_Network = 0x00030000;
        protected const Int64 ExtendType_Data_Disk = 0x00040000;
        protected const Int64 ExtendType_Data_Swap = 0x00050000;
        
        protected const string m_UpperLeftRangeName = "A1";
        protected const string m_CpuSheetName = "CPUData";
        protected const string m_MemorySheetName = "MemoryData";
        protected const string m_DiskSheetName = "DiskData";
        protected const string m_SwapSheetName = "SwapData";
        protected const string m_NetworkSheetName = "NetworkData";
        protected const string m_CpuPivotSheetName = "CPUStatistics";
        protected const string m_MemoryPivotSheetName = "MemoryStatistics";
        protected const string m_DiskPivotSheetName = "DiskStatistics";
        protected const string m_SwapPivotSheetName = "SwapStatistics";
        protected const string m_NetworkPivotSheetName = "NetworkStatistics";

        protected const string m_TopColumnName = "Top";
        protected const string m_Level1ColumnName = "Level 1";
        protected const string m_DateColumnName = "Date";
        protected const string m_SubsystemColummnName = "Subsystem";
        protected const string m_DeviceNameColumnName = "DeviceName";
        protected const string m_ParameterColumnName = "Parameter";
        protected const string m_ValueColumnName = "Value";

        protected const string m_WelcomeSheetName = "Welcome";
        protected const string m_WelcomeLinkColumn = "C";
        protected const string m_WelcomeRightColumn = "N";
        /// <summary>
        /// Welcome layout: chart links start at C8 and move down one row each; the host list,
        /// report period and creation date go to D3, D4 and D5.
        /// </summary>
        protected const int m_WelcomeLinkFirstRow = 8;
        protected const int m_WelcomeHeadFirstRow = 3;
        protected const int m_WelcomeHeadLastRow = 5;
        protected const int m_WelcomeHostsRow = 3;
        protected const int m_WelcomeReportPeriodRow = 4;
        protected const int m_WelcomeCreatedDateRow = 5;

        /// <summary>
        /// Stays null when the template has no Welcome sheet; addWelcomeLink and addLinkToWelcome
        /// then do nothing.
        /// </summary>
        protected Worksheet m_WelcomeSheet = null;
        /// <summary>
        /// Next free link row on Welcome, advanced by addWelcomeLink and read by applyWelcomeDesign
        /// to size the framed area.
        /// </summary>
        protected int m_WelcomeLinkRow = m_WelcomeLinkFirstRow;
        protected const string m_WelcomeInfoColumn = "D";
        protected const string m_HomeUrl = "http://www.cyleno.com/";
                        
        protected const string m_PivotTableColumn = "A";
        /// <summary>
        /// Pivot table anchor A38 sits below the title (rows 3–4) and the chart starting at row 6;
        /// the white background fills A3:J37, just above it.
        /// </summary>
        protected const int m_PivotTableRow = 38;

        protected const int m_PivotFirstDataRow = 2;

        protected const int m_PivotChartTopRow = 6;
        protected const string m_PivotChartLeftColumn = "A";
        protected const string m_PivotChartRightColumn = "J";
        protected const int m_PivotChartHeight = 410;

        protected const int m_PivotChartTitleTopRow = 3;
        protected const int m_PivotChartTitleBottomRow = 4;
        /// <summary>
        /// Number of rows the framed Welcome area extends past the last link row.
        /// </summary>
        protected int m_WelcomeBottomDelta = 5;

        protected const int m_PivotHomeLinkRow = 5;

        protected const string m_PivotTemplateName = "PivotTemplate";
        /// <summary>
        /// Excel limits sheet names to 31 characters and rejects these characters; adaptSheetName
        /// enforces both limits.
        /// </summary>
        protected const int m_ExcelMaxSheetName = 31;
        protected char[] m_ExcelInvSheetChars = new char[] { '\\', '/', '?', '*', '[', ']' };

        /// <summary>
        /// 2 MiB (2,097,152 bytes) copy buffer, allocated once per generateImpl call and shared by
        /// every extend copy.
        /// </summary>
        protected const long m_cBufferSize = 2 * 1024 * 1024;
        #endregion

        #region data_members

        protected string m_CpuDataFileName;
        protected string m_MemoryDataFileName;
        protected string m_DiskDataFileName;
        protected string m_SwapDataFileName;
        protected string m_NetworkDataFileName;

        protected string m_TemplateFileName;
        /// <summary>
        /// Temp directory path including a trailing separator; every temp file name is appended
        /// directly to it.
        /// </summary>
        protected string m_WorkingDirectoryRoot;

        protected Microsoft.Office.Interop.Excel.Application m_ExcelApp;
        protected Microsoft.Office.Interop.Excel.Workbook m_Workbook;

        protected IList< FileSheetType > m_FileSheetTypeList;

        /// <summary>
        /// Length of the reported period, taken from the Timespan extend; createPivotChart uses it
        /// to choose date grouping levels.
        /// </summary>
        protected TimeSpan m_ReportPeriod;

        /// <summary>
        /// Column layout filled by initTemplateHeaders before any pivot table is built.
        /// </summary>
        protected IList< ExcelColumnInfo > m_TemplateColumns;
        #endregion

        #region helpers

        #region names

        /// <summary>
        /// Makes a unique path from a new GUID; data extends get ".000" and any other kind ".xlsx".
        /// E.g. a memory data extend has type 0x00020001, which masks to 1, giving
        /// "&lt;dir&gt;&lt;guid&gt;.000".
        /// </summary>
        protected string getExtendTempFileName( VmrReader.Extend i_Extend )
        {
            StringBuilder name = new StringBuilder();
            name.Append(m_WorkingDirectoryRoot);
            
            name.Append( Guid.NewGuid().ToString() );

            Int64 extendType = i_Extend.Type & ExtendTypeMask_Type;
            switch( extendType )
            {
                case ExtendType_Data:
                    name.Append( ".000" );
                    break;

                default:
                    name.Append( ".xlsx" ); // устанавливаем расширение
                    break;
            }

            return name.ToString();
        }

        /// <summary>
        /// Truncates to 31 characters first, then replaces each forbidden character with 'X', so
        /// the result never exceeds 31; e.g. "CPU - eth0/1" becomes "CPU - eth0X1".
        /// </summary>
        protected void adaptSheetName( ref string io_Name )
        {
            if( io_Name.Length > m_ExcelMaxSheetName )
            {
                io_Name = io_Name.Substring( 0, m_ExcelMaxSheetName );
            }

            foreach( char c in m_ExcelInvSheetChars )
            {
                io_Name = io_Name.Replace( c, 'X' );
            }
        }

        /// <summary>
        /// Picks a prefix from the subsystem bits, appends the extend name and adapts the result;
        /// an unknown subsystem gets no prefix, leaving just the adapted name.
        /// </summary>
        protected string getDataExtendPivotSheetName( VmrReader.Extend i_Extend )
        {
            string prefix;

            Int64 extendType = i_Extend.Type & ExtendTypeMask_DataSubsystem;
            switch( extendType )
            {
                case ExtendType_Data_CPU:
                    prefix = "CPU - ";
                    break;
                
                case ExtendType_Data_Memory:
                    prefix = "Memory - ";
                    break;

                case ExtendType_Data_Network:
                    prefix = "Network - ";
                    break;

                case ExtendType_Data_Disk:
                    prefix = "Disk - ";
                    break;

                case ExtendType_Data_Swap:
                    prefix = "Swap - ";
                    break;

                default:
                    prefix = string.Empty;
                    break;
            }

            prefix += i_Extend.Name;
            adaptSheetName( ref prefix );
            return prefix;
        }

        /// <summary>
        /// Same prefix rule as the sheet name but not adapted, so the full length and original
        /// characters are kept for the Welcome link text.
        /// </summary>
        protected string getExtendLinkName( VmrReader.Extend i_Extend )
        {
            string prefix;

            Int64 extendType = i_Extend.Type & ExtendTypeMask_DataSubsystem;
            switch( extendType )
            {
                case ExtendType_Data_CPU:
                    prefix = "CPU - ";
                    break;

                case ExtendType_Data_Memory:
                    prefix = "Memory - ";
                    break;

                case ExtendType_Data_Network:
                    prefix = "Network - ";
                    break;

                case ExtendType_Data_Disk:
                    prefix = "Disk - ";
                    break;

                case ExtendType_Data_Swap:
                    prefix = "Swap - ";
                    break;

                default:
                    prefix = string.Empty;
                    break;
            }

            prefix += i_Extend.Name;
            return prefix;
        }

        /// <summary>
        /// Chart sheet title; same text as the link name, with no length limit.
        /// </summary>
        protected string getSheetTitle( VmrReader.Extend i_Extend )
        {
            string prefix;

            Int64 extendType = i_Extend.Type & ExtendTypeMask_DataSubsystem;
            switch( extendType )
            {
                case ExtendType_Data_CPU:
                    prefix = "CPU - ";
                    break;

                case ExtendType_Data_Memory:
                    prefix = "Memory - ";
                    break;

                case ExtendType_Data_Network:
                    prefix = "Network - ";
                    break;

                case ExtendType_Data_Disk:
                    prefix = "Disk - ";
                    break;

                case ExtendType_Data_Swap:
                    prefix = "Swap - ";
                    break;

                default:
                    prefix = string.Empty;
                    break;
            }

            prefix += i_Extend.Name;
            return prefix;
        }

        /// <summary>
        /// "DATA" is prepended to the already adapted pivot name and the result adapted again, so a
        /// long name loses characters at the end: a 31-character pivot name keeps only its first 27
        /// characters after "DATA".
        /// </summary>
        protected string getDataExtendDataSheetName( VmrReader.Extend i_Extend )
        {
            string s = @"DATA";
            s += getDataExtendPivotSheetName( i_Extend );
            
            adaptSheetName( ref s );
            return s;
        }
        #endregion
        #endregion

        /// <summary>
        /// Only the first report id is used. Order matters: column layout, working directory,
        /// culture switch, period read, Excel start, template open, then per-extend import and
        /// charting, then Welcome design and save; the finally block undoes everything still held.
        /// </summary>
        protected override void generateImpl( Utilities.Notificator notificator, string i_ReportName, string i_TargetFileName )
        {
            if( ( m_ReportIds == null ) || ( m_ReportIds.Count == 0 ) )
                throw new InvalidOperationException( "Failed in generating report because report ids array is null or empty." );

            string reportId = m_ReportIds[ 0 ];

            // m_TemplateColumns must exist before createPivotChart reads it.
            initTemplateHeaders();

            CultureInfo threadCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo englishCulture = new CultureInfo( "en-US", false );
            
            string workingDirectory = createWorkingDirectory();
            // The trailing separator lets file names below be appended without Path.Combine.
            m_WorkingDirectoryRoot = workingDirectory + Path.DirectorySeparatorChar;
            try
            {
                byte[] readingBuffer = new byte[ m_cBufferSize ] ;

                m_CpuDataFileName = m_WorkingDirectoryRoot + "cpudata.csv";
                m_MemoryDataFileName = m_WorkingDirectoryRoot + "memorydata.csv";
                m_DiskDataFileName = m_WorkingDirectoryRoot + "diskdata.csv";
                m_SwapDataFileName = m_WorkingDirectoryRoot + "swapdata.csv";
                m_NetworkDataFileName = m_WorkingDirectoryRoot + "networkdata.csv";

                m_TemplateFileName = m_WorkingDirectoryRoot + "template.xlsx";

                // From here until the finally block, Excel calls and the ToString formatting
                // written to the Welcome sheet run under en-US; the caller's culture is restored
                // afterwards.
                Thread.CurrentThread.CurrentCulture = englishCulture;

                VmrReader.Extend timespanExtend = m_File.OpenExtend(reportId, ExtendType_Timespan);
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ExtendValueBinder();
                // The Timespan extend holds a tick count; e.g. 6,048,000,000,000 ticks is 7 days,
                // which turns off hourly grouping.
                Int64 ts = (Int64)formatter.Deserialize( timespanExtend.Stream );
                m_ReportPeriod = new TimeSpan( ts );

                raiseProgress( "Initializing...", 0 );
                // Excel must be running before prepareExcelBook opens the template.
                createExcelApp();

                raiseProgress( "Initializing...", 5 );
                prepareExcelBook( reportId, readingBuffer );
                initFileSheetTypeList();

                // Progress runs from 10 to 95 in equal parts: five subsystems give 17 points each,
                // and a subsystem with 4 extends advances 4.25 per extend, e.g. CPU reports 14.25,
                // 18.5, 22.75 and 27.
                float pos = 10;
                float partSize = 95 - pos;
                float eachPartSize = partSize / m_FileSheetTypeList.Count;
                foreach( FileSheetType fileSheet in m_FileSheetTypeList )
                {
                    raiseProgress( "Building report...", pos );

                    // вытаскиваем таблиц данных из файла
                    IList<VmrReader.Extend> extends = m_File.OpenExtends( reportId, fileSheet.ExtendType );

                    float innerPos = pos;
                    float eachInnerPartSize = eachPartSize / extends.Count;

                    foreach( VmrReader.Extend extend in extends )
                    {
                        string extendTempFileName = getExtendTempFileName( extend );
                        // The extend stream is disposed right after its bytes are written to the
                        // temp file.
                        using( Stream extendStream = extend.Stream )
                        {
                            copyExtendToFile( extendTempFileName, extendStream, readingBuffer );
                        }

                        string tempSheetName = getDataExtendDataSheetName( extend );
                        // The hidden data sheet's name is passed to createPivotChart below as the
                        // pivot source, so both must use the same name.
                        copyExcelFileToWorkbook( tempSheetName, extendTempFileName );

                        string pivotSheetName = getDataExtendPivotSheetName( extend );
                        string sheetTitle = getSheetTitle( extend );
                        createPivotChart( pivotSheetName, sheetTitle, tempSheetName, extend );

                        innerPos += eachInnerPartSize;
                        raiseProgress( "Building report...", innerPos );
                    }

                    pos += eachPartSize;
                }

                try
                {
                    // A missing Welcome sheet or a failure while designing it is ignored and the
                    // report is still saved.
                    Worksheet welcome = ( Worksheet )m_Workbook.Worksheets[ m_WelcomeSheetName ];
                    welcome.Activate();
                    applyWelcomeDesign( welcome );
                }
                catch
                { }

                try
                {
                    // Hides the template sheet that createPivotChart copies from, so it stays in
                    // the workbook without being shown.
                    Worksheet pivotTemplate = ( Worksheet )m_Workbook.Worksheets[ m_PivotTemplateName ];
                    pivotTemplate.Visible = XlSheetVisibility.xlSheetHidden;
                }
                catch
                { }

                raiseProgress( "Saving workbook...", 95 );
	            // xlExcel12 is the binary workbook format, matching the "xlsb" extension from
	            // getFileExtension.
	            m_Workbook.SaveAs( i_TargetFileName, XlFileFormat.xlExcel12, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
                    XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing );

                notificator.FireSuccess("Report has been successfully generated");

                // On success Excel is made visible and both references are dropped, so the finally
                // block neither closes the workbook nor quits Excel and the saved report stays
                // open.
                m_ExcelApp.Visible = true;
                m_Workbook = null;
                m_ExcelApp = null;
            }
            finally
            {
                try
                {
                    // Reached with a workbook only when generation failed; it is closed without
                    // saving.
                    if( m_Workbook != null )
                    {
                        m_Workbook.Close( false, Type.Missing, false );					
                        m_Workbook = null;
                    }
                }
                catch
                { }

                if( m_ExcelApp != null )
                {
                    m_ExcelApp.Quit();
                    m_ExcelApp = null;
                }

                Thread.CurrentThread.CurrentCulture = threadCulture;

                // Forcing a collection and waiting for finalizers lets the runtime release COM
                // references to Excel objects before the temp directory is deleted; a failed
                // delete is ignored.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                try
                {
                    Directory.Delete( workingDirectory, true );
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Builds a cell address such as "A8", or a two-corner range such as A8 to N16; when
        /// i_Right is null or empty, i_Bottom is ignored and a single cell is returned.
        /// </summary>
        protected Range getRange( Worksheet i_Sheet, string i_Left, int i_Top, string i_Right, int i_Bottom )
        {
            object topLeft = i_Left + i_Top.ToString();
            object bottomRight = Type.Missing;
            if( string.IsNullOrEmpty( i_Right ) == false )
            {
                bottomRight = i_Right + i_Bottom.ToString();
            }

            return i_Sheet.get_Range( topLeft, bottomRight );
        }

        /// <summary>
        /// Runs after all chart links exist. E.g. with three links m_WelcomeLinkRow is 11, so
        /// bottom is 16, the framed white area is A8:N16 and the home link goes into N16.
        /// </summary>
        protected void applyWelcomeDesign( Worksheet i_WelcomeSheet )
        {
            int bottom = m_WelcomeLinkRow + m_WelcomeBottomDelta;

            Range range = getRange( i_WelcomeSheet, @"A", m_WelcomeLinkFirstRow, m_WelcomeRightColumn, bottom );

            range.Interior.Pattern = Microsoft.Office.Interop.Excel.XlPattern.xlPatternSolid;
            range.Interior.PatternColorIndex = Microsoft.Office.Interop.Excel.Constants.xlAutomatic;
            range.Interior.ThemeColor = XlThemeColor.xlThemeColorDark1;
            range.Interior.TintAndShade = 0;
            range.Interior.PatternTintAndShade = 0;

            Border border = range.Borders[XlBordersIndex.xlEdgeRight];
            border.LineStyle = XlLineStyle.xlContinuous;
            border.ColorIndex = 0;
            border.TintAndShade = 0;
            border.Weight = XlBorderWeight.xlThin;

            border = range.Borders[XlBordersIndex.xlEdgeBottom];
            border.LineStyle = XlLineStyle.xlContinuous;
            border.ColorIndex = 0;
            border.TintAndShade = 0;
            border.Weight = XlBorderWeight.xlThin;

            // Single right-aligned cell in the bottom-right corner holding the home link in
            // 8-point font.
            range = getRange( i_WelcomeSheet, m_WelcomeRightColumn, bottom, null, 0 );
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            i_WelcomeSheet.Hyperlinks.Add( range, m_HomeUrl, Type.Missing, Type.Missing, @"Cyleno Software (www.cyleno.com)" );
            range.Font.Size = 8;

            VmrReader.Extend rpe;

            // Both period extends are optional; the period line is written only when both are
            // present.
            DateTime? periodStart = null;
            DateTime? periodEnd = null; ;

            // начало периода
            rpe = m_File.TryOpenExtend( m_ReportIds[ 0 ], ExtendType_PeriodStart );
            if( rpe != null )
            {
                BinaryFormatter f = new BinaryFormatter();
                f.Binder = new ExtendValueBinder();
                periodStart = ( DateTime? )f.Deserialize( rpe.Stream );
            }

            // конец периода
            rpe = m_File.TryOpenExtend( m_ReportIds[ 0 ], ExtendType_PeriodEnd );
            if( rpe != null )
            {
                BinaryFormatter f = new BinaryFormatter();
                f.Binder = new ExtendValueBinder();
                periodEnd = ( DateTime? )f.Deserialize( rpe.Stream );
            }

            if( periodStart.HasValue && periodEnd.HasValue )
            {
                DateTime start = periodStart.Value;
                DateTime end = periodEnd.Value;
                range = getRange( i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeReportPeriodRow, null, 0 );
                // Shown in local time, formatted with the en-US culture set by generateImpl.
                range.Formula = ( start.ToLocalTime().ToString() ) + " - " + ( end.ToLocalTime().ToString() );
                range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            }

            List< string > hosts = null;

            // хосты
            rpe = m_File.TryOpenExtend( m_ReportIds[ 0 ], ExtendType_Hosts );
            if( rpe != null )
            {
                BinaryFormatter f = new BinaryFormatter();
                f.Binder = new ExtendValueBinder();
                hosts = ( List< string > )f.Deserialize( rpe.Stream );
            }

            // Hosts are joined with ", ", e.g. ["a", "b", "c"] gives "a, b, c"; a missing or empty
            // list leaves D3 untouched.
            if( ( hosts != null ) && ( hosts.Count > 0 ) )
            {
                range = getRange( i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeHostsRow, null, 0 );
                
                StringBuilder sb = new StringBuilder();
                sb.Append( hosts[ 0 ] );
                for( int i = 1; i < hosts.Count; ++i )
                {
                    sb.Append( ", " );
                    sb.Append( hosts[ i ] );
                }

                range.Formula = sb.ToString();
                range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            }

            // дата формирования
            range = getRange( i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeCreatedDateRow, null, 0 );
            // Creation time of the report, in local time.
            range.Formula = DateTime.Now.ToString();
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;

            try
            {
                // переходим в левый верхний угол
                Range home = getRange( i_WelcomeSheet, @"A", 1, null, 0 );
                // Leaves the selection at A1; a failure here is ignored.
                home.Select();
            }
            catch( Exception )
            { }
        }

        protected override string getFileExtension()
        {
            return "xlsb";
        }

        /// <summary>
        /// The sub-address quotes the sheet name so names with spaces, such as "CPU - host1",
        /// resolve. Each call fills the next row: the first link goes to C8, the second to C9.
        /// </summary>
        protected void addWelcomeLink( string i_Text, Worksheet i_Sheet )
        {
            if( m_WelcomeSheet == null )
                return;

            StringBuilder sb = new StringBuilder();
            sb.Append( '\'' );
            sb.Append( i_Sheet.Name );
            sb.Append( "'!A1" );

            Range range = m_WelcomeSheet.get_Range( m_WelcomeLinkColumn + m_WelcomeLinkRow.ToString(), Type.Missing );
            m_WelcomeSheet.Hyperlinks.Add( range, string.Empty, sb.ToString(), Type.Missing, i_Text );
            ++m_WelcomeLinkRow;
        }

        /// <summary>
        /// Adds a chart sheet after the last sheet, builds a pivot over the data sheet's used
        /// range, groups dates, sets filters, then adds the line chart, links, title, background
        /// and template overlay. Any failure inside the try deletes the new sheet and is swallowed,
        /// so generation continues with the next extend.
        /// </summary>
        protected void createPivotChart( string i_TargetSheetName, string i_SheetTitle,
            string i_SourceSheetName, VmrReader.Extend i_Extend )
        {
            Worksheet oPivotCharSheet = ( Worksheet )m_Workbook.Worksheets.Add( Type.Missing, m_Workbook.Worksheets[
                m_Workbook.Worksheets.Count ], Type.Missing, Type.Missing );
            Worksheet oDataSheet = ( Worksheet )m_Workbook.Worksheets[ i_SourceSheetName ];
            oPivotCharSheet.Name = i_TargetSheetName;

            // The source is an R1C1 address covering the used range of the data sheet, for example
            // "'<sheet>'!R1C1:R500C5".
            StringBuilder sbSource = new StringBuilder();
            sbSource.Append( '\'' );
            sbSource.Append( i_SourceSheetName );
            sbSource.Append( "'!R1C1:R" );
            sbSource.Append( oDataSheet.UsedRange.Rows.Count );
            sbSource.Append( "C" );
            sbSource.Append( oDataSheet.UsedRange.Columns.Count );
            PivotCache oPivotCache = m_Workbook.PivotCaches().Create( XlPivotTableSourceType.xlDatabase,
                sbSource.ToString(), XlPivotTableVersionList.xlPivotTableVersion12 );

            try
            {
                // Page fields are only collected here and configured after date grouping.
                IList< PivotField > pageFields = new List< PivotField >();

                PivotTable oPivotTable = oPivotCache.CreatePivotTable( oPivotCharSheet.get_Range( m_PivotTableColumn + m_PivotTableRow, Type.Missing ),
                    "PivotTable1", Type.Missing, XlPivotTableVersionList.xlPivotTableVersion12 );

                foreach( ExcelColumnInfo oColumnInfo in m_TemplateColumns )
                {
                    // Columns marked xlHidden are left out of the pivot layout.
                    if( oColumnInfo.Orientation == XlPivotFieldOrientation.xlHidden )
                        continue;

                    // Fields are found by header text, so row 1 of the data sheet must contain
                    // each DisplayName.
                    PivotField oPivotField = ( PivotField )oPivotTable.PivotFields( oColumnInfo.DisplayName );

                    if( oColumnInfo.Orientation == XlPivotFieldOrientation.xlPageField )
                    {
                        pageFields.Add( oPivotField );
                        continue;
                    }

                    oPivotField.Orientation = oColumnInfo.Orientation;
                    if( oPivotField.Orientation == XlPivotFieldOrientation.xlDataField )
                    {
                        // Data values are averaged wherever several rows fall in one cell, e.g.
                        // within a grouped hour.
                        oPivotField.Function = XlConsolidationFunction.xlAverage;
                    }
                }

                // группа дат соответствующим образом
                try
                {
                    bool seconds = false;
                    bool minutes = false;
                    // Grouping levels follow the period: 3 days groups by hours, days, months,
                    // quarters and years; 30 days drops hours; 400 days keeps only months,
                    // quarters and years.
                    bool hours = m_ReportPeriod.TotalDays < 7;
                    bool days = m_ReportPeriod.TotalDays < 360;
                    bool months = true;
                    bool quarters = true;
                    bool years = true;

                    // A40, two rows below the table anchor, is expected to hold the first Date row
                    // item; if grouping fails, dates stay ungrouped.
                    Range oDates = oPivotCharSheet.get_Range( m_PivotTableColumn + ( m_PivotTableRow + 2 ).ToString(), Type.Missing );
                    oDates.Group( true, true, Type.Missing, new bool[] { seconds, minutes, hours, days, months, quarters, years } );
                }
                catch( Exception )
                {
                    // ан и фиг с ней, просто не группируем
                }

                foreach( PivotField oField in pageFields )
                {
                    try
                    {
                        // если есть поле Device и в нем есть ВСЕ, то будем отображать именно его

                        if( oField.Name == m_DeviceNameColumnName )
                        {
                            // An item named "(blank)" wins at once; otherwise the last item
                            // wrapped in parentheses is chosen as the DeviceName filter.
                            PivotItem oDefaultItem = null;

                            foreach( PivotItem item in ( PivotItems )oField.PivotItems(Type.Missing) )
                            {
                                if( item.Name == "(blank)" )
                                {
                                    oDefaultItem = item;
                                    break;
                                }

                                if( item.Name.StartsWith( "(" ) && item.Name.EndsWith( ")" ) )
                                {
                                    oDefaultItem = item;
                                }
                            }

                            //ищем подходящий и используем его в качестве значения фильтра
                            if( oDefaultItem != null )
                            {
                                oField.Orientation = XlPivotFieldOrientation.xlPageField;
                                oField.EnableMultiplePageItems = false;
                                oField.CurrentPage = oDefaultItem.Name;
                            }
                            else
                            {
                                // Without such an item, devices become columns, so each device
                                // gets its own chart series.
                                oField.Orientation = XlPivotFieldOrientation.xlColumnField;
                            }
                        }
                        else
                        {
                            // и все остальные фильтры - тоже page
                            oField.Orientation = XlPivotFieldOrientation.xlPageField;
                            oField.EnableMultiplePageItems = false;
                            // Every other page field is filtered to its first item. A failure on
                            // one field skips only that field.
                            PivotItem oDefaultItem = ( PivotItem )oField.PivotItems( 1 );
                            oField.CurrentPage = oDefaultItem.Name;
                        }
                    }
                    catch
                    {
                    }
                }

                // создали сводную таблицу
                int chartTop = Convert.ToInt32( getRange( oPivotCharSheet, m_PivotChartLeftColumn, m_PivotChartTopRow, null, 0 ).Top );
                // Chart geometry: the top edge is row 6, the left edge is column A, the width
                // spans columns A to J, and the height is 410 points.
                int chartLeft = Convert.ToInt32( getRange( oPivotCharSheet, m_PivotChartLeftColumn, 1, null, 0 ).Left );
                int chartWidth = Convert.ToInt32( getRange( oPivotCharSheet, m_PivotChartLeftColumn, 1,
                    m_PivotChartRightColumn, 1 ).Width );
                Shape oChartShape = oPivotCharSheet.Shapes.AddChart( Type.Missing, chartLeft, chartTop, chartWidth, m_PivotChartHeight );

                // Selecting the shape makes it the workbook's ActiveChart, which the next line
                // relies on.
                oChartShape.Select( Type.Missing );
                Chart activeChart = m_Workbook.ActiveChart;

                var pivotData = oPivotTable.GetPivotData( Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing,
                                                          Type.Missing, Type.Missing, Type.Missing );

                activeChart.SetSourceData( pivotData, Type.Missing );
                m_Workbook.ShowPivotChartActiveFields = true;
                activeChart.ChartType = XlChartType.xlLine;
                // Grand totals are turned off so they do not show up as extra chart data.
                oPivotTable.ColumnGrand = false;
                oPivotTable.RowGrand = false;

                // The Welcome link uses the unadapted name, so its text can be longer than the
                // sheet name.
                addWelcomeLink( getExtendLinkName( i_Extend ), oPivotCharSheet );
                
                // вверху добавляем ссылку на главную
                addLinkToWelcome( oPivotCharSheet, m_PivotChartLeftColumn + ( m_PivotHomeLinkRow ).ToString() );

                // заголовок по центру
                Range title = getRange( oPivotCharSheet, m_PivotChartLeftColumn, m_PivotChartTitleTopRow,
                    m_PivotChartRightColumn, m_PivotChartTitleBottomRow );
                // Title merged over A3:J4, in 14-point font, centred both ways.
                title.Merge( Type.Missing );
                title.Formula = i_SheetTitle;
                title.Font.Size = 14;
                title.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                title.VerticalAlignment = XlVAlign.xlVAlignCenter;

                // фон
                Range bck = getRange( oPivotCharSheet, m_PivotChartLeftColumn, m_PivotChartTitleTopRow, m_PivotChartRightColumn, m_PivotTableRow - 1 );
                bck.Interior.Pattern = Microsoft.Office.Interop.Excel.XlPattern.xlPatternSolid;
                bck.Interior.PatternColorIndex = Microsoft.Office.Interop.Excel.Constants.xlAutomatic;
                bck.Interior.ThemeColor = XlThemeColor.xlThemeColorDark1;
                bck.Interior.TintAndShade = 0;
                bck.Interior.PatternTintAndShade = 0;

                try
                {
                    Worksheet pivotTemplate = ( Worksheet )m_Workbook.Worksheets[ m_PivotTemplateName ];

                    // The template's used range is pasted at A1 and overlays whatever occupies the
                    // same cells; a missing template is ignored.
                    pivotTemplate.UsedRange.Copy( getRange( oPivotCharSheet, @"A", 1, null, 0 ) );
                }
                catch( Exception )
                { }

                Range home = oPivotCharSheet.get_Range( m_UpperLeftRangeName, Type.Missing );
            }
            catch( Exception )
            {
                try
                {
                    // The failure path removes the partly built sheet; errors while deleting are
                    // ignored too.
                    oPivotCharSheet.Delete();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Puts a "Back to Contents" link at i_Where that points to A1 of the Welcome sheet; does
        /// nothing when Welcome is absent.
        /// </summary>
        protected void addLinkToWelcome( Worksheet i_Sheet, string i_Where )
        {
            if( m_WelcomeSheet == null )
                return;

            StringBuilder sb = new StringBuilder();
            sb.Append( '\'' );
            sb.Append( m_WelcomeSheet.Name );
            sb.Append( "'!A1" );

            Range source = i_Sheet.get_Range( i_Where, Type.Missing );
            i_Sheet.Hyperlinks.Add( source, string.Empty, sb.ToString(), Type.Missing, "Back to Contents" );
        }

        /// <summary>
        /// Runs under en-US, so a version string like "12.0" parses as 12. Versions below 12 are
        /// rejected, while an unparsable version stays at -1 and is accepted. Any failure,
        /// including failing to start Excel, surfaces as the same exception.
        /// </summary>
        protected void createExcelApp()
        {
            try
            {
                m_ExcelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();

                double version = -1;
                try
                {
                    version = double.Parse( m_ExcelApp.Version );
                }
                catch
                { }

                if( ( version > 0 ) && ( version < 12 ) )
                {
                    throw new Exception();
                }
            }
            catch
            {
                throw new Exception( "Microsoft Excel 2007 was not found" );
            }
        }

        protected void initFileSheetTypeList()
        {
            m_FileSheetTypeList = new List< FileSheetType >();

		    // Subsystems are processed, and their sheets added, in this order: CPU, Memory, Disk,
		    // Network, Swap.
		    m_FileSheetTypeList.Add( new FileSheetType( m_CpuDataFileName, m_CpuSheetName, m_CpuPivotSheetName,
                ExtendType_Data_CPU + ExtendType_Data ) );
            m_FileSheetTypeList.Add( new FileSheetType( m_MemoryDataFileName, m_MemorySheetName, m_MemoryPivotSheetName,
                ExtendType_Data_Memory + ExtendType_Data ) );
            m_FileSheetTypeList.Add( new FileSheetType( m_DiskDataFileName, m_DiskSheetName, m_DiskPivotSheetName,
                ExtendType_Data_Disk + ExtendType_Data ) );
            m_FileSheetTypeList.Add( new FileSheetType( m_NetworkDataFileName, m_NetworkSheetName, m_NetworkPivotSheetName,
                ExtendType_Data_Network + ExtendType_Data ) );
            m_FileSheetTypeList.Add( new FileSheetType( m_SwapDataFileName, m_SwapSheetName, m_SwapPivotSheetName, 
                ExtendType_Data_Swap + ExtendType_Data ) );
        }

        /// <summary>
        /// Opens the temp file with link updates off, custom-delimiter text format using ";" and no
        /// recent-file entry. It then copies the first sheet's used range to A1 of a new hidden
        /// sheet; the source workbook is closed unsaved even if the copy fails.
        /// </summary>
        protected void copyExcelFileToWorkbook( string i_TargetSheetName, string i_SourceFileName )
        {
            Microsoft.Office.Interop.Excel.Workbook wb = m_ExcelApp.Workbooks.Open(
                i_SourceFileName, 2, false, 6, Type.Missing, Type.Missing, Type.Missing, Type.Missing, ";",
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing );

            try
            {
                // With no Before or After given, Excel inserts the new sheet before the active
                // sheet.
                Worksheet targetSheet = ( Worksheet )m_Workbook.Worksheets.Add( Type.Missing, Type.Missing, Type.Missing, Type.Missing );
                targetSheet.Name = i_TargetSheetName;
                targetSheet.Visible = XlSheetVisibility.xlSheetHidden;
                Worksheet sourceSheet = ( Worksheet )wb.Worksheets[ 1 ];

                sourceSheet.UsedRange.Copy( targetSheet.get_Range( m_UpperLeftRangeName, Type.Missing ) );
            }
            finally
            {
                wb.Close( false, Type.Missing, Type.Missing );
            }
        }

        /// <summary>
        /// The template extend is written to template.xlsx and opened as the report workbook; a
        /// missing Welcome sheet leaves m_WelcomeSheet null instead of failing.
        /// </summary>
        protected void prepareExcelBook( string reportId, byte[] i_Buffer )
        {
            using( Stream template = m_File.OpenExtend( reportId, ExtendType_Template ).Stream )
            {
                copyExtendToFile( m_TemplateFileName, template, i_Buffer );
            }

            m_Workbook = m_ExcelApp.Workbooks.Open(
                m_TemplateFileName, 1, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing );

            try
            {
                m_WelcomeSheet = ( Worksheet )m_Workbook.Worksheets[ m_WelcomeSheetName ];
            }
            catch
            {
                m_WelcomeSheet = null;
            }
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. Chunks of up to the buffer length are
        /// written until Read returns 0; the source stream is left open for the caller to dispose.
        /// </summary>
        protected void copyExtendToFile( string i_FileName, Stream i_Extend, byte[] i_Buffer )
        {
            using( FileStream fs = new FileStream(
                i_FileName, FileMode.Create, FileAccess.Write ) )
            {
                int readen;
                while( ( readen = i_Extend.Read( i_Buffer, 0, i_Buffer.Length ) ) > 0 )
                {
                    fs.Write( i_Buffer, 0, readen );
                }
            }
        }

        /// <summary>
        /// Returns the path without a trailing separator; generateImpl appends one.
        /// </summary>
        protected string createWorkingDirectory()
        {
            string ret = Path.GetTempPath();
            ret += Guid.NewGuid().ToString();
            Directory.CreateDirectory( ret );
            return ret;
        }

        protected override Guid getType()
        {
            return GetFormatterType();
        }

        /// <summary>
        /// List order B, C, D, A, E is the order createPivotChart applies them in, so page fields
        /// are handled DeviceName first, then Top.
        /// </summary>
        protected void initTemplateHeaders()
        {
            m_TemplateColumns = new List< ExcelColumnInfo >( 8 );

            m_TemplateColumns.Add( new ExcelColumnInfo( @"B", m_Level1ColumnName,
                XlPivotFieldOrientation.xlColumnField ) );
            m_TemplateColumns.Add( new ExcelColumnInfo( @"C", m_DateColumnName,
                XlPivotFieldOrientation.xlRowField ) );
            m_TemplateColumns.Add( new ExcelColumnInfo( @"D", m_DeviceNameColumnName,
                XlPivotFieldOrientation.xlPageField ) );

            m_TemplateColumns.Add( new ExcelColumnInfo( @"A", m_TopColumnName,
                XlPivotFieldOrientation.xlPageField ) );
            m_TemplateColumns.Add( new ExcelColumnInfo( @"E", m_ValueColumnName,
                XlPivotFieldOrientation.xlDataField ) );
        }
    }
}
