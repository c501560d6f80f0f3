/*
 * Declares the progress event data, the formatter contract and two inventory report formatters,
 * one writing Excel XML and one writing PDF, plus the small configuration types and enums they
 * use. Each formatter's generateImpl first requires a non-empty m_ReportIds, then builds a writer
 * over m_File.DataSet and calls GenerateReport on it. Each formatter exposes its Guid through a
 * static GetFormatterType, so the type can be read without an instance, and the instance getType
 * override delegates to it.
 */
using System;
using System.Collections.Generic;
using Cyleno.Vmr;
using System.Text;
using System.IO;
using RVShared;
using Utilities;
using System.Xml.XPath;

using Options = DataSets.DataSetOptions;
using DataSets;
using Microsoft.Office.Interop.Excel;
using CarlosAg.ExcelXmlWriter;
using System.Data;

namespace ReportWriters
{
  /// <summary>
  /// Progress data is set only in the constructor and read only through getters, so it cannot
  /// change after the event is raised.
  /// </summary>
  public class FormatterProgressEventArgs : EventArgs
  {
    protected float m_Progress;
    protected string m_Message;
    protected string m_DetailedMessage;

    /// <summary>
    /// A null message or detailed message becomes string.Empty, so handlers can read both without
    /// null checks. Progress is stored as given, with no range check.
    /// </summary>
    public FormatterProgressEventArgs(string i_Message, string i_DetailedMessage, float i_Progress)
    {
      m_Progress = i_Progress;

      m_Message = i_Message;
      if (null == m_Message)
        m_Message = string.Empty;

      m_DetailedMessage = i_DetailedMessage;
      if (null == m_DetailedMessage)
        m_DetailedMessage = string.Empty;
    }

    public float Progress
    {
      get
      {
        return m_Progress;
      }
    }

    public string Message
    {
      get
      {
        return m_Message;
      }
    }

    public string DetailedMessage
    {
      get
      {
        return m_DetailedMessage;
      }
    }
  }

  public delegate void FormatterProgressDelegate(object i_Sender, FormatterProgressEventArgs i_Args);

  public interface IReportFormatter
  {
    event FormatterProgressDelegate OnProgress;

    void Generate(Notificator notificator, string i_ReportName, List<string> i_ReportIds, VmrReader i_File, string reportFolder);

    Guid Type { get; }

    string FileExtension { get; }
  }

  class ReportInventoryExcel : ReportFormatterBase
  {
    protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName)
    {
      if (null == m_ReportIds || m_ReportIds.Count == 0)
        throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");

      ExcelReportConfig config = new ExcelReportConfig();

      config.bInventoryReport = true;
      config.bStorageReport = false;

      // Only the directory of the target file reaches the writer, through the path info. The file
      // name itself is not passed on.
      config.PathInfo = Utils.GeneratePathInfoForExcel_( Path.GetDirectoryName(i_TargetFileName) );

      StringBuilder summary = new StringBuilder();

      // The writer gets the whole data set of m_File. The report ids checked above are not passed
      // to it.
      ReportWriters.XMLWriter generator = new ReportWriters.XMLWriter(m_File.DataSet, notificator, config);
      generator.GenerateReport();

    }


    public static Guid GetFormatterType()
    {
      return DataSetOptions.InventoryExcelGUID;
    }

    protected override Guid getType()
    {
      return GetFormatterType();
    }

    protected override string getFileExtension()
    {
      return "xml";
    }

  }


  class ReportInventoryPDF : ReportFormatterBase
  {
    protected override void generateImpl(Notificator notificator, string i_ReportName, string i_TargetFileName)
    {
      if (null == m_ReportIds || m_ReportIds.Count == 0)
        throw new InvalidOperationException("Failed in generating report because report ids array is null or empty.");

      StringBuilder summary = new StringBuilder();

      // Unlike the Excel path, the PDF writer gets the full target file name and the summary
      // builder. The PDF format and the Normal report type are fixed here.
      ReportWriters.RTFPDFWriter generator = new ReportWriters.RTFPDFWriter(notificator, m_File.DataSet, RTFPDFFormat.PDF, ReportType.Normal, i_TargetFileName, summary);
      generator.GenerateReport();
    }

    public static Guid GetFormatterType()
    {
      return DataSetOptions.InventoryPDFGUID;
    }

    protected override Guid getType()
    {
      return GetFormatterType();
    }

    protected override string getFileExtension()
    {
      return "pdf";
    }
  }


  /// <summary>
  /// Pairs a message with a link. The parameterless constructor leaves both fields null.
  /// </summary>
  internal class LicenseInfo
  {
    public string Message = null;
    public string Link = null;
    public LicenseInfo(string message, string link){
      Message = message;
      Link = link;
    }
    public LicenseInfo(){}
  }

  public class ExcelReportCustomInfo
  {
    public Utils.ReportsPathInfo PathInfo = null;
    public string CollectionPathAndDate = null;
    public string ReportCaption = null;
    internal LicenseInfo LicenseInformation = null;
  }

  /// <summary>
  /// The two flags choose the report kind. The inventory Excel formatter sets inventory on and
  /// storage off.
  /// </summary>
  public class ExcelReportConfig
  {
    public bool bInventoryReport;
    public bool bStorageReport;
    public Utils.ReportsPathInfo PathInfo = null;
  }

  public interface ICellStylesLib
  {
    IEnumerable<WorksheetStyle> Styles { get; }
  }

  public enum RTFPDFFormat
  {
    RTF,
    PDF
  }

  public enum ReportType
  {
    Normal,
    ChangeManagement
  }
}
