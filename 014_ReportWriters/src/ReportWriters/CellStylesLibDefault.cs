/*
 * Builds a fixed set of SpreadsheetML cell styles for the CarlosAg Excel XML writer and returns
 * them through ICellStylesLib.Styles. The constructor calls one private factory per style and
 * appends each result to a single list, which the Styles getter returns as it is. Each style has a
 * public static string property holding its ID, and its factory passes that property to the
 * WorksheetStyle constructor. Code that writes cells can therefore name a style through the
 * property instead of a literal. The styles differ in font, fill, wrapping and which borders are
 * drawn at weight 1 or 2, so neighbouring cells can combine into framed blocks.
 */
using System;
using System.Collections.Generic;
using CarlosAg.ExcelXmlWriter;

namespace ReportWriters
{
	/// <summary>
	/// The only instance state is the style list. The ID properties are static and usable without
	/// an instance, while every new instance creates its own WorksheetStyle objects.
	/// </summary>
	public class CellStylesLibDefault : ICellStylesLib
	{

		#region ICellStylesLib Members

		/// <summary>
		/// Returns the constructor's list itself, not a copy, so it yields the 34 styles in the
		/// order they were added.
		/// </summary>
		public IEnumerable<WorksheetStyle> Styles
		{
			get
			{
				return mStyles;
			}
		}

		#endregion

		/// <summary>
		/// Filled once, in the constructor. No other member of this class adds to it or removes
		/// from it.
		/// </summary>
		private List<WorksheetStyle> mStyles = new List<WorksheetStyle>();

		/// <summary>
		/// Registers 34 styles, and their IDs are all distinct. A new style needs its own static
		/// name property, a factory and one Add call here, or it never reaches Styles. Its ID
		/// should also differ from the others, because SpreadsheetML cells refer to a style by ID.
		/// </summary>
		public CellStylesLibDefault()
		{
			mStyles.Add(CreateNormalStyle());
			mStyles.Add(CreateCaptionStyle());
			mStyles.Add(CreateNormalItalic());
			mStyles.Add(CreateItalicNoBorders());
			mStyles.Add(CreateNormalNoBorders());

			mStyles.Add(CreateNormalLeftStyle());//NormalLeft
			mStyles.Add(CreateNormalRightStyle());//NormalRight
			mStyles.Add(CreateTopLeftBorderStyle());//TopLeftBorderStyle
			mStyles.Add(CreateTopRightBorderStyle());//TopRightBorderStyle
			mStyles.Add(CreateBottomLeftBorderStyle());//BottomLeftBorderStyle
			mStyles.Add(CreateBottomRightBorderStyle());//BottomRightBorderStyle
			mStyles.Add(CreateLeftBorderStyle());//LeftBorderStyle
			mStyles.Add(CreateRightBorderStyle());//RightBorderStyle
			mStyles.Add(CreateTopBorderStyle());//TopBorderStyle
			mStyles.Add(CreateBottomBorderStyle());//BottomBorderStyle
			// Top2Border sits with the single-edge styles. It differs from TopBorder only in line
			// weight, 2 instead of 1.
			mStyles.Add(CreateTop2BorderStyle());
			mStyles.Add(CreateNormalCenter());

			mStyles.Add(CreateGrayNormalCenter());//GrayNormalCenter
			mStyles.Add(CreateGrayCenter());//GrayCenter
			mStyles.Add(CreateGrayLeft());//GrayLeft
			mStyles.Add(CreateGrayRight());//GrayRight

			mStyles.Add(CreateSeparatorStyle());
			mStyles.Add(CreateLinkLeftStyle());
			mStyles.Add(CreateLinkRightStyle());
			mStyles.Add(CreateLinkRightFirstCellStyle());
			mStyles.Add(CreateLinkStyle());

			mStyles.Add(CreateTitleCaptionStyle());
			mStyles.Add(CreateContentCaptionStyle());

			mStyles.Add(CreateNormalFirstLeftStyle());
			mStyles.Add(CreateNormalFirstRightStyle());
			mStyles.Add(CreateNormalFirstStyle());

			mStyles.Add(CreateStorageTitleLeftStyle());//StorageTitleLeft
			mStyles.Add(CreateStorageTitleRightStyle());//StorageTitleRight
			mStyles.Add(CreateStorageTitleNormalStyle());//StorageTitleNormal

		}

