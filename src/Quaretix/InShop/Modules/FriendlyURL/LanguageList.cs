/*
 * Keeps languages in insertion order and indexes them by ID and by lower-cased text; both maps
 * store the item's list position. Add ignores an ID it has already seen. The default language is
 * the one flagged when added; failing that, the first with text "CS"; failing that, the first
 * item.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class LanguageList : List<LanguageItem>
    {
        Dictionary<int, int> _dID = new Dictionary<int, int>();
        Dictionary<string, int> _dText = new Dictionary<string, int>();
        LanguageItem _default = null;

        public void Add(int LanguageID, string LanguageText, bool isDefault)
        {
            if (!_dID.ContainsKey(LanguageID))
            {
                LanguageItem liLanguageItem = new LanguageItem(LanguageID, LanguageText, isDefault);
                // Count is read before base.Add, so it is the position the new item will take; the
                // third language added is stored at index 2.
                _dID.Add(LanguageID, Count);
                _dText.Add(LanguageText.ToLower(), Count);
                base.Add(liLanguageItem);

                if (isDefault) { _default = liLanguageItem; }
            }
        }
        
        /// <summary>
        /// Both the stored keys and the argument are lower-cased, so matching ignores case; null or
        /// unknown text gives null.
        /// </summary>
        public int? TryTranslateToLanguageID(string LanguageAbbrev)
        {
            if (LanguageAbbrev == null) return null;
            LanguageAbbrev = LanguageAbbrev.ToLower();

            if (_dText.ContainsKey(LanguageAbbrev))
                return base[_dText[LanguageAbbrev]].LanguageID;
            else return null;
        }
        public string TryTranslateToLanguageAbbrev(int LanguageID)
        {
            if (_dID.ContainsKey(LanguageID))
                return base[_dID[LanguageID]].LanguageText;
            else return null;
        }
        public LanguageItem GetDefaultLanguageItem()
        {
            // The fallback default is chosen on first request and cached; an empty list returns
            // null.
            if (_default == null && Count > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (base[i].LanguageText == "CS") { _default = base[i]; break; }
                }
                if (_default == null) { _default = base[0]; } // neexistuje zadny default
            }
            return _default;
        }
        public LanguageIDs GetCopyLanguageIDs()
        {
            return new LanguageIDs(_dID.Keys);
        }
        /// <summary>
        /// Unlike the other lookups, this scans LanguageCode linearly, ignoring case, and returns
        /// -1 when nothing matches.
        /// </summary>
        internal int GetLanguageID(string langCode)
        {
            for (int i = 0; i < Count; i++)
            {
                LanguageItem item = base[i];
                if (String.Compare(item.LanguageCode, langCode, true) == 0) return item.LanguageID;
            }
            return -1;
        }
    }
}
