/*
 * Composite key of a name, a parent ID and a custom-names flag, with value equality and hashing
 * for use in dictionaries. It also round-trips through a plain class for caching:
 * GetSerializableData copies the three fields into an ItemsTreeKeySerializable, and the object
 * constructor copies them back.
 */
using System;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public struct ItemsTreeKey
    {
        public string Name;
        public int ParentID;
        public bool PreferCustomNames;

        public ItemsTreeKey(string Name, int ParentID, bool PreferCustomNames)
        {
            this.Name = Name;
            this.ParentID = ParentID;
            this.PreferCustomNames = PreferCustomNames;
        }

        #region Equals & GetHashCode

        /// <summary>
        /// Name is compared with string.Equals, which is ordinal and case-sensitive; it is called
        /// on this.Name, so this key's Name must not be null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ItemsTreeKey)
            {
                return this.Name.Equals(((ItemsTreeKey)obj).Name)
                    && this.ParentID == ((ItemsTreeKey)obj).ParentID
                    && this.PreferCustomNames == ((ItemsTreeKey)obj).PreferCustomNames;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Sum of the parts: a Name hash h, ParentID 7 and true (hash 1) give h + 8. Name must
            // be non-null here too.
            return Name.GetHashCode() + ParentID + PreferCustomNames.GetHashCode();
        }

        public bool CustomEquals(ItemsTreeKey y)
        {
            // Same test as Equals without boxing; == also treats two null Names as equal.
            return this.Name == y.Name
                && this.ParentID == y.ParentID
                && this.PreferCustomNames == y.PreferCustomNames;
        }

        public int CustomGetHashCode()
        {
            return Name.GetHashCode() + ParentID + PreferCustomNames.GetHashCode();
        }

        #endregion

        #region Clone
        /// <summary>
        /// Key bude serializovan (pro ASP.NET cache)
        /// </summary>
        public object GetSerializableData()
        {
            return new ItemsTreeKeySerializable
            {
                Name = this.Name,
                ParentID = this.ParentID,
                PreferCustomNames = this.PreferCustomNames
            };
        }

        /// <summary>
        /// Vezme serializovany (cachovany) key a zpet jej rozsifruje
        /// </summary>
        public ItemsTreeKey(Object o)
        {
            // Any other input, null included, yields the default key: Name null, ParentID 0 and
            // PreferCustomNames false.
            if (o is ItemsTreeKeySerializable)
            {
                ItemsTreeKeySerializable o2 = o as ItemsTreeKeySerializable;
                this.Name = o2.Name;
                this.ParentID = o2.ParentID;
                this.PreferCustomNames = o2.PreferCustomNames;
            }
            else
            {
                this.Name = null;
                this.ParentID = 0;
                this.PreferCustomNames = false;
            }
        }

        #endregion
    }

    public class ItemsTreeKeySerializable
    {
        public string Name;
        public int ParentID;
        public bool PreferCustomNames;
    }
}
