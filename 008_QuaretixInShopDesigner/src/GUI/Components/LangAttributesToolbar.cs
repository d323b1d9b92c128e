using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// A button for each language an item has texts in (its *LangAttrs collection), and buttons
    /// to add, delete and copy the default language's texts. Choosing a language raises
    /// OnLanguageChanged; SelectLanguage changes it without the event.
    /// </summary>
    public class LangAttributesToolbar : ToolStrip
    {
        private DesignerInfrastructure infrastructure;
        private List<Language> languages = new List<Language>();
        private Language selectedLanguage;
        private ToolStripSeparator separator;
        private ToolStripButton btnAddLanguage;
        private ToolStripButton btnDeleteLanguage;
        private ToolStripButton btnCopyDefault;

        public event EventHandler OnLanguageChanged;
        public event EventHandler OnAddLanguageClicked;
        public event EventHandler OnDeleteLanguageClicked;
        public event EventHandler OnCopyDefaultLangAttrs;

        public LangAttributesToolbar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            separator = new ToolStripSeparator();
            btnAddLanguage = new ToolStripButton();
            btnAddLanguage.Click += delegate { raise(OnAddLanguageClicked); };
            btnDeleteLanguage = new ToolStripButton();
            btnDeleteLanguage.Click += delegate { raise(OnDeleteLanguageClicked); };
            btnCopyDefault = new ToolStripButton();
            btnCopyDefault.Click += delegate { raise(OnCopyDefaultLangAttrs); };
            Items.AddRange(new ToolStripItem[] { separator, btnAddLanguage, btnDeleteLanguage, btnCopyDefault });
            if (Infrastructure != null)
                setTexts();
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure ?? Quaretix.InShop.Designer.InstanceInfo.Infrastructure; }
            set
            {
                infrastructure = value;
                setTexts();
            }
        }

        private void setTexts()
        {
            btnAddLanguage.Text = Infrastructure.LanguageManager.GetString("LangAttributesToolbar.AddLanguage");
            btnDeleteLanguage.Text = Infrastructure.LanguageManager.GetString("LangAttributesToolbar.DeleteLanguage");
            btnCopyDefault.Text = Infrastructure.LanguageManager.GetString("LangAttributesToolbar.CopyDefault");
        }

        private void raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The languages shown, in the order of the collection.
        /// </summary>
        public List<Language> Languages
        {
            get { return languages; }
        }

        public Language SelectedLanguage
        {
            get { return selectedLanguage; }
        }

        public Language GetSelectedLanguage()
        {
            return selectedLanguage;
        }

        /// <summary>
        /// IDLanguage of the selected language; -1 when there is none.
        /// </summary>
        public int GetSelectedLanguageID()
        {
            return selectedLanguage == null ? -1 : selectedLanguage.IDLanguage;
        }

        public bool LanguageExists(int idLanguage)
        {
            return languages.Exists(language => language.IDLanguage == idLanguage);
        }

        /// <summary>
        /// Shows the languages of the collection. The selected language stays selected while it
        /// is there, else the active language or the first one is selected.
        /// </summary>
        public void RefreshLanguages(BasicCollection langAttrs)
        {
            int selectedID = GetSelectedLanguageID();
            languages.Clear();
            for (int i = 0; i < langAttrs.Count; i++)
                languages.Add(getLanguage(langAttrs[i]));

            SuspendLayout();
            try
            {
                while (Items[0] != separator)
                    Items.RemoveAt(0);
                for (int i = 0; i < languages.Count; i++)
                {
                    ToolStripButton button = new ToolStripButton(languages[i].Name);
                    button.Tag = languages[i];
                    button.Click += new EventHandler(languageButton_Click);
                    Items.Insert(i, button);
                }
            }
            finally
            {
                ResumeLayout();
            }

            Language active = Infrastructure == null ? null : Infrastructure.ActiveLanguage;
            if (LanguageExists(selectedID))
                SelectLanguage(selectedID);
            else if (active != null && LanguageExists(active.IDLanguage))
                SelectLanguage(active.IDLanguage);
            else if (languages.Count > 0)
                SelectLanguage(languages[0].IDLanguage);
            else
                SelectLanguage(-1);
        }

        public void SelectLanguage(int idLanguage)
        {
            selectedLanguage = languages.Find(language => language.IDLanguage == idLanguage);
            foreach (ToolStripItem item in Items)
            {
                ToolStripButton button = item as ToolStripButton;
                if (button != null && button.Tag is Language)
                    button.Checked = button.Tag == selectedLanguage;
            }
            btnDeleteLanguage.Enabled = selectedLanguage != null && languages.Count > 1;
        }

        private void languageButton_Click(object sender, EventArgs e)
        {
            Language language = (Language)((ToolStripButton)sender).Tag;
            if (language == selectedLanguage)
                return;
            SelectLanguage(language.IDLanguage);
            raise(OnLanguageChanged);
        }

        /// <summary>
        /// The item of the collection (a *LangAttrs) in the language; null when it has none.
        /// </summary>
        public object GetLanguageAttribute(BasicCollection langAttrs, int idLanguage)
        {
            for (int i = 0; i < langAttrs.Count; i++)
                if (getLanguageID(langAttrs[i]) == idLanguage)
                    return langAttrs[i];
            return null;
        }

        private static int getLanguageID(object langAttr)
        {
            return (int)langAttr.GetType().GetProperty("IDLanguage", BindingFlags.Public | BindingFlags.Instance).GetValue(langAttr, null);
        }

        private static Language getLanguage(object langAttr)
        {
            return (Language)langAttr.GetType().GetProperty("Language", BindingFlags.Public | BindingFlags.Instance).GetValue(langAttr, null);
        }
    }
}
