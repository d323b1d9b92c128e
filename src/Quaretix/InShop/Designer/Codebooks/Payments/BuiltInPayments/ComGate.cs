/*
 * Connects the ComGate payment method to the payments codebook editor. It supplies the method's
 * identity, logo and a lazily built list of configurable fields with localized labels. When the
 * referrer domain is empty, it fills it from the shop's connection settings. It hooks the editor's
 * minimum-price box to warn about and highlight amounts below the allowed threshold, and it opens
 * an HTML configuration page in a modal form. Infrastructure must be assigned before labels are
 * built or any method runs, because nearly every member reads it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Codebooks.Payments.BuiltInPayments
{
    public class ComGate : IPaymentInterface
    {
        /// <summary>
        /// Lowest order price the minimum-price box may hold. For example, 9.5 turns the box salmon
        /// and 10 turns it white.
        /// </summary>
        private const double MINALLOWEDPRICE = 10;
        /// <summary>
        /// Records whether the Leave handler has already been attached to the minimum-price box.
        /// Without it, each call to AfterComponentsCreated would attach another handler and show
        /// duplicate warnings.
        /// </summary>
        private bool eventLeaveCreated = false;

        private const string EmailPattern = @"^[a-zA-Z][\w\.-]*@[a-zA-Z0-9][\w\.-]*\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";

        private List<PaymentElement> paymentElements;

        private DesignerInfrastructure infrastructure;

        public Quaretix.InShop.Designer.Modules.DesignerInfrastructure Infrastructure
        {
            get { return this.infrastructure; }
            set { this.infrastructure = value; }
        }

        public Image PaymetLogo
        {
            get
            {
                return Quaretix.Utils.ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.COMGATE.png");
            }
        }

        public string PaymentID
        {
            get
            {
                return "COMGATE";
            }
        }

        public string PaymentFriendlyName
        {
            get
            {
                return "ComGate";
            }
        }

        public List<PaymentElement> PaymentElements
        {
            get
            {
                // The list is built on first access and cached, so labels keep the language active
                // at that moment. This first access throws if Infrastructure is still null.
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    paymentElements.Add(new PaymentElement("shopidentity", getText("shopidentity") + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("password", getText("password") + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("referrerdomain", getText("referrerdomain") + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("test", infrastructure.LanguageManager.GetString(1008) + ":", false, typeof(bool), false));
                    // For list elements, the value is the array of choices offered to the user
                    // rather than a default.
                    paymentElements.Add(new PaymentElement("countryselection", getText("countrySelection") + ":", new string[] { "Podle země zákazníka", "Česko", "Slovensko" }, typeof(string[]), false));
                    paymentElements.Add(new PaymentElement("refidas", getText("RefIdAsLabel") + ":", new string[] { "Unikátní variabilní symbol", "Číslo dokumentu objednávky" }, typeof(string[]), false));
                }
                return paymentElements;
            }
        }

        private string getText(string key)
        {
            // Localization keys are namespaced, so "password" is looked up as
            // "Payments.Comgate.password".
            return infrastructure.LanguageManager.GetString("Payments.Comgate." + key);
        }

        /// <summary>
        /// No element reacts to button clicks, so false is returned for every index.
        /// </summary>
        public bool OnButtonClick(int elementIndex)
        {
            return false;
        }

        public void AfterComponentsCreated(Object sender)
        {
            try
            {
                // Only property-grid senders are handled; any other sender is ignored without
                // error.
                if (sender is AVPropertyGrid)
                {
                    AVPropertyGrid sen = sender as AVPropertyGrid;

                    Form parentForm = sen.FindForm();
                    if (parentForm == null)
                        return;

                    // The search is recursive, so the show-form button is relabelled wherever it
                    // sits inside the parent form.
                    Control[] controls = parentForm.Controls.Find("btnShowForm", true);
                    if (controls != null && controls.Length > 0)
                    {
                        Button btnShowOps = controls[0] as Button;
                        btnShowOps.Text = getText("Button");
                    }

                    // This relies on the grid sitting exactly five parent levels below the
                    // codebook editor. If the layout differs, pce is null, and the following
                    // dereference throws into the catch below, where it is logged.
                    PaymentsCodebookEdit pce = sen.Parent.Parent.Parent.Parent.Parent as PaymentsCodebookEdit;

                    // The first call attaches the handler and shows the warning if needed. Later
                    // calls only recolour the box without a dialog.
                    if (!eventLeaveCreated)
                    {
                        pce.leMinPrice.Leave += new EventHandler(leMinPrice_Leave);
                        eventLeaveCreated = true;
                        checkMinPrice(pce.leMinPrice, true);
                    }
                    else
                        checkMinPrice(pce.leMinPrice, false);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void leMinPrice_Leave(Object sender, EventArgs e)
        {
            try
            {
                // The handler works only when raised by a currency edit; other senders are
                // ignored.
                if (sender is LabeledCurrencyEdit)
                {
                    LabeledCurrencyEdit lce = sender as LabeledCurrencyEdit;
                    checkMinPrice(lce, true);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// The background colour is always updated. showMessage only decides whether the warning
        /// dialog also appears.
        /// </summary>
        private void checkMinPrice(LabeledCurrencyEdit minPrice, Boolean showMessage)
        {
            if (minPrice.Value < MINALLOWEDPRICE)
            {
                if (showMessage)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(3668)
                                , getText("MinPriceWarning")
                                , MessageBoxButtons.OK
                                , MessageBoxIcon.Warning);
                }

                minPrice.BackColor = Color.LightSalmon;
            }
            else
                minPrice.BackColor = Color.White;
        }

        public void OnValueNeeded(PaymentElement element, PaymentsCodebookEdit codebook, ref Object value)
        {
            // The element name is matched case-insensitively, so "ReferrerDomain" is handled as
            // well.
            if (element.ValueName.ToLower().CompareTo("referrerdomain") == 0)
            {
                // Only an empty value is replaced. For warehouse index 2, the section
                // "Shop.Connection.2" is checked and its WWWAddress is read.
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    string iniKey = "Shop.Connection." + infrastructure.WarehouseIndex.ToString();
                    // The merchant value is stored only when the section exists, but the returned
                    // value is assigned from the config read in either case.
                    if (infrastructure.ConfigManager.SectionExists(iniKey))
                        codebook.SetPaymentMerchantValue("ReferrerDomain", infrastructure.ConfigManager.ReadValue(iniKey, "WWWAddress"));
                    value = infrastructure.ConfigManager.ReadValue(iniKey, "WWWAddress");
                }
            }
        }

        public void OnSettingNewValue(PaymentElement element, PaymentsCodebookEdit codebook, ref Object value)
        {

        }

        public void ShowPaymentForm(PaymentsCodebookEdit codebook)
        {
            try
            {
                PaymentForm paymentForm = new PaymentForm();

                // The scheme follows the shop's HTTPS setting and is passed with the stored
                // referrer domain to build the page address.
                string protocol = "http";
                if (infrastructure.ShopInfo.HTTPSIsEnabled)
                    protocol = "https";

                // The dialog opens only when the page loads successfully. It is modal and owned by
                // the codebook's parent form.
                if (paymentForm.InitPage("ComGateForm.html"
                                         , protocol
                                         , codebook.GetPaymentMerchantValue("referrerdomain")
                                         , infrastructure))
                {
                    paymentForm.Text = infrastructure.LanguageManager.GetString(2680);
                    paymentForm.ShowDialog(codebook.ParentForm);
                }

            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure, "3D Secure České spořitelny");
            }
        }

        public bool ShowFormButton
        {
            get { return true; }
        }

        public void AddOnTabControl(TabControl tabControl)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure, "ComGate");
            }
        }



        #region IDataEditorInterface Members

        public event EventHandler DataChanged;

        public void SaveData()
        {
        }

        #endregion

    }
}
