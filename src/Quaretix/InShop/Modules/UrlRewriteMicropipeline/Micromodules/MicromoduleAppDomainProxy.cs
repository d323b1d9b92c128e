/*
 * Forwards every IMicromodule call to a target object created inside an AppDomain supplied by an
 * AppDomainActivator for the configured application, and rebuilds that target whenever the domain
 * has gone away. GetTarget creates the target lazily under _SyncRoot, and the activator's
 * AppDomainUnload event clears it so the next call builds a new one. IsThreadSafe, Init and
 * ProcessRequest each take the current target, call it, and on AppDomainUnloadedException (Init
 * and ProcessRequest also on RemotingException) invalidate that target and loop again until a call
 * completes. Request data crosses the boundary as a string produced by MicroContext serialization.
 */
using System;
using System.Web;
using System.Security.Policy;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;
using System.Reflection;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    internal class MicromoduleAppDomainProxy : IMicromodule, IDisposable
    {
        private static readonly Type MicromoduleAppDomainProxyTargetType = typeof(MicromoduleAppDomainProxyTarget);
        /// <summary>
        /// Null means no live target; CreateTarget sets it, and the unload handler,
        /// InvalidateTarget and Dispose clear it.
        /// </summary>
        private MicromoduleAppDomainProxyTarget _Target;
        public AppDomainActivator _AppDomainActivatorInstance;
        private string _AssemblyName;
        private string _TypeName;
        private ConfigurationParametersConfig _ConfigurationProperties;
        /// <summary>
        /// Serializes creation and invalidation of _Target so concurrent callers build at most one
        /// target per domain.
        /// </summary>
        private object _SyncRoot = new object();
        private bool disposed = false;

        public MicromoduleAppDomainProxy(string Application, string AssemblyName, string TypeName, ConfigurationParametersConfig ConfigurationProperties)
        {
            _AppDomainActivatorInstance = AppDomainActivator.Create(Application);
            // Subscribed before any target exists, so an unload at any later point resets _Target.
            _AppDomainActivatorInstance.AppDomainUnload += new EventHandler(_AppDomainActivatorInstance_AppDomainUnload);

            _AssemblyName = AssemblyName;
            _TypeName = TypeName;
            // Kept so the target can be recreated with the same arguments after every unload.
            _ConfigurationProperties = ConfigurationProperties;
        }

        /// <summary>
        /// Invalidates the target - used when current target transparent proxy throws AppDomainUnloadedException.
        /// </summary>
        private void _AppDomainActivatorInstance_AppDomainUnload(object sender, EventArgs e)
        {
            lock (_SyncRoot)
            {
                _Target = null;
            }
        }

        private MicromoduleAppDomainProxyTarget GetTarget()
        {
            lock (_SyncRoot)
            {
                // CreateTarget runs while the lock is held, so threads waiting here receive the
                // instance it just built instead of building their own.
                if (_Target == null)
                    CreateTarget();

                return _Target;
            }
        }

        #region IMicromodule implementation
        public bool IsThreadSafe
        {
            get
            {
                bool done = false;
                bool retVal = false;
                do
                {
                    // Kept in a local so InvalidateTarget can tell whether another thread has
                    // already replaced this target.
                    MicromoduleAppDomainProxyTarget currentTarget = GetTarget();
                    try
                    {
                        retVal = currentTarget.IsThreadSafe;
                        done = true;
                    }
                    catch (AppDomainUnloadedException)
                    {
                        // There is no retry limit: while the domain keeps unloading, the getter
                        // keeps looping.
                        InvalidateTarget(currentTarget);
                        done = false;
                    }
                }
                while (!done);
                return retVal;
            }
        }

        /// <summary>
        /// Creates target MicromoduleAppDomainProxyTarget instance used for proxying.
        /// </summary>
        private void CreateTarget()
        {
            bool done = false;

            do
            {
                // Read again on each pass so a retry uses whatever domain the activator supplies
                // after InvalidateAppDomain.
                AppDomain appDomain = _AppDomainActivatorInstance.AppDomain;
                try
                {
                    // Case-sensitive type lookup, default binding flags, and no binder, culture or
                    // activation attributes; the three values are constructor arguments.
                    // ConfigurationParametersConfig is [Serializable] with its lock object and
                    // precomputed flag marked [NonSerialized], so a copy arriving in the other
                    // domain starts without a lock and not yet precomputed, which its Precompute
                    // handles.
                    _Target = (MicromoduleAppDomainProxyTarget)appDomain.CreateInstanceAndUnwrap(
                    MicromoduleAppDomainProxyTargetType.Assembly.FullName,
                    MicromoduleAppDomainProxyTargetType.FullName,
                    false,
                    0,
                    null,
                    new object[] {
                    _AssemblyName,
                    _TypeName,
                    _ConfigurationProperties
                }, null, null, null);
                    done = true;
                }
                catch (AppDomainUnloadedException)
                {
                    // Only the domain is reset here; _Target has not been assigned on this pass,
                    // so there is nothing to clear.
                    _AppDomainActivatorInstance.InvalidateAppDomain();
                    done = false;
                }
            }
            while (!done);
        }

        private void InvalidateTarget(MicromoduleAppDomainProxyTarget TargetToInvalidate)
        {
            if (TargetToInvalidate == null)
                return;

            lock (_SyncRoot)
            {
                // Clears the target only if it is still the one that failed; otherwise a newer
                // target and its fresh domain would be discarded by a late failure report.
                if (_Target == TargetToInvalidate)
                {
                    _Target = null;
                    _AppDomainActivatorInstance.InvalidateAppDomain();
                }
            }
        }

        /// <summary>
        /// Initializes Micromodule after instantiation.
        /// </summary>
        /// <param name="AppVirtualPath">Application virtual path.</param>
        /// <returns>True - initailization successfull.
        /// False - initialization failed.</returns>
        public bool Init(string AppVirtualPath)
        {
            bool done = false;
            bool retVal = false;

            do
            {
                MicromoduleAppDomainProxyTarget currentTarget = GetTarget();

                try
                {
                    // A failed Init is retried on a new target, so the value returned always comes
                    // from the target whose call completed.
                    retVal = currentTarget.Init(AppVirtualPath);
                    done = true;
                }
                catch (AppDomainUnloadedException)
                {
                    InvalidateTarget(currentTarget);
                    done = false;
                }
                catch (System.Runtime.Remoting.RemotingException)
                {
                    // Proby nam chce rict, ze remoting stranka je neaktivni, proto bysme meli zrusit target 
                    InvalidateTarget(currentTarget);
                    done = false;
                }
            }
            while (!done);

            return retVal;
        }

        /// <summary>
        /// Processes the request and modifies its properties.
        /// </summary>
        /// <param name="Context">Context of the request.</param>
        public void ProcessRequest(MicroContext Context)
        {
            bool done = false;
            do
            {
                MicromoduleAppDomainProxyTarget currentTarget = GetTarget();
                try
                {
                    // The target works on a serialized copy, and the result is written back into
                    // the caller's context, so flags such as EndMicroPipeline reach the pipeline.
                    string modifiedContext = currentTarget.ProcessRequest(Context.SerializeToString());
                    Context.DeserializeFromString(modifiedContext);
                    done = true;
                }
                catch (AppDomainUnloadedException)
                {
                    InvalidateTarget(currentTarget);
                    done = false;
                }
                catch (System.Runtime.Remoting.RemotingException)
                {
                    // Proby nam chce rict, ze remoting stranka je neaktivni, proto bysme meli zrusit target 
                    InvalidateTarget(currentTarget);
                    done = false;
                }
            }
            while (!done);
        }
        #endregion IMicromodule implementation

        /// <summary>
        /// The finalizer passes false so the remote target is not touched during finalization.
        /// Failures from an unloaded domain or a dead remoting channel are ignored because there is
        /// nothing left to release. This does not take _SyncRoot.
        /// </summary>
        public void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources
                if (disposing)
                {
                    // Dispose managed resources(if necesery)
                    if (_Target != null)
                    {
                        try
                        {
                            _Target.Dispose();
                        }
                        catch (AppDomainUnloadedException)
                        { }
                        catch (System.Runtime.Remoting.RemotingException)
                        { }
                    }
                    _Target = null;
                }

                // Set even when disposing is false, so any later call returns at once.
                this.disposed = true;
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            // Call the private Dispose(bool) helper and indicate 
            // that we are explicitly disposing
            this.Dispose(true);

            // Tell the garbage collector that the object doesn't require any
            // cleanup when collected since Dispose was called explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion

        ~MicromoduleAppDomainProxy()
        {
            this.Dispose(false);
        }
    }
}
