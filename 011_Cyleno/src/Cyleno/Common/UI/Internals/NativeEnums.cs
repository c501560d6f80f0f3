namespace Cyleno.Common.UI.Internals
{
    /// <summary>
    /// Native constants ADPicker passes to COM, OLE and ADSI calls.
    /// </summary>
    internal enum CLSCTX
    {
        INPROC_SERVER = UnmanagedCode.InprocServer,
        LOCAL_SERVER = UnmanagedCode.LocalServer
    }

    internal enum TYMED
    {
        TYMED_HGLOBAL = UnmanagedCode.TYMED_HGLOBAL
    }

    internal enum DVASPECT
    {
        DVASPECT_CONTENT = UnmanagedCode.DVASPECT_CONTENT
    }

    internal enum adsOpenFlags
    {
        ADS_SECURE_AUTHENTICATION = UnmanagedCode.ADS_AUTHENTICATION_SECURE
    }
}
