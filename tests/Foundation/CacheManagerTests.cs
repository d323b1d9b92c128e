/*
 * Exercises CacheManager over its memory tier and both disk implementations, each built on a fresh
 * temporary folder by NewCache. It also checks the attribute list's stream format used by the disk
 * cache. Items are addressed by an object type, a key and five numbers, and a lookup that differs
 * in any one of them misses. Disk-tier tests pass CacheType.Disk explicitly; the others use the
 * Add overload without it. Tests whose effects may arrive after the call returns poll for up to
 * ten seconds before asserting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Cache;
using Xunit;

namespace Tests.Foundation
{
    public class CacheManagerTests
    {
        /// <summary>
        /// Each cache gets its own random folder, so no two tests share disk files. The memory tier
        /// is CacheInMemoryBase in every cache built here.
        /// </summary>
        private static CacheManager NewCache(string diskImplementation)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return new CacheManager(diskImplementation, "CacheInMemoryBase", dir);
        }

        [Fact]
        public void MemoryCacheStoresReturnsAndRemovesAnItem()
        {
            using (CacheManager cache = NewCache("CacheInDiskStrip"))
            {
                object data = new object();
                // Added without a CacheType, the item is expected back as the very same instance,
                // so Assert.Same is used rather than an equality check.
                Assert.True(cache.Add(CacheObjectTypes.TagInfo, "PRODUCT", data, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1)));
                Assert.Same(data, cache.Get(CacheObjectTypes.TagInfo, "PRODUCT", 0, 0, 0, 0, 0));
                // Changing only the first number after the key gives a miss, which shows that this
                // number is part of the item's identity.
                Assert.Null(cache.Get(CacheObjectTypes.TagInfo, "PRODUCT", 1, 0, 0, 0, 0));
                Assert.True(cache.Remove(CacheObjectTypes.TagInfo, "PRODUCT", 0, 0, 0, 0, 0));
                Assert.Null(cache.Get(CacheObjectTypes.TagInfo, "PRODUCT", 0, 0, 0, 0, 0));
            }
        }

        [Theory]
        [InlineData("CacheInDiskStrip", "CacheManagerDiskStrip")]
        [InlineData("CacheInFileBlocks", "CacheManagerFileBlocks")]
        public void DiskCacheStoresReturnsAndRemovesAnItem(string diskImplementation, string implementationType)
        {
            using (CacheManager cache = NewCache(diskImplementation))
            {
                // The constructor's disk implementation name is reported back under a different
                // type name, which is the one checked here.
                Assert.Equal(implementationType, cache.GetDiskCacheType());
                ArrayList data = new ArrayList { "first", 2, 3.5 };
                // CacheType.Disk places the item on disk only, as the two counters below confirm:
                // one item on disk and none in memory.
                Assert.True(cache.Add(CacheObjectTypes.BsCollection, "42", data, 5, 1, 0, 0, 0, 1, DateTime.Now.AddDays(1), CacheType.Disk));
                Assert.Equal(1, cache.TotalItemsOnDisk);
                Assert.Equal(0, cache.TotalItemsInMemory);
                ArrayList read = (ArrayList)cache.Get(CacheObjectTypes.BsCollection, "42", 5, 1, 0, 0, 0);
                // The list read from disk is compared element by element. Its string, int and
                // double values must all survive the round trip.
                Assert.Equal(data.ToArray(), read.ToArray());
                Assert.True(cache.Remove(CacheObjectTypes.BsCollection, "42", 5, 1, 0, 0, 0));
                Assert.Null(cache.Get(CacheObjectTypes.BsCollection, "42", 5, 1, 0, 0, 0));
                // Once the item is gone, a second Remove of the same address returns false.
                Assert.False(cache.Remove(CacheObjectTypes.BsCollection, "42", 5, 1, 0, 0, 0));
            }
        }

        [Fact]
        public void ExpiredItemIsNotReturned()
        {
            using (CacheManager cache = NewCache("CacheInDiskStrip"))
            {
                // The expiry is already one second in the past when the item is added, so Get must
                // treat the item as absent.
                cache.Add(CacheObjectTypes.Product, "1", "old", 0, 0, 0, 0, 0, 1, DateTime.Now.AddSeconds(-1));
                Assert.Null(cache.Get(CacheObjectTypes.Product, "1", 0, 0, 0, 0, 0));
            }
        }

        [Fact]
        public void RemoveAllByObjectTypeDropsOnlyThatType()
        {
            using (CacheManager cache = NewCache("CacheInDiskStrip"))
            {
                cache.Add(CacheObjectTypes.Product, "1", "product", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
                cache.Add(CacheObjectTypes.Category, "1", "category", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
                // The Category item uses the same key, "1", and must survive, so removal goes by
                // object type and not by key alone.
                Assert.True(cache.RemoveAllByObjectType(CacheObjectTypes.Product));
                Assert.Null(cache.Get(CacheObjectTypes.Product, "1", 0, 0, 0, 0, 0));
                Assert.Equal("category", cache.Get(CacheObjectTypes.Category, "1", 0, 0, 0, 0, 0));
            }
        }

        [Fact]
        public void MemoryCacheShrinksBelowItsCapacity()
        {
            using (CacheManager cache = NewCache("CacheInDiskStrip"))
            {
                // With a capacity of 50 and 60 items added, the cache has to trim itself. The loop
                // waits up to ten seconds because the trimming may finish after Add has returned.
                cache.MaxCacheMemoryCapacity = 50;
                for (int i = 0; i < 60; i++)
                    cache.Add(CacheObjectTypes.Product, i.ToString(), i, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
                Stopwatch watch = Stopwatch.StartNew();
                while (cache.TotalItemsInMemory >= 50 && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(50);
                // The range 1 to 49 requires the count to fall below the capacity without the
                // cache being emptied.
                Assert.InRange(cache.TotalItemsInMemory, 1, 49);
            }
        }

        [Theory]
        [InlineData("CacheInDiskStrip", CacheType.Memory)]
        [InlineData("CacheInDiskStrip", CacheType.Disk)]
        [InlineData("CacheInFileBlocks", CacheType.Disk)]
        public void CapacityChangeResetsTheItemCount(string diskImplementation, CacheType cacheType)
        {
            using (CacheManager cache = NewCache(diskImplementation))
            {
                Assert.True(cache.Add(CacheObjectTypes.Product, "1", "data", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1), cacheType));
                // Raising a capacity by 100 is expected to drop the stored item and reset the
                // count of the tier it was added to.
                if (cacheType == CacheType.Memory)
                    cache.MaxCacheMemoryCapacity = cache.MaxCacheMemoryCapacity + 100;
                else
                    cache.MaxCacheDiskCapacity = cache.MaxCacheDiskCapacity + 100;
                Assert.Null(cache.Get(CacheObjectTypes.Product, "1", 0, 0, 0, 0, 0));
                Assert.Equal(0, cacheType == CacheType.Memory ? cache.TotalItemsInMemory : cache.TotalItemsOnDisk);
            }
        }

        [Theory]
        [InlineData("CacheInDiskStrip")]
        [InlineData("CacheInFileBlocks")]
        public void ClearCacheEmptiesBothTiersAndKeepsWorking(string diskImplementation)
        {
            using (CacheManager cache = NewCache(diskImplementation))
            {
                cache.Add(CacheObjectTypes.Product, "1", "memory", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
                cache.Add(CacheObjectTypes.Product, "2", "disk", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1), CacheType.Disk);
                cache.ClearCache();
                Assert.Null(cache.Get(CacheObjectTypes.Product, "1", 0, 0, 0, 0, 0));
                // the disk strip removes its items on a background thread
                Stopwatch watch = Stopwatch.StartNew();
                while (cache.Get(CacheObjectTypes.Product, "2", 0, 0, 0, 0, 0) != null && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(50);
                Assert.Null(cache.Get(CacheObjectTypes.Product, "2", 0, 0, 0, 0, 0));
                // Adding to disk again after ClearCache shows that the emptied disk tier is still
                // usable.
                Assert.True(cache.Add(CacheObjectTypes.Product, "3", "after", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1), CacheType.Disk));
                Assert.Equal("after", cache.Get(CacheObjectTypes.Product, "3", 0, 0, 0, 0, 0));
            }
        }

        // A collection's cached attribute list is written to the disk cache's streams and read back
        // whole, or from an index on through the index stream.
        [Fact]
        public void AttributesListIsReadBackFromItsStreams()
        {
            ObjectAttributesList list = new ObjectAttributesList();
            list.Add(new ObjectAttributes(new SessionAttributes { IDSession = 1 }));
            list.Add(new ObjectAttributes(new SessionAttributes { IDSession = 2 }));
            MemoryStream data = new MemoryStream(), index = new MemoryStream();
            int startIndex, countIndexes;
            // SaveToStream fills both the data stream and the index stream. The startIndex and
            // countIndexes it returns are not checked here.
            list.SaveToStream(data, index, out startIndex, out countIndexes);

            data.Position = 0;
            // Read from the data stream alone, the whole list comes back, and the second entry's
            // primary key is expected to equal its IDSession, 2.
            ObjectAttributesList whole = new ObjectAttributesList(data);
            Assert.Equal(2, whole.Count);
            Assert.Equal(2, whole[1].Attributes.GetPrimaryKey());
            data.Position = 0;
            // Reading one entry from index 1 through the index stream keeps list positions: slot 0
            // stays null and slot 1 holds the second entry.
            ObjectAttributesList part = new ObjectAttributesList(data, index, 1, 1);
            Assert.Null(part[0]);
            Assert.Equal(2, part[1].Attributes.GetPrimaryKey());
        }

        [Fact]
        public void EmptyCacheStoresNothing()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // With CacheEmpty for both tiers, Add returns false and Get misses. The folder is not
            // created beforehand in this test.
            using (CacheManager cache = new CacheManager("CacheEmpty", "CacheEmpty", dir))
            {
                Assert.False(cache.Add(CacheObjectTypes.Product, "1", "data", 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1)));
                Assert.Null(cache.Get(CacheObjectTypes.Product, "1", 0, 0, 0, 0, 0));
            }
        }
    }
}
