/*
 * Wraps one performance-sample row whose counter values are packed into a single binary column.
 * The row's paramsMask says which counters are present, one bit per counter (the cnt_ constants),
 * and the data column holds one 64-bit value per set bit, in order from the lowest bit up.
 * fillValueMap unpacks these into a dictionary keyed by counter bit the first time GetValue,
 * TryGetValue or GetValues needs it, and later calls reuse that dictionary. Time helpers convert
 * between stored file times and DateTime.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class PerfData : ObjectBase
    {
        protected Database m_Database;

        /// <summary>
        /// Each constant is a single bit, so counters can be OR-ed together into a mask for queries
        /// and matched against a row's paramsMask; the gaps between some values do not affect
        /// unpacking, which follows the row's own mask.
        /// </summary>
        public const long cnt_CpuSystem = 1L;
        public const long cnt_CpuUsed = 2L;
        public const long cnt_CpuWait = 4L;
        public const long cnt_CpuReady = 8L;
        public const long cnt_Swapped = 0x10L;
        public const long cnt_CpuUsage = 32L;
        public const long cnt_CpuUsageMHz = 64L;
        public const long cnt_SwapUsed = 0x80L;
        public const long cnt_MemConsumed = 0x100L;
        public const long cnt_MemBalloon = 0x200L;
        public const long cnt_MemShared = 0x400L;
        public const long cnt_MemOverhead = 0x800L;
        public const long cnt_MemActive = 0x1000L;
        public const long cnt_MemUsage = 0x2000L;
        public const long cnt_NetRx = 0x10000L;
        public const long cnt_NetTx = 0x20000L;
        public const long cnt_NetPacketsRx = 0x40000L;
        public const long cnt_NetPacketsTx = 0x80000L;
        public const long cnt_NetRxRate = 0x100000L;
        public const long cnt_NetTxRate = 0x200000L;
        public const long cnt_NetUsage = 0x400000L;
        public const long cnt_DiskRead = 0x1000000L;
        public const long cnt_DiskWritten = 0x2000000L;
        public const long cnt_DiskReadRate = 0x4000000L;
        public const long cnt_DiskWriteRate = 0x8000000L;
        public const long cnt_DiskReadRequests = 0x10000000L;
        public const long cnt_DiskWriteRequests = 0x20000000L;
        public const long cnt_DiskUsage = 0x40000000L;
        public const long cnt_Heartbeat = 0x80000000L;
        public const long cnt_AvgCpuReady = 0x100000000L;
        public const long cnt_DiskFreeSpace = 0x200000000L;
        public const long cnt_DiskCapacity = 0x400000000L;
        public const long cnt_DiskBusResets = 0x800000000L;
        public const long cnt_DiskCommandsAborted = 0x1000000000L;
        public const long cnt_DiskReadLatency = 0x2000000000L;
        public const long cnt_DiskWriteLatency = 0x4000000000L;
        public const long cnt_DiskCommandsIssued = 0x10000000000L;

        #region Construction

        public PerfData(SqlDataReader i_SqlReader, Connection i_Connection, IScheme i_Scheme, Database i_Database) :
            base(i_SqlReader, i_Connection, i_Scheme)
        {
            m_Database = i_Database;
        }

        #endregion

        #region Time

        public DateTime TimeUtc
        {
            get
            {
                long l_time = Converter.ToInt64(getFieldValue(PerfDataScheme.fn_recordTime)).Value;
                // The stored time is a file time read back as UTC through DBTimeToUTC.
                return DBTimeToUTC(l_time);
            }
        }

        public static DateTime DBTimeToUTC(long i_DbTime)
        {
            DateTime l_res = DateTime.FromFileTimeUtc(i_DbTime);
            return l_res;
        }

        /// <summary>
        /// ToFileTime treats a Local or Unspecified value as local time and converts it to UTC, so
        /// the stored number is UTC-based either way.
        /// </summary>
        public static long DateTimeToDB(DateTime i_Time)
        {
            return i_Time.ToFileTime();
        }
        
        #endregion

        public long DeviceID
        {
            get
            {
                long l_res = Converter.ToInt64(getFieldValue(PerfDataScheme.fn_deviceID)).Value;
                return l_res;
            }
        }

        /// <summary>
        /// Resolves the owning device by building its key from DeviceID and asking the database's
        /// device table.
        /// </summary>
        public Device GetDevice()
        {
            IPrimaryKey l_DevicePrimaryKey = Schemes.Device.CreatePrimaryKeyValue(DeviceID);
            Device l_Device = m_Database.DeviceTable.GetObject(l_DevicePrimaryKey);
            return l_Device;
        }

        #region Values

        public long CounterMask
        {
            get
            {
                long l_Res = Converter.ToInt64(getFieldValue(PerfDataScheme.fn_paramsMask)).Value;
                return l_Res;
            }
        }

        /// <summary>
        /// Same lookup as TryGetValue, but a counter missing from this row raises
        /// IndexOutOfRangeException instead of returning false.
        /// </summary>
        public long GetValue(long CounterMask)
        {
            long l_Value;
            if (!TryGetValue(CounterMask, out l_Value))
                throw new IndexOutOfRangeException();
            
            return l_Value;
        }

        /// <summary>
        /// The key must be a single counter bit such as cnt_CpuUsed; a combined mask never matches
        /// because the map is keyed by individual bits.
        /// </summary>
        public bool TryGetValue(long CounterMask, out long o_Value)
        {
            if (m_ValueMap == null)
                fillValueMap();

            return m_ValueMap.TryGetValue(CounterMask, out o_Value);
        }

        /// <summary>
        /// Returns the cached dictionary itself, not a copy, so changes made by the caller are seen
        /// by later TryGetValue calls on this object.
        /// </summary>
        public IDictionary<long, long> GetValues()
        {
            if (m_ValueMap == null)
                fillValueMap();

            return m_ValueMap;
        }

        protected unsafe void fillValueMap()
        {
            m_ValueMap = new Dictionary<long, long>();

            byte[] data = _data;

            // Each stored value is 8 bytes; a length that is not a multiple of 8 is reported as a
            // corrupted database.
            if (data.Length % 8 != 0)
                throw new DatabaseCorruptedException();

            int l_IntNum = data.Length / 8;
            long l_Mask = CounterMask;
            // The buffer is pinned so its bytes can be read as longs in the machine's byte order.
            fixed (byte* fixedData = data)
            {
                long* p = (long*)fixedData;
                long l_TestMask = 1L;
                // Pairs the i-th 8-byte value with the i-th set bit of the mask. For example, mask
                // 0x5 (cnt_CpuSystem | cnt_CpuWait) with 16 bytes of data stores value 0 under key
                // 1 and value 1 under key 4.
                for (int i = 0; i < l_IntNum; ++i)
                {
                    // Shifts the test bit up until it hits the next set mask bit; when the bit
                    // shifts into the sign position the value is no longer positive and the search
                    // ends.
                    while (l_TestMask > 0)
                    {
                        if ((l_TestMask & l_Mask) != 0)
                        {
                            m_ValueMap[l_TestMask] = *p;
                            // Moves past the bit just used so the next value starts searching from
                            // the following bit.
                            l_TestMask <<= 1;
                            break;
                        }
                        else
                        {
                            l_TestMask <<= 1;
                            continue;
                        }
                    }
                    p++;
                }
            }
        }

        /// <summary>
        /// Reads the packed values column each time it is accessed; Converter.ToByteArray returns
        /// null for NULL or DBNull.
        /// </summary>
        protected byte[] _data
        {
            get
            {
                byte[] l_res = Converter.ToByteArray(getFieldValue(PerfDataScheme.fn_paramsData));
                return l_res;
            }
        }
        /// <summary>
        /// Null until first needed; fillValueMap replaces it with a new dictionary on each run.
        /// </summary>
        protected Dictionary<long, long> m_ValueMap;

        #endregion
    }
}
