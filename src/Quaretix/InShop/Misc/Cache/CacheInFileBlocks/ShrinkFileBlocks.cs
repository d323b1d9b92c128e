/*
 * Trims the file-block cache in passes that ShrinkBase runs on its worker thread. Each pass first
 * deletes expired entries. If the item count is still at or above the limit, it then deletes
 * further entries in the order of a score built from priority, usage and age. All deletions go
 * through the RemoveItem delegate and share one timeout budget. The Stopped delegate is polled so
 * that a host shutdown can end the work early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    internal class ShrinkFileBlocks : ShrinkBase
    {
        public ShrinkFileBlocks(
            CacheSharedObjects sharedObjects,
            CacheSettings settings,
            d_CountItems countItems,
            d_RemoveCacheItem removeItem) :

            base(
            sharedObjects,
            settings,
            countItems,
            removeItem)
        {
        }

        /// <summary>
        /// Repeats one pass at a time until the item count is below MaxCountItem or the cache is
        /// disabled. A MaxCountItem of zero or less means no limit, so only a single pass runs.
        /// Each pass first removes expired items and then the lowest-scoring
        /// ones.
        /// </summary>
        public override void DoShrink(LockHashTables Items, CacheSharedObjects SharedObjects, CacheSettings Settings, d_CountItems CountItems, 
            d_RemoveCacheItem RemoveItem, d_Stopped Stopped)
        {
            do
            {
                CacheTracer tracer = null;
                tracer = new CacheTracer(SharedObjects.CacheLogToFile, true);
                tracer.Add("Start ShrinkFileBlocks");

                Stopwatch timer = Stopwatch.StartNew();

                // A break or return inside the try still runs the finally block, so every pass,
                // even an interrupted one, records its time and flushes its log.
                try
                {
                    SharedObjects.CacheCurrentStateAndStatistics.SuccessToTracer(tracer);
                    if (!Settings.CacheEnabled.Bool)
                    {
                        tracer.Add("Finish ShrinkFileBlocks (not enabled)");
                        break;
                    }

                    SharedObjects.CacheCurrentStateAndStatistics.LastTimeShrinkCache.DateTime = DateTime.Now;
                    SharedObjects.CacheCurrentStateAndStatistics.ShrinkCounter.Inc();

                    // Iterates the Hashtable returned by Items.Clone rather than Items itself.
                    // Expired keys are also removed from it, so the scoring step below skips them.
                    Hashtable clonedItems = Items.Clone();
                    // Each pass removes at least one item. For example, 250 items with
                    // RemoveFactor 10 give 25; 5 items give 0 by integer division, which is raised
                    // to 1. The timeout budget scales with that count and is passed by reference
                    // to every RemoveItem call, so all removals in the pass draw on it.
                    int removeCounter = Math.Max(1, clonedItems.Count * Settings.RemoveFactor / 100);
                    int timeout = removeCounter * Settings.TimeoutLockRemove;


                    ArrayList allKeysOfExpired = new ArrayList(clonedItems.Count);
                    foreach (string key in clonedItems.Keys)
                    {
                        CacheItem item = (CacheItem)clonedItems[key];
                        if (item != null && item.InvalidateTime.DateTime < DateTime.Now)
                        {
                            allKeysOfExpired.Add(key);
                        }
                    }

                    // Each successful expired removal counts against the quota, so the scored
                    // removal below takes only what remains. If the expired removals used up the
                    // whole quota, that loop does not run.
                    for (int i = 0; i < allKeysOfExpired.Count; i++)
                    {
                        // Stopped is polled at indices 0, 100, 200 and so on, and returning here
                        // ends the whole DoShrink, not just this pass.
                        if (i % 100 == 0 && Stopped()) // preruseni, po zavreni WS
                        {
                            return;
                        }
                        clonedItems.Remove(allKeysOfExpired[i]);
                        if (RemoveItem((string)allKeysOfExpired[i], ref timeout, tracer))
                        {
                            removeCounter--;
                        }
                    }

                    allKeysOfExpired = null; // precute pamet - vic strcit item nez cist

                    // When MaxCountItem is zero or less, the first part of this test is false, so
                    // scored removal runs unless caching is disabled.
                    if ((Settings.MaxCountItem > 0 && CountItems() < Settings.MaxCountItem) || !Settings.CacheEnabled.Bool)
                    {
                        tracer.Add("Finish ShrinkFileBlocks (shrink not needed)");
                        break;
                    }

                    ArrayList sortedValues = GetSortedScoreArayList(clonedItems, Settings.ShrinkPriorityWeightItem, Settings.ShrinkUsageWeightItem);
                    for (int i = 0; i < removeCounter && i < sortedValues.Count; i++)
                    {
                        if (i % 100 == 0 && Stopped()) // preruseni, po zavreni WS
                        {
                            return;
                        }
                        RemoveItem(((ShrinkCacheItemInfo)sortedValues[i]).Key, ref timeout, tracer);
                    }
                }
                catch (Exception x)
                {
                    tracer.Add("Shrink block errorMessage: " + x.Message);
                    tracer.Add("Shrink block errorStackTrace: " + x.StackTrace);
                }
                finally
                {
                    double elapsedMilliseconds = timer.ElapsedMilliseconds;
                    SharedObjects.CacheCurrentStateAndStatistics.ShrinkTimeDistribution.Add((int)elapsedMilliseconds);

                    tracer.Add(String.Format("Počet záznamů v block cache {0} po shrinku", CountItems()));
                    tracer.Add("Finish ShrinkFileBlocks");
                    tracer.Flush();
                }
      
            } while (Settings.MaxCountItem > 0 && CountItems() >= Settings.MaxCountItem && Settings.CacheEnabled.Bool);
      
        }




        /// <summary>
        /// Scores every non-null CacheItem in the table and sorts the list with
        /// ShrinkCacheScoreComparer. DoShrink removes entries from the front of the result.
        /// </summary>
        public ArrayList GetSortedScoreArayList(Hashtable items, int ShrinkPriorityWeightItem, int ShrinkUsageWeightItem)
        {
            ArrayList retVal = new ArrayList(items.Count);
            foreach (string key in items.Keys)
            {
                CacheItem item = items[key] as CacheItem;
                if (item != null)
                {
                    retVal.Add(new ShrinkCacheItemInfo(key, getShrinkItemScore(item, ShrinkPriorityWeightItem, ShrinkUsageWeightItem)));
                }
            }
            retVal.Sort(new ShrinkCacheScoreComparer());
            return retVal;
        }

        /// <summary>
        /// A lower Priority and more accesses both raise the score, and an item added less than
        /// five minutes ago gets a bonus that falls linearly to zero. Example: Priority 7, priority
        /// weight 2, 4 accesses, usage weight 3 and an age of 100 s give 3*2 + 4*3 = 18, plus (300
        /// - 100)*5 = 1000, for a score of 1018.
        /// </summary>
        private int getShrinkItemScore(CacheItem item, int ShrinkPriorityWeightItem, int ShrinkUsageWeightItem)
        {
            int retVal = ((10 - item.Priority) * ShrinkPriorityWeightItem) + (item.AccessedCounter.Int * ShrinkUsageWeightItem);
            TimeSpan dif = DateTime.Now - item.AddedOn.DateTime;
            if (dif.TotalSeconds < 60 * 5) retVal += (int)(Math.Round(60 * 5 - dif.TotalSeconds) * 5);
            return retVal;
        }



    }
}
