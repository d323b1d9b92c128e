using System;
using System.Configuration;
using System.Collections.Generic;
using System.Threading;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration
{
    /// <summary>
    /// Represents the configuration parameters of micromodule. 
    /// </summary>
    [Serializable]
    public class ConfigurationParametersConfig : List<ConfigurationParameterConfig>
    {
        /// <summary>
        /// Both fields are skipped by serialization. A copy in another AppDomain arrives with
        /// _SyncRoot null and _Precomputed false, which is why the lock object is created lazily.
        /// </summary>
        [NonSerialized]
        private object _SyncRoot = new object();
        [NonSerialized]
        private bool _Precomputed = false;

        internal void Precompute(Type MicromoduleType)
        {
            //Double check locking pattern for lazy initialization
            if (_SyncRoot == null)
            {
                //initialization wasn't too expensive so we use application _SyncRoot 
                Interlocked.CompareExchange(ref _SyncRoot, new object(), null);
            }
            // CompareExchange makes every thread lock the same object even if several saw null at
            // once.
            lock (_SyncRoot)
            {
                // The type from the first call wins. Later calls with another type do nothing.
                if (_Precomputed) return;
                foreach (ConfigurationParameterConfig param in this)
                {
                    param.Precompute(MicromoduleType);
                }
                _Precomputed = true;
            }
        }
    }
}
