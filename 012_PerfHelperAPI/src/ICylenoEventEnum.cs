/*
 * Forward-only enumerator over events: MoveNext advances and returns whether there is an event,
 * and Current returns that event.
 */
using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    [Guid("2F45DC65-032E-46a4-AD81-D7B1AEE91E6D")]
    public interface ICylenoEventEnum
    {
        [DispId(2)]
        bool MoveNext();

        [DispId(3)]
        ICylenoEvent Current { get; }
    }
}
