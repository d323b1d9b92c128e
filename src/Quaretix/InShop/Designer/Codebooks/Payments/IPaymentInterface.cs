using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks.Payments
{
    /// <summary>
    /// A payment gateway built into the Designer: its settings are edited as PaymentElements in
    /// the payment method editor.
    /// </summary>
    public interface IPaymentInterface
    {
        event EventHandler DataChanged;
        DesignerInfrastructure Infrastructure { get; set; }
        Image PaymetLogo { get; }
        string PaymentID { get; }
        string PaymentFriendlyName { get; }
        List<PaymentElement> PaymentElements { get; }
        bool ShowFormButton { get; }
        bool OnButtonClick(int elementIndex);
        void AfterComponentsCreated(object sender);
        void OnValueNeeded(PaymentElement element, PaymentsCodebookEdit codebook, ref object value);
        void OnSettingNewValue(PaymentElement element, PaymentsCodebookEdit codebook, ref object value);
        void ShowPaymentForm(PaymentsCodebookEdit codebook);
        void AddOnTabControl(TabControl tabControl);
        void SaveData();
    }

    /// <summary>
    /// One setting of a payment gateway, stored under ValueName with the payment method.
    /// </summary>
    public class PaymentElement
    {
        public string ValueName;
        public string Caption;
        public object DefaultValue;
        public Type ValueType;
        public bool Required;

        public PaymentElement(string valueName, string caption, object defaultValue, Type valueType, bool required)
        {
            ValueName = valueName;
            Caption = caption;
            DefaultValue = defaultValue;
            ValueType = valueType;
            Required = required;
        }
    }
}
