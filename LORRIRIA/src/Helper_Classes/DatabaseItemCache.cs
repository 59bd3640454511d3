using VelleNix;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Keeps weak references to items loaded from or stored to the database, keyed by their database key.
    /// </summary>
    internal abstract class DatabaseItemCache<T> where T : IHaveDatabaseKey
    {
        /// <summary>
        /// Subclasses supply the database access. PutItemToDatabase returns the key the item was
        /// stored under.
        /// </summary>
        protected abstract T GetItemFromDatabase(long key);

        protected abstract long PutItemToDatabase(T item);

        /// <summary>
        /// Weak references let unused items be collected. Dead entries stay here until they are
        /// replaced or purged.
        /// </summary>
        private Dictionary<long, WeakReference> _items = new Dictionary<long, WeakReference>();

        protected DatabaseItemCache()
        {
        }

        /// <summary>
        /// Gets the items that are still alive in the cache
        /// </summary>
        public IEnumerable<T> LoadedItems
        {
            get
            {
                return _items.Values.Where(r => r.IsAlive).Select(r => (T)r.Target);
            }
        }

        /// <summary>
        /// Stores an item to the database and caches it
        /// </summary>
        public void Put(T item)
        {
            DebugOut.WriteLine("DatabaseItemCache.Put", string.Format("Storing {0} ({1})", item, typeof(T)));
            // The key must be set on the item before Update, because the cache is keyed by
            // DatabaseKey.
            long key = PutItemToDatabase(item);
            item.DatabaseKey = key;
            Update(item);
        }

        /// <summary>
        /// Fetches the item with the database key of the given item
        /// </summary>
        public T Fetch(IHaveDatabaseKey item)
        {
            return Fetch(item.DatabaseKey);
        }

        /// <summary>
        /// Removes an item from the cache
        /// </summary>
        public void Purge(T item)
        {
            // An item that is not cached is ignored.
            if (_items.ContainsKey(item.DatabaseKey))
            {
                _items.Remove(item.DatabaseKey);
            }
        }

        /// <summary>
        /// Adds or replaces an item in the cache
        /// </summary>
        public void Update(T item)
        {
            if (!_items.ContainsKey(item.DatabaseKey))
            {
                _items.Add(item.DatabaseKey, new WeakReference(item));
                return;
            }

            _items[item.DatabaseKey] = new WeakReference(item);
        }

        /// <summary>
        /// Fetches an item from the cache, or from the database when it is not loaded
        /// </summary>
        public T Fetch(long key)
        {
            DebugOut.WriteLine("DatabaseItemCache.Fetch", string.Format("Fetching {0} with key {1}", typeof(T), key));

            // A key whose item has been collected falls through to a database load, which then
            // replaces the dead entry.
            if (_items.ContainsKey(key))
            {
                if (_items[key].IsAlive)
                {
                    DebugOut.WriteLine("DatabaseItemCache.Fetch", string.Format("Key {0} found in cache", key));
                    return (T)_items[key].Target;
                }
            }

            DebugOut.WriteLine("DatabaseItemCache.Fetch", string.Format("Key {0} loaded from database", key));
            T item = GetItemFromDatabase(key);

            if (item != null)
            {
                if (!_items.ContainsKey(key))
                {
                    _items.Add(key, new WeakReference(item));
                }
                else
                {
                    _items[key] = new WeakReference(item);
                }

                return item;
            }

            // A missing item is never returned as null. It always ends in this exception.
            throw new ArgumentException(LORRIRIA.Properties.ExceptionsRes.UnableToFindItem);
        }
    }
}
