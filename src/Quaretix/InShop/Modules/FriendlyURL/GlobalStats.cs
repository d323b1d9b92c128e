/*
 * Keeps one process-wide set of diagnostic counters, timestamps and bounded logs for the
 * friendly-URL module, reached through the static field GlobalStats._Stats. The static constructor
 * creates that single Stats instance the first time GlobalStats is touched, and the Stats
 * constructor calls ReserTimer on ApplicationStart right away. The members are Locked* wrappers,
 * several of them defined in LockableCollection.cs, so many request threads can update one shared
 * instance. Dispose(true) clears the three collections and sets the fields to null, so any later
 * use of a member through _Stats throws NullReferenceException.
 */
using System;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Static holder whose only state is the _Stats instance built in the static constructor.
    /// </summary>
    public static class GlobalStats
    {
        /// <summary>
        /// All counters are public mutable fields rather than readonly ones because Dispose(true)
        /// has to reassign them to null.
        /// </summary>
        public class Stats : IDisposable
        {
            /// <summary>
            /// Request counters are read and updated directly by callers as
            /// GlobalStats._Stats.Requests and so on; their meaning comes from the code that
            /// increments them.
            /// </summary>
            public LockedInt32 Requests = new LockedInt32();
            public LockedInt32 TranslatedRequests = new LockedInt32();
            public LockedInt32 UnchangedRequests = new LockedInt32();
            public LockedInt32 UntranslatedRequests = new LockedInt32();
            public LockedInt32 FriendlyURLDisabledRequests = new LockedInt32();
            public LockedInt32 InShop3Requests = new LockedInt32();
            public LockedInt32 TestRequests = new LockedInt32();
            public LockedInt32 LocalTestRequests = new LockedInt32();
            public LockedInt32 WebServiceRequests = new LockedInt32();
            public LockedInt32 RedirectedRequests = new LockedInt32();
            public LockedInt32 Page404Requests = new LockedInt32();
            public LockedInt32 RedirectedToFriendlyUrlRequests = new LockedInt32();
            public LockedInt32 OtherRequests = new LockedInt32();

            /// <summary>
            /// Both timestamps are LockedDateTime objects; only ApplicationStart is touched here,
            /// in the constructor.
            /// </summary>
            public LockedDateTime ApplicationStart = new LockedDateTime();
            public LockedDateTime FriendlyURLManagerStart = new LockedDateTime();

            public LockedInt32 FriendlyURLCreated = new LockedInt32();
            public LockedInt32 FriendlyURLCreationFailed = new LockedInt32();

            public LockedInt32 InitializedHTTPModules = new LockedInt32();
            public LockedInt32 DisposedHTTPModules = new LockedInt32();
            public LockedInt32 FinishedHTTPModules = new LockedInt32();
            public LockedInt32 FriendlyURLManagerCreatedInstances = new LockedInt32();
            public LockedInt32 FriendlyURLManagerActiveInstances = new LockedInt32();
            public LockedInt32 FriendlyURLManager_SwitchInstances = new LockedInt32();
            /// <summary>
            /// FriendlyURLLoadingOccurrances and FriendlyURLLoadingTime are separate objects, so a
            /// caller must update both to keep a count and a total time that match.
            /// </summary>
            public LockedInt32 FriendlyURLLoadingOccurrances = new LockedInt32();
            public LockedTimeSpan FriendlyURLLoadingTime = new LockedTimeSpan();
            /// <summary>
            /// Each OK field has a matching KO field that is kept as a separate counter, with no
            /// combined total; the LockedOKKOCounter fields below pair the two and add a Total.
            /// </summary>
            public LockedInt32 LevelsParentsOK = new LockedInt32();
            public LockedInt32 LevelsParentsKO = new LockedInt32();
            public LockedInt32 LevelsOK = new LockedInt32();
            public LockedInt32 LevelsKO = new LockedInt32();
            public LockedInt32 ProductsOK = new LockedInt32();
            public LockedInt32 ProductsKO = new LockedInt32();
            public LockedInt32 CatalogueNumbersOK = new LockedInt32();
            public LockedInt32 CatalogueNumbersKO = new LockedInt32();
            public LockedInt32 InlevelsOK = new LockedInt32();
            public LockedInt32 InlevelsKO = new LockedInt32();
            public LockedInt32 LanguagesOK = new LockedInt32();
            public LockedInt32 LanguagesKO = new LockedInt32();

            /// <summary>
            /// Each LockedOKKOCounter holds its own OK and KO LockedInt32 pair, and its Total adds
            /// the two, so 7 OK and 2 KO report 9.
            /// </summary>
            public LockedOKKOCounter AutoFriendlyNames_ProductObjects = new LockedOKKOCounter();
            public LockedOKKOCounter AutoFriendlyNames_ProductNames = new LockedOKKOCounter();
            public LockedOKKOCounter AutoFriendlyNames_LevelObjects = new LockedOKKOCounter();
            public LockedOKKOCounter AutoFriendlyNames_LevelNames = new LockedOKKOCounter();

            public LockedInt32 BatchProductsRenamingCalls = new LockedInt32();
            public LockedInt32 BatchLevelsRenamingCalls = new LockedInt32();

            /// <summary>
            /// The Batch group mirrors the four AutoFriendlyNames categories above but counts them
            /// separately.
            /// </summary>
            public LockedOKKOCounter BatchAutoFriendlyNames_ProductObjects = new LockedOKKOCounter();
            public LockedOKKOCounter BatchAutoFriendlyNames_ProductNames = new LockedOKKOCounter();
            public LockedOKKOCounter BatchAutoFriendlyNames_LevelObjects = new LockedOKKOCounter();
            public LockedOKKOCounter BatchAutoFriendlyNames_LevelNames = new LockedOKKOCounter();

            /// <summary>
            /// Holds at most the 50 newest messages, and LockedErrorQueue.Add prefixes each one
            /// with the local time; once 50 are stored, the oldest is dropped for each new one.
            /// </summary>
            public LockedErrorQueue ErrorQueue = new LockedErrorQueue(50);

            /// <summary>
            /// Maps each in-flight HttpRequest to the time it was added, so a dump can show how
            /// long it has been running; an entry stays until the code removes it.
            /// </summary>
            public LockedPendingURLTable PendingURLs = new LockedPendingURLTable();
            /// <summary>
            /// Keeps the last 50 processed URLs with their start and end times for the HTML dump in
            /// LockedURLQueue.
            /// </summary>
            public LockedURLQueue LastURLs = new LockedURLQueue(50);
            public Stats()
            {
                ApplicationStart.ReserTimer();
            }


            /// <summary>
            /// Follows the Dispose(bool) pattern: the lock on this together with the Disposed flag
            /// makes a second call a no-op, even if two threads call it at once.
            /// </summary>
            public void Dispose(bool disposing)
            {
                lock (this)
                {
                    if (!Disposed)
                    {
                        // Only an explicit Dispose reaches this branch; the finalizer passes false
                        // and only sets the flag, because other managed objects may already have
                        // been finalized by then.
                        if (disposing)
                        {
                            Requests = null;
                            TranslatedRequests = null;
                            UntranslatedRequests = null;
                            UnchangedRequests = null;
                            FriendlyURLDisabledRequests = null;
                            InShop3Requests = null;
                            TestRequests = null;
                            LocalTestRequests = null;
                            WebServiceRequests = null;
                            RedirectedRequests = null;
                            Page404Requests = null;
                            RedirectedToFriendlyUrlRequests = null;
                            OtherRequests = null;
                            FriendlyURLCreated = null;
                            FriendlyURLCreationFailed = null;
                            InitializedHTTPModules = null;
                            DisposedHTTPModules = null;
                            FinishedHTTPModules = null;
                            FriendlyURLManagerCreatedInstances = null;
                            FriendlyURLManagerActiveInstances = null;
                            FriendlyURLManager_SwitchInstances = null;
                            FriendlyURLLoadingOccurrances = null;
                            FriendlyURLLoadingTime = null;
                            LevelsParentsOK = null;
                            LevelsParentsKO = null;
                            LevelsOK = null;
                            LevelsKO = null;
                            ProductsOK = null;
                            ProductsKO = null;
                            CatalogueNumbersOK = null;
                            CatalogueNumbersKO = null;
                            InlevelsOK = null;
                            InlevelsKO = null;
                            LanguagesOK = null;
                            LanguagesKO = null;

                            AutoFriendlyNames_ProductObjects = null;
                            AutoFriendlyNames_ProductNames = null;
                            AutoFriendlyNames_LevelObjects = null;
                            AutoFriendlyNames_LevelNames = null;

                            BatchProductsRenamingCalls = null;
                            BatchLevelsRenamingCalls = null;

                            BatchAutoFriendlyNames_ProductObjects = null;
                            BatchAutoFriendlyNames_ProductNames = null;
                            BatchAutoFriendlyNames_LevelObjects = null;
                            BatchAutoFriendlyNames_LevelNames = null;

                            // The collections are cleared before they are dropped, so any other
                            // code still holding a reference to the same object sees it empty.
                            ErrorQueue.Clear();
                            ErrorQueue = null;

                            PendingURLs.Clear();
                            PendingURLs = null;

                            LastURLs.Clear();
                            LastURLs = null;

                            FriendlyURLManagerStart = null;
                            ApplicationStart = null;
                        }
                        // Set on both paths, so a finalizer run after an explicit Dispose changes
                        // nothing more.
                        Disposed = true;
                    }
                }
            }
            public void Dispose()
            {
                Dispose(true);
                // Stops the finalizer from running after an explicit Dispose, because the cleanup
                // is already done.
                GC.SuppressFinalize(this);
            }
            ~Stats()
            {
                // Passes false so that only the Disposed flag is set and no other object is
                // touched during finalization.
                Dispose(false);
            }

            protected Boolean Disposed = false;
        }
        /// <summary>
        /// Public and assignable, and Dispose does not reset it, so after _Stats.Dispose() the
        /// field still points at the emptied instance.
        /// </summary>
        public static Stats _Stats;


        static GlobalStats()
        {
            // Runs once, before the first access to any GlobalStats member, so _Stats is never
            // null unless a caller assigns it.
            _Stats = new Stats();
        }
    }    
}
