/*
 * Renders items linked to a product through the item tags GetLinkedItem and GetProperty, as a
 * sub-collection tag. Before the base builds its children, ReadConfig fills the count, random
 * flag, ordering, direction and range when the tag leaves them unset. It reads them from the
 * section "SelectLinked" followed by Type, then from fixed defaults. Several settings are kept as
 * object, so null can mean "not given" and config values of other types can still be stored.
 * Current-product handling and caching-mode selection match the product list, except that the
 * shared default caching mode is None when appSettings give nothing usable.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Configuration;
using System.Data.SqlClient;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:SelectLinked runat=server></{0}:SelectLinked>")]
    public class SelectLinked : InshopBaseSubCollectionProvider
    {
        /// <summary>
        /// Defaults to 500 unless set; this class does not read a page size from configuration.
        /// </summary>
        int _PageSize = 500;
        public override int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        private string _IDProduct = null;
        [Bindable(true), ParsingType(ParseType.ALL)]
        public string IDProduct
        {
            get { return _IDProduct; }
            set { _IDProduct = value; }
        }

        /// <summary>
        /// Null means "not given", and the getter returns an empty string for null through
        /// Convert.ToString. After ReadConfig the field holds the tag text, an int from the
        /// section, or 500.
        /// </summary>
        private object _MaxCount = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string MaxCount
        {
            get { return Convert.ToString(_MaxCount); }
            set { _MaxCount = value; }
        }

        private string _Ordering = string.Empty;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Ordering
        {
            get { return _Ordering; }
            set { _Ordering = value; }
        }

        /// <summary>
        /// After ReadConfig the field holds the tag text, a bool from the section, or the string
        /// "false". The getter therefore returns "False" for a bool false but "false" for the
        /// default string.
        /// </summary>
        private object _Random = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Random
        {
            get { return Convert.ToString(_Random); }
            set { _Random = value; }
        }

        private string _LevelID = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string IDLevel
        {
            get { return _LevelID; }
            set { _LevelID = value; }
        }

        private object _Producer = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Producer
        {
            get { return Convert.ToString(_Producer); }
            set { _Producer = value; }
        }

        /// <summary>
        /// May hold tag text or a bool from Basic1 or the section; Convert.ToString renders a bool
        /// as "True" or "False".
        /// </summary>
        private object _Desceding;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Desceding
        {
            get { return Convert.ToString(_Desceding); }
            set { _Desceding = value; }
        }

        /// <summary>
        /// Selects the configuration section: Type 2 reads "SelectLinked2", and the default 0 reads
        /// "SelectLinked0".
        /// </summary>
        private int _Type;
        [Bindable(true)]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private string _ShowHidden = "false"; 
        [Bindable(true)]
        public string ShowHidden
        {
            get { return _ShowHidden; }
            set { _ShowHidden = value; }
        }

        private string _range = string.Empty;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }
        private string _DependsOnParamIDs = string.Empty;
        public string ForParameters
        {
            get { return _DependsOnParamIDs; }
            set { _DependsOnParamIDs = value; }
        }

        private string _DistinctForParameters;
        public string DistinctForParameters { get { return _DistinctForParameters;} set{_DistinctForParameters = value;} }

        private string _DistinctForAttributes;
        public string DistinctForAttributes { get { return _DistinctForAttributes;} set{_DistinctForAttributes = value;} }

        private string _Upselling;
        public string Upselling { get { return _Upselling; } set { _Upselling = value; } }

        private string _LimitMaxPrice;
        public string LimitMaxPrice { get { return _LimitMaxPrice; } set { _LimitMaxPrice = value; } }
        private string _Restrictions;
        /// <summary>
        /// Filter, ktery se aplikuje na vystup kolekce.
        /// </summary>
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Restrictions { get { return _Restrictions; } set { _Restrictions = value; } }

        /// <summary>
        /// Collection tag to collect all linked items
        /// </summary>
        public override string CollectionItem
        {
            get
            {
                return "GetLinkedItem;GetProperty";
            }
        }

        /// <summary>
        /// Returns the section value only when its runtime type is exactly the requested type,
        /// otherwise the default, so no conversion is attempted. Example: if Count came back as the
        /// string "20" for typeof(int), ReadConfig would get 500.
        /// </summary>
        private object GetConfigValue(string Property, Type Type, object DefaultValue)
        {
            object res = SM.GetConfigValue("SelectLinked" + _Type.ToString(), Property);
            if (res != null && res.GetType() == Type)
                return res;

            return DefaultValue;
        }

        protected override void CreateChildControls()
        {
            ReadConfig();
            base.CreateChildControls();
        }

        private void ReadConfig()
        {
            // Tag attribute first, then the section, then the fixed default; each field is filled
            // only while it is still unset.
            if (_MaxCount == null)
                _MaxCount = GetConfigValue("Count", typeof(int), 500);

            if (_Random == null)
                _Random = GetConfigValue("Random", typeof(bool), "false");

            if (_Ordering == string.Empty)
                _Ordering = (string)GetConfigValue("Ordering", typeof(string), string.Empty);

            // "inherited" in any case takes ordering and direction from Basic1, replacing any
            // Desceding attribute.
            if (_Ordering.ToLower() == "inherited")
            {
                _Ordering = (string)SM.GetConfigValue("Basic1", "ImplicitOrdering");
                _Desceding = SM.GetConfigValue("Basic1", "IsDescOrdering", typeof(bool), false);
            }

            if (_Desceding == null)
                _Desceding = GetConfigValue("Desceding", typeof(bool), false);

            if (_range == string.Empty) //priorita je vlastnost, potom konfigurak, potom ulozena hodnota
                _range = (string)GetConfigValue("Range", typeof(string), "all");

            // The section can hold an empty string, which passes the type check, so this second
            // test restores "all".
            if (_range == string.Empty)
                _range = "all"; // defaultni at je to kompatibilni se starym chovanim (nezpracovavalo se range)
        }
        /// <summary>
        /// Uses for no action tag.
        /// </summary>
        public override string CollectionAction
        {
            get { return ""; }
        }

        /// <summary>
        /// Sets zpracovavaneho produktu... zatim SELECTED, do budoucna se urci, zda to chceme generalizovat
        /// </summary>
        /// <param name="DataSource"></param>
        protected override void SetCurrentItem(IInShopCollection DataSource)
        {
            SM.CurrentProductItem = (SelectedProduct)DataSource.CurrentItem();
        }

        /// <summary>
        /// Aktualize zpracovavanou polozku... zatim nema smysl.
        /// </summary>
        protected override void ResetCurrentItem()
        {
            SM.CurrentProductItem = null;
        }

        private string _CachingEnabled;
        public string CachingEnabled { get { return _CachingEnabled; } set { _CachingEnabled = value; } }
        /// <summary>
        /// Separate from ProductList's static, since each class has its own; it is computed once on
        /// first need and not re-read.
        /// </summary>
        static Nullable<EnumTagCachingMode> _defaultTagCachingMode = null;

        private EnumTagCachingMode evalDefaultTagCachingMode()
        {
            // Same lookup order as the product list, starting with the
            // SelectLinked.DefaultCachingMode key, but missing or unparsable text yields None
            // here.
            string result = System.Web.Configuration.WebConfigurationManager.AppSettings["SelectLinked.DefaultCachingMode"];
            if (string.IsNullOrEmpty(result))
                result = System.Web.Configuration.WebConfigurationManager.AppSettings["CollectionTag.DefaultCachingMode"];

            if (!string.IsNullOrEmpty(result))
            {
                if (result.ToLower() == "auto")
                    return EnumTagCachingMode.Auto;
                else
                {
                    EnumTagCachingMode tPageMode = EnumTagCachingMode.None;
                    if (Enum.TryParse<EnumTagCachingMode>(result, out tPageMode))
                    {
                        return tPageMode;
                    }
                }
            }
            return EnumTagCachingMode.None;
        }

        protected override EnumTagCachingMode getTagCachingMode()
        {
            // Null uses the shared default. "1", or "true" in any case, gives All_actions, and
            // "auto" gives Auto. Other text, including empty, gives None.
            if (CachingEnabled == null)
            {
                if (!_defaultTagCachingMode.HasValue)
                    _defaultTagCachingMode = evalDefaultTagCachingMode();
                return _defaultTagCachingMode.Value;
            }
            else
                if ((CachingEnabled == "1") || (CachingEnabled.ToLower() == "true"))
                return EnumTagCachingMode.All_actions;
            else
                if (CachingEnabled.ToLower() == "auto")
                return EnumTagCachingMode.Auto;
            else
                return EnumTagCachingMode.None;


        }
    }
}
