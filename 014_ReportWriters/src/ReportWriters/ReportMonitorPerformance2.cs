/*
 * Builds an Excel performance report by driving Excel through COM interop, using typed streams
 * ("extends") that it reads from a report file. generateImpl reads the period and timespan extends
 * and opens the template extend as the workbook. It then adds a VM availability sheet. For each of
 * five subsystems, it imports every data extend as a hidden data sheet and builds a pivot table
 * and chart sheet from it, linking each sheet to a Welcome contents sheet. The methods share
 * m_ExcelApp, m_Workbook, m_WelcomeSheet, m_WelcomeLinkRow and the period fields, so
 * createExcelApp and prepareExcelBook must run before any sheet is built. A finally block deletes
 * the temporary working directory, quits Excel unless the report succeeded, and restores the
 * thread culture.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Cyleno.Vmr.VmrReader;
using Utilities;
using Microsoft.Office.Interop.Excel;
using System.IO;
using Microsoft.Office.Core;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Globalization;
using System.Threading;

using Application = Microsoft.Office.Interop.Excel.Application;
using Sheets = Microsoft.Office.Interop.Excel.Sheets;

namespace ReportWriters
{
   /// <summary>
   /// A report formatter whose generateImpl override produces the whole workbook; every other
   /// method is a step that generateImpl calls, directly or indirectly.
   /// </summary>
   internal class ReportMonitorPerformance2 : ReportFormatterBase
   {
      /// <summary>
      /// Returns the same static identifier as getType, so callers can identify this formatter
      /// without an instance.
      /// </summary>
      public static Guid GetFormatterType()
      {
         return m_Type;
      }

      /// <summary>
      /// An extend type packs two codes into one long: the low 16 bits give the kind and the high
      /// bits give the data subsystem. For example, CPU data is 0x00010000 | 1 = 0x00010001;
      /// masking with 0xFFFF gives 1 (Data) and masking with 0xffff0000 gives 0x00010000 (CPU).
      /// </summary>
      protected const long ExtendTypeMask_Type = 0x0000FFFF;
      protected const long ExtendTypeMask_DataSubsystem = 0xffff0000;

      /// <summary>
      /// Kind codes, compared against the low 16 bits of an extend type.
      /// </summary>
      protected const long ExtendType_Data = 1;
      protected const long ExtendType_Template = 2;
      protected const long ExtendType_Timespan = 3;
      protected const long ExtendType_PeriodStart = 4;
      protected const long ExtendType_PeriodEnd = 5;
      protected const long ExtendType_Hosts = 6;
      protected const long ExtendType_Author = 7;
      protected const long ExtendType_Caption = 8;
      protected const long ExtendType_VMUptimeData = 9;
      protected const long ExtendType_ServiceDowntime = 10;

      /// <summary>
      /// Subsystem codes for the high bits; they are only combined with ExtendType_Data, in
      /// initFileSheetTypeList.
      /// </summary>
      protected const long ExtendType_Data_CPU = 0x00010000;
      protected const long ExtendType_Data_Memory = 0x00020000;
      protected const long ExtendType_Data_Network = 0x00030000;
      protected const long ExtendType_Data_Disk = 0x00040000;
      protected const long ExtendType_Data_Swap = 0x00050000;

      /// <summary>
      /// Paste target for imported data and the cell queried at the end of createPivotChart.
      /// </summary>
      protected const string m_UpperLeftRangeName = "A1";

      /// <summary>
      /// Stored in the FileSheetType entries; the real data sheet names are built per extend by
      /// getDataExtendDataSheetName.
      /// </summary>
      protected const string m_CpuSheetName = "CPUData";
      protected const string m_MemorySheetName = "MemoryData";
      protected const string m_DiskSheetName = "DiskData";
      protected const string m_SwapSheetName = "SwapData";
      protected const string m_NetworkSheetName = "NetworkData";

      /// <summary>
      /// Also carried only in FileSheetType; pivot sheets are actually named by
      /// getDataExtendPivotSheetName.
      /// </summary>
      protected const string m_CpuPivotSheetName = "CPUStatistics";
      protected const string m_MemoryPivotSheetName = "MemoryStatistics";
      protected const string m_DiskPivotSheetName = "DiskStatistics";
      protected const string m_SwapPivotSheetName = "SwapStatistics";
      protected const string m_NetworkPivotSheetName = "NetworkStatistics";

      protected const string m_VMUptimeSheetName = "VM Availability";

      /// <summary>
      /// Header texts that the data files must contain, because createPivotChart looks up pivot
      /// fields by exactly these names.
      /// </summary>
      protected const string m_TopColumnName = "Top";
      protected const string m_Level1ColumnName = "Level 1";
      protected const string m_DateColumnName = "Date";
      protected const string m_SubsystemColummnName = "Subsystem";
      protected const string m_DeviceNameColumnName = "DeviceName";
      protected const string m_ParameterColumnName = "Parameter";
      protected const string m_ValueColumnName = "Value";

      /// <summary>
      /// Headers of the availability table; "VM" and "% Uptime" are also used as pivot field names,
      /// so the header cells and these constants must stay identical.
      /// </summary>
      protected const string m_Vmut_VmColumnName = "VM";
      protected const string m_Vmut_StartColumnName = "Start";
      protected const string m_Vmut_EndColumnName = "End";
      protected const string m_Vmut_UptimeColumnName = "Uptime";
      protected const string m_Vmut_DowntimeColumnName = "Downtime";
      protected const string m_Vmut_UnknownColumnName = "Unknown";

      protected const string m_Vmut_TotalColumnName = "Total";
      protected const string m_Vmut_TotalUptimeColumnName = "Total Uptime";
      protected const string m_Vmut_TotalDowntimeColumnName = "Total Downtime";
      protected const string m_Vmut_TotalUnknownColumnName = "Total Unknown";
      protected const string m_Vmut_PercentUptimeCoumnName = "% Uptime";
      protected const string m_Vmut_PercentDowntimeColumnName = "% Downtime";
      protected const string m_Vmut_PercentUnknownColumnName = "% Unknown";

      protected const string m_Vmut_ChartTitle = "VM Availability";
      /// <summary>
      /// Width applied to every column of the availability table, from its first column through its
      /// last.
      /// </summary>
      protected const double m_Vmut_DataColumnWidth = 18;
      
      /// <summary>
      /// The availability chart starts at row 6 and spans columns A to J; its height never drops
      /// below 410 points.
      /// </summary>
      protected const int m_Vmut_PivotChartTitleTopRow = 3; 
      protected const int m_Vmut_PivotChartTopRow = 6;
      protected const string m_Vmut_PivotChartLeftColumn = "A";
      protected const string m_Vmut_PivotChartRightColumn = "J";
      protected const int m_Vmut_PivotChartHeight = 410;

      /// <summary>
      /// Welcome sheet layout: contents links go down column C from row 9, and the author, hosts,
      /// period and creation date fill column D in rows 3 to 6.
      /// </summary>
      protected const string m_WelcomeSheetName = "Welcome";
      protected const string m_WelcomeLinkColumn = "C";
      protected const string m_WelcomeRightColumn = "N";
      protected const int m_WelcomeLinkFirstRow = 9;
      protected const int m_WelcomeHeadFirstRow = 3;
      protected const int m_WelcomeHeadLastRow = 6;
      protected const int m_WelcomeAuthorRow = 3;
      protected const int m_WelcomeHostsRow = 4;
      protected const int m_WelcomeReportPeriodRow = 5;
      protected const int m_WelcomeCreatedDateRow = 6;
      protected const string m_WelcomeCaptionRange = "A2";
      protected const string m_WelcomeInfoColumn = "D";
      protected const string m_HomeUrl = "http://www.cyleno.com/";

      /// <summary>
      /// Pivot sheet layout: the chart sits at A6:J with its title merged over rows 3 and 4, the
      /// back link is in row 5, and the pivot table is placed at A38 below the chart.
      /// </summary>
      protected const string m_PivotTableColumn = "A";
      protected const int m_PivotTableRow = 38;
      protected const int m_PivotFirstDataRow = 2;
      protected const int m_PivotChartTopRow = 6;
      protected const string m_PivotChartLeftColumn = "A";
      protected const string m_PivotChartRightColumn = "J";
      protected const int m_PivotChartHeight = 410;
      protected const int m_PivotChartTitleTopRow = 3;
      protected const int m_PivotChartTitleBottomRow = 4;
      protected const int m_PivotHomeLinkRow = 5;

      /// <summary>
      /// Hidden sheet whose used range is pasted as a header block onto each generated sheet.
      /// </summary>
      protected const string m_PivotTemplateName = "PivotTemplate";

      /// <summary>
      /// Excel limits worksheet names to 31 characters.
      /// </summary>
      protected const int m_ExcelMaxSheetName = 31;

      /// <summary>
      /// Size of the single 2 MiB buffer that copyExtendToFile reuses for every stream copy.
      /// </summary>
      protected const long m_cBufferSize = 2 * 1024 * 1024;

      /// <summary>
      /// Builds a unique path inside the working directory, so m_WorkingDirectoryRoot must already
      /// be set and must end with a separator. Extends of kind Data get the ".000" extension and
      /// every other kind gets ".xlsx"; for example, type 0x00010001 masks to 1 and yields
      /// "&lt;dir&gt;&lt;guid&gt;.000".
      /// </summary>
      protected string getExtendTempFileName(Extend i_Extend)
      {
         StringBuilder builder = new StringBuilder();
         builder.Append(m_WorkingDirectoryRoot);
         builder.Append(Guid.NewGuid().ToString());
         long extendType = (i_Extend.Type & ExtendTypeMask_Type);
         if (extendType == ExtendType_Data)
         {
            builder.Append(".000");
            return builder.ToString();
         }
         builder.Append(".xlsx");
         return builder.ToString();
      }

      /// <summary>
      /// Makes a string usable as a worksheet name. It cuts the string to 31 characters, then
      /// replaces each of \ / ? * [ ] with 'X'. The replacement is one character for one, so the
      /// length stays at 31 or less.
      /// </summary>
      protected void adaptSheetName(ref string io_Name)
      {
         if (io_Name.Length > m_ExcelMaxSheetName)
            io_Name = io_Name.Substring(0, m_ExcelMaxSheetName);

         foreach (char invChar in m_ExcelInvSheetChars)
            io_Name = io_Name.Replace(invChar, 'X');
      }

      /// <summary>
      /// Pivot sheet name: a subsystem prefix plus the extend name, cleaned by adaptSheetName. For
      /// example, the Memory subsystem with the name "Available MBytes" gives "Memory - Available
      /// MBytes". An unknown subsystem code gives the bare extend name. The result becomes a
      /// worksheet name, so it must differ from every other sheet in the workbook.
      /// </summary>
      protected string getDataExtendPivotSheetName(Extend i_Extend)
      {
         string name;
         long dataType = (i_Extend.Type & ExtendTypeMask_DataSubsystem);
         switch (dataType)
         {
            case ExtendType_Data_CPU:
               name = "CPU - ";
               break;
            case ExtendType_Data_Memory:
               name = "Memory - ";
               break;
            case ExtendType_Data_Network:
               name = "Network - ";
               break;
            case ExtendType_Data_Disk:
               name = "Disk - ";
               break;
            case ExtendType_Data_Swap:
               name = "Swap - ";
               break;
            default:
               name = string.Empty;
               break;
         }
         name += i_Extend.Name;
         this.adaptSheetName(ref name);
         return name;
      }

      /// <summary>
      /// Same prefix and name as the pivot sheet name, but neither truncated nor cleaned, because
      /// it is only display text for the Welcome link.
      /// </summary>
      protected string getExtendLinkName(Extend i_Extend)
      {
         string name;
         long dataType = (i_Extend.Type & ExtendTypeMask_DataSubsystem);
         switch (dataType)
         {
            case ExtendType_Data_CPU:
               name = "CPU - ";
               break;
            case ExtendType_Data_Memory:
               name = "Memory - ";
               break;
            case ExtendType_Data_Network:
               name = "Network - ";
               break;
            case ExtendType_Data_Disk:
               name = "Disk - ";
               break;
            case ExtendType_Data_Swap:
               name = "Swap - ";
               break;
            default:
               name = string.Empty;
               break;
         }
         name += i_Extend.Name;
         return name;
      }

      /// <summary>
      /// Same text again, used as the merged title above the chart on the pivot sheet.
      /// </summary>
      protected string getSheetTitle(Extend i_Extend)
      {
         string name;
         long dataType = (i_Extend.Type & ExtendTypeMask_DataSubsystem);
         switch (dataType)
         {
            case ExtendType_Data_CPU:
               name = "CPU - ";
               break;
            case ExtendType_Data_Memory:
               name = "Memory - ";
               break;
            case ExtendType_Data_Network:
               name = "Network - ";
               break;
            case ExtendType_Data_Disk:
               name = "Disk - ";
               break;
            case ExtendType_Data_Swap:
               name = "Swap - ";
               break;
            default:
               name = string.Empty;
               break;
         }
         name += i_Extend.Name;
         return name;
      }

      /// <summary>
      /// Prefixes the already-adapted pivot name with "DATA" and adapts it again. A 31-character
      /// pivot name becomes 35 characters and is cut back to "DATA" plus its first 27 characters.
      /// </summary>
      protected string getDataExtendDataSheetName(Extend i_Extend)
      {
         string name = "DATA";
         name += getDataExtendPivotSheetName(i_Extend);
         adaptSheetName(ref name);
         return name;
      }

      /// <summary>
      /// Only the first report id is used; every extend is opened under it.
      /// </summary>
      protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName)
      {
         // An empty or missing id list is rejected before any file or Excel work starts.
         if (m_ReportIds == null || m_ReportIds.Count == 0)
            throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");

         string reportId = m_ReportIds[0];

         // The period bounds are stored as serialized DateTime values and read through the binder
         // that ReportMonitorPerformance supplies.
         Extend periodStartExtend = m_File.OpenExtend(m_ReportIds[0], ExtendType_PeriodStart);
         BinaryFormatter bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
         m_PeriodStart = (DateTime)bf.Deserialize(periodStartExtend.Stream);

         periodStartExtend = m_File.OpenExtend(m_ReportIds[0], ExtendType_PeriodEnd);
         bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
         m_PeriodEnd = (DateTime)bf.Deserialize(periodStartExtend.Stream);

         // The timespan extend holds a tick count; m_ReportPeriod later decides which date
         // groupings createPivotChart applies.
         Extend timespanExtend = m_File.OpenExtend(reportId, ExtendType_Timespan);
         long ticks = (long)bf.Deserialize(timespanExtend.Stream);
         m_ReportPeriod = new TimeSpan(ticks);

         // Must run before createPivotChart, which iterates m_TemplateColumns.
         initTemplateHeaders();

         // The user's culture is kept so that chart titles and the Welcome period can be formatted
         // in it, while Excel work runs under en-US.
         m_OriginalCulture = Thread.CurrentThread.CurrentCulture;
         CultureInfo newCulture = new CultureInfo("en-US", false);

         // The separator is appended because every later path is built by plain string
         // concatenation onto this root.
         string targetDir = createWorkingDirectory();
         m_WorkingDirectoryRoot = targetDir + Path.DirectorySeparatorChar;

         try
         {
            byte[] buffer = new Byte[m_cBufferSize];

            // These paths are only carried in the FileSheetType entries; the loop below writes
            // each extend to its own name from getExtendTempFileName.
            m_CpuDataFileName = m_WorkingDirectoryRoot + @"cpudata.csv";
            m_MemoryDataFileName = m_WorkingDirectoryRoot + @"memorydata.csv";
            m_DiskDataFileName = m_WorkingDirectoryRoot + @"diskdata.csv";
            m_SwapDataFileName = m_WorkingDirectoryRoot + @"swapdata.csv";
            m_NetworkDataFileName = m_WorkingDirectoryRoot + @"networkdata.csv";
            m_TemplateFileName = m_WorkingDirectoryRoot + @"template.xlsx";

            // The culture is switched inside the try block so that the finally block always
            // restores it.
            Thread.CurrentThread.CurrentCulture = newCulture;

            // Progress runs 0 and 5 during setup, 10 to 95 while sheets are built, and 95 at save.
            raiseProgress(@"Initializing...", 0);

            createExcelApp();
            raiseProgress(@"Initializing...", 5);

            // Opens the template workbook and locates the Welcome sheet; generateVMUptimeSheet
            // depends on both.
            prepareExcelBook(reportId, buffer);

            generateVMUptimeSheet();

            initFileSheetTypeList();

            // The 85-point processing range is split evenly over the five subsystems, giving 17
            // points each. A subsystem with 4 extends advances 4.25 points per extend.
            const float cProcessingBegin = 10;
            const float cProcessingEnd = 95;
            float currentProcessingProcent = cProcessingBegin;
            float totalProcessigProcentStep = cProcessingEnd - cProcessingBegin;
            float processingProcentStep = totalProcessigProcentStep / m_FileSheetTypeList.Count;

            foreach (FileSheetType sheetType in m_FileSheetTypeList)
            {
               raiseProgress(@"Building report...", currentProcessingProcent);

               IList<Extend> extendsList = m_File.OpenExtends(reportId, sheetType.ExtendType);
               float sheetProgress = currentProcessingProcent;
               // With zero extends this division yields infinity, but the inner loop then never
               // runs, so the value is never used.
               float extendProgress = processingProcentStep / extendsList.Count;
               foreach (Extend extend in extendsList)
               {
                  string extendTempFileName = getExtendTempFileName(extend);
                  // The extend stream is disposed as soon as its bytes are on disk.
                  using(Stream extendStream = extend.Stream)
                     copyExtendToFile(extendTempFileName, extendStream, buffer);

                  // The data sheet must exist before createPivotChart looks it up by name.
                  string dataSheetName = getDataExtendDataSheetName(extend);
                  copyExcelFileToWorkbook(dataSheetName, extendTempFileName);

                  string pivotSheetName = getDataExtendPivotSheetName(extend);
                  string sheetTitle = getSheetTitle(extend);
                  createPivotChart(pivotSheetName, sheetTitle, dataSheetName, extend);
                  sheetProgress += extendProgress;
                  raiseProgress(@"Building report...", sheetProgress);
               }
               currentProcessingProcent += processingProcentStep;
            }

            // Runs after all links are added, because applyWelcomeDesign sizes its framed area
            // from m_WelcomeLinkRow. A missing Welcome sheet or any styling failure is ignored.
            Worksheet welcome;
            try
            {
               welcome = (Worksheet)m_Workbook.Worksheets[m_WelcomeSheetName];
               welcome.Activate();
               applyWelcomeDesign(welcome);
            }
            catch
            {
            }

            // Hides the template sheet so that only the generated sheets are visible; a template
            // without it is tolerated.
            Worksheet pivotTemplateSheet;
            try
            {
               pivotTemplateSheet = (Worksheet) m_Workbook.Worksheets[m_PivotTemplateName];
               pivotTemplateSheet.Visible = XlSheetVisibility.xlSheetHidden;
            }
            catch
            {
            }

            raiseProgress(@"Saving workbook...", 95);

            // xlExcel12 is the binary workbook format, which matches the "xlsb" extension returned
            // by getFileExtension.
            m_Workbook.SaveAs(i_TargetFileName, XlFileFormat.xlExcel12, System.Type.Missing, System.Type.Missing, System.Type.Missing,
                System.Type.Missing, XlSaveAsAccessMode.xlNoChange, System.Type.Missing, System.Type.Missing, System.Type.Missing,
                System.Type.Missing, System.Type.Missing);

            // On success Excel is left visible for the user, and both references are cleared so
            // that the finally block neither closes the workbook nor quits Excel.
            notificator.FireSuccess(@"Report has been successfully generated");
            m_ExcelApp.Visible = true;

            m_Workbook = null;
            m_ExcelApp = null;
         }
         finally
         {
            // Reached with live references only when an exception occurred; the workbook is then
            // closed unsaved and Excel is quit.
            try
            {
               if (m_Workbook != null)
               {
                  m_Workbook.Close(false, Type.Missing, false);
                  m_Workbook = null;
               }
            }
            catch
            {
            }
            if (m_ExcelApp != null)
            {
               m_ExcelApp.Quit();
               m_ExcelApp = null;
            }
            // The collection lets finalizers release the COM wrappers before the temporary
            // directory is deleted; a failed delete is ignored.
            Thread.CurrentThread.CurrentCulture = m_OriginalCulture;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try
            {
               Directory.Delete(targetDir, true);
            }
            catch
            {
            }
         }
      }

      /// <summary>
      /// Builds the "VM Availability" sheet, but only when at least one VM uptime extend exists.
      /// Each VM's rows form a block in columns T to AF starting at row 3, a pivot table at L6 sums
      /// "% Uptime" per VM, and a bar chart sits over A6:J. It needs m_Workbook open and the
      /// template sheet present for the header copy.
      /// </summary>
      protected void generateVMUptimeSheet()
      {
         IList<Extend> vmUptimeDataExtendList = this.m_File.OpenExtends(this.m_ReportIds[0], ExtendType_VMUptimeData);
         if (vmUptimeDataExtendList.Count == 0)
            return;

         // Inserted directly after the Welcome sheet so that it comes first among the generated
         // sheets.
         Worksheet vmUptimeSheet = (Worksheet)m_Workbook.Worksheets.Add(Type.Missing, m_WelcomeSheet, Type.Missing, Type.Missing);
         vmUptimeSheet.Name = m_VMUptimeSheetName;
         Range sheetUsedRange;
         try
         {
            // Copies the template header block to A1; the sheet is still built if the template is
            // missing.
            Worksheet vmut_pivotSheet = (Worksheet)m_Workbook.Worksheets[m_PivotTemplateName];
            sheetUsedRange = vmut_pivotSheet.UsedRange;
            sheetUsedRange.Copy(getRange(vmUptimeSheet, m_Vmut_PivotChartLeftColumn, 1));
         }
         catch
         {
         }

         vmUptimeSheet.Columns[@"A:A", Type.Missing].ColumnWidth = 20;
         vmUptimeSheet.Columns[@"B:B", Type.Missing].ColumnWidth = 20;

         // Unlike the uptime extends, the service downtime extend is opened without a Try, so it
         // must exist. It is a list of (start, end) intervals.
         Extend svcDowntimeExtend = this.m_File.OpenExtend(this.m_ReportIds[0], ExtendType_ServiceDowntime);
         BinaryFormatter bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
         IList<KeyValuePair<DateTime, DateTime>> svcDowntime = (IList<KeyValuePair<DateTime, DateTime>>)bf.Deserialize(svcDowntimeExtend.Stream);

         // The table occupies 13 columns, T through AF, with names generated by
         // nextExcelColumnName (Z is followed by AA).
         string leftColumn = @"T";

         string str = string.Empty;
         int glTopRow = 2;
         int glBottomRow = 0;

         string vmColumn = leftColumn;
         string startColumn = nextExcelColumnName(vmColumn);
         string endColumn = nextExcelColumnName(startColumn);
         string uptimeColumn = nextExcelColumnName(endColumn);
         string downtimeColumn = nextExcelColumnName(uptimeColumn);
         string unknownColumn = nextExcelColumnName(downtimeColumn);
         string totalColumn = nextExcelColumnName(unknownColumn);
         string totalUptimeColumn = nextExcelColumnName(totalColumn);
         string totalDowntimeColumn = nextExcelColumnName(totalUptimeColumn);
         string totalUnknownColumn = nextExcelColumnName(totalDowntimeColumn);
         string uptimeProcentColumn = nextExcelColumnName(totalUnknownColumn);
         string downtimeProcentColumn = nextExcelColumnName(uptimeProcentColumn);
         string unknownProcentColumn = nextExcelColumnName(downtimeProcentColumn);

         // Row 2 holds the headers, and each VM block starts at row 3.
         getRange(vmUptimeSheet, vmColumn, glTopRow).Formula = m_Vmut_VmColumnName;
         getRange(vmUptimeSheet, startColumn, glTopRow).Formula = m_Vmut_StartColumnName;
         getRange(vmUptimeSheet, endColumn, glTopRow).Formula = m_Vmut_EndColumnName;
         getRange(vmUptimeSheet, uptimeColumn, glTopRow).Formula = m_Vmut_UptimeColumnName;
         getRange(vmUptimeSheet, downtimeColumn, glTopRow).Formula = m_Vmut_DowntimeColumnName;
         getRange(vmUptimeSheet, unknownColumn, glTopRow).Formula = m_Vmut_UnknownColumnName;
         getRange(vmUptimeSheet, totalColumn, glTopRow).Formula = m_Vmut_TotalColumnName;
         getRange(vmUptimeSheet, totalUptimeColumn, glTopRow).Formula = m_Vmut_TotalUptimeColumnName;
         getRange(vmUptimeSheet, totalDowntimeColumn, glTopRow).Formula = m_Vmut_TotalDowntimeColumnName;
         getRange(vmUptimeSheet, totalUnknownColumn, glTopRow).Formula = m_Vmut_TotalUnknownColumnName;
         getRange(vmUptimeSheet, uptimeProcentColumn, glTopRow).Formula = m_Vmut_PercentUptimeCoumnName;
         getRange(vmUptimeSheet, downtimeProcentColumn, glTopRow).Formula = m_Vmut_PercentDowntimeColumnName;
         getRange(vmUptimeSheet, unknownProcentColumn, glTopRow).Formula = m_Vmut_PercentUnknownColumnName;

         glTopRow++;

         // Adjacent VM blocks alternate between tint 0.9 and 0.8 of the same theme colour, so that
         // block boundaries stay visible.
         const double clYellow = 0.9;
         const double clWhite = 0.8;
         bool yellow = true;

         foreach (Extend dataExtend in vmUptimeDataExtendList)
         {
            // Writes one VM block starting at glTopRow; str returns the right column (AF) and
            // glBottomRow returns the block's last row.
            printVMUptime(dataExtend, svcDowntime, vmUptimeSheet, leftColumn, glTopRow, out str, out glBottomRow);

            Range rowRange = getRange(vmUptimeSheet, leftColumn, glTopRow, str, glBottomRow);
            Interior itrRange = rowRange.Interior;
            itrRange.ThemeColor = XlThemeColor.xlThemeColorAccent5;
            itrRange.TintAndShade = yellow ? clYellow : clWhite;

            yellow = !yellow;

            // The next block starts on the row after the previous one.
            glTopRow = glBottomRow + 1;
         }

         // create pivot table
         PivotCache vmUptimePivotCache = m_Workbook.PivotCaches().Create(XlPivotTableSourceType.xlDatabase, getRange(vmUptimeSheet, leftColumn, 2, str, glBottomRow), XlPivotTableVersionList.xlPivotTableVersion12);
         // The pivot table puts VM in rows and sums "% Uptime". Only the first row of each block
         // has a percentage, so each VM's sum equals its own uptime share.
         PivotTable vmUptimePivotTable = vmUptimePivotCache.CreatePivotTable(getRange(vmUptimeSheet, "L", m_PivotChartTopRow), "VMUptimePivotTable", Type.Missing, XlPivotTableVersionList.xlPivotTableVersion12);
         PivotField pvtField = (PivotField)vmUptimePivotTable.PivotFields(m_Vmut_VmColumnName);
         pvtField.Orientation = XlPivotFieldOrientation.xlRowField;
         pvtField.Position = 1;
         pvtField = (PivotField)vmUptimePivotTable.PivotFields(m_Vmut_PercentUptimeCoumnName);
         pvtField.Orientation = XlPivotFieldOrientation.xlDataField;
         pvtField.Function = XlConsolidationFunction.xlSum;
         //pivot chart
         int pivotChartTop = Convert.ToInt32(getRange(vmUptimeSheet, m_Vmut_PivotChartLeftColumn, m_Vmut_PivotChartTopRow).Top);
         int pivotChartLeft = Convert.ToInt32(getRange(vmUptimeSheet, m_Vmut_PivotChartLeftColumn, 1).Left);
         int pivotChartWidth = Convert.ToInt32(getRange(vmUptimeSheet, m_Vmut_PivotChartLeftColumn, 1, m_Vmut_PivotChartRightColumn, 1).Width);

         // Gives each VM 15 points plus 150 points. For example, 30 VMs give 600 points, while 10
         // VMs give 300, which is raised to the 410 minimum.
         int pivotChartHeight = vmUptimeDataExtendList.Count * 15 + 150;
         if (pivotChartHeight < m_Vmut_PivotChartHeight)
            pivotChartHeight = m_Vmut_PivotChartHeight;

         vmUptimeSheet.Shapes.AddChart(XlChartType.xlBarClustered, pivotChartLeft, pivotChartTop, pivotChartWidth, pivotChartHeight)
             .Select(Type.Missing);
         Chart activeChart = m_Workbook.ActiveChart;
         activeChart.SetSourceData(vmUptimePivotTable.GetPivotData(Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing ), Type.Missing);
         // Category order is reversed so that the first VM appears at the top of the bar chart.
         // The value axis is capped at 1, which is shown as 100%.
         Axis activeChartAxis = (Axis)activeChart.Axes(XlAxisType.xlCategory, XlAxisGroup.xlPrimary);
         activeChartAxis.ReversePlotOrder = true;
         activeChartAxis = (Axis)activeChart.Axes(XlAxisType.xlValue, XlAxisGroup.xlPrimary);
         activeChartAxis.MaximumScale = 1;
         activeChartAxis.TickLabels.NumberFormat = "0%";

         string chartTitle;
         // The title dates use the user's original culture; the thread is then switched back to
         // en-US.
         CultureInfo originalCi = Thread.CurrentThread.CurrentCulture;
         Thread.CurrentThread.CurrentCulture = m_OriginalCulture;
         chartTitle = @"VM Availability (" + m_PeriodStart.ToShortDateString() + " - " + m_PeriodEnd.ToShortDateString() + ")";
         Thread.CurrentThread.CurrentCulture = originalCi;
         activeChart.ChartTitle.Text = chartTitle;

         m_Workbook.ShowPivotChartActiveFields = true;
         vmUptimePivotTable.RowGrand = false;
         vmUptimePivotTable.ColumnGrand = false;

         addWelcomeLink(@"VM Availability", vmUptimeSheet);
         addLinkToWelcome(vmUptimeSheet, @"A5");

         // Row 1 across the table is merged into a caption above the headers.
         sheetUsedRange = getRange(vmUptimeSheet, leftColumn, 1, str, 1);
         sheetUsedRange.MergeCells = true;
         sheetUsedRange.Formula = @"Availability Data";
         sheetUsedRange.Font.Bold = true;
         sheetUsedRange.Interior.Color = 0xDDCD93;

         // The J5 cell links within this sheet to the table caption in column T.
         sheetUsedRange = getRange(vmUptimeSheet, m_PivotChartRightColumn, m_PivotHomeLinkRow);
         sheetUsedRange.Formula = @"Availability Data";
         sheetUsedRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
         vmUptimeSheet.Hyperlinks.Add(sheetUsedRange, String.Empty, @"'VM Availability'!" + leftColumn + @"1", Type.Missing, @"Availability Data");

         // Sets the same width on every column from T through str; the loop stops at the column
         // after str.
         string tmpColumnName = leftColumn;
         string exitColumnName = nextExcelColumnName(str);
         do
         {
            vmUptimeSheet.Columns[tmpColumnName + @":" + tmpColumnName, Type.Missing].ColumnWidth = m_Vmut_DataColumnWidth;
            tmpColumnName = nextExcelColumnName(tmpColumnName);
         }
         while (tmpColumnName != exitColumnName);

         sheetUsedRange = getRange(vmUptimeSheet, leftColumn, 2, str, 2);
         sheetUsedRange.Font.Bold = true;
         sheetUsedRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
         sheetUsedRange.Interior.Color = 0xC6AC4B;

         // Fills A3:J5 with white, behind the title area and the back link.
         sheetUsedRange = getRange(vmUptimeSheet, m_PivotChartLeftColumn, m_PivotChartTitleTopRow, m_PivotChartRightColumn, m_PivotHomeLinkRow);
         sheetUsedRange.Interior.Pattern = XlPattern.xlPatternSolid;
         sheetUsedRange.Interior.PatternColorIndex = XlColorIndex.xlColorIndexAutomatic;
         sheetUsedRange.Interior.ThemeColor = XlThemeColor.xlThemeColorDark1;
         sheetUsedRange.Interior.TintAndShade = 0;
         sheetUsedRange.Interior.PatternTintAndShade = 0;

         string percentFormatColumnName;

         // Column M holds the pivot table's values, because its row labels are in column L.
         percentFormatColumnName = nextExcelColumnName(@"L");
         vmUptimeSheet.Columns[percentFormatColumnName + @":" + percentFormatColumnName, Type.Missing].NumberFormat = "0.00%";

         // Only VM, Start, End and the three percentages stay visible; the hidden day-count
         // columns still feed the formulas.
         hideColumn(vmUptimeSheet, uptimeColumn);
         hideColumn(vmUptimeSheet, downtimeColumn);
         hideColumn(vmUptimeSheet, unknownColumn);
         hideColumn(vmUptimeSheet, totalColumn);
         hideColumn(vmUptimeSheet, totalUptimeColumn);
         hideColumn(vmUptimeSheet, totalDowntimeColumn);
         hideColumn(vmUptimeSheet, totalUnknownColumn);

         // Selecting A1 makes the sheet open at its top-left corner.
         getRange(vmUptimeSheet, m_PivotChartLeftColumn, 1).Select();
      }

      protected void hideColumn(Worksheet i_Sheet, string i_ColumnName)
      {
         i_Sheet.Columns[i_ColumnName + @":" + i_ColumnName, Type.Missing].EntireColumn.Hidden = true;
      }

      /// <summary>
      /// Writes one VM's block of availability rows, one row per (start, end) up interval. Each
      /// row's uptime is ABS(end - start). The gap between two consecutive intervals is written on
      /// the earlier row: the service downtime that overlaps the gap is "Unknown", and the rest of
      /// the gap is "Downtime". Totals and percentages appear only on the block's first row.
      /// o_RightColumn and o_BottomRow tell the caller the block's extent.
      /// </summary>
      protected void printVMUptime(Extend i_Data, IList<KeyValuePair<DateTime, DateTime>> i_SvcDowntime, Worksheet i_Sheet, string i_LeftColumn, int i_TopRow, out string o_RightColumn, out int o_BottomRow)
      {
         // Twelve steps right of the first column gives the last column, for example T to AF.
         o_RightColumn = nextExcelColumnName(i_LeftColumn, 12);

         string vmNameColumn = i_LeftColumn;
         string startColumn = nextExcelColumnName(vmNameColumn);
         string endColumn = nextExcelColumnName(startColumn);
         string uptimeColumn = nextExcelColumnName(endColumn);
         string downtimeColumn = nextExcelColumnName(uptimeColumn);
         string unknownColumn = nextExcelColumnName(downtimeColumn);
         string totalColumn = nextExcelColumnName(unknownColumn);
         string totalUptimeColumn = nextExcelColumnName(totalColumn);
         string totalDowntimeColumn = nextExcelColumnName(totalUptimeColumn);
         string totalUnknownColumn = nextExcelColumnName(totalDowntimeColumn);
         string uptimeProcentColumn = nextExcelColumnName(totalUnknownColumn);
         string downtimeProcentColumn = nextExcelColumnName(uptimeProcentColumn);
         string unknownProcentColumn = nextExcelColumnName(downtimeProcentColumn);

         int glRunningRow = i_TopRow;

         BinaryFormatter bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
         // Each VM extend holds a serialized list of (start, end) pairs, read with the same binder
         // as the other extends.
         IList<KeyValuePair<DateTime, DateTime>> states = (IList<KeyValuePair<DateTime, DateTime>>)bf.Deserialize(i_Data.Stream);

         int glBottomRow = 0;
         int glTopRow = i_TopRow;

         Range usedRange = null;
         KeyValuePair<DateTime, DateTime>? prevState = null;
         foreach( KeyValuePair<DateTime, DateTime> state in states )
         {
            // glBottomRow counts the rows written so far, so the first state lands on i_TopRow,
            // the second on the next row, and so on.
            glRunningRow = glTopRow + glBottomRow;
            glBottomRow++;

            getRange(i_Sheet, vmNameColumn, glRunningRow).Formula = i_Data.Name;
            // Times are written as local DateTimes, which Excel stores as day serials, so the
            // column subtractions give days.
            getRange(i_Sheet, startColumn, glRunningRow).Formula = state.Key.ToLocalTime();
            getRange(i_Sheet, endColumn, glRunningRow).Formula = state.Value.ToLocalTime();

            usedRange = getRange(i_Sheet, uptimeColumn, glRunningRow);
            usedRange.Formula = String.Format(@"=ABS({0}{1}-{2}{3})", endColumn, glRunningRow, startColumn, glRunningRow);

            // The first interval has no preceding gap, so only its uptime is written.
            if (prevState == null)
            {
               prevState = state;
               continue;
            }

            // Trace: for intervals 08:00–10:00 and 11:00–12:00 with service downtime 10:30–10:45,
            // the earlier row gets Unknown = 0.0104 days (15 minutes) and Downtime = 11:00 − 10:00
            // − 0:15 = 45 minutes.
            TimeSpan svcDowntime = getSvcDowntimeInPeriod(i_SvcDowntime, prevState.Value.Value, state.Key);

            usedRange = getRange(i_Sheet, unknownColumn, glRunningRow - 1);
            usedRange.Formula = svcDowntime.TotalDays;

            usedRange = getRange(i_Sheet, downtimeColumn, glRunningRow - 1);
            usedRange.Formula = String.Format(@"=ABS({0}{1}-{2}{3}-{4}{5})", startColumn, glRunningRow, endColumn, glRunningRow - 1, unknownColumn, glRunningRow - 1);
            prevState = state;
         }

         // With an empty state list, glRunningRow is still i_TopRow, so the block is that single
         // row; the SUMs cover empty cells and yield 0.
         int lastDataRunningRow = glRunningRow;

         usedRange = getRange(i_Sheet, totalColumn, glTopRow);
         // The period length is written as a fixed number of days, not as a formula.
         usedRange.Formula = (m_PeriodEnd - m_PeriodStart).TotalDays;

         usedRange = getRange(i_Sheet, totalUptimeColumn, glTopRow);
         usedRange.Formula = String.Format(@"=SUM({0}{1}:{2}{3})", uptimeColumn, glTopRow, uptimeColumn, lastDataRunningRow);

         usedRange = getRange(i_Sheet, totalUnknownColumn, glTopRow);
         usedRange.Formula = String.Format(@"=SUM({0}{1}:{2}{3})", unknownColumn, glTopRow, unknownColumn, lastDataRunningRow);

         usedRange = getRange(i_Sheet, totalDowntimeColumn, glTopRow);
         usedRange.Formula = String.Format(@"=SUM({0}{1}:{2}{3})", downtimeColumn, glTopRow, downtimeColumn, lastDataRunningRow);

         // Each percentage divides a total by this cell. For example, 3 days of uptime in a 30-day
         // period shows as 10.00%.
         string totalColumnFullName = totalColumn + glTopRow.ToString();

         usedRange = getRange(i_Sheet, uptimeProcentColumn, glTopRow);
         usedRange.NumberFormat = "0.00%";
         usedRange.Formula = String.Format(@"={0}{1}/{2}", totalUptimeColumn, glTopRow, totalColumnFullName);

         usedRange = getRange(i_Sheet, downtimeProcentColumn, glTopRow);
         usedRange.NumberFormat = "0.00%";
         usedRange.Formula = String.Format(@"={0}{1}/{2}", totalDowntimeColumn, glTopRow, totalColumnFullName);

         usedRange = getRange(i_Sheet, unknownProcentColumn, glTopRow);
         usedRange.NumberFormat = "0.00%";
         usedRange.Formula = String.Format(@"={0}{1}/{2}", totalUnknownColumn, glTopRow, totalColumnFullName);

         o_BottomRow = glRunningRow;
      }

      /// <summary>
      /// Sums how much the downtime intervals overlap [i_StartTime, i_EndTime]. The early break
      /// relies on the list being ordered by start time. For example, with a window of 10:00–11:00
      /// and intervals 09:50–10:10 and 10:40–11:20, the result is 10 + 20 = 30 minutes.
      /// </summary>
      protected TimeSpan getSvcDowntimeInPeriod(IList<KeyValuePair<DateTime, DateTime>> i_SvcDowntimes, DateTime i_StartTime, DateTime i_EndTime)
      {
         TimeSpan downtime = new TimeSpan();
         foreach (KeyValuePair<DateTime, DateTime> svcDowntime in i_SvcDowntimes)
         {
            // simple cases - we are out of time bounds
            if (svcDowntime.Key >= i_EndTime)
               break;

            if (svcDowntime.Value <= i_StartTime)
               continue;

            // An interval that covers the whole window already accounts for all of it, so the full
            // window length is returned at once.
            if (svcDowntime.Key <= i_StartTime && svcDowntime.Value >= i_EndTime)
               return i_EndTime - i_StartTime;

            if (svcDowntime.Key <= i_StartTime)
               downtime += svcDowntime.Value - i_StartTime;
            else if (svcDowntime.Value >= i_EndTime)
               downtime += i_EndTime - svcDowntime.Key;
            else
               downtime += svcDowntime.Value - svcDowntime.Key;
         }
         return downtime;
      }

      /// <summary>
      /// Applies the single-step increment i_ShiftCount times; for example, ("T", 12) gives "AF",
      /// and a count of 0 returns the input unchanged.
      /// </summary>
      protected string nextExcelColumnName(string i_Str, int i_ShiftCount)
      {
         string str = i_Str;
         for(int i = 0; i < i_ShiftCount; i++ )
            str = nextExcelColumnName(str);
         return str;
      }

      /// <summary>
      /// Increments a column name like a base-26 number with carry from the rightmost letter. "AZ"
      /// becomes "BA". If every letter carries, as in "ZZ", the result is all 'A' and one letter
      /// longer ("AAA"). An empty string gives "A".
      /// </summary>
      protected string nextExcelColumnName(string i_Str)
      {
         string str;

         bool nextSymbol = true;
         char[] charArray = i_Str.ToCharArray();
         // The loop stops once a letter is incremented without wrapping; letters to its left are
         // left as they are.
         for (int counter = i_Str.Length - 1; counter >= 0 && nextSymbol; --counter)
            charArray[counter] = nextExcelColumnNameHelper(i_Str[counter], out nextSymbol);
         if (nextSymbol)
            str = new string('A', i_Str.Length + 1);
         else
            str = new string(charArray);
         return str;
      }

      /// <summary>
      /// Z, or lowercase z, wraps to 'A' and reports a carry; any other character is simply
      /// incremented, so lowercase input other than z stays lowercase.
      /// </summary>
      protected char nextExcelColumnNameHelper(char i_Char, out bool o_Cycle)
      {
         switch (i_Char)
         {
            case 'z':
            case 'Z':
               i_Char = 'A';
               o_Cycle = true;
               break;
            default:
               ++i_Char;
               o_Cycle = false;
               break;
         }
         return i_Char;
      }

      /// <summary>
      /// Builds A1-style addresses such as "T3" and "AF10". A null or empty i_Right makes it a
      /// single-cell range, and i_Bottom is then ignored.
      /// </summary>
      protected Range getRange(Worksheet i_Sheet, string i_Left, int i_Top, string i_Right, int i_Bottom)
      {
         object firstCell = i_Left + i_Top.ToString();
         object secondCell = Type.Missing;
         if (!String.IsNullOrEmpty(i_Right))
            secondCell = i_Right + i_Bottom.ToString();
         return i_Sheet.get_Range(firstCell, secondCell);
      }


      protected Range getRange(Worksheet i_Sheet, string i_Left, int i_Top)
      {
         return getRange(i_Sheet, i_Left, i_Top, null, 0);
      }
      
      /// <summary>
      /// Frames the Welcome contents area and fills in the report details. The frame runs from A9
      /// to N(last link row + 5); for example, 12 links leave m_WelcomeLinkRow at 21, so the frame
      /// ends at row 26. The footer link goes in column N of that bottom row. Hosts, caption and
      /// author come from optional extends and are skipped when absent.
      /// </summary>
      protected void applyWelcomeDesign(Worksheet i_WelcomeSheet)
      {
         int welcomeBottomRow = m_WelcomeLinkRow + m_WelcomeBottomDelta;
         Range usedRange = getRange(i_WelcomeSheet, @"A", m_WelcomeLinkFirstRow, @"N", welcomeBottomRow);
         usedRange.Interior.Pattern = XlPattern.xlPatternSolid;
         usedRange.Interior.PatternColorIndex = XlColorIndex.xlColorIndexAutomatic;
         usedRange.Interior.ThemeColor = XlThemeColor.xlThemeColorDark1;
         usedRange.Interior.TintAndShade = 0;
         usedRange.Interior.PatternTintAndShade = 0;
         Border border = usedRange.Borders[XlBordersIndex.xlEdgeRight];
         border.LineStyle = XlLineStyle.xlContinuous;
         border.ColorIndex = 0;
         border.TintAndShade = 0;
         border.Weight = XlBorderWeight.xlThin;
         border = usedRange.Borders[XlBordersIndex.xlEdgeBottom];
         border.LineStyle = XlLineStyle.xlContinuous;
         border.ColorIndex = 0;
         border.TintAndShade = 0;
         border.Weight = XlBorderWeight.xlThin;

         usedRange = getRange( i_WelcomeSheet, m_WelcomeRightColumn, welcomeBottomRow );
         usedRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
         i_WelcomeSheet.Hyperlinks.Add( usedRange, m_HomeUrl, Type.Missing, Type.Missing, "Cyleno Software (www.cyleno.com)");
         usedRange.Font.Size = 8;

         DateTime? periodStart = this.m_PeriodStart;
         DateTime? periodEnd = this.m_PeriodEnd;
         if (periodStart.HasValue && periodEnd.HasValue)
         {
            // The period is formatted as local time in the user's original culture, and the
            // thread's en-US culture is restored afterwards.
            CultureInfo originalCi = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = m_OriginalCulture;
            DateTime startTime = periodStart.Value;
            DateTime endTime = periodEnd.Value;
            string reportPeriodString = startTime.ToLocalTime().ToString() + " - " + endTime.ToLocalTime().ToString();
            Thread.CurrentThread.CurrentCulture = originalCi;

            usedRange = getRange(i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeReportPeriodRow);
            usedRange.Formula = reportPeriodString;
            usedRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
         }

         List<string> hosts = null;
         // Hosts are optional; when present they are joined with ", " into a single cell.
         Extend hostsExtend = m_File.TryOpenExtend(this.m_ReportIds[0], ExtendType_Hosts);
         if (hostsExtend != null)
         {
            BinaryFormatter bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
            hosts = (List<string>)bf.Deserialize(hostsExtend.Stream);
         }

         if (hosts != null && hosts.Count > 0)
         {
            usedRange = getRange(i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeHostsRow);
            StringBuilder sb = new StringBuilder();
            sb.Append(hosts[0]);
            for (int i = 1; i < hosts.Count; ++i)
            {
               sb.Append(", ");
               sb.Append(hosts[i]);
            }
            usedRange.Formula = sb.ToString();
            usedRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
         }

         usedRange = getRange(i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeCreatedDateRow);
         // This timestamp is formatted under the en-US culture, which is still active on the
         // thread at this point.
         usedRange.Formula = DateTime.Now.ToString();
         usedRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;

         // The same variable is reused for the caption and author extends; the caption is written
         // only if it is non-empty, while any non-null author, even an empty one, is written.
         hostsExtend = m_File.TryOpenExtend(this.m_ReportIds[0], ExtendType_Caption);
         if (hostsExtend != null)
         {
            BinaryFormatter bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
            string caption = bf.Deserialize(hostsExtend.Stream) as String;
            if (!String.IsNullOrEmpty(caption))
            {
               usedRange = i_WelcomeSheet.get_Range(m_WelcomeCaptionRange);
               usedRange.Formula = caption;
            }
         }

         hostsExtend = m_File.TryOpenExtend(this.m_ReportIds[0], ExtendType_Author);
         if (hostsExtend != null)
         {
            BinaryFormatter bf = new BinaryFormatter { Binder = new ReportMonitorPerformance.ExtendValueBinder() };
            string author = bf.Deserialize(hostsExtend.Stream) as String;
            if (author != null )
            {
               usedRange = getRange(i_WelcomeSheet, m_WelcomeInfoColumn, m_WelcomeAuthorRow);
               usedRange.Formula = author;
            }
         }

         // Selecting A1 puts the view at the top; a failure here does not stop the report.
         try
         {
            getRange(i_WelcomeSheet, @"A", 1).Select();
         }
         catch
         {
         }
      }

      /// <summary>
      /// Must stay consistent with the xlExcel12 format passed to SaveAs.
      /// </summary>
      protected override string getFileExtension()
      {
         return @"xlsb";
      }

      /// <summary>
      /// Adds an internal contents link in column C of the next free Welcome row, then advances
      /// that row, so the order of calls sets the order of the contents. The sheet name is quoted
      /// because names such as "VM Availability" contain spaces. Nothing happens without a Welcome
      /// sheet.
      /// </summary>
      protected void addWelcomeLink(string i_Text, Worksheet i_Sheet)
      {
         if( m_WelcomeSheet == null )
            return;

         StringBuilder sb = new StringBuilder();
         sb.Append('\'');
         sb.Append(i_Sheet.Name);
         sb.Append(@"'!A1");

         Range welcomeLink = m_WelcomeSheet.get_Range(@"C" + m_WelcomeLinkRow.ToString());
         m_WelcomeSheet.Hyperlinks.Add(welcomeLink, String.Empty, sb.ToString(), Type.Missing, i_Text);
         ++m_WelcomeLinkRow;
      }

      /// <summary>
      /// Builds one pivot sheet, placed after the last sheet, from a hidden data sheet. The
      /// counters "Bus Resets" and "Commands Aborted" are summed and drawn as columns; every other
      /// counter is averaged and drawn as a line. Any failure deletes the half-built sheet and is
      /// swallowed, so the report carries on.
      /// </summary>
      protected void createPivotChart(string i_TargetSheetName, string i_SheetTitle, string i_SourceSheetName, Extend i_Extend)
      {
         Worksheet pivotSheet = (Worksheet)m_Workbook.Worksheets.Add(Type.Missing, m_Workbook.Worksheets[m_Workbook.Worksheets.Count], Type.Missing, Type.Missing);
         Worksheet dataSheet = (Worksheet)m_Workbook.Worksheets[i_SourceSheetName];

         pivotSheet.Name = i_TargetSheetName;

         bool drawSticks = false;
         if (i_Extend.Name == @"Bus Resets" || i_Extend.Name == @"Commands Aborted")
         {
            drawSticks = true;
         }

         // The source is given in R1C1 notation over the data sheet's used range; for example, 500
         // rows by 5 columns gives "'<sheet>'!R1C1:R500C5". The data was pasted at A1, so the
         // range starts there.
         StringBuilder sb = new StringBuilder();
         sb.Append('\'');
         sb.Append(i_SourceSheetName);
         sb.Append(@"'!R1C1:R");
         sb.Append(dataSheet.UsedRange.Rows.Count.ToString());
         sb.Append(@"C");
         sb.Append(dataSheet.UsedRange.Columns.Count.ToString());

         PivotCache pivotCache = m_Workbook.PivotCaches().Create(XlPivotTableSourceType.xlDatabase, sb.ToString(), XlPivotTableVersionList.xlPivotTableVersion12);
         IList<PivotField> pageFields = new List<PivotField>();
         try
         {
            PivotTable pivotTable = pivotCache.CreatePivotTable( pivotSheet.get_Range( @"A" + m_PivotTableRow.ToString()), @"PivotTable1", Type.Missing, XlPivotTableVersionList.xlPivotTableVersion12);

            // set-up pivot tables' fields
            foreach (ExcelColumnInfo columnInfo in m_TemplateColumns)
            {
               // Page fields are only collected here and are configured after date grouping;
               // placing them too early would shift the table rows that grouping depends on.
               if (columnInfo.Orientation == XlPivotFieldOrientation.xlHidden)
                  continue;

               PivotField pivotField = (PivotField)pivotTable.PivotFields(columnInfo.DisplayName);
               
               if (columnInfo.Orientation == XlPivotFieldOrientation.xlPageField)
               {
                  pageFields.Add(pivotField);
               }
               else
               {
                  pivotField.Orientation = columnInfo.Orientation;
                  if (pivotField.Orientation == XlPivotFieldOrientation.xlDataField)
                  {
                     pivotField.Function = drawSticks ? XlConsolidationFunction.xlSum : XlConsolidationFunction.xlAverage;
                  }
               }
            }

            try
            {
               bool secondsGrouping = false;
               bool minutesGrouping = false;
               // The array order is seconds, minutes, hours, days, months, quarters, years. A
               // 3-day period groups by hours and up, a 30-day period by days and up, and a
               // 400-day period by months and up only.
               bool hoursGrouping = m_ReportPeriod.TotalDays < 7;
               bool daysGrouping = m_ReportPeriod.TotalDays < 360;
               bool monthsGrouping = true;
               bool quartersGrouping = true;
               bool yearsGrouping = true;

               // A40 is two rows below the table anchor at A38, where the first Date item is
               // expected; if grouping fails, the dates stay ungrouped.
               pivotSheet.get_Range(@"A" + 40.ToString()).Group(true, true, Type.Missing, new bool[]{ secondsGrouping, minutesGrouping, hoursGrouping, daysGrouping, monthsGrouping, quartersGrouping, yearsGrouping} );
            }
            catch (Exception)
            {
               // ignore
            }

            foreach (PivotField pivotField in pageFields)
            {
               try
               {
                  // For DeviceName, the filter prefers the "(blank)" item. Failing that, it takes
                  // the last item whose name is wrapped in parentheses. If neither exists, the
                  // devices become separate column series instead of a filter.
                  if (pivotField.Name == m_DeviceNameColumnName)
                  {
                     PivotItem firstPIvotItem = null;
                     foreach (PivotItem pivotItem in pivotField.PivotItems(Type.Missing))
                     {
                        if ( pivotItem.Name == "(blank)" )
                        {
                           firstPIvotItem = pivotItem;
                           break;
                        }
                        if (pivotItem.Name.StartsWith("(") && pivotItem.Name.EndsWith(")")) 
                        {
                           firstPIvotItem = pivotItem;
                        }
                     }

                     if( firstPIvotItem != null )
                     {
                        pivotField.Orientation = XlPivotFieldOrientation.xlPageField;
                        pivotField.EnableMultiplePageItems = false;
                        pivotField.CurrentPage = firstPIvotItem.Name;
                     }
                     else
                     {
                        pivotField.Orientation = XlPivotFieldOrientation.xlColumnField;
                     }
                  }
                  else
                  {
                     // Any other page field is filtered to its first item.
                     pivotField.Orientation = XlPivotFieldOrientation.xlPageField;
                     pivotField.EnableMultiplePageItems = false;
                     PivotItem firstPIvotItem = (PivotItem)pivotField.PivotItems(1);
                     pivotField.CurrentPage = firstPIvotItem.Name;
                  }
               }
               catch
               {
               }
            }

            int pivotChartTop = Convert.ToInt32(getRange(pivotSheet, m_PivotChartLeftColumn, m_PivotChartTopRow).Top);
            int pivotChartLeft = Convert.ToInt32(getRange(pivotSheet, m_PivotChartLeftColumn, 1).Left);
            int pivotChartWidth = Convert.ToInt32(getRange(pivotSheet, m_PivotChartLeftColumn, 1, m_PivotChartRightColumn, 1).Width);
            pivotSheet.Shapes.AddChart(Type.Missing, pivotChartLeft, pivotChartTop, pivotChartWidth, m_PivotChartHeight)
                .Select(Type.Missing);
            Chart activeChart = m_Workbook.ActiveChart;

            activeChart.SetSourceData(pivotTable.GetPivotData(Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing ), Type.Missing);

            m_Workbook.ShowPivotChartActiveFields = true;
            // Both grand totals are switched off so that they do not appear as extra chart points.
            activeChart.ChartType = drawSticks ? XlChartType.xlColumnClustered : XlChartType.xlLine;
            pivotTable.ColumnGrand = false;
            pivotTable.RowGrand = false;

            // The Welcome link uses the untruncated name, while the sheet itself keeps the adapted
            // name.
            addWelcomeLink(getExtendLinkName(i_Extend), pivotSheet);
            addLinkToWelcome(pivotSheet, @"A" + m_PivotHomeLinkRow.ToString());
            Range titleRange = getRange(pivotSheet, m_PivotChartLeftColumn, m_PivotChartTitleTopRow, m_PivotChartRightColumn, m_PivotChartTitleBottomRow);
            titleRange.Merge(Type.Missing);
            titleRange.Formula = i_SheetTitle;
            titleRange.Font.Size = 14;
            titleRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            titleRange.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Whitens A3:J37, the area above the pivot table at row 38 where the title and chart
            // sit.
            Range whiteBackgroundRange = getRange(pivotSheet, m_PivotChartLeftColumn, m_PivotChartTitleTopRow, m_PivotChartRightColumn, m_PivotChartTopRow + 31);
            whiteBackgroundRange.Interior.Pattern = XlPattern.xlPatternSolid;
            whiteBackgroundRange.Interior.PatternColorIndex = XlColorIndex.xlColorIndexAutomatic;
            whiteBackgroundRange.Interior.ThemeColor = XlThemeColor.xlThemeColorDark1;
            whiteBackgroundRange.Interior.TintAndShade = 0;
            whiteBackgroundRange.Interior.PatternTintAndShade = 0;

            try
            {
               Worksheet pivotTemplateSheet = (Worksheet)m_Workbook.Worksheets[m_PivotTemplateName];
               Range sheetUsedRange = pivotTemplateSheet.UsedRange;
               // The template header block is pasted at A1 (row 6 minus 5), above the title rows.
               sheetUsedRange.Copy(getRange(pivotSheet, m_PivotChartLeftColumn, m_PivotChartTopRow - 5));
            }
            catch
            {
            }

            Range cellA1 = pivotSheet.get_Range(m_UpperLeftRangeName);
         }
         catch (Exception)
         {
            try
            {
               pivotSheet.Delete();
            }
            catch
            {
            }
         }
      }

      /// <summary>
      /// Puts a "Back to Contents" link at i_Where that jumps to A1 of the Welcome sheet; nothing
      /// happens without a Welcome sheet.
      /// </summary>
      protected void addLinkToWelcome(Worksheet i_Sheet, string i_Where)
      {
         if (m_WelcomeSheet == null)
            return;

         StringBuilder sb = new StringBuilder();
         sb.Append('\'');
         sb.Append(m_WelcomeSheet.Name);
         sb.Append(@"'!A1");

         Range welcomeLink = i_Sheet.get_Range(i_Where);
         i_Sheet.Hyperlinks.Add(welcomeLink, String.Empty, sb.ToString(), Type.Missing, @"Back to Contents");
      }

      /// <summary>
      /// Starts Excel and rejects versions older than 12. A version string that cannot be parsed
      /// leaves -1 and is accepted. Any failure, including a missing Excel, becomes the same
      /// generic exception.
      /// </summary>
      protected void createExcelApp()
      {
         try
         {
            m_ExcelApp = new ApplicationClass();
            double excelVersion = -1;
            try
            {
               // Parsed under the en-US culture that generateImpl sets before calling this, so a
               // string such as "12.0" reads as 12.
               excelVersion = Double.Parse(m_ExcelApp.Version);
            }
            catch
            {
            }

            if (excelVersion > 0 && excelVersion < 12)
               throw new Exception();
         }
         catch
         {
            throw new Exception("Microsoft Excel 2007 was not found");
         }
      }

      /// <summary>
      /// The list order (CPU, Memory, Disk, Network, Swap) sets both the processing order and the
      /// order in which sheets and links appear. Each entry's type combines Data with a subsystem,
      /// for example Disk = 0x00040001.
      /// </summary>
      protected void initFileSheetTypeList()
      {
         m_FileSheetTypeList = new List<FileSheetType>();
         m_FileSheetTypeList.Add(new FileSheetType( m_CpuDataFileName, m_CpuSheetName, m_CpuPivotSheetName, ExtendType_Data_CPU | ExtendType_Data));
         m_FileSheetTypeList.Add(new FileSheetType(m_MemoryDataFileName, m_MemorySheetName, m_MemoryPivotSheetName, ExtendType_Data_Memory | ExtendType_Data));
         m_FileSheetTypeList.Add(new FileSheetType(m_DiskDataFileName, m_DiskSheetName, m_DiskPivotSheetName, ExtendType_Data_Disk | ExtendType_Data));
         m_FileSheetTypeList.Add(new FileSheetType(m_NetworkDataFileName, m_NetworkSheetName, m_NetworkPivotSheetName, ExtendType_Data_Network | ExtendType_Data));
         m_FileSheetTypeList.Add(new FileSheetType(m_SwapDataFileName, m_SwapSheetName, m_SwapPivotSheetName, ExtendType_Data_Swap | ExtendType_Data));
      }

      /// <summary>
      /// Pairs a subsystem's extend type with its file and sheet names; the generation loop reads
      /// only ExtendType.
      /// </summary>
      protected struct FileSheetType
      {
         public readonly string FileName;
         public readonly string SheetName;
         public readonly long ExtendType;
         public readonly string PivotSheetName;

         public FileSheetType(string i_FileName, string i_DataSheetName, string i_PivotSheetName,long i_ExtendType)
         {
            FileName = i_FileName;
            SheetName = i_DataSheetName;
            ExtendType = i_ExtendType;
            PivotSheetName = i_PivotSheetName;
         }
      }

      /// <summary>
      /// Opens the temporary file as text delimited by ';' and pastes its first sheet's used range
      /// at A1 of a new hidden sheet in the report workbook. The source workbook is always closed
      /// unsaved, even when the copy fails.
      /// </summary>
      protected void copyExcelFileToWorkbook(string i_TargetSheetName, string i_SourceFileName)
      {
         Workbook sourceWb = m_ExcelApp.Workbooks.Open(i_SourceFileName, 2, false, 6, Type.Missing, Type.Missing, Type.Missing, Type.Missing, ";", Type.Missing, Type.Missing, Type.Missing, Type.Missing, false, Type.Missing);
         try
         {
            // With no position given, Excel inserts the sheet before the active sheet.
            Worksheet sheet = (Worksheet)m_Workbook.Worksheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            sheet.Name = i_TargetSheetName;
            sheet.Visible = XlSheetVisibility.xlSheetHidden;
            ((Worksheet)sourceWb.Worksheets[1]).UsedRange.Copy(sheet.get_Range(m_UpperLeftRangeName));
         }
         finally
         {
            sourceWb.Close(false, Type.Missing, Type.Missing);
         }
      }

      /// <summary>
      /// Writes the template extend to template.xlsx and opens it as the report workbook. A
      /// template without a Welcome sheet leaves m_WelcomeSheet null, which turns off every
      /// contents link.
      /// </summary>
      protected void prepareExcelBook(string reportId, byte[] i_Buffer)
      {
         using (Stream templateStream = m_File.OpenExtend(reportId, ExtendType_Template).Stream)
            copyExtendToFile(m_TemplateFileName, templateStream, i_Buffer);
         m_Workbook = m_ExcelApp.Workbooks.Open(m_TemplateFileName, 1, false, Type.Missing, Type.Missing, Type.Missing,
             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
         try
         {
            m_WelcomeSheet = (Worksheet)m_Workbook.Worksheets[m_WelcomeSheetName];
         }
         catch
         {
            m_WelcomeSheet = null;
         }
      }

      /// <summary>
      /// Creates or overwrites the file and copies the stream in buffer-sized chunks until Read
      /// returns 0; the caller owns and disposes the source stream.
      /// </summary>
      protected void copyExtendToFile(string i_FileName, Stream i_Extend, byte[] i_Buffer)
      {
         using (FileStream fileStream = new FileStream(i_FileName, FileMode.Create, FileAccess.Write))
         {
            int readBytes;
            while ((readBytes = i_Extend.Read(i_Buffer, 0, i_Buffer.Length)) > 0)
            {
               fileStream.Write(i_Buffer, 0, readBytes);
            }
         }
      }

      /// <summary>
      /// A GUID-named subdirectory of the system temp path, created empty; generateImpl deletes it
      /// recursively when done.
      /// </summary>
      protected string createWorkingDirectory()
      {
         string targetDir = Path.GetTempPath();
         targetDir += Guid.NewGuid().ToString();
         Directory.CreateDirectory(targetDir);
         return targetDir;
      }

      protected override Guid getType()
      {
         return m_Type;
      }

      /// <summary>
      /// Maps a data-file column letter to its header text and its pivot orientation;
      /// ColumnValueRangeName is the header cell in row 1.
      /// </summary>
      protected class ExcelColumnInfo
      {
         public ExcelColumnInfo(string i_ExcelColumnName, string i_DisplayName, XlPivotFieldOrientation i_Orientation)
         {
            ExcelColumnName = i_ExcelColumnName;
            ColumnValueRangeName = i_ExcelColumnName + "1";
            Orientation = i_Orientation;
            DisplayName = i_DisplayName;
         }

         public readonly string ExcelColumnName;
         public readonly string ColumnValueRangeName;
         public readonly string DisplayName;
         public readonly XlPivotFieldOrientation Orientation;
      }

      /// <summary>
      /// Data files are expected to have Top in A, Level 1 in B, Date in C, DeviceName in D and
      /// Value in E. List order matters, because createPivotChart handles the page fields
      /// DeviceName and then Top in this order.
      /// </summary>
      protected void initTemplateHeaders()
      {
         m_TemplateColumns = new List<ExcelColumnInfo>(8);
         m_TemplateColumns.Add(new ExcelColumnInfo(@"B", m_Level1ColumnName, XlPivotFieldOrientation.xlColumnField));
         m_TemplateColumns.Add(new ExcelColumnInfo(@"C", m_DateColumnName, XlPivotFieldOrientation.xlRowField));
         m_TemplateColumns.Add(new ExcelColumnInfo(@"D", m_DeviceNameColumnName, XlPivotFieldOrientation.xlPageField));
         m_TemplateColumns.Add(new ExcelColumnInfo(@"A", m_TopColumnName, XlPivotFieldOrientation.xlPageField));
         m_TemplateColumns.Add(new ExcelColumnInfo(@"E", m_ValueColumnName, XlPivotFieldOrientation.xlDataField));
      }

      protected Worksheet m_WelcomeSheet = null;
      /// <summary>
      /// Next free row for a Welcome link. It starts at 9, each addWelcomeLink call advances it,
      /// and applyWelcomeDesign adds m_WelcomeBottomDelta to find the frame's bottom.
      /// </summary>
      protected int m_WelcomeLinkRow = m_WelcomeLinkFirstRow;
      protected int m_WelcomeBottomDelta = 5;
      protected string m_CpuDataFileName;
      protected string m_MemoryDataFileName;
      protected string m_DiskDataFileName;
      protected string m_SwapDataFileName;
      protected string m_NetworkDataFileName;
      protected string m_TemplateFileName;
      protected string m_WorkingDirectoryRoot;
      protected Application m_ExcelApp = null;
      protected Workbook m_Workbook = null;
      protected DateTime m_PeriodStart;
      protected DateTime m_PeriodEnd;
      /// <summary>
      /// Set in generateImpl before the culture switch and used whenever text must appear in the
      /// user's own date format.
      /// </summary>
      protected CultureInfo m_OriginalCulture = null;
      /// <summary>
      /// Characters that adaptSheetName replaces with 'X'.
      /// </summary>
      protected char[] m_ExcelInvSheetChars = { '\\', '/', '?', '*', '[', ']' };
      protected IList<FileSheetType> m_FileSheetTypeList;
      protected TimeSpan m_ReportPeriod;
      protected IList<ExcelColumnInfo> m_TemplateColumns;

      /// <summary>
      /// Identifies this formatter; returned by both GetFormatterType and getType.
      /// </summary>
      protected static Guid m_Type = new Guid("D74DB4BE-3DE3-4c8e-808B-00B657B737BD");

      /// <summary>
      /// Collects (column, value) pairs. ToRange writes each value into row 2 of its column, with
      /// the address resolved relative to the given range.
      /// </summary>
      protected class PivotTableFilter
      {
         public struct ColumnValue
         {
            public ExcelColumnInfo m_ColumnInfo;
            public object m_Value;
            public ColumnValue(ExcelColumnInfo i_ColumnInfo, object i_Value)
            {
               m_ColumnInfo = i_ColumnInfo;
               m_Value = i_Value;
            }
         }
         protected IList<ColumnValue> m_Filters = new List<ColumnValue>();

         public void Add(ExcelColumnInfo i_ColumnInfo, object i_Value)
         {
            m_Filters.Add(new ColumnValue(i_ColumnInfo, i_Value));
         }
         
         public IList<ColumnValue> Values
         {
            get{ return m_Filters; }
         }

         public void ToRange(Range i_Range, Worksheet i_DataSheet)
         {
            int destRow = i_Range.Row;
            foreach (ColumnValue filter in m_Filters)
            {
               string valueCellName = filter.m_ColumnInfo.ExcelColumnName + @"2";
               Range filterRange = i_Range.get_Range(valueCellName);
               filterRange.set_Value(Type.Missing, filter.m_Value);
            }
         }
      }
   }
}
