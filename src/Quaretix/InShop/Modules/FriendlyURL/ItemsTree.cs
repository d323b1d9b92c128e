/*
 * Indexes friendly names by a key of name, parent level and PreferCustomNames, storing an
 * ItemsTreeValue that records which item owns the name and in which languages. AddItem either adds
 * a language to an existing value or creates one value and registers that same object under every
 * parent level. CanBeAdded reports whether a name is already taken by a different object. When
 * letter case matters, keys arriving with a casing different from the stored name are recorded in
 * a second tree, so lookups can tell whether the casing matched. FlushToFile dumps all entries for
 * debugging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    #region Item Cache Wrapper
    internal class ItemsTree : CaseInsensitiveTreeBase<ItemsTreeValue>
    {
        public ItemsTree(bool LetterCaseMatters)
        {
            _LetterCaseMatters = LetterCaseMatters;
        }
        bool _LetterCaseMatters = false;
        /// <summary>
        /// Records keys that matched a stored value while spelled with different letter case. It is
        /// written only when _LetterCaseMatters is true, and IsExactLetterCaseMatch consults it.
        /// </summary>
        CaseInsensitiveTreeBase<bool> _CaseSensitiveTable = new CaseInsensitiveTreeBase<bool>(); // differses in letter case from values in basic table
        // synchronizace se resi v cache wrapperu ("obalu" Cache objektu) (pro chache jednotilivych spojeni by to bylo zbytecne)
        public bool CanBeAdded(string Name, InLevelsList AllInLevels, bool PreferCustomNames, int ItemID, ItemTypes ItemType)
        {
            // Fails as soon as any level holds the name for another object; an empty level list
            // returns true.
            for (int i = 0; i < AllInLevels.Count; i++)
            {
                if (!CanBeAdded(Name, AllInLevels[i], PreferCustomNames, ItemID, ItemType)) return false;
            }
            return true;
        }
        public bool CanBeAdded(string Name, int ParentLevelID, bool PreferCustomNames, int ItemID, ItemTypes ItemType)
        {
            ItemsTreeValue Value;
            if (TryGetValue(new ItemsTreeKey(Name, ParentLevelID, PreferCustomNames), out Value))
            {
                // An existing key is a conflict only when it belongs to another object; the same
                // item and type may reuse its own name.
                return Value.RepresentsTheSameObject(ItemID, ItemType);
            }
            else return true;
        }
        /// <summary>
        /// The value's Name is filled from the key when null; otherwise it must equal the key's
        /// name exactly, or an exception is thrown. An existing key keeps its original value, and
        /// only a differing letter case is noted.
        /// </summary>
        public override void Add(ItemsTreeKey Key, ItemsTreeValue Value)
        {
            if (Value.Name == null) Value.Name = Key.Name; // Name is also part of Value object!
            else { if (Value.Name != Key.Name) throw new Exception("Nazev v klici a v hodnote se neshoduje!"); }
            ItemsTreeValue OriginalValue;
            if (TryGetValue(Key, out OriginalValue))
            {
                // if current Value is already registered, check letter case!
                if (_LetterCaseMatters)
                {
                    if (!IsExactLetterCaseMatch(Key, OriginalValue)) _CaseSensitiveTable.Add(Key, true);
                }
            }
            else base.Add(Key, Value);
        }

        public void AddLanguaguesToItem(ItemsTreeValue itemTreeValue, LanguageIDs lIDs)
        {
            IEnumerator<int> iter = lIDs.GetEnumerator();
            while (iter.MoveNext())
            {
                int langID = iter.Current;
                itemTreeValue.AddLanguage(langID);
            }
        }
        private bool IsExactLetterCaseMatch(ItemsTreeKey Key, ItemsTreeValue Value)
        {
            if (LetterCaseIsEqual(Key.Name, Value.Name)) return true;
            // Besides an exact match, this accepts the case where a key built from the stored
            // name, parent and preference is already recorded in _CaseSensitiveTable.
            return (_LetterCaseMatters && _CaseSensitiveTable.Count > 0 && _CaseSensitiveTable.Contains(new ItemsTreeKey(Value.Name, Key.ParentID, Key.PreferCustomNames)));
        }
        public bool TryGetValue(ItemsTreeKey Key, out ItemsTreeValue Value, out bool LetterCaseMatches)
        {
            if (this.TryGetValue(Key, out Value))
            {
                LetterCaseMatches = IsExactLetterCaseMatch(Key, Value);
                return true;
            }
            else
            {
                LetterCaseMatches = false;
                return false;
            }
        }
        /// <summary>
        /// Checks compatibility of LanguageIDs and adds Item to ItemsTree in case of success.
        /// </summary>
        public bool AddItem(string FriendlyName, ItemTypes IT, int ItemID, bool PreferCustomNames, int LanguageID, InLevelsList InLevels, out ItemsTreeValue Item)
        {
            // Without parent levels nothing is stored: Item is null and the result is false.
            if (InLevels == null || InLevels.Count == 0)
            {
                Item = null;
                return false;
            }
            else
            {
                bool LetterCaseMatched;
                // Only the first level is used to find an existing entry. On a hit, the language
                // is added to that value, which is the same object stored under the other levels.
                ItemsTreeKey Key = new ItemsTreeKey(FriendlyName, InLevels[0], PreferCustomNames);
                try
                {
                    if (TryGetValue(Key, out Item, out LetterCaseMatched))
                    {
                        Item.AddLanguage(LanguageID);
                        if (_LetterCaseMatters && !LetterCaseMatched) _CaseSensitiveTable[Key] = true;
                        return true;
                    }
                    else
                    {
                        // The new value is shared by reference across all level keys, so a later
                        // AddLanguage through any key affects every level.
                        // RedirectFromAllStoreAllowed follows InLevels.ContainsNormalLevel.
                        Item = new ItemsTreeValue(ItemID, IT, LanguageID);
                        Item.RedirectFromAllStoreAllowed = InLevels.ContainsNormalLevel;
                        for (int i = 0; i < InLevels.Count; i++)
                        {
                            Key = new ItemsTreeKey(FriendlyName, InLevels[i], PreferCustomNames);
                            Add(Key, Item);
                        }
                        return true;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Deletes any existing file, then writes a header and one tab-separated line per entry.
        /// Every exception is swallowed, so a failed dump never reaches the caller.
        /// </summary>
        public void FlushToFile(string sFileName)
        {
            try
            {
                FileInfo fiInfo = new FileInfo(sFileName);
                if (fiInfo.Exists) fiInfo.Delete();
                using (StreamWriter sw = fiInfo.AppendText())
                {
                    sw.WriteLine(string.Format("Key({0},\t{1},\t{2})\tValue({3},\t{4},\t{5})", "Name", "ParentID", "PreferCustomNames", "ID", "ItemType", "Languages count: (lang; ...)"));
                    sw.WriteLine("====================================================================================================================");
                    foreach (KeyValuePair<ItemsTreeKey, ItemsTreeValue> pair in this.ItemsList)
                    {
                        sw.WriteLine(string.Format("Key({0},\t{1},\t{2})\tValue({3},\t{4},\t{5}:({6}))", pair.Key.Name, pair.Key.ParentID, pair.Key.PreferCustomNames, pair.Value.ID, pair.Value.ItemType, pair.Value.LanguagesCount, pair.Value.LanguagesString()));
                    }
                }
            }
            catch (Exception) { }
        }
        public Dictionary<ItemsTreeKey, ItemsTreeValue>.Enumerator GetItemsEnumerator()
        {
            return this.ItemsList.GetEnumerator();
        }
        public Dictionary<ItemsTreeKey, ItemsTreeValue> GetItemsDictionary()
        {
            return this.ItemsList;
        }
    }
    #endregion Cache Wrapper
}
