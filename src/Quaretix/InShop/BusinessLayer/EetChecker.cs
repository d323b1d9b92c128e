/*
 * Collects diagnostic facts about the EET sending setup: the transfer queue's state, recent send
 * and try times, provider activation and certificate expiry, module and event processor
 * registration, and the scheduled tasks that drive the queue. PerformQueueCheck and
 * PerformConfigCheck each fill a result object by calling private helpers one after another. The
 * helpers share only the BusinessCore passed in: they either run raw SQL through DBEngineMod or
 * build filtered, ordered collections through DynamicSql. Missing dates come back as
 * DateTime.MinValue. Several values are read from key/value rows in svr_garbage, whose keys get
 * the prefix "EET.".
 */
using System;
using System.Linq;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Quaretix.InShop.BusinessLayer
{   
    /// <summary>
    /// Keeps no state between calls apart from the core reference, so both checks can be run
    /// repeatedly on one instance.
    /// </summary>
    public class EetChecker
    {
        /// <summary>
        /// Supplies the config constraints, the database engine, the collections and the provider
        /// used by every helper. It is set once, in the constructor.
        /// </summary>
        private BusinessCore _core;
        public EetChecker(BusinessCore core)
        {
            _core = core;
        }

        /// <summary>
        /// Builds the queue report in a fixed order. Activation is read first because its test-mode
        /// flag feeds every later query that filters test records. Then come the queue aggregates,
        /// the postponed-send times, the failed-item data and the direct and overall success times.
        /// </summary>
        public EetQueueCheckResult PerformQueueCheck(EetCheckerOptions options)
        {
            // A null options argument is replaced by a default EetCheckerOptions, whose
            // PeriodErrorItemsHours sets the window for failed items.
            if (options == null)
                options = new EetCheckerOptions();

            EetQueueCheckResult result = new EetQueueCheckResult();

            result.InstallDate = this.getInstallDate();

            bool testMode;
            DateTime certificateValidTo;
            // testMode and certificateValidTo are out values set by the provider lookup. testMode
            // must be known before any of the queries below, since they pass it as @bitIsTest or
            // use it to decide whether to add an IsTest filter.
            result.IsActive = this.getIsEETActivated( out testMode, out certificateValidTo);
            result.CertificateValidTo = certificateValidTo;
            result.IsEETInTestMode = testMode; 

            DateTime oldestCreatedOn;
            int errs,  iCreationFailed,  iTimeouts, iSendFailed;
            int insertedCount;
            EetQueueInfo info = new EetQueueInfo();
            result.QueueInfo = info;
            // Returns the total row count of the queue query and fills the per-state counters from
            // the same single query. All counters start at -1, and the oldest date starts at
            // MinValue.
            info.QueueLen = this.getCurrentEETQueueLen(testMode,out oldestCreatedOn, out errs, out insertedCount, out iCreationFailed, out
                iTimeouts, out iSendFailed);
            info.ErrorsCount = errs;
            // Adds records still in state 1 to those in state -1. For example, 2 records left in
            // state 1 for more than 30 seconds and 3 in state -1 give 5.
            info.CreationErrorsCount = insertedCount + iCreationFailed;
            info.MaxOldQueuedItem = oldestCreatedOn;
            info.LastQueuedItemSuccessSend = this.getLastPostponedSuccessTime(testMode);
            info.LastQueueSendTry = this.getLastPostponedTryTime(testMode);
            info.LastQueueSuccessSend = this.getLastPostponedSuccessCallTime();
            info.LastQueueTryResult = this.getLastPostponedCallResult();

            // The extra lookup runs only when the queue is non-empty and has errors. A counter
            // left at -1 fails the test, so LastQueuedErrorItem stays unset.
            if (info.QueueLen > 0 && info.ErrorsCount > 0)
                info.LastQueuedErrorItem = this.getLastPostponedErrorRecord(testMode);
             
            // The count and the record below use the same filters: the later of "14 days ago" and
            // "PeriodErrorItemsHours ago", and state below -200, equal to -100 or equal to -1.
            result.FailedItemsCount = this.getFailedItemsCount(testMode, options.PeriodErrorItemsHours);     //chyby order submitu               
            // The record lookup runs only when the count is non-zero, so LastFailedItem stays null
            // when nothing failed in the window.
            if (result.FailedItemsCount > 0)
                result.LastFailedItem = this.getLastFailedTransferRecord(testMode,options.PeriodErrorItemsHours);

            // Direct and postponed log records differ only in bitIsPostponed (0 or 1).
            // LastSuccessSend ignores that flag and takes the newest send of either kind.
            result.LastDirectSuccessSend = this.getLastDirectSuccessTime(testMode);
            result.LastDirectTry = this.getLastDirectTryTime(testMode);
            result.LastSuccessSend = this.getLastSuccessTime(testMode);
 
            return result;
        }


        /// <summary>
        /// Needs no options. It checks module and event-processor registration, the last
        /// submit-order event and order dates, provider activation, and three scheduled jobs. Each
        /// job reports whether it exists, when it last ran and its last error text.
        /// </summary>
        public EetCheckConfigResult PerformConfigCheck()
        {
            EetCheckConfigResult result = new EetCheckConfigResult();
            result.ModuleRegistered = this.getIsModuleRegistered("EETModule");
            result.EventsProcessorRegistered = this.getIsEventProcessorRegistered("EETModule", "IOrdersEventProcessor3");
            result.LastSubmitOrderEventDate = this.getLastSubmitOrderEventDate();
            result.LastOrderDate = this.getLastOrderDate();

            bool testMode;
            DateTime certificateValidTo;
            result.IsActive = this.getIsEETActivated( out testMode, out certificateValidTo);
            result.IsEETInTestMode = testMode;
            result.CertificateValidTo = certificateValidTo;


            
            DateTime plannedLastRun;
            string plannedLastError;
            result.QueuePlannedTaskExists = this.getIsQueuePlannedTask(out plannedLastRun, out plannedLastError);
            result.LastQueuePlannedTaskRun = plannedLastRun;
            result.LastQueuePlannedTaskRunError = plannedLastError;

            // plannedLastRun and plannedLastError are reused for all three job checks. Each call
            // overwrites both, so their values must be copied into the result before the next
            // call.
            result.CheckQueuePlannedTaskExists = this.getIsCheckQueueExecutionPlannedTask(out plannedLastRun, out plannedLastError); 
            result.LastCheckQueuePlannedTaskRun = plannedLastRun;
            result.LastCheckQueuePlannedTaskRunError = plannedLastError;            

            result.InstallCheckPlannedTaskExists = this.getIsInstallCheckPlannedTask(out plannedLastRun, out plannedLastError); 
            result.LastInstallCheckPlannedTaskRun = plannedLastRun;
            result.LastInstallCheckPlannedTaskRunError = plannedLastError; 
            return result;
        }

        /// <summary>
        /// Counts every log record that passes applyFailedFilters. The descending order added by
        /// the builder does not change the count.
        /// </summary>
        private int getFailedItemsCount(bool isTest, int hours)
        {
            EetTransferRecordLogCollection col = this.getFailedTransferRecordLogItems(isTest, hours);

            return col.Count;
        }

        /// <summary>
        /// poslední chybný, ale už neopakovaný hlášení
        /// </summary>                
        private EetTransferRecord getLastFailedTransferRecord(bool isTest, int hours)
        {
            // Ordered by DateCreated descending, so element 0 is the newest failed record inside
            // the window. Returns null when no record matches.
            EetTransferRecordLogCollection col = this.getFailedTransferRecordLogItems(isTest, hours);
            col.MaxCount = 1;
            if (col.Count > 0)
            {
                return col[0].EETTransferRecord;
            }
            return null;
        }

        /// <summary>
        /// Builds, but does not read, a log collection named "LastFailedTransferLogs". It has the
        /// failure filters and newest-first ordering, and callers read Count or items from it.
        /// </summary>
        private EetTransferRecordLogCollection getFailedTransferRecordLogItems(bool isTest, int hours)
        {
            EetTransferRecordLogCollection col = new EetTransferRecordLogCollection(_core, "LastFailedTransferLogs");
            this.applyFailedFilters(isTest, hours, col);
  
            Ordering ordering = new Ordering(_core.Config.GetConstraint("DateCreated"));
            ordering.IsDesc = true;
            col.DynamicSql.Ordering.Add(ordering);
            return col;
        }

        /// <summary>
        /// Adds a single AND group under the collection's root filter. That group holds two lower
        /// bounds on DateCreated, an optional IsTest filter, and the nested OR group of failure
        /// states.
        /// </summary>
        private void applyFailedFilters(bool isTest, int hours, BasicCollection records)
        {            
            FilterBindOperator filtersRoot = records.DynamicSql.FilterRoot;
            FilterBindOperator dateFilter = filtersRoot.AddFilterOperator(EnumBindOperator.AND);



            WhereFilterValue filter = dateFilter.AddFilterValue(_core.Config.GetConstraint("DateCreated"));
            filter.CompareOperator = EnumCompareOperator.HIGHER;
            // Both DateCreated bounds must hold, so the later one wins. With hours = 24 the window
            // is the last 24 hours. With hours = 720 it is capped at 14 days.
            filter.Value = DateTime.Now.AddDays(-14);
            filter = dateFilter.AddFilterValue(_core.Config.GetConstraint("DateCreated"));
            filter.CompareOperator = EnumCompareOperator.HIGHER;
            filter.Value = DateTime.Now.AddHours(-hours);
            
            // In live mode only records with IsTest = 0 are kept. In test mode no IsTest filter is
            // added, so test and live records are both counted.
            if (!isTest)
            {
                filter = dateFilter.AddFilterValue(_core.Config.GetConstraint("IsTest"));
                filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                if (isTest)
                    filter.Value = 1;
                else
                    filter.Value = 0;            
            }
            
            
            // Sibling filters added to dateFilter combine by AND. A failure has State below -200
            // or equal to -100 or -1: one OR group beside the date and test filters.
            FilterBindOperator stateFilter = dateFilter.AddFilterOperator(EnumBindOperator.OR);
            filter = stateFilter.AddFilterValue(_core.Config.GetConstraint("State"));
            filter.CompareOperator = EnumCompareOperator.LESS;
            // The state values are boxed as Int16 rather than int, and the same is done for every
            // State comparison in this class.
            filter.Value = (Int16)(-200);
            filter = stateFilter.AddFilterValue(_core.Config.GetConstraint("State"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = (Int16)(-100);
            filter = stateFilter.AddFilterValue(_core.Config.GetConstraint("State"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = (Int16)(-1);
        }

        /// <summary>
        /// Finds the newest postponed log record from the last 14 days. It must have state below
        /// -200 and non-zero, and it skips test records unless in test mode. The state filter here
        /// is narrower than the error counter in the queue query, so a non-zero ErrorsCount can
        /// still yield null.
        /// </summary>
        private EetTransferRecord getLastPostponedErrorRecord(bool isTest)
        {
            EetTransferRecordLogCollection col = new EetTransferRecordLogCollection(_core, "ErrorTransferRecordLog");
            FilterBindOperator filtersRoot = col.DynamicSql.FilterRoot;
            FilterBindOperator filters = filtersRoot.AddFilterOperator(EnumBindOperator.AND);

            WhereFilterValue filter = filters.AddFilterValue(_core.Config.GetConstraint("DateCreated"));

            filter.CompareOperator = EnumCompareOperator.HIGHER;
            filter.Value = DateTime.Now.AddDays(-14);

            if (!isTest)
            {
                filter = filters.AddFilterValue(_core.Config.GetConstraint("IsTest"));
                filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                if (isTest)
                    filter.Value = 1;
                else
                    filter.Value = 0;            
            }
            

            // IsPostponed = 1 restricts this to records sent through the postponed queue, matching
            // the queue context in which PerformQueueCheck calls it.
            filter = filters.AddFilterValue(_core.Config.GetConstraint("IsPostponed"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = 1;

            filter = filters.AddFilterValue(_core.Config.GetConstraint("State"));
            filter.CompareOperator = EnumCompareOperator.LESS;
            filter.Value = (Int16)(-200);

            filter = filters.AddFilterValue(_core.Config.GetConstraint("State"));
            filter.CompareOperator = EnumCompareOperator.NONEQUAL;
            filter.Value = (Int16)0;
            
            Ordering ordering = new Ordering(_core.Config.GetConstraint("DateCreated"));
            ordering.IsDesc = true;
            col.DynamicSql.Ordering.Add(ordering);
            // Newest-first ordering together with MaxCount = 1 makes element 0 the latest matching
            // record.
            col.MaxCount = 1;

            // If reading the collection fails, the generated SQL is attached to the exception
            // under "UsedQuery". The bare throw then rethrows it with its original stack trace.
            try
            {
                if (col.Count > 0)
                {
                    return col[0].EETTransferRecord;
                }
                else
                    return null;
            }
            catch (Exception x)
            {
                if (col != null)
                    x.Data.Add("UsedQuery",col.UsedQuery);
                throw;
            }
        }

        /// <summary>
        /// Counts pending transfer records in a single aggregate query. It returns the total, and
        /// through out parameters the oldest creation date and counts per state. The out values are
        /// preset to -1 and MinValue, so they hold those values if no row is read.
        /// </summary>
        private int getCurrentEETQueueLen(bool isTest, out DateTime maxOld, out int errorsCount, out int insertedCount, out int creationFailedCount, out int timeoutsCount, out int callFailedCount)
        {

            errorsCount = -1;
            insertedCount = -1;
            creationFailedCount = -1;
            timeoutsCount = -1;
            callFailedCount = -1;
            maxOld = DateTime.MinValue;
            DateTime testDate = DateTime.Now.AddDays(-14);
            // The query keeps records from the last 14 days and excludes states -200 and 100. It
            // includes test records only in test mode, and only test records with a non-zero paid
            // amount. States -100, 1 and -1 count only when bitRepeat = 1. States 1 and 2 count
            // only once older than 30 seconds. A record in state -10 adds to the total and to
            // timeoutsCount but not to errorsCount.
            string sql = @"Select count(*), Min( datCreatedOn) as d1, 
    count( case when intState <0 and intState != -200 and intState != -10 then 1 else null end) as errorsCount, --mezi chyby nezapocitavam timeouty
    count( case when intState = 1 then 1 else null end) as insertedCount,
    count( case when intState = -1 then 1 else null end) as creationFailedCount,
    count( case when intState = -10 then 1 else null end) as timeoutsCount, --timeouty
    count( case when intState = -2 then 1 else null end) as callsFailedCount -- chyby pri volani
from dbo.EETTransferRecord 
where datCreatedOn > @DateCreated 
	and (@bitIsTest = 1 or bitIsTest != 1 ) -- v testovacim rezimu zahrnuji i testovaci
	and intState != -200  --neni zruseno
	--and intState != -100  -- neni systemem odmitnuto (musim je zahrnout, jinak se nedozvim o  uviznutych hlasenich)
	and intState != 100   -- neni odeslano
    and (bitIsTest=0 or numPaidAmount != 0) -- nenulove (muj test spravnosti)
    and (bitRepeat=1 or (intState != -100 and intState != 1 and intState != -1)) --nezahrnovat selhavajici, pokud nemaji nastaven priznak, ze se maji opakovat
	and (intState<>1 or datCreatedOn<DateAdd(second, -30, GetDate() ) ) -- neni nove vytvoreno
	and (intState<>2 or datCreatedOn<DateAdd(second, -30, GetDate() ) ) --neni prave odesilano";

            try
            {
                // The label passed first names the call for the engine. The using block disposes
                // the reader on every path, including the early return.
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getCurrentEETQueueLen", CommandType.Text, sql,
                new SqlParameter[] { new SqlParameter("@DateCreated", testDate), new SqlParameter("@bitIsTest", isTest) }
                ))
                {
                    if (dr.Read())
                    {
                        // count(*) yields an int, so GetInt32 fits. Min(datCreatedOn) is NULL when
                        // nothing matches, hence the IsDBNull check, which leaves maxOld at
                        // MinValue.
                        int cnt =  dr.GetInt32(0);
                       
                        if (!dr.IsDBNull(1))
                        {
                            DateTime d1 = dr.GetDateTime(1);
                            maxOld = d1;
                        }
                        if (!dr.IsDBNull(2))
                            errorsCount = dr.GetInt32(2);

                        if (!dr.IsDBNull(3))
                            insertedCount = dr.GetInt32(3);

                        if (!dr.IsDBNull(4))
                            creationFailedCount = dr.GetInt32(4);

                        if (!dr.IsDBNull(5))
                            timeoutsCount = dr.GetInt32(5);

                        if (!dr.IsDBNull(6))
                            callFailedCount = dr.GetInt32(6);
                        return cnt;
                    }
                }
            }
            catch (Exception ex)
            {

                // Any failure is rethrown wrapped, with the function name prefixed to the message
                // and the original exception kept as the inner exception.
                throw new Exception("Chyba ve funkci getCurrentEETQueueLen: " + ex.Message, ex);

            }
            // Reached only when the reader returns no row. The method then returns -1 and leaves
            // the counters at -1.
            maxOld = DateTime.MinValue;
            return -1;
        }
        /// <summary>
        /// Takes the latest datSendOn among postponed log records in state 100 created in the last
        /// 14 days. bitIsTest must equal the mode exactly, unlike the queue query, which in test
        /// mode includes both kinds. MAX gives NULL when nothing matches, which is returned as
        /// MinValue.
        /// </summary>
        private DateTime getLastPostponedSuccessTime(bool isTest)
        {                        
            DateTime testDate = DateTime.Now.AddDays(-14);
            string sql = @"Select Max(datSendOn)
from dbo.EETTransferRecordLog 
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 1
	and intState = 100   -- je odeslano
";

            try
            {
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getLastPostponedSuccessTime", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@DateCreated", testDate), new SqlParameter("@bitIsTest", isTest) }
                        ))
                {
                    if (dr.Read())
                    {
                                                
                        if (!dr.IsDBNull(0))
                        {
                            return dr.GetDateTime(0);
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastPostponedSuccessTime: " + ex.Message, ex);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the later of two values: the newest postponed log record's creation time, and
        /// the POSTPONED.LASTSTART date stored in svr_garbage. For example, a log at 10:00 and
        /// LASTSTART at 10:05 give 10:05. With no log rows LASTSTART is returned as is, which may
        /// be MinValue.
        /// </summary>
        private DateTime getLastPostponedTryTime(bool isTest)
        {
            DateTime testDate = DateTime.Now.AddDays(-14);
            string sql = @"Select Max(datCreatedOn)
from dbo.EETTransferRecordLog
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 1
";

            try
            {
                // The stored date is read inside the try, so a failure to read it is wrapped with
                // the same message as a query failure.
                DateTime garbageDate = this.getSVRGarbageDate("POSTPONED.LASTSTART");
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getLastPostponedTryTime", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@DateCreated", testDate), new SqlParameter("@bitIsTest", isTest) }
                        ))
                {
                    if (dr.Read())
                    {
                        
                        if (!dr.IsDBNull(0))
                        {
                            DateTime dat = dr.GetDateTime(0);
                            if (dat > garbageDate)
                                return dat;
                            else
                                return garbageDate;
                        }
                        else
                            return garbageDate;

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastPostponedTryTime: " + ex.Message, ex);
            }

            return DateTime.MinValue;

        }

        /// <summary>
        /// Returns the stored POSTPONED.LASTSUCCESSTIME date, or MinValue when the key is missing,
        /// empty or not parseable as a date.
        /// </summary>
        private DateTime getLastPostponedSuccessCallTime()
        {           
            try
            {
                DateTime garbageDate = this.getSVRGarbageDate("POSTPONED.LASTSUCCESSTIME");
                return garbageDate;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastPostponedSuccessCallTime: " + ex.Message, ex);
            }               
        }

        /// <summary>
        /// Returns true only when three conditions hold: POSTPONED.LASTRESULT is exactly "SUCCESS"
        /// (case-sensitive), POSTPONED.LASTRESULTTIME is set, and that time is not earlier than
        /// POSTPONED.LASTSTART. For example, start 10:00, result 10:02 and SUCCESS give true. A
        /// start of 10:05 with the same result gives false. A missing LASTSTART is MinValue, so any
        /// set result time passes.
        /// </summary>
        private bool getLastPostponedCallResult()
        {
            try
            {
                DateTime lastStartTest = this.getSVRGarbageDate("POSTPONED.LASTSTART");                
                DateTime lastResultTime = this.getSVRGarbageDate("POSTPONED.LASTRESULTTIME");
                string garbageTestResult = this.getSVRGarbageValue("POSTPONED.LASTRESULT");
                if (garbageTestResult == "SUCCESS"  && lastResultTime > DateTime.MinValue && lastResultTime >= lastStartTest)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastPostponedCallResult: " + ex.Message, ex);
            }

        }


        /// <summary>
        /// Same query as the direct and postponed variants but without the bitIsPostponed
        /// condition, so it returns the newest successful send of either kind within 14 days, in
        /// the current mode.
        /// </summary>
        private DateTime getLastSuccessTime(bool isTest)
        {
            DateTime testDate = DateTime.Now.AddDays(-14);
            string sql = @"Select Max(datSendOn)
from dbo.EETTransferRecordLog 
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    --and bitIsPostponed = 0
	and intState = 100   -- je odeslano
";

            try
            {
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getLastSuccessTime", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@DateCreated", testDate), new SqlParameter("@bitIsTest", isTest) }
                        ))
                {
                    if (dr.Read())
                    {

                        if (!dr.IsDBNull(0))
                        {
                            return dr.GetDateTime(0);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastDirectSuccessTime: " + ex.Message, ex);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Restricted to bitIsPostponed = 0, which separates direct sends from the postponed ones
        /// read by getLastPostponedSuccessTime.
        /// </summary>
        private DateTime getLastDirectSuccessTime(bool isTest)
        {
            DateTime testDate = DateTime.Now.AddDays(-14);
            string sql = @"Select Max(datSendOn)
from dbo.EETTransferRecordLog 
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 0
	and intState = 100   -- je odeslano
";

            try
            {
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getLastDirectSuccessTime", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@DateCreated", testDate), new SqlParameter("@bitIsTest", isTest) }
                        ))
                {
                    if (dr.Read())
                    {

                        if (!dr.IsDBNull(0))
                        {
                            return dr.GetDateTime(0);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastDirectSuccessTime: " + ex.Message, ex);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Uses the same rule as getLastPostponedTryTime, applied to non-postponed log records. The
        /// newest creation time is still compared with the POSTPONED.LASTSTART value, and the later
        /// of the two is returned.
        /// </summary>
        private DateTime getLastDirectTryTime(bool isTest)
        {
            DateTime testDate = DateTime.Now.AddDays(-14);
            string sql = @"Select Max(datCreatedOn)
from dbo.EETTransferRecordLog
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 0
";

            try
            {
                DateTime garbageDate = this.getSVRGarbageDate("POSTPONED.LASTSTART");
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getLastDirectTryTime", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@DateCreated", testDate), new SqlParameter("@bitIsTest", isTest) }
                        ))
                {
                    if (dr.Read())
                    {

                        if (!dr.IsDBNull(0))
                        {
                            DateTime dat = dr.GetDateTime(0);
                            if (dat > garbageDate)
                                return dat;
                            else
                                return garbageDate;
                        }
                        else
                            return garbageDate;

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba ve funkci getLastPostponedTryTime: " + ex.Message, ex);
            }

            return DateTime.MinValue;

        }

        /// <summary>
        /// Reads the key EET.INSTALLED and returns MinValue when it is absent or not parseable.
        /// </summary>
        private DateTime getInstallDate()
        {
            return this.getSVRGarbageDate("INSTALLED");
        }

        /// <summary>
        /// Prepends "EET." to the key and runs a scalar lookup on svr_garbage. A null result,
        /// DBNull and an empty string all come back as null, so callers only need to test for null
        /// or empty.
        /// </summary>
        private string getSVRGarbageValue(string key)
        {
            string sql = "select strValue from svr_garbage where strKey=@key";
            object oRes = _core.DBEngineMod.ExecuteScalar("getSVRGarbageValue", CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@key", "EET."+key) });
            if (oRes != null && oRes != DBNull.Value && !string.IsNullOrEmpty(oRes.ToString()))
            {
                string testVal = oRes.ToString();
                return testVal;
            }
            else
                return null;
        }

        /// <summary>
        /// Parses the stored text with DateTime.TryParse, which uses the current culture. Any
        /// missing or unparseable value becomes MinValue, the value callers treat as "not set".
        /// </summary>
        private DateTime getSVRGarbageDate(string key)
        {
            string testVal = this.getSVRGarbageValue(key);
            if (!string.IsNullOrEmpty(testVal))
            {
                DateTime testDate;
                if (DateTime.TryParse(testVal,out testDate))
                return testDate;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// True when at least one SMA_InshopModule row has the given name. Only the first row is
        /// read.
        /// </summary>
        private bool getIsModuleRegistered(string moduleName)
        {
            string sql = "Select intModuleID from SMA_InshopModule where strModuleName=@strModuleName";
            using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("getIsModuleRegistered", CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@strModuleName", moduleName) }))
            {
                if (dr.Read())
                {
                    object intModuleId =  dr.GetInt32(0);
                    if (intModuleId != null)
                        return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Walks module, action processor, event processor and event interface. The LIKE '%'+name
        /// test matches class names that end with the given text. For example, a
        /// namespace-qualified class name ending in IOrdersEventProcessor3 is accepted.
        /// </summary>
        private bool getIsEventProcessorRegistered(string moduleName, string eventInterfaceName)
        {
            string sql = @"select M.intModuleID 
from SMA_InshopModule as M
INNER JOIN SMA_InShopModuleActionProcessor as AP ON M.intModuleID = AP.intModuleID
INNER JOIN SMA_InshopModuleEventProcessor as EP ON EP.intIDActionProcessor = AP.intActionProcessorID
INNER JOIN SMA_InShopModuleEventInterface as EI ON EI.intEventsInterfaceID = EP.intIDEventInterface
where M.strModuleName = @strModuleName and EI.strClassName like '%'+@strEventInterfaceName";
            using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("getIsEventProcessorRegistered", CommandType.Text, sql, 
                new SqlParameter[] { new SqlParameter("@strModuleName", moduleName),
                new SqlParameter("@strEventInterfaceName", eventInterfaceName)
                
                }))
            {
                if (dr.Read())
                {
                    object eventInterfaceId = dr.GetInt32(0);
                    if (eventInterfaceId != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the stored date under the key EET.LASTBEFORESUBMITORDEREVENT, with MinValue when
        /// it is absent.
        /// </summary>
        private DateTime getLastSubmitOrderEventDate()
        {
            DateTime garbage =  this.getSVRGarbageDate("LASTBEFORESUBMITORDEREVENT");
            return garbage;
        }

        /// <summary>
        /// Orders all orders by DateCreated descending, limited to one, and returns that order's
        /// CreatedOn. Returns MinValue when there are no orders.
        /// </summary>
        private DateTime getLastOrderDate()
        {
            OrderCollection ordCol = _core.GetOrders();
            Ordering ordering = new Ordering(_core.Config.GetConstraint("DateCreated"));
            ordering.IsDesc = true;
            ordCol.DynamicSql.Ordering.Add(ordering);
            ordCol.MaxCount = 1;
            if (ordCol.Count > 0)
                return ordCol[0].CreatedOn;
            else
                return DateTime.MinValue;
        }

        /// <summary>
        /// Builds the "EET-CZ" provider and reports its Active flag. It also passes out IsTest and
        /// the CertificateValidTo attribute parsed as a date. DateTime.TryParse sets the out value
        /// to MinValue when parsing fails, so an unreadable attribute also reads as MinValue.
        /// </summary>
        private bool getIsEETActivated( out bool testMode, out DateTime certificateValidTo)
        {
            
            EetProvider prov = new EetProvider(_core, "EET-CZ");
            testMode = prov.IsTest;
            certificateValidTo = DateTime.MinValue;
            string sCertificateValidTo = prov.GetAttr("CertificateValidTo");
            if (!string.IsNullOrEmpty(sCertificateValidTo))
            {
                
                DateTime.TryParse( sCertificateValidTo,out certificateValidTo);
            }
            return prov.Active;

           
        }

        /// <summary>
        /// Looks up only the single job ident, unlike the install and queue-execution checks, which
        /// fall back to other idents.
        /// </summary>
        private bool getIsQueuePlannedTask(out DateTime lastRun, out string lastRunError)
        {
            string taskName = "eet-sendpostponed";
            return getIsPlannedTask(taskName, out lastRun, out lastRunError);

        }

        /// <summary>
        /// Tries three routes in order: the job "eet-checkinstall", then
        /// "systemcheck-eet-checkinstall", then the generic "performsystemchecks" job. In the last
        /// case the SystemCheck row decides the result and supplies the last run and error. For
        /// example, if only performsystemchecks exists and the check is disabled, the method
        /// returns false with lastRun at MinValue.
        /// </summary>
        private bool getIsInstallCheckPlannedTask( out DateTime lastRun, out string lastRunError)
        {
            string taskName = "eet-checkinstall";
            bool test = getIsPlannedTask(taskName, out lastRun, out lastRunError);
            if (test)
                return true;
            else
            {
                taskName = "systemcheck-" + taskName;
                test = getIsPlannedTask(taskName, out lastRun, out lastRunError);
                if (test)
                {
                    return true;
                }
                else
                {
                    test = getIsPlannedTask("performsystemchecks", out lastRun, out lastRunError);
                    if (test)
                    {
                        int result;
                        // The run result is read but not passed on; only the existence flag, last
                        // run time and error text reach the caller.
                        test = getIsSystemCheck("eet-checkinstall", out lastRun, out lastRunError, out result);
                    }
                    return test;

                }
            }

           
        }

        /// <summary>
        /// Uses the same three-step fallback as the install check, with the ident
        /// "eet-checkqueueexecution". The last run and error come from whichever step succeeds, or
        /// from the last step tried when none does.
        /// </summary>
        private bool getIsCheckQueueExecutionPlannedTask(out DateTime lastRun, out string lastRunError)
        {
            string taskName = "eet-checkqueueexecution";
            bool test = getIsPlannedTask(taskName, out lastRun, out lastRunError);
            if (test)
                return true;
            else
            {
                taskName = "systemcheck-" + taskName;
                test = getIsPlannedTask(taskName, out lastRun, out lastRunError);
                if (test)
                {
                    return true;
                }
                else
                {
                    test = getIsPlannedTask("performsystemchecks", out lastRun, out lastRunError);
                    if (test)
                    {
                        int result;
                        test = getIsSystemCheck("eet-checkqueueexecution", out lastRun, out lastRunError, out result);
                    }
                    return test;

                }
            }

           
        }

        /// <summary>
        /// Finds a scheduled task with this ident whose timing is enabled and of type 0. Only then
        /// does it fetch the last run. lastRunError stays null when the task is not found, and is
        /// empty or the stored error text when it is found.
        /// </summary>
        private bool getIsPlannedTask(string taskIdent, out DateTime lastRun, out string lastRunError)
        {
            lastRunError = null;
            string sql = @"select ST.intIDScheduledTask 
from SCHED_ScheduledTask as ST
   INNER JOIN SCHED_TaskBase as TB ON TB.intIDTaskBase = ST.intIDTaskBase
   INNER JOIN SCHED_TaskTiming as Timing ON Timing.intIDTaskTiming = ST.intIDTaskTiming
WHERE TB.strTaskIdent = @strTaskIdent
    AND Timing.bitEnabled=1  --uloha je povolena
    AND Timing.intTimingType=0";
            lastRun = DateTime.MinValue;
            using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getIsPlannedTask", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@strTaskIdent", taskIdent) }
                        ))
            {
                if (dr.Read())
                {
                    object intModuleId = dr.GetInt32(0);
                    // The last-run lookup goes by the ident, not by the task id found here, and
                    // its query has no enabled filter. It therefore reports the newest run of any
                    // scheduled task with that ident.
                    lastRun = this.getPlannedTaskLastRunTime(taskIdent, out lastRunError);
                    if (intModuleId != null)
                        return true;
                }

            }
            return false;
        }

        /// <summary>
        /// True when an enabled SystemCheck row exists for the ident. In that case the last start,
        /// error and result come from its newest SystemCheckLog entry. Otherwise the outputs keep
        /// their preset values: MinValue, null and 0.
        /// </summary>
        private bool getIsSystemCheck(string checkIdent, out DateTime lastRun, out string lastRunError, out int runResult
            )
        {
            lastRunError = null;
            runResult = 0;
            string sql = @"select intIDSystemCheck
from dbo.SystemCheck
WHERE strCheckIdent = @strCheckIdent
    AND SystemCheck.bitEnabled=1  --kontrola je povolena
    ";
            lastRun = DateTime.MinValue;
            using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck=getIsSystemCheck", CommandType.Text, sql,
                        new SqlParameter[] { new SqlParameter("@strCheckIdent", checkIdent) }
                        ))
            {
                if (dr.Read())
                {
                    object intModuleId =  dr.GetInt32(0);
                    lastRun = this.getSystemCheckLastRunTime(checkIdent, out lastRunError, out runResult);
                    if (intModuleId != null)
                        return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Takes the run with the highest intIDScheduledTaskRun as the latest, not the one with the
        /// latest datRun. It reads datRun and strLastErrorDesc by column name from the joined row.
        /// Missing values leave MinValue and an empty error.
        /// </summary>
        private DateTime getPlannedTaskLastRunTime(string taskIdent, out string error)
        {
            DateTime testDate = DateTime.MinValue;
            error = string.Empty;
            try
            {
                string sql = @"select TOP 1 * 
from SCHED_ScheduledTask as ST
   INNER JOIN SCHED_TaskBase as TB ON TB.intIDTaskBase = ST.intIDTaskBase
   INNER JOIN SCHED_ScheduledTaskRun as TaskRun ON TaskRun.intIDScheduledTask = St.intIDScheduledTask
WHERE TB.strTaskIdent = @strTaskIdent
ORDER BY TaskRun.intIDScheduledTaskRun DESC";
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getPlannedTaskLastRunTime", CommandType.Text, sql,
                            new SqlParameter[] { new SqlParameter("@strTaskIdent", taskIdent) }
                            ))
                {
                    if (dr.Read())
                    {
                        object oTestDate = dr["datRun"];
                        if (oTestDate != null && oTestDate != DBNull.Value)
                            testDate = Convert.ToDateTime(oTestDate);
                        oTestDate = dr["strLastErrorDesc"];
                        if (oTestDate != null && oTestDate != DBNull.Value)
                            error = oTestDate.ToString();
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            return testDate;
        }

        /// <summary>
        /// Takes the log entry with the highest intIDSystemCheckLog and reads datStartDate,
        /// strError and intResult by name. NULL columns leave the defaults: MinValue, an empty
        /// string and 0.
        /// </summary>
        private DateTime getSystemCheckLastRunTime(string checkIdent, 
            out string error, out int result)
        {            
            error = string.Empty;
            result = 0;
            string sql = @"select TOP 1 CheckRun.* 
from dbo.SystemCheck
   INNER JOIN SystemCheckLog as CheckRun ON CheckRun.intIDSystemCheck = SystemCheck.intIDSystemCheck
WHERE SystemCheck.strCheckIdent = @strCheckIdent
ORDER BY CheckRun.intIDSystemCheckLog DESC";
            DateTime testDate = DateTime.MinValue;
            try
            {
                using (SqlDataReader dr = _core.DBEngineMod.ExecuteReader("EETCheck-getSystemCheckLastRunTime", CommandType.Text, 
                    sql, new SqlParameter[] { new SqlParameter("@strCheckIdent", checkIdent) }
                            ))
                {
                    if (dr.Read())
                    {
                        object oTestDate = dr["datStartDate"];
                        if (oTestDate != null && oTestDate != DBNull.Value)
                            testDate = Convert.ToDateTime(oTestDate);
                        oTestDate = dr["strError"];
                        if (oTestDate != null && oTestDate != DBNull.Value)
                            error = oTestDate.ToString();
                        oTestDate = dr["intResult"];
                        if (oTestDate != null && oTestDate != DBNull.Value)
                            result = Convert.ToInt32(oTestDate);
                        
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            return testDate;
        }
    }
}
