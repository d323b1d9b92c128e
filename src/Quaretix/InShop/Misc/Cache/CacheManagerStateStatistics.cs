using System;
using System.Web;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Trida drzi statistiku cache o celkove funkci cache manageru.
    /// </summary>
    public class CacheManagerStateStatistics
    {
        #region Fields

        /// <summary>
        /// Set only by the constructor; it records when the cache was created.
        /// </summary>
        private DateTime _cacheCretedOn = DateTime.MinValue;

        // Cache RemoveAll
        private DistributionCounter _removeAllByObjectTypeTimeDistribution = new DistributionCounter(new int[] { 10, 20, 50, 100, 200, 300, 400, 500 });  // Rozdeleni pocetu a casu RemoveAllByObjectType  
        private DistributionCounter _removeAllByObjectTypesTimeDistribution = new DistributionCounter(new int[] { 10, 20, 50, 100, 200, 300, 400, 500 });  // Rozdeleni pocetu a casu RemoveAllByObjectTypes  
        private DistributionCounter _removeAllByObjectTypeAndIDTimeDistribution = new DistributionCounter(new int[] { 10, 20, 50, 100, 200, 300, 400, 500 }); // Rozdeleni pocetu a casu RemoveAllByObjectTypeAndID  

        // Cache celkova (memory + disk)
        private LockDateTime _lastClearCache = new LockDateTime(DateTime.MinValue);         //Cas posledniho clearnuti cache
        /// <summary>
        /// RestartCounters below leaves this counter and LastClearCache untouched.
        /// </summary>
        private LockLong _clearCacheCounter = new LockLong(0);                              //Pocet clearnuti cache

        // Cache konkretni implementace
        private CacheStateStatistics _memoryCacheStateStatistics = new CacheStateStatistics("memory");
        private CacheStateStatistics _diskCacheStateStatistics = new CacheStateStatistics("disk");

        // Posledni vyjimka v cache manageru
        private DateTime _LastExceptionTime = DateTime.MinValue;
        /// <summary>
        /// Starts empty rather than null, so readers can concatenate it before any exception has
        /// been written.
        /// </summary>
        private string _LastExceptionMessage = String.Empty;
        private string _LastExceptionStack = String.Empty;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Konstruktor insntance CacheManagerStateStatistics
        /// </summary>
        public CacheManagerStateStatistics(DateTime cacheCreatedOn)
        {
            _cacheCretedOn = cacheCreatedOn;
        }

        #endregion

        #region Properties
        public DateTime CacheCreatedOn
        {
            get { return _cacheCretedOn; }
        }

        // Cache RemoveAll
        public DistributionCounter RemoveAllByObjectTypeTimeDistribution
        {
            get { return _removeAllByObjectTypeTimeDistribution; } // Rozdeleni pocetu a casu RemoveAllByObjectType
        }
        public DistributionCounter RemoveAllByObjectTypesTimeDistribution
        {
            get { return _removeAllByObjectTypesTimeDistribution; } // Rozdeleni pocetu a casu RemoveAllByObjectTypes
        }
        public DistributionCounter RemoveAllByObjectTypeAndIDTimeDistribution
        {
            get { return _removeAllByObjectTypeAndIDTimeDistribution; } // Rozdeleni pocetu a casu RemoveAllByObjectTypeAndID
        }

        // Cache celkova
        public LockDateTime LastClearCache
        {
            get { return _lastClearCache; }
        }
        public LockLong ClearCacheCounter
        {
            get { return _clearCacheCounter; }
        }

        // Cache konkretni implementace
        public CacheStateStatistics MemoryCacheStateStatistics
        {
            get { return _memoryCacheStateStatistics; }
        }
        public CacheStateStatistics DiskCacheStateStatistics
        {
            get { return _diskCacheStateStatistics; }
        }

        /// <summary>
        /// Cas posledni vyjimky z Cache
        /// </summary>
        public DateTime LastExceptionTime
        {
            get { return _LastExceptionTime; }
            set { _LastExceptionTime = value; }
        }

        /// <summary>
        /// Jeji popis
        /// </summary>
        public string LastExceptionMessage
        {
            get { return _LastExceptionMessage; }
            set { _LastExceptionMessage = value; }
        }

        /// <summary>
        /// A stacktrace
        /// </summary>
        public string LastExceptionStack
        {
            get { return _LastExceptionStack; }
            set { _LastExceptionStack = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Zapise lastException do CacheStateStatistics
        /// </summary>
        public void WriteException(string Action, Exception ex)
        {
            // These three setters run one after another without a lock, so a reader can see the
            // time of one exception next to the message of another.
            LastExceptionTime = DateTime.Now;
            LastExceptionMessage = string.Format("Akce:{0}, chyba: {1}", Action, ex.Message);
            // StackTrace can be null when an exception was created but never thrown, so this field
            // can become null.
            LastExceptionStack = ex.StackTrace;
        }

        /// <summary>
        /// Delegates to both the memory and disk statistics, then resets the RemoveAll
        /// distributions.
        /// </summary>
        public void RestartCounters()
        {
            _memoryCacheStateStatistics.RestartCounters();
            _diskCacheStateStatistics.RestartCounters();
                        
            // Cache RemoveAll
            RemoveAllByObjectTypeTimeDistribution.RestartCounters();
            RemoveAllByObjectTypesTimeDistribution.RestartCounters();
            RemoveAllByObjectTypeAndIDTimeDistribution.RestartCounters();
        }

        #endregion
    }
}
