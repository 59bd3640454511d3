/*
 * Keeps an identity map from database key to item, so repeated fetches of one key return the same
 * in-memory instance while something else still references it. Entries are weak references, so the
 * store itself never keeps an item alive. Fetch returns a live cached item, or loads one through
 * the subclass's GetItemFromDatabase and caches it. Put saves through PutItemToDatabase, writes
 * the returned key onto the item and caches it under that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using LORRIRIA.Properties;


namespace LORRIRIA.Helper_Classes
{
    internal abstract class DataFetcherStore<T> where T : IHaveDatabaseKey
    {
        /// <summary>
        /// Dead weak references stay in the table until their key is fetched, updated or purged
        /// again.
        /// </summary>
        private Dictionary<long, WeakReference> _lookupTable = new Dictionary<long, WeakReference>();

        protected DataFetcherStore() {}

        public IEnumerable<T> LoadedItems
        {
            get { return _lookupTable.Values.Where(a => a.IsAlive).Select(a => (T)a.Target); }
        }

        public void Put(T t)
        {
            DebugOut.WriteLine("DataFetcher", string.Format("TypeToStore: {0}, Type: {1}", t, typeof(T)));
            // The key comes back from the subclass save and is assigned before Update, because
            // Update files the item under DatabaseKey.
            long recKey = PutItemToDatabase(t);
            t.DatabaseKey = recKey;
            Update(t);
        }

        public T Fetch(IHaveDatabaseKey t)
        {
            return Fetch(t.DatabaseKey);
        }

        /// <summary>
        /// Removes only the cache entry; the stored record is untouched.
        /// </summary>
        public void Purge(T t)
        {
            if (_lookupTable.ContainsKey(t.DatabaseKey))
            {
                bool purged = _lookupTable.Remove(t.DatabaseKey);
            }
        }

        public void Update(T t)
        {
            if (!_lookupTable.ContainsKey(t.DatabaseKey))
            {
                _lookupTable.Add(t.DatabaseKey, new WeakReference(t));
            }
            else
            {
                // Replaces the reference so that this instance becomes the one later fetches
                // return.
                _lookupTable[t.DatabaseKey] = new WeakReference(t);
            }
        }

        public T Fetch(long key)
        {
            DebugOut.WriteLine("DataFetcher", string.Format("Type: {0}, Key: {1}", typeof(T), key));
            if (_lookupTable.ContainsKey(key) && _lookupTable[key].IsAlive)
            {
                DebugOut.WriteLine("DataFetcher", string.Format("Returning object in memory: {0}", key));
                return (T)_lookupTable[key].Target;
            }
            DebugOut.WriteLine("DataFetcher", string.Format("Fetching from DB: {0}", key));
            T t = GetItemFromDatabase(key);
            if (t != null)
            {
                if (!_lookupTable.ContainsKey(key))
                {
                    _lookupTable.Add(key, new WeakReference(t));
                }
                else
                {
                    _lookupTable[key] = new WeakReference(t);
                }
                return t;
            }

            // Reached when the subclass returns null for the key.
            throw new ArgumentException(ExceptionsRes.UnableToFindItem);
        }

        protected abstract T GetItemFromDatabase(long key);

        protected abstract long PutItemToDatabase(T t);
    }
}
