using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using Cyleno.Common.UI.Internals;
namespace Cyleno.Common.UI
{
	///<summary>Windows dialog for selecting Users computers and groups</summary>
	[ToolboxBitmapAttribute(typeof(ADPicker))]
	public unsafe class ADPicker : System.Windows.Forms.CommonDialog 
	{
		///<summary>The standard clip board identifier for retrieving and setting a result</summary>
		private const string CFSTR_DSOP_DS_SELECTION_LIST = "CFSTR_DSOP_DS_SELECTION_LIST";
		private System.ComponentModel.Container components = null;

		///<summary>Options to use when setting up the AD CPL</summary>
		private dsopInitInfo m_Options;

		///<summary>The target infomation containing attributes you want to search</summary>
		private dsopScopeInitInfo m_Scope;

		///<summary>true if we must initialise the dialog</summary>
		private bool m_MustInit;

		///<summary>A cached implementation of this dialog</summary>
		private IDSObjectPicker m_Picker;

		///<summary>the clip board object that we will use</summary>
		private int m_Clipboard;

		///<summary>Array of objects that we have selected</summary>
		private object[] m_dsObject;

		///<summary>The format of the objects that we want to retrieve</summary>
		private adPickerReturnFormat m_ReturnFormat;

		/// <summary>
		/// Both constructors build the same single-scope setup; the container overload also
		/// registers this component with the designer container.
		/// </summary>
		public ADPicker(System.ComponentModel.IContainer container)
		{
			///	<summary>
			///	/ Required for Win Forms Designer support
			///	</summary>
            container.Add(this);
			InitializeComponent();
			m_MustInit = true;
			m_Options = new dsopInitInfo();
			// cbSize must be the marshalled size of the struct, not the managed size, because the
			// native side checks it.
			m_Options.cbSize = Marshal.SizeOf(m_Options);
			// Exactly one scope is described, so aDsScopeInfos points at the single m_Scope below.
			m_Options.cDsScopeInfos = 1;
			m_Options.cAttributesToFetch = 0;
			m_Options.apwzAttributeNames = null;
			m_Scope = new dsopScopeInitInfo();
			m_Scope.cbSize = Marshal.SizeOf(m_Scope);
			m_Scope.pwzADZPath = null;
			m_Scope.pwzDcName = null;
			m_Scope.hr = 0;
			//	We will default to Machine/PC userID if we are not part of a domain
			if (Environment.UserDomainName == Environment.MachineName)
			{
				//	DSOP_SCOPE_TYPE_TARGET_COMPUTER
				m_Scope.flType = 0x01;
				// A machine that is not in a domain has no UPN to return, so the plain name is
				// used instead.
				m_ReturnFormat = adPickerReturnFormat.Name;
			}
			else
			{
				//	DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN
				m_Scope.flType = 0x02;
				m_ReturnFormat = adPickerReturnFormat.UPN;
			}
			m_Scope.flScope = 0x01;
			// This is int.MinValue + 1, the downlevel flag with its high bit set; DownlevelFilter
			// subtracts int.MinValue to show just the low bits.
			m_Scope.FilterFlags.flDownlevel = -2147483647; //DSOP_DOWNLEVEL_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flBothModes = 0x00000002; //DSOP_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flMixedModeOnly = 0x00000002; //DSOP_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flNativeModeOnly = 0x00000002; //DSOP_FILTER_USERS
			unsafe 
			{
				// The pointer is taken to a field of this object and stored after the fixed block
				// ends, so it is only valid while the object does not move.
				fixed(dsopScopeInitInfo* Ptr = &m_Scope)
					m_Options.aDsScopeInfos = Ptr;
			}

			// The clipboard format is registered only at run time, so the designer never makes the
			// native call.
			if (!DesignMode)
				m_Clipboard = UnmanagedCode.RegisterClipboardFormat(CFSTR_DSOP_DS_SELECTION_LIST);
		}

