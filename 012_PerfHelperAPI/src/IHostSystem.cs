using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    [Guid("32D5F459-7849-4174-8A69-C96021F61FA1")]
    public interface IHostSystem : ICylenoEntity
    {
        /// <summary>
        /// Sensor and mount lookups begin at DispId 100, above the range used by ICylenoEntity.
        /// </summary>
        [DispId(100)]
        IHardwareSensor[] GetSensors();
        [DispId(101)]
        IHostVmfsMountInfo[] GetVmfsMountInfo();
    }
}