		/// <summary>
		/// The ID is lowercase "caption", not the property name. Several IDs differ from their
		/// property names (TopLeftBorderStyle gives "TopLeftBorder", SeparatorStyle gives
		/// "Separator"), so callers should use the properties rather than spell the strings.
		/// </summary>
		public static string CaptionStyle { get { return "caption"; } }
		/// <summary>
		/// Header cell with bold size-12 white text on a solid fill, centered horizontally.
		/// SetAllBorders is passed 2 here, while CreateNormalStyle calls it without a weight
		/// argument.
		/// </summary>
		private WorksheetStyle CreateCaptionStyle()
		{
			WorksheetStyle caption = new WorksheetStyle(CaptionStyle);
			caption.Font.Bold = true;
			caption.Font.Size = 12;
			caption.Alignment.Horizontal = StyleHorizontalAlignment.Center;
			caption.Font.Color = "white";
			caption.Interior.Color = "#000080";
			// Every fill colour in this class is set together with a Solid interior pattern, so
			// keep the two assignments together when copying a style.
			caption.Interior.Pattern = StyleInteriorPattern.Solid;
			CellStyles.SetAllBorders(caption, 2);
			return caption;
		}

		public static string NormalStyle { get { return "Normal"; } }
		/// <summary>
		/// Base body cell: wrapped text, with borders coming entirely from SetAllBorders.
		/// </summary>
		private WorksheetStyle CreateNormalStyle()
		{
			WorksheetStyle normal = new WorksheetStyle(NormalStyle);
			normal.Alignment.WrapText = true;
			CellStyles.SetAllBorders(normal);
			return normal;
		}

		public static string NormalItalic { get { return "NormalItalic"; } }
		private WorksheetStyle CreateNormalItalic()
		{
			WorksheetStyle normal = new WorksheetStyle(NormalItalic);
			normal.Alignment.WrapText = true;
			CellStyles.SetAllBorders(normal);
			// Identical to Normal apart from the italic font.
			normal.Font.Italic = true;
			return normal;
		}

		public static string ItalicNoBorders { get { return "ItalicNoBorders"; } }
		private WorksheetStyle CreateItalicNoBorders()
		{
			// The nested object initializers assign into the new style's existing Alignment and
			// Font objects rather than replacing them, so this equals setting the two properties
			// line by line. No borders are added.
			return new WorksheetStyle(ItalicNoBorders) { Alignment = { WrapText = true }, Font = { Italic = true } };
		}

		public static string NormalNoBorders { get { return "NormalNoBorders"; } }
		private WorksheetStyle CreateNormalNoBorders()
		{
			// Wraps like Normal but adds no Borders entries at all.
			return new WorksheetStyle(NormalNoBorders) { Alignment = { WrapText = true } };
		}

		public static string NormalCenter { get { return "NormalCenter"; } }
		private WorksheetStyle CreateNormalCenter()
		{
			// Text wraps and is centered vertically, but horizontal alignment stays at the
			// default.
			WorksheetStyle normalCenter = new WorksheetStyle(NormalCenter);
			normalCenter.Alignment.WrapText = true;
			normalCenter.Alignment.Vertical = StyleVerticalAlignment.Center;

			// Thin top and bottom with weight-2 left and right, so a single cell is framed on both
			// sides. GrayNormalCenter repeats this exact layout.
			normalCenter.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			normalCenter.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			normalCenter.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			normalCenter.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return normalCenter;
		}


