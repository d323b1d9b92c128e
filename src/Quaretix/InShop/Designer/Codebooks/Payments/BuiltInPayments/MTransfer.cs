using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using System.Drawing;
using Quaretix.Utils;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks.Payments.BuiltInPayments {
    /// <summary>
    /// Built-in mTransfer CZ payment method: two required account fields of exactly 29 characters,
    /// plus an optional token and variables field.
    /// </summary>
    public class MTransfer : IPaymentInterface {

        #region Private members
        
        private EventHandler dataChanged;
        private DesignerInfrastructure infrastructure;
        private List<PaymentElement> paymentElements = null; 
        #endregion

        #region IPaymentInterface Members

        /// Událost ohlašující, že se změnily data k danému modulu
        public event EventHandler DataChanged {
            // Lock-free subscribe: retries Combine until no other thread has replaced the delegate
            // in between, so concurrent add/remove calls never lose a handler.
            add { EventHandler handler_post; EventHandler handler_pre; do { handler_pre = dataChanged; handler_post = (EventHandler)System.Delegate.Combine(handler_pre, value); } while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref dataChanged, handler_post, handler_pre) != handler_pre); }
            remove { EventHandler handler_post; EventHandler handler_pre; do { handler_pre = dataChanged; handler_post = (EventHandler)System.Delegate.Remove(handler_pre, value); } while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref dataChanged, handler_post, handler_pre) != handler_pre); }
        }
        /// Aktuální infrastruktura designeru
        public DesignerInfrastructure Infrastructure {
            get { return infrastructure; }
            set {
                infrastructure = value;
            }
        }

        /// Získání loga platební metody
        public Image PaymetLogo {
            // The logo is loaded from an embedded resource by its full manifest name, so renaming
            // or moving the png breaks this lookup.
            get {
                return ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.mtransfer.png");
            }
        }

        /// Získání identifikátoru atributu ID platební metody v InShopu - to co se v InShopu vkládá do hidden fieldu zhruba takto                <input type="hidden" name="PAYMENT_ID" value="PAYPAL" />
        public string PaymentID { 
            // Stored as the PAYMENT_ID value in the shop, so changing it detaches existing
            // configurations of this method.
            get {
                return "MTRANSFER-CZ";
            }
        }

        public string PaymentFriendlyName {
            get {
                return "mTransfer CZ (mBank)";
            }
        }

        /// Získání jednotlivých upřesňujících parametrů pro platební metodu
        public List<PaymentElement> PaymentElements {
            get {
                // Built once and cached; requires Infrastructure to be set first, otherwise the
                // LanguageManager access throws.
                if (paymentElements == null) {
                    paymentElements = new List<PaymentElement>();
                    // The order of elements fixes the grid indexes used in AfterComponentsCreated:
                    // 0 is CustomerAcc and 2 is RecieverAcc.
                    paymentElements.Add(new PaymentElement("CustomerAcc", infrastructure.LanguageManager.GetString(3600), string.Empty, typeof(string), true));
                    paymentElements.Add(new PaymentElement("CustomerAccToken", infrastructure.LanguageManager.GetString(3601), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("RecieverAcc", infrastructure.LanguageManager.GetString(3599), string.Empty, typeof(string), true));                    
                    paymentElements.Add(new PaymentElement("Variables", infrastructure.LanguageManager.GetString(3643), string.Empty, typeof(string), false));
                }
                return paymentElements;
            }
        }

        /// Událost po kliknutí na tlačítko (pro speciální činnosti, například změnu barvy, fontu, atp.)
        public bool OnButtonClick(int elementIndex) {
            return false;
        }

        /// Událost po vytvoření komponent
        public void AfterComponentsCreated(object sender) {
            // Expects PaymentElements to have been read already and sender to be the
            // AVPropertyGrid built from it; otherwise the exception is only logged.
            try {
                // nastavení chování UI prvků
                for (int i = 0; i < paymentElements.Count; i++) {
                    if (((AVPropertyGrid)sender).Items[i].Component is TextBox) {
                        ((TextBox)((AVPropertyGrid)sender).Items[i].Component).TextAlign = HorizontalAlignment.Left;
                    }
                    // Both checks run independently, so a CurrencyEdit that is also a TextBox gets
                    // the alignment and the number settings.
                    if (((AVPropertyGrid)sender).Items[i].Component is CurrencyEdit) {
                        ((CurrencyEdit)((AVPropertyGrid)sender).Items[i].Component).IgnoreDecimalSeparator = true;
                        ((CurrencyEdit)((AVPropertyGrid)sender).Items[i].Component).NumberFormat = ((CurrencyEdit)((AVPropertyGrid)sender).Items[i].Component).TruncateNumberFormat = string.Empty;
                    }
                }

                ((TextBox)((AVPropertyGrid)sender).Items[0].Component).MaxLength = 29;
                ((TextBox)((AVPropertyGrid)sender).Items[2].Component).MaxLength = 29;
                
                ((TextBox)((AVPropertyGrid)sender).Items[0].Component).TextChanged += new EventHandler(CustomerAcc_TextChanged);
                ((TextBox)((AVPropertyGrid)sender).Items[2].Component).TextChanged += new EventHandler(RecieverAcc_TextChanged);

            } catch (Exception ex) {
                // Failures are logged rather than rethrown, so the grid still appears, just
                // without length limits or coloring.
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// Událost namísto vykreslení komponent, musí zde být zadefinována vlastní výplň
        public void OnValueNeeded(PaymentElement element, PaymentsCodebookEdit codebook, ref object value) {            
        }

        /// Událost po nastavení nové hodnoty komponenty, je možné zde provést nějakou změnu v komponentě
        public void OnSettingNewValue(PaymentElement element, PaymentsCodebookEdit codebook, ref object value) {            
        }

        /// Událost pro ukázání okna pro editace platební metody, pokud vrací ShowFormButton true
        public void ShowPaymentForm(PaymentsCodebookEdit codebook) {
        }

        /// Zda se v dané platební metodě mají zobrazit tlačítko pro volbu dalších parametrů platební metody
        public bool ShowFormButton {
            get { return false; }
        }

        /// Přidání vlastního prostoru do TabControlu ve formuláři (dojde k volání pouze pokud existuje použití nějakého platebního modulu)
        public void AddOnTabControl(TabControl tabControl) {
        }

        // uložení dat
        public void SaveData() {
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Green only at exactly 29 characters; any other length, including empty, shows salmon.
        /// MaxLength 29 prevents longer input.
        /// </summary>
        void CustomerAcc_TextChanged(object sender, EventArgs e) {
            try {
                if (sender is TextBox) {
                    if (((TextBox)sender).Text.Length == 29) ((TextBox)sender).BackColor = Color.LightGreen;
                        else ((TextBox)sender).BackColor = Color.Salmon;
                }

            } catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// Same 29-character rule as CustomerAcc, attached to grid item 2.
        /// </summary>
        void RecieverAcc_TextChanged(object sender, EventArgs e) {
            try {
                if (sender is TextBox) {
                    if (((TextBox)sender).Text.Length == 29) ((TextBox)sender).BackColor = Color.LightGreen;
                    else ((TextBox)sender).BackColor = Color.Salmon;
                }

            } catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }
        #endregion
    }
}
