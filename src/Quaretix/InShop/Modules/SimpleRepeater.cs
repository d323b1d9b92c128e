/*
 * SimpleRepeater instantiates its templates a set number of times without any data source. It
 * places each header, item and footer in a SimpleRepeaterItem that carries a position and a total.
 * The count comes from RepeatCount, or from ItemSet, a comma-separated list of 1-based positions.
 * The repeater writes no wrapper element. DataBind builds the children first so that binding
 * expressions inside the templates get evaluated.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    public class SimpleRepeater : WebControl, INamingContainer
    {
        private Quaretix.InShop.ShopManager.ShopManager _SM;
        private ITemplate headerTemplate;
        private ITemplate itemTemplate;
        private ITemplate alternatingItemTemplate;
        private ITemplate footerTemplate;

        public Quaretix.InShop.ShopManager.ShopManager SM
        {
            get
            {
                if (_SM == null)
                {
                    _SM = Quaretix.InShop.ShopManager.ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null)
                        _SM = new Quaretix.InShop.ShopManager.ShopManager();
                }
                return _SM;
            }
        }

        /// <summary>
        /// Kept as a string in view state and parsed only when child controls are created.
        /// </summary>
        public string RepeatCount
        {
            get { return (string)ViewState["RepeatCount"]; }
            set { ViewState["RepeatCount"] = value; }
        }

        /// <summary>
        /// Comma-separated 1-based positions such as "2,5"; when non-empty it overrides
        /// RepeatCount.
        /// </summary>
        public string ItemSet
        {
            get { return (string)ViewState["ItemSet"]; }
            set { ViewState["ItemSet"] = value; }
        }

        [TemplateContainer(typeof(SimpleRepeaterItem))]
        public ITemplate HeaderTemplate
        {
            get { return headerTemplate; }
            set { headerTemplate = value; }
        }

        [TemplateContainer(typeof(SimpleRepeaterItem))]
        public ITemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; }
        }

        [TemplateContainer(typeof(SimpleRepeaterItem))]
        public ITemplate AlternatingItemTemplate
        {
            get { return alternatingItemTemplate; }
            set { alternatingItemTemplate = value; }
        }

        [TemplateContainer(typeof(SimpleRepeaterItem))]
        public ITemplate FooterTemplate
        {
            get { return footerTemplate; }
            set { footerTemplate = value; }
        }

        protected override ControlCollection CreateControlCollection()
        {
            return base.CreateControlCollection();
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        protected override void CreateChildControls()
        {
            InShopModuleParametersTable parameters = SM.GetTagParams(this);
            int count;
            // An empty or non-numeric RepeatCount gives 5 items; zero or a negative value gives
            // none, because of the count > 0 check below.
            if (!int.TryParse(RepeatCount, out count))
                count = 5;

            int[] itemIndexes = null;
            if (!String.IsNullOrEmpty(ItemSet))
            {
                // "2,5" becomes indexes 1 and 4 through StringToInt32, and count becomes 2. An
                // entry that does not parse becomes -1, so it renders with Index 0.
                string[] parts = ItemSet.Trim().Split(new char[] { ',' });
                itemIndexes = Array.ConvertAll<string, int>(parts, StringToInt32);
                count = itemIndexes.Length;
            }

            // Clearing first stops a repeated call from adding a second set of controls.
            Controls.Clear();
            // Without an item template nothing is rendered, not even the header or footer.
            if (count > 0 && itemTemplate != null)
            {
                if (headerTemplate != null)
                {
                    // The header always has Index 0 and the full count as Total.
                    SimpleRepeaterItem header = new SimpleRepeaterItem(0, count);
                    headerTemplate.InstantiateIn(header);
                    Controls.Add(header);
                }

                if (itemIndexes == null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        SimpleRepeaterItem item = new SimpleRepeaterItem(i + 1, count);
                        // Even zero-based positions use the alternating template. With count 3,
                        // Index 1 and 3 are alternating and Index 2 is regular.
                        if (i % 2 == 0 && alternatingItemTemplate != null)
                            alternatingItemTemplate.InstantiateIn(item);
                        else
                            itemTemplate.InstantiateIn(item);
                        Controls.Add(item);
                    }
                }
                else
                {
                    foreach (int index in itemIndexes)
                    {
                        // Index restores the 1-based position, but the parity test uses the
                        // zero-based index. With ItemSet "2,5", position 2 uses the item template,
                        // position 5 the alternating one, and both get Total 2.
                        SimpleRepeaterItem item = new SimpleRepeaterItem(index + 1, count);
                        if (index % 2 == 0 && alternatingItemTemplate != null)
                            alternatingItemTemplate.InstantiateIn(item);
                        else
                            itemTemplate.InstantiateIn(item);
                        Controls.Add(item);
                    }
                }

                if (footerTemplate != null)
                {
                    // The footer's Index equals count, so in the default mode it matches the last
                    // item's Index.
                    SimpleRepeaterItem footer = new SimpleRepeaterItem(count, count);
                    footerTemplate.InstantiateIn(footer);
                    Controls.Add(footer);
                }
            }
            base.CreateChildControls();
        }

        /// <summary>
        /// Turns a 1-based text position into a zero-based index: "3" gives 2, and text that does
        /// not parse gives -1.
        /// </summary>
        public static int StringToInt32(string str)
        {
            int value;
            if (!int.TryParse(str, out value))
                value = 0;
            return value - 1;
        }

        public override void DataBind()
        {
            // Children must exist before base.DataBind so that the template contents are bound
            // too.
            EnsureChildControls();
            base.DataBind();
        }
    }

    public class SimpleRepeaterItem : WebControl, INamingContainer
    {
        private int index;
        private int total;

        public int Index
        {
            get { return index; }
        }

        public int Total
        {
            get { return total; }
        }

        /// <summary>
        /// itemIndex is 0 for the header, a 1-based position for items and the count for the
        /// footer; totalCount is the number of items.
        /// </summary>
        public SimpleRepeaterItem(int itemIndex, int totalCount)
        {
            index = itemIndex;
            total = totalCount;
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }
    }
}
