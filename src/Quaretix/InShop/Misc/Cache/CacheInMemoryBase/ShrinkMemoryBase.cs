using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
namespace Quaretix.InShop.Misc.Cache.CacheInMemoryBase
{
    /// <summary>
    /// Implementace metod pro shrink v memory casi
    /// </summary>
    class ShrinkMemoryBase : ShrinkBase
    {
        public ShrinkMemoryBase(CacheSharedObjects sharedObjects, CacheSettings settings, d_CountItems countItems, d_RemoveCacheItem removeItem)  
            : base(sharedObjects, settings, countItems, removeItem )
        {    
        }

        /// <summary>
        /// Provede shrink cache, dle setting a urceny pocet zaznamu
        /// </summary>
        /// <param name="Items">Cache polozky</param>
        /// <param name="SharedObjects">Sdilene objekty</param>
        /// <param name="Settings">Cache nastaveni</param>
        /// <param name="CountItems">Delegatem implementovana metoda pro pocitani polozek</param>
        /// <param name="RemoveItem">Delegat pro implementaci vlastni metodz RemoveCacheItem</param>
        /// <param name="Stopped">Delegat pro informaci, ze je mozne preskocit shrink</param>
        public override void DoShrink(LockHashTables Items, CacheSharedObjects SharedObjects, CacheSettings Settings, d_CountItems CountItems, d_RemoveCacheItem RemoveItem, d_Stopped Stopped)
        {
            // Repeats whole shrink passes until the item count drops below MaxCountItem or caching
            // is disabled.
            while (true)
            {
                CacheTracer tracer = new CacheTracer(SharedObjects.CacheLogToFile, true);
                tracer.Add("Start ShrinkMemoryCache");
                Stopwatch watch = Stopwatch.StartNew();
                try
                {        
                    // The hit rate is logged before every pass, including a pass that ends early
                    // because caching is disabled.
                    SharedObjects.CacheCurrentStateAndStatistics.SuccessToTracer(tracer);

                    int timeout;

                    // Je vypnute cachovani, neni nutny shrink
                    if (!Settings.CacheEnabled.Bool)
                    {
                        tracer.Add("Finish ShrinkMemoryCache (not enabled)");
                        break;
                    }

                    SharedObjects.CacheCurrentStateAndStatistics.LastTimeShrinkCache.DateTime = DateTime.Now;
                    SharedObjects.CacheCurrentStateAndStatistics.ShrinkCounter.Inc();
                                        
                    // Nakopiruji celou hashtabulku, jelikoz manipuluji s polozkou cache (RemoveCacheItem)
                    Hashtable copyItems = Items.Clone();

                    // Vypocet poctu zaznamu, ktere vypadnou. Nejprve tech starsich jak 1 cyklus, takze 
                    // to muze byt vice nez je pozadovano
                    int countItems = Math.Max(1, copyItems.Count * Settings.RemoveFactor / 100);

                    // Vypocet nastaveni timeout na remove 1 polozky, abych mel sumaticni cas v Trace
                    timeout = countItems * Settings.TimeoutLockRemove;

                    ArrayList removeArray = new ArrayList(copyItems.Count);

                    //Priprava pole klicu ktere chci smazat z cache
                    foreach (string key in copyItems.Keys)
                    {
                        CacheItem item = (CacheItem)copyItems[key];
                        if (item != null
                            && item.InvalidateTime.DateTime < DateTime.Now)
                        {
                            // Polozku pridam do pole na odstraneni na nejkratsi dobu
                            removeArray.Add(key);
                        }
                    }

                    // Provedu odstraneni polozek z cache
                    for (int i = 0; i < removeArray.Count; i++)
                    {
                        // Pocitam s tim, ze Stopped bude obsahovat nejakou jednodu formu synchronizace
                        // Chci to volat co nejcasteji, vzhledem k tomu, ze cela hashtable je v memory
                        // nemel by spuang to drzet
                        if (i % 100 == 0 && Stopped()) return;

                        // Vyhozeni klice z docasne tabulky nakopirovanych hodnot
                        copyItems.Remove(removeArray[i]);
                        // Samotne odstraneni z cache
                        if (RemoveItem((string)removeArray[i], ref timeout, tracer))
                            countItems--;

                    }
                    removeArray = null;

                    // Pokud pocet objektu v cache je mensi nez pozadovany pocet objektu, nebo je vypnuta cache, ukoncuji smycku
                    if (Settings.MaxCountItem <= 0 || CountItems() < Settings.MaxCountItem || !Settings.CacheEnabled.Bool)
                    {
                        tracer.Add("Finish ShrinkMemoryCache (shrink not needed)");
                        break;
                    }

                    // Jelikoz nebylo smazano dostatek zaznamu, je nutne smazat doplnit smazani dalsich objektu
                    ArrayList sortedKeysArray = GetSortedScoreArayList(copyItems, Settings.ShrinkPriorityWeightItem, Settings.ShrinkUsageWeightItem);

                    // Provedu odstraneni polozek z cache
                    for (int i = 0; i < countItems && i < sortedKeysArray.Count; i++)
                    {
                        // Pocitam s tim, ze Stopped bude obsahovat nejakou jednodu formu synchronizace
                        // Chci to volat co nejcasteji, vzhledem k tomu, ze cela hashtable je v memory
                        // nemel by spuang to drzet
                        if (i % 100 == 0 && Stopped()) return;
                        // Samotne odstraneni z cache
                        RemoveItem(((ShrinkCacheItemInfo)sortedKeysArray[i]).Key, ref timeout, tracer);
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged but not rethrown; the loop then goes on to its normal exit
                    // check.
                    tracer.Add("Shrink memory errorMessage: " + ex.Message);
                    tracer.Add("Shrink memory errorStackTrace: " + ex.StackTrace);
                }
                finally
                {
                    // Zastavim cas
                    double ms = watch.ElapsedMilliseconds;

                    // Rozdeleni casu cachovani
                    SharedObjects.CacheCurrentStateAndStatistics.ShrinkTimeDistribution.Add((int)ms);
                    // CountItems runs again here, after the work in the pass is done.
                    tracer.Add(String.Format("Počet záznamů v memory cache {0} po shrinku", CountItems()));
                    tracer.Add("Finish ShrinkMemoryCache");
                    tracer.Flush();
                }
                // Kontrola, zda je do poctu v cache, jinak se jde jeste jednou
                if (Settings.MaxCountItem <= 0 || CountItems() < Settings.MaxCountItem || !Settings.CacheEnabled.Bool)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Metoda serazene pole secte podle hodnoty prvku score. 
        /// </summary>
        /// <param name="items">Cache pole prvku, ktere chci seradit</param>
        /// <returns>Arraylist keys serazenych podle nasetovane hodnoty</returns>
        public ArrayList GetSortedScoreArayList(Hashtable items , int ShrinkPriorityWeightItem, int ShrinkUsageWeightItem)
        {
            // Capacita nastavena na maximum z celeho arraylistu
            ArrayList sortedKeys = new ArrayList(items.Count);
            foreach (string key in items.Keys)
            {
                CacheItem item = items[key] as CacheItem;
                if ( item != null)
                {
                    // Pridam tak akorat slot, ktery chci
                    sortedKeys.Add(new ShrinkCacheItemInfo(key, getShrinkItemScore(item, ShrinkPriorityWeightItem, ShrinkUsageWeightItem)));
                }                               
            }
            // Provedu seradeni pole "sortedKeys" pole dle vlastni implementace pole ICompare, metoda Compare
            sortedKeys.Sort(new ShrinkCacheScoreComparer());

            // Vratim serazeny prvek podle scory, diky delegate pole je tak akorat, tak hodim rovnou do parametru funkce
            return sortedKeys;
        }

        /// <summary>
        /// Metoda vytvoreni skore - odtud plyne oblibenost kolika se bloky cache bude shrinkovat
        /// </summary>
        /// <param name="item">CacheItem, u ktereho pocitam skore</param>
        /// <returns>Celociselna hodnota skore</returns>
        private int getShrinkItemScore(CacheItem item , int PriorityWeight, int UsageWeight)
        {
            try
            {
                // A score of 10 * log2(accesses * UsageWeight + 1) * (10 - Priority +
                // PriorityWeight). With 3 accesses, UsageWeight 1, Priority 5 and PriorityWeight
                // 0, this gives 10 * 2 * 5 = 100. A Priority above 10 + PriorityWeight makes the
                // score negative.
                int score = (int)Math.Round(10 * Math.Log(item.AccessedCounter.Int * UsageWeight + 1, 2) * (10 - item.Priority + PriorityWeight));

                // Vyhoda elementy, ktere jsou nove pridany, jelikoz asi budu jeste pouzivat pro vypocet nejake cache
                // na konzistenci atd.
                TimeSpan ts = DateTime.Now - item.AddedOn.DateTime;
                // Items added less than 30 s ago get a bonus of up to 60 points, which shrinks
                // linearly as they age, so new entries are kept.
                if (ts.TotalSeconds < 30) score += (int)(Math.Round(30 - ts.TotalSeconds)) * 2;
                return score;
            }
            catch (OverflowException )
            {
                // The int cast can throw OverflowException only under checked arithmetic, and the
                // item then gets the top score so it is removed last.
                return Int32.MaxValue;
            }
        }
    }
}
