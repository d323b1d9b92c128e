/*
 * Shrinks the disk-strip cache in passes until its item count drops below the configured limit.
 * Each pass works on a snapshot of the items and sets a removal quota from the snapshot size. It
 * removes expired items first, then scores the rest and removes entries from the front of the
 * sorted list until the quota is used up. Another pass runs only if the previous one removed
 * something and the count is still at or above the limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.Hosting;

namespace Quaretix.InShop.Misc.Cache.CacheInDiskStrip
{
    internal class ShrinkDiskStrip : ShrinkBase
    {

        public ShrinkDiskStrip(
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
        /// Same pass structure as the file-block shrink, with only the score formula different.
        /// </summary>
        public override void DoShrink(
            LockHashTables Items,
            CacheSharedObjects SharedObjects,
            CacheSettings Settings,
            d_CountItems CountItems,
            d_RemoveCacheItem RemoveItem,
            d_Stopped Stopped)
        {
            // Set by either removal loop. The loop condition needs it, so a pass that removes
            // nothing ends the shrink even if the limit is still exceeded.
            bool removedAny;
            do
            {
                removedAny = false;
                // Each pass gets its own tracer, which the finally block flushes.
                CacheTracer tracer = null;
                tracer = new CacheTracer(SharedObjects.CacheLogToFile, true);
                tracer.Add("Start ShrinkDiskCache");

                Stopwatch timer = Stopwatch.StartNew();

                try
                {
                    SharedObjects.CacheCurrentStateAndStatistics.SuccessToTracer(tracer);

                    if (!Settings.CacheEnabled.Bool)
                    {
                        tracer.Add("Finish ShrinkDiskCache (not enabled)");
                        // Leaves the do-while loop, but the finally block still records timing and
                        // flushes the tracer.
                        break;
                    }

                    SharedObjects.CacheCurrentStateAndStatistics.LastTimeShrinkCache.DateTime = DateTime.Now;
                    SharedObjects.CacheCurrentStateAndStatistics.ShrinkCounter.Inc();
                    Hashtable clonedItems = Items.Clone();
                    // Integer division can give zero for small caches. For example, 40 items with
                    // a RemoveFactor of 1 gives 40 / 100 = 0, which Math.Max raises to 1.
                    int removeCounter = Math.Max(1, clonedItems.Count * Settings.RemoveFactor / 100);
                    // A single time budget for the whole pass. Each RemoveItem call receives it by
                    // ref and may reduce it.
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

                    for (int i = 0; i < allKeysOfExpired.Count; i++)
                    {
                        if (i % 100 == 0 && Stopped()) // preruseni, po zavreni WS
                        {
                            // The return still runs the finally block, so an interrupted pass is
                            // timed and logged.
                            return;
                        }
                        // Dropping the key from the snapshot keeps expired items out of the
                        // scoring below.
                        clonedItems.Remove(allKeysOfExpired[i]);
                        if (RemoveItem((string)allKeysOfExpired[i], ref timeout, tracer))
                        {
                            removedAny = true;
                            // Only expired removals reduce the quota. If the quota reaches zero or
                            // less, the scored loop below makes no iterations.
                            removeCounter--;
                        }
                    }

                    allKeysOfExpired = null; // precute pamet - vic strcit item nez cist

                    // Scoring is skipped when removing expired items alone brought the count below
                    // the limit.
                    if ((Settings.MaxCountItem > 0 && CountItems() < Settings.MaxCountItem) || !Settings.CacheEnabled.Bool)
                    {
                        tracer.Add("Finish ShrinkDiskCache (shrink not needed)");
                        break;
                    }

                    ArrayList sortedValues = GetSortedScoreArayList(clonedItems, Settings.ShrinkPriorityWeightItem, Settings.ShrinkUsageWeightItem);
                    // The list is sorted by score, so the first entries are the ones removed. The
                    // loop stops at the remaining quota or at the end of the list.
                    for (int i = 0; i < removeCounter && i < sortedValues.Count; i++)
                    {
                        if (i % 100 == 0 && Stopped()) // preruseni, po zavreni WS
                        {
                            return;
                        }
                        // A removal counts only when RemoveItem returns true. A failed removal
                        // still uses up one quota slot.
                        if (RemoveItem(((ShrinkCacheItemInfo)sortedValues[i]).Key, ref timeout, tracer))
                        {
                            removedAny = true;
                        }
                    }
                }
                catch (Exception x)
                {
                    // An exception ends only the current pass. removedAny keeps whatever value it
                    // had, and the loop condition decides whether another pass runs.
                    tracer.Add("Shrink disk errorMessage: " + x.Message);
                    tracer.Add("Shrink disk errorStackTrace: " + x.StackTrace);
                }
                finally
                {
                    double elapsedMilliseconds = timer.ElapsedMilliseconds;
                    SharedObjects.CacheCurrentStateAndStatistics.ShrinkTimeDistribution.Add((int)elapsedMilliseconds);

                    // This count is taken after the removals, so it shows what the next loop check
                    // will see.
                    tracer.Add(String.Format("Počet záznamů v disk cache {0} po shrinku", CountItems()));

                    tracer.Add("Finish ShrinkDiskCache");
                    tracer.Flush();
                }

            } while (removedAny && Settings.MaxCountItem > 0 && CountItems() >= Settings.MaxCountItem && Settings.CacheEnabled.Bool);
       
        }

        /// <summary>
        /// Values that are null or not a CacheItem are skipped. The order of the result comes
        /// entirely from ShrinkCacheScoreComparer.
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
        /// Logarithmic score: 10 * log2(access count * UsageWeight + 1) * (10 - Priority +
        /// PriorityWeight). For example, 7 accesses, a usage weight of 1, priority 5 and a weight
        /// of 0 give 10 * 3 * 5 = 150. A never-accessed item scores 0 before the freshness bonus.
        /// Items less than 5 minutes old get 5 extra points per remaining second.
        /// </summary>
        private int getShrinkItemScore(CacheItem item, int PriorityWeight, int UsageWeight)
        {
            // If Priority is greater than 10 + PriorityWeight, the multiplier becomes negative, so
            // frequently accessed items of that kind get lower scores.
            int retVal = (int)Math.Round((10 * Math.Log((item.AccessedCounter.Int * UsageWeight) + 1, 2) * (10 - item.Priority + PriorityWeight)));
            TimeSpan dif = DateTime.Now - item.AddedOn.DateTime;
            // The remaining seconds are rounded before being multiplied. For example, an item
            // 299.6 s old gets round(0.4) * 5 = 0.
            if (dif.TotalSeconds < 60 * 5) retVal += (int)(Math.Round(60 * 5 - dif.TotalSeconds) * 5);
            return retVal;
        }
    }
}
