/*
 * Encrypts strings with Windows DPAPI at machine scope and stores them as Base64. Any account on
 * the same machine can decrypt them, but another machine cannot. GetLocalString reverses
 * PutLocalString.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonTools
{
    public static class ProtectedStorage
    {
        public static string PutLocalString(string str)
        {
            byte[] x = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(ProtectedData.Protect(x, null, DataProtectionScope.LocalMachine));
        }

        public static string GetLocalString(string encrypted)
        {
            byte[] x = Convert.FromBase64String(encrypted);
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(x, null, DataProtectionScope.LocalMachine));
        }
    }
}
