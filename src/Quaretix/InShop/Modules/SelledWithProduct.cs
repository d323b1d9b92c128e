/*
 * Renders products sold together with a product through the GetLinkedItem item tag, as a
 * sub-collection tag with a page size of 100 by default. Before the base builds its children,
 * ReadConfig fills the count, sale range, range, random flag, ordering and direction when the tag
 * leaves them unset, taking them from the "SellingWithItem" section. Unlike the linked-items tag,
 * a section value of the wrong type is converted rather than discarded. SetCurrentItem and
 * ResetCurrentItem publish and clear the current product through SM.CurrentProductItem.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.Modules 
{
    [ToolboxData("<{0}:SelledWithProduct runat=server></{0}:SelledWithProduct>")]
    public class SelledWithProduct : InshopBaseSubCollectionProvider
    {
        #region attributes

        /// <summary>
        /// Null means "not given". After ReadConfig the field holds the tag text or the section
        /// value, with 10 as the default.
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

        private object _Random = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Random
        {
            get { return Convert.ToString(_Random); }
            set { _Random = value; }
        }

        /// <summary>
        /// The property has no setter and this class never assigns the field, so it stays null
        /// here.
        /// </summary>
        private object _LevelID = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public object LevelID
        {
            get { return _LevelID; }
        }

        private object _Producer = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Producer
        {
            get { return Convert.ToString(_Producer); }
            set { _Producer = value; }
        }

        private object _Desceding;
        [Bindable(true), ParsingType(ParseType.INT)]    
        public string Desceding
        {
            get { return Convert.ToString(_Desceding); }
            set { _Desceding = value; }
        }

        /// <summary>
        /// Same pattern as MaxCount, filled from SellingWithItemSaleRange with 10 as the default.
        /// </summary>
        private object _SaleRange = null;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string SaleRange
        {
            get { return Convert.ToString(_SaleRange); }
            set { _SaleRange = value; }
        }

        private string _Range = string.Empty;
        [Bindable(true), ParsingType(ParseType.INT)]
        public string Range
        {
            get { return _Range; }
            set { _Range = value; }
        }

        /// <summary>
        /// A plain bool with no configuration fallback, unlike the other settings.
        /// </summary>
        private bool _ShowHidden = false;
        [Bindable(true)]
        public bool ShowHidden
        {
            get { return _ShowHidden; }
            set { _ShowHidden = value; }
        }

        /// <summary>
        /// The section is not consulted for page size; 100 applies unless the property is set.
        /// </summary>
        private int _PageSize = 100;
        /// <summary>
        /// Puvodni zakarodovana velikost... pokud vezmu config, je to tam nejpozdeji
        /// </summary>
        public override int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        /// <summary>
        /// Collection tag for collect all linked items to product
        /// </summary>
        public override string CollectionItem
        {
            get
            {
                return "GetLinkedItem";
            }
        }

        /// <summary>
        /// No action
        /// </summary>
        public override string CollectionAction
        {
            get { return ""; }
        }
        #endregion

        /// <summary>
        /// Nazev, pouziti a formatovani
        /// </summary>
        private const string CFG_SELLEDWITHPRODUCT = "SellingWithItem";

        /// <summary>
        /// Ziskani parametru ze SM
        /// </summary>
        private object GetConfigValue(string Property, Type Type, object DefaultValue)
        {
            // Every setting comes from the fixed "SellingWithItem" section. A null value yields
            // the default, and a value of another type goes through ShopManager.ConvertValue with
            // the same default passed along.
            object res = SM.GetConfigValue(CFG_SELLEDWITHPRODUCT, Property);

            if (res != null)
            {
                if (res.GetType() != Type) res = ShopManager.ShopManager.ConvertValue(res, Type, DefaultValue);
                return res;
            }
            else return DefaultValue;
        }

        /// <summary>
        /// Sets zpracovavaneho produktu... zatim SELECTED, do budoucna se urci, zda to chceme generalizovat
        /// </summary>
        /// <param name="DataSource"></param>
        protected override void SetCurrentItem(IInShopCollection DataSource)
        {
            // The current item must be a SelectedProduct or null, otherwise the cast throws.
            SM.CurrentProductItem = (SelectedProduct)DataSource.CurrentItem();
        }

        /// <summary>
        /// Aktualize zpracovavanou polozku... zatim nema smysl.
        /// </summary>
        protected override void ResetCurrentItem()
        {
            SM.CurrentProductItem = null;
        }

        private void ReadConfig()
        {
            // Tag attribute first, then the section, then the fixed default; each field is filled
            // only while it is still unset.
            if (_MaxCount == null)
                _MaxCount = GetConfigValue("SellingWithItemCount", typeof(int), 10);

            if (_SaleRange == null)
                _SaleRange = GetConfigValue("SellingWithItemSaleRange", typeof(int), 10);


            if (_Range == string.Empty)
                _Range = (string)GetConfigValue("SellingWithItemRange", typeof(string), "all");

            if (_Random == null)
                _Random = GetConfigValue("Random", typeof(bool), false);

            // When neither the tag nor the section gives an ordering, it becomes the text "false".
            if (_Ordering == string.Empty)
                _Ordering = (string)GetConfigValue("Ordering", typeof(string), "false");

            // "inherited" in any case takes ordering and direction from Basic1, replacing any
            // Desceding attribute, so the direction fallback below no longer applies.
            if (_Ordering.ToLower() == "inherited")
            {
                _Ordering = (string)SM.GetConfigValue("Basic1", "ImplicitOrdering");
                _Desceding = SM.GetConfigValue("Basic1", "IsDescOrdering", typeof(bool), false);
            }

            if (_Desceding == null)
                _Desceding = GetConfigValue("Desceding", typeof(bool), false);
        }

        protected override void CreateChildControls()
        {
            // ReadConfig runs before the base builds the children, so the filled values are in
            // place.
            ReadConfig();
            base.CreateChildControls();
        }
    }
}
