/*
 * Static helpers for Visio: one turns text into a quoted formula string, and the others read and
 * set a shape's pin position in millimetres.
 */
using System;
using Microsoft.Office.Interop.Visio;

namespace VisioReport
{
    class VisioUtils
    {
        /// <summary>
        /// Doubles every double-quote character and wraps the result in double quotes, so Say "hi"
        /// becomes "Say ""hi""".
        /// </summary>
        public static string StringToFormula(string inputValue)
        {
            //Формулы в Visio

            //В Visio строка в формуле должна быть заключена в двойные кавычки. 
            //Если в строке есть двойные кавычки, то их надо удвоить.

            string outputValue = String.Empty;
            
            string quot1 = "\""; //одинарная кавычка
            string quot2 = "\"\""; //двойная кавычка

            try
            {
                // null is treated as an empty string, so the result is a pair of quotes rather
                // than null.
                outputValue = inputValue == null ? String.Empty : inputValue;
                outputValue = outputValue.Replace(quot1, quot2);

                outputValue = quot1 + outputValue + quot1;
            }
            catch (Exception){}
            return outputValue;
        }

        #region Shape utils
        public static double GetShapePinXmm(Shape shape)
        {
            // Reads the PinX cell from the transform row of the object section, converted to
            // millimetres whatever units the document uses.
            return shape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX).get_Result(VisUnitCodes.visMillimeters);
        }

        public static double GetShapePinYmm(Shape shape)
        {
            return shape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinY).get_Result(VisUnitCodes.visMillimeters);
        }

        public static void SetShapePinXmm(Shape shape, double pinXmm)
        {
            // Writes PinX as a millimetre value, which moves the shape's pin horizontally.
            shape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX).set_Result(VisUnitCodes.visMillimeters, pinXmm);
        }

        public static void SetShapePinYmm(Shape shape, double pinYmm)
        {
            shape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinY).set_Result(VisUnitCodes.visMillimeters, pinYmm);
        }

        /// <summary>
        /// Sets X before Y through the single-axis setters.
        /// </summary>
        public static void SetShapePinXYmm(Shape shape, double pinXmm, double pinYmm)
        {
            SetShapePinXmm(shape, pinXmm);
            SetShapePinYmm(shape, pinYmm);
        }
        #endregion
    }
}
