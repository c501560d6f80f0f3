/*
 * Read-only COM view of one event: identifying fields, several description strings in
 * not-formatted and formatted variants, and the entity the event concerns, typed as ICylenoEntity.
 * Clients reach instances through ICylenoEventEnum.Current.
 */
using System;
using System.Runtime.InteropServices;


namespace PerfHelperAPI
{
    [Guid("6D00AB23-409D-46b1-947E-648C3ADF18CD")]
    public interface ICylenoEvent
    {
        // common
        [DispId(1)]
        Int64 Id { get; }
        [DispId(2)]
        string Category { get; }
        [DispId(3)]
        DateTime CreatedTime { get; }
        [DispId(4)]
        string typeEvent { get; }
        [DispId(5)]
        string InitiatedBy { get; }
        // for non formatted - formatted
        [DispId(101)]
        string NotFormattedOnVmDesc { get; }
        /// <summary>
        /// Description ids run 101–108, apart from the common fields at 1–5 and the entity at 201;
        /// late-bound callers bind to these numbers, so they must stay fixed.
        /// </summary>
        [DispId(102)]
        string NotFormattedOnHostDesc { get; }
        [DispId(103)]
        string NotFormattedOnDatacenterDesc { get; }
        [DispId(104)]
        string NotFormattedOnCompResDesc { get; }
        [DispId(105)]
        string NotFormattedFullDesc { get; }
        [DispId(106)]
        string FormattedFullDesc { get; }
        [DispId(107)]
        string[] NotFormattedSubstrings { get; }
        [DispId(108)]
        string[] FormattedSubstrings { get; }
        // entity
        [DispId(201)]
        ICylenoEntity Entity { get; }
    }
}
