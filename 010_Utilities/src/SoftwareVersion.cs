/*
 * Detects installed software and records its vendor, name, version, install root and executable
 * path on SoftwareProduct subclasses. Suite applications are found either by probing the suite's
 * per-version registry install roots and folders, or by matching the product behind a
 * file-extension association. Each search fills a scratch object and merges it into the caller
 * when its version is newer. When versions are populated, the scratch object is also added to the
 * shared SoftwareProducts collection. Other subclasses read the running executable, the
 * operating-system version, the pdf association or version subkeys in the registry.
 */
namespace Utilities
{
  using System;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;
  using Microsoft.Win32;

  using System.IO;
  using System.Diagnostics;
  using System.Collections;
  using System.Collections.Generic;


#region Software version variations
  /// <summary>
  /// Application located relative to SoftwareProductMSOffice suite entries. m_MSOAppKey names the
  /// application in registry paths and folder names, and m_MSOAppExeFileName is its executable file
  /// name.
  /// </summary>
  public class SoftwareProductMSOfficeApp : Utilities.SoftwareProduct
  {
    protected string m_MSOAppKey;
    protected string m_MSOAppExeFileName;


    /// <summary>
    /// Only when a suite entry already exists, adds placeholder suite entries for each major
    /// version from MajorStart to MajorEnd inclusive, and returns the same collection. Their
    /// folders sit beside the existing root: C:\P\S\ is trimmed to C:\P\S and cut after its last
    /// backslash to C:\P\. Each version n then gets that parent plus the fixed folder prefix plus
    /// n, with no trailing backslash.
    /// </summary>
    protected static SoftwareProducts GenerateDummyOfficeList(int MajorStart, int MajorEnd, SoftwareProducts SoftwareProducts)
    {
      if (SoftwareProducts.Installed("Microsoft Office"))
      {
        SoftwareProductMSOffice msoVerHigh = SoftwareProducts["Microsoft Office"] as SoftwareProductMSOffice;

        string msoRootFolder = msoVerHigh.PathInstallRoot.TrimEnd(new char[] { '\\' });
        msoRootFolder = msoRootFolder.Substring(0, msoRootFolder.LastIndexOf('\\') + 1);

        for (int version = MajorStart; version <= MajorEnd; ++version)
        {
          SoftwareProductMSOffice msoAdd = new SoftwareProductMSOffice("Microsoft Office Dummy " + version.ToString(),
                                                                       "Office Dummy " + version.ToString(),
                                                                       msoRootFolder + "Office" + version.ToString(), 
                                                                       version.ToString() + ".0 Dummy",
                                                                       new Version(version, 0)
                                                                      );
          SoftwareProducts.Add(msoAdd);
        }
      }
      return SoftwareProducts;
    }
    public SoftwareProductMSOfficeApp(string AppKey, string AppExeFileName, SoftwareProducts SoftwareProducts) :
        base("Microsoft", Utils.StringJoin("Office", " ", AppKey), null, null, SoftwareProducts)
    {
      m_MSOAppKey = AppKey;
      m_MSOAppExeFileName = AppExeFileName;
    }

    public void FindByExtensions(SoftwareProducts SoftwareProducts, string FileExtensions)
    {
      // The key is saved and restored so the search leaves this object's m_Key as it was.
      string ProductKey = m_Key;
      {
        // A null extension list skips the search, leaving the object as constructed.
        if (FileExtensions != null)
        {
          //First search through the software products list
          //for a product with a valid file type reference
          FindAppByFileExtensionAssociation(this, SoftwareProducts, FileExtensions, true);
        }
      }
      m_Key = ProductKey;
    }


    public SoftwareProductMSOfficeApp(string AppKey, string AppExeFileName):
      base("Microsoft", Utils.StringJoin("Office", " ", AppKey), null, true, null)
    {
      m_MSOAppKey = AppKey;
      m_MSOAppExeFileName = AppExeFileName;
    }


