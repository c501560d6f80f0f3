/*
 * Groups stateless static helpers for progress rates, null-or-empty strings, the registry and the
 * calling assembly's folder, plus an in-place quicksort. The sort never touches the data itself:
 * it reads and reorders it only through an ISortByIndex helper's CompareByIndex and SwapByIndex,
 * between the helper's LowerBound and UpperBound.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace Utilities
{
    public enum ProxyType
    {
        NoProxy = 0,
        Auto,
        Manual
    }

    public static class Utils
    {
		/// <summary>
		/// Only raises the rate, and only when the new value i*max/count exceeds it by at least
		/// one; e.g. count 10, i 3, max 100, rate 20 gives 30, while rate 30 stays 30.
		/// </summary>
		public static int IncRate(int count, int i, int rate, int max)
		{
			if ((rate + 1) <= i * max / count)
				rate = i * max / count;
			return rate;
		}

		#region String utils
		public static bool IsStrEmptyOrNull(string str)
		{
			if (str == string.Empty || str == null)
			{
				return true;
			}
			return false;
		}

		public static string StrToNotNullStr(string str)
		{
			if (str == null)
			{
				return string.Empty;
			}
			return str;
		}

		public static string StringJoin(string s1, string Separator, string s2)
		{
			// Bit 1 marks s1 null or empty and bit 2 marks s2, so 3 means both are missing and an
			// empty string is returned.
			int whatsNull = (string.IsNullOrEmpty(s1) ? 1 : 0) | (string.IsNullOrEmpty(s2) ? 2 : 0);
			var value = Separator == null ? " " : Separator;
		
			switch (whatsNull)
			{
				case 0:
					return s1 + value + s2;
				case (1):
					return s2;
				case (2):
					return s1;
				default:
					return "";
			}
		}
		#endregion

		public static void Swap(ref object o1, ref object o2)
		{
			object tmp = o1;
			o1 = o2;
			o2 = tmp;
		}

		#region Fast sort methods

		public static void SortArrayByIndex(ISortByIndex SortByIndexHelper)
		{
			SortArrayByIndex(SortByIndexHelper, SortByIndexHelper.LowerBound, SortByIndexHelper.UpperBound);
		}
		/// <summary>
		/// Iterative quicksort over the inclusive range iFirst..iLast, using an explicit stack of
		/// (first, last) pairs instead of recursion.
		/// </summary>
		public static void SortArrayByIndex(ISortByIndex SortByIndexHelper, int iFirst, int iLast)
		{
			int iLeft, iRight, iCurrentFirst, iCurrentLast;
			Stack<int> recStack = new Stack<int>();
			Random ran = new Random();
			do
			{
				while (iFirst < iLast)
					if (iLast - iFirst == 1)
					{
						if (SortByIndexHelper.CompareByIndex(iFirst, iLast) > 0)
							SortByIndexHelper.SwapByIndex(iFirst, iLast);

						break;
					}
					else
					{
						// Random.Next excludes its upper bound, so a random element from iFirst to
						// iLast-1 becomes the pivot held at iLast.
						SortByIndexHelper.SwapByIndex(iLast, ran.Next(iFirst, iLast));
						iLeft = iFirst;
						iRight = iLast;
						do
						{
							while (iLeft < iRight && SortByIndexHelper.CompareByIndex(iLeft, iLast) <= 0)
								iLeft++;
							while (iRight > iLeft && SortByIndexHelper.CompareByIndex(iRight, iLast) >= 0)
								iRight--;

							if (iLeft < iRight)
								SortByIndexHelper.SwapByIndex(iLeft, iRight);
						} while (iLeft < iRight);
						// The scans meet at iLeft, and swapping the pivot there puts it in its
						// final sorted place.
						SortByIndexHelper.SwapByIndex(iLeft, iLast);

						// The larger side is pushed and the loop goes on with the smaller one.
						if (iLeft - iFirst < iLast - iLeft)
						{
							recStack.Push(iLeft + 1);
							recStack.Push(iLast);
							iLast = iLeft - 1;
						}
						else
						{
							recStack.Push(iFirst);
							recStack.Push(iLeft - 1);
							iFirst = iLeft + 1;
						}
					}
				if (recStack.Count == 0)
					return;
				// Pairs are pushed first then last, so they pop in reverse.
				iLast = recStack.Pop();
				iFirst = recStack.Pop();
			} while (true);
		}
		#endregion

		public static void WriteExtensionHardeningValue(RegistryKey Key)
		{
	        WriteExtensionHardeningValue(Key, @"SOFTWARE\MICROSOFT\OFFICE\12.0\EXCEL\SECURITY");
		}

		public static void WriteExtensionHardeningValue(RegistryKey Key, string SubKeyPath)
		{
			try
			{
				// A failure here is ignored, and the value is written only if the key already
				// exists and opens for writing.
				Key.CreateSubKey(SubKeyPath);
			}
			catch(Exception)
			{
				//uninstall doesn't have rights to create folders
			}

			RegistryKey subKey = Key.OpenSubKey(SubKeyPath, true);

			if (subKey != null)
			{
				subKey.SetValue("ExtensionHardening", 0, RegistryValueKind.DWord);
				subKey.Close();
			}
		}

		public static string GetCurrentPath()
		{
			// GetCallingAssembly gives the assembly of whoever called this method.
			String path = Assembly.GetCallingAssembly().ManifestModule.FullyQualifiedName;
			return Path.GetDirectoryName(path).TrimEnd(Path.DirectorySeparatorChar);
		}
    }
}
