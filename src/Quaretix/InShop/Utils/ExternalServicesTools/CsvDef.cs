#region using
using System.Text;
using System.Xml;
using Quaretix.InShop.Misc.General;
#endregion

namespace Quaretix.InShop.Utils.ExternalServicesTools
{
    /// <summary>
    /// CSV file layout: encoding, header, delimiter and the ID, name and path columns, each by
    /// header name or by index (-1 = not set).
    /// </summary>
    public class CsvDef
    {
        public Encoding Encoding = Encoding.UTF8;
        public bool HasHeader = true;
        public char Delimiter = ';';
        public string idColName = "";
        public int idColIndex = -1;
        public string nameColName = "";
        public int nameColIndex = -1;
        public string pathColName = "";
        public int pathColIndex = -1;

        internal void LoadFromXml(XmlNode node)
        {
            string encoding = (string)StaticFunctions.GetNodeValue(node, "Encoding", typeof(string), Encoding.WebName);
            Encoding = Encoding.GetEncoding(encoding);
            HasHeader = (bool)StaticFunctions.GetNodeValue(node, "HasHeader", typeof(bool), HasHeader);
            string delimiter = (string)StaticFunctions.GetNodeValue(node, "Delimiter", typeof(string), Delimiter.ToString());
            if (!string.IsNullOrEmpty(delimiter)) Delimiter = delimiter == "\\t" ? '\t' : delimiter[0];
            idColName = (string)StaticFunctions.GetNodeValue(node, "IDColName", typeof(string), idColName);
            idColIndex = (int)StaticFunctions.GetNodeValue(node, "IDColIndex", typeof(int), idColIndex);
            nameColName = (string)StaticFunctions.GetNodeValue(node, "NameColName", typeof(string), nameColName);
            nameColIndex = (int)StaticFunctions.GetNodeValue(node, "NameColIndex", typeof(int), nameColIndex);
            pathColName = (string)StaticFunctions.GetNodeValue(node, "PathColName", typeof(string), pathColName);
            pathColIndex = (int)StaticFunctions.GetNodeValue(node, "PathColIndex", typeof(int), pathColIndex);
        }
    }
}