    public SoftwareProductMSOfficeApp(string AppKey, string AppExeFileName, 
                                      SoftwareProducts SoftwareProducts, IList<SoftwareProductMSOffice> MSOSearchVersions,
                                      string FileExtensions) :
        base("Microsoft", Utils.StringJoin("Office", " ", AppKey), null, null, SoftwareProducts)
    {
      m_MSOAppExeFileName = AppExeFileName;
      m_MSOAppKey = AppKey;
      // Detection runs as part of construction, through the file-extension associations only.
      FindByExtensions(SoftwareProducts, FileExtensions);
    }

  
    public SoftwareProductMSOfficeApp(string AppKey, string AppExeFileName, Version Version):
        base("Microsoft", Utils.StringJoin("Office", " ", AppKey), Version, true, null)
    {
      m_MSOAppExeFileName = AppExeFileName;
      m_MSOAppKey = AppKey;
    }


    /// <summary>
    /// Assumes m_PathInstallRoot ends with a backslash. Returns null when no file exists at root
    /// plus executable name.
    /// </summary>
    public override string PathExecutableFile
    {
      get
      {
        string fileName = m_PathInstallRoot + m_MSOAppExeFileName;
        if (File.Exists(fileName))
        {
          return fileName;
        }
        return null;
      }
    }

    /// <summary>
    /// Returns true if any probed location holds the executable, and OfficeApp keeps the best
    /// result. A candidate is copied in when both versions are known and the candidate's is greater
    /// or equal, or when OfficeApp has no version yet. So 12.0 replaces 11.0 but not the reverse,
    /// and a candidate without a version never replaces a known one.
    /// </summary>
    protected static bool FindAppByOffice(SoftwareProductMSOfficeApp OfficeApp, SoftwareProducts SoftwareProducts, ICollection<SoftwareProductMSOffice> OfficeVersions,
                                          bool PopulateVersions)
    {
      bool FoundOne = false;

      if (SoftwareProducts.Installed("Microsoft Office"))
      {
        // Scratch object probed against each list entry, so a failed probe does not overwrite
        // OfficeApp.
        SoftwareProductMSOfficeApp OfficeAppTemp = new SoftwareProductMSOfficeApp(OfficeApp.m_MSOAppKey, OfficeApp.m_MSOAppExeFileName, (Version)null);

        // The non-short-circuit | always runs the probe against the main suite entry, which fills
        // OfficeApp directly. When populating, every entry in OfficeVersions is scanned as well;
        // otherwise the list is scanned only if that probe fails, and the scan stops at the first
        // hit.
        if (PopulateVersions | !FindAppByOffice(OfficeApp, (SoftwareProductMSOffice)SoftwareProducts["Microsoft Office"], PopulateVersions))
        {
          foreach (SoftwareProductMSOffice msoVer in OfficeVersions)
          {
            if (FindAppByOffice(OfficeAppTemp, msoVer, PopulateVersions))
            {
              bool VersionFoundAppNull = (OfficeApp.VersionFound == null);
              bool VersionFoundTempNull = (OfficeAppTemp.VersionFound == null);
              if ((!VersionFoundAppNull && !VersionFoundTempNull ? OfficeAppTemp.VersionFound >= OfficeApp.VersionFound : VersionFoundAppNull))
              {
                OfficeApp.m_VersionFound = OfficeAppTemp.m_VersionFound;
                OfficeApp.m_MSOAppExeFileName = OfficeAppTemp.m_MSOAppExeFileName;
                OfficeApp.m_PathInstallRoot = OfficeAppTemp.m_PathInstallRoot;
                OfficeApp.m_ProductName = OfficeAppTemp.m_ProductName;
                OfficeApp.m_ProductVendor = OfficeAppTemp.m_ProductVendor;
                OfficeApp.m_VersionFound = OfficeAppTemp.m_VersionFound;
                OfficeApp.m_VersionFoundString = OfficeAppTemp.m_VersionFoundString;
              }
              FoundOne = true;
              if (PopulateVersions)
              {
                SoftwareProducts.Add(OfficeAppTemp);
                // A fresh scratch object replaces the one just added, so later probes do not
                // modify the collection entry.
                OfficeAppTemp = new SoftwareProductMSOfficeApp(OfficeApp.m_MSOAppKey, OfficeApp.m_MSOAppExeFileName, (Version)null);
              }
              else
              {
                break;
              }
            }
          }
        }
      }
      return FoundOne;
    }

