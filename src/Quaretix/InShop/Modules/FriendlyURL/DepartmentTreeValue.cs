/*
 * Immutable record of a level ID, parent level ID, level type, language ID, name and IsAutoName
 * flag, all fixed by the constructor.
 */
using System;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class DepartmentTreeValue
    {
        public readonly int IDLevel;
        public readonly int IDParentLevel;
        public readonly int LevelType;
        public readonly int IDLanguage;
        public readonly string Name;
        public readonly bool IsAutoName;

        public DepartmentTreeValue(int IDLevel, int IDParentLevel, int Type, int IDLanguage, string Name, bool IsAutoName)
        {
            this.IDLevel = IDLevel;
            this.IDParentLevel = IDParentLevel;
            // The constructor's Type argument is stored as LevelType.
            this.LevelType = Type;
            this.IDLanguage = IDLanguage;
            this.Name = Name;
            this.IsAutoName = IsAutoName;
        }
    }
}
