/*
 * Static helpers that turn raw column values into typed results, using null or an empty string
 * when a column holds null or DBNull. Conversions are done with System.Convert, so a value of the
 * wrong kind throws rather than returning null.
 */
using System;
using System.Data;

namespace MonitorWebAccess.db
{
    class Converter
    {
        #region General

        /// <summary>
        /// Null and DBNull are the only values treated as empty; every other value is handed to the
        /// conversion.
        /// </summary>
        private static bool canConvertValue(object i_Value)
        {
            return i_Value != null && !System.Convert.IsDBNull(i_Value);
        }
        #endregion

        #region From object

        public static int? ToInt(object i_Value)
        {
            if (canConvertValue(i_Value))
            {
                return System.Convert.ToInt32(i_Value);
            }
            else
                return null;
        }


        public static long? ToInt64(object i_Value)
        {
            if (canConvertValue(i_Value))
            {
                return System.Convert.ToInt64(i_Value);
            }
            else
                return null;
        }

        public static short? ToInt16(object i_Value)
        {
            if (canConvertValue(i_Value))
            {
                return System.Convert.ToInt16(i_Value);
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike the other helpers, an empty column gives string.Empty rather than null, so
        /// callers cannot tell a NULL from an empty string.
        /// </summary>
        public static string ToString(object i_Value)
        {
            if (canConvertValue(i_Value))
            {
                return System.Convert.ToString(i_Value);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// A direct cast, so a non-null value that is not a byte array throws InvalidCastException.
        /// </summary>
        public static byte[] ToByteArray(object i_Value)
        {
            if (canConvertValue(i_Value))
                return (byte[])i_Value;
            else
                return null;
        }

        public static bool? ToBool(object i_Value)
        {
            if (canConvertValue(i_Value))
            {
                return System.Convert.ToBoolean(i_Value);
            }
            else
                return null;
        }

        public static DateTime? ToDateTime(object i_Value)
        {
            if (canConvertValue(i_Value))
            {
                // A long is treated as DateTime ticks, not as a file time; any other value must
                // already be a DateTime or the cast throws.
                if (i_Value is long)
                    return new DateTime(System.Convert.ToInt64(i_Value));

                return (DateTime) i_Value;
            }
            else
                return null;
        }
        #endregion
    }

}
