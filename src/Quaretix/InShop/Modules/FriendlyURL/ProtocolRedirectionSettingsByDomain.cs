using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class ProtocolRedirectionSettingsByDomain : ConcurrentDictionary<string, ProtocolRedirectionSettings>
    {
        public ProtocolRedirectionSettingsByDomain() : base(StringComparer.InvariantCultureIgnoreCase) { }
        private ProtocolRedirectionSettings _baseSettings = new ProtocolRedirectionSettings();
        private object _locker = new object();
        public ProtocolRedirectionSettings BaseSettings
        {
            get
            {
                lock (_locker)
                {
                    return _baseSettings;
                }
            }
        }
        public ProtocolRedirectionSettings this[string domain]
        {
            get
            {
                if (Count == 0) return _baseSettings;
                ProtocolRedirectionSettings ds;
                if (TryGetValue(domain, out ds)) return ds;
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
        public void SetBaseSettings(ProtocolRedirectionSettings value)
        {
            lock (_locker)
            {
                _baseSettings = value;
            }
        }
        /// <summary>
        /// Entries are upserted first, and keys absent from the list are removed afterwards, so
        /// domains kept in both sets stay present throughout. A domain listed twice ends with its
        /// later settings.
        /// </summary>
        internal void Update(List<Tuple<string, ProtocolRedirectionSettings>> listProtocolRedirectionSettings)
        {
            var domainKeyList = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            foreach (Tuple<string, ProtocolRedirectionSettings> t in listProtocolRedirectionSettings)
            {
                var domain = t.Item1;
                var settings = t.Item2;
                if (!domainKeyList.ContainsKey(domain))
                {
                    domainKeyList.Add(domain, true);
                }
                AddOrUpdate(domain, settings, delegate (string key, ProtocolRedirectionSettings oldsetting) { return settings; });
            }
            var allKeys = new List<string>(Keys);
            foreach (var key in allKeys)
            {
                if (!domainKeyList.ContainsKey(key))
                {
                    ProtocolRedirectionSettings removedSetting;
                    TryRemove(key, out removedSetting);
                }
            }
        }
        /// <summary>
        /// Returns the exclusion list from the base settings only, never from a per-domain entry,
        /// and reads _baseSettings without taking _locker.
        /// </summary>
        public string[] DisableProtocolRedirectionForDomains
        {
            get
            {
                return _baseSettings.DisableProtocolRedirectionForDomains;
            }
        }
    }
}
