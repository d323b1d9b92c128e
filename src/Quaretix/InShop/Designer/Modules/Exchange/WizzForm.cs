/*
 * Shows a modal wizard whose pages come from wizList one at a time in a filling panel, with a side
 * picture and Back, Next and Cancel buttons; WizardForm is a separate single-step OK/Cancel dialog
 * that hosts one user control. When the form loads, page 0 is shown. ShowPage docks the page
 * control, hands it the exchange data through LoadConfig, enables Back except on the first page
 * and labels Next as Finish on the last. Next asks the shown page to validate and then advances or
 * closes with OK. Cancel asks the page first and closes with Cancel only if it agrees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// A page of the import/export wizard.
    /// </summary>
    public interface IWizzardItem
    {
        /// <summary>
        /// ShowPage calls this every time the page is shown, also when returning to it with Back,
        /// always with the data object given to the WizzForm constructor.
        /// </summary>
        void LoadConfig(IExchangeData ExchangeData);
        /// <summary>
        /// Returning false keeps the current page shown; on the last page it also keeps the wizard
        /// from closing with OK.
        /// </summary>
        bool ValidateForm();
        void FillData();
        /// <summary>
        /// Returning false keeps the wizard open; true lets Cancel close it with
        /// DialogResult.Cancel.
        /// </summary>
        bool CancelAction();
    }

    /// <summary>
    /// Wizard over the pages in wizList; a page may insert or remove the pages after it while
    /// it is shown (Cursor is the shown page). Next validates the page, the last page finishes.
    /// </summary>
    public class WizzForm : Form
    {
        /// <summary>
        /// Each item must also be a Control, because ShowPage casts it to one. The list must be
        /// filled before the form loads.
        /// </summary>
        public List<IWizzardItem> wizList = new List<IWizzardItem>();
        /// <summary>
        /// Stays -1 until a page is shown; the Next and Cancel handlers check for it.
        /// </summary>
        private int cursor = -1;
        private IExchangeData data;
        private PictureBox pbPicture = new PictureBox();
        private Panel pnlPage = new Panel();
        private Button btnBack = new Button();
        private Button btnNext = new Button();
        private Button btnCancel = new Button();

        public WizzForm(IExchangeData data)
        {
            this.data = data;
            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            btnBack.SetBounds(250, 8, 75, 23);
            btnNext.SetBounds(331, 8, 75, 23);
            btnCancel.SetBounds(420, 8, 75, 23);
            foreach (Button button in new Button[] { btnBack, btnNext, btnCancel })
            {
                // Anchored to the top right, so the buttons keep their distance from the right
                // edge when the form is resized.
                button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                pnlButtons.Controls.Add(button);
            }
            btnBack.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("ExchangeWizard.btnBack");
            btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
            btnBack.Click += new EventHandler(btnBack_Click);
            btnNext.Click += new EventHandler(btnNext_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            pbPicture.Dock = DockStyle.Left;
            pbPicture.Width = 120;
            pnlPage.Dock = DockStyle.Fill;
            Controls.Add(pnlPage);
            Controls.Add(pbPicture);
            Controls.Add(pnlButtons);
            ClientSize = new Size(620, 420);
            StartPosition = FormStartPosition.CenterParent;
            // Showing the first page is deferred to Load so pages added after construction are
            // included; with an empty wizList ShowPage returns and the cursor stays -1.
            Load += delegate { ShowPage(0); };
        }

        public int Cursor
        {
            get { return cursor; }
        }

        public bool PictureVisible
        {
            get { return pbPicture.Visible; }
            set { pbPicture.Visible = value; }
        }

        public void ShowPage(int index)
        {
            // Out-of-range indexes are ignored; Back from the first page passes -1 and nothing
            // happens.
            if (index < 0 || index >= wizList.Count)
                return;
            cursor = index;
            Control page = (Control)wizList[index];
            // Only one page is hosted at a time, so the previous page is removed before the new
            // one is added.
            pnlPage.Controls.Clear();
            page.Dock = DockStyle.Fill;
            pnlPage.Controls.Add(page);
            wizList[index].LoadConfig(data);
            btnBack.Enabled = index > 0;
            // With three pages, index 2 gets the Finish text and the others get Next.
            btnNext.Text = index == wizList.Count - 1
                ? InstanceInfo.Infrastructure.LanguageManager.GetString("ExchangeWizard.btnFinish")
                : InstanceInfo.Infrastructure.LanguageManager.GetString("ExchangeWizard.btnNext");
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // A page that fails validation stays shown; with no page shown the click is ignored.
            if (cursor < 0 || !wizList[cursor].ValidateForm())
                return;
            if (cursor == wizList.Count - 1)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
                ShowPage(cursor + 1);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            ShowPage(cursor - 1);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Before any page is shown, Cancel closes without asking a page.
            if (cursor >= 0 && !wizList[cursor].CancelAction())
                return;
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }

    /// <summary>
    /// One step of a wizard as a form: it shows UserControl and carries WizzardData.
    /// </summary>
    public class WizardForm : Form
    {
        private UserControl userControl;
        private Panel pnlClient = new Panel();

        public WizardForm()
        {
            Panel pnlButtons = new Panel();
            Button btnOK = new Button();
            Button btnCancel = new Button();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            btnOK.SetBounds(331, 8, 75, 23);
            btnCancel.SetBounds(420, 8, 75, 23);
            btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // With DialogResult set on the buttons, a click closes the modal dialog with that
            // result, so no click handlers are needed.
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_OK);
            btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            pnlClient.Dock = DockStyle.Fill;
            Controls.Add(pnlClient);
            Controls.Add(pnlButtons);
            // Enter and Esc act as OK and Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The form itself never reads or writes this; it only carries the value for the code that
        /// shows the form.
        /// </summary>
        public object WizzardData;

        public UserControl UserControl
        {
            get { return userControl; }
            set
            {
                // The previous control is removed first so only one is hosted; assigning null
                // leaves the panel empty.
                pnlClient.Controls.Clear();
                userControl = value;
                if (value != null)
                    pnlClient.Controls.Add(value);
            }
        }
    }
}
