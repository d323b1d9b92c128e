/*
 * Registers a method-only Designer module whose invoker opens a modal dialog for naming ten own
 * product fields that share one prefix. The dialog reads the ten names from section OWNFIELD of
 * the SQL configuration and shows them in text boxes. On OK it writes them back trimmed and
 * applies the changes, while Cancel writes nothing. A failure while reading, writing or applying
 * is logged and shown in an error dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.AboutBox
{
    /// <summary>
    /// The Designer's customizing forms, called by name with "ShowCustomizeForm" (e.g. the names of
    /// the products' own signs); it has no tree item or panel of its own.
    /// </summary>
    public class AboutBox : MethodsOnlyModule
    {
        public override Guid ModuleUniqueID { get { return new Guid("{3a68e79d-bd21-4012-b3a2-ad715cb813db}"); } }
        public override string ModuleName { get { return "AboutBox"; } }
        public override DesignerModuleLayoutType LayoutType { get { return DesignerModuleLayoutType.SingleForm; } }

        protected override ModuleMethodInvoker CreateMethodInvoker()
        {
            return new MethodInvoker();
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// The own signs Sign1 to Sign10 of the products.
        /// </summary>
        private const int OWN_FIELD_COUNT = 10;

        /// <summary>
        /// "OwnFields-&lt;name&gt;": the names of the own fields &lt;name&gt;_1 to _10 kept in
        /// section OWNFIELD of the SQL configuration (where the product agendas read them), edited
        /// and stored on OK.
        /// </summary>
        public void ShowCustomizeForm(string formName)
        {
            // Names without the "OwnFields-" prefix are ignored without any message. For
            // "OwnFields-Sign" the prefix below becomes "Sign" and the keys become Sign_1 to
            // Sign_10.
            if (!formName.StartsWith("OwnFields-"))
                return;
            string prefix = formName.Substring("OwnFields-".Length);
            DesignerInfrastructure infrastructure = AboutBox.Infrastructure;
            // The using block disposes the form and its controls on every exit, including the
            // early return on Cancel and the error path.
            using (Form form = new Form())
            {
                form.Text = infrastructure.LanguageManager.GetString("AboutBox." + formName);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                // Ten rows of 26 pixels plus 50 give a height of 310. The last text box ends at 10
                // + 9 * 26 + 20 = 264, and the buttons start 32 pixels above the bottom, at 278.
                form.ClientSize = new Size(320, OWN_FIELD_COUNT * 26 + 50);
                TextBox[] names = new TextBox[OWN_FIELD_COUNT];
                for (int i = 0; i < OWN_FIELD_COUNT; i++)
                {
                    Label label = new Label();
                    label.Text = "#" + (i + 1);
                    // The label sits three pixels lower than its text box, so that the label's
                    // text lines up with the box's text.
                    label.SetBounds(10, 13 + i * 26, 40, 20);
                    names[i] = new TextBox();
                    names[i].SetBounds(55, 10 + i * 26, 255, 20);
                    form.Controls.Add(label);
                    form.Controls.Add(names[i]);
                }
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(150, form.ClientSize.Height - 32, 75, 23);
                Button cancel = new Button();
                cancel.Text = infrastructure.LanguageManager.GetString("AboutBox.Cancel");
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(235, form.ClientSize.Height - 32, 75, 23);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                // These two settings make Enter close the dialog as OK and Escape close it as
                // Cancel.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                try
                {
                    // The reading happens inside the try, so a configuration that cannot be read
                    // shows the error and the dialog is never opened.
                    for (int i = 0; i < OWN_FIELD_COUNT; i++)
                        names[i].Text = infrastructure.SQLConfig.ReadString("OWNFIELD", prefix + "_" + (i + 1));
                    if (form.ShowDialog() != DialogResult.OK)
                        return;
                    for (int i = 0; i < OWN_FIELD_COUNT; i++)
                        infrastructure.SQLConfig.WriteValue("OWNFIELD", prefix + "_" + (i + 1), names[i].Text.Trim());
                    // ApplyChanges is reached only after all ten writes succeed; a failing write
                    // skips it and goes straight to the handler.
                    infrastructure.SQLConfig.ApplyChanges();
                }
                catch (Exception exc)
                {
                    ProtocolSender.Instance.LogException(exc, infrastructure, formName);
                    // The error dialog uses the localized form title as its caption.
                    StandardHTMLDialog.Show(form.Text, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                }
            }
        }
    }
}
