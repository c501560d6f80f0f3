/*
 * Sequential-layout interop structures for the Windows directory object picker. DSOP_INIT_INFO
 * describes the dialog and points to an array of DSOP_SCOPE_INIT_INFO scopes with their filter
 * flags, and DS_SELECTION holds one chosen object. Field order and types must match the native
 * definitions.
 */
using System;
using System.Runtime.InteropServices;

namespace MonitorSettings
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DSOP_SCOPE_INIT_INFO
    {
        /// <summary>
        /// Must hold the marshalled size of this struct.
        /// </summary>
        public uint cbSize;
        public uint flType;
        public uint flScope;
        [MarshalAs(UnmanagedType.Struct)]
        public DSOP_FILTER_FLAGS FilterFlags;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzDcName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzADsPath;
        /// <summary>
        /// Filled in by the picker with the result of initializing this scope.
        /// </summary>
        public uint hr;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DSOP_INIT_INFO
    {
        public uint cbSize;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzTargetComputer;
        public uint cDsScopeInfos;
        /// <summary>
        /// Unmanaged pointer to cDsScopeInfos consecutive scope structures.
        /// </summary>
        public IntPtr aDsScopeInfos;
        public uint flOptions;
        public uint cAttributesToFetch;
        public IntPtr apwzAttributeNames;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DSOP_FILTER_FLAGS
    {
        public DSOP_UPLEVEL_FILTER_FLAGS Uplevel;
        public uint flDownlevel;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DSOP_UPLEVEL_FILTER_FLAGS
    {
        public uint flBothModes;
        public uint flMixedModeOnly;
        public uint flNativeModeOnly;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DS_SELECTION
    {
        /// <summary>
        /// These strings are marshalled as UTF-16 pointers, whatever the CharSet says.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzADsPath;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzClass;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzUPN;
        public IntPtr pvarFetchedAttributes;
        public uint flScopeType;
    }
}
