using System;
using System.Web;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Trida drzi statistiku cache o jeji implementaci (typu).
    /// </summary>
    public class CacheStateStatistics
    {
        #region Fields
        private string _nameImplementation;                                                 //Jmeno implementace

        // Cache GetData/AddCacheItem
        private LockLong _addCounterSuccess = new LockLong(0);                              //Pocet uspesnych AddCacheItem         
        private LockLong _addCounterUnSuccess = new LockLong(0);                            //Pocet neuspesnych AddCacheItem
        /// <summary>
        /// Each limit is an exclusive upper bound in milliseconds, so a 3 ms add lands in the
        /// bucket below 5; anything 500 or more lands in the extra overflow bucket.
        /// </summary>
        private DistributionCounter _addTimeDistribution = new DistributionCounter(new int[] { 1, 2, 5, 10, 20, 30, 40, 50, 100, 150, 200, 250, 500 });   //Rozdeleni pocetu a casu AddCacheItem

        // Cache AddCacheItem - (GetObject+GetData - AddCacheItem - Add_SQL)
        private LockLong _getCounterSuccess = new LockLong(0);                              //Pocet uspesnych GetObject + Add_SQL
        private LockLong _getCounterUnSuccess = new LockLong(0);                            //Pocet neuspesnych GetObject + Add_SQL
        /// <summary>
        /// Same bucket bounds as the add distribution, so the two distributions can be compared
        /// slot by slot.
        /// </summary>
        private DistributionCounter _getTimeDistribution = new DistributionCounter(new int[] { 1, 2, 5, 10, 20, 30, 40, 50, 100, 150, 200, 250, 500 });   //Rozdeleni pocetu a casu GetObject + Add_SQL

        // Cache RemoveCacheItem
        private LockLong _removeInternalCounter = new LockLong(0);                          //Pocet internal RemoveCacheItem
        private LockLong _removeCounterSuccess = new LockLong(0);                           //Pocet uspesnych RemoveCacheItem         
        private LockLong _removeCounterUnSuccess = new LockLong(0);                         //Pocet neuspesnych RemoveCacheItem
        /// <summary>
        /// This distribution has no 1 ms bound, so every time under 2 ms shares the first bucket.
        /// </summary>
        private DistributionCounter _removeTimeDistribution = new DistributionCounter(new int[] { 2, 5, 10, 20, 30, 40, 50, 100, 150, 200, 250, 500 });     // Rozdeleni pocetu a casu RemoveCacheItem

        // Cache ShrinkCache
        private LockLong _shrinkCounter = new LockLong(0);                                  //Pocet Shrink    
        /// <summary>
        /// Shrink runs far longer than single operations, so its bounds start at 100 ms and its
        /// overflow bucket holds everything from 5000 ms up.
        /// </summary>
        private DistributionCounter _shrinkTimeDistribution = new DistributionCounter(new int[] { 100, 250, 500, 1000, 1500, 2000, 2500, 5000 });         // Rozdeleni pocetu a casu Shrink  
        /// <summary>
        /// DateTime.MinValue means no shrink has run since creation or since the last
        /// RestartCounters.
        /// </summary>
        private LockDateTime _shrinkLastTime = new LockDateTime(DateTime.MinValue);         //Cas posledniho shrinknuti cache

        #endregion

        #region Constructors
        /// <summary>
        /// Konstruktor insntance CacheStateStatistics
        /// </summary>
        public CacheStateStatistics(string nameImplementation)
        {
            _nameImplementation = nameImplementation;
        }

        #endregion

        #region Properties
        // Cache GetData/AddCacheItem
        public LockLong AddCounterSuccess
        {
            get { return _addCounterSuccess; }
        }
        public LockLong AddCounterUnSuccess
        {
            get { return _addCounterUnSuccess; }
        }
        public DistributionCounter AddTimeDistribution
        {
            get { return _addTimeDistribution; }//Rozdeleni pocetu a casu AddCacheItem
        }

        // Cache AddCacheItem - (GetObject+GetData - AddCacheItem - Add_SQL)
        public LockLong GetCounterSuccess
        {
            get { return _getCounterSuccess; }
        }
        public LockLong GetCounterUnSuccess
        {
            get { return _getCounterUnSuccess; }
        }
        public DistributionCounter GetTimeDistribution
        {
            get { return _getTimeDistribution; }//Rozdeleni pocetu a casu GetObject + Add_SQL
        }

        // Cache RemoveCacheItem
        public LockLong RemoveInternalCounter
        {
            get { return _removeInternalCounter; }
        }
        public LockLong RemoveCounterSuccess
        {
            get { return _removeCounterSuccess; }
        }
        public LockLong RemoveCounterUnSuccess
        {
            get { return _removeCounterUnSuccess; }
        }
        public DistributionCounter RemoveTimeDistribution
        {
            get { return _removeTimeDistribution; } // Rozdeleni pocetu a casu RemoveCacheItem
        }

        // Cache ShrinkCache
        public LockLong ShrinkCounter
        {
            get { return _shrinkCounter; }
        }
        public DistributionCounter ShrinkTimeDistribution
        {
            get { return _shrinkTimeDistribution; } // Rozdeleni pocetu a casu Shrink  
        }

        public LockDateTime LastTimeShrinkCache
        {
            get { return _shrinkLastTime; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Metoda vyuziti posledniho getnuti dat z cache.
        /// </summary>
        public double SuccessRatio
        {
            get
            {
                // The two counters are read one after the other, so under concurrent updates the
                // ratio can mix values from slightly different moments.
                long countSuccess = GetCounterSuccess.Long;
                long countUnSuccess = GetCounterUnSuccess.Long;
                // With no attempts recorded the ratio is reported as 0 rather than dividing by
                // zero.
                if (countSuccess + countUnSuccess == 0) return 0;
                else return 100 * ((double)countSuccess / (double)(countSuccess + countUnSuccess));
            }
        }

        /// <summary>
        /// Resets every counter and distribution of this implementation, and sets the last shrink
        /// time back to DateTime.MinValue.
        /// </summary>
        public void RestartCounters()
        {
            // Cache GetData/AddCacheItem
            _addCounterSuccess.Long = 0;
            _addCounterUnSuccess.Long = 0;
            // Counters are reset one at a time, so a reader running concurrently can see some
            // values already zeroed and others not yet.
            AddTimeDistribution.RestartCounters();

            // Cache AddCacheItem - (GetObject+GetData - AddCacheItem - Add_SQL)
            _getCounterSuccess.Long = 0;
            _getCounterUnSuccess.Long = 0;
            GetTimeDistribution.RestartCounters();

            // Cache RemoveCacheItem
            _removeInternalCounter.Long = 0;
            _removeCounterSuccess.Long = 0;
            _removeCounterUnSuccess.Long = 0;
            RemoveTimeDistribution.RestartCounters();

            // Cache ShrinkCache
            _shrinkCounter.Long = 0;
            ShrinkTimeDistribution.RestartCounters();
            _shrinkLastTime.DateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Reports the hit rate under the name given to the constructor.
        /// </summary>
        internal void SuccessToTracer(CacheTracer tracer)
        {
            SuccessToTracer(tracer, _nameImplementation);
        }

        internal void SuccessToTracer(CacheTracer tracer, string cacheName)
        {
            long countSuccess = GetCounterSuccess.Long;
            long countUnSuccess = GetCounterUnSuccess.Long;
            // Handles the empty case separately so the message never contains NaN from 0 / 0.
            if (countSuccess + countUnSuccess == 0) tracer.Add("Úspěšnost " + cacheName + " cache: 0 z 0 pokusů, tj. 0%");
            else tracer.Add(String.Format("Úspěšnost " + cacheName + " cache: {0} z {1} pokusů, tj. {2}%", countSuccess, countSuccess + countUnSuccess, 100 * ((double)countSuccess / (double)(countSuccess + countUnSuccess))));
        }

        #endregion
    }
}
