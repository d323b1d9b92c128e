using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Modules.Statistics;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using Quaretix.InShop.Modules.FriendlyURL.URLActionScriptRule;

namespace Quaretix.InShop.Modules.FriendlyURL.URLActionBaseClasses
{
    /// <summary>
    /// Two-way mapping between native parameter names and friendly names. Both tables always hold
    /// the same pairs in opposite directions, which Add enforces.
    /// </summary>
    public class MappingParameters
    {
        /// <summary>
        /// The default Hashtable comparer is case-sensitive, so "ID" and "id" are different names
        /// here.
        /// </summary>
        Hashtable _htNameToFriendlyName = new System.Collections.Hashtable();
        Hashtable _htFriendlyNameToName = new System.Collections.Hashtable();

        /// <summary>
        /// Construct a new object.
        /// </summary>
        public MappingParameters() { }

        /// <summary>
        /// Return true if this and all next operations are unuseful.
        /// </summary>
        public bool IsEmpty { get { return _htNameToFriendlyName.Count == 0; } }

        /// <summary>
        /// Parameters of object are added to the QueryStringParams. Parameter Name is renamed to Friendly Parameter Name
        /// </summary>
        public void RenameParamsToFrienlyParams(QueryStringHashtable QueryStringParams)
        {
            // Hashtable order is unspecified. If one pair's friendly name is another pair's native
            // name, the result depends on which key is visited first.
            foreach (string Key in _htNameToFriendlyName.Keys)
            {
                if (QueryStringParams.ContainsKey(Key))
                {
                    Object o = QueryStringParams[Key];                              // Value of Parameter 
                    // The old key is removed before the new one is added, so the value is moved
                    // and not duplicated.
                    QueryStringParams.Remove(Key);
                    QueryStringParams.Add( (string) _htNameToFriendlyName[Key] , o);  // FriendlyName was checked in RegisterHandler function 
                }
            }
        }

        /// <summary>
        /// Parameters of Owner are added to the input QueryStringParams - FriendlyParemterName is renamed to Parameter Name
        /// </summary>
        public void RenameFrienlyParamsToParams(QueryStringHashtable QueryStringParams)
        {
            foreach (string Key in _htFriendlyNameToName.Keys)
            {
                if (QueryStringParams.ContainsKey(Key))
                {
                    Object o = QueryStringParams[Key];
                    QueryStringParams.Remove(Key);
                    QueryStringParams.Add((string) _htFriendlyNameToName[Key], o);
                }
            }
        }

        /// <summary>
        /// Add a new pair (Name and FiendlyName) to both HashTables
        /// </summary>
        public bool Add(string Name, string FriendlyName)
        {
            // Rejects the pair if either side is already mapped, which keeps the mapping
            // one-to-one. For example, after Add("id","pid"), both Add("id","x") and
            // Add("y","pid") return false. A null name or friendly name throws
            // ArgumentNullException.
            if (!_htNameToFriendlyName.ContainsKey(Name) && !_htFriendlyNameToName.ContainsKey(FriendlyName))
            {
                _htNameToFriendlyName.Add(Name, FriendlyName);
                _htFriendlyNameToName.Add(FriendlyName, Name);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Read parameters from node, validate them and stores in class.
        /// </summary>
        public bool LoadFromXML(XmlNode ParentNode, FileLog DebugLog)
        {
            XmlNode node;
            // A missing node leaves the name empty. An empty pair is still added the first time,
            // so only a duplicate makes loading fail.
            string ParameterName = string.Empty;
            node = ParentNode.SelectSingleNode("ParameterName");
            if (node != null)
            {
                ParameterName = Functions.AsString(node.InnerText);
            }
            string ParameterFriendlyName = string.Empty;
            node = ParentNode.SelectSingleNode("ParameterFriendlyName");
            if (node != null)
            {
                ParameterFriendlyName = Functions.AsString(node.InnerText);
            }
            if (!Add(ParameterName, ParameterFriendlyName))
            {
                DebugLog.Write("Error action file loading mapping: ParameterName(" + ParameterName + ") or ParameterFriendlyName(" + ParameterFriendlyName + ") could not be added.", LoggingPriority.ERROR);
                return false;
            }
            return true; // Return true even Count == 0
        }

        /// <summary>
        /// Return string represetation of the object
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            foreach (string Key in _htNameToFriendlyName.Keys)
            {
                if (!string.IsNullOrEmpty(s))
                    s += ", ";
                s += "[" + Key + "<=>" + _htNameToFriendlyName[Key] + "]";
            }
            return s;
        }

        /// <summary>
        /// Returns a deep copy of the current object.
        /// </summary>
        public MappingParameters Clone()
        {
            MappingParameters mp = new MappingParameters();
            // Rebuilt through Add so the copy gets both directions. Keys and values are immutable
            // strings, so the copy shares no mutable state.
            foreach (string Key in _htNameToFriendlyName.Keys)
            {
                if (Key != null)
                    mp.Add(Key, _htNameToFriendlyName[Key].ToString());
            }
            return mp;
        }

        /// <summary>
        /// Create a new mapping object from the input string
        /// </summary>
        public static MappingParameters FromString(string line)
        {
            MappingParameters mp = new MappingParameters();
            if (string.IsNullOrEmpty(line))
                return mp;
            // Pairs may be separated by ',' or ';'. For example, "[id<=>pid]; lang=l" yields id
            // mapped to pid and lang mapped to l.
            string[] mappings = line.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            string text;
            string key;
            string paramValue;
            foreach (string mapping in mappings)
            {
                text = mapping.Trim();
                // Brackets are optional, so this also accepts the output of ToString.
                if (text.StartsWith("[") && text.EndsWith("]"))
                    text = text.Substring(1, text.Length - 2);
                if (splitParamNames(text, out key, out paramValue))
                {
                    // A duplicate pair is dropped silently because Add's result is ignored, while
                    // a malformed item throws InvalidCastException.
                    mp.Add(key, paramValue);
                }
                else
                    throw new InvalidCastException("Mapping parameters is not valid string: " + text);
            }
            return mp;
        }

        /// <summary>
        /// Return Hash Table with parameters.
        /// </summary>
        public Hashtable Parameters { get { return _htNameToFriendlyName; } }


        private static bool splitParamNames(string item, out string paramName, out string friendlyName)
        {
            // "<=>" is tried first because it also contains '='. A separator at position 0,
            // meaning an empty name, is not accepted.
            int I = item.IndexOf("<=>");
            if (I > 0)
            {
                paramName = item.Substring(0, I);
                // Everything after the separator becomes the friendly name, even if empty, so
                // "id=" maps id to an empty name.
                friendlyName = item.Substring(I + 3);
                return true;
            }
            else
            {
                // A "<=>" at the very start rejects the item outright; it never falls back to '='.
                if (I == -1)
                {
                    I = item.IndexOf('=');
                    if (I > 0)
                    {
                        paramName = item.Substring(0, I);
                        friendlyName = item.Substring(I + 1);
                        return true;
                    }
                }
                paramName = string.Empty;
                friendlyName = string.Empty;
                return false;
            }
        }
    }
}
