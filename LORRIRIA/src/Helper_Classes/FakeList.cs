/*
 * Presents the range from Start up to End of another list as a read-only IList<T> without copying
 * it. The indexer, Count and enumeration all shift by Start and read straight from the wrapped
 * list, so changes to that list or to Start and End show through at once. Every mutating member,
 * as well as Contains and CopyTo, throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    [DebuggerDisplay("Count = {Count}")]
    public sealed class FakeList<T> : IList<T>
    {
        /// <summary>
        /// The list handed in by the creator, stored as a reference and read on every access.
        /// </summary>
        private readonly IList<T> points;

        /// <summary>
        /// Inclusive first index of the window in the wrapped list; End is the exclusive upper
        /// bound.
        /// </summary>
        public int Start { get; set; }
        public int End { get; set; }

        internal FakeList(IList<T> points, int start, int end)
        {
            this.points = points;
            Start = start;
            End = end;
        }

        #region IList<T> Members

        /// <summary>
        /// Returns the index relative to Start, as the indexer takes it. With Start 10 and the item
        /// at position 12, the result is 2. Returns -1 if the item is missing or lies outside the
        /// window.
        /// </summary>
        public int IndexOf(T item)
        {
            // The search covers the whole wrapped list and keeps only the first match, so an equal
            // item inside the window is not found when an earlier copy lies before Start.
            int pointIndex = points.IndexOf(item);

            if ((pointIndex >= Start) && (pointIndex < End)) { return pointIndex - Start; }

            return -1;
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
            // Index 0 maps to points[Start]; with Start 10, this[2] reads points[12].
            get { return points[Start + index]; }
            set { throw new NotSupportedException(); }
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
            throw new NotSupportedException();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Start 10 and End 15 give a Count of 5.
        /// </summary>
        public int Count { get { return End - Start; } }

        public bool IsReadOnly
        {
            get { return (true); }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            // Reads the wrapped list lazily, one element per step, from Start up to End - 1.
            for (int index = Start; index < End; index++) { yield return (points[index]); }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
