/*
 * Runs a cache shrink on at most one background thread at a time and registers it with the ASP.NET
 * host through IRegisteredObject, so a host shutdown can stop it. Start launches the thread unless
 * one is already running or starting. The thread calls the subclass's DoShrink with the stored
 * settings, the delegates and a Stopped callback, and on exit clears the thread slot and
 * unregisters. Stop raises the flag that DoShrink polls and then waits for the thread or aborts
 * it. After a Stop, Reset must be called before Start can launch again.
 */
using System.Linq;
using System.Threading;
using System.Web.Hosting;

namespace Quaretix.InShop.Misc.Cache
{
    internal abstract class ShrinkBase : IRegisteredObject
    {

         public delegate long d_CountItems();
         public delegate bool d_RemoveCacheItem(string key, ref int timeout, CacheTracer tracer);
         public delegate bool d_Stopped();

        public abstract void DoShrink(
            LockHashTables Items, 
            CacheSharedObjects SharedObjects,
            CacheSettings Settings,
            d_CountItems CountItems,
            d_RemoveCacheItem removeItem,
            d_Stopped Stopped
            );

        /// <summary>
        /// Guards _shrinkThread together with the _starting check, so two Start calls cannot both
        /// claim the launch.
        /// </summary>
        object _shrinkLock = new object();
        Thread _shrinkThread = null; 

        /// <summary>
        /// Set by Stop and cleared only by Reset. While it is set, Start launches nothing and the
        /// Stopped callback returns true.
        /// </summary>
        LockBool _stoped = new LockBool(false);
        LockBool _starting = new LockBool(false);

        CacheSharedObjects _sharedObjects = null;
        CacheSettings _settings = null;
        d_CountItems _countItems = null;
        d_RemoveCacheItem _removeItem = null;

        public ShrinkBase(
            CacheSharedObjects sharedObjects, 
            CacheSettings settings,
            d_CountItems countItems, 
            d_RemoveCacheItem removeItem)
        {
            _sharedObjects = sharedObjects;
            _settings = settings;
            _countItems = countItems;
            _removeItem = removeItem;
        }

        private bool Stoped
        {
            get
            {
                return _stoped.Bool;
            }
            set
            {
                _stoped.Bool = value;
            }
        }

        public void Start(LockHashTables items)
        {
            bool RunShrink = false;

            lock (_shrinkLock)
            {
                if (_shrinkThread == null && !_starting.Bool)
                {
                    _starting.Bool = true;
                    RunShrink = true;
                }
            }

            // The launch happens outside the lock, and RunShrink is true only for the caller that
            // set _starting.
            if (_starting.Bool && RunShrink)
            {
                if (!Stoped)
                {
                    WorkStarted();

                    _shrinkThread = new Thread(Shrink);

                    // Stoped is checked again after registering, so a Stop that arrives in between
                    // keeps the thread from starting.
                    if (Stoped)
                    {
                        try
                        {
                            _shrinkThread.Abort();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        _shrinkThread.Start(items);
                    }
                }

                // Cleared whether or not a thread started, so a later Start can try again.
                _starting.Bool = false;
            }
        }

        /// <summary>
        /// Matches IRegisteredObject.Stop, which the host calls on shutdown. The thread is read
        /// under the lock but joined outside it, because the thread's own finally block takes the
        /// same lock. A non-immediate stop waits up to 5000 ms before aborting.
        /// </summary>
        public void Stop(bool immediate)
        {
            Stoped = true;

            Thread shrinkThread = null;

            lock (_shrinkLock)
            {
                if (_shrinkThread != null)
                {
                    shrinkThread = _shrinkThread;
                }
            }

            if (shrinkThread != null)
            {
                // If immediate, abort
                if (immediate)
                {
                    try
                    {
                        shrinkThread.Abort();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // else, more gracefully, give it a little time
                    // to finish the current operation
                    if (!shrinkThread.Join(5000))
                    {
                        // else hammer it...
                        try
                        {
                            shrinkThread.Abort();
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        public void Reset()
        {
            Stoped = false;
            _shrinkThread = null;
        }

        void WorkStarted()
        {
            HostingEnvironment.RegisterObject(this);
        }

        void WorkFinished()
        {
            HostingEnvironment.UnregisterObject(this);
        }

        void Shrink(object o)
        {
            try
            {
                if (o != null && o is LockHashTables)
                {
                    DoShrink(
                        o as LockHashTables,
                        _sharedObjects,
                        _settings,
                        _countItems,
                        _removeItem,
                        () => Stoped);
                }
            }
            finally
            {
                // Runs even if DoShrink throws. Clearing the slot under the lock lets the next
                // Start see that no thread is running.
                lock (_shrinkLock)
                {
                    _shrinkThread = null;
                    WorkFinished();
                }
            }
        }
    }
}
