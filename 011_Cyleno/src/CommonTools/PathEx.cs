/*
 * Expands a Windows path that may contain 8.3 short names into its long form through the
 * GetLongPathNameW API, returning an empty string when the call fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CommonTools
{
    public static class PathEx
    {
        [DllImport("KERNEL32.DLL", EntryPoint = "GetLongPathNameW",
        SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern int GetLongPathName(string lpszShortPath, string lpszLongPath, int cchBuffer);


        public static string GetLongFileName(string filePath)
        {
            string buffer = new String('0', 260);

            int ret = GetLongPathName(filePath, buffer, buffer.Length);
            // A result above the buffer size is the length the API needs, so the call is repeated
            // once with a buffer that large; otherwise ret counts the characters written.
            if (ret > 260)
            {
                buffer = new String('0', ret);
                ret = GetLongPathName(filePath, buffer, buffer.Length);
            }

            if (ret == 0)
            {
                return "";
            }

            return buffer.Substring(0, ret);
        }
    }
}
