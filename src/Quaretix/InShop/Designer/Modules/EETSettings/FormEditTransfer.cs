using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// Lets the user check and change the values of a sale report sent by hand before it goes.
    /// </summary>
    public class FormEditTransfer : Form
    {
        private CustomTransferData transferData;
        private NumericUpDown numPaidAmount;
        private CheckBox cbUseVATData;
        private NumericUpDown numAmountVAT1;
        private NumericUpDown numAmountVAT2;
        private NumericUpDown numAmountVAT3;
        private NumericUpDown numAmountNoVAT;
        private ComboBox cbReason;
        private int nextTop = 12;

        public FormEditTransfer()
        {
            Text = "Hlášení o tržbě";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            numPaidAmount = addNumber("Celková částka");
            cbUseVATData = new CheckBox();
            cbUseVATData.Text = "Rozpis podle sazeb DPH";
            cbUseVATData.SetBounds(170, nextTop, 200, 20);
            cbUseVATData.CheckedChanged += delegate(object sender, EventArgs e) { updateEnabled(); };
            Controls.Add(cbUseVATData);
            nextTop += 26;
            numAmountVAT1 = addNumber("Základ - základní sazba");
            numAmountVAT2 = addNumber("Základ - 1. snížená sazba");
            numAmountVAT3 = addNumber("Základ - 2. snížená sazba");
            numAmountNoVAT = addNumber("Osvobozeno od DPH");

            Label lblReason = new Label();
            lblReason.Text = "Důvod";
            lblReason.SetBounds(12, nextTop + 3, 150, 20);
            cbReason = new ComboBox();
            cbReason.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (object reason in Enum.GetValues(typeof(EnumEetTransferReason)))
                cbReason.Items.Add(reason);
            cbReason.SetBounds(170, nextTop, 200, 21);
            Controls.Add(lblReason);
            Controls.Add(cbReason);
            nextTop += 34;

            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(214, nextTop, 75, 23);
            btnOK.Click += delegate(object sender, EventArgs e) { acceptData(); };
            Button btnCancel = new Button();
            btnCancel.Text = "Storno";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(295, nextTop, 75, 23);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(384, nextTop + 35);
        }

        private NumericUpDown addNumber(string caption)
        {
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(12, nextTop + 3, 150, 20);
            NumericUpDown number = new NumericUpDown();
            number.DecimalPlaces = 2;
            number.Minimum = -100000000;
            number.Maximum = 100000000;
            number.ThousandsSeparator = true;
            number.SetBounds(170, nextTop, 200, 20);
            Controls.Add(label);
            Controls.Add(number);
            nextTop += 26;
            return number;
        }

        public CustomTransferData TransferData
        {
            get { return transferData; }
            set
            {
                transferData = value;
                numPaidAmount.Value = (decimal)Math.Round(transferData.NewPaidAmount, 2);
                cbUseVATData.Checked = transferData.UseVATData;
                numAmountVAT1.Value = (decimal)Math.Round(transferData.AmountVAT1, 2);
                numAmountVAT2.Value = (decimal)Math.Round(transferData.AmountVAT2, 2);
                numAmountVAT3.Value = (decimal)Math.Round(transferData.AmountVAT3, 2);
                numAmountNoVAT.Value = (decimal)Math.Round(transferData.AmountNoVAT, 2);
                cbReason.SelectedItem = transferData.Reason;
                updateEnabled();
            }
        }

        private void updateEnabled()
        {
            numAmountVAT1.Enabled = numAmountVAT2.Enabled = numAmountVAT3.Enabled = numAmountNoVAT.Enabled = cbUseVATData.Checked;
        }

        private void acceptData()
        {
            transferData.NewPaidAmount = (double)numPaidAmount.Value;
            transferData.UseVATData = cbUseVATData.Checked;
            transferData.AmountVAT1 = (double)numAmountVAT1.Value;
            transferData.AmountVAT2 = (double)numAmountVAT2.Value;
            transferData.AmountVAT3 = (double)numAmountVAT3.Value;
            transferData.AmountNoVAT = (double)numAmountNoVAT.Value;
            if (cbReason.SelectedItem != null)
                transferData.Reason = (EnumEetTransferReason)cbReason.SelectedItem;
        }
    }
}
