/*
 * Describes a paper sheet as a pair of Size values, one portrait and one landscape, each holding a
 * height and a width. The factory methods fill one orientation from the given numbers and the
 * other by swapping them, so both values always describe the same sheet.
 */
using Microsoft.Office.Interop.Visio;
using Utilities;

namespace VisioReport
{
    struct Size
    {
        private double m_Height;
        private double m_Width;

        public static readonly Size Empty = new Size();

        public double Width { get { return m_Width; } set { m_Width = value; } }
        public double Height { get { return m_Height; } set { m_Height = value; } }

        /// <summary>
        /// The parameters are height then width, the reverse of the property order above.
        /// </summary>
        public Size(double height, double width)
        {
            m_Height = height;
            m_Width = width;
        }
    }

    class PaperSize
    {
        private Size m_Portrait = Size.Empty;
        private Size m_Landscape = Size.Empty;

        #region Accessors
        public Size Portrait { get { return m_Portrait; } set { m_Portrait = value; } }
        public Size Landscape { get { return m_Landscape; } set { m_Landscape = value; } }

        public static PaperSize CreateAsPortrait(double height, double width)
        {
            PaperSize paperSize = new PaperSize();

            // Writing through the struct fields works here; the same assignment through the
            // Portrait property would act on a returned copy and does not compile.
            paperSize.m_Portrait.Height = height;
            paperSize.m_Portrait.Width = width;

            paperSize.m_Landscape.Height = width;
            paperSize.m_Landscape.Width = height;

            return paperSize;
        }

        public static PaperSize CreateAsLandscape(double height, double width)
        {
            PaperSize paperSize = new PaperSize();

            paperSize.m_Landscape.Height = height;
            paperSize.m_Landscape.Width = width;

            paperSize.m_Portrait.Height = width;
            paperSize.m_Portrait.Width = height;

            return paperSize;
        }

        public static PaperSize A4
        {
            // A4 in millimetres: portrait is 297 high and 210 wide, landscape is 210 high and 297
            // wide.
            get { return CreateAsPortrait(297, 210); }
        }
        #endregion
    }
}
