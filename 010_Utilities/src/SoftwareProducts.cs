/*
 * Detects installed software on Windows by reading the registry and the files it points to, and
 * records each find as a SoftwareProduct keyed by vendor and product name. SoftwareProducts is a
 * list whose Add keeps one entry per key, replacing an entry only with an equal or newer found
 * version. It also answers whether a key is installed at its required version. One subclass finds
 * the program registered for a file extension and reads its version from the executable's version
 * resource. Another scans HKLM\SOFTWARE\Microsoft\Office, adds one entry per version subkey to the
 * owning list, and copies the newest onto itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;

namespace Utilities
{
	/// <summary>
	/// A null found version means "not found"; the required and found versions together decide
	/// whether the product counts as installed.
	/// </summary>
	public class SoftwareProduct
	{
		// protected data members
		protected string m_Key;
		/// <summary>
		/// Owning list that version-specific entries are added to; it is null for entries built
		/// without a list.
		/// </summary>
		protected SoftwareProducts m_Software;
		protected Version m_VersionRequired;
		protected Version m_VersionFound;
		protected string m_ProductVendor;
		protected string m_ProductName;
		protected string m_VersionFoundString;
		protected string m_PathInstallRoot;
		protected string m_PathExecutableFile;

		/// <summary>
		/// Subclasses override this to fill the found fields; the base implementation only throws.
		/// </summary>
		public virtual bool FindProduct(bool PopulateVersions)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}
		protected SoftwareProduct()
		{

		}
		/// <summary>
		/// The key is vendor and name joined by one space, with no space when the vendor is empty;
		/// for example, ("", "P") gives "P" and ("V", "P") gives "V P".
		/// </summary>
		public SoftwareProduct(string ProductVendor, string ProductName, Version VersionRequired, Version VersionFound, SoftwareProducts SoftwareProducts)
		{
			this.m_Software = SoftwareProducts;
			this.m_Key = ProductVendor;
			if (m_Key.Length > 0) m_Key += " ";
			m_Key += ProductName;
			this.m_VersionRequired = VersionRequired;
			this.m_VersionFound = VersionFound;
			this.m_ProductVendor = ProductVendor;
			this.m_ProductName = ProductName;
		}

		/// <summary>
		/// Here the space is always inserted, so an empty vendor gives a key with a leading space;
		/// Installed = true records the product as found at exactly the required version.
		/// </summary>
		public SoftwareProduct(string ProductVendor, string ProductName, Version VersionRequired, bool Installed, SoftwareProducts SoftwareProducts)
		{
			this.m_Software = SoftwareProducts;
			this.m_Key = ProductVendor + " " + ProductName;
			this.m_VersionRequired = VersionRequired;
			if (Installed) this.m_VersionFound = this.m_VersionRequired;
			this.m_ProductVendor = ProductVendor;
			this.m_ProductName = ProductName;
		}

		// public properties
		public virtual string Key
		{
			get
			{
				return m_Key;
			}
		}
		public virtual Version VersionRequired
		{
			get
			{
				return m_VersionRequired;
			}
		}
		public virtual Version VersionFound
		{
			get
			{
				return m_VersionFound;
			}
		}
		public virtual string VersionFoundString
		{
			get
			{
				return this.m_VersionFoundString;
			}
		}
		public virtual string ProductName
		{
			get
			{
				return m_ProductName;
			}
		}
		public virtual string ProductVendor
		{
			get
			{
				return m_ProductVendor;
			}
		}
		public virtual string PathInstallRoot
		{
			get
			{
				// Returns "N/A" when unknown, otherwise the root with exactly one trailing
				// backslash; for example, @"C:\App\\" and @"C:\App" both become @"C:\App\".
				if (m_PathInstallRoot == null)
				{
					return "N/A";
				}
				else
				{
					return m_PathInstallRoot.TrimEnd('\\') + @"\";
				}
			}
		}
		public virtual string PathExecutableFile
		{
			get
			{
				// Checks the disk on every read, so a recorded path whose file has since been
				// removed yields null.
				if (!System.IO.File.Exists(m_PathExecutableFile))
				{
					return null;
				}
				else
				{
					return m_PathExecutableFile;
				}
			}
		}
	} // end of SoftwareProduct class

	/// <summary>
	/// Its key is replaced by the executable's file description, and it has no owning list.
	/// </summary>
	public class SoftwareProductByFileAssociation : SoftwareProduct
	{
		public SoftwareProductByFileAssociation()
		{
		}

		/// <summary>
		/// Takes the program path from a shell open command: a quoted command yields the text
		/// inside the first pair of quotes, and an unquoted one yields the text before the first
		/// space, with %variables% expanded. For example, "\"C:\A\x.exe\" /e" gives C:\A\x.exe and
		/// "x.exe /e" gives x.exe; if no end marker is found, the rest of the string is taken.
		/// </summary>
		private string ExtractFilePath(string CommandLine)
		{
			int st = 0;
			string sweeper = " ";
			if (CommandLine.StartsWith("\""))
			{
				st = 1;
				sweeper = "\"";
			}
			int en = CommandLine.IndexOf(sweeper, st);
			if (en < 1) en = CommandLine.Length;
			string FilePath = CommandLine.Substring(st, en - st);

			FilePath = System.Environment.ExpandEnvironmentVariables(FilePath);
			return FilePath;
		}
		/// <summary>
		/// Follows two registry steps: the default value under HKEY_CLASSES_ROOT\.ext names a
		/// class, and that class's shell\Open\command default value holds the command line. Returns
		/// true once the extracted file exists, even if reading its version fails afterward.
		/// </summary>
		public virtual bool FindProductByFileAssociation(string FileExtension)
		{
			bool retValue = false;

			// HKEY_CLASSES_ROOT\xlb\Shell\Open\command -Default-  REG_SZ  "excel.exe" /e
			// can be referenced as Registry.GetValue(@"HKEY_CLASSES_ROOT\xlb\Shell\Open\command", null, null); which will return the string "excel.exe" /e

			object x_key = Registry.GetValue(@"HKEY_CLASSES_ROOT\." + FileExtension, null, null); // default command is the "Open" command

			if (x_key != null)
			{
				// The cast assumes the default value is a string; any other registry value type
				// throws here.
				string registryKeyApplicationLabel = (string)x_key;
				x_key = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + registryKeyApplicationLabel + @"\shell\Open\command", null, null);
				if (x_key != null)
				{
					string FilePath = ExtractFilePath((string)x_key);
					if (File.Exists(FilePath))
					{
						m_PathExecutableFile = FilePath;
						// Same one-trailing-backslash form that PathInstallRoot produces.
						m_PathInstallRoot = Path.GetDirectoryName(m_PathExecutableFile).TrimEnd('\\') + @"\";
						this.m_VersionFound = null;
						// These placeholders remain if the version resource cannot be read.
						this.m_ProductVendor = "<Unknown Vendor>";
						this.m_ProductName = "<Unknown Name>";
						this.m_VersionFoundString = "<Unknown Version>";
						try
						{
							FileVersionInfo fvi=FileVersionInfo.GetVersionInfo(FilePath);
							m_ProductVendor=fvi.CompanyName;
							m_ProductName=fvi.FileDescription;
							// From here on the key is the file description, so lookups in a
							// SoftwareProducts list must use that text.
							m_Key=m_ProductName;
							m_VersionFoundString=fvi.FileVersion;
							// Takes the leading run of up to four digit groups separated by a dot
							// or by commas, quotes or spaces; for example, "6, 0, 2900, 5512
							// (xpsp)" matches "6, 0, 2900, 5512".
							Match moVerPart = Regex.Match(this.m_VersionFoundString,@"(?'VersionPart'^((\d+)+((\.|[\,' ']+)\d+){0,3}))");
							if (moVerPart.Success)
							{
								// Normalises separators to dots; for example, "6, 0, 2900, 5512"
								// becomes "6.0.2900.5512".
								string v = cleanVerString(moVerPart.Result("${VersionPart}"));
								try
								{
									m_VersionFound = new Version(v);
								}
								catch (Exception)
								{
									// A single number such as "7" is rejected by Version and lands
									// here, so the failure is only logged and VersionFound stays
									// null.
									Logger.LogString(m_ProductName + @": Invalid version specified: " + v);
								}
								
							}
						}
						catch (Exception ex)
						{
							Logger.LogString("Unexpected exception:\n" + ex.ToString());
						}
						// Copying the found version into the required one makes spInstalled report
						// installed whenever a version was parsed, and not installed when none
						// was.
						this.m_VersionRequired = this.m_VersionFound;
						
						retValue = true;
					}
				}
			}
			return retValue;
		}
		private string normalizeExtensionSpec(string FileExtension)
		{
			string ext = FileExtension == null ? "*" : FileExtension; 
			ext = ext.Trim().Trim('.').ToLower();
			if (string.IsNullOrEmpty(ext)) return "*";
			return ext;
		}
		/// <summary>
		/// Keeps the digits and turns each run of non-digits that follows a digit into a single
		/// dot; non-digits before the first digit are dropped, and a trailing non-digit leaves a
		/// trailing dot.
		/// </summary>
		private string cleanVerString(string s)
		{
			string cs = "";
			bool LastWasNumeral = false;

			foreach (Char c in s)
			{
				if ((c >= '0') && (c <= '9'))
				{
					cs += c;
					LastWasNumeral = true;
				}
				else if (LastWasNumeral)
				{
					cs += '.';
					LastWasNumeral = false;
				}
			}
			return cs;
		}

	}// end of SoftwareProductByFileAssociation class

	/// <summary>
	/// Dispose only empties the list; it releases nothing else.
	/// </summary>
	public class SoftwareProducts: List<SoftwareProduct>, IDisposable
	{
		/// <summary>
		/// Finds software that is registered to process a file type specified by its extension.
		/// </summary>
		/// <param name="FileExtension">A file name extension, without the dot.</param>
		/// <returns>If found, a SoftwareProductByFileAssociation object. Otherwise null.</returns>
		public static SoftwareProductByFileAssociation FindProductByFileAssociation(string FileExtension)
		{
			// Each call probes with a new instance, so no result is cached between calls.
			SoftwareProductByFileAssociation SoftwareProduct = new SoftwareProductByFileAssociation();
			if (SoftwareProduct.FindProductByFileAssociation(FileExtension))
			{
				return SoftwareProduct;
			}
			else
			{
				return null;
			}
		}

		// Indexers
		public SoftwareProduct this[string StringKey]
		{
			get
			{
				// Linear search by exact, case-sensitive key that returns the first match, or null
				// when there is none.
				return this.Find(delegate(SoftwareProduct match) { return match.Key == StringKey; });
			}
		}

		/// <summary>
		/// Hides List.Add, so the replace-by-version rule applies only when the call goes through a
		/// SoftwareProducts reference; null items are ignored.
		/// </summary>
		public new void Add(SoftwareProduct newItem)
		{
			if (newItem != null)
				try
				{
					SoftwareProduct oldItem=null;
					if (this.Exists(
						delegate(SoftwareProduct match) 
						{ 
							if (match.Key==newItem.Key)
							{
								oldItem=match;
								return true;
							}
							return false;
						}		
						))
					{
						// An equal or higher found version replaces the existing entry, and a
						// lower one is dropped. Exceptions in this block are swallowed, so a
						// failed comparison leaves the list unchanged.
						if (oldItem.VersionFound <= newItem.VersionFound) 
						{
							this.Remove(oldItem);
						}
						else // existing item is greater
						{
							// do not add and return
							return;
						}
					}
					base.Add(newItem);
				}catch(Exception){}

		}

		private bool spInstalled(Version VersionRequired, Version VersionFound)
		{
			// A version must have been found and, when a required version is set, be at least
			// that; for example, required 11.0 with found 12.0 is installed, while found 10.0 is
			// not.
			if (VersionRequired != null) return VersionFound != null && VersionRequired <= VersionFound;
			return VersionFound != null;
		}
		public bool Installed(string ProductKey) 
		{
			SoftwareProduct software = this[ProductKey];
			if (software == null) return false;
			return spInstalled(software.VersionRequired, software.VersionFound);
		}
		/// <summary>
		/// Returns 0.0 when the key is absent or below its required version, so callers can compare
		/// the result directly against a minimum.
		/// </summary>
		public Version InstalledVersion(string ProductKey) 
		{
			SoftwareProduct software = this[ProductKey];
			if (software != null && spInstalled(software.VersionRequired, software.VersionFound))
			{
				if (software.VersionFound != null) return software.VersionFound;
				else return new Version(int.MaxValue, int.MaxValue);
			}
			return new Version(0, 0);
		}

		public void Dispose()
		{
			this.Clear();
		}

		/// <summary>
		/// Builds a report with three lines per installed product and one "(!)" line per missing
		/// key. With null keys it reports every product in the list, and any of them can still show
		/// as not installed if its version is missing or too low.
		/// </summary>
		public static string EnumSoftwareInfo(SoftwareProducts SoftwareProducts, IEnumerable<string> InspectedSoftwareProductsKeys)
		{
			string retValue = "";
			List<string> ProductKeys;
			if (InspectedSoftwareProductsKeys == null)
			{
				ProductKeys = new List<string>();
				foreach (SoftwareProduct software in SoftwareProducts) ProductKeys.Add(software.Key);
				InspectedSoftwareProductsKeys = ProductKeys;
			}
			foreach (string SoftwareNeed in InspectedSoftwareProductsKeys)
			{
				if (SoftwareProducts.Installed(SoftwareNeed))
				{
					SoftwareProduct thatSoftware = SoftwareProducts[SoftwareNeed];
					retValue += "     " + Utils.StringJoin(thatSoftware.ProductVendor, " ", thatSoftware.ProductName) + ":\r\n";
					retValue += "         Version:      " + Utils.StrToNotNullStr(thatSoftware.VersionFoundString) + ";\r\n";
					retValue += "         Installed to: '" + Utils.StrToNotNullStr(thatSoftware.PathInstallRoot) + "';\r\n";
				}
				else retValue += "(!)  " + SoftwareNeed + " <Not Installed>!\r\n";
			}
			return retValue;
		}
	} // end of SoftwareProducts class


	public class SoftwareProductMSOffice : SoftwareProduct
	{
		/// <summary>
		/// Runs the scan at once and adds one entry per installed version to the given list, which
		/// must not be null when any version is found.
		/// </summary>
		public SoftwareProductMSOffice(SoftwareProducts SoftwareProducts) : base("Microsoft", "Office", null, null, SoftwareProducts)
		{
			this.FindProduct(true);
		}

		/// <summary>
		/// Builds a version-specific entry with both the required and the found version set to
		/// Version; an empty argument keeps the base default, such as the key "Microsoft Office".
		/// </summary>
		public SoftwareProductMSOffice(string Key, string ProductName, string PathInstallRoot, string VersionFoundString, Version Version)
			:
			base("Microsoft", "Office", Version, true, null)
		{
			if (!string.IsNullOrEmpty(Key)) m_Key=Key;
			if (!string.IsNullOrEmpty(ProductName)) m_ProductName=ProductName;
			if (!string.IsNullOrEmpty(PathInstallRoot)) m_PathInstallRoot=PathInstallRoot;
			if (!string.IsNullOrEmpty(VersionFoundString)) m_VersionFoundString=VersionFoundString;
		}

		/// <summary>
		/// Parses the subkey name as a version and appends a label, chosen by the major number, to
		/// both the key and the product name; for example, "11.0" turns "Microsoft Office" into
		/// "Microsoft Office 2003". If parsing fails, ver stays null and the major stays 0, so the
		/// default branch appends the raw string; the method always returns true.
		/// </summary>
		public static bool RefineMSOVersion(string VersionFoundString, out Version ver, ref string newKey, ref string newProductName)
		{
			int vermajor=0;
			ver=null;
			try {
				ver = new Version(VersionFoundString);
				vermajor = ver.Major;
			}catch (Exception e) {Logger.LogString("Unexpected exception in RefineMSOVersion:\nVersionFoundString: "+VersionFoundString+"\n"+e.ToString());}
			switch (vermajor)
			{
				case 12:
					// Office 2007
					newKey += " 2007";
					newProductName += " 2007";
					
					break;
				case 11:
					// Office 2003
					newKey += " 2003";
					newProductName += " 2003";

					break;
				case 10:
					// Office 2002 (No one remembers 2002, it was called Office XP)
					newKey += " XP";
					newProductName += " XP";
					
					break;
				case 9:
					// Office 2000
					newKey += " 2000";
					newProductName += " 2000";
					
					break;
				default:
					// unrecognized office version
					newProductName = newKey += " " + VersionFoundString;
					break;
			}
			return true;
		}
		/// <summary>
		/// Scans subkeys named like "major.minor", reads the Path value of Common\InstallRoot, and
		/// accepts a version only if one of the known executables exists in that folder. The newest
		/// accepted version is copied onto this instance. With PopulateVersions, each accepted
		/// version is also added to the owning list; otherwise the scan stops at the first accepted
		/// one.
		/// </summary>
		public override bool FindProduct(bool PopulateVersions)
		{
			bool retValue = false;
			RegistryKey k_Office = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office");
			if (k_Office != null)
			{
				foreach (string k_Name in k_Office.GetSubKeyNames())
				{
					RegistryKey k_SubSubKey = k_Office.OpenSubKey(k_Name);
					// Names such as "12.0" pass; any name that is not two dot-separated numbers is
					// skipped.
					Match moValidVersion = Regex.Match(k_Name, @"^(?'Major'\d+)\.(?'Minor'\d+)$");
					if (moValidVersion.Success)
					{
						RegistryKey k_TargetSubSubKey = k_SubSubKey.OpenSubKey(@"Common\InstallRoot");
						if (k_TargetSubSubKey != null)
						{
							// Version found: { 12.x = Office 2007, 11.x = Office 2003, 10.x = Office 2002 (XP), 9.x = Office 2000 }
							object val = k_TargetSubSubKey.GetValue("Path");
							// Normalises the path to one trailing backslash so executable names
							// can be appended directly; a missing value gives an empty string, and
							// that version is skipped.
							string PathInstallRoot = val == null ? "" : val.ToString().TrimEnd('\\') + '\\';
							if (PathInstallRoot != "")
							{
								string InferredPathExecutableFile = getPathExecutableFile(PathInstallRoot);
								if (InferredPathExecutableFile != null)
								{
									string key="Microsoft Office";
									string name="Office";
									Version oNewVer;
									RefineMSOVersion(k_Name, out oNewVer, ref key, ref name);
									SoftwareProductMSOffice SoftwareProduct = new SoftwareProductMSOffice(key, name, PathInstallRoot, k_Name, oNewVer);


									bool OldIsNull, NewIsNull;
									OldIsNull = (m_VersionFound == null);
									NewIsNull = (oNewVer == null);
									// A null found version on this instance is always replaced,
									// and a version that failed to parse never replaces an
									// existing one.
									if (OldIsNull || (!NewIsNull && (SoftwareProduct.VersionFound > m_VersionFound)))
									{
										m_VersionFound = SoftwareProduct.m_VersionFound;
										m_PathInstallRoot = SoftwareProduct.m_PathInstallRoot;
										m_ProductName = SoftwareProduct.m_ProductName;
										m_ProductVendor = SoftwareProduct.m_ProductVendor;
										m_VersionFoundString = SoftwareProduct.m_VersionFoundString;
									}
									
									retValue = true;
									if (PopulateVersions)
									{
										// add version-specific instance
										m_Software.Add(SoftwareProduct);
									}
									else
									{
										// close all subkeys
										k_TargetSubSubKey.Close();
										k_SubSubKey.Close();
										k_Office.Close();
										return retValue;
									}
								}
							}
							k_TargetSubSubKey.Close();
						}
					}
					k_SubSubKey.Close();
				}
		
				k_Office.Close();
			}
			return retValue;
		}
		/// <summary>
		/// Returns the first listed executable that exists in the folder, or null; the folder must
		/// already end with a backslash.
		/// </summary>
		private static string getPathExecutableFile(string sPathInstallRoot)
		{
			string[] exeNames = new string[] {@"OSA.EXE",
									   @"EXCEL.EXE",
									   @"SETLANG.EXE",
									   @"GRAPH.EXE",
									   @"OUTLOOK.EXE",
									   @"MSACCESS.EXE",
									   @"POWERPNT.EXE",
									   @"WINWORD.EXE"};
			foreach (string exeName in exeNames)
			{
				string fn = sPathInstallRoot + exeName;
				if (File.Exists(fn))
				{
					return fn;
				}
			}
			return null;
		}

		public override string PathExecutableFile
		{
			get
			{
				// Recomputed from the install root on every read; the stored executable path is
				// not used.
				return getPathExecutableFile(m_PathInstallRoot);
			}
		}
	} // end of SoftwareProductMSOffice class
} // end of namespace Utilities
