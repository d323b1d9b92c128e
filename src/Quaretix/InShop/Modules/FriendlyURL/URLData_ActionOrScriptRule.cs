using System;
using Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses;
using System.Collections;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionScriptRule;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Container can hold Action Rule or Script Rule
    /// </summary>
    public class URLData_ActionOrScriptRule {
        /// <summary>
        /// Exactly one of the two rules is set, according to _typeDataRule; the other is null.
        /// </summary>
        private TypeDataRule _typeDataRule;
        private ActionDataRule _actionRule;
        private Hashtable _htParamExMapping;
        private ScriptDataRule _scriptRule;

        #region Implementation
        /// <summary>
        /// Create a new object with data
        /// </summary>
        public URLData_ActionOrScriptRule(ActionDataRule ActionRule, Hashtable ParamExMapping) {
            _typeDataRule = TypeDataRule.Action;
            _actionRule = ActionRule;
            // The hashtable is kept by reference, so later changes by the caller show through
            // ParamExMapping.
            _htParamExMapping = ParamExMapping;
            _scriptRule = null;
        }

        /// <summary>
        /// Create a new object with data
        /// </summary>
        public URLData_ActionOrScriptRule(ScriptDataRule ScriptRule)
        {
            _typeDataRule = TypeDataRule.Script;
            _actionRule = null;
            // Script rules carry no parameter mapping, so ParamExMapping returns null for them.
            _htParamExMapping = null;
            _scriptRule = ScriptRule;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Type of the Rule - Action or Script
        /// </summary>
        public TypeDataRule TypeRule { get { return _typeDataRule; } }

        /// <summary>
        /// Action Rule, if available, contain instance of ActionDataRule. Otherwise null
        /// </summary>
        public ActionDataRule ActionRule { get { return _actionRule; } }

        /// <summary>
        /// Hashtable - mapping extended parameter names to values. Element of the HT are IParamValue instances
        /// </summary>
        public Hashtable ParamExMapping { get { return _htParamExMapping; } }

        /// <summary>
        /// ScriptRule, if available.
        /// </summary>
        public ScriptDataRule ScriptRule { get { return _scriptRule; } }

        #endregion

        #region Enums

        /// <summary>
        /// Type of the rule
        /// </summary>
        public enum TypeDataRule { 
            /// <summary>
            /// ACTION TYPE OF RULE
            /// </summary>
            Action,

            /// <summary>
            /// SCRIPT TYPE OF RULE
            /// </summary>
            Script 
        }
        #endregion
    }
}
