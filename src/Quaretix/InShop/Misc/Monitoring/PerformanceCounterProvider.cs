/*
 * Registers a Windows performance counter category for the shop and writes values into counters
 * that are named per shop instance. The constructor cleans the shop name into an instance name,
 * then (when enabled) makes sure the category exists and opens one writable counter for each known
 * counter name, keeping them in a table. The public methods look counters up in that table by name
 * and return false or 0 instead of throwing when the provider is disabled, the name is unknown or
 * the write fails. Turning Enabled off or calling Dispose releases the counters and empties the
 * table.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Security;

namespace Quaretix.InShop.Misc.Monitoring
{
    /// <summary>
    /// Several providers with different shop names can write into the same category at once,
    /// because each writes only to its own instance.
    /// </summary>
    public class PerformanceCounterProvider : IDisposable
    {
        /// <summary>
        /// Every method finds the category by this exact string, so editing it makes the code
        /// create and address a separate category.
        /// </summary>
        private const string COUNTERS_CATEGORY_NAME = "Quaretix InShop 4 Peformance Counters";
        private const string COUNTERS_CATEGORY_HELP = "Quaretix InShop 4 Peformance Counters category.";
        
        #region counter constants

        /// <summary>
        /// Both cache counters are NumberOfItems32, so a monitor shows the last written raw value
        /// with no scaling; any percentage must be computed by the caller.
        /// </summary>
        public const string PC_DISK_CACHE_PERC_UTILIZATION_NAME   = "DiskCachePercentageUtilization";
        public const string PC_DISK_CACHE_PERC_UTILIZATION_HELP   = "Procentuální využití diskové cache";

        public const string PC_MEMORY_CACHE_PERC_UTILIZATION_NAME = "MemoryCachePercentageUtilization";
        public const string PC_MEMORY_CACHE_PERC_UTILIZATION_HELP = "Procentuální využití paměťové cache";

		// BaseCounters keys
		public const string PC_DBENGINE_QUERIES_PER_SEC_NAME               = "SQLQueriesPerSecond";
		public const string PC_DBENGINE_QUERIES_PER_SEC_HELP               = "Počet SQL dotazů za sekundu";

		public const string PC_DBENGINE_QUERIES_PER_PAGE_NAME              = "SQLQueriesPerPage";
		public const string PC_DBENGINE_QUERIES_PER_PAGE_HELP              = "Počet SQL dotazů na stránku";

		public const string PC_DBENGINE_AVERAGE_QUERIES_PER_PAGE_NAME      = "AverageSQLQueriesPerPage";
		public const string PC_DBENGINE_AVERAGE_QUERIES_PER_PAGE_HELP      = "Prům. počet SQL dotazů na stránku";
		
		public const string PC_DBENGINE_MAX_QUERY_DURATION_ON_PAGE_NAME    = "MaxSQLQueryDurationOnPage";
		public const string PC_DBENGINE_MAX_QUERY_DURATION_ON_PAGE_HELP    = "Max. délka SQL dotazu na stránce";
		
		public const string PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME= "AverageMaxSQLQueryDurationOnPage";
		public const string PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_HELP= "Prům. max. délka SQL dotazu na stránce";
		
		public const string PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME        = "AverageSQLQueryDuration";
		public const string PC_DBENGINE_AVERAGE_QUERY_DURATION_HELP        = "Průměrná délka SQL dotazu v milisekundách";

		/// <summary>
		/// The two base counters hold the denominators of the AverageCount64 counters; they are
		/// opened as writable like the others, so callers update them by name.
		/// </summary>
		public const string PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME_BASE   = "AverageSQLQueryDurationBaseCounter";
		public const string PC_DBENGINE_AVERAGE_QUERY_DURATION_HELP_BASE   = "Základní counter pro výpočet délky sql dotazu";
		
		public const string PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME_BASE   = "AverageMaxSQLQueryDurationOnPageBaseCounter";
		public const string PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_HELP_BASE   = "Základní counter pro výpočet max délky sql dotazu na stránce";
		#endregion

        /// <summary>
        /// Maps each counter name to its open PerformanceCounter; it holds entries only while the
        /// provider is enabled.
        /// </summary>
        private Hashtable counters;
        private string shopName;
        private bool enabled = false;

        public PerformanceCounterProvider(string shopName, bool enablePerformanceCounters)
        {
            this.enabled = enablePerformanceCounters;
			// The shop name and the table must be ready before EnablePerformanceCounters runs,
			// since it uses both; a null shop name throws on Trim.
			this.shopName = this.NormalizeShopName(shopName);
            this.counters = new Hashtable();

            this.EnablePerformanceCounters();
        }

		/// <summary>
		/// Builds the instance name one character at a time: each character is looked up in the
		/// first string and, if found, replaced by the character at the same index in the second
		/// string. For example, "Můj obchod" becomes "Muj_obchod".
		/// </summary>
		private string NormalizeShopName(string shopName)
		{
			string trimmed = shopName.Trim();
			string result = "";
			int pos;
			foreach (char c in trimmed)
			{
				pos = " žťčýůňžříšúěďáóŽŤČÝŮŇŽŘÍŠÚĚĎÁÓ<>;:!?[]()|#$%^&*-+=/\\'\".,~".IndexOf(c);
				// Characters not in the lookup string pass through unchanged, so the result is
				// always as long as the trimmed name; 'ř' at index 8 maps to the 'r' at index 8.
				result += (pos == -1) ? c : "_ztcyunzrisuedaoZTCYUNZRISUEDAO___________________________"[pos];
			}
			return result;
		}

        /// <summary>
        /// After this, every value method returns false or 0 until the provider is enabled again,
        /// which opens fresh counters.
        /// </summary>
        private void DisablePerformanceCounters()
        {
            this.enabled = false;

            foreach (PerformanceCounter counter in this.counters.Values)
                counter.Dispose();

            this.counters.Clear();
        }

        /// <summary>
        /// Appends a definition; the order of appends matters for the average counters (see
        /// RegisterGroup).
        /// </summary>
        private static void AddPerformanceCounter(CounterCreationDataCollection counterDatas, string counterName, string counterHelp, PerformanceCounterType counterType)
        {
            CounterCreationData ccdItem    = new CounterCreationData();
            ccdItem.CounterName            = counterName;
            ccdItem.CounterHelp            = counterHelp;
            ccdItem.CounterType            = counterType;

            counterDatas.Add(ccdItem);
        }

        private void CreatePerformanceCounterInstance(string counterName)
        {
            // The false argument opens the counter as writable. Hashtable.Add throws on a
            // duplicate key; that cannot happen on re-enable because disabling clears the table.
            this.counters.Add(counterName, new PerformanceCounter(COUNTERS_CATEGORY_NAME, counterName, this.shopName, false));
        }

        private void EnablePerformanceCounters()
        {
            // A provider built with enabling off keeps an empty table, so all value methods return
            // false or 0 until Enabled is set to true.
            if (!this.enabled) 
                return;

            try
            {
                // Passing false reuses an existing category as it is; changed definitions take
                // effect only through RegisterGroup(true).
                RegisterGroup(false);

                // These ten names are the only ones the value methods accept; any other name
                // yields false or 0.
                this.CreatePerformanceCounterInstance(PC_DISK_CACHE_PERC_UTILIZATION_NAME);
                this.CreatePerformanceCounterInstance(PC_MEMORY_CACHE_PERC_UTILIZATION_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME_BASE);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_QUERIES_PER_SEC_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_QUERIES_PER_PAGE_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_AVERAGE_QUERIES_PER_PAGE_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_MAX_QUERY_DURATION_ON_PAGE_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME);
				this.CreatePerformanceCounterInstance(PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME_BASE);
			}
			
            catch (System.UnauthorizedAccessException)
            {
                // snazime se editovat HKLM, mame jen read rights (ASPNET user)
                this.enabled = false;
				return;
            }
            catch (SecurityException)
            {
                // asp.net user nemá práva k HKLM zápisu
                this.enabled = false;
				return;
            }
        }

        /// <summary>
        /// With remove set to true, the category is deleted and then rebuilt from the definitions
        /// below; with false, it is created only if it is missing.
        /// </summary>
        public static void RegisterGroup(bool remove)
        {
            if(remove)
            {
                if(PerformanceCounterCategory.Exists(COUNTERS_CATEGORY_NAME))
                {
                    PerformanceCounterCategory.Delete(COUNTERS_CATEGORY_NAME);
                }
            }

            // This check runs after the optional delete, so remove=true always leads to a rebuild.
            if (!PerformanceCounterCategory.Exists(COUNTERS_CATEGORY_NAME))
            {
                CounterCreationDataCollection ccdcPerformanceCounterDatas = new CounterCreationDataCollection();

                AddPerformanceCounter(ccdcPerformanceCounterDatas, 
                                      PC_DISK_CACHE_PERC_UTILIZATION_NAME,
                                      PC_DISK_CACHE_PERC_UTILIZATION_HELP, 
                                      PerformanceCounterType.NumberOfItems32);

                AddPerformanceCounter(ccdcPerformanceCounterDatas, 
                                      PC_MEMORY_CACHE_PERC_UTILIZATION_NAME,
                                      PC_MEMORY_CACHE_PERC_UTILIZATION_HELP, 
                                      PerformanceCounterType.NumberOfItems32);

				// DBEngine counters
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_QUERIES_PER_SEC_NAME,
					                  PC_DBENGINE_QUERIES_PER_SEC_HELP,
					                  PerformanceCounterType.RateOfCountsPerSecond32);
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_QUERIES_PER_PAGE_NAME,
					                  PC_DBENGINE_QUERIES_PER_PAGE_HELP,
					                  PerformanceCounterType.NumberOfItems32);
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_AVERAGE_QUERIES_PER_PAGE_NAME,
					                  PC_DBENGINE_AVERAGE_QUERIES_PER_PAGE_HELP,
					                  PerformanceCounterType.NumberOfItems32);
				// Each AverageCount64 definition is placed directly before its AverageBase, which
				// Windows requires to pair them. A monitor shows the change in the value divided
				// by the change in the base: adding 240 to the duration and 2 to its base shows
				// 120.
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME,
					                  PC_DBENGINE_AVERAGE_QUERY_DURATION_HELP,
					                  PerformanceCounterType.AverageCount64);
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME_BASE,
					                  PC_DBENGINE_AVERAGE_QUERY_DURATION_HELP_BASE,
					                  PerformanceCounterType.AverageBase);
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_MAX_QUERY_DURATION_ON_PAGE_NAME,
					                  PC_DBENGINE_MAX_QUERY_DURATION_ON_PAGE_HELP,
					                  PerformanceCounterType.NumberOfItems64);
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME,
					                  PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_HELP,
					                  PerformanceCounterType.AverageCount64);
				AddPerformanceCounter(ccdcPerformanceCounterDatas,
				                      PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME_BASE,
					                  PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_HELP_BASE,
					                  PerformanceCounterType.AverageBase);
				
                // MultiInstance lets each normalized shop name appear as its own instance under
                // this one category.
                PerformanceCounterCategory.Create (COUNTERS_CATEGORY_NAME,
                                                   COUNTERS_CATEGORY_HELP,
                                                   PerformanceCounterCategoryType.MultiInstance,
                                                   ccdcPerformanceCounterDatas);
            }
        }
        
        public string ShopName
        {
            get 
            {
                return this.shopName;
            }            
        }

        public bool Enabled
        {
            get 
            {
                return this.enabled;
            }            
            set
            {
                // The setter acts only when the value changes, so setting the current value again
                // neither reopens nor disposes counters.
                if (this.enabled != value)
                {
                    this.enabled = value;

                    if (this.enabled)
                        this.EnablePerformanceCounters();
                    else
                        this.DisablePerformanceCounters();
                }
            }            
        }

        /// <summary>
        /// Overwrites the raw value and returns true; it returns false when disabled, when the name
        /// is unknown or when the write throws.
        /// </summary>
        public bool SetCounterValue(string counterName, long value)
        {
            if (!this.enabled)
                return false;

            PerformanceCounter performanceCounter = (PerformanceCounter)this.counters[counterName];

		    if (performanceCounter == null)
                return false;

            try
            {
                performanceCounter.RawValue = value;
                return true;
            }
            catch
            {
                return false;
            }
	    }
	    
        /// <summary>
        /// Returns 0 when disabled, when the name is unknown or when the read fails, so callers
        /// cannot tell these cases from a real 0.
        /// </summary>
        public long GetCounterValue(string counterName)
        {
            if (!this.enabled)
                return 0;

            try 
            { 
                PerformanceCounter performanceCounter = (PerformanceCounter)this.counters[counterName];
                return (performanceCounter == null) ? 0 : performanceCounter.RawValue; 
            } 
            catch 
            { 
                return 0;
            }
	    }
	    
        public bool IncrementCounter(string counterName)
        {
            if (!this.enabled)
                return false;

            PerformanceCounter performanceCounter = (PerformanceCounter)this.counters[counterName];

		    if (performanceCounter == null)
                return false;

            try
            {
                // Adds 1 to the raw value; for the AverageCount64 counters, the matching base
                // counter needs its own increment for the shown average to mean anything.
                performanceCounter.Increment();
                return true;
            }
            catch
            {
                return false;
            }
	    }

        public bool IncrementCounter(string counterName, long value)
        {
            if (!this.enabled)
                return false;

            PerformanceCounter performanceCounter = (PerformanceCounter)this.counters[counterName];

		    if (performanceCounter == null)
                return false;

            try
            {
                // IncrementBy also accepts a negative value: a raw value of 10 incremented by -3
                // becomes 7.
                performanceCounter.IncrementBy(value);
                return true;
            }
            catch
            {
                return false;
            }
	    }

        public bool ResetCounter(string counterName)
        {
            if (!this.enabled)
                return false;

            PerformanceCounter performanceCounter = (PerformanceCounter)this.counters[counterName];

		    if (performanceCounter == null)
                return false;

            try
            {
                // Resets only this provider's instance; other shops' instances in the category
                // keep their values.
                performanceCounter.RawValue = 0;
                return true;
            }
            catch
            {
                return false;
            }
	    }

        /// <summary>
        /// Deletes the whole category for all instances but leaves this provider's table and
        /// enabled flag as they were.
        /// </summary>
        public bool DeletePerformanceCountersCategory()
        {
            // The existence check is outside the try block, so an exception from it reaches the
            // caller instead of returning false.
            if (!PerformanceCounterCategory.Exists(COUNTERS_CATEGORY_NAME))
                return true;

            try
            {
                PerformanceCounterCategory.Delete(COUNTERS_CATEGORY_NAME);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            // Disposing only disables the provider; setting Enabled to true afterwards opens
            // counters again.
            this.DisablePerformanceCounters();
        }
        #endregion
    }
}
