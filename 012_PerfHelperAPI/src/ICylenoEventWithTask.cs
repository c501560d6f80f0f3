/*
 * Declares an event's task type string and a status marking its task as started or completed.
 */
using System;
using System.Runtime.InteropServices;


namespace PerfHelperAPI
{
    [ComVisible(true)]
    public enum CylenoEventWithTaskStatus
    {
        /// <summary>
        /// No member has the value 0, so an unset status, default(CylenoEventWithTaskStatus),
        /// matches no named state.
        /// </summary>
        TaskStarted = 1,
        TaskCompleted = 2,
        /// <summary>
        /// The Cyleno names are aliases with identical values.
        /// </summary>
        CylenoTaskStarted = TaskStarted, CylenoTaskFinished = TaskCompleted,
    }

    [Guid("3896A390-24F6-4a15-9A66-FEFBDEE80C4F")]
    public interface ICylenoEventWithTask
    {
        [DispId(1)]
        String typeEventWithTask { get; }
        [DispId(2)]
        CylenoEventWithTaskStatus Status { get; }
    }
}