		public ADPicker() 
		{
			///	<summary>
			///	/ Required for Win Forms Designer support
			///	</summary>
			InitializeComponent();
			m_MustInit = true;
			m_Options = new dsopInitInfo();
			m_Options.cbSize = Marshal.SizeOf(m_Options);
			m_Options.cDsScopeInfos = 1;
			m_Options.cAttributesToFetch = 0;
			m_Options.apwzAttributeNames = null;
			m_Scope = new dsopScopeInitInfo();
			m_Scope.cbSize = Marshal.SizeOf(m_Scope);
			m_Scope.pwzADZPath = null;
			m_Scope.pwzDcName = null;
			m_Scope.hr = 0;
			//	We will default to Machine/PC userID if we are not part of a domain
			if (Environment.UserDomainName == Environment.MachineName)
			{
				//	DSOP_SCOPE_TYPE_TARGET_COMPUTER
				m_Scope.flType = 0x01;
				m_ReturnFormat = adPickerReturnFormat.Name;
			}
			else
			{
				//	DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN
				m_Scope.flType = 0x02;
				m_ReturnFormat = adPickerReturnFormat.UPN;
			}
			m_Scope.flScope = 0x01;
			m_Scope.FilterFlags.flDownlevel = -2147483647; //DSOP_DOWNLEVEL_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flBothModes = 0x00000002; //DSOP_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flMixedModeOnly = 0x00000002; //DSOP_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flNativeModeOnly = 0x00000002; //DSOP_FILTER_USERS
			unsafe 
			{
				fixed(dsopScopeInitInfo* Ptr = &m_Scope)
					m_Options.aDsScopeInfos = Ptr;
			}

			if (!DesignMode)
				m_Clipboard = UnmanagedCode.RegisterClipboardFormat(CFSTR_DSOP_DS_SELECTION_LIST);
		}

		///	<summary>
		///	Required method for Designer support - do not modify
		///	the contents of this method with the code editor.
		///	</summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#region	Public Methods
		/// <summary>Sets all options back to the defaults</summary>
		public override void Reset()
		{
			// Reset widens the scope to both the target computer and the joined domain (0x01 |
			// 0x02), unlike the constructors, which pick one.
			m_Scope.flType = 0x03; //DSOP_SCOPE_TYPE_TARGET_COMPUTER | DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN;
			m_Scope.flScope = 0x01; //DSOP_SCOPE_FLAG_STARTING_SCOPE;
			// The downlevel flag is written with its high bit set, as in the constructors.
			m_Scope.FilterFlags.flDownlevel = -2147483647; //DSOP_DOWNLEVEL_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flBothModes = 0x00000002; //DSOP_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flMixedModeOnly = 0x00000002; //DSOP_FILTER_USERS
			m_Scope.FilterFlags.Uplevel.flNativeModeOnly = 0x00000002; //DSOP_FILTER_USERS
			m_Options.pwzTargetComputer = "";
			// Any change to m_Options or m_Scope only reaches the picker through Initialize, so
			// every setter raises this flag.
			m_MustInit = true;
		}
		#endregion

