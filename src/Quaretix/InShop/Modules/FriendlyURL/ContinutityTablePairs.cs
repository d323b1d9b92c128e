/*
 * Groups the entries of a names tree by the ID and item type of their values, so every tree key
 * and value pair that points at the same object can be found in one lookup. The constructor builds
 * the whole index once from the given dictionary. Later calls only read it through
 * GetPairsByIDAndType.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL {
    public class ContinutityTablePairs {

        /// <summary>
        /// The hash code uses only ID, so keys with the same ID but different ItemType land in the
        /// same bucket. Equals still tells them apart by comparing both fields.
        /// </summary>
        internal class KeyIDType : IEquatable<KeyIDType> {
            public KeyIDType(int ID, ItemTypes ItemType) {
                this.ID = ID;
                this.ItemType = ItemType;
            }
            public int ID { get; private set; }
            public ItemTypes ItemType { get; private set; }

            public override int GetHashCode() {
                return this.ID;
            }
            public override bool Equals(Object obj) {
                if (obj is KeyIDType)
                    return Equals(obj as KeyIDType);

                return false;
            }
            public bool Equals(KeyIDType obj) {
                return (obj != null) && obj.ID == this.ID && obj.ItemType == this.ItemType;
            }
        }

        /// <summary>
        /// Maps each (ID, ItemType) key to every pair from the source tree whose value has that ID
        /// and type, in the tree's enumeration order.
        /// </summary>
        private Dictionary<KeyIDType, List<KeyValuePair<ItemsTreeKey, ItemsTreeValue>>> _table = null;

        //Inicializuje režim zařazení (režim = hash tabulka v alternativní úpravě)
        public ContinutityTablePairs(Dictionary<ItemsTreeKey, ItemsTreeValue> dNamesTree) {
            _table = new Dictionary<KeyIDType, List<KeyValuePair<ItemsTreeKey, ItemsTreeValue>>>();

            KeyIDType key;
            List<KeyValuePair<ItemsTreeKey, ItemsTreeValue>> value;
            // Each pair is appended to its key's list, and the list is created on first sight of
            // the key. For example, two tree keys whose values both carry ID 7 of the same type
            // end up in one list of two pairs.
            foreach (KeyValuePair<ItemsTreeKey, ItemsTreeValue> kvp in dNamesTree) {
                key = new KeyIDType(kvp.Value.ID, kvp.Value.ItemType);
                if (_table.ContainsKey(key)) {
                    value = _table[key];
                } else {
                    value = new List<KeyValuePair<ItemsTreeKey, ItemsTreeValue>>();
                    _table.Add(key, value);
                }
                value.Add(kvp);
            }
        }

        /// <summary>
        /// Returns null when no entry has this ID and type. Otherwise it returns the stored list
        /// itself rather than a copy, so any change made by a caller alters the index.
        /// </summary>
        public List<KeyValuePair<ItemsTreeKey, ItemsTreeValue>> GetPairsByIDAndType(int ID, ItemTypes ItemType) {
            var key = new KeyIDType(ID, ItemType);
            if (_table.ContainsKey(key)) {
                return _table[key];
            } 
            
            return null;
        }

    }

}
