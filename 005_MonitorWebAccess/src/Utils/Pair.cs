/*
 * Generic mutable pair of two public fields; the parameterless constructor sets both to their
 * defaults.
 */
using System;

namespace MonitorWebAccess.Utils
{
    public class Pair<_t1_t,_t2_t> : IEquatable<Pair<_t1_t,_t2_t> >
    {
        public Pair()
        {
            First = default(_t1_t);
            Second = default(_t2_t);
        }

		public Pair(_t1_t i_First, _t2_t i_Second)
        {
            First = i_First;
            Second = i_Second;
        }

        #region IEquatable<Pair<_t1_t,_t2_t>> Members

		/// <summary>
		/// Explicit, so only reached through IEquatable; a null First or Second here throws
		/// NullReferenceException.
		/// </summary>
		bool IEquatable<Pair<_t1_t, _t2_t>>.Equals(Pair<_t1_t, _t2_t> i_Pair)
        {
            return First.Equals(i_Pair.First) && Second.Equals(i_Pair.Second);
        }

        #endregion

        public _t1_t First;
        public _t2_t Second;
    }
}
