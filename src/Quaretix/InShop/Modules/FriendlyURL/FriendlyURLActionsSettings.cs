using System;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using Quaretix.InShop.Modules.Statistics;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class FriendlyURLActionsSettings
    {
        #region Settings
        /// <summary>
        /// Do not create, load or manage URL Actions.
        /// </summary>
        public bool enabled = false;

        /// <summary>
        /// Force a browser to look for an action at the first.
        /// </summary>
        public bool findActionBeforeProductsAndCategories = false;

        /// <summary>
        /// Manage native URL and change to the Friendly URL
        /// If it is not possible and FindActionBeforeProductsAndCategories is false,
        /// look using native settigns - categories and products.
        /// </summary>
        public bool nativeURLToFriendlyURL = false;

        /// <summary>
        /// Converting table which changes native Document to another
        /// If it is not possible and FindActionBeforeProductsAndCategories is false,
        /// look using native URL conversion - categories and products.
        /// </summary>
        public bool nativeScriptsToActions = false;

        /// <summary>
        /// Converting table which changes Friendly url to a native url  - document + params
        /// If it is not possible and FindActionBeforeProductsAndCategories is false,
        /// look using native URL conversion - categories and products.
        /// </summary>
        public bool actionsToNativeScripts = false;

        #endregion

        /// <summary>
        /// Loads FriendlyURLActionsSettings from given XmlNode
        /// </summary>
        /// <param name="ParentNode">Node from which all stuff is read</param>
        /// <param name="debugLog">Instance of log where all stuff during the loading process is wrote</param>
        /// <returns>True if load is successful</returns>
        public bool LoadFromXML(XmlNode ParentNode, FileLog debugLog)
        {
            XmlNode node;

            node = ParentNode.SelectSingleNode("Enabled");
            // A missing element keeps the current value, so defaults and earlier loads survive.
            if (node != null)
            {
                enabled = Functions.AsBool(node.InnerText);
            }

            node = ParentNode.SelectSingleNode("FindActionBeforeProductsAndCategories");
            if (node != null)
            {
                findActionBeforeProductsAndCategories = Functions.AsBool(node.InnerText);
            }

            node = ParentNode.SelectSingleNode("NativeURLToFriendlyURL");
            if (node != null)
            {
                nativeURLToFriendlyURL = Functions.AsBool(node.InnerText);
            }

            node = ParentNode.SelectSingleNode("NativeScriptsToActions");
            if (node != null)
            {
                nativeScriptsToActions = Functions.AsBool(node.InnerText);
            }

            node = ParentNode.SelectSingleNode("ActionsToNativeScripts");
            if (node != null)
            {
                actionsToNativeScripts = Functions.AsBool(node.InnerText);
            }

            // Always true; missing elements are not treated as errors.
            return true;
        }

        /// <summary>
        /// Returns string representation of current FriendlyURLActionsSettings
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return "FriendlyURLActionsSettings: Enabled(" + enabled + "), FindActionBeforeProductsAndCategories(" + findActionBeforeProductsAndCategories +
                            "), NativeURLToFriendlyURL(" + nativeURLToFriendlyURL + "), NativeScriptsToActions(" + nativeScriptsToActions + "), ActionsToNativeScripts(" + actionsToNativeScripts + ")";
        }


        /// <summary>
        /// Overwrites current attributes with settings loaded from database
        /// </summary>
        /// <param name="dbEngine">Instance of database used for loading the settings</param>
        internal void LoadFromDB(DBEngine dbEngine) {
            // These four are reset to fixed values before reading. setValue handles only
            // "enabled", so the database can change nothing else, and enabled keeps its prior
            // value if no row sets it.
            findActionBeforeProductsAndCategories = false;
            nativeURLToFriendlyURL = true;
            nativeScriptsToActions = true;
            actionsToNativeScripts = true;

            string sql = @"Select strKeyName, strValue, strDefaultValue, strValueType from GlobalSettSection as S INNER JOIN GlobalSettSubSection as SS ON SS.intIDGlobalSettSection = S.intIDGlobalSettSection LEFT JOIN GlobalSettValue as V ON V.intIDGlobalSettSubSection=SS.intIDGlobalSettSubSection 
WHERE S.strSectionCode = 'SEOSETTINGS' and SS.strSubSectionCode = 'ACTIONRULES' ";

            using (SqlDataReader reader = dbEngine.ExecuteReader(System.Data.CommandType.Text, sql)) {
                if (reader.HasRows) {
                    while (reader.Read()) {
                        string strKeyName = reader["strKeyName"].ToString();
                        string strValue = null;
                        if (reader["strValue"] != System.DBNull.Value) strValue = System.Convert.ToString(reader["strValue"]);
                        string strDefaultValue = null;
                        if (reader["strDefaultValue"] != System.DBNull.Value) strDefaultValue = System.Convert.ToString(reader["strDefaultValue"]);
                        string strValueType = System.Convert.ToString(reader["strValueType"]);
                        Type t;
                        // Type.GetType returns null for a name it cannot resolve. Core names such
                        // as System.Boolean resolve without an assembly name.
                        t = System.Type.GetType(strValueType);

                        // A missing stored value falls back to the default. If both are null, the
                        // row is skipped and the current value is kept.
                        if (strValue==null) strValue=strDefaultValue;
                        if (strValue==null) continue;

                        //zde prirazuju do hodnoty pripadny retezec
                        object Val;
                        // The literal text "string.empty" (any case) for a System.String setting
                        // yields an empty string instead of being converted.
                        if (strValue.ToLower() == "string.empty" && strValueType.ToLower() == "system.string")
                            Val = String.Empty;
                        else
                            Val = StaticFunctions.ConvertToSystemType(strValue, t);
                        
                        setValue(strKeyName, Val);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method used to set current attribute to given value
        /// </summary>
        /// <param name="name">Name of the attribute to be set</param>
        /// <param name="value">Object value beind set</param>
        private void setValue(string name, object value) {
            // Keys match regardless of case; unknown keys are ignored silently.
            switch (name.ToLower()) {
                case "enabled": enabled = System.Convert.ToBoolean(value); break;
            }
        }
    }
}
