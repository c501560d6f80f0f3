/*
 * Exception raised when the stencil cannot be opened; StencilFile holds the attempted path.
 */
using System;

namespace VisioReport
{
    public class StencilNotFoundException : Exception
    {
        public readonly string StencilFile;
        public StencilNotFoundException(string StencilFileName)
        {
            StencilFile = StencilFileName;
        }
    }
}
