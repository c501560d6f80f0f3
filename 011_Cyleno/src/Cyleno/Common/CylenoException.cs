using System;

namespace Cyleno.Common
{
    /// <summary>
    /// Base of the exceptions of Cyleno.Common.
    /// </summary>
    [Serializable]
    public class CylenoException : Exception
    {
        public CylenoException(string msg)
            : base(msg)
        { }
        public CylenoException(string msg, Exception internalExc)
            : base(msg, internalExc)
        { }
    }
}
