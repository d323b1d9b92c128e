/*
 * Shows one product per page as a pageable detail view. The page index comes from
 * SM.ProductDetailPageIndex, the collection comes from SM.ProcessCollectionTag with the GetProduct
 * item, and ordering comes from the display-type configuration. CreateChildControls resolves
 * ordering in ReadConfig, then processes the tag once. It then either hands paging to the base or,
 * when page listing is off or the data does not match the selected product, drops the collection
 * and renders only the tag body. The row being rendered is published through
 * SM.CurrentProductItem.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:ProductDetailPageable runat=server></{0}:ProductList>")]
    public class ProductDetailPageable : InShopBaseCollectionTagProvider
    {
        /// <summary>
        /// Each page holds exactly one product; assigned values are ignored.
        /// </summary>
        public override int PageSize
        {
            get { return 1; }
            set { }
        }

        public override string CollectionItem
        {
            get { return "GetProduct"; }
        }

        public override string CollectionAction
        {
            get { return "DoViewProductDetail"; }
        }
        public override string ParentCollectionAction
        {
            get { return "DoChangeLevel"; }
        }

        /// <summary>
        /// Runs once per instance because of isProcessed. If no product is selected yet, the item
        /// on the current page becomes SM.ActualSelectedProduct.
        /// </summary>
        protected override void DoProcessCollectionTag()
        {
            if (!isProcessed)
            {
                PageIdx = SM.ProductDetailPageIndex;
                InshopCollectionItem collectionItem;
                identity = SM.ProcessCollectionTag(GetType().Name, CollectionItem, string.Empty, SM.GetTagParams(this), out collectionItem);
                if (collectionItem != null)
                {
                    DataSource = collectionItem.Collection;
                    PageCount = collectionItem.PageCount;
                    if (SM.ActualSelectedProduct == null) SM.ActualSelectedProduct = (SelectedProduct)DataSource.CurrentItem();
                }

                isProcessed = true;
            }
        }

        private object GetConfigValue(string property, Type type, object defaultValue)
        {
            return SM.GetConfigValue(_Config, property, type, defaultValue);
        }

        protected override void CreateChildControls()
        {
            // ReadConfig must run before the collection is processed so that Ordering and
            // Descending are already resolved.
            ReadConfig();
            DoProcessCollectionTag();
            bool pageListing = (bool)SM.GetConfigValue("Detail", "PageListing", typeof(bool), false);
            // Falls back when Detail/PageListing is off, there is no data, or the selected product
            // differs from the current item. For example, selected IDProduct 7 against current 9
            // removes the collection and renders only TagBody inside a plain Container.
            if (!pageListing || DataSource == null || DataSource.Count == 0
                || (SM.ActualSelectedProduct != null && SM.ActualSelectedProduct.IDProduct != ((SelectedProduct)DataSource.CurrentItem()).IDProduct))
            {
                SM.RemoveCollectionFromTable(identity);
                if (TagBody != null)
                {
                    Container content = new Container();
                    TagBody.InstantiateIn(content);
                    Controls.Add(content);
                }
            }
            else base.CreateChildControls();
        }

        public string Ordering
        {
            get { return _Ordering; }
            set { _Ordering = value; }
        }

        private string _Descending;
        public string Descending
        {
            get { return _Descending; }
            set { _Descending = value; }
        }

        /// <summary>
        /// The config section is always SM.ActualProductListDisplayType, and nothing is loaded when
        /// it is empty. PreOrdering defaults to "none", and "inherited" redirects it to the Basic1
        /// section.
        /// </summary>
        private void ReadConfig()
        {
            _Config = string.Empty;
            if (_Config == string.Empty)
                _Config = SM.ActualProductListDisplayType;
            if (_Config != string.Empty)
            {
                Boolean orderingNeedsToBeLoaded = false;
                Boolean descendingNeedsToBeLoaded = false;
                _PreOrdering = GetConfigValue("PreOrdering", typeof(string), "none") as string;
                if (_PreOrdering.ToLower() == "inherited")
                {
                    _PreOrdering = SM.GetConfigValue("Basic1", "PreOrdering", typeof(string), "none") as string;
                }

                // Only an Ordering left empty by markup is read from config. An explicit value
                // other than "inherited" is kept, and no pre-ordering is prepended to it.
                if (_Ordering == string.Empty)
                {
                    _Ordering = GetConfigValue("Ordering", typeof(string), string.Empty) as string;
                    orderingNeedsToBeLoaded = true;
                }
                // "inherited" takes Basic1's implicit ordering and its descending flag, replacing
                // any Descending given in markup.
                if (_Ordering.ToLower() == "inherited")
                {
                    _Ordering = SM.GetConfigValue("Basic1", "ImplicitOrdering") as string;
                    orderingNeedsToBeLoaded = true;
                    _Descending = SM.GetConfigValue("Basic1", "IsDescOrdering", typeof(string), "false") as string;
                    descendingNeedsToBeLoaded = true;
                }

                // Descending is read from the display-type section only while it is still null or
                // empty.
                if (string.IsNullOrEmpty(_Descending))
                {
                    _Descending = GetConfigValue("Desceding", typeof(string), string.Empty) as string;
                    descendingNeedsToBeLoaded = true;
                }

                if (orderingNeedsToBeLoaded)
                {
                    // Pre-ordering goes first and each of its keys is descending, for example
                    // "a,b" and "price" with "false" become "a;b;price" with "true;true;false".
                    if (_PreOrdering != string.Empty && _PreOrdering.ToLower() != "none")
                    {
                        _Ordering = _PreOrdering.Replace(",", ";") + ";" + _Ordering;
                        _Descending = string.Join(";", Array.ConvertAll(_PreOrdering.Split(','), k => "true")) + ";" + _Descending;
                        descendingNeedsToBeLoaded = true;
                    }
                }
            }
        }
        /// <summary>
        /// Publishes the row being rendered through SM.CurrentProductItem; ResetCurrentItem below
        /// clears it to null.
        /// </summary>
        protected override void SetCurrentItem(IInShopCollection DataSource)
        {
            SM.CurrentProductItem = (SelectedProduct)DataSource.CurrentItem();
        }
        protected override void ResetCurrentItem()
        {
            SM.CurrentProductItem = null;
        }

        #region Private Members
        private bool isProcessed = false;
        private string _Ordering = string.Empty;
        private string _PreOrdering = string.Empty;
        private string _Config = string.Empty;

        #endregion
    }
}
