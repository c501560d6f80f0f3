/*
 * Holds one hardware sensor's type, name, health state, scaled reading and units text. One
 * constructor takes plain strings and leaves the reading at 0 with no units. The other converts a
 * host numeric sensor record. Both map the state text through StateFromString.
 */
using System;
using PerfHelperAPI;
using VimApi;

namespace Cyleno.VimSoap
{
    class HardwareSensor : IHardwareSensor
    {
        protected string m_Type;
        protected string m_Name;
        protected HardwareSensorStates m_State;
        protected double m_Reading;
        protected string m_Units;

        public HardwareSensor(String i_Type, String i_Name, string i_State)
        {
            m_Type = i_Type;
            m_Name = i_Name;
            m_State = StateFromString(i_State);
            m_Reading = 0;
            m_Units = null;
        }

        public HardwareSensor(HostNumericSensorInfo i_VimSensor)
        {
            m_Type = i_VimSensor.sensorType;
            m_Name = i_VimSensor.name;
            m_State = StateFromString(i_VimSensor.healthState.key);
            try
            {
                // currentReading is scaled by ten to the power of unitModifier, so a reading of
                // 4500 with modifier -2 gives 45.0; any exception leaves the reading at 0.
                m_Reading = ((double)i_VimSensor.currentReading) * Math.Pow(10, (double)i_VimSensor.unitModifier);
            }
            catch
            {
                m_Reading = 0;
            }
            
            // Rate units are appended only when base units exist, giving "base/rate". Without base
            // units, the units stay null even if rate units are set.
            if (!String.IsNullOrEmpty(i_VimSensor.baseUnits))
            {
                m_Units = i_VimSensor.baseUnits;
                if (!String.IsNullOrEmpty(i_VimSensor.rateUnits))
                {
                    m_Units += "/" + i_VimSensor.rateUnits;
                }
            }
            else
            {
                m_Units = null;
            }
        }

        public String SensorType
        {
            get { return m_Type; }
        }
        public String Name
        {
            get { return m_Name; }
        }
        public HardwareSensorStates State
        {
            get { return m_State; }
        }
        public double Reading
        {
            get { return m_Reading; }
        }
        public String Units
        {
            get { return m_Units; }
        }

        /// <summary>
        /// Matches green, yellow and red without regard to case; any other text, including null,
        /// maps to the unknown state.
        /// </summary>
        public static HardwareSensorStates StateFromString(String i_Str)
        {
            if (String.Compare(i_Str, "green", true) == 0)
            {
                return HardwareSensorStates.sensorStateGreen;
            }
            else if (String.Compare(i_Str, "yellow", true) == 0)
            {
                return HardwareSensorStates.sensorStateYellow;
            }
            else if (String.Compare(i_Str, "red", true) == 0)
            {
                return HardwareSensorStates.sensorStateRed;
            }
            else
            {
                return HardwareSensorStates.sensorStateUnknown;
            }
        }
    }
}
