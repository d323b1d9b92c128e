/*
 * Edits a file-valued tag property, optionally per language, and on Accept stores the chosen files
 * in the SQL file system. For a language-dependent property it edits a clone of the property's
 * language values, with a language toolbar switching between them. Edits put only the file name
 * into that clone. Each edit also records the full local path in _selectedPaths, keyed by language
 * code or by "*" when the property is not language-dependent. Accept copies the clone back and,
 * for each recorded key, replaces the stored file for that tag, property and language. TagProperty
 * must be set before the text box changes or Accept runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.SQLFS;
using System.IO;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
    public partial class TagValueEditControlFile : UserControl, ITagValueEditControl, ITagValueEditAccept
    {
        LangAttributesToolbar _langToolbar;
        /// <summary>
        /// This is the language whose value the text box shows; it falls back to the
        /// infrastructure's active language when the toolbar has none selected.
        /// </summary>
        Language _currentLanguage;
        SQLFileSystem fs;

        public TagValueEditControlFile()
        {
            InitializeComponent();

            _langToolbar = new LangAttributesToolbar();
            _langToolbar.Infrastructure = InstanceInfo.Infrastructure;
            Controls.Add(_langToolbar);
            _langToolbar.OnLanguageChanged += new EventHandler(_langToolbar_OnLanguageChanged);
            _langToolbar.OnAddLanguageClicked += new EventHandler(tbLangAttrs_OnAddLanguageClicked);
            _langToolbar.OnDeleteLanguageClicked += new EventHandler(tbLangAttrs_OnDeleteLanguageClicked);

            _currentLanguage = _langToolbar.GetSelectedLanguage();
            if (_currentLanguage == null)
                _currentLanguage = InstanceInfo.Infrastructure.ActiveLanguage;

            fs = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
            _selectedPaths = new Dictionary<string, string>();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the language-change handler is detached here before the toolbar is disposed.
            if (_langToolbar != null)
            {
                _langToolbar.OnLanguageChanged -= new EventHandler(_langToolbar_OnLanguageChanged);
                _langToolbar.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void _langToolbar_OnLanguageChanged(object sender, EventArgs e)
        {
            _currentLanguage = _langToolbar.GetSelectedLanguage();
            if (_currentLanguage == null)
                _currentLanguage = InstanceInfo.Infrastructure.ActiveLanguage;
            // _langValues is assigned only by the TagProperty setter for language-dependent
            // properties, so this handler depends on that setter having run.
            object accountTemplate = _langValues.GetValue(IDProfile, _currentLanguage.IDLanguage, tagProperty.Type);

            // Loads the text with eventDisabled set, so showing another language's value is not
            // treated as an edit.
            eventDisabled = true;
            tbValue.Text = accountTemplate as String;
            eventDisabled = false;
        }

        void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
        {
            List<BaseBusinessObject> selectedLanguages = CodebookHelper.ShowCodebookForSelection(
                false,
                new LanguagesCodebook(),
                InstanceInfo.Infrastructure,
                InstanceInfo.Invoker);


            if (selectedLanguages.Count == 0)
                return;

            // Only the first selected language is used.
            Language lang = (Language)selectedLanguages[0];

            // An existing language is only selected and displayed. A new language gets an empty
            // value in the clone, the toolbar is rebuilt from the clone, and the box is emptied
            // without running TextChanged.
            if (_langToolbar.LanguageExists(lang.IDLanguage))
            {
                _langToolbar.SelectLanguage(lang.IDLanguage);
                _langToolbar_OnLanguageChanged(sender, e);
            }
            else
            {
                _langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, lang.IDLanguage, IDProfile, "", tagProperty.Type);
                _langToolbar.RefreshLanguages(_langValues);
                _langToolbar.SelectLanguage(lang.IDLanguage);
                _currentLanguage = _langToolbar.GetSelectedLanguage();

                eventDisabled = true;
                tbValue.Text = String.Empty;
                eventDisabled = false;
            }
            // focus na textbox
            if (tbValue.CanFocus)
                tbValue.Focus();
        }

        void tbLangAttrs_OnDeleteLanguageClicked(object sender, EventArgs e)
        {
            int selectedID = _langToolbar.GetSelectedLanguageID();
            // -1 means no language is selected in the toolbar.
            if (selectedID == -1)
                return;

            Language language = _langToolbar.GetSelectedLanguage();

            if (StandardHTMLDialog.Show(
                InstanceInfo.Infrastructure.LanguageManager.GetString(186),
                String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(188), language.Name),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                InstanceInfo.Infrastructure.LanguageManager) == DialogResult.Yes)
            {
                // Removes the value only from the clone for the active profile; the property
                // itself changes only when Accept runs.
                _langValues.RemoveValueForLanguage(selectedID, InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.PrimaryKey);

                _langToolbar.RefreshLanguages(_langValues);
                // Selects the first remaining language, if there is one, and reloads the text box
                // through the change handler.
                if (_langValues.Count > 0)
                    _langToolbar.SelectLanguage(_langValues[0].IDLanguage);
                _langToolbar_OnLanguageChanged(sender, e);
            }

        }

        internal int IDProfile
        {
            get { return InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.PrimaryKey; }
        }

        public object TagValue
        {
            get
            {
                // For a language-dependent property the value comes from the clone in the default
                // language, not from the text box.
                if (TagProperty.LangDependant)
                {
                    int defaultLanguageID = InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguageID();
                    if (defaultLanguageID == -1)
                        defaultLanguageID = 1;//cestina

                    return _langValues.GetValue(IDProfile, defaultLanguageID, tagProperty.Type);
                }
                else
                    return tbValue.Text;
            }
            set
            {
                // Writing new text here runs tbValue_TextChanged unless eventDisabled is set,
                // which records the value for the current language.
                tbValue.Text = (String)value;
            }
        }

        private Quaretix.InShop.LayoutModule.TagProperties tagProperty;
        /// <summary>
        /// Vlastnost reprezentovaná tímto controlem
        /// </summary>
        public Quaretix.InShop.LayoutModule.TagProperties TagProperty
        {
            get { return tagProperty; }
            set
            {
                tagProperty = value;

                if (tagProperty.LangDependant)
                {
                    //ujistime se, ze v kolekcich je vychozi jazyk
                    tagProperty.EnsureDefaultLanguage();

                    // Edits go to this clone and reach the property only when Accept calls
                    // UpdateBy.
                    _langValues = tagProperty.TagPropertyLangValues.Clone();
                    _langToolbar.RefreshLanguages(_langValues);
                    _currentLanguage = _langToolbar.GetSelectedLanguage();
                    if (_currentLanguage == null)
                        _currentLanguage = InstanceInfo.Infrastructure.ActiveLanguage;
                }

                // The toolbar is shown only for language-dependent properties.
                _langToolbar.Visible = tagProperty.LangDependant;
            }
        }

     
        

        /// <summary>
        /// Builds the stored file's key, so tag Header, property Logo and language en give
        /// "Header.Logo-en", or "Header.Logo" when the property is not language-dependent.
        /// </summary>
        String getPictureID(String tagName, String propName, String langCode)
        {
            if (tagProperty.LangDependant)
                return tagName + "." + propName + "-" + langCode;
            else
                return tagName + "." + propName;
        }

        private void tbValue_Leave(object sender, EventArgs e)
        {
            // Trimming changes the text, which runs TextChanged again.
            tbValue.Text = tbValue.Text.Trim();
        }

        private bool _IsDefault = false;



        public bool IsDefault
        {
            get { return _IsDefault; }
        }


        bool eventDisabled = false;
        Dictionary<String, String> _selectedPaths;//klic= *(lang ne defined), jinak kod jazyka; hodnota= cesta k souboru
        private TagPropertyLangValueCollection _langValues;

        public void SetDefault()
        {
            _IsDefault = true;
            // Because eventDisabled is set, the default value is not recorded in _selectedPaths or
            // in the language values.
            eventDisabled = true;
            TagValue = tagProperty.DefaultValue;
            eventDisabled = false;

            if (tagProperty.LangDependant)
            {
                // Empties the clone, which Accept later passes to UpdateBy.
                _langValues.Clear();
            }

        }

        private void tbValue_TextChanged(object sender, EventArgs e)
        {
            if (!eventDisabled)
            {
                _IsDefault = false;
                String value = tbValue.Text.Trim();

                //v tbValue je cesta k souboru na lokanim disku, do kolekce chceme pouze nazev souboru
                value = Path.GetFileName(value);

                // For example, typing C:\img\logo.png stores logo.png for the current language,
                // while AcceptFile records the full path.
                if (tagProperty.LangDependant)
                    _langValues.SetTagPropertyLangValue(tagProperty.IDTagProperties, _currentLanguage.IDLanguage, IDProfile, value, tagProperty.Type);

                AcceptFile();
            }
        }

        private void AcceptFile()
        {
            if (TagProperty == null)
                throw new ArgumentNullException("TagProperty is null");

            if (_currentLanguage == null)
                throw new ArgumentNullException("CurrentLanguage is null");

            String ID = getPictureID(TagProperty.TagItem.Name, TagProperty.Name, _currentLanguage.Code);
            String path = tbValue.Text;
            // The key is "*" for a language-independent property and the current language code
            // otherwise, which matches how Accept calls getPictureID.
            String key = "*";
            if (_currentLanguage != null && tagProperty.LangDependant)
                key = _currentLanguage.Code;

            // A non-empty path is recorded only when the file exists, so a half-typed path leaves
            // the last valid path in place. An empty text is always recorded, so clearing the box
            // is remembered.
            if (!String.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    if (_selectedPaths.ContainsKey(key))
                        _selectedPaths[key] = path;
                    else
                        _selectedPaths.Add(key, path);
                }
            }
            else
            {
                if (_selectedPaths.ContainsKey(key))
                    _selectedPaths[key] = path;
                else
                    _selectedPaths.Add(key, path);
            }
        }

        public void Accept()
        {
            // Copies the edited clone back into the property before any files are written.
            if(tagProperty.LangDependant)
                tagProperty.TagPropertyLangValues.UpdateBy(_langValues);

            foreach (String langCode in _selectedPaths.Keys)
            {
                String ID = getPictureID(TagProperty.TagItem.Name, TagProperty.Name, langCode);
                // The sub-level ID used to store the file is the string hash of the picture ID.
                int subLevelID = ID.GetHashCode();
                //sql
                fs.LoadFilesFromLevel(SQLLevels.tagProperties, subLevelID);
                fs.DeleteFiles();

                SQLFile sqlf = new SQLFile();
                sqlf.IDOwner = TagProperty.TagItem.IDTagGroups;
                sqlf.Level = SQLLevels.tagProperties;
                sqlf.SubLevelID = subLevelID;
                //vsechny properties budou mit IDOwner = Tag.ID (odkaz na TagGroup)
                sqlf.IDOwner = tagProperty.TagItem.IDTagGroups;

                    String opath = _selectedPaths[langCode];
                    sqlf.OriginalFileName = opath;
                    // For example, C:\img\logo.png gives name logo, extension .png and path
                    // C:\img; this line overwrites the full path assigned just above.
                    sqlf.OriginalFileName = Path.GetFileNameWithoutExtension(opath);
                    sqlf.OriginalExtension = Path.GetExtension(opath);
                    sqlf.OriginalPath = Path.GetDirectoryName(opath);
                    sqlf.AssignDataFromFile(opath);


                fs.Files.Add(sqlf);
                // Changes are applied once for each key, inside the loop.
                fs.ApplyChanges();
            }
        }

        private void btnOpenDlg_Click(object sender, EventArgs e)
        {
            DialogResult dr = oFD.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // Setting the text runs tbValue_TextChanged, which records the chosen path.
                tbValue.Text = oFD.FileName;
            }
        }

        

        private void btnCreate_Click(object sender, EventArgs e)
        {
        }

    }
}
