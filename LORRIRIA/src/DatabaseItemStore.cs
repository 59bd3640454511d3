/*
 * Base for keyed stores backed by a database that keep an identity cache of weak references. Fetch
 * returns the cached instance while it is still alive. Otherwise it loads through
 * GetItemFromDatabase and caches the result. Put saves through PutItemToDatabase, writes the
 * returned key onto the item and caches it. Once nothing else holds an item, it can be collected,
 * and the next Fetch reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;

namespace LORRIRIA
{
    internal abstract class DatabaseItemStore<T> where T : IHaveDatabaseKey
    {
        private Dictionary<long, WeakReference> cache = new Dictionary<long, WeakReference>();

        protected DatabaseItemStore()
        {
        }

        protected abstract T GetItemFromDatabase(long key);

        protected abstract long PutItemToDatabase(T item);

        public IEnumerable<T> LoadedItems
        {
            get
            {
                // The query is lazy, so liveness is tested when the caller enumerates, not when
                // the property is read.
                var valCol = cache.Values;

                return valCol.Where((WeakReference reference) => reference.IsAlive)
                    .Select((WeakReference reference) => (T)reference.Target);
            }
        }

        public void Put(T item)
        {
            DebugOut.WriteLine(StringResolver.GetString(1311446639), string.Format(StringResolver.GetString(1311446682), item, typeof(T)));
            var putItemToDatabase = PutItemToDatabase(item);
            // The key must be assigned before Update, because the cache is indexed by DatabaseKey.
            item.DatabaseKey = putItemToDatabase;
            Update(item);
        }

        /// <summary>
        /// Accepts any keyed object, not only T, and looks it up by its key alone.
        /// </summary>
        public T Fetch(IHaveDatabaseKey item)
        {
            return Fetch(item.DatabaseKey);
        }

        public void Purge(T item)
        {
            // Only drops the cache entry. The database copy is untouched and the next Fetch
            // reloads it.
            if (cache.ContainsKey(item.DatabaseKey))
            {
                cache.Remove(item.DatabaseKey);
            }
        }

        public void Update(T item)
        {
            // A reference that is dead or points to another instance is replaced, so the cache
            // always points at the latest object given for that key.
            if (cache.ContainsKey(item.DatabaseKey))
            {
                cache[item.DatabaseKey] = new WeakReference(item);
                return;
            }

            cache.Add(item.DatabaseKey, new WeakReference(item));
        }

        public T Fetch(long item)
        {
            DebugOut.WriteLine(StringResolver.GetString(1311446690), string.Format(StringResolver.GetString(1311446737), typeof(T), item));

            if (cache.ContainsKey(item) && cache[item].IsAlive)
            {
                DebugOut.WriteLine(StringResolver.GetString(1311446690), string.Format(StringResolver.GetString(1311446780), item));
                return (T)cache[item].Target;
            }

            DebugOut.WriteLine(StringResolver.GetString(1311446690), string.Format(StringResolver.GetString(1311446298), item));
            var itemFromDatabase = this.GetItemFromDatabase(item);
            // A null result from the database is not cached and ends in the ArgumentException
            // below.
            if (itemFromDatabase != null)
            {
                // A dead reference may still sit under this key, so it is overwritten rather than
                // added.
                if (!cache.ContainsKey(item))
                {
                    cache.Add(item, new WeakReference(itemFromDatabase));
                }
                else
                {
                    cache[item] = new WeakReference(itemFromDatabase);
                }

                return itemFromDatabase;
            }

            throw new ArgumentException(Properties.ExceptionsRes.UnableToFindItem);
        }
    }
}
