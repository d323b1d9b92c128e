/*
 * Edits one UserText. A read-only box shows the default text and an HTML box with a toolbar holds
 * the custom text, with the checkbox choosing which one is visible and used. Assigning Text loads
 * the object into the controls under the event lock, so loading writes nothing back. After that,
 * each edit or checkbox change copies the controls into the UserText; when SaveImmediatelly is
 * set, it also saves the text and raises SaveTextEvent.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class UserTextControl : UserControl
    {
        public UserTextControl()
        {
            InitializeComponent();
        }

        private UserText _text;
        private Boolean _saveImmediatelly = false;
        private DesignerInfrastructure _infrastructure;
        public DesignerInfrastructure Infrastructure
        {
            get { return _infrastructure; }
            set { 
                _infrastructure = value;
                UpdateGUI();
            }
        }

        public event EventHandler SaveTextEvent;

        #region Lock mechanism

        /// <summary>
        /// Nesting counter. While it is above zero, the change handlers skip acceptUserText, and
        /// SaveTextEvent is not raised.
        /// </summary>
        private Int32 _eventsLock = 0;

        private void lockEvents()
        {
            ++_eventsLock;
        }

        private void unlockEvents()
        {
            if (_eventsLock > 0) --_eventsLock;
        }

        private Boolean eventsLocked()
        {
            return _eventsLock > 0;
        }

        #endregion

        public Boolean SaveImmediatelly
        {
            get { return _saveImmediatelly; }
            set { _saveImmediatelly = value; }
        }


        /// <summary>
        /// Runs each time Infrastructure is set. With a language manager, it localizes the control
        /// and hands the toolbar the language and form placement managers.
        /// </summary>
        private void UpdateGUI()
        {
            if (_infrastructure != null && _infrastructure.LanguageManager !=null)
            {
                _infrastructure.LanguageManager.LocalizeControl(this);

                textEditToolBar1.LanguageManager = Infrastructure.LanguageManager;
                textEditToolBar1.FormPlacementManager = Infrastructure.FormPlacementManager;

            }
        }

        [System.ComponentModel.Browsable(false)]
        public InShop.LayoutModule.UserText Text
        {
            get { return _text; }
            set { 
                _text = value;
                lockEvents();
                try
                {
                    showUserText(_text);
                }
                finally
                {
                    unlockEvents();
                }
            }
        }

        public Boolean IsEmpty
        {
            get { return getIsEmpty(); }
        }

        /// <summary>
        /// When there is no UserLanguageText yet, the default box gets a fixed localized string,
        /// and the custom box starts empty and unchecked.
        /// </summary>
        private void showUserText(UserText text)
        {
            tbOriginalText.ReadOnly = true;
            if (text.UserLanguageText != null)
            {
                tbOriginalText.HtmlText = text.UserLanguageText.DefaultText;
                
                cbUseText.Checked = text.UserLanguageText.UseUserText;
                tbText.HtmlText = text.UserLanguageText.Text;

            }
            else
            {
                tbOriginalText.HtmlText = InstanceInfo.Infrastructure.LanguageManager.GetString(73);

                cbUseText.Checked = false;
                tbText.HtmlText = String.Empty;
             
            }

            // Called directly because assigning Checked its current value raises no
            // CheckedChanged, yet visibility must still match. The caller's lock keeps it from
            // writing back.
            cbUseText_CheckedChanged(this, EventArgs.Empty);

            // Overrides the Enabled = true that the handler has just set.
            tbText.Enabled = cbUseText.Checked;
            tbOriginalText.Enabled = true;
        }

        private void acceptUserText()
        {
            acceptUserText(_text);
        }
        
        /// <summary>
        /// Both branches copy the checkbox and custom text into the user-language text, creating
        /// that text first when it is missing. The default text is overwritten from the read-only
        /// box only when the underlying object is not built-in.
        /// </summary>
        private void acceptUserText(UserText text)
        {
            if (text.UserLanguageText != null)
            {
                text.PrepareForUpdate();

                text.UserLanguageText.UseUserText = cbUseText.Checked;
                text.UserLanguageText.Text = tbText.HtmlText;

                if (!text.ISObject.BuiltIn)
                    text.UserLanguageText.DefaultText = tbOriginalText.HtmlText;

                if (_saveImmediatelly)
                {
                    text.Save(false);

                    if (SaveTextEvent != null && !eventsLocked())
                        SaveTextEvent(this, EventArgs.Empty);
                }
            }
            else
            {
                text.PrepareForUpdate();

                text.CreateUserLanguageText();
                text.UserLanguageText.UseUserText = cbUseText.Checked;
                text.UserLanguageText.Text = tbText.HtmlText;

                if (!text.ISObject.BuiltIn)
                    text.UserLanguageText.DefaultText = tbOriginalText.HtmlText;

                if (_saveImmediatelly)
                {
                    text.Save(false);

                    if (SaveTextEvent != null && !eventsLocked())
                        SaveTextEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Every change, including each keystroke, writes the object back and, with
        /// SaveImmediatelly, saves it.
        /// </summary>
        private void tbText_TextChanged(object sender, EventArgs e)
        {
            if (!eventsLocked())
                acceptUserText();
        }

        private void cbUseText_CheckedChanged(object sender, EventArgs e)
        {
            tbText.Visible = cbUseText.Checked;
            
            tbText.Enabled = true;

            tbOriginalText.Visible = !cbUseText.Checked;
            textEditToolBar1.Visible = cbUseText.Checked;

            if (!eventsLocked())
                acceptUserText();
        }

        /// <summary>
        /// Empty means the visible box has no HTML: the custom text when the checkbox is checked,
        /// otherwise the default text.
        /// </summary>
        private bool getIsEmpty()
        {
            if (cbUseText.Checked)
            {
                return string.IsNullOrEmpty(tbText.HtmlText);
            }

             return string.IsNullOrEmpty(tbOriginalText.HtmlText);
        }

    }
}
