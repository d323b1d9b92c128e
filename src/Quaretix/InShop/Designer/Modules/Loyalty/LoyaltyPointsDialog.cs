/*
 * Shows a small fixed dialog with a points field and a remark box, and passes both to the
 * subclass's apply override for the account IDs given to the constructor. Pressing OK or Enter
 * calls apply and closes the dialog with OK only if apply returns without throwing. Any
 * exception's message is shown in a message box and the dialog stays open for another try. Cancel
 * or Escape closes it without calling apply.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Loyalty
{
    /// <summary>
    /// Dialog asking for points and a remark, then applying them to the given loyalty accounts
    /// (makeDeposits, setValues).
    /// </summary>
    public abstract class LoyaltyPointsDialog : Form
    {
        /// <summary>
        /// Every apply call targets this same array, which is kept by reference as the caller
        /// passed it.
        /// </summary>
        protected string[] _UniqueIDs;
        protected LoyaltyConnector _LoyaltyConnector;
        private NumericUpDown nudValue = new NumericUpDown();
        private TextBox tbRemark = new TextBox();

        protected LoyaltyPointsDialog(string[] uniqueIDs, LoyaltyConnector loyaltyConnector, string caption)
        {
            _UniqueIDs = uniqueIDs;
            _LoyaltyConnector = loyaltyConnector;

            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 130);

            Label lblValue = new Label();
            lblValue.Text = "Points:";
            lblValue.SetBounds(10, 14, 80, 20);
            nudValue.SetBounds(100, 10, 210, 20);
            // The range spans the whole decimal type, so negative amounts can be entered; the
            // value is converted to double only when OK is pressed.
            nudValue.DecimalPlaces = 2;
            nudValue.Maximum = decimal.MaxValue;
            nudValue.Minimum = decimal.MinValue;

            Label lblRemark = new Label();
            lblRemark.Text = "Remark:";
            lblRemark.SetBounds(10, 44, 80, 20);
            tbRemark.SetBounds(100, 40, 210, 20);

            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.SetBounds(154, 95, 75, 25);
            // OK gets a click handler instead of a DialogResult, so the dialog does not close
            // before apply has succeeded.
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(235, 95, 75, 25);

            Controls.AddRange(new Control[] { lblValue, nudValue, lblRemark, tbRemark, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // DialogResult is set only after apply returns, so an exception skips it and the
                // modal dialog stays open.
                apply((double)nudValue.Value, tbRemark.Text);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Performs the account change with the entered value and remark; a thrown exception's
        /// message is what the user sees.
        /// </summary>
        protected abstract void apply(double value, string remark);
    }
}
