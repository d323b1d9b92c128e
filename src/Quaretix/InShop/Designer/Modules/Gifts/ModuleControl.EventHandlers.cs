/*
 * Event handlers for a WinForms control that edits the gifts module settings. Handlers either
 * write a control's new value into the current gift range (_selectedRange) or the settings object
 * (_setting), or only toggle dependent controls, and almost all of them then call DataChanged.
 * While eventsDisabled() is true, the writes into the model are skipped, so loading values into
 * the controls does not echo back. Checked-list drop-downs for account groups, product flags and
 * manufacturers open in a PKPopup anchored to a label, and that label then shows the joined names
 * of the checked items. Format handlers turn list items into display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.BusinessLayer.OrderGifts;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    public partial class ModuleControl : UserControl
    {        
        #region Events handlers

        /// <summary>
        /// The module checkbox gates the split container and both group boxes as a whole, so every
        /// setting inside them is editable only while the module is enabled.
        /// </summary>
        void chkModuleEnabled_CheckedChanged(object sender, EventArgs e) {
            splitContainer1.Enabled = this.chkModuleEnabled.Checked;
            gbGeneral.Enabled = this.chkModuleEnabled.Checked;
            gbLimitations.Enabled = this.chkModuleEnabled.Checked;            
            DataChanged();
        }

        #region General
        void rbShowOnlyCurrentRange_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
            // A radio change fires on both the button being cleared and the one being set, so each
            // of these handlers recomputes the union checkbox state from all radios rather than
            // from the sender alone.
            chkUnionPrevAndCurrent.Enabled = this.rbShowAllRanges.Checked || this.rbShowCurrentAndPreviousRanges.Checked || this.rbShowAllPrevAndOnNext.Checked;
        }

        void rbShowCurrentAndPreviousRanges_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
            chkUnionPrevAndCurrent.Enabled = this.rbShowAllRanges.Checked || this.rbShowCurrentAndPreviousRanges.Checked || this.rbShowAllPrevAndOnNext.Checked;
        }

        void rbShowAllRanges_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
            chkUnionPrevAndCurrent.Enabled = this.rbShowAllRanges.Checked || this.rbShowCurrentAndPreviousRanges.Checked || this.rbShowAllPrevAndOnNext.Checked;
        }        
        #endregion

        #region Limitations

        /// <summary>
        /// Rebuilds the account group list from the business core and checks each group whose
        /// UniqueID appears in selected. A null selected leaves every group unchecked. For example,
        /// selected = {"X"} checks only the group whose UniqueID is "X". BeginUpdate and EndUpdate
        /// hold back repainting while the list is refilled.
        /// </summary>
        void fillAccountGroupsInList(string[] selected) {
            chklAccountGroups.BeginUpdate();
            chklAccountGroups.Items.Clear();
            AccountGroupCollection accountGroups = InstanceInfo.Infrastructure.BusinessCore.GetAccountGroups();
            for (int i = 0; i < accountGroups.Count; i++) {
                AccountGroup ag = accountGroups[i];
                // Dealer (price/discount) groups are never offered in the list.
                if (ag.Type == (int)AccountGroup.EnumAccountGroupType.PRICEACCOUNT)
                    continue;

                int index = chklAccountGroups.Items.Add(ag);

                if (selected == null || Array.IndexOf<string>(selected, ag.UniqueID) == -1)
                {
                    chklAccountGroups.SetItemChecked(index, false);
                }
                else
                    chklAccountGroups.SetItemChecked(index, true);
            }
            chklAccountGroups.EndUpdate();
        }

        /// <summary>
        /// Maps UIDs to display names. A UID with no matching group is skipped, so the result can
        /// be shorter than the input. groups must not be null, because foreach over null throws.
        /// </summary>
        List<string> getAccountGroupNames(string[] groups) {
            List<string> names = new List<string>();
            foreach (string UIDgroup in groups) {
                AccountGroup ag = InstanceInfo.Infrastructure.BusinessCore.GetAccountGroup(UIDgroup);
                if (ag != null)
                    names.Add(ag.Name);
            }
            return names;
        }

        /// <summary>
        /// Returns the UniqueIDs of the checked groups in CheckedItems order. Only AccountGroup
        /// instances are added by fillAccountGroupsInList, so the cast is expected to succeed.
        /// </summary>
        List<string> acceptAccountGroupUIDS() {
            List<string> list = new List<string>();
            for (int i = 0; i < this.chklAccountGroups.CheckedItems.Count; i++) {
                AccountGroup ag = this.chklAccountGroups.CheckedItems[i] as AccountGroup;
                list.Add(ag.UniqueID);
            }
            return list;
        }        

        bool asBool(object value) {
            return asBool(value, false);
        }

        /// <summary>
        /// Strings "1" and "0" and a case-insensitive "True" or "False" are decided directly.
        /// Anything else goes to Convert.ToBoolean, and any exception returns defValue. For
        /// example, the integer 2 gives true, while "yes" makes Convert throw a FormatException and
        /// yields defValue.
        /// </summary>
        bool asBool(object value, bool defValue) {
            if (value == null)
                return defValue;

            try {
                if (value is string) {
                    String sv = value.ToString();
                    if (sv == "1" || sv.ToUpper() == System.Boolean.TrueString.ToUpper())
                        return true;

                    if (sv == "0" || sv.ToUpper() == System.Boolean.FalseString.ToUpper())
                        return false;
                }

                return Convert.ToBoolean(value);
            }
            catch {
                return defValue;
            }
        }

        /// <summary>
        /// double.MinValue serves as the default result when no value can be read.
        /// </summary>
        double asDouble(object value) {
            return asDouble(value, double.MinValue);
        }

        double asDouble(object value, double defValue) {
            if (value == null)
                return defValue;
            if (value is double) {
                return (double)value;
            }
            if (value is string) {
                String sv = value.ToString();
                double dValue;
                if (double.TryParse(sv, out dValue))
                    return dValue;
            }

            try {
                return Convert.ToDouble(value);
            }
            catch {
                return defValue;
            }
        }

        private void chklAccountGroups_Format(object sender, ListControlConvertEventArgs e)
        {
            // Items that are not AccountGroup keep their default text.
            AccountGroup ag = e.ListItem as AccountGroup;
            if (ag != null)
                e.Value = ag.Name;
        }

        private void btnDropDownGroups_Click(object sender, EventArgs e)
        {
            PKPopup popup = new PKPopup(this.chklAccountGroups);
            popup.Show(this.lblGroupNames);
        }

        private void chklAccountGroups_ItemCheck(object sender, ItemCheckEventArgs e) {
            // ItemCheck fires before the new check state is applied, so CheckedItems still
            // reflects the old state here. BeginInvoke posts the real work to run after the change
            // is committed. While events are disabled, nothing runs, not even DataChanged.
            if (eventsDisabled()) return;
            this.BeginInvoke(new Action<ItemCheckEventArgs>(chklAccountGroups_ItemChecked), e);
        }

        /// <summary>
        /// Rebuilds the label from every checked group's Name rather than applying the single
        /// change; the event argument is not used.
        /// </summary>
        private void chklAccountGroups_ItemChecked(ItemCheckEventArgs e) {
            List<string> list = new List<string>();
            for (int i = 0; i < this.chklAccountGroups.CheckedItems.Count; i++) {
                AccountGroup ag = this.chklAccountGroups.CheckedItems[i] as AccountGroup;
                list.Add(ag.Name);
            }

            this.lblGroupNames.Text = string.Join(", ", list);
            DataChanged();
        }

        private void chkOnlyForMarkedProducts_CheckedChanged(object sender, EventArgs e) {
            // The enabling-sign combo is usable only while its checkbox is checked. The
            // disabling-sign combo and the two discount numerics below follow the same pattern.
            this.cbEnablingSign.Enabled = this.chkOnlyForMarkedProducts.Checked;
            DataChanged();
        }

        private void chkDisableForMarkedProducts_CheckedChanged(object sender, EventArgs e) {
            this.cbDisablingSign.Enabled = this.chkDisableForMarkedProducts.Checked;
            DataChanged();
        }

        private void chkDisableForProductsWithDiscount_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
            this.numMaxProductDiscount.Enabled = this.chkDisableForProductsWithDiscount.Checked;
        }

        private void cbEnablingSign_SelectedIndexChanged(object sender, EventArgs e) {
            DataChanged();
        }

        private void dbDisablingSign_SelectedIndexChanged(object sender, EventArgs e) {
            DataChanged();
        }

        private void numMaxProductDiscount_ValueChanged(object sender, EventArgs e) {
            DataChanged();
        }

        private void chkDisableForDealers_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
        }

        private void chkDisableForCustomersWithDiscount_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
            this.numMaxPersonalDiscount.Enabled = this.chkDisableForCustomersWithDiscount.Checked;
        }

        #region Formatting of combobox used for flags
        private void cbComboSign_Format(object sender, ListControlConvertEventArgs e) {
            try {
                // A failed cast or name lookup is logged instead of thrown, so the item keeps its
                // default text.
                ProductFlag flag = (ProductFlag)e.ListItem;
                e.Value = getFlagName(flag);
            }
            catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex,InstanceInfo.Infrastructure);
            }
        }        
        #endregion

        #endregion

        #region Text
        private void tagGroupControl1_OnValueChanged(object sender, EventArgs e) {
            DataChanged();
        }

        private void textGroupControl1_DataChangedEvent(object sender) {
            // Records that texts were edited, and sets this flag before DataChanged runs.
            _isTextsChange = true;
            DataChanged();
        }
        #endregion

        private void btnSelectLevel_Click(object sender, EventArgs e) {
            selectCategory();
        }

        void selectCategory() {
            // The selector is fetched through the inter-module invoker by module name and method
            // name. The dialog opens on the range's current level. A null result (no choice)
            // leaves the range unchanged and raises no DataChanged.
            ICategorySelector categorySelector = (ICategorySelector)InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Categories", "GetCategorySelect");
            Level current = _selectedRange.Level;
            Level selected = categorySelector.ShowDialog(null, current, null);
            if (selected != null) {
                this.setLevel(selected);
                this.DataChanged();
            }
        }

        /// <summary>
        /// level must not be null, because its Name is read for the edit box.
        /// </summary>
        void setLevel(Level level) {
            _selectedRange.Level = level;
            this.leCategory.Text = level.Name;
        }

        private void numAutoProductsCount_ValueChanged(object sender, EventArgs e) {
            // Math.Round uses round-half-to-even by default, so 2.5 becomes 2 and 3.5 becomes 4
            // before the int cast. Unlike the list handlers, DataChanged runs even when events are
            // disabled.
            if (!eventsDisabled())
                this._selectedRange.MaxCount = (int)Math.Round(numAutoProductsCount.Value);            
            DataChanged();
        }

        private void chkAutoIncludeForbidden_CheckedChanged(object sender, EventArgs e) {
            if (!eventsDisabled())
                this._selectedRange.IncludeForbidden = chkAutoIncludeForbidden.Checked;
            DataChanged();
        }

        private void chkAutoIncludeHidden_CheckedChanged(object sender, EventArgs e) {
            if (!eventsDisabled())
                this._selectedRange.IncludeHidden = chkAutoIncludeHidden.Checked;
            DataChanged();
        }

        private void chkAutoRandom_CheckedChanged(object sender, EventArgs e) {
            if (!eventsDisabled())
                this._selectedRange.Random = this.chkAutoRandom.Checked;
            DataChanged();
        }

        private void leCategory_Cleared(object sender, EventArgs e) {
            // Clearing the category edit removes the level from the range, so the range is no
            // longer tied to a category.
            if (!eventsDisabled())
                _selectedRange.Level = null;
            DataChanged();
        }

        private void cbAutoOrdering_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled()) {
                // The ordering name comes from the combo index. Index 0 alone also marks the
                // ordering as descending, and any other index sets IsDesc to false.
                _selectedRange.Ordering = getOrderingNameByComboIndex(cbAutoOrdering.SelectedIndex);
                _selectedRange.IsDesc = (cbAutoOrdering.SelectedIndex == 0);
            }
            DataChanged();
        }

        private void cbSelectionType_Format(object sender, ListControlConvertEventArgs e) {
            // Enum values are replaced with localized text looked up under the key
            // "SelectionType." plus the value's name; other values keep their default text.
            if (e.Value is OrderGiftRange.EnumOrderGiftSelection)
                e.Value = getText("SelectionType." + e.Value.ToString());
        }

        private void cbSelectionType_SelectedIndexChanged(object sender, EventArgs e) {
            if (!eventsDisabled()) {
                // This is the one range handler here that checks _selectedRange for null.
                // showSelectedRange then runs even with no range, to refresh the panel for the
                // chosen selection type.
                if (_selectedRange != null)
                    _selectedRange.SelectionType = (OrderGiftRange.EnumOrderGiftSelection)cbSelectionType.SelectedItem;
                showSelectedRange();
            }
            DataChanged();
        }

        private void numAutoMinPrice_TextChanged(object sender, EventArgs e) {
        }

        private void numAutoMinPrice_OnValueChanged(object sender, EventArgs e) {
            // The control's value is cast to double and stored as the minimum price with VAT; the
            // maximum price handler below works the same way.
            if(!eventsDisabled())
                _selectedRange.MinProductPriceWithVat = (double)numAutoMinPrice.Value;
            DataChanged();
        }

        private void numAutoMaxPrice_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled())
                _selectedRange.MaxProductPriceWithVat = (double)numAutoMaxPrice.Value;
            DataChanged();
        }

        private void chkUnionPrevAndCurrent_CheckedChanged(object sender, EventArgs e) {
            DataChanged();
        }

        private void chklProductSignsNotInLimit_ItemCheck(object sender, ItemCheckEventArgs e) {
            if (eventsDisabled())  return;
            // The work is deferred with BeginInvoke for the same reason as in
            // chklAccountGroups_ItemCheck: CheckedItems is updated only after ItemCheck returns.
            this.BeginInvoke(new Action<ItemCheckEventArgs>(chklProductSignsNotInLimit_ItemChecked), e);
        }

        private void chklProductSignsNotInLimit_ItemChecked(ItemCheckEventArgs e) {
            string[] signs = acceptProductSigns(this.chklProductSignsNotInLimit);
            // Flags are stored as their ToString text joined by semicolons; for example, two
            // checked flags A and B give "A;B".
            _setting.ProductSignNotInLimit = string.Join(";", signs);
            this.lblProductSignsNotInLimit.Text = getSignListNames(signs);
            DataChanged();
        }

        /// <summary>
        /// Returns an array sized to the checked count, holding each checked item's ToString text
        /// in CheckedItems order. Every checked item must be a ProductFlag, or the cast throws.
        /// </summary>
        string[] acceptProductSigns(CheckedListBox list) {
            string[] signs = new string[list.CheckedItems.Count];
            for (int i = 0; i < list.CheckedItems.Count; i++) {
                ProductFlag pf = (ProductFlag)list.CheckedItems[i];
                signs[i] = pf.ToString();
            }
            return signs;
        }

        private void btnDropDownFlagsNotInLimit_Click(object sender, EventArgs e) {
            // The list is moved onto the label's position before being wrapped in the popup. The
            // popup is shown with an offset of minus the label height.
            this.chklProductSignsNotInLimit.Location = new System.Drawing.Point(this.lblProductSignsNotInLimit.Left, this.lblProductSignsNotInLimit.Top);
            PKPopup popup = new PKPopup(this.chklProductSignsNotInLimit);
            popup.Show(this.lblProductSignsNotInLimit, new System.Drawing.Point(0, -this.lblProductSignsNotInLimit.Height));
        }

        private void chklProductSignsNotInLimit_Format(object sender, ListControlConvertEventArgs e) {
            if (e.Value is ProductFlag) {
                e.Value = getFlagName((ProductFlag)e.Value);
            }
        }

        private void btnDropDownDisablingSigns_Click(object sender, EventArgs e) {
            this.chklDisablingSigns.Location = new System.Drawing.Point(this.lblDisablingSigns.Left, this.lblDisablingSigns.Top);
            PKPopup popup = new PKPopup(this.chklDisablingSigns);
            popup.Show(this.lblDisablingSigns, new System.Drawing.Point(0, -this.lblDisablingSigns.Height));
        }

        private void chklDisablingSigns_ItemCheck(object sender, ItemCheckEventArgs e) {

            if (eventsDisabled()) return;
            this.BeginInvoke(new Action<ItemCheckEventArgs>(chklDisablingSigns_ItemChecked), e);
        }

        private void chklDisablingSigns_ItemChecked(ItemCheckEventArgs e) {
            string[] signs = acceptProductSigns(this.chklDisablingSigns);
            this.lblDisablingSigns.Text = getSignListNames(signs);
            DataChanged();

            // Here DataChanged runs before the joined signs are stored in _setting, whereas the
            // not-in-limit handler stores first.
            _setting.DisablingSign = string.Join<string>(";", signs);
        }

        private void btnDropDownCustomersSelection_Click(object sender, EventArgs e) {
            this.chklManufacturersSelection.Location = new System.Drawing.Point(
                this.lblManufacturersSelection.Left, this.lblManufacturersSelection.Top + this.lblDisablingSigns.Height);
            PKPopup popup = new PKPopup(this.chklManufacturersSelection);
            popup.Show(this.lblManufacturersSelection);
        }

        private void chklManufacturersSelection_ItemCheck(object sender, ItemCheckEventArgs e) {

            if (eventsDisabled()) return;
            this.BeginInvoke(new Action<ItemCheckEventArgs>(chklManufacturersSelection_ItemChecked), e);            
        }

        private void chklManufacturersSelection_ItemChecked(ItemCheckEventArgs e) {
            // The stored UID list and the label text are each rebuilt from the current checked
            // manufacturers, after the deferred ItemCheck has committed the new state.
            this._setting.OnlyForManufacturers = this.getSelectedManufacturerUIDs();
            this.lblManufacturersSelection.Text = this.getStrSelectedManufacturerNames();
            DataChanged();
        }

        private void chklManufacturersSelection_Format(object sender, ListControlConvertEventArgs e) {
            // Manufacturer items show their Name; any other value keeps its default text.
            if (e.Value is Manufacturer) {
                Manufacturer man = e.Value as Manufacturer;
                if (man != null)
                    e.Value = man.Name;
            }

        }
        #endregion

        /// <summary>
        /// Disposes the designer's component container when disposing is true, then lets the base
        /// class release the control itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
