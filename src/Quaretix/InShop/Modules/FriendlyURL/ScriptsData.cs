/*
 * Indexes script rules three ways: by script name, by action parameter value and by rule ID. Rules
 * are loaded once, in the constructor. Each rule's name and action value must be new, or the rule
 * is skipped and logged as an error. Lookups return null instead of throwing when nothing matches.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL {

  public class ScriptsData {

    #region Members

    Hashtable _htScriptToAction;
    Hashtable _htActionToScript;
    Hashtable _hIDRules;
    FileLog _debugLog;
    #endregion Members

    public ScriptsData(List<URLActionScriptRule.ScriptDataRule> ScriptRules, FileLog DebugLog) {
      _debugLog = DebugLog;
      _htScriptToAction = new Hashtable();
      _htActionToScript = new Hashtable();
      _hIDRules = new Hashtable();

      foreach (URLActionScriptRule.ScriptDataRule aRule in ScriptRules) {
        if (!Add(aRule)) {
          DebugLog.Write("Error action file loading scripts: ScriptName("
              + aRule.ScriptName
              + ") or ActionParameterName("
              + aRule.ActionParam.ParamValue + ") could not be added."
              , LoggingPriority.ERROR);
        }
      }
    }

    private Boolean Add(URLActionScriptRule.ScriptDataRule ScriptRule){

      // Only name and action value are checked for duplicates. A duplicate ID with a new name and
      // action makes the Hashtable.Add at 1199 throw ArgumentException.
      if (!_htScriptToAction.ContainsKey(ScriptRule.ScriptName) 
           && !_htActionToScript.ContainsKey(ScriptRule.ActionParam.ParamValue))
      {
        _htScriptToAction.Add(ScriptRule.ScriptName, ScriptRule);
        _htActionToScript.Add(ScriptRule.ActionParam.ParamValue, ScriptRule);
        _hIDRules.Add(ScriptRule.ID, ScriptRule);
        return true;
      } else
        return false;
    }

    /// <summary>
    /// The Hashtable uses default key equality, so script names match case-sensitively.
    /// </summary>
    public URLActionScriptRule.ScriptDataRule FindRule(string ScriptName) {
      if (_htScriptToAction.ContainsKey(ScriptName))
        return (URLActionScriptRule.ScriptDataRule)_htScriptToAction[ScriptName];
      else
        return null;
    }

    public URLActionScriptRule.ScriptDataRule FindRule(int ScriptID) {
      if (_hIDRules.ContainsKey(ScriptID))
        return (URLActionScriptRule.ScriptDataRule)_hIDRules[ScriptID];
      else
        return null;
    }

    /// <summary>
    /// Maps the query's action value to its rule. The result is null when the parameter is missing
    /// or empty, or when no rule has that action value.
    /// </summary>
    public URLActionScriptRule.ScriptDataRule FindRule(QueryStringParser_Lazy qs) {

      string action = qs["action"];
      if (!string.IsNullOrEmpty(action)) {
        if (_htActionToScript.ContainsKey(action)) {
          return (URLActionScriptRule.ScriptDataRule)_htActionToScript[action];
        }
      }
      return null;
    }
  }
}
