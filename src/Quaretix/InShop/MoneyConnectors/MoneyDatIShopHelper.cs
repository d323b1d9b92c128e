/*
 * Builds a name-sorted list of shops from a MoneyDatIniFileHelper and looks shops up by ID. A
 * plain INI source gives just one Default shop with ID 0. A DAT source gives one shop per section
 * found for "imoney", read from its shopid and shopname keys, or Default if none can be read.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.MoneyConnectors
{
    internal class MoneyDatIShopHelper
    {
        #region Service
        private List<MoneyIShop> _lmiShops = new List<MoneyIShop>();
        public MoneyDatIShopHelper(MoneyDatIniFileHelper mdifHelper)
        {
            // Pokud se nejedná o DAT soubor, tak MŮŽE být jenom default.
            if (!mdifHelper.IsDatFile)
            {
                _lmiShops.Add(new MoneyIShop(0, "Default"));
            }
            else
            {
                List<String> lSections = mdifHelper.TryFindSectionsByName("imoney");
                String sName;
                int iID;
                foreach (String sSection in lSections)
                {
                    try
                    {
                        sName = mdifHelper[sSection]["shopid"];
                        iID = 0;
                        // TryParse leaves iID at 0 on failure, so a shopid such as "abc" gives a
                        // shop with ID 0.
                        Int32.TryParse(sName, out iID);
                        sName = mdifHelper[sSection]["shopname"];

                        _lmiShops.Add(new MoneyIShop(iID, sName));
                    }
                    catch { }
                }
                if (_lmiShops.Count == 0)
                {
                    _lmiShops.Add(new MoneyIShop(0, "Default"));
                }
            }
            // CompareTo on strings is culture-sensitive, so the order follows the current
            // culture's rules for shop names.
            _lmiShops.Sort((x, y) => x.Name.CompareTo(y.Name));
        }

        public List<MoneyIShop> MIShops { get { return _lmiShops; } }

        /// <summary>
        /// Lookup goes in three steps: the first shop with a matching ID, then the first shop
        /// flagged IsDefault, then a new Default with ID 0. For example, asking for ID 5 when only
        /// IDs 1 and 2 exist and neither is default returns a fresh Default.
        /// </summary>
        public MoneyIShop GetMIShopByID(int iMoneyID)
        {
            foreach (MoneyIShop mis in _lmiShops)
            {
                if (mis.ID == iMoneyID) return mis;
            }

            foreach (MoneyIShop mis in _lmiShops)
            {
                if (mis.IsDefault) return mis;
            }

            return new MoneyIShop(0, "Default");
        }
        #endregion
        #region Static
        public static MoneyIShop GetMIShopDefault()
        {
            return new MoneyIShop(0, "Default");
        }
        #endregion
    }
}