    public void FindByMSO(SoftwareProducts SoftwareProducts, IList<SoftwareProductMSOffice> MSOSearchVersions)
    {
      string ProductKey = m_Key;
      {
        List<SoftwareProductMSOffice> OfficeVersions = null;
        // Without an explicit list, every SoftwareProductMSOffice held in m_Software becomes a
        // search candidate.
        if (MSOSearchVersions == null)
        {
          OfficeVersions = new List<SoftwareProductMSOffice>();
          foreach (SoftwareProduct sp in m_Software)
          {
            if (sp is SoftwareProductMSOffice)
            {
              OfficeVersions.Add((SoftwareProductMSOffice)sp);
            }
          }
        }

        // Always populates, so each installation found is added to SoftwareProducts.
        FindAppByOffice(this, SoftwareProducts, (MSOSearchVersions != null ? MSOSearchVersions : OfficeVersions), true);
      }
      m_Key = ProductKey;

    }

    /// <summary>
    /// Probes one suite version for the application's executable. msoVersion is major.minor, e.g.
    /// 12.0, and selects the registry key whose Path value under &lt;AppKey&gt;\InstallRoot names
    /// the folder.
    /// </summary>
    protected static bool FindAppByOffice(SoftwareProductMSOfficeApp OfficeApp, SoftwareProductMSOffice msoVer, bool PopulateVersions)
    {
      if (msoVer != null)
      {
        string msoVersion =
          msoVer.VersionFound.Major + "." + msoVer.VersionFound.Minor;
        string InstallKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\" + msoVersion + @"\" + OfficeApp.m_MSOAppKey + @"\InstallRoot";
        string AppInstallPath;
        // Registry.GetValue returns null when the key is missing and the default (the suite's own
        // root) when only the value is missing. Both cases therefore fall back to that root.
        object InstallRootPath = Microsoft.Win32.Registry.GetValue(InstallKey, "Path", msoVer.PathInstallRoot);
        if (InstallRootPath == null)
        {
          AppInstallPath = msoVer.PathInstallRoot;
        }
        else
        {
          // Normalised to exactly one trailing backslash so the file name can be appended.
          AppInstallPath = InstallRootPath.ToString().TrimEnd(new char[] { '\\' }) + "\\";
        }

        if (!File.Exists(AppInstallPath + OfficeApp.m_MSOAppExeFileName))
        {
          // Searching from Length - 2 skips the trailing backslash and finds the parent's
          // separator, so C:\P\S\ with key X and major 12 becomes C:\P\X12\. A root with no
          // earlier backslash is left unchanged.
          int SubDirPos = AppInstallPath.LastIndexOf('\\', AppInstallPath.Length - 2);
          if (SubDirPos > 0)
          {
            AppInstallPath = AppInstallPath.Substring(0, SubDirPos + 1) + OfficeApp.m_MSOAppKey + msoVer.VersionFound.Major + @"\";
          }
        }

        if (File.Exists(AppInstallPath + OfficeApp.m_MSOAppExeFileName))
        {
          //Installation found, fill data and return.
          Version OurVersion = msoVer.VersionFound;
          // RefineMSOVersion may rewrite the key, product name and version from the version
          // string. Its version output then also becomes m_VersionFound below; without populating,
          // the suite entry's version is used.
          if (PopulateVersions)
          {
            string NewKey = OfficeApp.Key;
            string ProductName = OfficeApp.ProductName;

            SoftwareProductMSOffice.RefineMSOVersion(msoVersion, out OurVersion, ref NewKey, ref ProductName);
            OfficeApp.m_Key = NewKey;
            OfficeApp.m_VersionFound = OurVersion;
            OfficeApp.m_ProductName = ProductName;
          }
          OfficeApp.m_PathInstallRoot = AppInstallPath;
          OfficeApp.m_VersionFound = OurVersion;
          // Stores the major.minor text, e.g. 12.0.
          OfficeApp.m_VersionFoundString = msoVersion;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Looks up each ';'-separated extension, so xls;xlsx gives two lookups, and merges matches
    /// into OfficeApp with the same newer-or-equal rule as the suite search. FileExtensions must be
    /// non-null, and an empty piece is still looked up.
    /// </summary>
    protected static bool FindAppByFileExtensionAssociation(SoftwareProductMSOfficeApp OfficeApp, SoftwareProducts SoftwareProducts, string FileExtensions, 
                                                            bool PopulateVersions)
    {
      bool FoundOne = false;

      SoftwareProductMSOfficeApp OfficeAppTemp = new SoftwareProductMSOfficeApp(OfficeApp.m_MSOAppKey, OfficeApp.m_MSOAppExeFileName);

      string[] FileExtArray = FileExtensions.Split(new char[] { ';' });
      foreach (string FileExtension in FileExtArray)
      {
        if (FindAppByFileExtensionAssociation(OfficeAppTemp, FileExtension, PopulateVersions))
        {
          bool VersionFoundAppNull = (OfficeApp.VersionFound == null);
          bool VersionFoundTempNull = (OfficeAppTemp.VersionFound == null);
          if ((!VersionFoundAppNull && !VersionFoundTempNull ? OfficeAppTemp.VersionFound >= OfficeApp.VersionFound : VersionFoundAppNull))
          {
            OfficeApp.m_VersionFound = OfficeAppTemp.m_VersionFound;
            OfficeApp.m_MSOAppExeFileName = OfficeAppTemp.m_MSOAppExeFileName;
            OfficeApp.m_PathInstallRoot = OfficeAppTemp.m_PathInstallRoot;
            OfficeApp.m_ProductName = OfficeAppTemp.m_ProductName;
            OfficeApp.m_ProductVendor = OfficeAppTemp.m_ProductVendor;
            OfficeApp.m_VersionFound = OfficeAppTemp.m_VersionFound;
            OfficeApp.m_VersionFoundString = OfficeAppTemp.m_VersionFoundString;
          }
          FoundOne = true;
          if (PopulateVersions)
          {
            SoftwareProducts.Add(OfficeAppTemp);
            OfficeAppTemp = new SoftwareProductMSOfficeApp(OfficeApp.m_MSOAppKey, OfficeApp.m_MSOAppExeFileName, (Version)null);
          }
          else
          {
            break;
          }
        }

      }

      return FoundOne;
    }

    /// <summary>
    /// Accepts an association only when its lowercased vendor-plus-name text contains both this
    /// object's vendor and its application key as substrings. Matching is therefore
    /// case-insensitive and partial.
    /// </summary>
    protected static bool FindAppByFileExtensionAssociation(SoftwareProductMSOfficeApp OfficeApp, string FileExtension, bool PopulateVersions)
    {
      SoftwareProductByFileAssociation prodAss = SoftwareProducts.FindProductByFileAssociation(FileExtension);
      if (prodAss != null)
      {
        string FullProductName = Utils.StringJoin(prodAss.ProductVendor, " ", prodAss.ProductName).ToLower();
        if (FullProductName.IndexOf(OfficeApp.m_ProductVendor.ToLower()) > -1 && FullProductName.IndexOf(OfficeApp.m_MSOAppKey.ToLower()) > -1)
        {
          OfficeApp.m_PathInstallRoot = prodAss.PathInstallRoot;

          // The executable name comes from the associated program's path and replaces the default
          // name.
          OfficeApp.m_MSOAppExeFileName = Path.GetFileName(prodAss.PathExecutableFile);
          OfficeApp.m_VersionFoundString = prodAss.VersionFoundString;
          OfficeApp.m_VersionFound = prodAss.VersionFound;
          OfficeApp.m_VersionRequired = prodAss.VersionRequired;

          if (PopulateVersions)
          {
            string NewKey = prodAss.ProductName;
            // A name at least 10 characters long whose first nine letters are microsoft in any
            // case loses its first ten characters, so Microsoft Foo becomes Foo. Shorter names are
            // kept as they are.
            string ProductName = (prodAss.ProductName.Length >= 10 && prodAss.ProductName.ToLower().Substring(0, 9) == "microsoft" ? prodAss.ProductName.Substring(10) : prodAss.ProductName);

            Version MSOAppVersion;
            SoftwareProductMSOffice.RefineMSOVersion(OfficeApp.m_VersionFoundString, out MSOAppVersion, ref NewKey, ref ProductName);
            OfficeApp.m_ProductName = ProductName;
            OfficeApp.m_Key = NewKey;
          }
          return true;
        }
      }
      return false;
    }
  }

  public class SoftwareProductMSOfficeExcel : SoftwareProductMSOfficeApp
  {
    /// <summary>
    /// Construction immediately searches the associations for the extensions xls and xlsx.
    /// </summary>
    public SoftwareProductMSOfficeExcel(SoftwareProducts SoftwareProducts)
      : base("Excel", "EXCEL.EXE", SoftwareProducts, null, "xls;xlsx")
    {
    }

    /// <summary>
    /// A null or empty executable name falls back to the default one, and no search runs.
    /// </summary>
    public SoftwareProductMSOfficeExcel(Version Version, string AppExeFileName):
      base("Excel", string.IsNullOrEmpty(AppExeFileName) ? "EXCEL.EXE" : AppExeFileName, Version)
    {
    }
  }

  public class SoftwareProductMSOfficeVisio : SoftwareProductMSOfficeApp
  {
    /// <summary>
    /// Before searching, placeholder suite entries for majors 11 and 12 are added to the passed
    /// collection, and the caller sees them afterwards.
    /// </summary>
    public SoftwareProductMSOfficeVisio(SoftwareProducts SoftwareProducts):
      base("Visio", "VISIO.EXE", 
           SoftwareProductMSOfficeApp.GenerateDummyOfficeList(11, 12, SoftwareProducts), 
           null, "vsd;vsdx")
    {
    }

    public SoftwareProductMSOfficeVisio(Version Version, string AppExeFileName) :
      base("Visio", string.IsNullOrEmpty(AppExeFileName) ? "VISIO.EXE" : AppExeFileName, Version)
    {
    }


  }
#endregion

  /// <summary>
  /// Cyleno Reporter Information
  /// </summary>
  public class SoftwareProductVmReporter : SoftwareProduct
  {
    private bool isLicenseValid()
    {
      return false;
    }

    private void checkLicense()
    {
    }

    /// <summary>
    /// Default Constructor, populates Vm Reporter Data
    /// </summary>
    public SoftwareProductVmReporter()
      : base("Cyleno", "Reporter", null, null, null)
    {
      FindProduct(false);
    }

    public SoftwareProductVmReporter(Version VersionRequired, Version VersionFound)
      : base("Cyleno", "Reporter", VersionRequired, VersionFound, null)
    { 
      FindProduct(false);
    }


    public SoftwareProductVmReporter(Version VersionRequired, bool Installed)
      : base("Cyleno", "Reporter", VersionRequired, Installed, null)
    { 
      FindProduct(false);
    }

    /// <summary>
    /// Required and found versions both come from the running application's ProductVersion, so the
    /// requirement is met by definition. new Version throws if that text is not a dotted numeric
    /// version.
    /// </summary>
    public override bool FindProduct(bool PopulateVersions)
    {
      m_VersionRequired = m_VersionFound = new Version(Application.ProductVersion);
      m_VersionFoundString = m_VersionFound.ToString();
      return true;
    }
    /// <summary>
    /// Folder of the running executable with one trailing backslash.
    /// </summary>
    public override string PathInstallRoot
    {
      get
      {
        return Application.StartupPath.TrimEnd(new char[] { '\\' }) + "\\";
      }
    }
    public override string PathExecutableFile
    {
      get
      {
        return Application.ExecutablePath;
      }
    }
  }

  public class SoftwareProductMSWinNT : SoftwareProduct
  {
    /// <summary>
    /// Maps major * 100 + minor to a display name, so 5.1 gives 501. Any code not in the switch
    /// leaves m_ProductName unchanged.
    /// </summary>
    private void RefineVersion()
    {
      if (VersionFound != null)
      {
        switch (VersionFound.Major * 100 + VersionFound.Minor)
        {
          case 500: m_ProductName = "Windows 2000"; break;
          case 501: m_ProductName = "Windows XP"; break;
          case 502: m_ProductName = "Windows 2003 Server"; break;
          case 600: m_ProductName = "Windows Vista"; break;
        }
      }
    }
    public SoftwareProductMSWinNT()
      : base("Microsoft", "Windows NT", null, null, null)
    {
      FindProduct(false);
    }

    public SoftwareProductMSWinNT(Version VersionRequired, Version VersionFound) : 
        base("Microsoft", "Windows NT", VersionRequired, VersionFound, null)
    {
      // Detection runs only when no version was supplied.
      if (VersionFound == null)
      {
        FindProduct(false);
      }
    }

    public SoftwareProductMSWinNT(Version VersionRequired, bool Installed) : 
        base("Microsoft", "Windows NT", VersionRequired, Installed, null)
    {
      // Only the name is refined from the supplied version, and nothing is read from the system.
      RefineVersion();
    }
    /// <returns>True if successful</returns>
    public override bool FindProduct(bool PopulateVersions)
    {
      m_VersionFound = Environment.OSVersion.Version;
      m_VersionFoundString = m_VersionFound.ToString();
      RefineVersion();
      m_PathInstallRoot = Environment.GetFolderPath(System.Environment.SpecialFolder.System);
      // The install root is the parent of the system folder with its trailing backslash, so
      // C:\Windows\System32 gives C:\Windows\.
      m_PathInstallRoot = m_PathInstallRoot.Substring(0, m_PathInstallRoot.LastIndexOf('\\') + 1);
      return true;
    }
  }

  public class SoftwareProductPDFReader : SoftwareProduct
  {
    /// <summary>
    /// Detection runs during construction, from whatever program is associated with the pdf
    /// extension.
    /// </summary>
    public SoftwareProductPDFReader(SoftwareProducts SoftwareProducts)
      : base("", "PDF Reader", null, null, SoftwareProducts)
    {
      FindProduct(true);
    }
    /// <summary>
    /// Copies every field from the association. With no association, returns false and the object
    /// keeps its constructor values.
    /// </summary>
    public override bool FindProduct(bool PopulateVersions)
    {
      SoftwareProductByFileAssociation prodAss = SoftwareProducts.FindProductByFileAssociation("pdf");
      if (prodAss != null)
      {
        m_VersionFound = prodAss.VersionFound;
        m_VersionRequired = prodAss.VersionRequired;
        m_ProductName = prodAss.ProductName;
        m_ProductVendor = prodAss.ProductVendor;
        m_PathExecutableFile = prodAss.PathExecutableFile;
        m_PathInstallRoot = prodAss.PathInstallRoot;
        m_VersionFoundString = prodAss.VersionFoundString;
        return true;
      }
      return false;
    }
  }

  public class SoftwareProductAcrobatReader : SoftwareProduct
  {
    /// <summary>
    /// This constructor and the Installed overload do not search; only the overload given a null
    /// found version triggers detection.
    /// </summary>
    public SoftwareProductAcrobatReader(SoftwareProducts SoftwareProducts)
        : base("Adobe", "Acrobat Reader", null, null, SoftwareProducts)
    {
    }

    public SoftwareProductAcrobatReader(Version VersionRequired, Version VersionFound, 
                                        SoftwareProducts SoftwareProducts) : 
        base("Adobe", "Acrobat Reader", VersionRequired, VersionFound, SoftwareProducts)
    {
      if (VersionFound == null)
      {
        FindProduct(true);
      }
    }

    public SoftwareProductAcrobatReader(Version VersionRequired, bool Installed,
                                        SoftwareProducts SoftwareProducts) : 
        base("Adobe", "Acrobat Reader", VersionRequired, Installed, SoftwareProducts)
    {
    }

    /// <summary>
    /// Builds the suffix appended to key and name, so version 11.0 gives " 11.0" with a leading
    /// space.
    /// </summary>
    private string RefineAARVersion(Version ver)
    {
      string key = " ";
      key = key + ver.Major.ToString() + "." + ver.Minor.ToString();
      return key;
    }
    /// <returns>True if successful</returns>
    public override bool FindProduct(bool PopulateVersions)
    {
      // Scans the version subkeys of the reader's registry key under HKLM\Software, each holding
      // an InstallPath subkey.
      Microsoft.Win32.RegistryKey adobeKey;
      bool Result = false;
      // ProductKey holds the fallback name for when the executable's version info cannot be read,
      // and NewInstallRoot tracks the root of the best version found.
      string ProductKey = m_ProductName, NewInstallRoot = m_PathInstallRoot;

      adobeKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Adobe\\Acrobat Reader");
      if (adobeKey != null)
      {
        Version NewVersion = m_VersionFound;
        foreach (string adobeKeyName in adobeKey.GetSubKeyNames())
        {
          Microsoft.Win32.RegistryKey keyVersion = adobeKey.OpenSubKey(adobeKeyName);

          // Subkey names such as 9.0 match; anything else, such as a word, is skipped.
          Match moValidVersion = Regex.Match(adobeKeyName, @"^(?'Major'\d+)\.(?'Minor'\d+)$", RegexOptions.None);
          if (moValidVersion.Success)
          {
            // The previous state is saved so it can be restored when this version's folder lacks
            // the executable.
            string OldInstallRoot = m_PathInstallRoot;
            Version OldVersion = NewVersion;
            Version OldVersionRequired = m_VersionRequired;
            string OldKey = m_Key;
            NewVersion = new Version(adobeKeyName);

            Microsoft.Win32.RegistryKey keyInstallPath;
            object objInstallPath;
            keyInstallPath = keyVersion.OpenSubKey("InstallPath");
            if (keyInstallPath != null)
            {
              //Get the install root path, if found at base level then best
              objInstallPath = keyInstallPath.GetValue("");
              // A missing default value gives an empty root, and that version is skipped.
              m_PathInstallRoot = objInstallPath != null ? objInstallPath.ToString().TrimEnd(new char[] { '\\' }) + '\\' : m_PathInstallRoot = "";
              if (m_PathInstallRoot != "")
              {
                //Although the install root is the only value we really need.. we populate everything.
                if (PathExecutableFile != null)
                {
                  SoftwareProductAcrobatReader AARTemp = 
                      new SoftwareProductAcrobatReader(NewVersion, true, m_Software);
                  // Result becomes true only on this populating branch, so a call with
                  // PopulateVersions false returns false.
                  if (PopulateVersions)
                  {
                    string key = RefineAARVersion(NewVersion);
                    AARTemp.m_Key += key;
                    ProductKey = AARTemp.m_ProductName += key;
                    AARTemp.m_PathInstallRoot = m_PathInstallRoot;
                    // Each valid version is added to m_Software as its own entry, with the version
                    // suffix on both key and name.
                    m_Software.Add(AARTemp);

                    // The object keeps the highest version that meets the requirement, together
                    // with the install root it came from.
                    if (NewVersion >= m_VersionRequired)
                    {
                      if (m_VersionFound == null || NewVersion >= m_VersionFound)
                      {
                        m_VersionFound = NewVersion;
                        NewInstallRoot = m_PathInstallRoot;
                      }
                    }
                    Result = true;
                  }
                }
                else
                {
                  m_PathInstallRoot = OldInstallRoot;
                  NewVersion = OldVersion;
                  m_VersionRequired = OldVersionRequired;
                  m_Key = OldKey;
                }
              }
              keyInstallPath.Close();
            }
          }
          keyVersion.Close();

        }
        adobeKey.Close();
      }

      if (Result)
      {
        // Before this, m_PathInstallRoot holds the last folder probed, not the chosen one.
        m_PathInstallRoot = NewInstallRoot;

        //Derive the actual product name and version from the executable file.
        try
        {
          System.Diagnostics.FileVersionInfo f =
            System.Diagnostics.FileVersionInfo.GetVersionInfo(PathExecutableFile);
          // Name and version are taken from the executable's version resource. A description
          // starting with the five-character vendor word has that prefix replaced.
          m_ProductName = f.FileDescription;
          if (m_ProductName.StartsWith("Adobe"))
          {
            m_ProductName = "Acrobat" + m_ProductName.Remove(0, 5);
          }
          // Captures the leading digits plus any following .digit groups, so 10.1.4 stays 10.1.4.
          // A bare 9 yields 9, which Version rejects, so the catch stores 0.0 and shows a message
          // box.
          Match FileVerParsed = Regex.Match(f.FileVersion, @"(?'VersionPart'^(\d+)+(\.\d)*)", RegexOptions.None);
          if (FileVerParsed.Success)
          {
            String FileVersionPart = FileVerParsed.Result(@"${VersionPart}");
            try
            {
              m_VersionFound = new Version(FileVersionPart);
            }
            catch (Exception ex)
            {
              m_VersionFound = new Version(0, 0);
              MessageBox.Show("FileVersionPart: " + FileVersionPart + "\n" + ex.Message);
            }
          }
          else
          {
            // A version string without leading digits stores 0.0.
            m_VersionFound = new Version(0, 0);
          }
        }
        catch (Exception)
        {
          // If the file's version info cannot be read, the name falls back to ProductKey, which is
          // the last suffixed name added or the original name.
          m_ProductName = ProductKey;
        }
      }

      return Result;
    }

    /// <summary>
    /// Fixed executable name under the install root. Returns null when the file is absent, and
    /// FindProduct uses that as its existence test.
    /// </summary>
    public override string PathExecutableFile
    {
      get
      {
        string fileName = m_PathInstallRoot + "AcroRd32.exe";
        if (File.Exists(fileName))
        {
          return fileName;
        }
        return null;
      }
    }
  }
}
