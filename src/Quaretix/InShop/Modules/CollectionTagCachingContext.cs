/*
 * Records, during one tag-processing pass, what a cached result depends on and whether caching is
 * allowed at all. It tracks the template paths used, the variables written, and the variables read
 * before any write together with the first value seen. It also keeps a caching option that every
 * tag contributes to with a bitwise OR. Variables are keyed by type and name, so one name under
 * two types is tracked twice. A read counts as "unset" unless a matching SetVariable call came
 * earlier on the same context.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    public class CollectionTagCachingContext : ITagCachingContext
    {
        /// <summary>
        /// Keys are built by getVarTypeKey and compared case-insensitively; created on the first
        /// SetVariable call.
        /// </summary>
        private Dictionary<string, bool> _setVariables;
        /// <summary>
        /// Maps each type-prefixed key to the variable name as first read, which is what
        /// GetUnsetVariables returns.
        /// </summary>
        private Dictionary<string, string> _unsetUsedVariablesTable;
        /// <summary>
        /// Holds the value passed on the first unset read of each key; later reads of the same key
        /// do not replace it.
        /// </summary>
        private Dictionary<string, object> _unsetUsedVariablesValues;
        /// <summary>
        /// Keyed by plain name, not by type and name, case-insensitive.
        /// </summary>
        private Dictionary<string, bool> _unevaluatedVariables;
        private List<int> _idList;
        /// <summary>
        /// Keeps insertion order and the original casing; duplicates are filtered through
        /// _usedTemplatesTable.
        /// </summary>
        private List<string> _usedTemplates = new List<string>();
        private Dictionary<string, bool> _usedTemplatesTable = new Dictionary<string, bool>();
        /// <summary>
        /// Accumulated with |= in SetTagCachingOption and never reset, so one non-default
        /// contribution disables caching for the rest of this context.
        /// </summary>
        protected EnumTagCachingOption _tagCachingOption = default(EnumTagCachingOption);
        private DateTime _startTime = DateTime.Now;
        protected bool _isUsedUnsetVariable = false;
        private bool _AfterProcessingRequired = false;
        /// <summary>
        /// Tags whose own option is the default get Disabled through getTagCachingOption; lookups
        /// lower-case the tag name first.
        /// </summary>
        protected string[] _disabledTags = new string[] { "getactualdate", "getproduct", "getaccount", "getaddress", "getusername", "getsubject", "getcart", "getcartitem", "getsessionvalue", "setsessionvalue", "cartlist", "loyaltyaccount", "productlist", "userselection", "getpreparedorder", "getorder", "getsubmitorder" };

        public void AddTemplatePath(string templatePath)
        {
            // Upper-casing makes "/a.htm" and "/A.HTM" one entry, and the casing of the first call
            // is the one kept.
            if (!_usedTemplatesTable.ContainsKey(templatePath.ToUpper()))
            {
                _usedTemplates.Add(templatePath);
                _usedTemplatesTable.Add(templatePath.ToUpper(), true);
            }
        }

        public virtual void SetTagCachingOption(string tagName, ITagCachingOption value)
        {
            // A null option contributes nothing.
            if (value != null)
            {
                EnumTagCachingOption option = value.Option;
                // The lookup is skipped when the accumulated value already equals Disabled,
                // because ORing Disabled into it again cannot change it.
                if (option == default(EnumTagCachingOption) && _tagCachingOption != EnumTagCachingOption.Disabled)
                    option = getTagCachingOption(tagName);
                _tagCachingOption |= option;
            }
        }

        public virtual void SetVariable(string varName, EnumVariableTypeForCachingContext varType)
        {
            string key = getVarTypeKey(varName, varType);
            if (_setVariables == null)
                _setVariables = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            if (!_setVariables.ContainsKey(key))
                _setVariables.Add(key, true);
        }

        private static string getVarTypeKey(string varName, EnumVariableTypeForCachingContext varType)
        {
            // The enum name, a "$", then the variable name, so the same name under two variable
            // types gives two different keys.
            return varType.ToString() + "$" + varName;
        }

        public virtual void ReadVariable(string varName, object varValue, EnumVariableTypeForCachingContext varType)
        {
            string key = getVarTypeKey(varName, varType);
            // Without a set-variables table, no variable has been written yet, so every read
            // counts as unset.
            if (_setVariables == null)
            {
                _isUsedUnsetVariable = true;
                setUnsetUsedVariable(varName, varValue, varType);
            }
            else if (!_setVariables.ContainsKey(key))
            {
                _isUsedUnsetVariable = true;
                setUnsetUsedVariable(varName, varValue, varType);
            }
        }

        /// <summary>
        /// Returns the original names of the variables of one type that were read before being set,
        /// or an empty array when no unset read happened.
        /// </summary>
        public string[] GetUnsetVariables(EnumVariableTypeForCachingContext varType)
        {
            if (_unsetUsedVariablesTable == null)
                return new string[0];

            List<string> result = new List<string>();
            // The trailing "$" stops one type name from matching a longer type name that begins
            // with it; both sides are lower-cased, so the match ignores case.
            string prefix = varType.ToString().ToLower() + "$";
            foreach (string key in _unsetUsedVariablesTable.Keys)
            {
                if (key.ToLower().StartsWith(prefix))
                    result.Add(_unsetUsedVariablesTable[key]);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Gives the value recorded at the first unset read, or an empty string when the variable
        /// was never read unset or that value was null.
        /// </summary>
        public string GetInitialVariableValue(string name, EnumVariableTypeForCachingContext varType)
        {
            string key = getVarTypeKey(name, varType);
            if (_unsetUsedVariablesValues != null && _unsetUsedVariablesValues.ContainsKey(key))
            {
                object value = _unsetUsedVariablesValues[key];
                if (value != null)
                    return value.ToString();
            }
            return String.Empty;
        }

        private void initUnsetUsedVariables()
        {
            // Both dictionaries are created together, so the later Add to
            // _unsetUsedVariablesValues never finds it null.
            if (_unsetUsedVariablesTable == null)
            {
                _unsetUsedVariablesTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _unsetUsedVariablesValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }
        }

        private void setUnsetUsedVariable(string varName, object varValue, EnumVariableTypeForCachingContext varType)
        {
            initUnsetUsedVariables();
            string key = getVarTypeKey(varName, varType);
            // Only the first unset read of a key is recorded.
            if (_unsetUsedVariablesTable != null && !_unsetUsedVariablesTable.ContainsKey(key))
            {
                _unsetUsedVariablesTable.Add(key, varName);
                _unsetUsedVariablesValues.Add(key, varValue);
            }
        }

        protected bool isDisabledTag(string tagName)
        {
            return Array.IndexOf<string>(_disabledTags, tagName.ToLower()) >= 0;
        }

        public virtual bool IsCachingPossible
        {
            // True only while no tag has contributed a non-default option.
            get { return _tagCachingOption == default(EnumTagCachingOption); }
        }

        public void AddUnevaluatedVariable(string name)
        {
            if (_unevaluatedVariables == null)
                _unevaluatedVariables = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            if (!_unevaluatedVariables.ContainsKey(name))
                _unevaluatedVariables.Add(name, true);
        }

        public bool IsUnevaluatedVariable(string name)
        {
            if (_unevaluatedVariables == null)
                return false;
            return _unevaluatedVariables.ContainsKey(name);
        }

        public List<string> UsedTemplates
        {
            get { return _usedTemplates; }
        }

        public List<int> IDList
        {
            get { return _idList; }
            set { _idList = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
        }

        /// <summary>
        /// Default mapping: Disabled for names in _disabledTags, the enum default for every other
        /// name; subclasses may override it.
        /// </summary>
        protected virtual EnumTagCachingOption getTagCachingOption(string tagName)
        {
            if (isDisabledTag(tagName))
                return EnumTagCachingOption.Disabled;
            else
                return default(EnumTagCachingOption);
        }

        public virtual bool PostProcessingRequired
        {
            get { return _AfterProcessingRequired; }
            set { _AfterProcessingRequired = value; }
        }
    }
}
