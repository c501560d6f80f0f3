/*
 * COM interface that adds disk names, free space, capacity, accessibility and a VMFS identifier to
 * the shared entity members.
 */
using System;
using System.Runtime.InteropServices;


namespace PerfHelperAPI
{
    [Guid("A971EF85-A3D6-466d-8D7B-0393D8F7AFD3")]
    public interface ICylenoDatastore : ICylenoEntity
    {
        /// <summary>
        /// DispIds start at 100 so they cannot collide with the 1–4 inherited from ICylenoEntity.
        /// </summary>
        [DispId(100)]
        String[] DiskCanonicalNames();

        [DispId(101)]
        long DatastoreFreeSpace { get; }
        [DispId(102)]
        long DatastoreCapacity { get; }
        [DispId(103)]
        bool IsAccessible { get; }
        [DispId(104)]
        string VmfsUuid { get; }
    }
}
