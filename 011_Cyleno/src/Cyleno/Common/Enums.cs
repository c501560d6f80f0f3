/*
 * Shared enums for prompt answers, log detail levels and message severity; Information is an alias
 * that shares Normal's value of 3.
 */
namespace Cyleno.Common
{
    public enum Answer
    {
        No,
        NoToAll,
        Yes,
        YesToAll
    }
    public enum LogLevels
    {
        LowDetailed = 1,
        BelowNormal = 2,
        Normal = 3,
        AboveNormal = 4,
        HighDetailed = 5,
        UltimateDetailed = 6,
        Information = Normal
    }
    public enum Severity
    {
        Error,
        Warning,
        Message
    }
}