		public static string GrayNormalCenter { get { return "GrayNormalCenter"; } }
		/// <summary>
		/// NormalCenter's border layout with bold text on a solid light-gray fill, centered both
		/// ways.
		/// </summary>
		private WorksheetStyle CreateGrayNormalCenter()
		{
			WorksheetStyle grayNormalCenter = new WorksheetStyle(GrayNormalCenter);
			grayNormalCenter.Font.Bold = true;
			grayNormalCenter.Interior.Color = "LightGray";
			grayNormalCenter.Interior.Pattern = StyleInteriorPattern.Solid;
			grayNormalCenter.Alignment.WrapText = true;
			grayNormalCenter.Alignment.Horizontal = StyleHorizontalAlignment.Center;
			grayNormalCenter.Alignment.Vertical = StyleVerticalAlignment.Center;
			grayNormalCenter.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			grayNormalCenter.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			grayNormalCenter.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			grayNormalCenter.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return grayNormalCenter;
		}

		public static string GrayCenter { get { return "GrayCenter"; } }
		/// <summary>
		/// Same gray fill and alignment as GrayNormalCenter, but the borders come from
		/// SetAllBorders instead of explicit thin and thick edges.
		/// </summary>
		private WorksheetStyle CreateGrayCenter()
		{
			WorksheetStyle grayCenter = new WorksheetStyle(GrayCenter);
			grayCenter.Font.Bold = true;
			grayCenter.Interior.Color = "LightGray";
			grayCenter.Interior.Pattern = StyleInteriorPattern.Solid;
			grayCenter.Alignment.WrapText = true;
			grayCenter.Alignment.Horizontal = StyleHorizontalAlignment.Center;
			grayCenter.Alignment.Vertical = StyleVerticalAlignment.Center;
			CellStyles.SetAllBorders(grayCenter);
			return grayCenter;
		}

		public static string GrayLeft { get { return "GrayLeft"; } }
		/// <summary>
		/// Horizontal alignment is Center here, as in GrayRight. The two differ only in which side
		/// gets weight 2: the left side here, the right side in GrayRight.
		/// </summary>
		private WorksheetStyle CreateGrayLeft()
		{
			WorksheetStyle grayLeft = new WorksheetStyle(GrayLeft);
			grayLeft.Font.Bold = true;
			grayLeft.Interior.Color = "LightGray";
			grayLeft.Interior.Pattern = StyleInteriorPattern.Solid;
			grayLeft.Alignment.WrapText = true;
			grayLeft.Alignment.Vertical = StyleVerticalAlignment.Center;
			grayLeft.Alignment.Horizontal = StyleHorizontalAlignment.Center;
			grayLeft.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			grayLeft.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			grayLeft.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
			grayLeft.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return grayLeft;
		}

		public static string GrayRight { get { return "GrayRight"; } }
		private WorksheetStyle CreateGrayRight()
		{
			WorksheetStyle grayRight = new WorksheetStyle(GrayRight);
			grayRight.Font.Bold = true;
			grayRight.Interior.Color = "LightGray";
			grayRight.Interior.Pattern = StyleInteriorPattern.Solid;
			grayRight.Alignment.WrapText = true;
			grayRight.Alignment.Vertical = StyleVerticalAlignment.Center;
			grayRight.Alignment.Horizontal = StyleHorizontalAlignment.Center;
			grayRight.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			grayRight.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			grayRight.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			grayRight.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return grayRight;
		}

		public static string NormalLeft { get { return "NormalLeft"; } }
		/// <summary>
		/// Weight 2 on the left and weight 1 on the other three sides, and NormalRight mirrors it.
		/// Example: a row drawn as NormalLeft then NormalRight gets thick outer sides, and where
		/// the two cells meet both have a thin line.
		/// </summary>
		private WorksheetStyle CreateNormalLeftStyle()
		{
			WorksheetStyle normalLeft = new WorksheetStyle(NormalLeft);
			normalLeft.Alignment.WrapText = true;
			normalLeft.Alignment.Vertical = StyleVerticalAlignment.Center;
			normalLeft.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			normalLeft.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			normalLeft.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
			normalLeft.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return normalLeft;
		}

