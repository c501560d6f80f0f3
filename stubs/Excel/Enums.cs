// Stand-in for Microsoft.Office.Interop.Excel (Excel is not served): the enumerations, with the
// members that 014_ReportWriters uses. Only the names count; the stand-in writes them by name.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Members number from 0 here, unlike Excel's interop enums (xlOpenXMLWorkbook is 51 there), so
    /// only the names match.
    /// </summary>
    public enum XlFileFormat { xlOpenXMLWorkbook, xlExcel12 }
    public enum XlSaveAsAccessMode { xlNoChange, xlExclusive }
    public enum XlSaveConflictResolution { xlLocalSessionChanges }
    public enum XlCalculationState { xlDone }
    public enum XlSheetVisibility { xlSheetVisible, xlSheetHidden }
    public enum XlPivotTableSourceType { xlDatabase }
    public enum XlPivotTableVersionList { xlPivotTableVersion12 }
    public enum XlPivotFieldOrientation { xlHidden, xlRowField, xlColumnField, xlPageField, xlDataField }
    public enum XlConsolidationFunction { xlSum, xlAverage }
    public enum XlChartType { xlColumnClustered, xlBarClustered, xlLine }
    public enum XlAxisType { xlCategory, xlValue }
    public enum XlAxisGroup { xlPrimary }
    public enum XlHAlign { xlHAlignLeft, xlHAlignCenter, xlHAlignRight }
    public enum XlVAlign { xlVAlignCenter }
    public enum XlPattern { xlPatternSolid }
    public enum XlColorIndex { xlColorIndexAutomatic }
    public enum XlThemeColor { xlThemeColorDark1, xlThemeColorAccent5 }
    public enum XlBordersIndex { xlEdgeBottom, xlEdgeRight }
    public enum XlLineStyle { xlContinuous }
    public enum XlBorderWeight { xlThin }
    public enum Constants { xlAutomatic }
}
