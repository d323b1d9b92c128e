
/*
 * Stores each level's type and parent by level ID and walks parent links to answer questions about
 * where the level sits. Preferred and nonpreferred status are inherited from any ancestor and
 * cached per level in tri-state fields. Department and subdivision IDs are resolved upward and
 * cached in the same way. GetLevelsParentIDBySettings and GetProductsParentIDBySettings combine
 * these facts with FriendlyURLSettings to choose the parent ID under which a level's or a
 * product's friendly name is placed. Nothing here resets the cached values once they are set.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Type and parent are fixed at construction, while the two states and a null DepartmentID or
    /// SubdivisionID are filled on first query and reused.
    /// </summary>
    public class LevelParentsInfo
    {
        public byte LevelType;
        public int ParentID;
        public NonpreferredLevelState NonpreferredState = NonpreferredLevelState.Unknown;
        public PreferredLevelState PreferredState = PreferredLevelState.Unknown;
        public int? DepartmentID = null;
        public int? SubdivisionID = null;
        public LevelParentsInfo(byte LevelType, int ParentID, int? DepartmentID, int? SubdivisionID)
        {
            this.LevelType = LevelType;
            this.ParentID = ParentID;
            this.DepartmentID = DepartmentID;
            this.SubdivisionID = SubdivisionID;
        }
    }

    public class LevelsParentsInfoCollection : HashList<int, LevelParentsInfo> // key: LevelID
    {
        /// <summary>
        /// Set by Add to the key of the most recently added level of root type; null until one is
        /// added.
        /// </summary>
        int? AllLevelsID = null;
        public override void Add(int Key, LevelParentsInfo Value)
        {
            if (Value.LevelType == Constants.ROOT_LEVEL_TYPE) AllLevelsID = Key;
            base.Add(Key, Value);
        }
        public string GetDebugLevelPath(int LevelID)
        {
            // The walk ends at -1000 or at any ID not in the collection. For example, level 7 with
            // parent 3, whose parent is -1000, gives "-1000;3;7".
            if (LevelID == -1000) return LevelID.ToString();
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                return GetDebugLevelPath(lpi.ParentID) + ";" + LevelID.ToString();
            }
            else
            {
                return LevelID.ToString();
            }
        }
        #region Nonpreferrod levels
        bool IsLevelNonpreferredSimple(int LevelID, int[] NonpreferredIDs)
        {
            foreach (int s in NonpreferredIDs)
            {
                if (LevelID == s) return true;
            }
            return false;
        }

        /// <summary>
        /// A level is nonpreferred if it or any registered ancestor is in NonpreferredIDs. The
        /// parent is checked first, so the whole chain gets cached. With IDs {5} and chain 9→5→1,
        /// where 1 is unregistered: 1 is false, 5 matches, and both 5 and 9 become Nonpreferred.
        /// Later calls return the cached state even if they pass a different array.
        /// </summary>
        public bool IsLevelNonpreferred(int LevelID, int[] NonpreferredIDs)
        {
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                switch (lpi.NonpreferredState)
                {
                    case NonpreferredLevelState.Unknown:
                        if (IsLevelNonpreferred(lpi.ParentID, NonpreferredIDs) || IsLevelNonpreferredSimple(LevelID, NonpreferredIDs))
                        {
                            lpi.NonpreferredState = NonpreferredLevelState.Nonpreferred;
                            return true;
                        }
                        lpi.NonpreferredState = NonpreferredLevelState.Neutral;
                        return false;
                    case NonpreferredLevelState.Nonpreferred: return true;
                    case NonpreferredLevelState.Neutral: return false;
                    default:
                        return IsLevelNonpreferredSimple(LevelID, NonpreferredIDs);
                }
            }
            else
            {
                return IsLevelNonpreferredSimple(LevelID, NonpreferredIDs);
            }
        }
        #endregion

        #region Preferrod levels
        bool IsLevelPreferredSimple(int LevelID, int[] PreferredIDs)
        {
            foreach (int s in PreferredIDs)
            {
                if (LevelID == s) return true;
            }
            return false;
        }

        /// <summary>
        /// Same scheme as IsLevelNonpreferred, cached separately in PreferredState.
        /// </summary>
        public bool IsLevelPreferred(int LevelID, int[] PreferredIDs)
        {
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                switch (lpi.PreferredState)
                {
                    case PreferredLevelState.Unknown:
                        if (IsLevelPreferred(lpi.ParentID, PreferredIDs) || IsLevelPreferredSimple(LevelID, PreferredIDs))
                        {
                            lpi.PreferredState = PreferredLevelState.Preferred;
                            return true;
                        }
                        lpi.PreferredState = PreferredLevelState.Neutral;
                        return false;
                    case PreferredLevelState.Preferred: return true;
                    case PreferredLevelState.Neutral: return false;
                    default:
                        return IsLevelPreferredSimple(LevelID, PreferredIDs);
                }
            }
            else
            {
                return IsLevelPreferredSimple(LevelID, PreferredIDs);
            }
        }

        #endregion Preferred levels
        /// <summary>
        /// Gets Department ID (for ALL level is Department ID undefined - always returns Constants.UNKNOWN_PARENT_ID)
        /// </summary>
        public int GetLevelsDepartment(int LevelID)
        {
            // A department level returns its own ID. Other types take their parent's result, and
            // every visited level caches it. An unregistered ID gives Constants.UNKNOWN_PARENT_ID,
            // which then propagates down the chain.
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                if (lpi.DepartmentID == null)
                {
                    switch (lpi.LevelType)
                    {
                        case Constants.NORMAL_LEVEL_TYPE:
                        case Constants.SUBDIVISION_LEVEL_TYPE:
                        default:
                            lpi.DepartmentID = GetLevelsDepartment(lpi.ParentID);
                            if (lpi.DepartmentID == null) lpi.DepartmentID = Constants.UNKNOWN_PARENT_ID;
                            break;
                        case Constants.DEPARTMENT_LEVEL_TYPE:
                            lpi.DepartmentID = LevelID;
                            break;
                    }
                }
                return (int)lpi.DepartmentID;
            }
            else
            {
                return Constants.UNKNOWN_PARENT_ID;
            }
        }
        /// <summary>
        /// Mirrors GetLevelsDepartment, stopping at the nearest subdivision-type level instead.
        /// </summary>
        public int GetLevelsSubdivision(int LevelID)
        {
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                if (lpi.SubdivisionID == null)
                {
                    switch (lpi.LevelType)
                    {
                        case Constants.NORMAL_LEVEL_TYPE:
                        case Constants.DEPARTMENT_LEVEL_TYPE:
                        case Constants.ROOT_LEVEL_TYPE:
                        default:
                            lpi.SubdivisionID = GetLevelsSubdivision(lpi.ParentID);
                            if (lpi.SubdivisionID == null) lpi.SubdivisionID = Constants.UNKNOWN_PARENT_ID;
                            break;
                        case Constants.SUBDIVISION_LEVEL_TYPE:
                            lpi.SubdivisionID = LevelID;
                            break;
                    }
                }
                return (int)lpi.SubdivisionID;
            }
            else
            {
                return Constants.UNKNOWN_PARENT_ID;
            }
        }
        public int? GetAllLevelsID() { return AllLevelsID; }
        /// <summary>
        /// Returns value considering Departments and other settings
        /// </summary>
        public int GetLevelsParentIDBySettings(int LevelID, FriendlyURLSettings Settings)
        {
            // Root and department levels, unregistered IDs and unknown types all go under
            // Constants.DEPARTMENTS_PARENT_ID. A subdivision goes under its department only when
            // DepartmentInURL is set.
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                switch (lpi.LevelType)
                {
                    case Constants.ROOT_LEVEL_TYPE: return Constants.DEPARTMENTS_PARENT_ID;
                    case Constants.DEPARTMENT_LEVEL_TYPE: return Constants.DEPARTMENTS_PARENT_ID;
                    case Constants.SUBDIVISION_LEVEL_TYPE:
                        if (Settings.DepartmentInURL) return GetLevelsDepartment(LevelID);
                        return Constants.DEPARTMENTS_PARENT_ID;
                    case Constants.NORMAL_LEVEL_TYPE:
                        switch (Settings.LevelsStructure)
                        {
                            // For these two structures a normal level ignores its actual parent:
                            // its subdivision is used if SubdivisionInURL is set, otherwise its
                            // department if DepartmentInURL is set, otherwise
                            // DEPARTMENTS_PARENT_ID.
                            case LevelsStructureType.DoNotUse: // kategorie jsou primo pod ALL a v URL neni ukryto nic
                            case LevelsStructureType.LastLevelOnly:
                                if (Settings.SubdivisionInURL) return GetLevelsSubdivision(LevelID);
                                if (Settings.DepartmentInURL) return GetLevelsDepartment(LevelID);
                                return Constants.DEPARTMENTS_PARENT_ID;
                            case LevelsStructureType.FullStructure:
                            case LevelsStructureType.LevelsStructuredProductsFlat:
                                // A normal level keeps its real parent unless that parent is a
                                // subdivision; with FullStructure, level 12 under normal level 8
                                // returns 8.
                                if (IsSubdivision(lpi.ParentID))
                                {
                                    if (Settings.SubdivisionInURL) return GetLevelsSubdivision(LevelID); // soucasti URL jsou i podkategorie
                                    if (Settings.DepartmentInURL) return GetLevelsDepartment(LevelID);
                                    return Constants.DEPARTMENTS_PARENT_ID;
                                }
                                return lpi.ParentID;
                            default: return Constants.DEPARTMENTS_PARENT_ID;
                        }
                    default: return Constants.DEPARTMENTS_PARENT_ID;
                }
            }
            else
            {
                return Constants.DEPARTMENTS_PARENT_ID; // assumption
            }
        }
        /// <summary>
        /// Returns value considering Departments and other settings
        /// </summary>
        public int GetProductsParentIDBySettings(int InLevel, FriendlyURLSettings Settings)
        {
            // výbìr kategorie pod kterou bude produkt vystupovat (navíc se nesmí ROOT kategorie nacházet v URL, tzn navrací se jen pro jiný než ROOT level!)
            switch (Settings.LevelsStructure)
            {
                case LevelsStructureType.DoNotUse: // kategorie jsou pøímo pod ALL a v URL není ukryto nic
                case LevelsStructureType.LevelsStructuredProductsFlat:
                    // LevelsStructuredProductsFlat without
                    // ProductsFlatOptionUseDepartmentAndSubdivision puts every product under
                    // DEPARTMENTS_PARENT_ID; DoNotUse always continues to the checks below.
                    if (Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat && !Settings.ProductsFlatOptionUseDepartmentAndSubdivision) return Constants.DEPARTMENTS_PARENT_ID;

                    LevelParentsInfo lpi;
                    // department and subdivision can be offset only if current level not is the ROOT or the DEPARTMENT!
                    if (TryGetValue(InLevel, out lpi))
                    {
                        // Subdivision is skipped for root and department levels, and department is
                        // skipped for root.
                        if (Settings.SubdivisionInURL && lpi.LevelType != Constants.ROOT_LEVEL_TYPE && lpi.LevelType != Constants.DEPARTMENT_LEVEL_TYPE) return GetLevelsSubdivision(InLevel);
                        if (Settings.DepartmentInURL && lpi.LevelType != Constants.ROOT_LEVEL_TYPE) return GetLevelsDepartment(InLevel);
                        return Constants.DEPARTMENTS_PARENT_ID;
                    }
                    else
                    {
                        // For an unregistered level only the flags decide, and both lookups then
                        // return Constants.UNKNOWN_PARENT_ID.
                        if (Settings.SubdivisionInURL) return GetLevelsSubdivision(InLevel);
                        if (Settings.DepartmentInURL) return GetLevelsDepartment(InLevel);
                        return Constants.DEPARTMENTS_PARENT_ID;
                    }
                case LevelsStructureType.LastLevelOnly: // produkty vystupují pouze pod poslední kategorií
                case LevelsStructureType.FullStructure:
                    // others : pod normální úrovní (DEPARTMENT a SUBDIVISION jsou pro produkty zakázány)
                    if (TryGetValue(InLevel, out lpi))
                    {
                        // Products sit under their own level, except that the root level maps to
                        // DEPARTMENTS_PARENT_ID; an unregistered level ID is used as given.
                        return (lpi.LevelType == Constants.ROOT_LEVEL_TYPE ? Constants.DEPARTMENTS_PARENT_ID : InLevel);
                    }
                    else
                    {
                        return InLevel;
                    }
                default:
                    // An unrecognised structure gives UNKNOWN_PARENT_ID here, whereas
                    // GetLevelsParentIDBySettings gives DEPARTMENTS_PARENT_ID.
                    return Constants.UNKNOWN_PARENT_ID;
            }
        }
        /// <summary>
        /// Returns true if level with specified ID is subdivision, else false.
        /// </summary>
        public bool IsSubdivision(int LevelID)
        {
            LevelParentsInfo lpi;
            if (TryGetValue(LevelID, out lpi))
            {
                return (lpi.LevelType == Constants.SUBDIVISION_LEVEL_TYPE);
            }
            else
            {
                return false;
            }
        }

        public override int GetKey(int Value)
        {
            return Value;
        }
    }
}
