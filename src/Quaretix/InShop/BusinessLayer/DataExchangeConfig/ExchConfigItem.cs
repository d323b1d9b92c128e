/*
 * Reads one node of a data-exchange configuration tree from XML and exposes its import settings.
 * The constructor takes the element name as the item's Property and parses the import options from
 * attributes, using defaults for missing ones. It then recursively builds a child item for every
 * child element, so one call on the root loads the whole tree. Lookups by name, by suffix and for
 * the bind child search only the direct children. The bind child and the children with a default
 * value are computed on first access and cached.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// Instances come only from the internal XML constructor, and ChildItems has no setter, so the
    /// child array reference is fixed once loading finishes.
    /// </summary>
    public class ExchConfigItem
    {
        /// <summary>
        /// Zpusob importu polozky objektu (NONE, ONLYNEW, ALWAYS).
        /// Pokud neni v XML uveden, pouzije se ALWAYS.
        /// </summary>
        public enum EnumItemImportMode
        {
            NONE,
            ONLYNEW,
            ALWAYS
        }
        private EnumItemImportMode _ImportMode;

        public EnumItemImportMode ImportMode
        {
            get { return _ImportMode; }
            set { _ImportMode = value; }
        }

        /// <summary>
        /// Zpusob importu kolekce (NORMAL, ONLYADD, ONLYUPDATE, ADDANDUPDATE).
        /// Pokud neni v XML uveden, pouzije se NORMAL.
        /// </summary>
        public enum EnumCollImportMode
        {
            NORMAL,
            ONLYADD,
            ONLYUPDATE,
            ADDANDUPDATE
        }
        private EnumCollImportMode _CollectionImportMode;

        public EnumCollImportMode CollectionImportMode
        {
            get { return _CollectionImportMode; }
            set { _CollectionImportMode = value; }
        }

        /// <summary>
        /// Any exception raised while reading, including one from a child item's constructor, is
        /// rethrown wrapped in EXmlReadExchangeConfig, so a failure in a nested element is wrapped
        /// once for every enclosing level.
        /// </summary>
        internal ExchConfigItem(XmlNode Node)
        {
            try
            {
                // This element name is what FindSubItem and HasSubItemWithSuffix later match
                // against.
                _Property = Node.Name;

                #region nacist polozku ImportMode + test hodnot
                // The value is uppercased before the case-sensitive IsDefined check; for example
                // onlynew becomes ONLYNEW and is accepted, an unknown value throws, and an absent
                // attribute gives ALWAYS.
                string ImportMode = ((string)StaticFunctions.GetAttributeValue(Node, "ItemImportMode", typeof(string), string.Empty)).ToUpper();
                if (!string.IsNullOrEmpty(ImportMode))
                    if (!Enum.IsDefined(typeof(EnumItemImportMode), ImportMode))
                        throw new Exception("Hodnotu " + ImportMode + " nelze použít jako hodnotu atributu ItemImportMode.");
                this.ImportMode = string.IsNullOrEmpty(ImportMode) ? EnumItemImportMode.ALWAYS : (EnumItemImportMode)Enum.Parse(typeof(EnumItemImportMode), ImportMode, true);

                // Falls back to the element name when the attribute is absent.
                _Description = (string)StaticFunctions.GetAttributeValue(Node, "Description", typeof(string), _Property);

                List<ExchConfigItem> items = new List<ExchConfigItem>();
                // An empty string is passed as the fallback, so an absent BindCollection counts as
                // not set in findBindSubItem.
                _BindCollection = (string)StaticFunctions.GetAttributeValue(Node, "BindCollection", typeof(string), string.Empty);
                _ObjectAsProperty = (string)StaticFunctions.GetAttributeValue(Node, "ObjectAsProperty", typeof(string), string.Empty);

                OwnerProperty = (string)StaticFunctions.GetAttributeValue(Node, "Property", typeof(string), String.Empty);
                ItemOwnerProperty = (string)StaticFunctions.GetAttributeValue(Node, "ItemOwnerProperty", typeof(string), String.Empty);

                // Each flag is converted with false as the fallback passed to ConvertToBool.
                ClearCollection = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "ClearCollection"), false);

                _bindISObject = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "BindISObject"), false);

                CreateNewEnabled = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "CreateNewEnabled"), false);

                UpdateDisabled = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "UpdateDisabled"), false);

                // Set to NORMAL first so it stays there when the attribute is missing; a present
                // value is parsed without an IsDefined check, and an unknown name makes Enum.Parse
                // throw, which the outer catch wraps.
                CollectionImportMode = EnumCollImportMode.NORMAL;
                string sCollectionImportMode = ((string)StaticFunctions.GetAttributeValue(Node, "CollectionImportMode", typeof(string), string.Empty)).ToUpper();
                if (!string.IsNullOrEmpty(sCollectionImportMode))
                    CollectionImportMode = (EnumCollImportMode)Enum.Parse(typeof(EnumCollImportMode), sCollectionImportMode, true);

                // Ochrana importovanych dat
                string sProtection = (string)StaticFunctions.GetAttributeValue(Node, "Protection", typeof(string), string.Empty);
                // Unlike the import modes, an unusable Protection value does not fail the load:
                // the conversion error is swallowed and NONE is used, while a missing attribute
                // leaves the field at the enum's default.
                if (!string.IsNullOrEmpty(sProtection))
                {
                    try
                    {
                        Protection = (EnumDataProtection)StaticFunctions.ConvertToSystemType(sProtection.ToUpper(),
                                     typeof(EnumDataProtection));
                    }
                    catch
                    {
                        Protection = EnumDataProtection.NONE;
                    }
                }

                // An empty or missing DefaultValue leaves the property null, so only items with
                // actual text appear in ChildsWithDefault.
                string sDefaultValue = StaticFunctions.GetAttributeValue(Node, "DefaultValue");
                if (!String.IsNullOrEmpty(sDefaultValue))
                    this.DefaultValue = sDefaultValue;
                #endregion

                #region nacteni detailnich polozek (child items)
                // Only element children become items; text, whitespace and comment nodes are
                // skipped, and the resulting array keeps document order.
                for (int i = 0; i < Node.ChildNodes.Count; i++)
                {
                    XmlNode SubNode = Node.ChildNodes[i];
                    if (SubNode.NodeType == XmlNodeType.Element)
                        items.Add(new ExchConfigItem(Node.ChildNodes[i]));
                }

                _ChildItems = items.ToArray();
                #endregion
            }
            catch(Exception ex)
            {
                throw new EXmlReadExchangeConfig(ex);
            }
        }

        private string _OwnerProperty = null;

        public string OwnerProperty
        {
            get { return _OwnerProperty; }
            set { _OwnerProperty = value; }
        }

        private string _Description = null;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        private string _BindCollection = null;

        public string BindCollection
        {
            get { return _BindCollection; }
            set { _BindCollection = value; }
        }

        private string _ObjectAsProperty = null;

        public string ObjectAsProperty
        {
            get { return _ObjectAsProperty; }
            set { _ObjectAsProperty = value; }
        }

        private bool _bindISObject = false;

        /// <summary>
        /// Priznak nacteny z atributu BindISObject konfigurace.
        /// </summary>
        public bool BindISObject
        {
            get { return _bindISObject;  }
        }

        private string _Property;
        /// <summary>
        /// Jmeno XML uzlu, ze ktereho byl prvek nacten
        /// </summary>
        public string Property
        {
            get { return _Property; }
        }

        private string _DefaultValue;

        public string DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }

        private ExchConfigItem[] _ChildItems;
        /// <summary>
        /// Detailnejsi objekty, pokud jsou
        /// </summary>
        public ExchConfigItem[] ChildItems
        {
            get { return _ChildItems; }
        }

        /// <summary>
        /// Najde v childs prvek podle jmena
        /// </summary>
        /// <param name="Property">Jmeno hledaneho prvku (bez ohledu na velikost pismen)</param>
        /// <returns>Prvek s hledanym jmenem nebo null</returns>
        public ExchConfigItem FindSubItem(string Property)
        {
            // Compares lowercased names, so ShipAddress matches shipaddress; returns the first
            // match in document order or null, and the object from Profiler.Profile is disposed on
            // either path.
            using(Profiler.Profile(this))
            {
                foreach(ExchConfigItem ConfigItem in ChildItems)
                    if(ConfigItem.Property.ToLower().CompareTo(Property.ToLower()) == 0)
                        return ConfigItem;
                return null;
            }
        }

        /// <summary>
        /// Zjisti, zda v childs existuje prvek, jehoz jmeno konci danou priponou
        /// </summary>
        /// <param name="suffix">Hledana pripona jmena; prvek se jmenem rovnym pripone se nepocita</param>
        /// <param name="except">Jmeno prvku, ktery se nepocita</param>
        /// <returns>True, pokud takovy prvek existuje</returns>
        public bool HasSubItemWithSuffix(string suffix, string except)
        {
            // With suffix Id and except OwnerId, a child ItemId returns true, while children named
            // OwnerId or just Id are ignored; comparison ignores case and only direct children are
            // checked.
            using (Profiler.Profile(this))
            {
                foreach (ExchConfigItem ConfigItem in ChildItems)
                    if (ConfigItem.Property.ToLower().EndsWith(suffix.ToLower()) &&
                        ConfigItem.Property.ToLower() != except.ToLower() &&
                        ConfigItem.Property.ToLower() != suffix.ToLower())
                        return true;
                return false;
            }
        }

        bool _bindSubitemSearched = false;
        ExchConfigItem _bindSubitem = null;

        public ExchConfigItem BindSubitem
        {
            get
            {
                // The separate searched flag lets a null result be cached too, so the children are
                // scanned at most once; a BindCollection set on a child after the first read is
                // not reflected.
                if (_bindSubitemSearched)
                    return _bindSubitem;
                _bindSubitem = findBindSubItem();
                _bindSubitemSearched = true;
                return _bindSubitem;
            }
        }

        /// <summary>
        /// Najde v childs prvni prvek, ktery ma nastaven BindCollection.
        /// </summary>
        /// <returns>Nalezeny prvek nebo null</returns>
        private ExchConfigItem findBindSubItem()
        {
            // When several children have BindCollection set, the first in document order wins.
            foreach (ExchConfigItem ConfigItem in ChildItems)
                if (!string.IsNullOrEmpty(ConfigItem.BindCollection))
                    return ConfigItem;
            return null;
        }

        bool _CreateNewEnabled = false;
        /// <summary>
        /// Priznak nacteny z atributu CreateNewEnabled, zda je povoleno vytvaret nove objekty.
        /// </summary>
        public bool CreateNewEnabled
        {
            get { return _CreateNewEnabled; }
            set { _CreateNewEnabled = value; }
        }

        /// <summary>
        /// Vrati vsechny podrizene polozky, ktere maji nastaven DefaultValue
        /// </summary>
        /// <returns>Pokud zadna takova polozka neexistuje, je vracen prazdny seznam</returns>
        private List<ExchConfigItem> getChildsWithDefault()
        {
            // Scans direct children only; the returned list keeps their document order.
            List<ExchConfigItem> retVal = new List<ExchConfigItem>();
            foreach (ExchConfigItem item in this.ChildItems)
            {
                if (!String.IsNullOrEmpty(item.DefaultValue))
                    retVal.Add(item);
            }
            return retVal;
        }
        private List<ExchConfigItem> _childsWithDefault;

        public List<ExchConfigItem> ChildsWithDefault
        {
            get {
                // getChildsWithDefault never returns null, so the list is built once even when
                // empty; callers receive the cached instance itself, so changes they make to it
                // persist for later reads.
                if (_childsWithDefault == null)
                {
                    _childsWithDefault = this.getChildsWithDefault();
                }
                return _childsWithDefault;
            }
        }

        private EnumDataProtection _Protection;

        /// <summary>
        /// Ochrana importovanych dat, nactena z atributu Protection
        /// </summary>
        public EnumDataProtection Protection
        {
            get { return _Protection; }
            set { _Protection = value; }
        }

        private bool _UpdateDisabled = false;

        /// <summary>
        /// Priznak zakazu updatu dat ze zdroje.
        /// </summary>
        public bool UpdateDisabled
        {
            get { return _UpdateDisabled; }
            set { _UpdateDisabled = value; }
        }

        private string _ItemOwnerProperty;

        /// <summary>
        /// Vlastnost vlastnika u polozek kolekce, nactena z atributu ItemOwnerProperty.
        /// </summary>
        public string ItemOwnerProperty
        {
            get { return _ItemOwnerProperty; }
            set { _ItemOwnerProperty = value; }
        }

        private bool _ClearCollection = false;

        /// <summary>
        /// Priznak, zda se ma lokalni kolekce pred importem vycistit.
        /// </summary>
        public bool ClearCollection
        {
            get { return _ClearCollection; }
            set { _ClearCollection = value; }
        }
    }
}
