using System;

namespace CommonTools
{
    /// <summary>
    /// Base of the errors CommonTools raises; the message may be a format with its arguments.
    /// </summary>
    public class CommonException : Exception
    {
        public CommonException(string message) : base(message) { }
        public CommonException(string format, params object[] args) : base(string.Format(format, args)) { }
        public CommonException(Exception inner, string format, params object[] args) : base(string.Format(format, args), inner) { }
    }

    /// <summary>
    /// Base type for operations stopped before completion.
    /// </summary>
    public class TerminatedException : CommonException
    {
        public TerminatedException(string message):base(message){}
    }

    /// <summary>
    /// Raised when the user cancels.
    /// </summary>
    public class TerminatedByUserException : TerminatedException
    {
        public TerminatedByUserException():base("Terminated by user"){}
    }
}
