using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// A FakeList (rows Start to End of a source, not copied) that an items control can bind to;
    /// moving the window tells the control to reload.
    /// </summary>
    public class NotifyingFakeList<T> : IList<T>, IList, INotifyCollectionChanged
    {
        private readonly FakeList<T> _list;

        public NotifyingFakeList(IList<T> source, int start, int end)
        {
            _list = new FakeList<T>(source, start, end);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Start
        {
            get { return _list.Start; }
            // Every assignment raises Reset, even one with an unchanged value. Moving both ends
            // raises two.
            set { _list.Start = value; OnReset(); }
        }

        public int End
        {
            get { return _list.End; }
            set { _list.End = value; OnReset(); }
        }

        private void OnReset()
        {
            // Reset rather than Add or Remove, because a moved window shifts every index; the
            // bound control rereads all rows.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public T this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }

        object IList.this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = (T)value; }
        }

        public int Count { get { return _list.Count; } }

        /// <summary>
        /// Writes through the indexer, Add, Insert or Remove still reach the FakeList but raise no
        /// CollectionChanged, so a bound control does not see them.
        /// </summary>
        public bool IsReadOnly { get { return true; } }

        bool IList.IsFixedSize { get { return true; } }

        object ICollection.SyncRoot { get { return this; } }

        bool ICollection.IsSynchronized { get { return false; } }

        public int IndexOf(T item) { return _list.IndexOf(item); }

        /// <summary>
        /// Values that are not T, null included, give -1 here and false in Contains instead of a
        /// cast exception.
        /// </summary>
        int IList.IndexOf(object value) { return value is T ? _list.IndexOf((T)value) : -1; }

        public bool Contains(T item) { return _list.Contains(item); }

        bool IList.Contains(object value) { return value is T && _list.Contains((T)value); }

        public void CopyTo(T[] array, int arrayIndex) { _list.CopyTo(array, arrayIndex); }

        void ICollection.CopyTo(System.Array array, int index)
        {
            // Copies by enumeration. SetValue throws if the array's element type cannot hold T.
            foreach (T item in _list)
                array.SetValue(item, index++);
        }

        public void Insert(int index, T item) { _list.Insert(index, item); }

        void IList.Insert(int index, object value) { _list.Insert(index, (T)value); }

        public void RemoveAt(int index) { _list.RemoveAt(index); }

        public void Add(T item) { _list.Add(item); }

        /// <summary>
        /// Reports the last index as the new item's position.
        /// </summary>
        int IList.Add(object value) { _list.Add((T)value); return Count - 1; }

        public void Clear() { _list.Clear(); }

        public bool Remove(T item) { return _list.Remove(item); }

        void IList.Remove(object value) { _list.Remove((T)value); }

        public IEnumerator<T> GetEnumerator() { return _list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }
    }
}
