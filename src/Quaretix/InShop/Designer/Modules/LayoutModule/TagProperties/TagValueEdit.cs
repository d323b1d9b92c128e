/*
 * Modal dialog for the value of one tag property. The constructor picks an editor control by the
 * property's type, fills it from the stored value or the editor's default, and adds a TagText
 * panel when the property has a TextID. On OK the editor's value is read, any text is converted to
 * the property's type, and the result is kept in TagValue and IsDefault for the caller to read
 * after the dialog closes. Editors can take part through optional interfaces for the template set,
 * language changes, accept and close.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// Dialog that edits the value of one tag property with the edit control fitting its type,
    /// and the property's user text (TextID) when it has one.
    /// </summary>
    public class TagValueEdit : Form
    {
        private Quaretix.InShop.LayoutModule.TagProperties _tagProperty;
        private ITagValueEditControl _editControl;
        private TagText _tagText;
        private Panel pnlButtons;
        private Button btnDefault;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Set only by a successful OK click, so after Cancel it stays null and _isDefault stays
        /// false.
        /// </summary>
        private object _tagValue;
        private bool _isDefault;

        public TagValueEdit(Quaretix.InShop.LayoutModule.TagProperties tagProperty, TemplateSet templateSet)
        {
            _tagProperty = tagProperty;

            Text = tagProperty.Name;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Width = 600;
            Height = 400;

            pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            btnDefault = new Button();
            btnDefault.SetBounds(8, 8, 120, 24);
            btnDefault.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2370);
            btnDefault.Click += new EventHandler(btnDefault_Click);
            btnOK = new Button();
            // Positioned from the initial 600-px width, OK at x 410 and Cancel at x 500. Both are
            // anchored right, so they follow the right edge when the window is resized.
            btnOK.SetBounds(Width - 190, 8, 80, 24);
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MasterModalDialog.btnOK");
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel = new Button();
            btnCancel.SetBounds(Width - 100, 8, 80, 24);
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MasterModalDialog.btnCancel");
            // Cancel closes the dialog through its DialogResult. OK has none and sets DialogResult
            // itself only after a successful conversion, so a bad value keeps the dialog open.
            btnCancel.DialogResult = DialogResult.Cancel;
            pnlButtons.Controls.Add(btnDefault);
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            _editControl = createEditControl(tagProperty);
            ITagValueEditControlEx editControlEx = _editControl as ITagValueEditControlEx;
            // The template set goes first: the lists of these controls depend on it.
            if (editControlEx != null)
                editControlEx.CurrentTemplateSet = templateSet;
            _editControl.TagProperty = tagProperty;
            // A property with no stored value starts from the editor's default instead.
            if (tagProperty.TagValue != null)
                _editControl.TagValue = toControlValue(tagProperty.GetTagPropertyValue());
            else
                _editControl.SetDefault();

            // Every editor must also be a Control, or this cast throws.
            Control editControl = (Control)_editControl;
            editControl.Dock = DockStyle.Fill;
            Controls.Add(editControl);

            if (!string.IsNullOrEmpty(tagProperty.TextID))
            {
                _tagText = new TagText();
                _tagText.Infrastructure = InstanceInfo.Infrastructure;
                _tagText.UserText = new UserText(InstanceInfo.Infrastructure.BusinessCore, tagProperty.TextID);
                _tagText.Dock = DockStyle.Top;
                Controls.Add(_tagText);
                _tagText.UpdateGui();
                _tagText.UpdateGuiData();
                // The editor's language changes reach the text panel only when that panel exists.
                // Without a TextID the event is not subscribed, so _tagText is never null in the
                // handler.
                ITagValueEditControlLangs langs = _editControl as ITagValueEditControlLangs;
                if (langs != null)
                    langs.OnLanguageChanged += new EventHandler(editControl_OnLanguageChanged);
            }
            // Added last so it is docked first: the buttons and then the text panel claim their
            // edges before the fill-docked editor takes what remains.
            Controls.Add(pnlButtons);
            FormClosed += new FormClosedEventHandler(TagValueEdit_FormClosed);
        }

        /// <summary>
        /// The editor by the property's type; the part of strType after '/' names the special
        /// editors (FileName, WWWFile, CurrencyCode).
        /// </summary>
        private static ITagValueEditControl createEditControl(Quaretix.InShop.LayoutModule.TagProperties tagProperty)
        {
            // Checks run in order and the first match wins. A sub type beats the type, string[]
            // and enums come before the lists of possible values, and anything unmatched, such as
            // int or bool without possible values, gets the plain text editor. For strType
            // "Text/FileName" the sub type is "FileName"; only the text after the first '/' is
            // taken, so "a/b/c" gives "b/c", which matches no special editor.
            string subType = string.Empty;
            int i = tagProperty.strType.IndexOf('/');
            if (i >= 0)
                subType = tagProperty.strType.Substring(i + 1);
            Type type = tagProperty.Type;
            bool hasValues = tagProperty.PossibleValues != null && tagProperty.PossibleValues.Count > 0;

            if (subType == "WWWFile")
                return new TagValueEditControlWWWFile();
            if (subType == "FileName")
                return new TagValueEditControlFile();
            if (subType == "CurrencyCode")
                return new TagValueEditControlCurrencyCode();
            if (type == typeof(string[]))
                return new TagValueEditControlCheckStringValues();
            if (type != null && type.IsEnum)
                return new TagValueEditControlEnumValues();
            if (type == typeof(string) && hasValues)
                return new TagValueEditControlStringValues();
            if ((type == typeof(int) || type == typeof(bool)) && hasValues)
                return new TagValueEditControlIntegerValues();
            // Decimal and float use the same editor as double.
            if (type == typeof(double) || type == typeof(decimal) || type == typeof(float))
                return new TagValueEditControlDouble();
            return new TagValueEditControlString();
        }

        /// <summary>
        /// The text editor shows the value as text; the other editors take the typed value.
        /// </summary>
        private object toControlValue(object value)
        {
            // Only the plain text editor gets a converted value. An int 5 becomes "5" and a double
            // 1.5 becomes "1.5" with the invariant culture, so the decimal point never depends on
            // the user's locale. On OK the text is converted back with the same culture.
            if (_editControl is TagValueEditControlString && value != null && !(value is string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>
        /// Value chosen in the dialog, in the property's type (text from the text editor is
        /// converted).
        /// </summary>
        public object TagValue
        {
            get { return _tagValue; }
        }

        /// <summary>
        /// The default was chosen: the stored value is to be removed.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
        }

        /// <summary>
        /// The property's user text edited in the dialog; null when the property has none.
        /// </summary>
        public UserText UserText
        {
            get { return _tagText != null ? _tagText.UserText : null; }
        }

        /// <summary>
        /// Saves the user text as edited in the dialog.
        /// </summary>
        public void UpdateTextData()
        {
            if (_tagText != null)
                _tagText.UpdateObjectData();
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            // Resets only the editor; IsDefault and the value are read from it on OK.
            _editControl.SetDefault();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Accept runs first so the editor finishes its work before IsDefault and TagValue
                // are read from it.
                ITagValueEditAccept accept = _editControl as ITagValueEditAccept;
                if (accept != null)
                    accept.Accept();
                _isDefault = _editControl.IsDefault;
                object value = _editControl.TagValue;
                Type type = _tagProperty.Type;
                // Text is converted only for types other than string, enums and string[], and
                // empty text becomes null. "12" with type int becomes 12, while "abc" throws a
                // FormatException, which shows a warning and leaves the dialog open.
                if (value is string && type != null && type != typeof(string) && !type.IsEnum && type != typeof(string[]))
                    value = string.IsNullOrEmpty((string)value) ? null : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                _tagValue = value;
            }
            catch (FormatException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void editControl_OnLanguageChanged(object sender, EventArgs e)
        {
            // The cast holds because this handler is attached only to editors that implement the
            // interface.
            _tagText.SelectedLanguageID = ((ITagValueEditControlLangs)_editControl).IDLanguage;
        }

        private void TagValueEdit_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, whether by OK, Cancel or the window's close box, so editors
            // clean up in each case.
            ITagValueEditClose close = _editControl as ITagValueEditClose;
            if (close != null)
                close.Closed();
        }
    }
}