		#region	Protected Methods
		/// <summary>Runs the Windows Common Control Object picker dialog with current options</summary>
		/// <param name="hwndOwner"></param>
		/// <returns></returns>
		protected override bool RunDialog(IntPtr hwndOwner)
		{
			//	Clear the current Array
			m_dsObject = null;
			object RetValue;
			//	If it's the first time create a new Object Picker
			if (m_Picker == null)
			{
				// The COM object is created once and reused for later calls; if creation fails,
				// the COM error is wrapped with the component name.
				try
				{
					Guid CLSID = ADPicker.CLSID;
					Guid IID = ADPicker.IID;
					m_Picker = (IDSObjectPicker)UnmanagedCode.CoCreateInstance(ref CLSID,
						null,
						(int)(CLSCTX.INPROC_SERVER|CLSCTX.LOCAL_SERVER),
						ref IID);

				}
				catch(COMException ex)
				{
					throw new ApplicationException(string.Format( ResourcesController.GetMessageString("Err_COMError"), "ADPicker", ex.Message), ex);
				}
			}

			//	If it is the first time or options have changed then call initialize, set only on initialization
			if (m_MustInit)
			{
				// Initialize runs again only after an option changed, so a picker that was already
				// set up keeps its state.
				unsafe
				{
					fixed(dsopScopeInitInfo* Ptr = &m_Scope)
					{
						m_Options.aDsScopeInfos = Ptr;
						m_Picker.Initialize(ref m_Options);
					}
				}
				m_MustInit = false;
			}

			IDataObject Obj = null;

			//	Invode the dialog and get the results
			try 
			{
				m_Picker.InvodeDialog(hwndOwner, ref Obj);
			}
			catch(COMException ex)
			{
				throw new ApplicationException(string.Format( ResourcesController.GetMessageString("Err_COMError"), "ADPicker", ex.Message), ex);
			}

			// A null data object means the user cancelled, so m_dsObject stays null and the method
			// returns false.
			if (Obj != null)
			{
				try
				{
					//	Create a format etc that is nesisary to retrieve informaiton from the object
					formatetc Format;
					stgMedium medium;
					medium.hGlobal = IntPtr.Zero;
					medium.tymed = (int)TYMED.TYMED_HGLOBAL;
					medium.pUnk = IntPtr.Zero;
					Format.cfFormat = m_Clipboard;
					Format.ptd = IntPtr.Zero;
					// lindex -1 together with DVASPECT_CONTENT asks for the whole content in an
					// HGLOBAL.
					Format.lindex = -1;
					Format.dwAspect = (int)DVASPECT.DVASPECT_CONTENT;
					Format.tymed = (int)TYMED.TYMED_HGLOBAL;
					//	Get data from data object into medium
					Obj.GetData(ref Format, ref medium);
					//	Get a pointer to the content
					IntPtr Ptr = UnmanagedCode.GlobalLock(medium.hGlobal);
					// The buffer starts with the element count; entries of six pointer-sized fields
					// follow from offset 8, with the name, ADsPath, class and UPN in the first four
					// fields.
					if (Ptr != IntPtr.Zero)
					{
						//	The first parameter is the count of elemnets
						int Count = Marshal.ReadInt32(Ptr);
						//	Allocate the array
						m_dsObject = new object[Count];
						//	Now for each object 
						for(int i=0; i < Count; i++)
						{
							switch(m_ReturnFormat)
							{
								case adPickerReturnFormat.ADsPath:
									m_dsObject[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(Ptr, 8+IntPtr.Size+(i*6*IntPtr.Size)));
									break;
								case adPickerReturnFormat.Class:
									m_dsObject[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(Ptr, 8+(2*IntPtr.Size)+(i*6*IntPtr.Size)));
									break;
								case adPickerReturnFormat.Name:
									m_dsObject[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(Ptr, 8+(i*6*IntPtr.Size)));
									break;
								case adPickerReturnFormat.Object:
									// For Object the ADsPath is bound to an IADs; if binding
									// fails, the path string stays in the array.
									m_dsObject[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(Ptr, 8+IntPtr.Size+(i*6*IntPtr.Size)));
									try
									{
										Guid IID = UnmanagedCode.IID_IADs;
										UnmanagedCode.ADsOpenObject((string)m_dsObject[i], null, null, (int)adsOpenFlags.ADS_SECURE_AUTHENTICATION, ref IID, out RetValue);
										m_dsObject[i] = RetValue;
									}
									catch
									{
									}
									break;
								case adPickerReturnFormat.UPN:
									m_dsObject[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(Ptr, 8+(3*IntPtr.Size)+(i*6*IntPtr.Size)));
									break;
							}
						}
					}
					// Unlock and release are skipped when GetData throws, because the catch below
					// only clears the result.
					UnmanagedCode.GlobalUnlock(medium.hGlobal);
					UnmanagedCode.ReleaseStgMedium(ref medium);
				}
				catch
				{
					// Any read failure is reported to the caller the same way as a cancel.
					m_dsObject=null;
				}
			}

			//	If we have an object selection from the dialog we return true otherwise
			//	We return false
			if(m_dsObject == null || m_dsObject.GetLength(0) == 0)
				return false;
			else
				return true;
		}

		/// <summary>Releases all resources used by this <see cref="T:System.Windows.Forms.CommonDialog"></see> object.</summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_Picker = null;

			base.Dispose(disposing);
		}
		#endregion

		#region	Protected Properties
		///<summary>The ID for the Object Picker Class</summary>
		protected static Guid CLSID
		{
			get
			{
				return new Guid("17d6ccd8-3b7b-11d2-b9e0-00c04fd8dbf7");
			}
		}

