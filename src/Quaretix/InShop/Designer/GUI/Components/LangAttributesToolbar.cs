/*
 * Shows one check button for each distinct language found in a collection of language dependent
 * objects, reading each item's Language property by reflection so any item type with such a
 * property can be used. RefreshLanguages rebuilds the buttons and keeps _languages and
 * _languageButtons in the same order, one entry per language. setSelected is the one place that
 * sets the selected language, the checked state of the buttons and whether delete is enabled. Only
 * a click on a language button raises OnLanguageChanged; SelectLanguage and RefreshLanguages
 * change the selection without it. Changes made by the event handlers appear only after
 * RefreshLanguages is called again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tool bar with a button for each language that an object's language dependent values exist
    /// in (items with a Language property), and buttons to add a language, delete the selected
    /// one and copy the default language's values. Adding, deleting and copying are left to the
    /// handlers of the events.
    /// </summary>
    public class LangAttributesToolbar : ToolStrip
    {
        public event EventHandler OnLanguageChanged;
        public event EventHandler OnAddLanguageClicked;
        public event EventHandler OnDeleteLanguageClicked;
        public event EventHandler OnCopyDefaultLangAttrs;

        private List<Language> _languages = new List<Language>();
        private List<ToolStripButton> _languageButtons = new List<ToolStripButton>();
        private Language _selectedLanguage;
        private ToolStripButton btnAdd;
        private ToolStripButton btnDelete;
        private ToolStripButton btnCopyDefault;
        private DesignerInfrastructure _infrastructure;

        public LangAttributesToolbar()
        {
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Hidden;
            btnAdd = new ToolStripButton("+");
            // The three action buttons are right-aligned; language buttons are inserted before
            // them at the start of Items.
            btnAdd.Alignment = ToolStripItemAlignment.Right;
            btnAdd.Click += delegate(object sender, EventArgs e) { if (OnAddLanguageClicked != null) OnAddLanguageClicked(this, e); };
            btnDelete = new ToolStripButton("-");
            btnDelete.Alignment = ToolStripItemAlignment.Right;
            btnDelete.Click += delegate(object sender, EventArgs e) { if (OnDeleteLanguageClicked != null) OnDeleteLanguageClicked(this, e); };
            btnCopyDefault = new ToolStripButton("=");
            btnCopyDefault.Alignment = ToolStripItemAlignment.Right;
            btnCopyDefault.Click += delegate(object sender, EventArgs e) { if (OnCopyDefaultLangAttrs != null) OnCopyDefaultLangAttrs(this, e); };
            Items.Add(btnAdd);
            Items.Add(btnDelete);
            Items.Add(btnCopyDefault);
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return _infrastructure; }
            set
            {
                _infrastructure = value;
                // Tool tips are read when Infrastructure is assigned; without a LanguageManager
                // the buttons get none.
                if (_infrastructure != null && _infrastructure.LanguageManager != null)
                {
                    btnAdd.ToolTipText = _infrastructure.LanguageManager.GetString("LangAttributesToolbar.btnAdd");
                    btnDelete.ToolTipText = _infrastructure.LanguageManager.GetString("LangAttributesToolbar.btnDelete");
                    btnCopyDefault.ToolTipText = _infrastructure.LanguageManager.GetString("LangAttributesToolbar.btnCopyDefault");
                }
            }
        }

        /// <summary>
        /// Languages shown, in the order of the collection.
        /// </summary>
        public List<Language> Languages
        {
            // The list itself is returned; adding to it creates no button, since buttons are built
            // only in RefreshLanguages.
            get { return _languages; }
        }

        public Language SelectedLanguage
        {
            get { return _selectedLanguage; }
        }

        public Language GetSelectedLanguage()
        {
            return _selectedLanguage;
        }

        /// <summary>
        /// -1 when no language is selected.
        /// </summary>
        public int GetSelectedLanguageID()
        {
            return _selectedLanguage != null ? _selectedLanguage.IDLanguage : -1;
        }

        public bool LanguageExists(int idLanguage)
        {
            return findLanguage(idLanguage) != null;
        }

        /// <summary>
        /// Selects the language without raising OnLanguageChanged.
        /// </summary>
        public void SelectLanguage(int idLanguage)
        {
            // An unknown ID leaves the current selection as it was.
            Language language = findLanguage(idLanguage);
            if (language != null)
                setSelected(language);
        }

        /// <summary>
        /// Rebuilds the language buttons from the items of the collection; the selected language
        /// stays selected while it is listed, else the first one is selected.
        /// </summary>
        public void RefreshLanguages(BasicCollection langAttrs)
        {
            // Only the language buttons are removed and disposed; the three action buttons stay in
            // Items.
            foreach (ToolStripButton button in _languageButtons)
            {
                Items.Remove(button);
                button.Dispose();
            }
            _languageButtons.Clear();
            _languages.Clear();
            if (langAttrs != null)
            {
                for (int i = 0; i < langAttrs.Count; i++)
                {
                    Language language = getLanguage(langAttrs[i]);
                    // Items without a Language property, with a null language, or with a language
                    // already listed are skipped, so two items for ID 3 give a single button.
                    if (language == null || findLanguage(language.IDLanguage) != null)
                        continue;
                    _languages.Add(language);
                    ToolStripButton button = new ToolStripButton(language.Name);
                    button.Tag = language;
                    button.Click += languageButton_Click;
                    _languageButtons.Add(button);
                    // Inserting at Count - 1 places each new button right after the earlier
                    // language buttons and ahead of the action buttons: the first goes to index 0,
                    // the second to 1.
                    Items.Insert(_languageButtons.Count - 1, button);
                }
            }
            // The previous selection is found again by ID in the new list, so it survives a
            // refresh even when the collection holds other Language objects; with languages 1 and
            // 2 and 2 selected, 2 stays; if 2 is gone, 1 is selected; with no languages nothing is
            // selected and delete is disabled.
            Language selected = _selectedLanguage != null ? findLanguage(_selectedLanguage.IDLanguage) : null;
            if (selected == null && _languages.Count > 0)
                selected = _languages[0];
            setSelected(selected);
        }

        /// <summary>
        /// The item of the collection for the language; null when there is none.
        /// </summary>
        public BaseBusinessObject GetLanguageAttribute(BasicCollection langAttrs, int idLanguage)
        {
            if (langAttrs == null)
                return null;
            for (int i = 0; i < langAttrs.Count; i++)
            {
                Language language = getLanguage(langAttrs[i]);
                if (language != null && language.IDLanguage == idLanguage)
                    return langAttrs[i] as BaseBusinessObject;
            }
            return null;
        }

        private static Language getLanguage(object langAttr)
        {
            if (langAttr == null)
                return null;
            // Looks up a public instance property named Language on the item's runtime type; a
            // value of another type becomes null.
            PropertyInfo property = langAttr.GetType().GetProperty("Language");
            return property != null ? property.GetValue(langAttr, null) as Language : null;
        }

        private Language findLanguage(int idLanguage)
        {
            return _languages.Find(delegate(Language l) { return l.IDLanguage == idLanguage; });
        }

        private void setSelected(Language language)
        {
            _selectedLanguage = language;
            foreach (ToolStripButton button in _languageButtons)
                button.Checked = language != null && ((Language)button.Tag).IDLanguage == language.IDLanguage;
            // Delete can be clicked only while a language is selected.
            btnDelete.Enabled = language != null;
        }

        private void languageButton_Click(object sender, EventArgs e)
        {
            // The selection is set before the event, so handlers read the new language from
            // SelectedLanguage.
            setSelected((Language)((ToolStripButton)sender).Tag);
            if (OnLanguageChanged != null)
                OnLanguageChanged(this, e);
        }
    }
}
