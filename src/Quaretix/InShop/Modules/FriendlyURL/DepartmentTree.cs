/*
 * Collects flat department-tree rows and answers lookups over them by name. Add appends each row
 * in order and, as it goes, records the ID of the first ROOT row and a deduplicated list of
 * DEPARTMENT IDs. GetAllStoreID, ListDepartmentsIDs and GetDepartmentsIDsCount expose those, and
 * Clear resets all three together. The name lookups scan every row with ordinal, case-sensitive
 * string equality, so the first matching row in insertion order wins.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class DepartmentTree
    {
        /// <summary>
        /// ID of the first ROOT row added; null until one arrives, and null again after Clear.
        /// </summary>
        protected int? _AllStoreID;

        protected List<DepartmentTreeValue> _Items;

        /// <summary>
        /// DEPARTMENT IDs in order of first appearance, each once, even when rows repeat an ID.
        /// </summary>
        protected List<int> _DepartmentsIDs;

        public DepartmentTree()
        {
            _Items = new List<DepartmentTreeValue>();
            _DepartmentsIDs = new List<int>();
        }

        public void Add(int IDLevel, int IDParentLevel, int LevelType, int IDLanguage, string Name, bool IsAutoName)
        {
            _Items.Add(new DepartmentTreeValue(IDLevel, IDParentLevel, LevelType, IDLanguage, Name, IsAutoName));

            // Only the first ROOT row counts: later ROOT rows are still stored in _Items but leave
            // _AllStoreID unchanged.
            if (LevelType == (int)EnumLevelType.ROOT && !_AllStoreID.HasValue)
                _AllStoreID = IDLevel;
            // Rows with department IDs 5, 7, 5 give the list [5, 7], while all three rows stay in
            // _Items.
            if (LevelType == (int)EnumLevelType.DEPARTMENT && !_DepartmentsIDs.Contains(IDLevel))
                _DepartmentsIDs.Add(IDLevel);
        }

        public void Clear()
        {
            // Resetting to null lets the next ROOT row added be captured again.
            _AllStoreID = null;
            _Items.Clear();
            _DepartmentsIDs.Clear();
        }

        public DepartmentTreeValue this[int Index]
        {
            get
            {
                // Index follows Add order; an index outside 0..Count-1 makes List throw
                // ArgumentOutOfRangeException.
                return _Items[Index];
            }
        }

        public int? GetAllStoreID()
        {
            return _AllStoreID;
        }

        public int ListDepartmentsIDs(int Index)
        {
            // Index is into the deduplicated ID list and is valid from 0 to
            // GetDepartmentsIDsCount() - 1.
            return _DepartmentsIDs[Index];
        }

        public int GetDepartmentsIDsCount()
        {
            return _DepartmentsIDs.Count;
        }

        /// <summary>
        /// Existuje departement s nazvem Name nezavisle na uzemi, odvetvi a jazyku
        /// </summary>
        public bool ExistsDepartment(string Name)
        {
            foreach (DepartmentTreeValue Value in _Items)
            {
                // Only DEPARTMENT rows match; a CATEGORIZATION row with the same name is ignored
                // here and found by ExistsSubdivision instead.
                if (Value.Name == Name && Value.LevelType == (int)EnumLevelType.DEPARTMENT)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Existuje subdivision s nazvem Name nezavisle na uzemi, odvetvi a jazyku
        /// </summary>
        public bool ExistsSubdivision(string Name)
        {
            foreach (DepartmentTreeValue Value in _Items)
            {
                if (Value.Name == Name && Value.LevelType == (int)EnumLevelType.CATEGORIZATION)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Vrati ID dane Departementu nezavisle na odvetvi.
        /// </summary>
        public int? GetDepartmentIDByName(string Name)
        {
            foreach (DepartmentTreeValue Value in _Items)
            {
                if (Value.Name == Name && Value.LevelType == (int)EnumLevelType.DEPARTMENT)
                {
                    // When several DEPARTMENT rows share the name, the ID of the earliest added
                    // one is returned; null means no match.
                    return Value.IDLevel;
                }
            }
            return null;
        }
        /// <summary>
        /// Vrati ID dane Subdivision nezavisle na odvetvi.
        /// </summary>
        public int? GetSubdivisionIDByName(string Name)
        {
            foreach (DepartmentTreeValue Value in _Items)
            {
                if (Value.Name == Name && Value.LevelType == (int)EnumLevelType.CATEGORIZATION)
                {
                    return Value.IDLevel;
                }
            }
            return null;
        }
    }
}
