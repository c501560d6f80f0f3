/*
 * Declares the COM interfaces used to show the directory object picker and read back its
 * selection. Both are declared InterfaceIsIUnknown, so their methods are bound by position and
 * their order here must match the native interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyleno.Common.UI.Internals
{
    // See: https://msdn.microsoft.com/en-us/library/windows/desktop/ms675979(v=vs.85).aspx
    // MIDL file locations of certain incomprehensible structures: https://www.microsoft.com/en-us/download/details.aspx?id=36189
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7")]
    internal interface IDSObjectPicker
    {
        void Initialize([In] ref dsopInitInfo InitInfo);
        /// <summary>
        /// The chosen objects come back through ppdoSelection as an IDataObject and are read with
        /// its GetData.
        /// </summary>
        void InvodeDialog([In] IntPtr hwndParent, ref IDataObject ppdoSelection);
    }

    // https://www.pinvoke.net/default.aspx/Interfaces.IDataObject
    [ComImport, GuidAttribute("0000010E-0000-0000-C000-000000000046"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDataObject
    {
        /// <summary>
        /// Fills pStg with the data in the format and storage medium described by pFormatc.
        /// </summary>
        void GetData(ref formatetc pFormatc, ref stgMedium pStg);
        void GetDataHere(ref formatetc pFormatc, ref stgMedium pStg);
        void QueryGetData(ref formatetc pFormatc);
        void GetCanonicalFormatEtc(ref formatetc pFormatcIn, ref formatetc pFormatcOut);
        void SetData(ref formatetc pFormatc, ref stgMedium pStg, bool fRelease);
        void EnumFormatEtc(int dwDirection, ref IntPtr ppEnumFormat);

        void DAdvise(ref formatetc pFormat, int advf, ref IntPtr pAdvSink, ref int pdfConnection);

        void DUnadvise(int dwConnection);
        void EnumDAdvise(ref IntPtr ppEnumAdvise);

    }
}
