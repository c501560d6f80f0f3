/*
 * Unordered set backed by a Dictionary whose keys are the members, each mapped to itself, so
 * membership uses the element type's Equals and GetHashCode. Adding an existing value changes
 * nothing, and removing an absent value does nothing. Enumeration yields only the dictionary keys.
 * As with the dictionary, changing the set during enumeration makes MoveNext throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CommonTools
{
    public class Set<T> : IEnumerable<T>
    {
        private System.Collections.Generic.Dictionary<T, T> _dictionary = new System.Collections.Generic.Dictionary<T, T>();
        public Set(){}

        public int Count
        {
            get { return _dictionary.Count; }
        }

        /// <summary>
        /// The indexer overwrites instead of throwing on duplicates. A null value throws, because
        /// Dictionary rejects null keys.
        /// </summary>
        public void Add(T value)
        {
            _dictionary[value] = value;
        }

        public void AddRange(T[] values)
        {
            foreach (T value in values)
                Add(value);
        }

        public void Remove(T value)
        {
            _dictionary.Remove(value);
        }

        public bool Exist(T  value)
        {
            return _dictionary.ContainsKey(value);
        }

        public class Enumerator : IEnumerator<T>
        {
            /// <summary>
            /// The dictionary enumerator is a struct kept in a non-readonly field, so MoveNext
            /// advances this stored copy.
            /// </summary>
            private Dictionary<T, T>.Enumerator m_enumerator;
            public Enumerator(Dictionary<T,T>.Enumerator enumerator) { m_enumerator = enumerator; }

            #region IEnumerator Members
            object IEnumerator.Current
            {
                get { return m_enumerator.Current.Key; }
            }

            T IEnumerator<T>.Current
            {
                get { return m_enumerator.Current.Key; }
            }

            bool IEnumerator.MoveNext()
            {
                return m_enumerator.MoveNext();
            }

            void IEnumerator.Reset()
            {
                m_enumerator.Dispose();
            }

            #endregion

            #region IDisposable Members
            void IDisposable.Dispose()
            {
                m_enumerator.Dispose();
            }

            #endregion
        }

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new Enumerator(_dictionary.GetEnumerator());
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(_dictionary.GetEnumerator());
        }

        #endregion
    }
}
