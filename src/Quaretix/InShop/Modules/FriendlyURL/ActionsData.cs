/*
 * Builds and queries lookup trees that map between query-string parameters and friendly URL paths
 * for a list of action rules. The constructor puts each rule into two trees and a rule ID table.
 * The first tree is friendly-to-URL and split in two, one for Product rules and one for all
 * others. The second is URL-to-friendly, keyed first by the action parameter and then by the
 * rule's sorted other parameters. A rule whose insertion throws is dropped from the caller's list
 * and every table is rebuilt from empty. Lookups walk a tree one key per level with a recursive
 * search that can accept a partial path or demand the whole path, and can let one universal key
 * take the rest of a friendly path.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections;
using System.Collections.Generic;


using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Filled only by the constructor; the lookup methods shown here read the tables and never add
    /// to them.
    /// </summary>
    public class ActionsData
    {
        /// <summary>
        /// Root of the URL-to-friendly tree: level one is keyed by the action parameter string,
        /// deeper levels by each rule's other params in sorted order, and the action-level node
        /// also holds AllStringParams.
        /// </summary>
        private HashtableTreeItemURLToURLFriendly _hURLtoFriendlyURL;
        /// <summary>
        /// Friendly-to-URL tree for every rule whose ActionObjectType is not Product; keys are
        /// friendly name segments, with ActNameEx segments stored under the universal key.
        /// </summary>
        private HashtableTreeItemURLFriendlyToURL _hFriendlyURLtoURL_Undefined;
        /// <summary>
        /// Same layout as the undefined tree but holding only Product rules.
        /// </summary>
        private HashtableTreeItemURLFriendlyToURL _hFriendlyURLtoURL_Product;
        /// <summary>
        /// Rule ID to rule; its Count is the number of accepted rules logged by the constructor.
        /// </summary>
        private Hashtable _hIDRules;

        private FileLog _debugLog;

        public ActionsData(List<ActionDataRule> ActionRules, FileLog DebugLog)
        {
            // Taken before any removal so the final log line can compare accepted rules with the
            // number passed in.
            int _AllRulesCount = ActionRules.Count;

            _debugLog = DebugLog;

            // Fresh empty tables for the first attempt; FillActionsData only adds to them.
            ClearActionsData();
            try
            {
                _debugLog.Write("Create ActionsData from rules start", LoggingPriority.DETAILED_DEBUG);
                //Když nějaké pravidlo "reklamuje" pokusíme se ho vyjmout a tabulky vytvořit znovu
                ActionDataRule _TroubleRule;
                bool _Result = FillActionsData(ActionRules, out _TroubleRule);
                // Each pass drops the rule that failed and retries the whole list, so the loop
                // ends once all remaining rules insert cleanly. ActionRules is the caller's list,
                // so the caller also loses every rejected rule. Example: for rules A, B, C where C
                // repeats A's ID, one pass fails, C is removed, and a second pass succeeds with A
                // and B.
                while(!_Result && _TroubleRule != null)
                {
                    ActionRules.Remove(_TroubleRule);
                    // The failed pass had already inserted earlier rules and part of the trouble
                    // rule's paths, so reusing those tables would make the same rules clash as
                    // duplicates on the retry.
                    ClearActionsData();
                    _Result = FillActionsData(ActionRules, out _TroubleRule);
                }
                // Leaves empty tables rather than half-filled ones when a failure gave no rule to
                // remove.
                if (!_Result) ClearActionsData();
            }
            finally
            {
                // Runs even if filling throws; for example, 10 rules with one rejected log "9 of
                // 10".
                _debugLog.Write("Create ActionsData from rules finish, added rules count: " + _hIDRules.Count + " of " + _AllRulesCount, LoggingPriority.DETAILED_DEBUG);
            }
        }

        /// <summary>
        /// Comparison usable with List.Sort that orders two non-null rules by OthersParamsCount
        /// ascending.
        /// </summary>
        public static int CompareActionDataRuleByOthersParamsCount(ActionDataRule x, ActionDataRule y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    // Oba jsou null - rovnají se.
                    return 0;
                }
                else
                {
                    // x je null, y null není -> y je před x (x je na konec pole).
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    // x není null, y je null -> x je před y (y je na konec pole).
                    return 1;
                }
                else
                {
                    // x i y jsou obě nenull
                    return x.OthersParamsCount.CompareTo(y.OthersParamsCount);
                }
            }
        }

        /// <summary>
        /// Replaces all four tables with empty ones; each tree root starts as a Table node over an
        /// empty Hashtable.
        /// </summary>
        private void ClearActionsData()
        {
            _hURLtoFriendlyURL = new HashtableTreeItemURLToURLFriendly(new Hashtable());
            _hFriendlyURLtoURL_Undefined = new HashtableTreeItemURLFriendlyToURL(new Hashtable());
            _hFriendlyURLtoURL_Product = new HashtableTreeItemURLFriendlyToURL(new Hashtable());
            _hIDRules = new Hashtable();
        }

        /// <summary>
        /// Inserts the rules in list order and stops at the first one that throws, returning false
        /// with that rule in TroubleRule; the tables then hold a partial result that the caller
        /// must discard.
        /// </summary>
        private bool FillActionsData(List<ActionDataRule> ActionRules, out ActionDataRule TroubleRule)
        {
            TroubleRule = null;
            HashtableTreeItemURLFriendlyToURL _hFriendlyURLtoURL;
            List<ActName> _FriendlyURLNames;
            foreach (ActionDataRule _Rule in ActionRules)
            {
                try
                {
                    // Product rules go into their own friendly tree; all other object types share
                    // the undefined tree.
                    _hFriendlyURLtoURL = _hFriendlyURLtoURL_Undefined;
                    if (_Rule.ActionObjectType == ActionObjectTypeEnum.Product) _hFriendlyURLtoURL = _hFriendlyURLtoURL_Product;

                    foreach (ActionsDataLanguageItem _Item in _Rule.LanguageItems)
                    {
                        // Each language adds its own path of friendly names into the same tree,
                        // with that language's ID on the leaf. Two languages or two rules with
                        // identical friendly paths therefore collide and throw as duplicates.
                        AddRuleToHashTree_FriendlyURLToURL(_Item.FriendlyNames, 0, _Item.LanguagueID, _Rule, _hFriendlyURLtoURL);
                    }

                    // Sorting fixes the order of the other params so the same set always forms the
                    // same path, whatever order the rule lists them in; the lookup side sorts its
                    // query strings to follow that order.
                    _Rule.SortOthersParamsAlphabeticaly();
                    _FriendlyURLNames = _Rule.GetOthersParamsAsListActNames();
                    // The action param is put first so the root table is keyed by action.
                    _FriendlyURLNames.Insert(0, _Rule.GetActionParamAsActName());
                    AddRuleToHashTree_URLToFriendlyURLT(_FriendlyURLNames, 0, _Rule, _hURLtoFriendlyURL);

                    // Checked after both trees are filled, so a duplicate ID still leaves this
                    // rule's paths in the trees until the constructor rebuilds without it.
                    if (!_hIDRules.Contains(_Rule.ID))
                    {
                        _hIDRules.Add(_Rule.ID, _Rule);
                    }
                    else throw new Exception("Two rules has same ID: " + _Rule.ID);
                }
                catch (Exception E)
                {
                    // The rule's ToString identifies in the log which rule gets dropped.
                    _debugLog.Write("Add rule exception: " + _Rule.ToString(), LoggingPriority.ERROR);
                    _debugLog.Write(E, LoggingPriority.ERROR);
                    TroubleRule = _Rule;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Direct lookup by rule ID; null when no accepted rule has that ID.
        /// </summary>
        public ActionDataRule FindRuleInHashTree(int ActionRuleID)
        {
            if (_hIDRules.ContainsKey(ActionRuleID))
            {
                return ((ActionDataRule)_hIDRules[ActionRuleID]);
            }
            else return null;
        }

        /// <summary>
        /// Najde pravidlo podle zadanych parametru
        /// </summary>
        /// <param name="QueryStringParams">zadane parametry</param>
        /// <returns>nejlepsi nalezene pravidlo</returns>
        public ActionDataRule FindRuleInHashTree_URLToFriendlyURL(IDictionary<string, string> QueryStringParams)
        {
            // Without an action parameter no rule can match, because every path in this tree
            // starts with the action.
            if (QueryStringParams.ContainsKey("action"))
            {
                // The first tree level is keyed by the ParamItem string form of the action
                // parameter, so the query value is converted the same way before lookup.
                string _ActionParam_ValueEx = new ParamItem("action", QueryStringParams["action"]).ToString();
                if (_hURLtoFriendlyURL.HashTable.ContainsKey(_ActionParam_ValueEx))
                {
                    #region Vytvorim seznam parametru ktere muzu zkousat hledat

                    List<String> FindStrings = new List<String>();
                    HashtableTreeItemURLToURLFriendly _hTableTreeItemFind = (HashtableTreeItemURLToURLFriendly)_hURLtoFriendlyURL.HashTable[_ActionParam_ValueEx];
                    // When rules under this action registered their other params in
                    // AllStringParams, only query params known there are kept, matched first by
                    // ToString form and else by ToStringAsValueEx form. An unknown param would
                    // otherwise break the path. With nothing registered, every non-action param is
                    // used as is.
                    if ((_hTableTreeItemFind.Data.AllStringParams != null) && (_hTableTreeItemFind.Data.AllStringParams.Count > 0))
                    {
                        foreach (KeyValuePair<String, String> _KeyValue in QueryStringParams)
                        {
                            if (_KeyValue.Key != "action")
                            {
                                ParamItem _ParamItem = new ParamItem(_KeyValue.Key, _KeyValue.Value);
                                string _ParamItem_ValueEx = _ParamItem.ToString();
                                if (_hTableTreeItemFind.Data.AllStringParams.ContainsKey(_ParamItem_ValueEx))
                                {
                                    FindStrings.Add(_ParamItem_ValueEx);
                                }
                                else
                                {
                                    _ParamItem_ValueEx = _ParamItem.ToStringAsValueEx();
                                    if (_hTableTreeItemFind.Data.AllStringParams.ContainsKey(_ParamItem_ValueEx))
                                    {
                                        FindStrings.Add(_ParamItem_ValueEx);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<String, String> _KeyValue in QueryStringParams)
                        {
                            if (_KeyValue.Key != "action")
                            {
                                FindStrings.Add(new ParamItem(_KeyValue.Key, _KeyValue.Value).ToString());
                            }
                        }
                    }

                    // Sorting matches the sorted order used to build each rule's path.
                    FindStrings.Sort();

                    #endregion
                    // Runs the full sorted list first and then each suffix left after dropping the
                    // first string, ending with an empty list, so Count+1 searches run. Example:
                    // [a, b] searches a then b, then b alone, then no params. Each search yields
                    // the deepest rule on its matched prefix.
                    List<ActionDataRule> _FindedRules = new List<ActionDataRule>();
                    int _LastIndex = FindStrings.Count;
                    for (int _Index = 0; _Index <= _LastIndex; _Index++)
                    {
                        //Vytvoreni enumeratoru moznich parametru k vyhledani
                        ForwardBackwardEnumerator<string> _PathEnumerator = new ForwardBackwardEnumerator<string>(FindStrings.ToArray());
                        _PathEnumerator.Reset();

                        string _ActNameEx = string.Empty;
                        HashtableTreeItemURLToURLFriendly _hTableTreeItem = _hTableTreeItemFind;
                        // Partial paths are accepted (UseAllPath false) and universal keys are not
                        // tried, so an unmatched key stops descent at the last node that carries a
                        // rule.
                        HashtableTreeItem _hTableTreeItemFindedItem = FindRuleInHashTree(_PathEnumerator, null, _hTableTreeItem, false, ref _ActNameEx, false);
                        if (_hTableTreeItemFindedItem != null)
                        {
                            if (_hTableTreeItemFindedItem.ActionRule != null)
                            {
                                _FindedRules.Add(_hTableTreeItemFindedItem.ActionRule);
                            }
                        }

                        // Dropping the first string lets the next search start past a key that may
                        // not be in the tree.
                        if (FindStrings.Count > 0) FindStrings.RemoveAt(0);
                    }

                    if (_FindedRules.Count > 0)
                    {
                        // Sorted ascending by CompareRuleByParamLengthAndRank and then reversed,
                        // so the rule that comparison ranks highest is returned.
                        _FindedRules.Sort(ActionDataRule.CompareRuleByParamLengthAndRank);
                        _FindedRules.Reverse();
                        return _FindedRules[0];
                    }
                }
            }
            // Null covers a missing action parameter, an unknown action value and no rule found on
            // any suffix.
            return null;
        }

        /// <summary>
        /// Najde pravidlo pro libovolný URL, rozlišuje je podle parametru action
        /// </summary>
        /// <param name="ParamExMapping">mapování pro otherParam; ve tvaru key - původní název, value - nalezený název</param>
        public ActionDataRule FindRuleInHashTree_FriendlyURLToURL_Undefined(IForwardBackwardEnumerator<string> PathEnumerator, UrlErrors Errors, out Hashtable ParamExMapping, out int LanguageIDInURl)
        {
            // Searches the tree of non-Product rules; outputs are as described for
            // FindRuleInHashTree_FriendlyURLToURL.
            return FindRuleInHashTree_FriendlyURLToURL(_hFriendlyURLtoURL_Undefined, PathEnumerator, Errors, out ParamExMapping, out LanguageIDInURl);
        }

        /// <summary>
        /// Nají pravidlo pro definovaný URL zde je defionován parametr pro pozici action
        /// </summary>
        /// <param name="ParamExMapping">mapování pro otherParam; ve tvaru key - původní název, value - nalezený název</param>
        public ActionDataRule FindRuleInHashTree_FriendlyURLToURL_Product(IForwardBackwardEnumerator<string> PathEnumerator, UrlErrors Errors, out Hashtable ParamExMapping, out int LanguageIDInURl)
        {
            // Searches the tree that holds only Product rules.
            return FindRuleInHashTree_FriendlyURLToURL(_hFriendlyURLtoURL_Product, PathEnumerator, Errors, out ParamExMapping, out LanguageIDInURl);
        }

        /// <summary>
        /// Walks the given friendly tree, requiring the whole path and allowing universal keys.
        /// ParamExMapping is always a new Hashtable, and LanguageIDInURl stays 0 unless a rule is
        /// found. On a match the language comes from the matched node. If a universal key captured
        /// path text, the mapping gets one entry from the rule's OtherParamExName to that text.
        /// </summary>
        private ActionDataRule FindRuleInHashTree_FriendlyURLToURL(HashtableTreeItemURLFriendlyToURL hFriendlyURLtoURL, IForwardBackwardEnumerator<string> PathEnumerator, UrlErrors Errors, out Hashtable ParamExMapping, out int LanguageIDInURl)
        {
            LanguageIDInURl = 0;
            ParamExMapping = new Hashtable();
            string _ActNameExValue = string.Empty;
            HashtableTreeItem _ahTableTreeItem = FindRuleInHashTree(PathEnumerator, Errors, hFriendlyURLtoURL, true, ref _ActNameExValue, true);
            if ((_ahTableTreeItem != null) && ((_ahTableTreeItem.ItemType == HashtableTreeItemEnum.Rule) || (_ahTableTreeItem.ItemType == HashtableTreeItemEnum.TableAndRule)))
            {
                //ulozim nalezenou hodnotu pro pripadne mapovani otherParam pro vygenerovani URL/FriendlyURL
                if (!string.IsNullOrEmpty(_ActNameExValue))
                {
                    string _ActNameExKey = _ahTableTreeItem.ActionRule.OtherParamExName;
                    if (!string.IsNullOrEmpty(_ActNameExKey))
                    {
                        ParamExMapping.Add(_ActNameExKey, _ActNameExValue);
                    }
                }
                // The cast holds because every node of the friendly trees is created as
                // HashtableTreeItemURLFriendlyToURL; the leaf's LanguageID was set when its
                // language path was inserted.
                LanguageIDInURl = ((HashtableTreeItemURLFriendlyToURL)_ahTableTreeItem).Data.LanguageID;
                return _ahTableTreeItem.ActionRule;
            }
            else return null;
        }

        /// <summary>
        /// Returns the node only when it carries a rule (Rule or TableAndRule), else null, so
        /// callers get either a rule node or nothing.
        /// </summary>
        private HashtableTreeItem CheckTreeItemHasRule(HashtableTreeItem hTableTreeItem)
        {
            if ((hTableTreeItem.ItemType == HashtableTreeItemEnum.Rule) || (hTableTreeItem.ItemType == HashtableTreeItemEnum.TableAndRule))
            {
                return hTableTreeItem;
            }
            else return null;
        }

        /// <param name="Errors">objekt do ktereho se uklada pripadny chybny vstup; pokud je null chovani se nemeni</param>
        private HashtableTreeItem FindRuleInHashTree(IForwardBackwardEnumerator<String> PathEnumerator, UrlErrors Errors, HashtableTreeItem hTableTreeItemActual, bool TryFindUniversalKeyActNameEx, ref string ActNameExValue, bool UseAllPath)
        {
            //Problem K cemu je UseAllPath
            //  kdyz mam parametry [p1,p2] a pravidla [p1,p2,p3] [p1,p2,p3,p4] chci najit to posledni
            //  k tomu potřebuju dojit na konec retezce
            //  ale parametry take mohou mit podminky, tak se na konci kouknu, jestli je na konci  ExEnd..End -> to je ok,
            //  muzu vratit nalezena pravidla

            HashtableTreeItem _hTableTreeItemFindedRule = null;
            // Each call first advances the enumerator; when the path is used up, the current node
            // is the answer if it holds a rule.
            if (!PathEnumerator.MoveNext())
            {
                //Pokud jsem na konci retezce muzu to vracet
                return CheckTreeItemHasRule(hTableTreeItemActual);
            }
            else
            {
                if ((hTableTreeItemActual.ItemType == HashtableTreeItemEnum.Table) || (hTableTreeItemActual.ItemType == HashtableTreeItemEnum.TableAndRule))
                {
                    // An exact key match descends one level, and the recursive call consumes the
                    // next segment.
                    if (hTableTreeItemActual.HashTable.ContainsKey(PathEnumerator.Current))
                    {
                        _hTableTreeItemFindedRule = FindRuleInHashTree(PathEnumerator, Errors, (HashtableTreeItem)hTableTreeItemActual.HashTable[PathEnumerator.Current], TryFindUniversalKeyActNameEx, ref ActNameExValue, UseAllPath);
                    }
                    else
                    {
                        // The universal key applies only when no exact key exists. Its child must
                        // hold a rule, and the current segment plus all remaining segments are
                        // joined without a separator into ActNameExValue. Example: remaining
                        // segments red, big at a node with only the universal key give "redbig".
                        if (TryFindUniversalKeyActNameEx && hTableTreeItemActual.HashTable.ContainsKey(ActNameEx.GetUniversalKey()))
                        {
                            _hTableTreeItemFindedRule = CheckTreeItemHasRule((HashtableTreeItem)hTableTreeItemActual.HashTable[ActNameEx.GetUniversalKey()]);
                            if (ActNameExValue != null)
                            {
                                ActNameExValue = PathEnumerator.Current;
                                while (PathEnumerator.MoveNext())
                                {
                                    ActNameExValue = ActNameExValue + PathEnumerator.Current;
                                }
                            }
                        }
                    }
                }
                // With UseAllPath false, a failed descent falls back to this node's rule, so the
                // deepest rule on the matched prefix wins. With true, the null is passed up and
                // only a full path match or a universal key match counts.
                if ((_hTableTreeItemFindedRule == null) && (!UseAllPath))
                {
                    _hTableTreeItemFindedRule = CheckTreeItemHasRule(hTableTreeItemActual);
                }
                return _hTableTreeItemFindedRule;
            }
        }

        /// <summary>
        /// Vrati aktualni HashTrable a pokusi se najit ve vnorene HashTable hodnoutu Strings[indexStrings]
        /// Pokud je ukazatel nalezene ActName typu ActNameEx a je zapnut klic typu ActNameEx, pouzije se pro hledani v HashTable prevedeni klice na hodnotu ActNameEx.GetUniversalKey()
        /// HashTable je nejvetsi mozna
        /// </summary>
        private HashtableTreeItem GetNextTreeItem(List<ActName> Strings, int indexStrings, bool ActNameExAsUniversalKey, HashtableTreeItem hTableTreeItemActual, Type hTableTreeItemActualType)
        {
            HashtableTreeItem _hTableTreeItemActual;
            string _ActNameKey;
            // In the friendly trees every ActNameEx entry at a level shares one universal key, so
            // any path segment can reach it at lookup.
            if ((Strings[indexStrings] is ActNameEx) && (ActNameExAsUniversalKey))
            {
                _ActNameKey = ActNameEx.GetUniversalKey();
            }
            else
            {
                _ActNameKey = Strings[indexStrings].Name;
            }

            // A node that gains children keeps its rule: Unknown becomes Table and Rule becomes
            // TableAndRule.
            if (hTableTreeItemActual.HashTable == null)
            {
                hTableTreeItemActual.HashTable = new Hashtable();
                if (hTableTreeItemActual.ItemType == HashtableTreeItemEnum.Unknown)
                    hTableTreeItemActual.ItemType = HashtableTreeItemEnum.Table;
                else if (hTableTreeItemActual.ItemType == HashtableTreeItemEnum.Rule)
                    hTableTreeItemActual.ItemType = HashtableTreeItemEnum.TableAndRule;
            }

            if (hTableTreeItemActual.HashTable.ContainsKey(_ActNameKey))
            {
                _hTableTreeItemActual = (HashtableTreeItem)hTableTreeItemActual.HashTable[_ActNameKey];
            }
            else
            {
                // New children take the tree's own node type, created through its parameterless
                // constructor, so each tree stays built of one node class.
                _hTableTreeItemActual = (HashtableTreeItem)Activator.CreateInstance(hTableTreeItemActualType);
                hTableTreeItemActual.HashTable.Add(_ActNameKey, _hTableTreeItemActual);
            }
            return _hTableTreeItemActual;
        }

        /// <summary>
        /// Kombinovany algoritmus pro ruzne typy hashtree.
        /// Nejprve projde rekurzivnim algoritmem az na konec a teprve při navratu zavola delegata.
        /// Delagat plni zdedene vnitrni pole.
        /// </summary>
        private void AddRuleToHashTree(List<ActName> Strings, int indexStrings, bool ActNameExAsUniversalKey, ActionDataRule rule, object Data, HashtableTreeItem hTableTreeItem, Type hTableTreeItemType, D_ApplyDataToTree applyData)
        {
            // Past the last key the node receives the rule: an empty node becomes Rule, a pure
            // table becomes TableAndRule, and a node already holding a rule throws.
            if (indexStrings == Strings.Count)
            {
                switch (hTableTreeItem.ItemType)
                {
                    case HashtableTreeItemEnum.Table:
                        hTableTreeItem.ItemType = HashtableTreeItemEnum.TableAndRule;
                        hTableTreeItem.ActionRule = rule;
                        //zpracuji specificka data pro urovne tabulek (HashTree, FriendlyURLList)
                        if (applyData != null) applyData(hTableTreeItem, hTableTreeItemType, Data, rule, indexStrings, Strings.Count);
                        break;
                    case HashtableTreeItemEnum.Rule:
                        throw new Exception("Duplicate rule in tree.");
                    case HashtableTreeItemEnum.TableAndRule:
                        throw new Exception("Duplicate rule in tree.");
                    case HashtableTreeItemEnum.Unknown:
                        hTableTreeItem.ItemType = HashtableTreeItemEnum.Rule;
                        hTableTreeItem.ActionRule = rule;
                        //zpracuji specificka data pro urovne tabulek (HashTree, FriendlyURLList)
                        if (applyData != null) applyData(hTableTreeItem, hTableTreeItemType, Data, rule, indexStrings, Strings.Count);
                        break;
                    default:
                        break;

                }
            }
            else
            {
                // The child path is filled first and applyData runs on the way back up, once per
                // level, with indexStrings as that node's level and Strings.Count as the leaf
                // level.
                AddRuleToHashTree(Strings, indexStrings + 1, ActNameExAsUniversalKey, rule, Data, GetNextTreeItem(Strings, indexStrings, ActNameExAsUniversalKey, hTableTreeItem, hTableTreeItemType), hTableTreeItemType, applyData);
                if (applyData != null) applyData(hTableTreeItem, hTableTreeItemType, Data, rule, indexStrings, Strings.Count);
            }
        }

        private void AddRuleToHashTree_FriendlyURLToURL(List<ActName> FriendlyNames, int indexFriendlyNames, int LanguagueID, ActionDataRule rule, HashtableTreeItemURLFriendlyToURL hTableTreeItem)
        {
            DataItemURLFriendlyToURL _Data = new DataItemURLFriendlyToURL();
            _Data.LanguageID = LanguagueID;

            D_ApplyDataToTree _applyData = delegate(HashtableTreeItem d_hTableTreeItem, Type d_hTableTreeItemType, object d_Data, ActionDataRule d_rule, int d_actualLevelTree, int d_maxLevelTree)
            {
                // Only the leaf, whose level equals the path length, gets the language ID; inner
                // nodes are left unchanged.
                if (d_actualLevelTree == d_maxLevelTree)
                {
                    ((HashtableTreeItemURLFriendlyToURL)d_hTableTreeItem).Data.LanguageID = ((DataItemURLFriendlyToURL)d_Data).LanguageID;
                }
            };

            AddRuleToHashTree(FriendlyNames, indexFriendlyNames, true, rule, _Data, hTableTreeItem, typeof(HashtableTreeItemURLFriendlyToURL), _applyData);
        }

        private void AddRuleToHashTree_URLToFriendlyURLT(List<ActName> ParamNames, int indexParamNames, ActionDataRule rule, HashtableTreeItemURLToURLFriendly hTableTreeItem)
        {
            D_ApplyDataToTree _applyData = delegate(HashtableTreeItem d_hTableTreeItem, Type d_hTableTreeItemType, object d_Data, ActionDataRule d_rule, int d_actualLevelTree, int d_maxLevelTree)
            {
                // Level 1 is the node under the action key, or the leaf when the path holds only
                // the action. That node gathers the other param strings of every rule sharing the
                // action, and FindRuleInHashTree_URLToFriendlyURL filters query params against
                // them.
                if (d_actualLevelTree == 1)
                {
                    Hashtable _AllStringParams = ((HashtableTreeItemURLToURLFriendly)d_hTableTreeItem).Data.AllStringParams;
                    if (_AllStringParams == null)
                    {
                        _AllStringParams = new Hashtable();
                        ((HashtableTreeItemURLToURLFriendly)d_hTableTreeItem).Data.AllStringParams = _AllStringParams;
                    }
                    d_rule.AddOthersParamsStringsToHashStrings(_AllStringParams);
                }
            };
            // ActNameEx keys are stored by their own name here, not under the universal key.
            AddRuleToHashTree(ParamNames, indexParamNames, false, rule, null, hTableTreeItem, typeof(HashtableTreeItemURLToURLFriendly), _applyData);
        }

        #region Pomocne uzitecne tridy

        /// <summary>
        /// Callback run at each tree level during insertion to fill the tree-specific Data.
        /// </summary>
        private delegate void D_ApplyDataToTree(HashtableTreeItem hTableTreeItem, Type hTableTreeItemType, object Data, ActionDataRule rule, int actualLevelTree, int maxLevelTree);

        /// <summary>
        /// Unknown is a new node, Table has children only, Rule has a rule only, and TableAndRule
        /// has both.
        /// </summary>
        private enum HashtableTreeItemEnum { Unknown, Table, Rule, TableAndRule }

        /// <summary>
        /// Tree node: HashTable maps key strings to child nodes, and ActionRule is set when a path
        /// ends here; ItemType tells which of the two is meaningful.
        /// </summary>
        private class HashtableTreeItem
        {
            public HashtableTreeItemEnum ItemType = HashtableTreeItemEnum.Unknown;
            public Hashtable HashTable = null;
            public ActionDataRule ActionRule = null;

            public HashtableTreeItem()
            {
            }

            /// <summary>
            /// Used for tree roots, which start as tables.
            /// </summary>
            public HashtableTreeItem(Hashtable HashTable)
            {
                this.HashTable = HashTable;
                ItemType = HashtableTreeItemEnum.Table;
            }
        }

        private class DataItemURLFriendlyToURL
        {
            public int LanguageID = 0;

            public DataItemURLFriendlyToURL()
            {
            }
        }

        /// <summary>
        /// Node of the friendly-to-URL trees; Data.LanguageID is set on rule leaves during
        /// insertion.
        /// </summary>
        private class HashtableTreeItemURLFriendlyToURL : HashtableTreeItem
        {
            public DataItemURLFriendlyToURL Data = new DataItemURLFriendlyToURL();

            public HashtableTreeItemURLFriendlyToURL()
            {
            }

            public HashtableTreeItemURLFriendlyToURL(Hashtable HashTable)
                : base(HashTable)
            {
            }

            public HashtableTreeItemURLFriendlyToURL(ActionDataRule ActionRule, int LanguageID)
            {
                this.ActionRule = ActionRule;
                Data.LanguageID = LanguageID;
                ItemType = HashtableTreeItemEnum.Rule;
            }

            public HashtableTreeItemURLFriendlyToURL(Hashtable HashTable, ActionDataRule ActionRule, int LanguageID)
            {
                this.HashTable = HashTable;
                this.ActionRule = ActionRule;
                Data.LanguageID = LanguageID;
                ItemType = HashtableTreeItemEnum.TableAndRule;
            }
        }

        private class DataItemURLToURLFriendly
        {
            public Hashtable AllStringParams = null;

            public DataItemURLToURLFriendly()
            {
            }
        }

        /// <summary>
        /// Node of the URL-to-friendly tree; Data.AllStringParams is filled only at the action
        /// level.
        /// </summary>
        private class HashtableTreeItemURLToURLFriendly : HashtableTreeItem
        {
            public DataItemURLToURLFriendly Data = new DataItemURLToURLFriendly();

            public HashtableTreeItemURLToURLFriendly()
            {

            }

            public HashtableTreeItemURLToURLFriendly(Hashtable HashTable)
                : base(HashTable)
            {

            }

            public HashtableTreeItemURLToURLFriendly(ActionDataRule ActionRule, Hashtable AllStringParams)
            {
                this.ActionRule = ActionRule;
                Data.AllStringParams = AllStringParams;
                ItemType = HashtableTreeItemEnum.Rule;
            }

            public HashtableTreeItemURLToURLFriendly(Hashtable HashTable, ActionDataRule ActionRule, Hashtable AllStringParams)
            {
                this.HashTable = HashTable;
                this.ActionRule = ActionRule;
                Data.AllStringParams = AllStringParams;
                ItemType = HashtableTreeItemEnum.TableAndRule;
            }
        }

        #endregion
    }
}
