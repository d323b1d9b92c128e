/*
 * Stores the Designer's user filters of each module in four SQL tables and reads them back, all
 * through the infrastructure's DBEngine. readHeaders returns light lists of filter headers, while
 * GetFilter builds the whole tree: header, then a constraint lookup, then the levels, then the
 * conditions. SaveFilter inserts or updates the header, drops the old levels and conditions, and
 * writes the tree again depth-first with one running order counter, so GetFilter meets each parent
 * before its children. FormatValue and ParseValue turn condition values into invariant-culture
 * text and back. A filter that GetFilter or SaveFilter handles goes into the loaded cache, and
 * DeleteFilter takes it out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// The Designer's saved user filters of each module, in the tables DSG_Filters (intIDFilter,
    /// guidModuleID, strName, strToolTip, bitBuiltIn, bitFast), DSG_Filters_Levels (intIDLevel,
    /// intIDFilter, intIDParentLevel, intLogicalOperator, intOrder), DSG_Filters_Conditions
    /// (intIDCondition, intIDLevel, strConstraintName, intSearchOperator, strValue, strPropertyUID,
    /// intOrder) and DSG_Filters_Constraints (guidModuleID, strConstraintName, strDataType: the
    /// constraints a module's filters may test). A filter read once is kept and handed out again.
    /// </summary>
    public class FilterManager
    {
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// Cache keyed by filter ID. GetFilter and SaveFilter fill it, and DeleteFilter removes
        /// entries. readHeaders never uses it, so each header list holds new objects.
        /// </summary>
        private Dictionary<int, Filter> loaded = new Dictionary<int, Filter>();

        public FilterManager(DesignerInfrastructure infrastructure)
        {
            this.infrastructure = infrastructure;
        }

        /// <summary>
        /// Reads infrastructure.DbEngine on every access, so the manager always works with the
        /// engine the infrastructure holds at that moment.
        /// </summary>
        private DBEngine DbEngine
        {
            get { return infrastructure.DbEngine; }
        }

        /// <summary>
        /// The module's saved filters that are not fast filters (ID and name only; GetFilter reads the rest).
        /// </summary>
        public List<Filter> GetFilters(Guid moduleID)
        {
            return readHeaders(moduleID, false);
        }

        /// <summary>
        /// The module's fast filters (ID and name only).
        /// </summary>
        public List<Filter> GetFastFilters(Guid moduleID)
        {
            return readHeaders(moduleID, true);
        }

        /// <summary>
        /// All saved filters of the module (ID and name only).
        /// </summary>
        public List<Filter> GetAllFilters(Guid moduleID)
        {
            return readHeaders(moduleID, null);
        }

        private List<Filter> readHeaders(Guid moduleID, bool? fast)
        {
            List<Filter> result = new List<Filter>();
            // A NULL @bitFast makes the "@bitFast IS NULL" test true for every row, which is how
            // GetAllFilters gets both kinds; true or false limits the result to one kind.
            using (SqlDataReader reader = DbEngine.ExecuteReader(CommandType.Text,
                "SELECT intIDFilter, strName, strToolTip, bitBuiltIn, bitFast FROM DSG_Filters WHERE guidModuleID = @guidModuleID AND (@bitFast IS NULL OR bitFast = @bitFast) ORDER BY strName",
                new SqlParameter("@guidModuleID", moduleID),
                new SqlParameter("@bitFast", fast.HasValue ? (object)fast.Value : DBNull.Value)))
            {
                while (reader.Read())
                {
                    Filter filter = new Filter();
                    // The properties are set between Loading = true and Loading = false, the same
                    // way GetFilter does it.
                    filter.Loading = true;
                    filter.ID = reader.GetInt32(0);
                    filter.ModuleID = moduleID;
                    filter.Name = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                    filter.ToolTip = reader.IsDBNull(2) ? null : reader.GetString(2);
                    // A NULL bit column is read as false, and the same holds for bitFast.
                    filter.BuiltIn = !reader.IsDBNull(3) && reader.GetBoolean(3);
                    filter.IsFast = !reader.IsDBNull(4) && reader.GetBoolean(4);
                    filter.Loading = false;
                    result.Add(filter);
                }
            }
            return result;
        }

        /// <summary>
        /// The whole filter with its levels and conditions; null when there is no such filter.
        /// </summary>
        public Filter GetFilter(int filterID)
        {
            Filter filter;
            // A cached filter comes back as the same instance with no database query, so callers
            // share one object for each ID.
            if (loaded.TryGetValue(filterID, out filter))
                return filter;

            using (SqlDataReader reader = DbEngine.ExecuteReader(CommandType.Text,
                "SELECT guidModuleID, strName, strToolTip, bitBuiltIn, bitFast FROM DSG_Filters WHERE intIDFilter = @intIDFilter",
                new SqlParameter("@intIDFilter", filterID)))
            {
                // When the ID has no row, nothing is cached, so a later call queries the database
                // again.
                if (!reader.Read())
                    return null;
                filter = new Filter();
                filter.Loading = true;
                filter.ID = filterID;
                filter.ModuleID = reader.GetGuid(0);
                filter.Name = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                filter.ToolTip = reader.IsDBNull(2) ? null : reader.GetString(2);
                filter.BuiltIn = !reader.IsDBNull(3) && reader.GetBoolean(3);
                filter.IsFast = !reader.IsDBNull(4) && reader.GetBoolean(4);
            }

            // Constraint names are matched without regard to case. If two constraints share a
            // name, the later one replaces the earlier.
            Dictionary<string, Constraint> constraints = new Dictionary<string, Constraint>(StringComparer.OrdinalIgnoreCase);
            foreach (Constraint constraint in GetConstraints(filter.ModuleID))
                constraints[constraint.ConstraintName] = constraint;

            // Levels come ordered, so a parent is always read before its children.
            Dictionary<int, FilterLevel> levels = new Dictionary<int, FilterLevel>();
            using (SqlDataReader reader = DbEngine.ExecuteReader(CommandType.Text,
                "SELECT intIDLevel, intIDParentLevel, intLogicalOperator FROM DSG_Filters_Levels WHERE intIDFilter = @intIDFilter ORDER BY intOrder",
                new SqlParameter("@intIDFilter", filterID)))
            {
                while (reader.Read())
                {
                    FilterLevel level = new FilterLevel();
                    // The stored integer is cast to the enum without any check.
                    level.LogicalOperator = (EnumLogicalOperator)reader.GetInt32(2);
                    levels[reader.GetInt32(0)] = level;
                    // A NULL parent makes the level a top-level one. Any other parent ID must
                    // already be in levels, or the indexer throws KeyNotFoundException.
                    if (reader.IsDBNull(1))
                        filter.Levels.Add(level);
                    else
                        levels[reader.GetInt32(1)].ChildLevels.Add(level);
                }
            }

            // The join limits the conditions to levels of this filter. intOrder starts at 0 again
            // for each level, so rows of different levels tie, but within one level the conditions
            // keep the order they were saved in.
            using (SqlDataReader reader = DbEngine.ExecuteReader(CommandType.Text,
                "SELECT c.intIDLevel, c.strConstraintName, c.intSearchOperator, c.strValue, c.strPropertyUID FROM DSG_Filters_Conditions c " +
                "INNER JOIN DSG_Filters_Levels l ON l.intIDLevel = c.intIDLevel WHERE l.intIDFilter = @intIDFilter ORDER BY c.intOrder",
                new SqlParameter("@intIDFilter", filterID)))
            {
                while (reader.Read())
                {
                    SelectCondition condition = new SelectCondition();
                    string constraintName = reader.GetString(1);
                    Constraint constraint;
                    // A condition whose constraint name no longer appears among the module's
                    // constraints gets a stand-alone Constraint that carries only the name, so the
                    // condition is kept and its DataType is left unset.
                    if (!constraints.TryGetValue(constraintName, out constraint))
                    {
                        constraint = new Constraint();
                        constraint.ConstraintName = constraintName;
                    }
                    condition.Constraint = constraint;
                    condition.SearchOperator = (EnumSearchOperator)reader.GetInt32(2);
                    // The value is parsed with the constraint's data type and the condition's
                    // operator, so an INLIST condition gets an int array whatever the type.
                    condition.Value = reader.IsDBNull(3) ? null : ParseValue(reader.GetString(3), constraint.DataType, condition.SearchOperator);
                    condition.PropertyUID = reader.IsDBNull(4) ? null : reader.GetString(4);
                    // Each level ID exists in levels, because the join ties the condition to a
                    // level of the same filter.
                    levels[reader.GetInt32(0)].SelectConditions.Add(condition);
                }
            }

            // Loading is lowered only after all levels and conditions are attached, and only then
            // is the filter cached.
            filter.Loading = false;
            loaded[filterID] = filter;
            return filter;
        }

        /// <summary>
        /// The constraints the module's filters may test.
        /// </summary>
        internal List<Constraint> GetConstraints(Guid moduleID)
        {
            List<Constraint> result = new List<Constraint>();
            using (SqlDataReader reader = DbEngine.ExecuteReader(CommandType.Text,
                "SELECT strConstraintName, strDataType FROM DSG_Filters_Constraints WHERE guidModuleID = @guidModuleID ORDER BY strConstraintName",
                new SqlParameter("@guidModuleID", moduleID)))
            {
                while (reader.Read())
                {
                    Constraint constraint = new Constraint();
                    constraint.ConstraintName = reader.GetString(0);
                    if (!reader.IsDBNull(1))
                        constraint.DataType = Type.GetType(reader.GetString(1), false, true) ?? typeof(string);
                    result.Add(constraint);
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the filter; a new one (ID int.MinValue) gets its ID here.
        /// </summary>
        public void SaveFilter(Filter filter)
        {
            // A transaction the caller already runs is left to the caller.
            bool ownTransaction = DbEngine.BeginTransaction();
            try
            {
                // int.MinValue marks a filter never saved. The INSERT and SCOPE_IDENTITY run in
                // one batch, so the new identity comes back as the scalar result.
                if (filter.ID == int.MinValue)
                {
                    filter.ID = Convert.ToInt32(DbEngine.ExecuteScalar(CommandType.Text,
                        "INSERT INTO DSG_Filters (guidModuleID, strName, strToolTip, bitBuiltIn, bitFast) VALUES (@guidModuleID, @strName, @strToolTip, @bitBuiltIn, @bitFast); SELECT CAST(SCOPE_IDENTITY() AS int)",
                        new SqlParameter("@guidModuleID", filter.ModuleID),
                        new SqlParameter("@strName", filter.Name),
                        new SqlParameter("@strToolTip", (object)filter.ToolTip ?? DBNull.Value),
                        new SqlParameter("@bitBuiltIn", filter.BuiltIn),
                        new SqlParameter("@bitFast", filter.IsFast)));
                }
                else
                {
                    // An update rewrites only the name, tooltip and fast flag. guidModuleID and
                    // bitBuiltIn stay as they were first inserted.
                    DbEngine.ExecuteNonQuery(CommandType.Text,
                        "UPDATE DSG_Filters SET strName = @strName, strToolTip = @strToolTip, bitFast = @bitFast WHERE intIDFilter = @intIDFilter",
                        new SqlParameter("@intIDFilter", filter.ID),
                        new SqlParameter("@strName", filter.Name),
                        new SqlParameter("@strToolTip", (object)filter.ToolTip ?? DBNull.Value),
                        new SqlParameter("@bitFast", filter.IsFast));
                    // The old tree is removed and written again in full, so level IDs change on
                    // every save.
                    deleteLevels(filter.ID);
                }

                // order is shared across all levels by ref, which numbers them in preorder. For
                // example, top level L1 with children C1 and C2, then top level L2, get 0, 1, 2
                // and 3.
                int order = 0;
                foreach (FilterLevel level in filter.Levels)
                    saveLevel(filter.ID, level, null, ref order);
                // The commit and the rollback happen only when this call opened the transaction.
                if (ownTransaction)
                    DbEngine.CommitTransaction();
            }
            catch
            {
                if (ownTransaction)
                    DbEngine.RollbackTransaction();
                // A bare throw rethrows the original exception with its stack.
                throw;
            }
            // The cache is updated only after a successful save. An exception skips this line.
            loaded[filter.ID] = filter;
        }

        private void saveLevel(int filterID, FilterLevel level, int? parentLevelID, ref int order)
        {
            // The level is inserted first because its new ID becomes the intIDLevel of its
            // conditions and the parent ID of its child levels.
            int levelID = Convert.ToInt32(DbEngine.ExecuteScalar(CommandType.Text,
                "INSERT INTO DSG_Filters_Levels (intIDFilter, intIDParentLevel, intLogicalOperator, intOrder) VALUES (@intIDFilter, @intIDParentLevel, @intLogicalOperator, @intOrder); SELECT CAST(SCOPE_IDENTITY() AS int)",
                new SqlParameter("@intIDFilter", filterID),
                new SqlParameter("@intIDParentLevel", parentLevelID.HasValue ? (object)parentLevelID.Value : DBNull.Value),
                new SqlParameter("@intLogicalOperator", (int)level.LogicalOperator),
                new SqlParameter("@intOrder", order++)));

            // Condition order is counted per level, starting at 0. Level order is counted for the
            // whole filter.
            int conditionOrder = 0;
            foreach (SelectCondition condition in level.SelectConditions)
            {
                DbEngine.ExecuteNonQuery(CommandType.Text,
                    "INSERT INTO DSG_Filters_Conditions (intIDLevel, strConstraintName, intSearchOperator, strValue, strPropertyUID, intOrder) VALUES (@intIDLevel, @strConstraintName, @intSearchOperator, @strValue, @strPropertyUID, @intOrder)",
                    new SqlParameter("@intIDLevel", levelID),
                    new SqlParameter("@strConstraintName", condition.Constraint.ConstraintName),
                    new SqlParameter("@intSearchOperator", (int)condition.SearchOperator),
                    new SqlParameter("@strValue", (object)FormatValue(condition.Value) ?? DBNull.Value),
                    new SqlParameter("@strPropertyUID", (object)condition.PropertyUID ?? DBNull.Value),
                    new SqlParameter("@intOrder", conditionOrder++));
            }

            foreach (FilterLevel child in level.ChildLevels)
                saveLevel(filterID, child, levelID, ref order);
        }

        private void deleteLevels(int filterID)
        {
            // The conditions are deleted first, in the same batch, because they point at level IDs
            // that the second statement removes.
            DbEngine.ExecuteNonQuery(CommandType.Text,
                "DELETE c FROM DSG_Filters_Conditions c INNER JOIN DSG_Filters_Levels l ON l.intIDLevel = c.intIDLevel WHERE l.intIDFilter = @intIDFilter; " +
                "DELETE FROM DSG_Filters_Levels WHERE intIDFilter = @intIDFilter",
                new SqlParameter("@intIDFilter", filterID));
        }

        public void DeleteFilter(Filter filter)
        {
            // A transaction the caller already runs is left to the caller.
            bool ownTransaction = DbEngine.BeginTransaction();
            try
            {
                // The levels and conditions go before the header row, in the same order
                // SaveFilter's update path uses.
                deleteLevels(filter.ID);
                DbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DSG_Filters WHERE intIDFilter = @intIDFilter",
                    new SqlParameter("@intIDFilter", filter.ID));
                if (ownTransaction)
                    DbEngine.CommitTransaction();
            }
            catch
            {
                if (ownTransaction)
                    DbEngine.RollbackTransaction();
                throw;
            }
            // The filter leaves the cache only after the delete succeeded.
            loaded.Remove(filter.ID);
        }

        /// <summary>
        /// The lowest number N, from 1, for which no filter of the list has the name a new filter
        /// gets by default (NewFilterName(N)).
        /// </summary>
        public static int GetIndexOfNewFilter(List<Filter> filters, DesignerInfrastructure infrastructure)
        {
            // For example, with filters named "Filter 1" and "Filter 3", index 1 matches and index
            // 2 does not, so the result is 2. The check ignores case under the current culture.
            int index = 1;
            // NewFilterName runs again for every filter and every index tried, so each check reads
            // the format from the language pack once more.
            while (filters.Exists(delegate(Filter f) { return String.Equals(f.Name, NewFilterName(infrastructure, index), StringComparison.CurrentCultureIgnoreCase); }))
                index++;
            return index;
        }

        /// <summary>
        /// The name of the index-th new filter, as the language pack words it ("Filter {0}").
        /// </summary>
        internal static string NewFilterName(DesignerInfrastructure infrastructure, int index)
        {
            string format = infrastructure.LanguageManager.GetString("Normal", "FilterManager.NewFilterName");
            // A null or empty entry in the language pack falls back to the built-in format.
            if (String.IsNullOrEmpty(format))
                format = "Filter {0}";
            return String.Format(format, index);
        }

        internal static string FormatValue(object value)
        {
            if (value == null)
                return null;
            // An int array is stored as comma-joined invariant numbers, so {3, 17} becomes "3,17",
            // the form that ParseValue's INLIST branch reads back.
            if (value is int[])
                return String.Join(",", Array.ConvertAll((int[])value, delegate(int i) { return i.ToString(CultureInfo.InvariantCulture); }));
            // DateTime uses the sortable "s" pattern with no time zone part, and
            // Convert.ChangeType reads it back under the invariant culture.
            if (value is DateTime)
                return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            // An enum is stored as its integer value, and ParseValue turns it back into the enum
            // with Enum.ToObject when the data type is that enum.
            if (value is Enum)
                return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            // All other values are written under the invariant culture, so a decimal 1.5 is stored
            // as "1.5" whatever the user's culture is.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static object ParseValue(string text, Type dataType, EnumSearchOperator searchOperator)
        {
            // INLIST always yields an int array. Empty entries are dropped, so "3,,17" gives {3,
            // 17}, while an entry made only of spaces trims to "" and int.Parse throws.
            if (searchOperator == EnumSearchOperator.INLIST)
                return Array.ConvertAll(text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), delegate(string s) { return int.Parse(s.Trim(), CultureInfo.InvariantCulture); });
            // LIKE and STARTSWITH compare the text as typed.
            if (searchOperator == EnumSearchOperator.LIKE || searchOperator == EnumSearchOperator.STARTSWITH || dataType == typeof(string))
                return text;
            // An enum type takes the integer text that FormatValue wrote for enums.
            if (dataType.IsEnum)
                return Enum.ToObject(dataType, int.Parse(text, CultureInfo.InvariantCulture));
            // Any other type is converted under the invariant culture. For example, "True" with
            // typeof(bool) gives true.
            return Convert.ChangeType(text, dataType, CultureInfo.InvariantCulture);
        }
    }
}
