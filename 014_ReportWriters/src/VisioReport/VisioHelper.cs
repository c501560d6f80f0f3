/*
 * Converts between Visio paper-size enum values and the zero-based indexes used by the report,
 * through two switch tables that mirror each other.
 */
using Microsoft.Office.Interop.Visio;

namespace VisioReport
{
    // class to translate Visio PaperSize emums to our integer indexes
    public class VisioHelper
    {
        public static int PaperSizeToIndex(int paper_size)
        {
            // Twelve known values map to indexes 0 through 11 in ascending order; for example 13
            // gives 6, and IndexToPaperSize(6) returns 13 again.
            switch (paper_size)
            {
                case 1:
                    return 0;
                case 5:
                    return 1;
                case 8:
                    return 2;
                case 9:
                    return 3;
                case 11:
                    return 4;
                case 12:
                    return 5;
                case 13:
                    return 6;
                case 14:
                    return 7;
                case 18:
                    return 8;
                case 24:
                    return 9;
                case 25:
                    return 10;
                case 26:
                    return 11;
                // Unknown values share index 0 with the value 1, so after a round trip through
                // IndexToPaperSize they come back as 1, not as their own value.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reverse table of PaperSizeToIndex for indexes 0 to 11.
        /// </summary>
        public static int IndexToPaperSize(int index)
        {
            int paperSize = 0;
            switch (index)
            {
                case 0: paperSize = 1; break;
                case 1: paperSize = 5; break;
                case 2: paperSize = 8; break;
                case 3: paperSize = 9; break;
                case 4: paperSize = 11; break;
                case 5: paperSize = 12; break;
                case 6: paperSize = 13; break;
                case 7: paperSize = 14; break;
                case 8: paperSize = 18; break;
                case 9: paperSize = 24; break;
                case 10: paperSize = 25; break;
                case 11: paperSize = 26; break;
                // Indexes outside 0 to 11 give 0, the same value UnknownPaperSize returns.
                default: paperSize = 0; break;
            }
            return paperSize;
        }

        /// <summary>
        /// PaperSize index that unknown by VisioReport
        /// </summary>
        public static int UnknownPaperSizeIndex { get { return 0; } }

        /// <summary>
        /// PaperSize emums that unknown by Visio
        /// </summary>
        public static int UnknownPaperSize { get { return 0; } }
    }
}
