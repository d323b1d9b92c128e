/*
 * Describes one node of a tree of setup items. Each node has child Items, a map of XML attribute
 * names to values, a path, and display data such as the text, the current value, the allowed
 * values and visibility.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    public class SchemaSetuperItem
    {
        private Dictionary<string, string> _xmlAtributes;
        private List<string> _availableValues;
        private List<SchemaSetuperItem> _items;
        private string _displayValue;
        private string _displayText;
        private bool _visible;
        private string _path;
        private string _setupAttribute;

        /// <summary>
        /// Starts every collection empty, so the three collections are non-null unless a setter
        /// later assigns null.
        /// </summary>
        public SchemaSetuperItem()
        {
            AvailableValues = new List<string>();
            Items = new List<SchemaSetuperItem>();
            XmlAtributes = new Dictionary<string, string>();
        }

        public List<SchemaSetuperItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        public Dictionary<string , string> XmlAtributes
        {
            get { return _xmlAtributes; }
            set { _xmlAtributes = value; }
        }
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// DisplayText, AvailableValues, Visible, DisplayValue and SetupAttribute carry the
        /// [SchemaSetuperItem] marker; Items, XmlAtributes and Path do not.
        /// </summary>
        [SchemaSetuperItem]
        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }
        [SchemaSetuperItem]
        public List<string> AvailableValues
        {
            get { return _availableValues; }
            set { _availableValues = value; }
        }
        [SchemaSetuperItem]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        [SchemaSetuperItem]
        public string DisplayValue
        {
            get { return _displayValue; }
            set { _displayValue = value; }
        }
        [SchemaSetuperItem]
        public string SetupAttribute
        {
            get { return _setupAttribute; }
            set { _setupAttribute = value; }
        }
    }
}
