using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses;
using Quaretix.InShop.Modules.Statistics;
using System.Xml;

namespace Quaretix.InShop.Modules.FriendlyURL.URLActionScriptRule
{
    public class ScriptDataRule
    {
        private string _scriptName;
        private ParamItem _actionParam;
        private int _id = -1;

        /// <summary>
        /// Create a new object - all values can be null value.
        /// </summary>
        public ScriptDataRule(string ScriptName, string ActionParamValue, int ID)
        {
            // An empty name falls back to shop.aspx and a null action value becomes empty, so
            // neither field is ever null.
            if (string.IsNullOrEmpty(ScriptName))
            {
                _scriptName = "shop.aspx";
            }
            else
            {
                _scriptName = ScriptName;
            }
            if (ActionParamValue == null)
            {
                _actionParam = new ParamItem("action", string.Empty);
            }
            else
            {
                // ParamItem lowercases the value, so an action given as "Detail" is written as
                // "detail".
                _actionParam = new ParamItem("action", ActionParamValue);
            }
            _id = ID;
        }

        /// <summary>
        /// Identification of the Data Rule
        /// </summary>
        public int ID { get { return _id; } }


        /// <summary>
        /// Target Script
        /// </summary>
        public string ScriptName { get { return _scriptName; } }

        /// <summary>
        /// Action param used in the URL - if null, param is not used
        /// </summary>
        public ParamItem ActionParam { get { return _actionParam; } }

        /// <summary>
        /// Apply Data rule to the QueryStringParams
        /// </summary>
        public bool ApplyRuleToNativeParams(IDictionary<string, string> QueryStringParams)
        {
            // Overwrites an existing action value rather than adding a second one.
            if (QueryStringParams.ContainsKey(_actionParam.ParamName))
            {
                QueryStringParams[_actionParam.ParamName] = _actionParam.ParamValue;
            }
            else
            {
                QueryStringParams.Add(_actionParam.ParamName, _actionParam.ParamValue);
            }
            return true;
        }

        public bool ApplyRuleToFriendlyURL(int LanguageID, QueryStringHashtable QueryStringParams, out string UrlPath)
        {
            // The returned path is this constant whatever ScriptName holds; LanguageID is not
            // read.
            UrlPath = "inshop/scripts/shop.aspx";
            if (QueryStringParams.ContainsKey(_actionParam.ParamName))
                QueryStringParams.Remove(_actionParam.ParamName);
            QueryStringParams.Add(_actionParam.ParamName, _actionParam.ParamValue);
                return true;
        }

        public bool ApplyRuleToNativeURL(URLParser NativeURL)
        {
            // Removes the action parameter and points the document at ScriptName.
            NativeURL.QueryStringItems.Remove(_actionParam.ParamName);
            NativeURL.Document = _scriptName;

            return true;
        }

        /// <summary>
        /// Return string representation of the Action Rule
        /// </summary>
        public override string ToString()
        {
            return "ScriptDataRule: Name(" + _scriptName + "), ActionParam(" + _actionParam.ParamValue + ")";
        }

        /// <summary>
        /// Static method to load the object from the XML element. Return true and fill paramater by the class instance in case of success. Otherwise False.
        /// </summary>
        /// <param name="ParentNode">XML node file </param>
        /// <param name="DebugLog">Log to which all errors which occur at the laading are displayed.</param>
        public static bool LoadFromXML(XmlNode ParentNode, FileLog DebugLog, int Position, out ScriptDataRule ScriptRule)
        {
            // ScriptRule stays null on every false return.
            ScriptRule = null;
            XmlNode Node;

            string ScriptName = string.Empty;
            Node = ParentNode.SelectSingleNode("Name");
            if (Node != null)
            {
                ScriptName = Functions.AsString(Node.InnerText);
            }
            if (string.IsNullOrEmpty(ScriptName))
            {
                DebugLog.Write("Error action file loading: Script name is null or empty", LoggingPriority.ERROR);

                return false;
            }


            string ActionParam = string.Empty;
            Node = ParentNode.SelectSingleNode("ActionParam");
            if (Node != null)
            {
                ActionParam = Functions.AsString(Node.InnerText);
            }
            // Unlike the constructor, loading from XML requires both a name and an action, so the
            // constructor defaults are never reached this way.
            if (string.IsNullOrEmpty(ActionParam))
            {
                DebugLog.Write("Error action file loading: Script action param is null or empty", LoggingPriority.ERROR);
                return false;
            }

            // The position in the file becomes the rule ID.
            ScriptRule = new ScriptDataRule(ScriptName, ActionParam, Position);
            
            return true;
        }
    }
}
