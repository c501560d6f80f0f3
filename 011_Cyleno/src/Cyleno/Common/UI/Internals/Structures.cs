using System;
using System.Runtime.InteropServices;

namespace Cyleno.Common.UI.Internals
{
    /// <summary>
    /// The sequential Unicode layout must match the native structure. Reordering or retyping fields
    /// shifts the offsets the native picker reads.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct dsopFilter
    {
        public dsopUplevelFilter Uplevel;
        public int flDownlevel;
    }

    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct dsopScopeInitInfo
    {
        /// <summary>
        /// Must be set to the size of this struct before the call, so native code can check the
        /// layout.
        /// </summary>
        public int cbSize; /* 0 - Struct Size Field */

        public int flType; /* 4 - Target Computer Type */
        public int flScope; /* 8 - Scope Types */

        /// <summary>
        /// Holds three ints for uplevel and one for downlevel, taking 16 bytes, from offset 12 up
        /// to 28.
        /// </summary>
        public dsopFilter FilterFlags; /* 12 - Filtering attributes per scope type */

        /* Various stuff ... */
        public unsafe short* pwzDcName; /* 36 - If non-empty, restricts scopes that are related to the specified Dc */
        public unsafe short* pwzADZPath; /* 40 - Contains the path to an active directory service (ADs) data object that the service provider-specific component of the object picker should honor */
        public int hr; /* 44 - Returns the HRESULT of initializing the scope. Ignore this field when passing an array of structures. */
    }

    /// <summary>
    /// What IDSObjectPicker.Initialize takes: the target computer, the scopes and the options.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct dsopInitInfo
    {
        public int cbSize;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwzTargetComputer;
        public int cDsScopeInfos;
        public unsafe dsopScopeInitInfo* aDsScopeInfos;
        public int flOptions;
        public int cAttributesToFetch;
        public unsafe short** apwzAttributeNames;
    }

    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct dsopUplevelFilter
    {
        public int flBothModes;
        public int flMixedModeOnly;
        public int flNativeModeOnly;
    }

    
    /// <summary>
    /// The field order follows the native STGMEDIUM, with the union of handles shown as hGlobal.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential)]
    internal struct stgMedium
    {
        public int tymed;
        public IntPtr hGlobal;
        public IntPtr pUnk;
    }
    [StructLayoutAttribute(LayoutKind.Sequential)]
    internal struct formatetc
    {
        public int cfFormat;
        public IntPtr ptd;
        public int dwAspect;
        public int lindex;
        public int tymed;
    }
}
