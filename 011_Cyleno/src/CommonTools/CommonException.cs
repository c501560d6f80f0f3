namespace CommonTools
{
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
