/*
 * Loads friendly-URL action rules and script rules and answers lookups against them in both
 * directions: from a friendly path to an action, and from native query parameters or script names
 * back to rule IDs. Initialize must run first. It reads an XML file and falls back to the
 * database, then builds ActionsData and ScriptsData, which every Find method queries. Matches
 * found on a path are written into the caller's URLData_Ex. LevelsCacheKey, the key type of
 * LevelsCache, is also declared here.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionScriptRule;

namespace Quaretix.InShop.Modules.FriendlyURL {

    public class FriendlyURLActions {

        /// <summary>
        /// Set to true by Initialize once the rule data objects exist, even when both sources
        /// failed to load. In that case the settings are disabled, so IsEnabled stays false.
        /// </summary>
        private bool _isInitialized;
        private ActionsData _actionsData;
        private ScriptsData _scriptsData;

        /// <summary>
        /// Filled as an out argument by whichever loader ran last. The settings properties below
        /// read it directly, so they need Initialize to have run.
        /// </summary>
        private FriendlyURLActionsSettings _settings;

        //Debug
        private FileLog _debugLog;

        public FriendlyURLActions(FileLog DebugLog) {
            _debugLog = DebugLog;
            _isInitialized = false;
            _actionsData = null;
            _scriptsData = null;
            _settings = null;
        }

        /// <summary>
        /// Is initialized
        /// </summary>
        public bool IsInitialized {
            get { return _isInitialized; }
        }

        /// <summary>
        /// True if the module is enabled (settings).
        /// </summary>
        public bool IsEnabled {
            get {
                return (_isInitialized && _settings.enabled);
            }
        }

        public bool FindActionBeforeProductsAndCategories {
            get { return _settings.findActionBeforeProductsAndCategories; }
        }

        public bool NativeURLToFriendlyURL {
            get { return _settings.nativeURLToFriendlyURL; }
        }

        public bool NativeScriptsURLToActionsURL {
            get { return _settings.nativeScriptsToActions; }
        }
        
        public bool ActionsURLToNativeScripts {
            get { return _settings.actionsToNativeScripts; }
        }

        /// <summary>
        /// Tries the XML file in the application's Bin\Config folder first and the database only
        /// when the file load returns false. It returns false, and switches the module off through
        /// the settings, only if both fail. The finally block logs the elapsed time and result even
        /// when an exception leaves the method.
        /// </summary>
        public bool Initialize(LanguageList LanguagesCatalogue, DBEngine dbEngine) {
            _debugLog.Write("Initialize URLActions start", LoggingPriority.NORMAL);
            var sw = System.Diagnostics.Stopwatch.StartNew();
            var res = true;

            try {
                List<ActionDataRule> actionRules;
                List<ScriptDataRule> scriptRules;

                string fileName = Path.Combine(System.Web.HttpRuntime.AppDomainAppPath, "Bin\\Config", Constants.ACTIONS_FILE);
                var loadOk = LoadActionsFile(fileName, LanguagesCatalogue, out actionRules, out scriptRules, out _settings);

                // Both loaders assign fresh lists and settings before doing any work. Whatever the
                // file loader filled in is therefore discarded when the database is used.
                if (!loadOk)
                    loadOk = LoadActionsFromDB(dbEngine, LanguagesCatalogue, true, out actionRules, out scriptRules, out _settings);

                if (!loadOk) {
                    _settings.enabled = false;
                    res = false;
                }

                _debugLog.Write(_settings.ToString(), LoggingPriority.NORMAL);

                _debugLog.Write("ActionDataRuleCount: " + actionRules.Count, LoggingPriority.NORMAL);
                foreach (var rule in actionRules) {
                    _debugLog.Write(rule.ToString(), LoggingPriority.DEBUG);
                }

                _debugLog.Write("ScriptDataRuleCount: " + scriptRules.Count, LoggingPriority.NORMAL);
                foreach (var rule in scriptRules) {
                    _debugLog.Write(rule.ToString(), LoggingPriority.DEBUG);
                }

                _actionsData = new ActionsData(actionRules, _debugLog);
                _scriptsData = new ScriptsData(scriptRules, _debugLog);

                _isInitialized = true;

                return res;
            } finally {
                var time = sw.ElapsedMilliseconds;
                _debugLog.Write($"Initialize URLActions finish in {time} ms with result={res.ToString()}", LoggingPriority.NORMAL);
            }
        }

        /// <summary>
        /// Meant to be called twice per request, before and after the product and category tree
        /// walk. Only one of the two calls actually searches, chosen by the setting. For example,
        /// with findActionBeforeProductsAndCategories true, only the call with
        /// IsCalledBeforeTreeWalking true reaches the private overload, and the later call returns
        /// false.
        /// </summary>
        public bool FindAction(URLParser FriendlyURL, FriendlyURLSettings Settings, URLData_Ex Data, bool IsCalledBeforeTreeWalking) {

            if (IsEnabled) {
                if (IsCalledBeforeTreeWalking) {
                    if (FindActionBeforeProductsAndCategories) {
                        return FindAction(FriendlyURL, Settings, Data);
                    }
                } else {
                    if (!FindActionBeforeProductsAndCategories) {
                        return FindAction(FriendlyURL, Settings, Data);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the parsed path segments through the action hash tree. On a match it marks Data as
        /// an action reference with ID 0 and stores the rule with its captured groups.
        /// </summary>
        private bool FindAction(URLParser FriendlyURL, FriendlyURLSettings Settings, URLData_Ex Data) {
            if (!IsEnabled) return false;

            using (var it = FriendlyURL.PathItems.GetEnumerator()) {
                it.Reset();
                if (!it.ExistsNext()) {
                    return false;
                }

                string AppFolder;
                // When an application directory is configured, the first segment must equal it
                // without the leading slash. For example, "/shop" must match a first segment of
                // "shop" by exact, case-sensitive comparison, and at least one more segment must
                // follow. The enumerator is left positioned after that folder for the rule search.
                if (!string.IsNullOrEmpty(Settings.FriendlyApplicationDir)) {
                    AppFolder = (Settings.FriendlyApplicationDir.StartsWith("/"))
                        ? Settings.FriendlyApplicationDir.Substring(1)
                        : Settings.FriendlyApplicationDir;

                    if (!it.MoveNext()) return false;
                    if (it.Current != AppFolder) return false;
                    if (!it.ExistsNext()) return false;
                }

                int langID = 0;
                Hashtable groups = null;
                var ActionRule = _actionsData.FindRuleInHashTree_FriendlyURLToURL_Undefined(it, Data.UrlErrors, out groups, out langID);
                if (ActionRule != null) {
                    Data.RefersTo = ReferenceType.Action;
                    Data.ID = 0;
                    Data.UrlRule = new URLData_ActionOrScriptRule(ActionRule, groups);
                    // A language taken from the rule is applied only when no language was already
                    // resolved for the request.
                    if (langID > 0) {
                        if (!Data.LanguageID.HasValue) {
                            Data.LanguageID = langID;
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called with the path left over after a product was resolved, for example
        /// "reviews/write", which is split into "reviews" and "write". A rule matches only when it
        /// targets products and Data already refers to a product with an ID.
        /// </summary>
        public bool FindProductAction(string RemainingPath, URLData_Ex Data) {
            if (!IsEnabled) return false;
            if (string.IsNullOrEmpty(RemainingPath)) {
                return false;
            }

            var path = RemainingPath.Split(new char[] { '/' });

            using (var it = new ForwardBackwardEnumerator<string>(path)) {
                it.Reset();
                if (!it.ExistsNext()) {
                    return false;
                }

                int langID = 0;
                Hashtable groups = null;
                var ActionRule = _actionsData.FindRuleInHashTree_FriendlyURLToURL_Product(it, Data.UrlErrors, out groups, out langID);
                if (ActionRule != null) {
                    if (ActionRule.ActionObjectType == ActionObjectTypeEnum.Product && Data.RefersTo == ReferenceType.Product && Data.ID.HasValue) {

                        // The resolved product ID is moved into the "productid" query parameter,
                        // replacing any earlier value, before Data.ID is reset to 0. The action
                        // therefore still knows which product it applies to.
                        if (Data.QueryStringParams.ContainsKey("productid")) {
                            Data.QueryStringParams["productid"] = Data.ID;
                        } else {
                            Data.QueryStringParams.Add("productid", Data.ID);
                        }

                        Data.RefersTo = ReferenceType.Action;
                        Data.ID = 0;

                        Data.UrlRule = new URLData_ActionOrScriptRule(ActionRule, groups);
                        if (langID > 0) {
                            if (Data.LanguageID == null) {
                                Data.LanguageID = langID;
                            }
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reverse lookup from native query parameters to an action rule. ActionRuleID stays -1
        /// when the module is disabled or no rule matches.
        /// </summary>
        public bool FindAction(IDictionary<string, string> QueryStringParams, out int ActionRuleID) {

            ActionRuleID = -1;
            if (!IsEnabled) return false;

            var ActionRule = _actionsData.FindRuleInHashTree_URLToFriendlyURL(QueryStringParams);
            if (ActionRule != null) {
                ActionRuleID = ActionRule.ID;
                return true;
            }

            return false;
        }

        public bool FindAction(int ActionRuleID, out ActionDataRule ActionRule) {
            ActionRule = null;
            if (!IsEnabled) return false;

            ActionRule = _actionsData.FindRuleInHashTree(ActionRuleID);
            if (ActionRule != null) return true;

            return false;
        }

        public bool FindScript(string ScriptName, out int ScriptID) {
            ScriptID = -1;
            if (!IsEnabled) return false;

            var Rule = _scriptsData.FindRule(ScriptName);
            if (Rule != null) {
                ScriptID = Rule.ID;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the lookup by script name, this overload and the one taking a
        /// QueryStringParser_Lazy do not check IsEnabled before querying the script data.
        /// </summary>
        public bool FindScript(int ScriptID, out ScriptDataRule ScriptRule) {
            ScriptRule = _scriptsData.FindRule(ScriptID);
            if (ScriptRule != null) {
                return true;
            }

            return false;
        }

        public bool FindScript(QueryStringParser_Lazy qs, out ScriptDataRule ScriptRule) {
            ScriptRule = _scriptsData.FindRule(qs);
            if (ScriptRule != null) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// All three out values are assigned before the try, so callers always receive non-null
        /// lists and settings, even when this returns false. It returns true only when the file
        /// exists and every settings, rule and script node loads. A missing file or any exception
        /// yields false, which triggers the database fallback.
        /// </summary>
        private bool LoadActionsFile(string DataFileName, LanguageList LanguagesCatalogue, out List<ActionDataRule> ActionRules, out List<ScriptDataRule> ScriptRules, out FriendlyURLActionsSettings ActionSettings) {

            ActionRules = new List<ActionDataRule>();
            ScriptRules = new List<ScriptDataRule>();
            ActionSettings = new FriendlyURLActionsSettings();
            
            try {
                _debugLog.Write("LoadActionsFile start", LoggingPriority.DETAILED_DEBUG);

                if (File.Exists(DataFileName)) {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(DataFileName);
                    var settingsNode = doc.SelectSingleNode("/FriendlyURLActions/Settings");
                    if (settingsNode != null) {
                        // The Settings node is optional. When it is absent, the defaults of a new
                        // FriendlyURLActionsSettings are kept.
                        if (!ActionSettings.LoadFromXML(settingsNode, _debugLog)) return false;
                    }
                    XmlNodeList nodes;
                    nodes = doc.SelectNodes("/FriendlyURLActions/ActionRules/ActionRule");
                    if (nodes.Count > 0) {
                        // IDs are numbered from 1 in document order and count only nodes that
                        // produced a rule. If the second node yields a null rule, the third node
                        // gets ID 2. A single LoadFromXML returning false rejects the whole file.
                        var ID = 1;
                        foreach (XmlNode node in nodes) {
                            ActionDataRule actionRule;
                            if (!ActionDataRule.LoadFromXML(node, _debugLog, LanguagesCatalogue, ID, out actionRule)) return false;

                            if (actionRule != null) {
                                ActionRules.Add(actionRule);
                                ID++;
                            }
                        }
                    }

                    nodes = doc.SelectNodes("/FriendlyURLActions/Scripts/Script");
                    if (nodes.Count > 0) {
                        var ID = 1;
                        foreach (XmlNode node in nodes) {
                            ScriptDataRule scriptRule;
                            if (!ScriptDataRule.LoadFromXML(node, _debugLog, ID, out scriptRule)) return false;
                            if (scriptRule != null) {
                                ScriptRules.Add(scriptRule);
                                ID++;
                            }
                        }
                    }

                    return true;
                }
            } catch (Exception exc) {
                _debugLog.Write("Error action file loading: " + exc.ToString(), LoggingPriority.ERROR);
            } finally {
                _debugLog.Write("LoadActionsFile finish", LoggingPriority.DETAILED_DEBUG);
            }

            return false;
        }

        /// <summary>
        /// Loads settings and action rules from the global settings tables. It never adds script
        /// rules, so ScriptRules comes back empty. It succeeds only when at least one action rule
        /// was loaded, and any exception is logged and returns false.
        /// </summary>
        private bool LoadActionsFromDB(DBEngine dbEngine, LanguageList languages, bool enabledOnly, out List<ActionDataRule> ActionRules, out List<ScriptDataRule> ScriptRules, out FriendlyURLActionsSettings ActionSettings) {

            ActionSettings = new FriendlyURLActionsSettings();
            ActionRules = new List<ActionDataRule>();
            ScriptRules = new List<ScriptDataRule>();

            try {
                ActionSettings.LoadFromDB(dbEngine);

                // The [_] in the LIKE pattern matches a literal underscore, because a bare _ would
                // match any single character. Only subsections whose codes begin with
                // "ACTIONRULE_" are returned.
                var commandText = "Select strSubSectionCode from GlobalSettSection as S INNER JOIN GlobalSettSubSection as SS ON SS.intIDGlobalSettSection = S.intIDGlobalSettSection where S.strSectionCode = 'SEOSETTINGS' and SS.strSubSectionCode like 'ACTIONRULE[_]%' ";
                using (var reader = dbEngine.ExecuteReader(CommandType.Text, commandText)) {
                    while (reader.Read()) {
                        var subSub = reader.GetString(0);
                        // The rule key is the code minus its prefix. For example,
                        // "ACTIONRULE_CART" gives "CART".
                        var key = subSub.Substring("ACTIONRULE_".Length);
                        var actionRule = URLActionDataRule.ActionDataRule.LoadFromDB(dbEngine, key, enabledOnly, languages, _debugLog);

                        if (actionRule != null) {
                            ActionRules.Add(actionRule);
                            // The ID is set after Add, so it equals the rule's 1-based position in
                            // the list. Rules for which LoadFromDB returns null consume no ID.
                            actionRule.ID = ActionRules.Count;
                        }
                    }
                }

                _debugLog.Write("LoadActionsFromDB SUCCEEDED, Rules.Count=" + (ActionRules.Count).ToString(), LoggingPriority.DETAILED_DEBUG);
                return ActionRules.Count > 0;

            } catch (Exception exc) {
                _debugLog.Write("Error in LoadActionsFromDB: " + exc.ToString(), LoggingPriority.ERROR);
                return false;
            } finally {
            }
        }

    /// <summary>
    /// ParentLevelID ... shop level ID of the parent shop level (0 for root)
    /// LanguageID ... language of the shop level
    /// </summary>
    }

    /// <summary>
    /// Key type of LevelsCache. Because the struct does not override Equals or GetHashCode,
    /// dictionary lookups use the default field-by-field value equality of the two readonly fields.
    /// </summary>
    public struct LevelsCacheKey {
        public readonly int ParentLevelID;
        public readonly int LanguageID;

        public LevelsCacheKey(int ParentLevelID, int LanguageID) {
            this.ParentLevelID = ParentLevelID;
            this.LanguageID = LanguageID;
        }

        public override string ToString() {
            return $"{{ParentLevelID={ParentLevelID}, LanguageID={LanguageID}}}";
        }

    }

}
