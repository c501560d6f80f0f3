/*
 * Declares native entry points and constants for creating COM objects, registering clipboard
 * formats, locking global memory, releasing storage media and binding to directory objects.
 * CoCreateInstance and ADsOpenObject use PreserveSig false, so a failing HRESULT is thrown as an
 * exception and the interface comes back as the result or the out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyleno.Common.UI.Internals
{
	/// <summary>
	/// Implements some common DllImport declarations
	/// </summary>
	internal class UnmanagedCode
	{
		public const int InprocServer = 0x1;
		public const int LocalServer = 0x4;
		public const int TYMED_HGLOBAL = 1;
		public const int DVASPECT_CONTENT = 1;
		public const int ADS_AUTHENTICATION_SECURE = 0x00000001;

		[DllImport("ole32.dll", CharSet = CharSet.Auto, PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public static extern object CoCreateInstance([In] ref Guid clsid, [MarshalAs(UnmanagedType.IUnknown)] object punkOuter, int context, [In] ref Guid iid);

		/// <summary>
		/// Builds a new Guid on every call, for passing by ref as refIID to ADsOpenObject.
		/// </summary>
		public static Guid IID_IADs
		{
			get
			{
				return new Guid( "fd8256d0-fd15-11ce-abc4-02608c9e7553" );
			}
		}

		/// <summary>
		/// Bound explicitly to the ANSI entry point, so the format name is marshalled as ANSI text.
		/// </summary>
		[DllImport("User32.Dll", CharSet = CharSet.Ansi, EntryPoint = "RegisterClipboardFormatA")]
		public static extern Int32 RegisterClipboardFormat(string lpszFormat);

		[DllImport("kernel32.Dll")]
		public static extern IntPtr GlobalLock(IntPtr hMem);
		[DllImport("kernel32.dll")]
		public static extern Int32 GlobalUnlock(IntPtr hMem);
		[DllImport("ole32.dll")]
		public static extern void ReleaseStgMedium(ref stgMedium medium);
		[DllImport("ActiveDS.dll", CharSet=CharSet.Unicode, PreserveSig=false)]
		public static extern void ADsOpenObject(string lpszPath, string UserName, string Password, Int32 dwReserved, ref Guid refIID, [Out, MarshalAs(UnmanagedType.IUnknown)] out object ppObject);

	}
}
