using System;
using System.Collections.Generic;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// DatabaseItemStore, the cache the database stores (datasets, view states, reports) share: an item
    /// put is keyed by what the database gives back and fetched from the cache while it lives; a key the
    /// database lacks is an error.
    /// </summary>
    public class DatabaseItemStoreTests
    {
        sealed class Item : IHaveDatabaseKey
        {
            public long DatabaseKey { get; set; }
        }

        sealed class Store : DatabaseItemStore<Item>
        {
            public readonly Dictionary<long, Item> Rows = new Dictionary<long, Item>();
            public int Reads;

            protected override Item GetItemFromDatabase(long key)
            {
                Reads++;
                Item item;
                return Rows.TryGetValue(key, out item) ? item : null;
            }

            protected override long PutItemToDatabase(Item item)
            {
                long key = Rows.Count + 41;
                Rows.Add(key, item);
                return key;
            }
        }

        [Fact]
        public void APutItemTakesTheDatabaseKeyAndIsFetchedFromTheCache()
        {
            var store = new Store();
            var item = new Item();

            store.Put(item);

            Assert.Equal(41, item.DatabaseKey);
            Assert.Same(item, store.Fetch(41));
            Assert.Equal(0, store.Reads);
        }

        [Fact]
        public void APurgedItemIsReadAgainAndAMissingKeyThrows()
        {
            var store = new Store();
            var item = new Item();
            store.Put(item);

            store.Purge(item);

            Assert.Same(item, store.Fetch(41));
            Assert.Equal(1, store.Reads);
            Assert.Throws<ArgumentException>(() => store.Fetch(7));
        }
    }
}