		public static string NormalRight { get { return "NormalRight"; } }
		private WorksheetStyle CreateNormalRightStyle()
		{
			WorksheetStyle normalRight = new WorksheetStyle(NormalRight);
			normalRight.Alignment.WrapText = true;
			normalRight.Alignment.Vertical = StyleVerticalAlignment.Center;
			normalRight.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			normalRight.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			normalRight.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			normalRight.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return normalRight;
		}
		public static string TopLeftBorderStyle { get { return "TopLeftBorder"; } }
		/// <summary>
		/// Corner piece with two edges: thin top and weight-2 left. TopRight, BottomLeft and
		/// BottomRight follow the same rule, thin on the horizontal edge and weight 2 on the
		/// vertical one.
		/// </summary>
		private WorksheetStyle CreateTopLeftBorderStyle()
		{
			WorksheetStyle topLeftBorder = new WorksheetStyle(TopLeftBorderStyle);
			topLeftBorder.Alignment.WrapText = true;
			topLeftBorder.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			topLeftBorder.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return topLeftBorder;
		}

		public static string TopRightBorderStyle { get { return "TopRightBorder"; } }
		private WorksheetStyle CreateTopRightBorderStyle()
		{
			WorksheetStyle topRightBorder = new WorksheetStyle(TopRightBorderStyle);
			topRightBorder.Alignment.WrapText = true;
			topRightBorder.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			topRightBorder.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return topRightBorder;
		}
		public static string BottomLeftBorderStyle { get { return "BottomLeftBorder"; } }

		private WorksheetStyle CreateBottomLeftBorderStyle()
		{
			WorksheetStyle bottomLeftBorder = new WorksheetStyle(BottomLeftBorderStyle);
			bottomLeftBorder.Alignment.WrapText = true;
			bottomLeftBorder.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			bottomLeftBorder.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return bottomLeftBorder;
		}
		public static string BottomRightBorderStyle { get { return "BottomRightBorder"; } }
		private WorksheetStyle CreateBottomRightBorderStyle()
		{
			WorksheetStyle bottomRightBorder = new WorksheetStyle(BottomRightBorderStyle);
			bottomRightBorder.Alignment.WrapText = true;
			bottomRightBorder.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			bottomRightBorder.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return bottomRightBorder;
		}

		public static string LeftBorderStyle { get { return "LeftBorder"; } }
		/// <summary>
		/// Only a weight-2 left line, and RightBorder mirrors it. Used alone, they draw side lines
		/// with no horizontal lines.
		/// </summary>
		private WorksheetStyle CreateLeftBorderStyle()
		{
			WorksheetStyle leftBorder = new WorksheetStyle(LeftBorderStyle);
			leftBorder.Alignment.WrapText = true;
			leftBorder.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return leftBorder;
		}

		public static string RightBorderStyle { get { return "RightBorder"; } }
		private WorksheetStyle CreateRightBorderStyle()
		{
			WorksheetStyle rightBorder = new WorksheetStyle(RightBorderStyle);
			rightBorder.Alignment.WrapText = true;
			rightBorder.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return rightBorder;
		}
		public static string TopBorderStyle { get { return "TopBorder"; } }
		/// <summary>
		/// Only a thin top line. BottomBorder is the bottom-edge counterpart, and Top2Border is the
		/// weight-2 version.
		/// </summary>
		private WorksheetStyle CreateTopBorderStyle()
		{
			WorksheetStyle topBorder = new WorksheetStyle(TopBorderStyle);
			topBorder.Alignment.WrapText = true;
			topBorder.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			return topBorder;
		}

		public static string Top2BorderStyle { get { return "Top2Border"; } }
		private WorksheetStyle CreateTop2BorderStyle()
		{
			WorksheetStyle topBorder = new WorksheetStyle(Top2BorderStyle);
			topBorder.Alignment.WrapText = true;
			topBorder.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 2);
			return topBorder;
		}

