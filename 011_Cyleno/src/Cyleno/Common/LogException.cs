/*
 * A serializable CylenoException subtype that passes a message and optional inner exception to its
 * base.
 */
using System;

namespace Cyleno.Common
{
    [Serializable]
    public class LogException : CylenoException
    {
        public LogException(string msg)
            : base(msg)
        { }
        public LogException(string msg, Exception internalExc)
            : base(msg, internalExc)
        { }
    }
}
