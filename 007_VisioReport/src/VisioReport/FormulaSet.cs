using System;
using Visio = Microsoft.Office.Interop.Visio;

namespace VisioReport
{
    public partial class FormulaSet
    {
        /// <summary>
        /// Writes every formula added so far to the shape's cells in one call. With none added
        /// the shape is left as it is.
        /// </summary>
        public void SetFormulasTo(Visio.Shape shape, short flags)
        {
            if (m_Formulas.Count == 0)
                return;
            Array srcStream = m_SrcStream.ToArray();
            Array formulas = m_Formulas.ToArray();
            shape.SetFormulas(ref srcStream, ref formulas, flags);
        }
    }
}