		public static string BottomBorderStyle { get { return "BottomBorder"; } }
		private WorksheetStyle CreateBottomBorderStyle()
		{
			WorksheetStyle bottomBorder = new WorksheetStyle(BottomBorderStyle);
			bottomBorder.Alignment.WrapText = true;
			bottomBorder.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			return bottomBorder;
		}
		public static string NormalFirstLeft { get { return "NormalFirstLeft"; } }
		/// <summary>
		/// Gray bold fill like the Gray styles but with no horizontal alignment set, a weight-2
		/// left border and thin borders elsewhere.
		/// </summary>
		private WorksheetStyle CreateNormalFirstLeftStyle()
		{
			// This local variable has the same name as the static property and hides it inside the
			// method, so the property is reached by its full name. A bare NormalFirstLeft here
			// would refer to the local being declared and would not compile.
			WorksheetStyle NormalFirstLeft = new WorksheetStyle(ReportWriters.CellStylesLibDefault.NormalFirstLeft);
			NormalFirstLeft.Font.Bold = true;
			NormalFirstLeft.Interior.Color = "LightGray";
			NormalFirstLeft.Interior.Pattern = StyleInteriorPattern.Solid;
			NormalFirstLeft.Alignment.WrapText = true;
			NormalFirstLeft.Alignment.Vertical = StyleVerticalAlignment.Center;
			NormalFirstLeft.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			NormalFirstLeft.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			NormalFirstLeft.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
			NormalFirstLeft.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return NormalFirstLeft;
		}

		public static string NormalFirstRight { get { return "NormalFirstRight"; } }
		private WorksheetStyle CreateNormalFirstRightStyle()
		{
			// Full qualification is needed for the same reason as in CreateNormalFirstLeftStyle,
			// because the local hides the static property.
			WorksheetStyle NormalFirstRight = new WorksheetStyle(ReportWriters.CellStylesLibDefault.NormalFirstRight);
			NormalFirstRight.Font.Bold = true;
			NormalFirstRight.Interior.Color = "LightGray";
			NormalFirstRight.Interior.Pattern = StyleInteriorPattern.Solid;
			NormalFirstRight.Alignment.WrapText = true;
			NormalFirstRight.Alignment.Vertical = StyleVerticalAlignment.Center;
			NormalFirstRight.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			NormalFirstRight.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			NormalFirstRight.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			NormalFirstRight.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return NormalFirstRight;
		}

		public static string NormalFirst { get { return "NormalFirst"; } }
		/// <summary>
		/// Same fill and alignment as the other NormalFirst styles, but all four borders are thin
		/// and no side gets weight 2.
		/// </summary>
		private WorksheetStyle CreateNormalFirstStyle()
		{
			// Again qualified because the local variable shares the property's name.
			WorksheetStyle NormalFirst = new WorksheetStyle(ReportWriters.CellStylesLibDefault.NormalFirst);
			NormalFirst.Font.Bold = true;
			NormalFirst.Interior.Color = "LightGray";
			NormalFirst.Interior.Pattern = StyleInteriorPattern.Solid;
			NormalFirst.Alignment.WrapText = true;
			NormalFirst.Alignment.Vertical = StyleVerticalAlignment.Center;
			NormalFirst.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			NormalFirst.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			NormalFirst.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			NormalFirst.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
			return NormalFirst;
		}


