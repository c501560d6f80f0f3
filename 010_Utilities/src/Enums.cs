/*
 * Shared enumerations: message severity levels, operation outcomes, and the open or closed state
 * that IpcRemoting tracks.
 */
namespace Utilities
{
	public enum PRINTMESSAGETYPE { PMT_NOTE = 0, PMT_NORMAL, PMT_WARNING, PMT_CRITICAL, PMT_ERROR };

    public enum Result
    {
        Success = 0,
        Warning = 1,
        Error = 2,
        /// <summary>
        /// Succeed and Failed are aliases with the same values as Success and Error.
        /// </summary>
        Succeed = Success, Failed = Error
    }

    public enum State
    {
        Opened = 0,
        Closed
    }
}
