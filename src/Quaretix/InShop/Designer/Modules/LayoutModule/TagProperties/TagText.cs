/*
 * Edits one user text's override for the active profile and a selected language, where a checkbox
 * chooses between the default text and a custom HTML text. UpdateGuiData loads the entry for that
 * profile and language and creates it if it is missing. UpdateObjectData writes the checkbox state
 * and any custom text back, then saves the text. Setting SelectedLanguageID reloads the display at
 * once. UpdateGui reads the language manager through the Infrastructure property, so that property
 * must be set before UpdateGui is called.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    public partial class TagText : UserControl
    {
        /// <summary>
        /// Starts at the business core's active language.
        /// </summary>
        int _idLanguage = InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage.IDLanguage;

        
        public TagText()
        {
            InitializeComponent();
        }

        DesignerInfrastructure infrastructure;
        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set { infrastructure = value; }
        }

        Quaretix.InShop.LayoutModule.UserText _UserText;
        public Quaretix.InShop.LayoutModule.UserText UserText
        {
            get { return _UserText; }
            set { _UserText = value; }
        }


        public int SelectedLanguageID
        {
            get
            {
                return _idLanguage;
            }
            set
            {
                _idLanguage = value;
                UpdateGuiData();
            }
        }

        public void UpdateGui()
        {
            chbDefault.Text = infrastructure.LanguageManager.GetString(2370);
            lTagText.Label.Font = new Font(lTagText.Label.Font, FontStyle.Bold);
        }

        /// <summary>
        /// Looks the entry up again on every access, using the active profile and _idLanguage. It
        /// is null when no UserText is set, and UpdateGuiData also treats null as an entry that
        /// does not exist yet. The cast assumes that the active profile is a layout Profile.
        /// </summary>
        Quaretix.InShop.LayoutModule.UserLanguageText UserLanguageText
        {
            get
            {
                if (_UserText != null)
                {
                    return _UserText.AllUserLanguageTexts.GetByProfileAndLang(((Quaretix.InShop.LayoutModule.Profile)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile).IDProfile, _idLanguage);
                }
                else
                    return null;
            }
        }

        public void UpdateObjectData()
        {
            if (_UserText != null)
            {
                // Unchecked means the custom text is used. The HTML is copied only in that case,
                // so switching to the default keeps the last custom text stored.
                UserLanguageText.UseUserText = !chbDefault.Checked;
            if (!chbDefault.Checked)
            {
                UserLanguageText.Text = lTagText.HtmlText;
            }
            _UserText.Save(true);
            }
        }

        public void UpdateGuiData()
        {
            if (_UserText != null)
            {
                Visible = true;//musi se to zavolat, protoze v layoutu editoru muze byt rezim od layoutu
                lTagText.LabelText = _UserText.ISObject.TextID;
                Quaretix.InShop.BusinessLayer.Language lang = InstanceInfo.Infrastructure.BusinessCore.GetLanguage(_idLanguage);
                Quaretix.InShop.LayoutModule.Profile p = InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Quaretix.InShop.LayoutModule.Profile;
                // Creates the missing entry so that the reads below find one.
                if (UserLanguageText == null)
                    _UserText.AddLanguageText(lang, p);
                chbDefault.Enabled = true;
                // The handler is called directly because setting Checked to the value it already
                // has raises no CheckedChanged event, and the text box must still be refreshed.
                chbDefault.Checked = !UserLanguageText.UseUserText;
                chbDefault_CheckedChanged(chbDefault, EventArgs.Empty);
            }
            else
            {
                Visible = false;
            }
        }

        private void chbDefault_CheckedChanged(object sender, EventArgs e)
        {
            // Checked shows the default text and disables editing; unchecked shows the custom text
            // and lets the user edit it.
            if (chbDefault.Checked)
            {
                lTagText.Enabled = false;
                lTagText.HtmlText = UserLanguageText.DefaultText;
            }
            else
            {
                lTagText.Enabled = true;
                lTagText.HtmlText = UserLanguageText.Text;
            }
        }

        private void lTagText_TextChanged(object sender, EventArgs e)
        {

        }

    }
}
