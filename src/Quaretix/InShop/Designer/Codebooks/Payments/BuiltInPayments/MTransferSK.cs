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
    /// Built-in mTransfer SK payment method with one optional service id field of exactly 8
    /// characters.
    /// </summary>
    public class MTransferSK : IPaymentInterface {

        #region Private members
        
        private EventHandler dataChanged;
        private DesignerInfrastructure infrastructure;
        private List<PaymentElement> paymentElements = null; 
        #endregion

        #region IPaymentInterface Members

        /// Událost ohlašující, že se změnily data k danému modulu
        public event EventHandler DataChanged {
            // Lock-free subscribe: retries Combine until no concurrent change slipped in between
            // the read and the swap.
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
            get {
                // Uses the same embedded logo as the CZ variant.
                return ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.mtransfer.png");
            }
        }

        /// Získání identifikátoru atributu ID platební metody v InShopu - to co se v InShopu vkládá do hidden fieldu zhruba takto                <input type="hidden" name="PAYMENT_ID" value="PAYPAL" />
        public string PaymentID { 
            get {
                // Stored as the PAYMENT_ID value in the shop; it has to differ from the CZ
                // variant's id.
                return "MTRANSFER-SK";
            }
        }

        public string PaymentFriendlyName {
            get {
                return "mTransfer SK (mBank)";
            }
        }

        /// Získání jednotlivých upřesňujících parametrů pro platební metodu
        public List<PaymentElement> PaymentElements {
            get {
                // Built once and cached; Infrastructure must be set before the first read.
                if (paymentElements == null) {
                    paymentElements = new List<PaymentElement>();
                    // int.MinValue is passed as the default value although the declared type is
                    // string.
                    paymentElements.Add(new PaymentElement("ServiceId", infrastructure.LanguageManager.GetString(3645), int.MinValue, typeof(string), false)); 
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
            // Relies on paymentElements having been built and on sender being an AVPropertyGrid;
            // otherwise the exception is only logged.
            try {
                // nastavení chování UI prvků
                for (int i = 0; i < paymentElements.Count; i++) {
                    // A CurrencyEdit is also handled as a TextBox here, so it gets left alignment
                    // before its number settings are cleared.
                    if (((AVPropertyGrid)sender).Items[i].Component is CurrencyEdit) {
                        ((TextBox)((AVPropertyGrid)sender).Items[i].Component).TextAlign = HorizontalAlignment.Left;
                        ((CurrencyEdit)((AVPropertyGrid)sender).Items[i].Component).IgnoreDecimalSeparator = true;
                        ((CurrencyEdit)((AVPropertyGrid)sender).Items[i].Component).NumberFormat = ((CurrencyEdit)((AVPropertyGrid)sender).Items[i].Component).TruncateNumberFormat = string.Empty;
                    }
                    if (((AVPropertyGrid)sender).Items[i].Component is TextBox) {
                        ((TextBox)((AVPropertyGrid)sender).Items[i].Component).TextAlign = HorizontalAlignment.Left;
                    }
                }

                ((TextBox)((AVPropertyGrid)sender).Items[0].Component).MaxLength = 8;
                ((TextBox)((AVPropertyGrid)sender).Items[0].Component).TextChanged += new EventHandler(ServiceId_TextChanged);
            } catch (Exception ex) {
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

        void ServiceId_TextChanged(object sender, EventArgs e) {
            try {
                if (sender is TextBox) {
                    TextBox tb = sender as TextBox;
                    // Exactly 8 characters shows green; shorter, including empty, shows salmon.
                    if (tb.Text.Length == 8) tb.BackColor = Color.LightGreen;
                    else tb.BackColor = Color.Salmon;                    
                }
            } catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        #endregion
    }
}
