/*
 * Static helpers for CarlosAg ExcelXmlWriter styles: they give a style continuous borders on all
 * four sides, check whether a workbook already holds a style id, and copy a whole style library
 * into a workbook. ReportRawDataExcel calls AddStyles right after creating its workbook, before
 * any cell names a style id.
 */
using System;
using System.Collections.Generic;

using CarlosAg.ExcelXmlWriter;

namespace ReportWriters {
	public static class CellStyles {

		/// <summary>
		/// Always uses weight 1; the overload below lets the caller choose the weight for the same
		/// four continuous borders.
		/// </summary>
		public static void SetAllBorders(WorksheetStyle main_style) {

			main_style.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			main_style.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			main_style.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
			main_style.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);

		}

		public static void SetAllBorders(WorksheetStyle main_style, int weight) {

			main_style.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, weight);
			main_style.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, weight);
			main_style.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, weight);
			main_style.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, weight);

		}

		/// <summary>
		/// A null workbook raises InvalidOperationException and a null or empty id raises
		/// ArgumentException before the lookup. Any non-negative index from IndexOf counts as
		/// found.
		/// </summary>
		public static bool StyleExists(Workbook theBook, string styleId) {
			if (theBook == null) throw new InvalidOperationException("Failed in check style existing  because Workbook object reference is null.");
			if (string.IsNullOrEmpty(styleId)) throw new ArgumentException("Failed in check style existing because style reference is null or empty.");
			return (theBook.Styles.IndexOf(styleId)>=0);
		}


		/// <summary>
		/// Adds the library's styles in its enumeration order. No StyleExists check is made, so an
		/// id already in the workbook is handled however Styles.Add handles it.
		/// </summary>
		public static void AddStyles(Workbook theBook, ICellStylesLib stylesLib) {
			if (theBook == null) throw new InvalidOperationException("Failed in adding styles library because Workbook object reference is null.");
			if (stylesLib == null) throw new InvalidOperationException("Failed in adding styles library because CellStylesLibrary object reference is null.");
			IEnumerator<WorksheetStyle> wsEnum = stylesLib.Styles.GetEnumerator();
			while (wsEnum.MoveNext()) theBook.Styles.Add(wsEnum.Current);
		}
	}
}
