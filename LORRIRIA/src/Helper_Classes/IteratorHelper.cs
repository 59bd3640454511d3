/*
 * Exposes the values of an int-keyed dictionary as a read-only list indexed from 0 to Count - 1,
 * with the count coming from a delegate instead of the dictionary's size. The indexer, enumeration
 * and CopyTo all look up keys by position, and a missing key yields default(T) instead of
 * throwing. Mutating members and IndexOf throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LORRIRIA.Helper_Classes
{
    public class IteratorHelper<T> : IList<T>
    {
        private Dictionary<int, T> _parent;
        /// <summary>
        /// Called on every Count read, including each loop step of the enumerator, so the count can
        /// change during enumeration.
        /// </summary>
        private Func<int> _getCount;

        public IteratorHelper(Dictionary<int, T> parent, Func<int> getCount)
        {
            _parent = parent;
            _getCount = getCount;
        }

        #region IList<T> Members

        public int IndexOf(T item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            get
            {
                T val;
                // TryGetValue leaves val as default(T) when the key is absent, e.g. null for a
                // reference type.
                _parent.TryGetValue(index, out val);
                return val;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(T item)
        {
            // Searches every value in the dictionary, including values whose keys lie outside 0 to
            // Count - 1.
            return _parent.ContainsValue(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Fills the array from arrayIndex to its end with this[0], this[1] and so on, without
            // consulting Count; a 5-slot array with arrayIndex 2 receives this[0] to this[2].
            for (int i = 0; i < array.Length - arrayIndex; i++)
                array[i + arrayIndex] = this[i];
        }

        public int Count
        {
            get { return _getCount.Invoke(); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            // Count is read again on every iteration.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
