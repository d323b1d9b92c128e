/*
 * Holds external-category entries and can split them by level. FindByLevel builds a dictionary on
 * its first call, mapping each IDLevel to a per-level subcollection, and answers later calls from
 * that dictionary. The public constructors pass straight to the base collection.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    public class ExternalCategoryForLevelCollection : BasicCollection
    {
        private Dictionary<int, ExternalCategoryForLevelCollectionForLevel> _table;

        //------------------------------

        public ExternalCategoryForLevelCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, String inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }

        //------------------------------

        public new ExternalCategoryForLevel this[int index]
        {
            // Casts the base item, so every element of this collection is expected to be an
            // ExternalCategoryForLevel.
            get { return (ExternalCategoryForLevel)(base[index]); }
        }

        internal ExternalCategoryForLevelCollectionForLevel FindByLevel(Level level)
        {
            // The table is built once, from the items present at the first call, and is reused by
            // every later call.
            if (_table == null)
            {
                _table = fillTableByLevel();
            }

            ExternalCategoryForLevelCollectionForLevel result = null;
            // For a level with no entries, a new empty subcollection is returned each time and is
            // not stored in the table.
            if (_table.ContainsKey(level.IDLevel)) result = _table[level.IDLevel];
            else
            {
                result = new ExternalCategoryForLevelCollectionForLevel(_BusinessCore,"ExternalCategoryForLevelCollectionForLevel",level);
                result.ManuallyFilled = true;
            }

            return result;
        }

        /// <summary>
        /// Walks the items in order and adds each one to the subcollection for its IDLevel,
        /// creating that subcollection the first time the level appears. Items of one level
        /// therefore keep their relative order.
        /// </summary>
        private Dictionary<int, ExternalCategoryForLevelCollectionForLevel> fillTableByLevel()
        {
            var result = new Dictionary<int, ExternalCategoryForLevelCollectionForLevel>();
            for (int i = 0; i < Count; i++)
            {
                var item = this[i];
                int idLevel = item.IDLevel;
                ExternalCategoryForLevelCollectionForLevel collection = null;
                if (result.ContainsKey(idLevel)) collection = result[idLevel];
                else
                {
                    // The subcollection is owned by the item's Level object and marked
                    // ManuallyFilled, since it is filled here by Add rather than loaded.
                    collection = new ExternalCategoryForLevelCollectionForLevel(_BusinessCore, "ExternalCategoryForLevelCollectionForLevel", item.Level);
                    collection.ManuallyFilled = true;
                    result.Add(idLevel,collection);
                }
                collection.Add(item);
            }
            return result;
        }        

    }
}
