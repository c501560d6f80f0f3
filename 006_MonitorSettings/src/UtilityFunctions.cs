/*
 * Helpers for case-insensitive hashing and for Windows account checks. Utils tests whether the
 * current user is in the Administrators role, grants a named right to an account and checks
 * whether an account holds a right. The grant and check methods share one sequence. First,
 * LookupAccountName is called twice: a sizing call, then a filling call. Next, the local LSA
 * policy is opened with an empty system name. Finally, that policy handle is used to add or
 * enumerate rights.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace MonitorSettings
{
    /// <summary>
    /// Equality comparer for hashtables keyed by strings regardless of case. Hashing upper-cases
    /// the text, so Abc and aBC both hash as ABC and land in the same bucket, where Equals then
    /// matches them.
    /// </summary>
    internal class NoCaseStringComparer : IEqualityComparer
    {
        public System.Collections.CaseInsensitiveComparer myComparer;

        public NoCaseStringComparer() => myComparer = System.Collections.CaseInsensitiveComparer.DefaultInvariant;

        /// <summary>
        /// Invariant-culture comparison ignoring case; a result of 0 means equal.
        /// </summary>
        public bool Equals(object i_s1, object i_s2) => myComparer.Compare(i_s1, i_s2) == 0;

        public int GetHashCode(object i_s) => i_s.ToString().ToUpper().GetHashCode();
    }

    internal class Utils
    {
        /// <summary>
        /// LSA policy access bits; OR-ing all thirteen gives 1 + 2 + … + 4096 = 8191, the access
        /// mask used below.
        /// </summary>
        private enum LSA_AccessPolicy : long
        {
            POLICY_VIEW_LOCAL_INFORMATION = 1L,
            POLICY_VIEW_AUDIT_INFORMATION = 2L,
            POLICY_GET_PRIVATE_INFORMATION = 4L,
            POLICY_TRUST_ADMIN = 8L,
            POLICY_CREATE_ACCOUNT = 16L,
            POLICY_CREATE_SECRET = 32L,
            POLICY_CREATE_PRIVILEGE = 64L,
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 128L,
            POLICY_SET_AUDIT_REQUIREMENTS = 256L,
            POLICY_AUDIT_LOG_ADMIN = 512L,
            POLICY_SERVER_ADMIN = 1024L,
            POLICY_LOOKUP_NAMES = 2048L,
            POLICY_NOTIFICATION = 4096L
        }

        /// <summary>
        /// Length and MaximumLength count bytes of UTF-16 text, not characters.
        /// </summary>
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;

            public ushort MaximumLength;

            public IntPtr Buffer;
        }

        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;

            public IntPtr RootDirectory;

            public LSA_UNICODE_STRING ObjectName;

            public uint Attributes;

            public IntPtr SecurityDescriptor;

            public IntPtr SecurityQualityOfService;
        }

        /// <summary>
        /// Returns an NTSTATUS, which callers convert with LsaNtStatusToWinError before testing for
        /// zero.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LsaOpenPolicy")]
        private static extern uint LsaOpenPolicy(ref LSA_UNICODE_STRING SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, int DesiredAccess, out IntPtr PolicyHandle);

        [DllImport("advapi32.dll", EntryPoint = "LsaAddAccountRights", SetLastError = true)]
        private static extern uint LsaAddAccountRights(IntPtr PolicyHandle, IntPtr AccountSid, LSA_UNICODE_STRING[] UserRights, uint CountOfRights);

        [DllImport("advapi32")]
        public static extern void FreeSid(IntPtr pSid);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool LookupAccountName(string lpSystemName, string lpAccountName, IntPtr psid, ref int cbsid, StringBuilder domainName, ref int cbdomainLength, ref int use);

        [DllImport("advapi32.dll")]
        private static extern bool IsValidSid(IntPtr pSid);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        private static extern int GetLastError();

        [DllImport("advapi32.dll")]
        private static extern uint LsaNtStatusToWinError(uint status);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaEnumerateAccountRights(IntPtr PolicyHandle, IntPtr AccountSid, out IntPtr UserRightsPtr, out uint CountOfRights);

        /// <summary>
        /// Checks the current process identity against the built-in Administrators role. Any
        /// exception is logged and treated as false.
        /// </summary>
        public static bool IsUserAdministrator()
        {
            bool result;
            try
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
                result = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Instance().Write(ex);
                result = false;
            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 on success, or a Win32 error code from the account lookup, the policy open or
        /// the rights grant.
        /// </summary>
        public static long SetPrivilege(string accountName, string privilegeName)
        {
            long result = 0L;
            IntPtr sid = IntPtr.Zero;
            int cbsid = 0;
            StringBuilder domainName = new StringBuilder();
            int cbdomainLength = 0;
            int sidUse = 0;
            // Sizing call: with a null SID buffer and zero lengths it fails but writes the
            // required SID and domain sizes into cbsid and cbdomainLength.
            LookupAccountName(string.Empty, accountName, sid, ref cbsid, domainName, ref cbdomainLength, ref sidUse);
            domainName = new StringBuilder(cbdomainLength);
            sid = Marshal.AllocHGlobal(cbsid);
            // Second call, with buffers of the reported sizes, writes the account's SID into sid.
            if (!LookupAccountName(string.Empty, accountName, sid, ref cbsid, domainName, ref cbdomainLength, ref sidUse))
            {
                result = GetLastError();
            }
            else
            {
                // An all-default name, with zero length and a null buffer, targets the local
                // machine's policy.
                LSA_UNICODE_STRING system_name = default;
                // 8191 is every LSA_AccessPolicy bit OR-ed together.
                int desiredAccess = 8191;
                IntPtr policyHandle = IntPtr.Zero;
                LSA_OBJECT_ATTRIBUTES objectAttributes = default;
                objectAttributes.Length = 0;
                objectAttributes.RootDirectory = IntPtr.Zero;
                objectAttributes.Attributes = 0u;
                objectAttributes.SecurityDescriptor = IntPtr.Zero;
                objectAttributes.SecurityQualityOfService = IntPtr.Zero;
                uint openStatus = LsaOpenPolicy(ref system_name, ref objectAttributes, desiredAccess, out policyHandle);
                // LsaNtStatusToWinError maps success to 0, so the grant is attempted only when the
                // policy opened.
                result = LsaNtStatusToWinError(openStatus);
                if (result == 0L)
                {
                    LSA_UNICODE_STRING[] userRights = new LSA_UNICODE_STRING[1];
                    userRights[0] = default;
                    userRights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
                    // Sizes are in bytes. For a 5-character name, Length is 10, and MaximumLength
                    // is 12, which includes the terminator that StringToHGlobalUni writes.
                    userRights[0].Length = (ushort)(privilegeName.Length * 2);
                    userRights[0].MaximumLength = (ushort)((privilegeName.Length + 1) * 2);
                    uint addStatus = LsaAddAccountRights(policyHandle, sid, userRights, 1u);
                    result = LsaNtStatusToWinError(addStatus);
                    LsaClose(policyHandle);
                }
                Marshal.FreeHGlobal(sid);
            }
            return result;
        }

        /// <summary>
        /// Returns true only if the account's rights list holds an exact, case-sensitive match for
        /// privilegeName. A failed lookup, or a failure to open the policy, yields false.
        /// </summary>
        public static bool CheckPrivilege(string accountName, string privilegeName)
        {
            long status = 0L;
            IntPtr sid = IntPtr.Zero;
            int cbsid = 0;
            StringBuilder domainName = new StringBuilder();
            int cbdomainLength = 0;
            int sidUse = 0;
            LookupAccountName(string.Empty, accountName, sid, ref cbsid, domainName, ref cbdomainLength, ref sidUse);
            domainName = new StringBuilder(cbdomainLength);
            sid = Marshal.AllocHGlobal(cbsid);
            if (!LookupAccountName(string.Empty, accountName, sid, ref cbsid, domainName, ref cbdomainLength, ref sidUse))
            {
                status = GetLastError();
                return false;
            }
            LSA_UNICODE_STRING system_name = default;
            int desiredAccess = 8191;
            IntPtr policyHandle = IntPtr.Zero;
            LSA_OBJECT_ATTRIBUTES objectAttributes = default;
            objectAttributes.Length = 0;
            objectAttributes.RootDirectory = IntPtr.Zero;
            objectAttributes.Attributes = 0u;
            objectAttributes.SecurityDescriptor = IntPtr.Zero;
            objectAttributes.SecurityQualityOfService = IntPtr.Zero;
            uint openStatus = LsaOpenPolicy(ref system_name, ref objectAttributes, desiredAccess, out policyHandle);
            status = LsaNtStatusToWinError(openStatus);
            if (status == 0L)
            {
                uint countOfRights = 0u;
                // The rights come back as a contiguous array of countOfRights LSA_UNICODE_STRING
                // entries starting at userRightsPtr.
                LsaEnumerateAccountRights(policyHandle, sid, out IntPtr userRightsPtr, out countOfRights);
                long rightsAddress = userRightsPtr.ToInt64();
                for (int i = 0; i < countOfRights; i++)
                {
                    // Each entry is copied out of unmanaged memory at the current address before
                    // its text is read.
                    LSA_UNICODE_STRING userRight = (LSA_UNICODE_STRING)Marshal.PtrToStructure(new IntPtr(rightsAddress), typeof(LSA_UNICODE_STRING));
                    string rightName = Marshal.PtrToStringAuto(userRight.Buffer);
                    if (rightName == privilegeName)
                        return true;
                    // Steps by one struct size: 16 bytes on a 64-bit process (2 + 2 + 4 padding +
                    // 8 pointer) and 8 bytes on 32-bit. On 64-bit, entry 2 therefore starts 32
                    // bytes past the base.
                    rightsAddress += Marshal.SizeOf(userRight);
                }
                return false;
            }
            return false;
        }
    }
}
