/*
 * String equality comparer that ignores case, for use as a dictionary or set key comparer.
 */
using System;
using System.Collections.Generic;

namespace MonitorWebAccess.db
{
    public class PStringNoCaseComparer : IEqualityComparer<string>
    {
        bool IEqualityComparer<string>.Equals(string i_s1, string i_s2)
        {
            return string.Compare(i_s1, i_s2, true) == 0;
        }

        int IEqualityComparer<string>.GetHashCode(string i_s)
        {
            // Hashes the upper-cased string so strings that compare equal ignoring case, such as
            // "abc" and "ABC", hash alike.
            return i_s.ToUpper().GetHashCode();
        }
    }
}
