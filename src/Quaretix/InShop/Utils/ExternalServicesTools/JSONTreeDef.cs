#region using
using System;
using System.Xml;
using Quaretix.InShop.Misc.General;
#endregion

namespace Quaretix.InShop.Utils.ExternalServicesTools
{
    /// <summary>
    /// Describes how categories are read from the "data" array of a JSON file: ID and name
    /// attributes, plus one attribute per tree level.
    /// </summary>
    public class JSONTreeDef
    {
        /// <summary>
        /// Pokud je jen freeform struktura kde kategorii definuje jen String explodovany na cast hodnot
        /// </summary>
        public bool IsTreeStruct = false;
        /// <summary>
        /// Pokud je definovana struktura konkretne urcena
        /// </summary>
        public bool IsFixedTreeStruct = true;
        /// <summary>
        /// Pocet urovni daneho stromu
        /// </summary>
        public int TreeLevels = 1;

        /// <summary>
        /// Jmeno atributu objektu kategorie, ktery udrzuje ID kategorie
        /// </summary>
        public string IDName;
        /// <summary>
        /// Jmeno atributu objektu kategorie, ktery udrzuje polozku kategorie
        /// </summary>
        public string ItemName;
        /// <summary>
        /// Pole s definici atributu -> jmena uzlu (obsahuji i sub uzly)
        /// </summary>
        public string[] LevelNames;

        internal void LoadFromXml(XmlNode node)
        {
            IDName = (string)StaticFunctions.GetNodeValue(node, "IDName", typeof(string), IDName);
            ItemName = (string)StaticFunctions.GetNodeValue(node, "ItemName", typeof(string), ItemName);
            //
            IsFixedTreeStruct = (bool)StaticFunctions.GetNodeValue(node, "IsFixedTreeStruct", typeof(bool), IsFixedTreeStruct);
            IsTreeStruct = (bool)StaticFunctions.GetNodeValue(node, "IsTreeStruct", typeof(bool), IsTreeStruct);
            // Level names are read from LevelName-1 up to LevelName-N. TreeLevels 3 reads three of
            // them, and a missing one stays empty and adds nothing to the path.
            if (IsFixedTreeStruct)
            {
                TreeLevels = StaticFunctions.ConvertToInt(StaticFunctions.GetNodeValue(node, "TreeLevels", typeof(int), TreeLevels), TreeLevels);
                // TreeLevels must not be negative; creating an array of negative length throws.
                LevelNames = new string[TreeLevels];
                for (int i = 0; i < TreeLevels; i++)
                {
                    LevelNames[i] = (string)StaticFunctions.GetNodeValue(node, "LevelName-" + (i + 1).ToString(), typeof(string), string.Empty);
                }
            }
        }
    }
}
