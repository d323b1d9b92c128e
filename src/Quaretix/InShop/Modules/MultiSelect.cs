/*
 * MultiSelect turns an InshopSelectTable, produced by shop tag processing, into one list control:
 * a drop-down, a checkbox list or a radio list. It names the list after Name and wires OnChange to
 * the client-side onchange attribute. Combo, RadioList and CheckList return their ID as UniqueID,
 * so their form field names match Name. RadioList and CheckList write each item's markup
 * themselves and discard saved view state. With ShowCounts set, they disable unselected items
 * whose count is zero and print each count through a format mask.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules
{
    public class MultiSelect : InshopCollectionItemCompositeProvider
    {
        /// <summary>
        /// Any value other than "combobox" or "checkboxlist" (ignoring case) produces the radio
        /// list.
        /// </summary>
        private string _Mode = "radiobuttonlist";
        private string _ListStyle = "vertical";
        private string _OnChange = String.Empty;

        [Bindable(true)]
        [Category("Appearance")]
        [NotParseableAttribute(true)]
        public string Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [NotParseableAttribute(true)]
        public string ListStyle
        {
            get { return _ListStyle; }
            set { _ListStyle = value; }
        }

        [NotParseableAttribute(true)]
        [Category("Data")]
        [Bindable(true)]
        public string OnChange
        {
            get { return _OnChange; }
            set { _OnChange = value; }
        }

        protected override void CreateChildControls()
        {
            InshopSelectTable table = null;
            Combo combo = null;
            RadioList radioList = null;
            CheckList checkList = null;

            try
            {
                // The tag name is the runtime class name, so a subclass is processed under its own
                // name. Both a failed tag call and a result that is not an InshopSelectTable are
                // caught and handed to SetLastError, leaving table null.
                table = (InshopSelectTable)DoProcessTag(GetType().Name, SM.GetTagParams(this));
            }
            catch (Exception ex)
            {
                SM.SetLastError(ex);
            }

            // With no table, no list control is created and only the base class's children are
            // added.
            if (table != null)
            {
                switch (_Mode.ToLower())
                {
                    case "combobox":
                        combo = new Combo();
                        SM.FillDataBoundControl(Name, combo, table);
                        break;
                    case "checkboxlist":
                        checkList = new CheckList();
                        SM.FillDataBoundControl(Name, checkList, table);
                        // Only "horizontal" (ignoring case) changes the direction; any other value
                        // keeps the list's default.
                        if (_ListStyle.ToLower().CompareTo("horizontal") == 0)
                            checkList.RepeatDirection = RepeatDirection.Horizontal;
                        break;
                    default:
                        radioList = new RadioList();
                        SM.FillDataBoundControl(Name, radioList, table);
                        if (_ListStyle.ToLower().CompareTo("horizontal") == 0)
                            radioList.RepeatDirection = RepeatDirection.Horizontal;
                        break;
                }
            }

            if (combo != null)
            {
                // The ID is assigned after FillDataBoundControl and is the same Name that was
                // passed to it.
                combo.ID = Name;
                if (OnChange != String.Empty)
                    combo.Attributes["onchange"] = OnChange;
                Controls.Add(combo);
            }
            if (radioList != null)
            {
                radioList.ID = Name;
                if (OnChange != String.Empty)
                    radioList.Attributes["onchange"] = OnChange;
                Controls.Add(radioList);
            }
            if (checkList != null)
            {
                checkList.ID = Name;
                if (OnChange != String.Empty)
                    checkList.Attributes["onchange"] = OnChange;
                Controls.Add(checkList);
            }
            base.CreateChildControls();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            EnsureChildControls();
            base.Render(writer);
        }
    }

    public class Combo : DropDownList
    {
        public override string UniqueID
        {
            get { return ID; }
        }
    }

    public class RadioList : RadioButtonList
    {
        private bool showCounts;
        private string itemsCountMask;

        public override string UniqueID
        {
            get { return ID; }
        }

        public bool ShowCounts
        {
            get { return showCounts; }
            set { showCounts = value; }
        }

        public string ItemsCountMask
        {
            get { return itemsCountMask; }
            set { itemsCountMask = value; }
        }

        /// <summary>
        /// Left empty, so state saved on the previous request is not restored into the list.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
        }

        /// <summary>
        /// Writes one item. A selected item is wrapped in a span with class "selected", and Flow
        /// layout adds "flow". For example, a selected item in Flow layout gets class "selected
        /// flow", while an unselected item in Table layout gets no span.
        /// </summary>
        protected override void RenderItem(ListItemType itemType, int repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
        {
            string cssClass = String.Empty;
            bool spanOpened = false;

            if (Items[repeatIndex].Selected)
                cssClass = "selected";

            if (RepeatLayout == RepeatLayout.Flow || !String.IsNullOrEmpty(cssClass))
            {
                if (RepeatLayout == RepeatLayout.Flow)
                {
                    if (!String.IsNullOrEmpty(cssClass))
                        cssClass += " ";
                    cssClass += "flow";
                }
                writer.WriteLine("<span class=\"" + cssClass + "\">");
                spanOpened = true;
            }

            writer.WriteBeginTag("input");
            writer.WriteAttribute("type", "radio");
            // For ClientID "Color" and index 2 the id is "Color_2". Every radio button shares the
            // name ClientID, so the browser treats them as one group.
            string itemID = ClientID + "_" + repeatIndex.ToString();
            string itemName = ClientID;
            writer.WriteAttribute("name", itemName);
            writer.WriteAttribute("id", itemID);
            if (Items[repeatIndex].Selected)
                writer.WriteAttribute("checked", "checked");
            // The third argument HTML-encodes the item value.
            writer.WriteAttribute("value", Items[repeatIndex].Value, true);

            // Only unselected items can be disabled, so a selected item with a zero count stays
            // enabled.
            if (ShowCounts && !Items[repeatIndex].Selected)
            {
                int? count = getItemsCount(repeatIndex);
                if (count.HasValue && count.Value == 0)
                    writer.WriteAttribute("disabled", "disabled");
            }

            // Any attributes set on the list item are copied onto the input element.
            System.Web.UI.AttributeCollection attributes = Items[repeatIndex].Attributes;
            foreach (string key in attributes.Keys)
                writer.WriteAttribute(key, attributes[key]);

            writer.Write(">");
            writer.Write(String.Format("<label for=\"{0}\">", itemID));
            writer.Write(Items[repeatIndex].Text);
            writer.Write("</label>");

            if (ShowCounts)
            {
                InshopSelectTable table = DataSource as InshopSelectTable;
                if (table != null)
                {
                    // Rows are looked up by repeatIndex, so the table rows must be in the same
                    // order as Items.
                    InshopSelectTableItem item = table[repeatIndex];
                    // A count equal to int.MinValue is not printed.
                    if (item.ItemsCount > int.MinValue)
                    {
                        string mask = ItemsCountMask;
                        // The mask receives the count as {0}; for example, a count of 7 with the
                        // default mask writes <span class="ItemsCount">7</span>.
                        if (String.IsNullOrEmpty(mask))
                            mask = "<span class=\"ItemsCount\">{0}</span>";
                        writer.Write(String.Format(mask, item.ItemsCount));
                    }
                }
            }

            writer.WriteLine("");
            if (spanOpened)
                writer.WriteLine("</span>");
        }

        /// <summary>
        /// Returns null when DataSource is not an InshopSelectTable, so no item gets disabled.
        /// </summary>
        private int? getItemsCount(int repeatIndex)
        {
            InshopSelectTable table = DataSource as InshopSelectTable;
            if (table != null)
            {
                InshopSelectTableItem item = table[repeatIndex];
                return item.ItemsCount;
            }
            else
                return null;
        }
    }

    public class CheckList : CheckBoxList
    {
        private bool showCounts;
        private string itemsCountMask;

        protected override void LoadViewState(object savedState)
        {
        }

        public override string UniqueID
        {
            get { return ID; }
        }

        public bool ShowCounts
        {
            get { return showCounts; }
            set { showCounts = value; }
        }

        public string ItemsCountMask
        {
            get { return itemsCountMask; }
            set { itemsCountMask = value; }
        }

        private int? getItemsCount(int repeatIndex)
        {
            InshopSelectTable table = DataSource as InshopSelectTable;
            if (table != null)
            {
                InshopSelectTableItem item = table[repeatIndex];
                return item.ItemsCount;
            }
            else
                return null;
        }

        /// <summary>
        /// Same markup as RadioList.RenderItem, except that the input is a checkbox and its name is
        /// unique per item.
        /// </summary>
        protected override void RenderItem(ListItemType itemType, int repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
        {
            string cssClass = String.Empty;
            bool spanOpened = false;

            if (Items[repeatIndex].Selected)
                cssClass = "selected";

            if (RepeatLayout == RepeatLayout.Flow || !String.IsNullOrEmpty(cssClass))
            {
                if (RepeatLayout == RepeatLayout.Flow)
                {
                    if (!String.IsNullOrEmpty(cssClass))
                        cssClass += " ";
                    cssClass += "flow";
                }
                writer.WriteLine("<span class=\"" + cssClass + "\">");
                spanOpened = true;
            }

            writer.WriteBeginTag("input");
            writer.WriteAttribute("type", "checkbox");
            string itemID = ClientID + "_" + repeatIndex.ToString();
            // Each checkbox gets its own name, equal to its id, such as "Size_0" and "Size_1",
            // instead of one name shared by the whole list.
            string itemName = itemID;
            writer.WriteAttribute("name", itemName);
            writer.WriteAttribute("id", itemID);
            if (Items[repeatIndex].Selected)
                writer.WriteAttribute("checked", "checked");
            writer.WriteAttribute("value", Items[repeatIndex].Value, true);

            // As in RadioList, only unselected items with a count of exactly zero are disabled.
            if (ShowCounts && !Items[repeatIndex].Selected)
            {
                int? count = getItemsCount(repeatIndex);
                if (count.HasValue && count.Value == 0)
                    writer.WriteAttribute("disabled", "disabled");
            }

            System.Web.UI.AttributeCollection attributes = Items[repeatIndex].Attributes;
            foreach (string key in attributes.Keys)
                writer.WriteAttribute(key, attributes[key]);

            writer.Write(">");
            writer.Write(String.Format("<label for=\"{0}\">", itemID));
            writer.Write(Items[repeatIndex].Text);
            writer.Write("</label>");

            if (ShowCounts)
            {
                InshopSelectTable table = DataSource as InshopSelectTable;
                if (table != null)
                {
                    InshopSelectTableItem item = table[repeatIndex];
                    if (item.ItemsCount > int.MinValue)
                    {
                        string mask = ItemsCountMask;
                        if (String.IsNullOrEmpty(mask))
                            mask = "<span class=\"ItemsCount\">{0}</span>";
                        writer.Write(String.Format(mask, item.ItemsCount));
                    }
                }
            }

            writer.WriteLine("");
            if (spanOpened)
                writer.WriteLine("</span>");
        }
    }
}
