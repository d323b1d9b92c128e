using System;
using System.Collections.Generic;
using Quaretix.InShop.Global;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// One restriction of the licence: its allowed value and the licence (version) granting it.
    /// </summary>
    public class MSRestrictionProxy
    {
        public string Key;
        public object Value;
        public string Licence;
    }

    /// <summary>
    /// The licence restrictions as the Designer checks them, read from the licence data
    /// (Restrictions.Table).
    /// </summary>
    public class MSRestrictions
    {
        private const string DEMO_LICENCE = "demo";

        private static MSRestrictions instance = new MSRestrictions();

        private bool loaded;
        private List<MSRestrictionProxy> restrictionProxyList;

        public static MSRestrictions Instance
        {
            get { return instance; }
        }

        public bool Loaded
        {
            get { return loaded; }
        }

        public List<MSRestrictionProxy> RestrictionProxyList
        {
            get { return restrictionProxyList; }
        }

        /// <summary>
        /// A demo installation: the licence data grant their restrictions under the demo licence.
        /// </summary>
        public bool IsDemo
        {
            get
            {
                if (!loaded || restrictionProxyList.Count == 0)
                    return false;
                foreach (MSRestrictionProxy proxy in restrictionProxyList)
                    if (!String.Equals(proxy.Licence, DEMO_LICENCE, StringComparison.OrdinalIgnoreCase))
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Reads the restrictions from the licence data, loading them from the shop database of
        /// the current DBEngine when nothing has loaded them yet; without data Loaded stays false.
        /// </summary>
        public void TryLoadData()
        {
            if (loaded)
                return;
            if (Restrictions.Table.Count == 0 && DBEngine.GetInstance() != null)
                RestrictionManager.Instance.LoadRestrictions(DBEngine.GetInstance());
            if (Restrictions.Table.Count == 0)
                return;
            List<MSRestrictionProxy> list = new List<MSRestrictionProxy>();
            foreach (KeyValuePair<string, RestrictionValue> pair in Restrictions.Table)
            {
                MSRestrictionProxy proxy = new MSRestrictionProxy();
                proxy.Key = pair.Key;
                proxy.Value = pair.Value.Value;
                proxy.Licence = pair.Value.Version;
                list.Add(proxy);
            }
            restrictionProxyList = list;
            loaded = true;
        }

        public static MSRestrictionProxy FindRestrictionProxy(string key)
        {
            if (!instance.loaded)
                return null;
            return instance.restrictionProxyList.Find(delegate(MSRestrictionProxy p) { return String.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase); });
        }
    }
}
