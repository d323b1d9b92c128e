/*
 * Holds one language's version of a friendly URL action: a name, an ordered list of path segments,
 * a language ID or code, and an enabled flag. Segments wrapped in braces become ActNameEx and are
 * lowercased, while other segments stay ActName. Items are built from an XML node, from a settings
 * database subsection, from a slash-separated path, or copied from another item. The Path property
 * converts between the segment list and a "/a/b" string through splitPath and GetPath.
 * ActionDataRuleList deep-copies rules and finds a rule whose action parameter and other
 * parameters match another rule's.
 */
using Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses;
using Quaretix.InShop.Misc.FileLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaretix.InShop.Modules.Statistics;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule
{
    public class ActionsDataLanguageItem
    {
        string _name;
        /// <summary>
        /// Ordered path segments. The first constructor leaves this null, and it stays null until
        /// Path is assigned.
        /// </summary>
        List<ActName> _friendlyNames;
        /// <summary>
        /// The XML route sets the numeric ID and the database route sets the code, so each item
        /// usually carries only one of the two.
        /// </summary>
        int _languageID;

        string _langCode;
        bool   _enabled;

        

        public ActionsDataLanguageItem(string Name, int LanguagueID)
        {
            _name = Name;
            _friendlyNames = null;
            _languageID = LanguagueID;
        }

        public ActionsDataLanguageItem(string Name, List<ActName> FriendlyNames, int LanguagueID)
        {
            _name = Name;
            _friendlyNames = FriendlyNames;
            _languageID = LanguagueID;
        }

        /// <summary>
        /// Builds the item from a slash-separated path. The language ID is not set here and stays
        /// 0, so the language is known only by langCode.
        /// </summary>
        public ActionsDataLanguageItem(string Name, string path, bool enabled, string langCode)
        {
            _name = Name;
            _friendlyNames = splitPath(path);
            _langCode = langCode;
            _enabled = enabled;
        }

        /// <summary>
        /// Copies the source, cloning each segment, so later edits to this copy's segments do not
        /// reach the source.
        /// </summary>
        public ActionsDataLanguageItem(ActionsDataLanguageItem source)
        {
            _enabled = source._enabled;
            _friendlyNames = cloneFriendlyNames(source._friendlyNames);
            _langCode = source._langCode;
            _languageID = source._languageID;
            _name = source._name;
        }

        private static List<ActName> cloneFriendlyNames(List<ActName> list)
        {
            List<ActName> _ret = new List<ActName>();
            ActName an;

            // Each segment is recreated with its own runtime type. ActNameEx is tested first so
            // that it is not copied as a plain ActName, which would lose the derived type.
            foreach (var o in list)
            {
                an = null;

                if (o is ActNameEx)
                {
                    an = new ActNameEx(o as ActNameEx);
                }
                else an = new ActName(o);

                _ret.Add(an);
            }

            return _ret;
        }

        //###########################
        //Properties
        //###########################
        public int LanguagueID { get { return _languageID; } internal set { _languageID = value; } }

        public string LangCode
        {
            get
            {
                return _langCode;
            }
            set
            {
                _langCode = value;
            }
        }

        public string Name { get { return _name; } }

        public bool Enabled { get { return _enabled; } set { _enabled = value; } }
        /// <summary>
        /// Reading joins the segments and writing replaces the whole list. For example, setting
        /// "/shop//{ID}/" stores the segments "shop" and "{id}", and reading then gives
        /// "/shop/{id}".
        /// </summary>
        public string Path
        {
            get
            {
                return GetPath(_friendlyNames);
            }
            set
            {
                List<ActName> pathItems = splitPath(value);

                _friendlyNames = pathItems;
            }
        }

        public List<ActName> FriendlyNames
        { 
            get
            {
                return _friendlyNames;
            }
        }

        
        /// <summary>
        /// Returns false and logs an error when a FriendlyName is empty or when none is present.
        /// Returns true with a null item when the language name has no ID, so callers must check
        /// the out value as well as the result.
        /// </summary>
        public static bool LoadFromXML(XmlNode ParentNode, FileLog DebugLog, LanguageList LanguagesCatalogue, out ActionsDataLanguageItem ActionsLanguageItem)
        {
            ActionsLanguageItem = null;

            XmlNode tmpNode;

            //A1) get name
            string Name = string.Empty;

            tmpNode = ParentNode.SelectSingleNode("Name");
            if (tmpNode != null) 
            {
                Name = Quaretix.InShop.Modules.Statistics.Functions.AsString(tmpNode.InnerText);
            }

            //B) read FriendlyNames

            List<ActName> FriendlyNames = new List<ActName>();
            XmlNodeList nList;

            nList = ParentNode.SelectNodes("FriendlyNames/FriendlyName");
            if (nList.Count > 0)
            {
                string pn;

                foreach (XmlNode nItem in nList)
                {
                    pn = Quaretix.InShop.Modules.Statistics.Functions.AsString(nItem.InnerText);
                    if (string.IsNullOrEmpty(pn))
                    {
                        DebugLog.Write("Error action file loading: FriendlyName is null or empty", LoggingPriority.ERROR);
                        return false;
                    }

                    // Braces at both ends mark a placeholder segment: "{ProductID}" is stored as
                    // ActNameEx "{productid}", while "Products" keeps its case as ActName.
                    if (pn[0] == '{' && pn[pn.Length-1] == '}')
                    {
                        FriendlyNames.Add(new ActNameEx(pn.ToLower()));
                    }
                    else
                    {
                        FriendlyNames.Add(new ActName(pn));
                    }
                }
            }

            //Error - FriendlyNames is empty
            if (FriendlyNames.Count == 0)
            {
                DebugLog.Write("Error action file loading: List FriendlyNames is empty", LoggingPriority.ERROR);
                return false;
            }

            //C) readLanguageID

            string LanguagueName;

            LanguagueName = string.Empty;
            // The language comes from an element spelled "LanguagueName". If that element is
            // missing, an empty name is passed to the catalogue.
            tmpNode = ParentNode.SelectSingleNode("LanguagueName");
            if (tmpNode != null) 
            {
                LanguagueName = Quaretix.InShop.Modules.Statistics.Functions.AsString(tmpNode.InnerText);
            }

            int? LanguageID = LanguagesCatalogue.TryTranslateToLanguageID(LanguagueName);
            if (!LanguageID.HasValue)
            {
                // An unmapped language counts as success and is logged only at DEBUG priority.
                DebugLog.Write("Warning action file loading: LanguagueName is not mapped to ID - Item is skipped", LoggingPriority.DEBUG);
                return true;
            }

            ActionsLanguageItem = new ActionsDataLanguageItem(Name, FriendlyNames, LanguageID.Value);

            return true;
        }

        public override string ToString()
        {
            string res = "LanguageItem: Name(" + _name + "), FriendlyNames(";

            foreach(var n in _friendlyNames)
            {
                // Adds the separator before every segment except the first, judged by reference
                // against the list's first element.
                if (n != _friendlyNames[0]) res += ", ";
                res += "[" + n.Name + "]";
            }

            res += "), LanguagueID(" + _languageID + ")";

            return res;
        }

        static List<ActName> splitPath(string path)
        {
            List<ActName> ret = new List<ActName>();
            // Dropping empty entries means leading, trailing or doubled slashes add no segments,
            // so PathItem[0] below always exists. An empty path gives an empty list.
            string[] items = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            ActName an;

            foreach (var PathItem in items)
            {
                an = null;

                if (PathItem[0] == '{' && PathItem[PathItem.Length - 1] == '}')
                    an = new ActNameEx(PathItem.ToLower());
                else
                    an = new ActName(PathItem);

                ret.Add(an);
            }

            return ret;
        }

        static string GetPath(List<ActName> friendlyNames)
        {
            string path = string.Empty;
            
            ActName fn;
            for (int fnid = 0; fnid < friendlyNames.Count; fnid++)
            {
                fn = friendlyNames[fnid];

                if (!string.IsNullOrEmpty(path)) path += "/";
                path += fn.Name; 
            }

            // The leading slash is added only when there is at least one segment, so an empty list
            // gives an empty string.
            if (!string.IsNullOrEmpty(path)) path = "/" + path;

            return path;
        }


        /// <summary>
        /// Reads key/value rows for the given subsection of the SEOSETTINGS section. Returns null
        /// when the query yields no rows. Single quotes in the subsection code are doubled before
        /// it is put into the SQL text.
        /// </summary>
        internal static ActionsDataLanguageItem LoadFromDB(Quaretix.InShop.DatabaseLayer.DBEngine dbEngine, string langSubsectionCode, string langCode)
        {
            string query = @"Select V.* from GlobalSettSection as S INNER JOIN GlobalSettSubSection as SS ON S.intIDGlobalSettSection = SS.intIDGlobalSettSection LEFT JOIN GlobalSettValue as V ON SS.intIDGlobalSettSubSection = V.intIDGlobalSettSubSection 
WHERE S.strSectionCode = 'SEOSETTINGS' and SS.strSubSectionCode='" + (langSubsectionCode ?? string.Empty).Replace("'", "''") + "'";

            ActionsDataLanguageItem langItem = null;

            using (System.Data.SqlClient.SqlDataReader reader = dbEngine.ExecuteReader(System.Data.CommandType.Text, query))
            {
                if (reader.HasRows)
                {
                    string name = string.Empty;
                    bool enabled = false;
                    string path = string.Empty;

                    string key;
                    string value; 
                    string defvalue; 
                    string val_type; 
                    while (reader.Read())
                    {
                        key = reader["strKeyName"].ToString();

                        value = null;
                        if (reader["strValue"] != DBNull.Value)                         
                            value = Convert.ToString(reader["strValue"]);

                        defvalue = Convert.ToString(reader["strDefaultValue"]);
                        val_type = Convert.ToString(reader["strValueType"]);
                        System.Type builtInType = System.Type.GetType(val_type);

                        // A null strValue falls back to strDefaultValue.
                        if (value == null) value = defvalue;

                        object o;
                        // For a System.String setting, the literal text "string.empty" means an
                        // empty string. Any other value is converted to the type named in
                        // strValueType.
                        if (value.ToLower() == "string.empty" && val_type.ToLower() == "system.string") o = string.Empty;
                        else o = StaticFunctions.ConvertToSystemType(value, builtInType);

                        // Keys are matched ignoring case, and unknown keys are ignored. Name and
                        // path take the raw text, while only enabled uses the converted value.
                        switch (key.ToLower())
                        {
                            case "name":
                                name = value;
                                break;
                            case "path":
                                path = value;
                                break;
                            case "enabled":
                                enabled = Convert.ToBoolean(o);
                                break;
                        }
                    }

                    // Uses the last value seen for each key. Missing keys leave an empty name, an
                    // empty path and a disabled item.
                    langItem = new ActionsDataLanguageItem(name, path, enabled, langCode);
                    return langItem;
                }

                return null;
            }

            
        }
    }

    public class ActionDataRuleList : List<ActionDataRule>
    {
        public ActionDataRuleList() { }
        /// <summary>
        /// Deep copy: each rule goes through the ActionDataRule copy constructor.
        /// </summary>
        public ActionDataRuleList(List<ActionDataRule> source)
        {
            foreach (var l in source)
            {
                this.Add(new ActionDataRule(l));
            }
        }

        public bool ExistsSameActiveRule(ActionDataRule rule)
        {
            ActionDataRule foundRule;
            return ExistsSameActiveRule(rule, out foundRule);
        }

        /// <summary>
        /// Looks for an active rule, other than this rule itself, that has the same action and the
        /// same other parameters.
        /// </summary>
        public bool ExistsSameActiveRule(ActionDataRule rule, out ActionDataRule foundRule)
        {
            foundRule = FindRuleByActionAndParams(rule, false, true);
            
            if (foundRule != null) return true;
            else return false;
        }

        /// <summary>
        /// A match needs the same action ParamValue ignoring case, the same count of other
        /// parameters, and equal sorted parameter strings ignoring case. Sorting is done on copies,
        /// so neither the input nor the stored rules change their parameter order. For example, an
        /// input with b=2,a=1 matches a stored rule with a=1,b=2.
        /// </summary>
        public ActionDataRule FindRuleByActionAndParams(ActionDataRule rule, bool includingSameRule, bool onlyActive)
        {
            // When the input has no other parameters, ruleParams stays empty and only candidates
            // that also have none can match.
            string ruleParams = string.Empty;
            ActionDataRule clonedRule;
            if (rule.OthersParamsCount > 0)
            {
                clonedRule = new ActionDataRule(rule);
                clonedRule.SortOthersParamsAlphabeticaly();
                ruleParams = clonedRule.GetOthersParamsAsString();
            }


            ActionDataRule checkRule;
            string checkRuleParams;
            foreach (var tstRule in this)
            {
                if (onlyActive)
                {
                    // With onlyActive set, rules that are disabled, or disabled in every language,
                    // are skipped.
                    if (tstRule.Disabled) continue;
                    if (tstRule.AllLangDisabled) continue;
                }

                // When includingSameRule is false, the input is excluded both as the same instance
                // and by equal UID, so a copy of it is not reported as a duplicate.
                if (!includingSameRule && (tstRule == rule || tstRule.UID == rule.UID)) continue;
                if (string.Compare(tstRule.ActionParam.ParamValue, rule.ActionParam.ParamValue, true) == 0)
                {
                    if (tstRule.OthersParamsCount == rule.OthersParamsCount)
                    {
                        checkRule = new ActionDataRule(tstRule);
                        checkRule.SortOthersParamsAlphabeticaly();
                        checkRuleParams = checkRule.GetOthersParamsAsString();

                        if (string.Compare(checkRuleParams, ruleParams, true) == 0)
                        {
                            return tstRule;
                        }
                    }
                }
            }

            return null;
        }
    }
}
