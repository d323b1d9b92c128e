using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class DomainRedirectionSettingsByDomain : ConcurrentDictionary<string, DomainRedirectionSettings>
    {
        public DomainRedirectionSettingsByDomain() : base(StringComparer.InvariantCultureIgnoreCase) { }
        private DomainRedirectionSettings _baseSettings = new DomainRedirectionSettings();
        private object _locker = new object();
        public DomainRedirectionSettings BaseSettings
        {
            get
            {
                lock (_locker)
                {
                    return _baseSettings;
                }
            }
        }
        public DomainRedirectionSettings this[string domain]
        {
            get
            {
                // With no entries, the base settings are returned before any lookup takes place.
                if (Count == 0) return _baseSettings;
                DomainRedirectionSettings ds = null;
                bool isDomainFound = TryGetValue(domain, out ds);
                if (isDomainFound) return ds;
                else
                {
                    if ((domain.ToLower()).StartsWith("www."))
                    {
                        string domainWithoutWWW = domain.Substring(4);
                        if (TryGetValue(domainWithoutWWW, out ds)) return ds;
                    }
                    return _baseSettings;
                }
            }
        }
        internal void SetBaseSettings(DomainRedirectionSettings NewDomainRedirectionSettings)
        {
            lock (_locker)
            {
                _baseSettings = NewDomainRedirectionSettings;
            }
        }

        /// <summary>
        /// Entries are upserted first, and keys absent from the list are removed only afterwards,
        /// so a domain in both the old and the new set is never missing during the update. If a
        /// domain appears twice in the list, its later settings win.
        /// </summary>
        internal void Update(List<Tuple<string, DomainRedirectionSettings>> listDomainRedirectionSettings)
        {
            var domainKeyList = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            foreach (Tuple<string, DomainRedirectionSettings> t in listDomainRedirectionSettings)
            {
                var domain = t.Item1;
                var settings = t.Item2;
                if (!domainKeyList.ContainsKey(domain))
                {
                    domainKeyList.Add(domain, true);
                }
                AddOrUpdate(domain, settings, delegate (string key, DomainRedirectionSettings oldsetting) { return settings; });
            }
            var allKeys = new List<string>(Keys);
            foreach (var key in allKeys)
            {
                if (!domainKeyList.ContainsKey(key))
                {
                    DomainRedirectionSettings removedSetting;
                    TryRemove(key, out removedSetting);
                }
            }
        }
    }
}
