/*
 * Shortens long file paths for display by calling the Windows shell function PathCompactPathEx,
 * which replaces parts of the path with an ellipsis to fit a character limit. The limit is one
 * static setting shared by all callers.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace Utilities
{
  public static class PathUtilities
  {
    [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
    private static extern bool PathCompactPathEx(
        StringBuilder pszOut,
        string pszPath,
        int cchMax,
        int reserved);



    private static int maxDisplayLength = 40;

    public static int MaxDisplayNameLength
    {
      get
      {
        return maxDisplayLength;
      }
      set
      {
        // Values below 10 are raised to 10, so setting 4 stores 10.
        maxDisplayLength = value;
        if (maxDisplayLength < 10)
          maxDisplayLength = 10;
      }
    }

    public static string ShortenPathname(string fullName)
    {
      // Constructing FileInfo throws for a null, empty or malformed path, so bad input fails here
      // instead of in the native call.
      new FileInfo(fullName);
      return GetShortDisplayName(fullName, maxDisplayLength);
    }

    private static string GetShortDisplayName(string longName, int maxLen)
    {
      // The buffer gets more than twice the limit, so the compacted text and its terminator always
      // fit.
      StringBuilder sb = new StringBuilder(maxLen + maxLen + 2);
      // cchMax counts the terminating null, so the result holds at most maxLen - 1 visible
      // characters. If the call fails, the path is returned unchanged.
      if (PathCompactPathEx(sb, longName, maxLen, 0))
      {
        return sb.ToString();
      }
      else
      {
        return longName;
      }
    }
  }
}
