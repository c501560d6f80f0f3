/*
 * Read-only COM record pairing a device name with a datastore name and UUID; arrays of it come
 * from IHostSystem.GetVmfsMountInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    [Guid("1DD83B42-F44A-4da5-9F52-22EA8F5E56E9")]
    public interface IHostVmfsMountInfo
    {
        [DispId(1)]
        string DeviceName { get; }
        [DispId(2)]
        string DatastoreName { get; }
        [DispId(3)]
        string Uuid { get; }
    }
}
