/*
 * Holds the XPath and child element names used to find categories in an XML category file, with
 * defaults that LoadFromXml overrides from an xmldef configuration element. ExternalCategoryTree
 * selects nodes with CategoryNodePath and reads ID, name and full path through the three node-name
 * fields. It uses IsTreeStruct to choose between recursing into nested elements and linking flat
 * records by path.
 */
#region using
using System.Xml;
using Quaretix.InShop.Misc.General;
#endregion

namespace Quaretix.InShop.Utils.ExternalServicesTools
{
    public class XmlTreeDef
    {
        /// <summary>
        /// The default selects every child element of the document's root element.
        /// </summary>
        public string CategoryNodePath = "/*/*";
        public bool IsTreeStruct = false;
        public string CategoryNodeName = "";
        public string IDNodeName = "CATEGORY_ID";
        public string NameNodeName = "NAME|CATEGORY_NAME";
        public string FullPathNodeName = "CATEGORY_FULLNAME|CATEGORYTEXT|CATEGORYPATH|PATH|FULLPATH";

        /// <summary>
        /// Preset for a nested source: every default name is kept and IsTreeStruct is turned on.
        /// </summary>
        public static XmlTreeDef GetHeurekaXmlDef()
        {
            XmlTreeDef def = new XmlTreeDef();
            def.IsTreeStruct = true;
            return def;
        }

        internal void LoadFromXml(XmlNode node)
        {
            CategoryNodePath = (string)StaticFunctions.GetNodeValue(node, "CategoryNodePath", typeof(string), CategoryNodePath);
            CategoryNodeName = (string)StaticFunctions.GetNodeValue(node, "CategoryNodeName", typeof(string), CategoryNodeName);
            IDNodeName = (string)StaticFunctions.GetNodeValue(node, "IDNode", typeof(string), IDNodeName);
            NameNodeName = (string)StaticFunctions.GetNodeValue(node, "NameNode", typeof(string), NameNodeName);
            FullPathNodeName = (string)StaticFunctions.GetNodeValue(node, "FullPathNode", typeof(string), FullPathNodeName);
            IsTreeStruct = (bool)StaticFunctions.GetNodeValue(node, "IsTreeStruct", typeof(bool));
        }
    }
}
