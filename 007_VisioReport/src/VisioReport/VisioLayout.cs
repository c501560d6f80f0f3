/*
 * Sets up a Visio page's automatic layout and resizes pages to fit their drawings. A Layout call
 * first writes the chosen placement and routing styles, the grid flag and the shape spacing into
 * the page's layout cells. It then asks Visio to lay out the whole page or a selection. FitPage
 * and FitPageForDrawingOnAnotherPage measure the span of the shape pin points, add a margin and
 * stretch the result to the paper's aspect ratio. They then write orientation, height and width to
 * the target page. CenterDrawing shifts all shapes so the centre of their pins lies at the page
 * centre.
 */
using System;
using Visio = Microsoft.Office.Interop.Visio;
using Cyleno.Common;

namespace VisioReport
{
    public class VisioLayout
    {
        /// <summary>
        /// These are the only values SetLayoutFormat acts on. Any other string leaves the page's
        /// placement and routing cells as they were.
        /// </summary>
        public const string LS_RADIAL_CENTER_TO_CENTER = "radial_center_to_center";
        public const string LS_TREE_LEFT_TO_RIGHT = "tree_left_to_right";
        public const string LS_CIRCULAR_CENTER_TO_CENTER = "circular_center_to_center";
        public const string LS_COMPACT_TREE = "compact_tree";

        private string m_LayoutStyle;

        public enum DEPTH : int
        {
            SHALLOW = 0,
            MEDIUM = 1,
            DEEP = 2
        };

        /// <summary>
        /// A new instance starts with radial placement and centre-to-centre routing.
        /// </summary>
        public VisioLayout()
        {
            m_LayoutStyle = LS_RADIAL_CENTER_TO_CENTER;
        }

        /// <summary>
        /// The setter accepts any string without checking it. The value takes effect only when a
        /// later Layout call runs SetLayoutFormat.
        /// </summary>
        public string LayoutStyle
        {
            get
            {
                return m_LayoutStyle;
            }

            set
            {
                m_LayoutStyle = value;
            }
        }

        /// <summary>
        /// The spacing between shapes is the avenue size: X holds the horizontal gap and Y the
        /// vertical gap. Both are written in millimetres.
        /// </summary>
        private void SetSpacesBetweenShapesMm(Visio.Page page, double mmHorizontal, double mmVertical)
        {
            SetHorSpaceBetweenShapesMm(page, mmHorizontal);
            SetVertSapceBetweenShapesMm(page, mmVertical);
        }

        /// <summary>
        /// Writes a formula such as "12 mm". The number is formatted with the thread's current
        /// culture, whereas SetPageSize switches to en-US for the same step.
        /// </summary>
        private void SetHorSpaceBetweenShapesMm(Visio.Page page, double mmHorizontal)
        {
            Visio.Cell c = page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOAvenueSizeX];
            c.Formula = string.Format("{0} mm", mmHorizontal);
        }

