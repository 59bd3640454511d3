/*
 * Caches database-backed items by DatabaseKey through weak references, so a loaded object is
 * shared while something else holds it and is reloaded once it has been collected. Subclasses
 * supply the database read and write. Put writes the item and then registers it, and Fetch checks
 * the cache before falling back to the database read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using VelleNix;

using LORRIRIA.Properties;

namespace LORRIRIA.Helper_Classes
{
    internal abstract class DataFetcherStore<T> where T : IHaveDatabaseKey
    {
        protected abstract T GetItemFromDatabase(long id);
        protected abstract long PutItemToDatabase(T t);

        /// <summary>
        /// Weak references let the cache avoid keeping items alive. Dead entries stay in the
        /// dictionary until they are replaced or purged.
        /// </summary>
        private Dictionary<long, WeakReference> items = new Dictionary<long, WeakReference>();

        protected DataFetcherStore() {}

        public IEnumerable<T> LoadedItems
        {
            get
            {
                // Entries whose targets have been collected are skipped.
                return items.Values.Where(a => a.IsAlive).Select(a => (T)a.Target);
            }
        }

        public void Put(T t)
        {
            DebugOut.WriteLine(DebugLevel.Debug, string.Format(MasterRes.PuttingItemToStore, t, typeof(T)));
            // The key returned by the write is assigned before Update, because the cache is
            // indexed by DatabaseKey.
            long id = PutItemToDatabase(t);
            t.DatabaseKey = id;
            Update(t);
        }

        public T Fetch(IHaveDatabaseKey ihdk)
        {
            return Fetch(ihdk.DatabaseKey);
        }

        /// <summary>
        /// Only the cache entry is dropped, and no database method is called.
        /// </summary>
        public void Purge(T t)
        {
            if (items.ContainsKey(t.DatabaseKey))
            {
                bool success = items.Remove(t.DatabaseKey);
            }
        }

        /// <summary>
        /// Adds or replaces the entry, so this instance becomes the cached object for its key.
        /// </summary>
        public void Update(T t)
        {
            if (!items.ContainsKey(t.DatabaseKey))
            {
                items.Add(t.DatabaseKey, new WeakReference(t));
            }
            else
            {
                items[t.DatabaseKey] = new WeakReference(t);
            }
        }

        public T Fetch(long id)
        {
            DebugOut.WriteLine(DebugLevel.Debug, 
                string.Format(MasterRes.FetchingItemFromStore, typeof(T), id));
            
            // A key whose target has been collected counts as a miss and is reloaded.
            if (items.ContainsKey(id) && items[id].IsAlive)
            {
                DebugOut.WriteLine(DebugLevel.Debug, string.Format(MasterRes.ItemStoreFetchHit,id));

                return (T)items[id].Target;
            }
            else
            {
                DebugOut.WriteLine(DebugLevel.Debug, string.Format("Item Fetcher Cache Miss! ({0})",id));
                
                T item = GetItemFromDatabase(id);

                if (item != null)
                {
                    if (!items.ContainsKey(id))
                    {
                        items.Add(id, new WeakReference(item));
                    }
                    else
                    {
                        items[id] = new WeakReference(item);
                    }
                        
                    return item;
                }
                else
                {
                    // A null from the database raises an exception instead of being cached.
                    throw new ArgumentException(ExceptionsRes.UnableToFindItem);
                }
            }
        }
    }
}