		///<summary>The ID ir the interface to the Object Picker Object</summary>
		protected static Guid IID
		{
			get
			{
				return new Guid("0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7");
			}
		}
		#endregion
		#region	Public Properties
		/// <summary>Any options for selecting objects eg multselect, Add users dialog box</summary>
		[DefaultValue(typeof(adPickerOptions), "0"),
			Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)),
			Description("The object picker options")]
		public adPickerOptions Options
		{
			get
			{
				return (adPickerOptions)m_Options.flOptions;
			}
			set
			{
				m_MustInit = true;
				m_Options.flOptions = (int)value;
			}
		}

		///<summary>The target computer to query if you don't want the default</summary>
		[DefaultValue("")]
		[Description("Target computer")]
		public string TargetComputer
		{
			get
			{
				return m_Options.pwzTargetComputer;
			}
			set
			{
				m_MustInit = true;
				m_Options.pwzTargetComputer = value;
			}
		}

		///<summary>The uplevel filter values</summary>
		[DefaultValue(typeof(adPickerUplevelFilter), "DSOP_FILTER_USERS")]
		[Description("Flags that indicate the filters to use for an uplevel scope")]
		[Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public adPickerUplevelFilter UplevelFilter
		{
			get
			{
				return (adPickerUplevelFilter)m_Scope.FilterFlags.Uplevel.flBothModes;
			}
			set
			{
    			m_MustInit = true;
				m_Scope.FilterFlags.Uplevel.flBothModes = (int)value;
				m_Scope.FilterFlags.Uplevel.flMixedModeOnly = (int)value;
				m_Scope.FilterFlags.Uplevel.flNativeModeOnly = (int)value;
			}
		}

		///<summary>The downlevel filter values</summary>
		[Description("Filter flags to use for downlevel scopes")]
		[DefaultValue(typeof(adPickerDownlevelFilter), "DSOP_DOWNLEVEL_FILTER_USERS")]
		[Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public adPickerDownlevelFilter DownlevelFilter
		{
			get
			{
				// The stored value is shifted back by int.MinValue so the enum sees only the low
				// bits; for example, stored -2147483647 reads as 1.
				return (adPickerDownlevelFilter) ((long)m_Scope.FilterFlags.flDownlevel + Int32.MinValue);
			}
			set
			{
				m_MustInit = true;
				// This is the reverse of the getter, so writing 1 stores -2147483647.
				m_Scope.FilterFlags.flDownlevel = (int)((long)value-Int32.MinValue);
			}
		}

		///<summary>The scope type (eg domain, Desktop Computer)</summary>
		[DefaultValue(typeof(adPickerScopeType), "DSOP_SCOPE_TYPE_TARGET_COMPUTER,DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN")]
		[Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Description("A scope is an entry in the \"Look In\" dropdown list of the Object Picker\tdialog")]
		public adPickerScopeType ScopeType
		{
			get
			{
				return (adPickerScopeType)m_Scope.flType;
			}
			set
			{
				m_MustInit = true;
				m_Scope.flType = (int)value;
			}
		}

		///<summary>The Scope Format (Only effects way of returning info nolonger used)</summary>
		[Description("Flags that indicate the format used to return ADs paths for objects selected from this scope. The flScope member can also indicate the initial scope displayed in the Look in drop-down list.")]
		[Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(adPickerScopeFormat), "DSOP_SCOPE_FLAG_STARTING_SCOPE")]
		public adPickerScopeFormat ScopeFormat
		{
			get
			{
				return (adPickerScopeFormat)m_Scope.flScope;
			}
			set
			{
				m_MustInit = true;
				m_Scope.flScope = (int)value;
			}
		}

		///<summary>How to represent the users picked</summary>
		[DefaultValue(typeof(adPickerReturnFormat), "Name")]
		[Description("What information about object the user selected to return")]
		public adPickerReturnFormat ReturnFormat
		{
			get
			{
				return m_ReturnFormat;
			}
			set
			{
				// This only affects how results are read back, so the picker does not need to be
				// re-initialised.
				m_ReturnFormat = value;
			}
		}

		///<summary>The users picked or an empty array if user cancelled</summary>
		[Browsable(false)]
		public object[] ReturnValues
		{
			get
			{
				return m_dsObject;
			}
		}
		#endregion
	}
}
