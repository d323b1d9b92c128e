/*
 * Presents a read-only view of a string collection with some items hidden. Enumeration and
 * Contains read the source collection on every call, so the view follows later changes to it.
 * Every match is checked against the forbidden list with the same comparer. All mutating members,
 * CopyTo and Count throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class FilteredCollection : ICollection<string>
    {
        private ICollection<string> _SourceCollection;
        private List<string> _ForbiddenItems;
        private IEqualityComparer<string> _Comparer;

        internal FilteredCollection(ICollection<string> SourceCollection, IEnumerable<string> ForbiddenItems, IEqualityComparer<string> Comparer)
        {
            if (SourceCollection == null || ForbiddenItems == null || Comparer == null)
                throw new ArgumentNullException();
            _SourceCollection = SourceCollection;
            // A List argument is kept by reference, so later changes to it change what the view
            // hides; any other sequence is copied once here.
            _ForbiddenItems = ForbiddenItems as List<string>
                ?? new List<string>(ForbiddenItems);
            _Comparer = Comparer;
        }

        public void Add(string item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(string Item)
        {
            // Linear scan using the supplied comparer; once a source key matches, the answer
            // depends only on whether Item is forbidden.
            foreach (string Key in _SourceCollection)
                if (_Comparer.Equals(Key, Item))
                    return IsNotForbidden(Item);
            return false;
        }

        public void CopyTo(string[] array, int arrayIndex)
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

        public bool Remove(string item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<string> GetEnumerator()
        {
            // Lazy iterator: with source keys a, b, c and forbidden b, the sequence is a, c.
            foreach (string Key in _SourceCollection)
                if (IsNotForbidden(Key))
                    yield return Key;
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
            // The comparer decides, so with a case-insensitive comparer a forbidden "b" also hides
            // "B".
            for (int i = 0; i < _ForbiddenItems.Count; i++)
            {
                if (_Comparer.Equals(Key, _ForbiddenItems[i]))
                    return false;
            }
            return true;
        }
    }
    
}
