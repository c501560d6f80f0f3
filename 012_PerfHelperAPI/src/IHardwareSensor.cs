/*
 * COM view of one hardware sensor: its type, name, health state, a numeric reading and its units.
 */
using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    [ComVisible(true)]
    public enum HardwareSensorStates
    {
        /// <summary>
        /// Unknown is 0, so an unset HardwareSensorStates value reads as Unknown; the sensorState
        /// names are aliases with the same values.
        /// </summary>
        Unknown = 0,
        Green = 1,
        Yellow = 2,
        Red = 3,
        sensorStateUnknown = Unknown, sensorStateGreen = Green, sensorStateYellow = Yellow, sensorStateRed = Red
    }

    [Guid("AC8FA96B-8866-4a10-AD0A-02C1823E280F")]
    public interface IHardwareSensor
    {
        [DispId(1)]
        string SensorType { get; }
        [DispId(2)]
        string Name { get; }
        [DispId(3)]
        HardwareSensorStates State { get; }
        [DispId(4)]
        double Reading { get; }
        [DispId(5)]
        string Units { get; }
    }
}