        /// <summary>
        /// Writes the same AvenueSizeX cell as the millimetre variant, but with an inch unit
        /// suffix.
        /// </summary>
        private void SetHorSpaceBetweenShapesIn(Visio.Page page, double inHor)
        {
            Visio.Cell c = page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
               (short)Visio.VisRowIndices.visRowPageLayout,
               (short)Visio.VisCellIndices.visPLOAvenueSizeX];
            c.Formula = string.Format("{0} in", inHor);
        }

        private void SetVertSapceBetweenShapesMm(Visio.Page page, double mmVertical)
        {
            Visio.Cell c = page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOAvenueSizeY];
            c.Formula = string.Format("{0} mm", mmVertical);
        }

        private void SetVertSapceBetweenShapesIn(Visio.Page page, double inVert)
        {
            Visio.Cell c = page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOAvenueSizeY];
            c.Formula = string.Format("{0} in", inVert);
        }

        /// <summary>
        /// Each style setter writes two cells of the page layout row: placement style and routing
        /// style. Each is set through ResultIU as the enum value cast to double.
        /// </summary>
        private void SetRadialCenterToCenterFormat(Visio.Page page)
        {
            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOPlaceStyle].ResultIU = (double)Visio.VisLayoutPlaceStyle.visLOPlaceRadial;

            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLORouteStyle].ResultIU = (double)Visio.VisLayoutRouteStyle.visLORouteCenterToCenter;
        }

        private void SetTreeLeftToRightFormat(Visio.Page page)
        {
            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOPlaceStyle].ResultIU = (double)Visio.VisLayoutPlaceStyle.visLOPlaceLeftToRight;

            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLORouteStyle].ResultIU = (double)Visio.VisLayoutRouteStyle.visLORouteCenterToCenter;
        }

        private void SetCircularCenterToCenter(Visio.Page page)
        {
            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOPlaceStyle].ResultIU = (double)Visio.VisLayoutPlaceStyle.visLOPlaceCircular;

            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLORouteStyle].ResultIU = (double)Visio.VisLayoutRouteStyle.visLORouteCenterToCenter;
        }

        /// <summary>
        /// This is the one style that does not route centre to centre. It pairs compact down-right
        /// placement with org-chart north-south routing.
        /// </summary>
        private void SetCompactTree(Visio.Page page)
        {
            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOPlaceStyle].ResultIU = (double)Visio.VisLayoutPlaceStyle.visLOPlaceCompactDownRight;

            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLORouteStyle].ResultIU = (double)Visio.VisLayoutRouteStyle.visLORouteOrgChartNS;
        }

        /// <summary>
        /// The style string chooses which pair of cells gets written. An unrecognised string only
        /// logs an error, and the page keeps whatever placement and routing it already had.
        /// </summary>
        private void SetLayoutFormat(Visio.Page page)
        {
            string msg;

            switch (m_LayoutStyle)
            {
                case LS_RADIAL_CENTER_TO_CENTER:
                    {
                        SetRadialCenterToCenterFormat(page);
                        break;
                    }
                                    
                case LS_TREE_LEFT_TO_RIGHT:
                    {
                        SetTreeLeftToRightFormat(page);
                        break;
                    }

                case LS_CIRCULAR_CENTER_TO_CENTER:
                    {
                        SetCircularCenterToCenter(page);
                        break;
                    }

                case LS_COMPACT_TREE:
                    {
                        SetCompactTree(page);
                        break;
                    }

                default:
                    {
                        msg = "Wrong layout format. TREE_LEFT_TO_RIGHT is set by default.";
                        Log.Error(msg);
                        break;
                    }            
            }
        }

        /// <summary>
        /// Writes a millimetre formula, in universal syntax, to any cell of the page layout row.
        /// The caller passes the cell index as a short.
        /// </summary>
        private void SetSpacingValue(Visio.Page page, short column, double value)
        {
            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                column].FormulaU = string.Format("{0} mm", value); 
        }

        /// <summary>
        /// CalculateDrawingSize uses this paper both for its aspect ratio and as the minimum page
        /// size. Its dimensions are compared directly with millimetre values.
        /// </summary>
        private PaperSize m_PaperSize = PaperSize.A4;

        /// <summary>
        /// The spacing is fixed at 0.75 in horizontally and 0.5625 in vertically, whatever the
        /// layout style.
        /// </summary>
        private void SetCustomSpacesBetweenShapes(Visio.Page page)
        {
            SetHorSpaceBetweenShapesIn(page, 0.75);
            SetVertSapceBetweenShapesIn(page, 0.5625);
        }

        /// <summary>
        /// The cells belong to the page sheet, so these settings stay on the page after layout.
        /// </summary>
        private void PrepareLayout(Visio.Page page)
        {
            SetLayoutFormat(page); // must be FIRST
            EnableGrid(page);
            SetCustomSpacesBetweenShapes(page); // must be the LAST
        }

        public void Layout(Visio.Page page)
        {
            PrepareLayout(page);
            page.Layout();
        }

        /// <summary>
        /// The page-level cells are set as for a full layout, but only the shapes in the selection
        /// are rearranged.
        /// </summary>
        public void Layout(Visio.Page page, Visio.Selection selection)
        {
            PrepareLayout(page);
            selection.Layout();
        }

        /// <summary>
        /// Turns on the page layout grid by writing the formula TRUE into its cell.
        /// </summary>
        private static void EnableGrid(Visio.Page page)
        {
            page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageLayout,
                (short)Visio.VisCellIndices.visPLOEnableGrid].FormulaU = "TRUE";
        }

        /// <summary>
        /// Measures the page's own shapes and writes the new size back to the same page.
        /// </summary>
        public void FitPage(Visio.Page page)
        {
            double newPageWidth;
            double newPageHeight;
            Int16 newOrientation;
            CalculateDrawingSize(page, out newPageWidth, out newPageHeight, out newOrientation);
            SetPageSize(page, newPageWidth, newPageHeight, newOrientation);
        }

        /// <summary>
        /// Orientation is written first as a raw number, 1 or 2 as chosen by CalculateDrawingSize.
        /// Each size is then formatted as a quoted formula such as "333.333 mm". The switch to
        /// en-US gives a decimal point there, and the previous culture is restored before any cell
        /// is touched.
        /// </summary>
        private static void SetPageSize(Visio.Page page, double newPageWidth, double newPageHeight, Int16 newOrientation)
        {
            Visio.Cell pageOrientation = GetPageOrientationCell(page);
            pageOrientation.ResultIU = newOrientation;

            // Way to avoid the problem with locale decimal separators
            System.Globalization.CultureInfo prevInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            string pageHeight = string.Format("\"{0} mm\"", newPageHeight);
            string pageWidth = string.Format("\"{0} mm\"", newPageWidth);
            System.Threading.Thread.CurrentThread.CurrentCulture = prevInfo;

            Visio.Cell height = GetPageHeightCell(page);
            height.FormulaU = pageHeight;
            Visio.Cell width = GetPageWidthCell(page);
            width.FormulaU = pageWidth;
        }

        /// <summary>
        /// Page width and height come from the page properties row. CalculateDrawingSize reads both
        /// in millimetres.
        /// </summary>
        public static Visio.Cell GetPageWidthCell(Visio.Page page)
        {
            return page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageProps,
                (short)Visio.VisCellIndices.visPSWidth];
        }

        public static Visio.Cell GetPageHeightCell(Visio.Page page)
        {
            return page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageProps,
                (short)Visio.VisCellIndices.visPSHeight];
        }

        /// <summary>
        /// Does the same as the overload below but discards the computed size.
        /// </summary>
        public void FitPageForDrawingOnAnotherPage(Visio.Page source, Visio.Page dest)
        {
            double newPageWidth;
            double newPageHeight;
            FitPageForDrawingOnAnotherPage(source, dest, out newPageWidth, out newPageHeight);
        }

        /// <summary>
        /// The source page is only read and the dest page is only written. The out values report
        /// the new size in millimetres.
        /// </summary>
        public void FitPageForDrawingOnAnotherPage(Visio.Page source, Visio.Page dest, out double newPageWidth, out double newPageHeight)
        {
            short newOrientation;
            CalculateDrawingSize(source, out newPageWidth, out newPageHeight, out newOrientation);
            SetPageSize(dest, newPageWidth, newPageHeight, newOrientation);
        }

        /// <summary>
        /// Starts from the page's current width and height in millimetres and its current
        /// orientation. A page with no shapes returns these unchanged. Otherwise it sizes a page
        /// that holds the pin bounding box, has the paper's proportions and is never smaller than
        /// the paper.
        /// </summary>
        private void CalculateDrawingSize(Visio.Page page, out double newPageWidth, out double newPageHeight, out Int16 newOrientation)
        {
            newPageWidth = GetPageWidthCell(page).get_Result(Visio.VisUnitCodes.visMillimeters);

            newPageHeight = GetPageHeightCell(page).get_Result(Visio.VisUnitCodes.visMillimeters);

            newOrientation = Convert.ToInt16(GetPageOrientationCell(page).ResultIU);

            Visio.Shapes shapes = page.Shapes;

            int count = shapes.Count;
            if (count == 0)
            {
                return;
            }

            // Visio shape collections are 1-based. Shape 1 seeds all four bounds, and the loop
            // then covers 2 to Count inclusive.
            double maxPinX = VisioUtils.GetShapePinXmm(shapes[1]);
            double maxPinY = VisioUtils.GetShapePinYmm(shapes[1]);

            double minPinX = VisioUtils.GetShapePinXmm(shapes[1]);
            double minPinY = VisioUtils.GetShapePinYmm(shapes[1]);

            for (int i = 2; i <= count; i++)
            {
                Visio.Shape shape = shapes[i];
                double pinX = VisioUtils.GetShapePinXmm(shape);
                double pinY = VisioUtils.GetShapePinYmm(shape);

                if (pinX > maxPinX)
                {
                    maxPinX = pinX;
                }
                if (pinY > maxPinY)
                {
                    maxPinY = pinY;
                }
                if (pinX < minPinX)
                {
                    minPinX = pinX;
                }
                if (pinY < minPinY)
                {
                    minPinY = pinY;
                }
            }

            // this is the amount of space we need to get all the shapes on the page
            double space = maxPinX - minPinX + 100;
            //this is the amount of height needed to get all the shapes on the page
            double height = maxPinY - minPinY + 100;

            // Both spans are in millimetres, including the 100 added to each. The result only
            // looks at pin points, not at the extent of each shape.
            double formOfSheet;

            // A drawing at least as tall as it is wide gets a portrait page. Example, for paper
            // whose portrait height/width ratio is 1.5: pins spanning 200 mm wide and 400 mm tall
            // give space 300 and height 500. The width is then 500 / 1.5 ≈ 333.3, which is not
            // below 300, so the page stays 333.3 × 500. With space 400 instead, the width would
            // rise to 400 and the height to 600.
            if (height >= space)
            {
                formOfSheet = m_PaperSize.Portrait.Height / m_PaperSize.Portrait.Width;

                // actual page height
                newPageHeight = height;
                // actual page width - maybe too low for all the stuff
                newPageWidth = height / formOfSheet;

                if (newPageWidth < space)
                {
                    newPageWidth = space;
                    newPageHeight = space * formOfSheet;
                }

                // 1 marks the portrait branch. The value goes into the page orientation cell.
                newOrientation = 1;
            }
            else
            {
                // Example, with a landscape width/height ratio of 1.5: space 600 and height 200
                // give a width of 600 and a height of 400, which is kept because 400 ≥ 200. If the
                // height were 500, it would become 500 and the width 750.
                formOfSheet = m_PaperSize.Landscape.Width / m_PaperSize.Landscape.Height;

                // actual page width
                newPageWidth = space;
                // actual page height - maybe too low for all the stuff
                newPageHeight = newPageWidth / formOfSheet;

                // if we don't fit in the height, use height and recalc width
                if (newPageHeight < height)
                {
                    newPageHeight = height;
                    newPageWidth = height * formOfSheet;
                }

                // 2 marks the landscape branch.
                newOrientation = 2;
            }

            // Pages smaller than the paper are raised to the full paper size. The portrait check
            // applies only to portrait orientation; the landscape check runs after it. Orientation is
            // not changed here.
            if (newOrientation == 1 && newPageWidth <= m_PaperSize.Portrait.Width)
            {
                if (newPageHeight <= m_PaperSize.Portrait.Height)
                {
                    // at least the paper size
                    newPageHeight = m_PaperSize.Portrait.Height;
                    newPageWidth = m_PaperSize.Portrait.Width;
                }
            }

            // This check runs for both orientations. It replaces both dimensions only when neither
            // one goes beyond the landscape paper size.
            if (newPageHeight <= m_PaperSize.Landscape.Height)
            {
                if (newPageWidth <= m_PaperSize.Landscape.Width)
                {
                    // at least the paper size
                    newPageHeight = m_PaperSize.Landscape.Height;
                    newPageWidth = m_PaperSize.Landscape.Width;
                }
            }
        }

        /// <summary>
        /// The orientation lives in the print properties row. CalculateDrawingSize reads it as its
        /// default, and SetPageSize overwrites it.
        /// </summary>
        public static Visio.Cell GetPageOrientationCell(Visio.Page page)
        {
            return page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPrintProperties,
                (short)Visio.VisCellIndices.visPrintPropertiesPageOrientation];
        }

        /// <summary>
        /// Moves the drawing by the distance between the pin-box centre and the page centre.
        /// Example: pins spanning x 20 to 120 mm have their centre at 70. On a 300 mm wide page the
        /// middle is 150, so every shape moves +80 mm in x.
        /// </summary>
        public void CenterDrawing(Visio.Page page)
        {
            Visio.Shapes shapes = page.Shapes;

            double maxPinX, maxPinY, minPinX, minPinY;

            GetDrawingBorders(shapes, out maxPinX, out maxPinY, out minPinX, out minPinY);

            double pinX = (maxPinX + minPinX) / 2;
            double pinY = (maxPinY + minPinY) / 2;

            double w = page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageProps,
                (short)Visio.VisCellIndices.visPSWidth].get_Result(Visio.VisUnitCodes.visMillimeters);

            double h = page.PageSheet.CellsSRC[(short)Visio.VisSectionIndices.visSectionObject,
                (short)Visio.VisRowIndices.visRowPageProps,
                (short)Visio.VisCellIndices.visPSHeight].get_Result(Visio.VisUnitCodes.visMillimeters);

            double pageMiddleX = w / 2;
            double pageMiddleY = h / 2;

            // Selects every shape on the page, skipping subselection, so the whole drawing moves
            // together by one offset in millimetres.
            Visio.Selection selection = page.CreateSelection(Visio.VisSelectionTypes.visSelTypeAll, Visio.VisSelectMode.visSelModeSkipSub);
            selection.Move(pageMiddleX - pinX, pageMiddleY - pinY, Visio.VisUnitCodes.visMillimeters);
        }

        /// <summary>
        /// Reads shapes[1] without checking Count, so the collection must hold at least one shape.
        /// The outputs are the extreme pin coordinates in millimetres.
        /// </summary>
        private void GetDrawingBorders(Visio.Shapes shapes, out double maxPinX, out double maxPinY, out double minPinX, out double minPinY)
        {
            int count = shapes.Count;
            maxPinX = VisioUtils.GetShapePinXmm(shapes[1]);
            maxPinY = VisioUtils.GetShapePinYmm(shapes[1]);

            minPinX = VisioUtils.GetShapePinXmm(shapes[1]);
            minPinY = VisioUtils.GetShapePinYmm(shapes[1]);

            for (int i = 2; i <= count; i++)
            {
                Visio.Shape shape = shapes[i];
                double pinX = VisioUtils.GetShapePinXmm(shape);
                double pinY = VisioUtils.GetShapePinYmm(shape);

                if (pinX > maxPinX)
                {
                    maxPinX = pinX;
                }
                if (pinY > maxPinY)
                {
                    maxPinY = pinY;
                }
                if (pinX < minPinX)
                {
                    minPinX = pinX;
                }
                if (pinY < minPinY)
                {
                    minPinY = pinY;
                }
            }
        }
    }
}
