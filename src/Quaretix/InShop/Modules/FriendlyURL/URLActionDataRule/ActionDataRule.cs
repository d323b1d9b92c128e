/*
 * Converts between a native URL, identified by its action parameter and further fixed or
 * placeholder parameters, and a friendly path for each language. A rule is built either from an
 * ActionRule node of an actions file (LoadFromXML) or from the SEOSETTINGS global settings
 * (LoadFromDB); both split the other-parameter text with GetParamItems and GetParamExItems before
 * calling the main constructor. ApplyRuleToFriendlyURL turns query parameters into a path and
 * strips the rule's parameters, while ApplyRuleToNativeURL writes them back. IsSimilarTo, UpdateBy
 * and CompareRuleByParamLengthAndRank let callers detect duplicates, merge edited rules and order
 * rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses;
using Quaretix.InShop.Modules.Statistics;

namespace Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule
{
    /// <summary>
    /// Rule that maps a native URL with parameter action=ActionParam and the other parameters to a
    /// friendly path per language and back. An other parameter whose value is a placeholder such
    /// as {id} takes its value from the path segment written as that placeholder.
    /// </summary>
    public class ActionDataRule
    {
        private string _uid;
        private string _name;
        private ActionObjectTypeEnum _actionObjectType;
        /// <summary>
        /// Its name is always "action"; only the value differs between rules.
        /// </summary>
        private ParamItem _actionParam;
        /// <summary>
        /// Holds plain ParamItem entries and ParamItemValueEx placeholder entries in one list; the
        /// runtime type decides how each entry is treated.
        /// </summary>
        private List<ParamItem> _othersParams;
        /// <summary>
        /// Never null after construction; one entry per language, matched by LangCode or
        /// LanguagueID.
        /// </summary>
        private List<ActionsDataLanguageItem> _languageItems;
        /// <summary>
        /// Can be null, for example from LoadFromDB without a MappingParams value, so every use
        /// checks for null first.
        /// </summary>
        private MappingParameters _mappingParameters;
        private int _id;
        private int _rank;
        private bool _builtIn;
        private bool _disabled;

        public ActionDataRule(string UID, string Name, ActionObjectTypeEnum ActionObjectType, string ActionParamValue,
            List<ParamItem> OthersParams, Hashtable OthersParamsEx, List<ActionsDataLanguageItem> LanguageItems,
            MappingParameters MappingParameters, int ID, int Rank, bool BuiltIn, bool Disabled)
        {
            _uid = UID;
            _name = Name;
            _actionObjectType = ActionObjectType;
            // A null action value becomes an empty string, so ParamValue is never null.
            _actionParam = new ParamItem("action", ActionParamValue ?? string.Empty);
            _othersParams = new List<ParamItem>();
            // Fixed parameters go first and placeholder ones after them, in Hashtable order, which
            // is not defined; OtherParamExName picks whichever placeholder comes first.
            if (OthersParams != null) _othersParams.AddRange(OthersParams);
            if (OthersParamsEx != null)
                foreach (DictionaryEntry entry in OthersParamsEx)
                    _othersParams.Add(new ParamItemValueEx((string)entry.Key, (string)entry.Value));
            // Replacing null with an empty list lets the language loops run without null checks.
            _languageItems = LanguageItems ?? new List<ActionsDataLanguageItem>();
            _mappingParameters = MappingParameters;
            _id = ID;
            _rank = Rank;
            _builtIn = BuiltIn;
            _disabled = Disabled;
        }

        /// <summary>
        /// Copy; parameter and language lists are new, so edits of the copy leave the source as it is.
        /// </summary>
        public ActionDataRule(ActionDataRule source)
        {
            _uid = source._uid;
            _name = source._name;
            _actionObjectType = source._actionObjectType;
            // A fresh list here means sorting or UpdateBy on the copy does not reorder the
            // source's list.
            _actionParam = new ParamItem(source._actionParam);
            _othersParams = new List<ParamItem>(source._othersParams);
            _languageItems = new List<ActionsDataLanguageItem>();
            // Each language item goes through its copy constructor, so toggling Enabled on the
            // copy does not touch the source.
            foreach (var item in source._languageItems)
                _languageItems.Add(new ActionsDataLanguageItem(item));
            _mappingParameters = source._mappingParameters == null ? null : source._mappingParameters.Clone();
            _id = source._id;
            _rank = source._rank;
            _builtIn = source._builtIn;
            _disabled = source._disabled;
        }

        /// <summary>
        /// ID has a setter while UID does not, so callers can renumber a rule but not change its
        /// key.
        /// </summary>
        public int ID { get { return _id; } set { _id = value; } }

        public string UID { get { return _uid; } }

        public string Name { get { return _name; } }

        public int Rank { get { return _rank; } }

        public bool BuiltIn { get { return _builtIn; } }

        public bool Disabled { get { return _disabled; } set { _disabled = value; } }

        public ActionObjectTypeEnum ActionObjectType { get { return _actionObjectType; } }

        public ParamItem ActionParam { get { return _actionParam; } }

        public List<ActionsDataLanguageItem> LanguageItems { get { return _languageItems; } }

        public int OthersParamsCount { get { return _othersParams.Count; } }

        /// <summary>
        /// True when no language of the rule is enabled.
        /// </summary>
        public bool AllLangDisabled
        {
            get
            {
                foreach (var item in _languageItems)
                    if (item.Enabled) return false;
                // An empty language list also yields true.
                return true;
            }
        }

        /// <summary>
        /// Name of the other parameter that takes its value from the path placeholder, null when none.
        /// </summary>
        public string OtherParamExName
        {
            get
            {
                // Only the first placeholder parameter is found; any further one never gets a
                // value in ApplyRuleToFriendlyURL.
                foreach (var p in _othersParams)
                    if (p is ParamItemValueEx) return p.ParamName;
                return null;
            }
        }

        /// <summary>
        /// The key of a parameter in the native URL tree: name=value, or only the name for a
        /// placeholder parameter, which matches any value.
        /// </summary>
        private static string getParamKey(ParamItem p)
        {
            return p is ParamItemValueEx ? p.ToStringAsValueEx() : p.ToString();
        }

        public void SortOthersParamsAlphabeticaly()
        {
            // Sorts by the same key the native URL tree uses; IsSimilarTo calls this only on
            // copies so the rules being compared keep their order.
            _othersParams.Sort(delegate(ParamItem x, ParamItem y) { return string.Compare(getParamKey(x), getParamKey(y)); });
        }

        public List<ActName> GetOthersParamsAsListActNames()
        {
            List<ActName> result = new List<ActName>();
            foreach (var p in _othersParams)
                result.Add(new ActName(getParamKey(p)));
            return result;
        }

        public ActName GetActionParamAsActName()
        {
            return new ActName(_actionParam.ToString());
        }

        public void AddOthersParamsStringsToHashStrings(Hashtable HashStrings)
        {
            foreach (var p in _othersParams)
            {
                string key = getParamKey(p);
                // The key maps to itself and is added once, so the table acts as a set of distinct
                // parameter keys gathered from many rules.
                if (!HashStrings.ContainsKey(key)) HashStrings.Add(key, key);
            }
        }

        /// <summary>
        /// The other parameters as "name=value,name={placeholder}".
        /// </summary>
        public string GetOthersParamsAsString()
        {
            string result = string.Empty;
            foreach (var p in _othersParams)
            {
                // Uses ToString rather than getParamKey; with fixed params a=1 and b=2 the result
                // is "a=1,b=2", and an empty list gives an empty string.
                if (result.Length > 0) result += ",";
                result += p.ToString();
            }
            return result;
        }

        public string GetMappingParametersAsString()
        {
            return _mappingParameters == null ? string.Empty : _mappingParameters.ToString();
        }

        public ActionsDataLanguageItem FindLanguageItem(string LangCode)
        {
            foreach (var item in _languageItems)
                if (string.Equals(item.LangCode, LangCode, StringComparison.OrdinalIgnoreCase)) return item;
            return null;
        }

        private ActionsDataLanguageItem findLanguageItem(int LanguageID)
        {
            // Matches the numeric language ID that LoadFromDB copies from the catalogue; the first
            // match wins.
            foreach (var item in _languageItems)
                if (item.LanguagueID == LanguageID) return item;
            return null;
        }

        public void DisableAllLanguages()
        {
            foreach (var item in _languageItems)
                item.Enabled = false;
        }

        /// <summary>
        /// Same action, object type and other parameters (compared sorted, ignoring case).
        /// </summary>
        public bool IsSimilarTo(ActionDataRule rule)
        {
            if (rule == null) return false;
            // Cheap checks come first: action value ignoring case, then object type and parameter
            // count, before any copying.
            if (string.Compare(_actionParam.ParamValue, rule._actionParam.ParamValue, true) != 0) return false;
            if (_actionObjectType != rule._actionObjectType || OthersParamsCount != rule.OthersParamsCount) return false;
            // Copies are sorted so neither rule's own order changes; "b=2,a=1" and "A=1,b=2" both
            // become "a=1,b=2" when compared ignoring case. Name, rank, languages and mapping are
            // not compared.
            ActionDataRule x = new ActionDataRule(this);
            ActionDataRule y = new ActionDataRule(rule);
            x.SortOthersParamsAlphabeticaly();
            y.SortOthersParamsAlphabeticaly();
            return string.Compare(x.GetOthersParamsAsString(), y.GetOthersParamsAsString(), true) == 0;
        }

        /// <summary>
        /// Takes over the edited rule: its rule data when UpdateRule is set, and all its languages
        /// when UpdateAllLanguages is set, otherwise only the languages it holds.
        /// </summary>
        public void UpdateBy(ActionDataRule source, bool UpdateRule, bool UpdateAllLanguages)
        {
            // UID, ID and BuiltIn are never taken from the source, so the rule keeps its identity.
            if (UpdateRule)
            {
                _name = source._name;
                _actionObjectType = source._actionObjectType;
                _actionParam = new ParamItem(source._actionParam);
                _othersParams = new List<ParamItem>(source._othersParams);
                _mappingParameters = source._mappingParameters == null ? null : source._mappingParameters.Clone();
                _rank = source._rank;
                _disabled = source._disabled;
            }
            if (UpdateAllLanguages)
            {
                // Languages missing from the source are dropped in this branch.
                _languageItems = new List<ActionsDataLanguageItem>();
                foreach (var item in source._languageItems)
                    _languageItems.Add(new ActionsDataLanguageItem(item));
            }
            else
            {
                foreach (var item in source._languageItems)
                {
                    // Merge by language code: a matching entry is removed and a copy of the
                    // source's one appended, so replaced languages move to the end; languages only
                    // this rule has stay.
                    ActionsDataLanguageItem own = FindLanguageItem(item.LangCode);
                    if (own != null) _languageItems.Remove(own);
                    _languageItems.Add(new ActionsDataLanguageItem(item));
                }
            }
        }

        /// <summary>
        /// Fewer other parameters first; with the same count the lower rank first.
        /// </summary>
        public static int CompareRuleByParamLengthAndRank(ActionDataRule x, ActionDataRule y)
        {
            // A rule with one other parameter and rank 5 sorts before one with two parameters and
            // rank 0; with equal counts rank 3 comes before rank 7.
            int result = x.OthersParamsCount.CompareTo(y.OthersParamsCount);
            if (result == 0) result = x.Rank.CompareTo(y.Rank);
            return result;
        }

        /// <summary>
        /// Puts the action and the fixed other parameters of the rule into the parameters.
        /// </summary>
        public void UpdateQueryParamsToActionQueryParams(Hashtable QueryStringParams)
        {
            // Existing values under the same names are overwritten; placeholder parameters are
            // skipped because their values come from the URL, not from the rule.
            QueryStringParams[_actionParam.ParamName] = _actionParam.ParamValue;
            foreach (var p in _othersParams)
                if (!(p is ParamItemValueEx))
                    QueryStringParams[p.ParamName] = p.ParamValue;
        }

        /// <summary>
        /// For a product rule, gives the product of the parameters (productid); -1 otherwise.
        /// </summary>
        public bool IsProductObjectType(int LanguageID, QueryStringHashtable QueryStringParams, out int ProductID)
        {
            ProductID = -1;
            // Only Product rules qualify; for others ProductID stays -1 and the result is false.
            if (_actionObjectType != ActionObjectTypeEnum.Product) return false;
            if (QueryStringParams.ContainsKey("productid"))
            {
                // "42" gives ProductID 42 and true; a missing or non-numeric value leaves -1, so
                // the result is false, as it also is for a stored value of -1.
                int? id = StringUtils.ToNullableInt(Convert.ToString(QueryStringParams["productid"]));
                if (id.HasValue) ProductID = id.Value;
            }
            return ProductID != -1;
        }

        /// <summary>
        /// Builds the friendly path of the language; placeholders take the values of the placeholder
        /// parameter. The parameters of the rule are removed from the query, the rest renamed to
        /// their friendly names.
        /// </summary>
        public bool ApplyRuleToFriendlyURL(int LanguageID, QueryStringHashtable QueryStringParams, out string UrlPath)
        {
            UrlPath = null;
            ActionsDataLanguageItem item = findLanguageItem(LanguageID);
            // Returns false with UrlPath null and the parameters untouched when the language has
            // no item or no friendly names.
            if (item == null || item.FriendlyNames == null) return false;

            string exName = OtherParamExName;
            string exValue = null;
            // The placeholder value is read now, because the parameter is removed from the query
            // further down.
            if (exName != null && QueryStringParams.ContainsKey(exName))
                exValue = Convert.ToString(QueryStringParams[exName]);

            string path = string.Empty;
            foreach (var name in item.FriendlyNames)
            {
                string segment = name.Name;
                if (name is ActNameEx)
                {
                    // Fails before anything is removed, so on false the query parameters are left
                    // as they were.
                    if (string.IsNullOrEmpty(exValue)) return false;
                    // Every placeholder segment receives the same value; friendly names "product"
                    // and {id} with id=15 give "product/15", with no leading or trailing slash.
                    segment = exValue;
                }
                if (path.Length > 0) path += "/";
                path += segment;
            }

            // Removal happens only after the path is complete; parameters are removed by name,
            // whatever values they hold.
            QueryStringParams.Remove(_actionParam.ParamName);
            foreach (var p in _othersParams)
                QueryStringParams.Remove(p.ParamName);
            if (_mappingParameters != null && !_mappingParameters.IsEmpty)
                _mappingParameters.RenameParamsToFrienlyParams(QueryStringParams);

            UrlPath = path;
            return true;
        }

        /// <summary>
        /// Writes the action and the other parameters into the native query; the placeholder
        /// parameter gets the value found in the friendly path. Friendly parameter names are renamed
        /// back.
        /// </summary>
        public void ApplyRuleToNativeURL(QueryStringParser_Lazy QueryStringItems, QueryStringHashtable QueryStringParams, Hashtable ParamExMapping)
        {
            // Set replaces any value already present under the same name.
            QueryStringItems.Set(_actionParam.ParamName, _actionParam.ParamValue);
            foreach (var p in _othersParams)
            {
                if (p is ParamItemValueEx)
                {
                    // A placeholder parameter is written only when the friendly path supplied a
                    // value for it; otherwise the query keeps whatever it had.
                    if (ParamExMapping != null && ParamExMapping.ContainsKey(p.ParamName))
                        QueryStringItems.Set(p.ParamName, Convert.ToString(ParamExMapping[p.ParamName]));
                }
                else
                    QueryStringItems.Set(p.ParamName, p.ParamValue);
            }
            // Renaming works on QueryStringParams, a collection separate from QueryStringItems,
            // and is skipped when it is null.
            if (_mappingParameters != null && !_mappingParameters.IsEmpty && QueryStringParams != null)
                _mappingParameters.RenameFrienlyParamsToParams(QueryStringParams);
        }

        public override string ToString()
        {
            return "ActionDataRule: ID(" + _id + "), Name(" + _name + "), ActionParam(" + _actionParam.ParamValue + "), OthersParams(" + GetOthersParamsAsString() + ")";
        }

        public static ActionObjectTypeEnum GetActionObjectType(string value)
        {
            ActionObjectTypeEnum result;
            // Parsing ignores case; empty or unknown text gives Undefined instead of throwing.
            if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result)) return result;
            return ActionObjectTypeEnum.Undefined;
        }

        private static IEnumerable<KeyValuePair<string, string>> splitParams(string value)
        {
            if (string.IsNullOrEmpty(value)) yield break;
            // Both ',' and ';' separate pairs, and empty pieces are dropped.
            foreach (string part in value.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string text = part.Trim();
                int i = text.IndexOf('=');
                // Pieces with no '=' or with '=' first, such as "=1", are skipped.
                if (i <= 0) continue;
                // Split at the first '=' only: " x = a=b " yields key "x" and value "a=b"; the
                // value may be empty.
                yield return new KeyValuePair<string, string>(text.Substring(0, i).Trim(), text.Substring(i + 1).Trim());
            }
        }

        private static bool isPlaceholder(string value)
        {
            // "{id}" and even "{}" count as placeholders; a value shorter than two characters
            // never does.
            return value.Length > 1 && value[0] == '{' && value[value.Length - 1] == '}';
        }

        /// <summary>
        /// The parameters with a fixed value of "name=value,name=value".
        /// </summary>
        public static List<ParamItem> GetParamItems(string value)
        {
            List<ParamItem> result = new List<ParamItem>();
            foreach (var kv in splitParams(value))
                if (!isPlaceholder(kv.Value)) result.Add(new ParamItem(kv.Key, kv.Value));
            return result;
        }

        /// <summary>
        /// The parameters whose value is a {placeholder}: name -> placeholder.
        /// </summary>
        public static Hashtable GetParamExItems(string value)
        {
            Hashtable result = new Hashtable();
            foreach (var kv in splitParams(value))
                if (isPlaceholder(kv.Value) && !result.ContainsKey(kv.Key)) result.Add(kv.Key, kv.Value);
            return result;
        }

        /// <summary>
        /// Loads a rule from the ActionRule node of the actions file. Returns false on an invalid
        /// rule; a rule without a mapped language returns true and no rule.
        /// </summary>
        public static bool LoadFromXML(XmlNode ParentNode, FileLog DebugLog, LanguageList LanguagesCatalogue, int Position, out ActionDataRule ActionRule)
        {
            ActionRule = null;
            XmlNode node;

            string name = string.Empty;
            node = ParentNode.SelectSingleNode("Name");
            if (node != null) name = Functions.AsString(node.InnerText);

            string actionParam = string.Empty;
            node = ParentNode.SelectSingleNode("ActionParam");
            if (node != null) actionParam = Functions.AsString(node.InnerText);
            // The action parameter is the only required element; missing Name, ActionObjectType,
            // OthersParams or Rank fall back to defaults.
            if (string.IsNullOrEmpty(actionParam))
            {
                DebugLog.Write("Error action file loading: Action param is null or empty", LoggingPriority.ERROR);
                return false;
            }

            ActionObjectTypeEnum objectType = ActionObjectTypeEnum.Undefined;
            node = ParentNode.SelectSingleNode("ActionObjectType");
            if (node != null) objectType = GetActionObjectType(Functions.AsString(node.InnerText));

            string othersParams = string.Empty;
            node = ParentNode.SelectSingleNode("OthersParams");
            if (node != null) othersParams = Functions.AsString(node.InnerText);

            int rank = 0;
            node = ParentNode.SelectSingleNode("Rank");
            if (node != null) rank = Functions.AsIntegerDef(node.InnerText, 0);

            MappingParameters mapping = new MappingParameters();
            foreach (XmlNode mappingNode in ParentNode.SelectNodes("MappingParameters/MappingParameter"))
                if (!mapping.LoadFromXML(mappingNode, DebugLog)) return false;

            List<ActionsDataLanguageItem> languageItems = new List<ActionsDataLanguageItem>();
            foreach (XmlNode languageNode in ParentNode.SelectNodes("LanguageItems/LanguageItem"))
            {
                ActionsDataLanguageItem item;
                if (!ActionsDataLanguageItem.LoadFromXML(languageNode, DebugLog, LanguagesCatalogue, out item)) return false;
                // A null item with a true result is a language the catalogue does not map; it is
                // skipped without an error.
                if (item != null)
                {
                    languageItems.Add(item);
                }
            }
            if (languageItems.Count == 0)
            {
                DebugLog.Write("Warning action file loading: rule " + name + " has no language item - rule is skipped", LoggingPriority.DEBUG);
                // Returns true with ActionRule null, so callers must check ActionRule as well as
                // the result.
                return true;
            }

            // Position serves as both UID and ID; rules from the file are never built in or
            // disabled.
            ActionRule = new ActionDataRule(Position.ToString(), name, objectType, actionParam, GetParamItems(othersParams),
                GetParamExItems(othersParams), languageItems, mapping, Position, rank, false, false);
            return true;
        }

        /// <summary>
        /// Loads the rule stored by the Designer in the SEOSETTINGS subsection ACTIONRULE_key, with
        /// its languages in ACTIONRULELANG_key_code. Null for a disabled rule (when enabledOnly) or a
        /// rule without an action or language.
        /// </summary>
        public static ActionDataRule LoadFromDB(DBEngine dbEngine, string key, bool enabledOnly, LanguageList Languages, FileLog DebugLog)
        {
            string query = @"Select V.strKeyName, V.strValue, V.strDefaultValue from GlobalSettSection as S INNER JOIN GlobalSettSubSection as SS ON S.intIDGlobalSettSection = SS.intIDGlobalSettSection INNER JOIN GlobalSettValue as V ON SS.intIDGlobalSettSubSection = V.intIDGlobalSettSubSection 
WHERE S.strSectionCode = 'SEOSETTINGS' and SS.strSubSectionCode = @SubSectionCode";

            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // The subsection code goes in as a SQL parameter, so the key is never placed into the
            // query text.
            using (SqlDataReader reader = dbEngine.ExecuteReader(CommandType.Text, query, new SqlParameter("@SubSectionCode", "ACTIONRULE_" + key)))
            {
                while (reader.Read())
                {
                    // strValue is used unless it is DBNull, then strDefaultValue; a later row with
                    // the same key name, compared ignoring case, overwrites an earlier one.
                    string value = reader["strValue"] != DBNull.Value ? Convert.ToString(reader["strValue"]) : Convert.ToString(reader["strDefaultValue"]);
                    values[Convert.ToString(reader["strKeyName"])] = value;
                }
            }

            string actionParam;
            if (!values.TryGetValue("ActionParam", out actionParam) || string.IsNullOrEmpty(actionParam))
                return null;
            string text;
            // A missing Disabled value counts as enabled.
            bool disabled = values.TryGetValue("Disabled", out text) && StaticFunctions.ConvertToBool(text, false);
            // With enabledOnly false a disabled rule is still loaded and keeps Disabled true.
            if (disabled && enabledOnly) return null;

            List<ActionsDataLanguageItem> languageItems = new List<ActionsDataLanguageItem>();
            foreach (LanguageItem language in Languages)
            {
                ActionsDataLanguageItem item = ActionsDataLanguageItem.LoadFromDB(dbEngine, "ACTIONRULELANG_" + key + "_" + language.LanguageCode, language.LanguageCode);
                // Each language has its own subsection named by key and code; a missing item or
                // one with an empty Path is skipped.
                if (item == null || string.IsNullOrEmpty(item.Path)) continue;
                if (enabledOnly && !item.Enabled) continue;
                // The stored item carries only the code, so the numeric ID is taken from the
                // catalogue for later lookups by findLanguageItem.
                item.LanguagueID = language.LanguageID;
                languageItems.Add(item);
            }
            if (languageItems.Count == 0)
            {
                DebugLog.Write("LoadFromDB: action rule " + key + " has no language item - rule is skipped", LoggingPriority.DEBUG);
                return null;
            }

            // The settings key here is "OtherParams", unlike the "OthersParams" element of the XML
            // file.
            string othersParams = values.TryGetValue("OtherParams", out text) ? text : string.Empty;
            // Unlike LoadFromXML, the mapping stays null when no MappingParams value is stored.
            MappingParameters mapping = values.TryGetValue("MappingParams", out text) ? MappingParameters.FromString(text) : null;
            // The settings key becomes the UID; RuleID and Rank default to 0 when absent.
            return new ActionDataRule(key,
                values.TryGetValue("RuleName", out text) ? text : string.Empty,
                GetActionObjectType(values.TryGetValue("ActionObjectType", out text) ? text : null),
                actionParam, GetParamItems(othersParams), GetParamExItems(othersParams), languageItems, mapping,
                values.TryGetValue("RuleID", out text) ? StaticFunctions.ConvertToInt(text, 0) : 0,
                values.TryGetValue("Rank", out text) ? StaticFunctions.ConvertToInt(text, 0) : 0,
                values.TryGetValue("BuiltIn", out text) && StaticFunctions.ConvertToBool(text, false),
                disabled);
        }
    }
}
