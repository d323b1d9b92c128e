/*
 * Lets the user pick a currency for a tag property and exposes the pick as its currency code. The
 * selected Currency object is the real state, and the read-only text box only shows its name. That
 * state is set through TagValue, set from the currencies codebook dialog, or cleared with
 * Backspace or Delete. IsDefault stays true after SetDefault until the user changes the selection.
 * The eventDisabled flag stops programmatic text changes from clearing IsDefault.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
    public partial class TagValueEditControlCurrencyCode : UserControl, ITagValueEditControl
    {
        Quaretix.InShop.LayoutModule.TagProperties tagProperty;

        bool eventDisabled = false;
        private bool _IsDefault = false;

        public TagValueEditControlCurrencyCode()
        {
            InitializeComponent();
        }

        public object TagValue
        {
            get
            {
                return getCurrencyCode();
            }
            set
            {
                // Throws if the value is not a string; a null code is passed on to GetCurrency.
                String code = (String)value;
                // Suppresses the TextChanged handler so that loading a value does not clear
                // IsDefault. The finally block resets the flag even when the lookup throws.
                eventDisabled = true;
                try
                {
                setSelectedCurrency(code);
                }
                finally
                {
                    eventDisabled = false;
                }
            }
        }

        private void setSelectedCurrency(String code)
        {
            Currency currency = InstanceInfo.Infrastructure.BusinessCore.GetCurrency(code);
            _selectedCurrency = currency;
            // When no currency matches, the selection becomes null but the text box keeps the
            // previous name.
            if (_selectedCurrency != null)
                tbValue.Text = _selectedCurrency.Name;
        }

        private String getCurrencyCode()
        {
            // TagValue is null whenever nothing is selected.
            if (_selectedCurrency == null)
                return null;
            else
                return _selectedCurrency.Code;
        }

        /// <summary>
        /// Vlastnost reprezentovaná tímto controlem
        /// </summary>
        public Quaretix.InShop.LayoutModule.TagProperties TagProperty
        {
            get { return tagProperty; }
            set { tagProperty = value; }
        }

        Currency _selectedCurrency = null;

        public Currency SelectedCurrency
        {
            get { return _selectedCurrency; }
        }

        private void tbValue_Leave(object sender, EventArgs e)
        {
        }

        public bool IsDefault
        {
            get { return _IsDefault; }
        }

        public void SetDefault()
        {
            _IsDefault = true;
            eventDisabled = true;
            // The setter casts to string, so DefaultValue must hold a string or null.
            TagValue = tagProperty.DefaultValue;
            eventDisabled = false;
        }

        private void tbValue_TextChanged(object sender, EventArgs e)
        {
            if (!eventDisabled)
                _IsDefault = false;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            CodebookParameter focusObject = null;
            // Passes the current currency's key so the codebook opens with that currency focused.
            if (_selectedCurrency != null)
                focusObject = new CodebookParameter("SelectedPrimaryKey", _selectedCurrency.IDCurrency);

            List<Quaretix.InShop.BusinessLayer.BaseBusinessObject> selectedItems = CodebookHelper.ShowCodebookForSelection(
                false,
                new CurrenciesCodebook(),
                InstanceInfo.Infrastructure,
                null,
                ParentForm,
                focusObject);
            // Only the first selected item is used. An empty or null result changes nothing, while
            // a non-Currency item still clears IsDefault.
            if (selectedItems != null && selectedItems.Count > 0)
            {
                Currency cc = selectedItems[0] as Currency;
                if (cc != null)
                {
                    _selectedCurrency = cc;
                    tbValue.Text = _selectedCurrency.Name;
                }
                _IsDefault = false;
            }
        }

        private void tbValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character code 8 is Backspace. The text box is read-only, so this handler and the
            // Delete handler below are the only ways to clear the selection by keyboard.
            if (e.KeyChar == 8)
            {
                _selectedCurrency = null;
                tbValue.Text = String.Empty;
                _IsDefault = false;
            }
        }

        private void tbValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                _selectedCurrency = null;
                tbValue.Text = String.Empty;
                _IsDefault = false;
            }
        }



    }
}