		public static string SeparatorStyle { get { return "Separator"; } }
		/// <summary>
		/// Thin top and weight 2 on the right, left and bottom sides.
		/// </summary>
		private WorksheetStyle CreateSeparatorStyle()
		{
			// No local shadows the property here, so the full qualification resolves to the same
			// value a bare SeparatorStyle would.
			WorksheetStyle separator = new WorksheetStyle(ReportWriters.CellStylesLibDefault.SeparatorStyle);
			separator.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			separator.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			separator.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			separator.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 2);
			return separator;
		}

		public static string LinkLeft { get { return "LinkLeft"; } }
		/// <summary>
		/// Blue, vertically centered text without wrapping, with the same border layout as
		/// NormalLeft.
		/// </summary>
		private WorksheetStyle CreateLinkLeftStyle()
		{
			WorksheetStyle linkLeft = new WorksheetStyle(LinkLeft);
			linkLeft.Alignment.Vertical = StyleVerticalAlignment.Center;
			linkLeft.Font.Color = "blue";
			linkLeft.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			linkLeft.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			linkLeft.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 1);
			linkLeft.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return linkLeft;
		}

		public static string LinkRightFirstCell { get { return "LinkRightFirstCell"; } }
		/// <summary>
		/// Thin top and left, weight-2 right, no bottom. Placed above LinkRight cells in one
		/// column, it draws the only top line, because LinkRight has neither a top nor a bottom
		/// border.
		/// </summary>
		private WorksheetStyle CreateLinkRightFirstCellStyle()
		{
			WorksheetStyle linkRightFirstCell = new WorksheetStyle(LinkRightFirstCell);
			linkRightFirstCell.Alignment.Vertical = StyleVerticalAlignment.Center;
			linkRightFirstCell.Font.Color = "blue";
			linkRightFirstCell.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			linkRightFirstCell.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			linkRightFirstCell.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return linkRightFirstCell;
		}


		public static string LinkRight { get { return "LinkRight"; } }
		/// <summary>
		/// Only side lines, thin left and weight-2 right, so stacked cells show no horizontal lines
		/// between them.
		/// </summary>
		private WorksheetStyle CreateLinkRightStyle()
		{
			WorksheetStyle linkRight = new WorksheetStyle(LinkRight);
			linkRight.Alignment.Vertical = StyleVerticalAlignment.Center;
			linkRight.Font.Color = "blue";
			linkRight.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 1);
			linkRight.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return linkRight;
		}

		public static string LinkStyle { get { return "Link"; } }
		private WorksheetStyle CreateLinkStyle()
		{
			// Single-underlined blue text indented two levels, with no borders or fill.
			return new WorksheetStyle(LinkStyle) { Font = { Color = "blue", Underline = UnderlineStyle.Single }, Alignment = { Indent = 2 } };
		}

		public static string ContentCaption { get { return "ContentCaption"; } }
		private WorksheetStyle CreateContentCaptionStyle()
		{
			// Bold size-14 text indented one level and no borders, unlike Link's indent of 2.
			return new WorksheetStyle(ContentCaption) { Font = { Bold = true, Size = 14 }, Alignment = { Indent = 1 } };
		}

		public static string TitleCaption { get { return "TitleCaption"; } }
		private WorksheetStyle CreateTitleCaptionStyle()
		{
			// Size-20 blue, single-underlined text on a solid light-gray fill, centered
			// horizontally, with no borders.
			return new WorksheetStyle(TitleCaption) { Font = { Color = "blue", Size = 20, Underline = UnderlineStyle.Single }, Interior = { Color = "LightGray", Pattern = StyleInteriorPattern.Solid }, Alignment = { Horizontal = StyleHorizontalAlignment.Center } };
		}

		public static string StorageTitleLeft { get { return "StorageTitleLeft"; } }
		/// <summary>
		/// Bold text with thin top and bottom and a weight-2 left line. StorageTitleRight moves the
		/// weight-2 line to the right and StorageTitleNormal has no side lines, so the three can
		/// form a left, middle and right run along one row.
		/// </summary>
		private WorksheetStyle CreateStorageTitleLeftStyle()
		{
			WorksheetStyle storageTitleLeft = new WorksheetStyle(StorageTitleLeft);
			storageTitleLeft.Font.Bold = true;
			storageTitleLeft.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			storageTitleLeft.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			storageTitleLeft.Borders.Add(StylePosition.Left, LineStyleOption.Continuous, 2);
			return storageTitleLeft;
		}

		public static string StorageTitleRight { get { return "StorageTitleRight"; } }
		private WorksheetStyle CreateStorageTitleRightStyle()
		{
			WorksheetStyle storageTitleRight = new WorksheetStyle(StorageTitleRight);
			storageTitleRight.Font.Bold = true;
			storageTitleRight.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			storageTitleRight.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			storageTitleRight.Borders.Add(StylePosition.Right, LineStyleOption.Continuous, 2);
			return storageTitleRight;
		}

		public static string StorageTitleNormal { get { return "StorageTitleNormal"; } }
		private WorksheetStyle CreateStorageTitleNormalStyle()
		{
			WorksheetStyle storageTitleNormal = new WorksheetStyle(StorageTitleNormal);
			storageTitleNormal.Font.Bold = true;
			storageTitleNormal.Borders.Add(StylePosition.Bottom, LineStyleOption.Continuous, 1);
			storageTitleNormal.Borders.Add(StylePosition.Top, LineStyleOption.Continuous, 1);
			return storageTitleNormal;
		}

	}
}
