/*
 * Wraps a string dictionary as a read-only view that hides a set of forbidden keys. The
 * constructor picks one of two modes. For larger dictionaries it keeps the source by reference and
 * filters on every lookup; for small ones it copies the source without the forbidden keys, after
 * which nothing needs filtering. ContainsKey, TryGetValue, the indexer and Keys go through
 * IsNotForbidden, which answers true at once in copy mode. Values, Count, enumeration and every
 * mutating member throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    class FilteredDictionary : IDictionary<string, string>
    {
        private Dictionary<string, string> _SourceDictionary;
        private List<string> _ForbiddenItems;
        private bool _ForbiddenItemsIsFiltered;
        /// <summary>
        /// True when _SourceDictionary is a private copy already stripped of forbidden keys;
        /// _ForbiddenItems is then empty.
        /// </summary>
        private bool _CopyMode;

        internal FilteredDictionary(Dictionary<string, string> SourceDictionary, IEnumerable<string> ForbiddenItems)
        {
            if (SourceDictionary == null || ForbiddenItems == null)
                throw new ArgumentNullException();
            // When a List is passed in, it is used as is, not copied.
            _ForbiddenItems = ForbiddenItems as List<string> 
                ?? new List<string>(ForbiddenItems);
            // Example: 10 entries and 3 forbidden keys give 10 - 3 = 7, which is at least 5, so
            // the source is filtered in place. 6 entries and 3 forbidden give 3, which is below 5
            // and not over 50, so a copy is made. More than 50 entries always filters in place,
            // whatever the forbidden count.
            if (SourceDictionary.Count > 50 || SourceDictionary.Count - _ForbiddenItems.Count >= 5)
            {
                // vyplati se filtrovat
                _SourceDictionary = SourceDictionary;
                _ForbiddenItemsIsFiltered = false;
                _CopyMode = false;
            }
            else
            {
                // kopirujeme
                _SourceDictionary = new Dictionary<string, string>(SourceDictionary, SourceDictionary.Comparer);
                // Dictionary.Remove on an absent key just returns false, so forbidden keys that
                // are not present do no harm.
                for (int i = 0; i < _ForbiddenItems.Count; i++)
                    _SourceDictionary.Remove(_ForbiddenItems[i]);
                // Emptied because the removed keys no longer need checking on each lookup.
                _ForbiddenItems = new List<string>();
                _CopyMode = true;
            }
        }

        public void Add(string key, string value)
        {
            throw new NotSupportedException();
        }

        public bool ContainsKey(string key)
        {
            // The dictionary lookup runs first, and the forbidden scan happens only for keys
            // actually present.
            if (_SourceDictionary.ContainsKey(key))
                return IsNotForbidden(key);
            else
                return false;
        }

        public ICollection<string> Keys
        {
            get 
            {
                // In filter mode the returned FilteredCollection shares _ForbiddenItems and the
                // source comparer, so it hides keys by the same rule as ContainsKey.
                if (_CopyMode)
                    // jiz neni duvod ridit se chovanim orig. slovniku, rozsireni jeho API neda vubec moc prace 
                    return _SourceDictionary.Keys;
                else
                    return new FilteredCollection(_SourceDictionary.Keys, _ForbiddenItems, _SourceDictionary.Comparer);
            }
        }

        public bool Remove(string Key)
        {
            throw new NotSupportedException();
        }

        public bool TryGetValue(string Key, out string Value)
        {
            // The forbidden check comes first, so a forbidden key yields false and a null Value
            // even though the source holds it.
            if (IsNotForbidden(Key))
                return _SourceDictionary.TryGetValue(Key, out Value);
            else
            {
                Value = null;
                return false;
            }
        }

        public ICollection<string> Values
        {
            get 
            {
                throw new NotSupportedException();
            }
        }

        public string this[string Key]
        {
            get
            {
                // Read before the forbidden check, so a missing key throws KeyNotFoundException
                // from the source itself, and a present but forbidden key throws a new one.
                string Result = _SourceDictionary[Key];
                if (IsNotForbidden(Key))
                    return Result;
                else
                    throw new KeyNotFoundException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void Add(KeyValuePair<string, string> item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(KeyValuePair<string, string> item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get 
            {
                throw new NotSupportedException();
            }
        }

        public bool IsReadOnly
        {
            get 
            {
                return true;
            }
        }

        public bool Remove(KeyValuePair<string, string> item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Kontroluje, zda je klic vyfiltrovan
        /// </summary>
        private bool IsNotForbidden(string Key)
        {
            if (_CopyMode)
                // kopie nic nefiltruje
                return true;
            // The dictionary's own comparer is used, so forbidden matching follows the same rules
            // as key lookup.
            IEqualityComparer<string> Comparer = _SourceDictionary.Comparer;
            for (int i = 0; i < _ForbiddenItems.Count; i++)
            {
                if (Comparer.Equals(_ForbiddenItems[i], Key))
                    return false;
            }
            return true;
        }
    }
}
