using System.Collections.Generic;


namespace VelleNix
{
    /// <summary>
    /// A generic list of Reading Values
    /// </summary>
    public class ReadingList : IEnumerable<Device.ReadingValue>
    {
        /// <summary>
        /// Only this assembly can add items. Outside callers get just the indexer, the count and
        /// enumeration.
        /// </summary>
        private List<Device.ReadingValue> _list = new List<Device.ReadingValue>();

        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        internal ReadingList()
        {

        }

        /// <summary>
        /// Initialized the list with the IEnumerable arguement
        /// </summary>
        /// <param name="collection"></param>
        internal ReadingList(IEnumerable<Device.ReadingValue> collection)
        {
            // List.AddRange throws ArgumentNullException on a null collection. Items are kept in
            // enumeration order.
            _list.AddRange(collection);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Adds the collection to the list 
        /// </summary>
        /// <param name="item"></param>
        internal void AddRange(IEnumerable<Device.ReadingValue> item)
        {
            _list.AddRange(item);
        }

        /// <summary>
        /// Adds the item to the list 
        /// </summary>
        /// <param name="item"></param>
        internal void Add(Device.ReadingValue item)
        {
            // Null items and duplicates are accepted as given.
            _list.Add(item);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the value at the index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Device.ReadingValue this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
                // list.
                return _list[index];
            }
        }

        /// <summary>
        /// Gets the count of how many ReadingValues are in the list
        /// </summary>
        /// <returns></returns>
        public int Count { get { return _list.Count; } }

        /// <summary>
        /// Gets the enumerator 
        /// </summary>
        /// <returns></returns>
        public IEnumerator<Device.ReadingValue> GetEnumerator() { return _list.GetEnumerator(); }

        /// <summary>
        /// Gets the enumerator
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }
        #endregion
    }
}
