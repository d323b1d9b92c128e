/*
 * Loads language modules from DLLs in a directory, keeps one of them selected, and uses it to look
 * up strings and push them onto Windows Forms controls. LoadLanguages must run first. The lookup
 * methods throw if it has not run, if it found nothing, or if SelectLanguage has not matched a
 * code. LocalizeControl reads a table and a name from LocalisationAttribute and collects the
 * strings keyed under the control's name and its base class names. It hands each key and text to
 * updateControlText, which resolves the key by reflection into a property, field, list item,
 * column, menu item or tooltip. Tooltips for controls that have no parent yet are kept in
 * controlToolTips and applied once the control is given a parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Designer;

namespace Quaretix.InShop.Designer.Languages
{
    /// <summary>
    /// Holds the loaded language modules and the current selection; every lookup and localisation
    /// method reads selectedLanguage, so a selection change affects all later calls.
    /// </summary>
    public class LanguageManager
    {

        /// <summary>
        /// Signature for handlers of OnLanguageChanged; the event args carry the newly selected
        /// LanguageInfo.
        /// </summary>
        public delegate void LanguageChanged(object sender, LanguageChangedEventArgs e);
        /// <summary>
        /// Raised by SelectLanguage only when a code matches, including when the same language is
        /// chosen again; LoadLanguages clears the selection without raising it.
        /// </summary>
        public event LanguageChanged OnLanguageChanged;

        /// <summary>
        /// Filled by LoadLanguages, one entry per language type found; the same list object is
        /// handed out by AvailableLanguages, so callers see later reloads.
        /// </summary>
        private List<LanguageInfo> availableLanguages = new List<LanguageInfo>();
        /// <summary>
        /// Null until SelectLanguage finds a match, and reset to null by each LoadLanguages call.
        /// </summary>
        private LanguageInfo selectedLanguage = null;
        
        /// <summary>
        /// Folder scanned by LoadLanguages for *.dll files; it must name an existing directory
        /// before loading, since the value is passed straight to Directory.GetFiles.
        /// </summary>
        public string LanguageDirectory
        {
            get { return languagesDirectory; }
            set { languagesDirectory = value; }
        }
        private string languagesDirectory = String.Empty;

        /// <summary>
        /// Set only at the end of a LoadLanguages run that finished without an exception; every
        /// guarded lookup checks it first and throws ENoLanguagesLoaded while it is false.
        /// </summary>
        private bool languagesLoaded = false;

        public LanguageInfo SelectedLanguage
        {
            get { return selectedLanguage; }
        }

        public List<LanguageInfo> AvailableLanguages { get { return availableLanguages; } }

        /// <summary>
        /// Load languages from the language directory.
        /// </summary>
        public void LoadLanguages()
        {
            //Clear available languages
            availableLanguages.Clear();
            //Deselect language
            selectedLanguage = null;

            //Load all availables
            string[] files = System.IO.Directory.GetFiles(languagesDirectory, "*.dll");
            // Only the top level of the directory is searched, and each DLL may yield several
            // languages, one per qualifying type; a file that cannot be loaded or whose types
            // cannot be listed throws out of this method with the list partly filled.
            foreach (string file in files)
            {
                //Load and find languages classes
                Assembly assembly = Assembly.LoadFrom(file);
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    //Check if public and non-abstract
                    if ((type.IsPublic) && (!type.IsAbstract))
                    {
                        // The interface is looked up by its full name, so a type qualifies whether
                        // it implements IInShopLanguage directly or through a base type; it also
                        // needs a public parameterless constructor for Activator.CreateInstance.
                        if (type.GetInterface(typeof(Quaretix.InShop.Designer.Languages.IInShopLanguage).ToString()) != null)
                        {
                            //Instance it and store language info
                            IInShopLanguage instance = (IInShopLanguage)Activator.CreateInstance(type);
                            LanguageInfo info = new LanguageInfo();
                            info.Instance = instance;
                            info.LanguageAuthor = instance.LanguageAuthor;
                            info.LanguageCode = instance.LanguageCode;
                            info.LanguageFlag = instance.LanguageFlag;
                            // CodeBase gives the assembly location in URI form rather than as a
                            // plain file path.
                            info.Path = assembly.CodeBase;
                            info.Assembly = assembly;
                            // A module without its own flag gets a bitmap embedded in this
                            // assembly, found by the manager's class name plus the
                            // .flag.defaultflag.bmp suffix.
                            if (info.LanguageFlag == null)
                                info.LanguageFlag = System.Drawing.Image.FromStream(this.GetType().Assembly.GetManifestResourceStream(this.GetType().Name + ".flag.defaultflag.bmp")) as System.Drawing.Bitmap;
                            info.LanguageName = instance.LanguageName;
                            availableLanguages.Add(info);
                        }
                    }
                }
            }
            languagesLoaded = true;
        }

        /// <summary>
        /// Dynamically store current language udate to the language definitions file.
        /// </summary>
        public void ExportCurrentLanguage(string secondLangCode)
        {

            // Needs a selected language; the export goes to the shared application data folder as
            // the selected code plus .xml, for example cs-CZ.xml.
            string targetFileName = Path.Combine(Application.CommonAppDataPath, selectedLanguage.LanguageCode + ".xml");
            
            //secondLangCode is language from which duplicate values are deleted into targetFile.
            LanguageInfo secondLangInfo = null;
            // A null or empty code skips the second language; an unknown code also leaves
            // secondLangInfo null through GetLanguage, and the export then runs with no second
            // instance and an empty name.
            if (!string.IsNullOrEmpty(secondLangCode))
                secondLangInfo = GetLanguage(secondLangCode);
            
            string secondLangName = string.Empty;

            if (secondLangInfo != null)
            {
                // The instance is given its assembly before LoadAllTables, so the second
                // language's tables are loaded before ExportAllTables receives that instance.
                secondLangInfo.Instance.Assembly = secondLangInfo.Assembly;
                secondLangInfo.Instance.LoadAllTables(secondLangInfo.Assembly);
                secondLangName = secondLangInfo.Instance.ENLanguageName;
            }

            IInShopLanguage secondLangInstance = (secondLangInfo != null) ? secondLangInfo.Instance : null;
            selectedLanguage.Instance.ExportAllTables(selectedLanguage.Assembly, targetFileName, selectedLanguage.Instance.ENLanguageName, secondLangInstance, secondLangName);
        }

        /// <summary>
        /// Select language.
        /// </summary>
        /// <param name="languageCode">Language code (for example cs-CZ).</param>
        public bool SelectLanguage(string languageCode)
        {
            // The checks run in a fixed order, first not loaded and then nothing found; an
            // unmatched code is reported by the return value, not by an exception, and the
            // selection is left as it was.
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            if (availableLanguages.Count == 0) throw new ENoLanguagesAvailable();
            //Find language among available languages
            foreach (LanguageInfo info in availableLanguages)
            {
                // Codes are compared case-insensitively, so cs-cz selects cs-CZ; the first
                // matching entry in load order wins.
                if (info.LanguageCode.ToLower().CompareTo(languageCode.ToLower()) == 0)
                {
                    selectedLanguage = info;
                    // The instance is pointed at its own assembly on every selection, before
                    // listeners are told of the change.
                    selectedLanguage.Instance.Assembly = info.Assembly;
                    if (OnLanguageChanged != null)
                        OnLanguageChanged(this, new LanguageChangedEventArgs(selectedLanguage));
                    return true;
                }
            }
            //We haven't found language..
            return false;
        }


        /// <summary>
        /// Unlike SelectLanguage, an empty list is not an error here and simply returns null, as an
        /// unmatched code does; the selection is not touched.
        /// </summary>
        public LanguageInfo GetLanguage(string languageCode)
        {
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            //Find language among available languages
            foreach (LanguageInfo info in availableLanguages)
            {
                if (info.LanguageCode.ToLower().CompareTo(languageCode.ToLower()) == 0)
                {
                    return info;
                }
            }
            //We haven't found language..
            return null;
        }

        /// <summary>
        /// Get string from current language pack.
        /// </summary>
        /// <param name="stringID">Numeric identifier.</param>
        public string GetString(Int32 stringID)
        {
            // This guard sequence of loaded, non-empty and selected is shared by the GetString
            // overloads and GetStringsForPrefix.
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            if (availableLanguages.Count == 0) throw new ENoLanguagesAvailable();
            if (selectedLanguage == null) throw new ENoLanguageSelected();
            return selectedLanguage.Instance.GetString(stringID);
        }

        /// <summary>
        /// Get string from current language pack from specific table/file.
        /// </summary>
        /// <param name="table">Table (resource ID from dll) to search.</param>
        /// <param name="stringID">Numeric identifier.</param>
        public string GetString(string table, Int32 stringID)
        {
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            if (availableLanguages.Count == 0) throw new ENoLanguagesAvailable();
            if (selectedLanguage == null) throw new ENoLanguageSelected();
            return selectedLanguage.Instance.GetString(table, stringID);
        }

        /// <summary>
        /// Get string from current language pack from specific table/file.
        /// </summary>
        /// <param name="table">Table (resource ID from dll) to search.</param>
        /// <param name="stringKey">Symbolic identifier.</param>
        public string GetString(string table, string stringKey)
        {
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            if (availableLanguages.Count == 0) throw new ENoLanguagesAvailable();
            if (selectedLanguage == null) throw new ENoLanguageSelected();
            // A null or empty table falls back to Normal here, while the numeric-ID overload
            // passes its table through unchanged.
            if (String.IsNullOrEmpty(table))
                table = "Normal";
            return selectedLanguage.Instance.GetString(table, stringKey);
        }

        public string GetString(string stringKey)
        {
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            if (availableLanguages.Count == 0) throw new ENoLanguagesAvailable();
            if (selectedLanguage == null) throw new ENoLanguageSelected();
            return selectedLanguage.Instance.GetString(stringKey);
        }

        /// <summary>
        /// Looks up a count-specific variant of stringKey. With key Item and count 3, Item.3 is
        /// tried first; if it exists, its {0} becomes 3 and its {1} becomes the literal {0}, so {0}
        /// files in {1} gives 3 files in {0}. Otherwise keys from Item.min(10,count) down to Item.0
        /// are tried, and the first non-empty one is returned unformatted; for count 25 that starts
        /// at Item.10. Failing those, the bare key is formatted with {0} kept as {0}.
        /// </summary>
        public string GetCountString(string stringKey, int count)
        {
            string text = GetString(stringKey + "." + count);
            if (!String.IsNullOrEmpty(text))
                return String.Format(text, count, "{0}");
            else
            {
                // A negative count makes the start index negative, so the loop is skipped and the
                // bare key is used.
                for (int i = Math.Min(10, count); i >= 0; i--)
                {
                    text = GetString(stringKey + "." + i.ToString());
                    if (!String.IsNullOrEmpty(text))
                        return text;
                }

                text = GetString(stringKey);
                return String.Format(text, "{0}");
            }
        }

        /// <summary>
        /// The table comes from the owner's LocalisationAttribute and defaults to Normal.
        /// </summary>
        public string GetString(System.Windows.Forms.Control owner, string stringKey)
        {
            string table = getControlTableName(owner.GetType());
            if (String.IsNullOrEmpty(table))
                table = "Normal";

            return GetString(owner, table, stringKey);
        }

        /// <summary>
        /// Tries the key under the owner's name first, then under each base class name, stopping
        /// before Form or UserControl. For a LoginForm derived from BaseDialog derived from Form,
        /// it tries LoginForm.Title and then BaseDialog.Title. Base classes are tried by type name
        /// only, not by their attribute ControlName, and if nothing matches the last empty result
        /// is returned.
        /// </summary>
        public string GetString(System.Windows.Forms.Control owner, string table, string stringKey)
        {
            Type t = owner.GetType();
            string prefix = getControlName(t);
            string changedPrefix = prefix;
            string text = GetString(table, changedPrefix + "." + stringKey);

            while (string.IsNullOrEmpty(text))
            {
                t = t.BaseType;
                if (t == typeof(System.Windows.Forms.Form) || t == typeof(System.Windows.Forms.UserControl) || t == null)
                {
                    break;
                }
                changedPrefix = t.Name;
                text = GetString(table, changedPrefix + "." + stringKey);
            }

            return text;
        }

        /// <summary>
        /// Returns the attribute's ControlName when one is set, else the bare type name; attributes
        /// are read with inherit set, so one on a base class also counts, and when several carry a
        /// name the last one seen wins.
        /// </summary>
        private static string getControlName(Type type)
        {
            string controlName = type.Name;
            object[] attrs = type.GetCustomAttributes(typeof(LocalisationAttribute), true);
            if (attrs != null)
            {
                foreach (object o in attrs)
                {
                    if (o is LocalisationAttribute)
                    {
                        LocalisationAttribute attr = o as LocalisationAttribute;
                        if (!string.IsNullOrEmpty(attr.ControlName))
                            controlName = attr.ControlName;
                    }
                }
            }
            return controlName;
        }

        /// <summary>
        /// Same attribute scan as getControlName but for TableName; it returns null rather than a
        /// default when none is set, and callers substitute Normal.
        /// </summary>
        private static string getControlTableName(Type type)
        {
            string tableName = null;
            object[] attrs = type.GetCustomAttributes(typeof(LocalisationAttribute), true);
            if (attrs != null)
            {
                foreach (object o in attrs)
                {
                    if (o is LocalisationAttribute)
                    {
                        LocalisationAttribute attr = o as LocalisationAttribute;
                        if (!string.IsNullOrEmpty(attr.TableName))
                            tableName = attr.TableName;
                    }
                }
            }

            return tableName;
        }

        /// <summary>
        /// Only a numeric TextID is resolved, through the numeric-ID lookup; any other TextID
        /// yields an empty string without running the guards.
        /// </summary>
        public string GetString(LocalisationAttribute localisationAttribute)
        {
            Int32 stringID = 0;
            if (Int32.TryParse(localisationAttribute.TextID, out stringID))
                return GetString(stringID);
            else
                return String.Empty;
        }

        /// <summary>
        /// Requires exactly one LocalisationAttribute on the property, inherited ones included;
        /// zero or several give an empty string.
        /// </summary>
        public string GetString(System.Reflection.PropertyInfo pi)
        {
            object[] attrs = pi.GetCustomAttributes(typeof(LocalisationAttribute), true);
            if (attrs.Length == 1)
                return GetString(attrs[0] as LocalisationAttribute);
            else
                return String.Empty;
        }

        /// <summary>
        /// multilanguage wrapper for LanguageInfo class method - FormatCountString
        /// </summary>
        public string FormatCountString(string format, params object[] parameters)
        {
            // Assumes a language is selected, because none of the guard checks of the GetString
            // overloads run here.
            return this.selectedLanguage.Instance.FormatCountString(format, parameters);
        }      

        /// <summary>
        /// Get Dictionary of pairs (symbolic name, text) where symbolic name starts with prefix and text the belonging text.
        /// </summary>
        /// <param name="prefix"></param>
        private Dictionary<string, string> GetStringsForPrefix(string prefix)
        {
            // Prefix lookups without an explicit table read the Normal table.
            return GetStringsForPrefix("Normal", prefix);
        }

        /// <summary>
        /// Get Dictionary of pairs (symbolic name, text) where symbolic name starts with prefix and text the belonging text.
        /// </summary>
        private Dictionary<string, string> GetStringsForPrefix(string table, string prefix)
        {
            if (!languagesLoaded) throw new ENoLanguagesLoaded();
            if (availableLanguages.Count == 0) throw new ENoLanguagesAvailable();
            if (selectedLanguage == null) throw new ENoLanguageSelected();
            return selectedLanguage.Instance.GetStrings(table, prefix);
        }

        public string FormatNumber(double value, string unit)
        {
            // A value equal to Int32.MinValue is not formatted and is replaced by string ID 73 of
            // the current language; any other value is formatted by the selected language without
            // the guard checks.
            if (value == Int32.MinValue)
                return this.GetString(73);
            return this.selectedLanguage.Instance.FormatNumber(value, unit);
        }

        public string FormatNumber(double value, string unit, int numOfDecimalPlaces)
        {
            if (value == Int32.MinValue)
                return this.GetString(73);
            return this.selectedLanguage.Instance.FormatNumber(value, unit, numOfDecimalPlaces);
        }

        /// <summary>
        /// Public variant of getControlTableName that returns the first non-empty TableName
        /// encountered instead of the last, and null when there is none.
        /// </summary>
        public string getTableName(Control control)
        {
            object[] attrs = control.GetType().GetCustomAttributes(typeof(LocalisationAttribute), true);
            if (attrs != null)
            {
                foreach (object o in attrs)
                {
                    if (o is LocalisationAttribute)
                    {
                        LocalisationAttribute attr = o as LocalisationAttribute;
                        if (!string.IsNullOrEmpty(attr.TableName))
                            return attr.TableName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the table and control name from every LocalisationAttribute on the type,
        /// inherited ones included, with later non-empty values overriding earlier ones. With a
        /// ControlName the strings are looked up under that name, otherwise under the type name. An
        /// attribute with TableName Dialogs and no ControlName on OrderForm therefore looks up
        /// OrderForm keys in Dialogs.
        /// </summary>
        public bool LocalizeControl(System.Windows.Forms.Control control)
        {
            string table = "Normal";
            string controlName = String.Empty;

            //first we need to get table and control name from assembly attributes
            object[] attrs = control.GetType().GetCustomAttributes(typeof(LocalisationAttribute), true);
            if (attrs != null)
            {
                foreach (object o in attrs)
                {
                    if (o is LocalisationAttribute)
                    {
                        LocalisationAttribute attr = o as LocalisationAttribute;
                        if (!string.IsNullOrEmpty(attr.TableName))
                            table = attr.TableName;
                        if (!string.IsNullOrEmpty(attr.ControlName))
                            controlName = attr.ControlName;
                    }
                }
                if (!String.IsNullOrEmpty(controlName))
                    return this.LocalizeControl(table, control, controlName);
            }

            return this.LocalizeControl(table, control);
        }

        public bool LocalizeControl(string table, System.Windows.Forms.Control control)
        {
            return this.LocalizeControl(table, control, null);
        }

        /// <summary>
        /// Returns true only when every string found for the control was applied, and a control
        /// with no strings at all also returns true; the currency-edit pass for forms and user
        /// controls runs first and does not count toward that result.
        /// </summary>
        public bool LocalizeControl(string table, System.Windows.Forms.Control control, string controlName)
        {
            //Musime na zacatku lokalizace separatne zpracovat texty v LokalizedCurrencyEditech, pro vsechny forms
            if ((control is System.Windows.Forms.UserControl) || (control is System.Windows.Forms.Form))
            {
                // The currency-edit empty text is looked up through the form's name chain in the
                // chosen table, then by the bare key as a fallback.
                string text = this.GetString(control, table, "CurrencyEdit.EmptyText");
                //jestli mame prazdny text v aktivnim zdroji stringu, vezmeme si ho z normalniho
                if (string.IsNullOrEmpty(text))
                    text = this.GetString("CurrencyEdit.EmptyText");

                // Children are copied into a list before any of them is changed; only those whose
                // type name is exactly LabeledCurrencyEdit or CurrencyEdit get NullString set, so
                // subclasses with other names are skipped.
                var children = control.FindAllChildren(false);
                var childrenList = children.ToList();
                foreach (System.Windows.Forms.Control c in childrenList)
                {
                    System.Type t = c.GetType();
                    //Jestli mame LocalisationAttribut nastaven tak, aby se s nim zpracoval texts
                    if ((t.Name == "LabeledCurrencyEdit") || (t.Name == "CurrencyEdit"))
                        this.updateControlText(c, "NullString", text);
                }
            }

            int updated = 0;
            int missing = 0;
            // The keys are property paths relative to the control, in the forms updateControlText
            // understands, merged from the control's name and its base class names.
            Dictionary<string, string> strings = this.getStringsForControl(table, control, controlName);
            if (strings == null)
                return false;
            List<KeyValuePair<string, string>> tooltips = null;
            // A control with no parent cannot reach a form's ToolTip yet, so its failed tooltip
            // keys are collected for later; the list exists only in that case.
            if (control.Parent == null)
                tooltips = new List<KeyValuePair<string, string>>();
            foreach (string key in strings.Keys)
            {
                string property = key;
                if (this.updateControlText(control, property, strings[key]))
                    updated++;
                else
                {
                    // Only keys named tooltip or containing .tooltip are deferred, and a bare hint
                    // key that fails is counted as missing but not kept; deferred keys also count
                    // as missing, so the method returns false for them.
                    if (control.Parent == null && (property.ToLower() == "tooltip" || property.ToLower().Contains(".tooltip")))
                    {
                        tooltips.Add(new KeyValuePair<string, string>(key, strings[key]));
                    }
                    missing++;
                }
            }
            if (control.Parent == null && tooltips != null && tooltips.Count > 0)
            {
                // The handlers reapply the stored tooltips once a parent is set and drop them on
                // disposal; the pairs are kept in controlToolTips under this control.
                control.ParentChanged += new EventHandler(control_ParentChanged);
                this.registerControlToolTips(control, tooltips);
                control.Disposed += new EventHandler(control_Disposed);
                //Korektni reseni problemu by bylo vytvorit drzak na deklaraci a obsluzit prislusne udalosti.
                //Takove rieseni by ovsem opet znamenalo natahovat se do apliakce a zatezovat ho technologickym kodem pouze pro lokalizaci
                //Proto jsem radeji pouzil dictionary
            }

            return (missing == 0);
        }

        /// <summary>
        /// Removes the control's deferred tooltip list, but only when the control still has a
        /// parent at the moment it is disposed.
        /// </summary>
        void control_Disposed(object sender, EventArgs e)
        {
            if ((sender is Control) && ((sender as Control).Parent != null))
            {
                Control control = sender as Control;
                if (this.controlToolTips != null)
                {
                    if (this.controlToolTips.ContainsKey(control))
                    {
                        List<KeyValuePair<string, string>> tooltips = this.controlToolTips[control];
                        tooltips.Clear();
                        this.controlToolTips.Remove(control);
                    }
                }
            }
        }

        /// <summary>
        /// Created on first registration; maps each parentless localised control to the tooltip key
        /// and text pairs that could not be set at localisation time.
        /// </summary>
        private Dictionary<System.Windows.Forms.Control, List<KeyValuePair<string, string>>> controlToolTips;
        /// <summary>
        /// A later registration for the same control replaces its list rather than merging with it.
        /// </summary>
        private void registerControlToolTips(System.Windows.Forms.Control control, List<KeyValuePair<string, string>> tooltips)
        {
            if (controlToolTips == null)
                controlToolTips = new Dictionary<Control, List<KeyValuePair<string, string>>>();
            if (controlToolTips.ContainsKey(control))
                controlToolTips[control] = tooltips;
            else
                controlToolTips.Add(control, tooltips);
        }

        /// <summary>
        /// Runs on every change to a non-null parent, so the stored tooltips are applied again each
        /// time the control is moved; entries are not removed here.
        /// </summary>
        private void control_ParentChanged(object sender, EventArgs e)
        {
            if ((sender is Control) && ((sender as Control).Parent != null))
            {
                //toto nahodou nemusi byt nutne, resi to problem u ctrl+F5 - tohle je totiz rychlejsi na vykonani a tooltip se nastavi pred inicializaci tlacitka
                //drive byl na poradi, ale ctrl+F5 lokalizaci rozbil - to je druha vec.
                //takze proc to dam zase prvni
                if (this.controlToolTips != null)
                {
                    var tooltips = this.controlToolTips[sender as Control];
                    if (tooltips != null)
                    {
                        foreach (var kv in tooltips)
                        {
                            this.updateControlText(sender as Control, kv.Key, kv.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the merged key-to-text map: strings under the given name or type name first, then
        /// those under each base class name up to, but not including, UserControl, Form or Control.
        /// A key already present is kept, so the most derived class wins. If OrderForm and its base
        /// EditForm both define Text, OrderForm's text is used, while keys defined only by EditForm
        /// are added.
        /// </summary>
        private Dictionary<string, string> getStringsForControl(string table, System.Windows.Forms.Control control, string controlName)
        {
            System.Type type = control.GetType();
            string prefix;
            if (String.IsNullOrEmpty(controlName))
                prefix = type.Name;
            else
                prefix = controlName;
            Dictionary<string, string> strings = this.GetStringsForPrefix(table, prefix);

            for (System.Type baseType = type.BaseType;
                baseType != null && baseType != typeof(System.Windows.Forms.UserControl) && baseType != typeof(System.Windows.Forms.Form) && baseType != typeof(System.Windows.Forms.Control);
                baseType = baseType.BaseType)
            {
                prefix = baseType.Name;
                Dictionary<string, string> baseStrings = null;
                baseStrings = this.GetStringsForPrefix(table, prefix);
                foreach (string key in baseStrings.Keys)
                {
                    if (!strings.ContainsKey(key))
                        strings.Add(key, baseStrings[key]);
                }
            }

            return strings;
        }

        /// <summary>
        /// Applies one localisation key to a control and reports whether it was set, with any
        /// exception turned into false. Keys take four forms: tooltip or hint, Property,
        /// Property:index for list and combo items, and child.rest, which resolves child and
        /// recurses with rest.
        /// </summary>
        private bool updateControlText(System.Windows.Forms.Control mainControl, string property, string text)
        {
            try
            {

                //Zjisti, jestli control je ve tride definovany jako property nebo field
                //a natahne tuto hodnotu do objektu obj.
                //Pote updatuje modifikovany objekt a pokousi se vykonat:
                //1. obj.SetValue (staci pro stringy)
                //2. nastavit Text reprezentujici objekt value (napr. DataGridViewCell.ToolTipText = value)
                //3. zapsat v objektu ToString() property hodnotu value (napr. DataGridViewCell.Tag = value)
                System.Type type = mainControl.GetType();


                // A key with no dot names a member of mainControl itself.
                if (!property.Contains("."))
                {
                    if ((property.ToLower() == "tooltip") || (property.ToLower() == "hint"))
                    {
                        // Tooltips go to the nearest ToolTip component of a Form or UserControl
                        // ancestor; the result is false when none is found, which is the case
                        // LocalizeControl defers.
                        return this.setToolTip(mainControl, text);
                    }
                    string index = null;

                    // For Items:2 the property is Items and the index is 2; anything after a
                    // second colon is ignored.
                    if (property.Contains(":"))
                    {
                        string[] fields = property.Split(':');
                        property = fields[0];
                        index = fields[1];
                    }

                    // Properties are found case-insensitively at any visibility, inherited ones
                    // included, while fields are searched only on the class that declares them.
                    PropertyInfo pi = type.GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
                    FieldInfo fi = null;
                    if (pi == null)
                        fi = type.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
                    // For a UserControl, fields declared on the base class are also tried, and,
                    // unless that base is UserControl itself, fields on the class above it, since
                    // DeclaredOnly hides inherited fields.
                    if (fi == null && mainControl is System.Windows.Forms.UserControl)
                    {
                        fi = type.BaseType.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
                        if (fi == null && type.BaseType != typeof(System.Windows.Forms.UserControl) && type.BaseType.BaseType != null)
                            fi = type.BaseType.BaseType.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
                    }

                    if (pi != null)
                    {
                        // A class-typed member other than string holds a sub-object, which is
                        // updated instead of the member itself.
                        if ((pi.PropertyType.IsClass) && (pi.PropertyType != typeof(System.String)))
                        {
                            object obj = pi.GetValue(mainControl, null);

                            //Jestli jsme vyextrahovali ListBox.ObjectCollection pokusime se ho updatnout
                            if (obj is System.Windows.Forms.ListBox.ObjectCollection)
                            {
                                // A list box collection with an index is updated in place. A
                                // numeric index replaces that item, so an index out of range
                                // throws and ends as false; any other index replaces the first
                                // item whose ToString matches it case-insensitively, so
                                // Items:Apple replaces the item shown as apple. With no index the
                                // collection is not changed.
                                if (!String.IsNullOrEmpty(index))
                                {
                                    int num;
                                    if (Int32.TryParse(index, out num)) //Index prvku
                                    {
                                        System.Windows.Forms.ListBox.ObjectCollection indexedCollection = obj as System.Windows.Forms.ListBox.ObjectCollection;
                                        indexedCollection[num] = text;
                                        return true;
                                    }
                                    else
                                    {
                                        System.Windows.Forms.ListBox.ObjectCollection collection = obj as System.Windows.Forms.ListBox.ObjectCollection;
                                        for (int i = 0; i < collection.Count; i++)
                                        {
                                            object element = collection[i];
                                            string elementText = element.ToString();
                                            if (elementText.ToLower() == index.ToLower()) //Text elementu
                                            {
                                                collection[i] = text;
                                                return true;
                                            }
                                        }
                                        return false;
                                    }
                                }
                            }

                            //Jestli jsme vyextrahovali ComboData.ObjectCollection pokusime se ho updatnout
                            if (obj is System.Windows.Forms.ComboBox.ObjectCollection)
                            {
                                // Combo box items follow the same index rules as list box items.
                                if (!String.IsNullOrEmpty(index))
                                {
                                    int num;
                                    if (Int32.TryParse(index, out num))
                                    {
                                        System.Windows.Forms.ComboBox.ObjectCollection collection = obj as System.Windows.Forms.ComboBox.ObjectCollection;
                                        collection[num] = text;
                                        return true;
                                    }
                                    else
                                    {
                                        System.Windows.Forms.ComboBox.ObjectCollection collection = obj as System.Windows.Forms.ComboBox.ObjectCollection;
                                        for (int i = 0; i < collection.Count; i++)
                                        {
                                            object element = collection[i];
                                            string elementText = element.ToString();
                                            if (elementText.ToLower() == index.ToLower())
                                            {
                                                collection[i] = text;
                                                return true;
                                            }
                                        }
                                        return false;
                                    }
                                }
                            }

                            //Jestli jsme vyextrahovali nejaky Control, pokusime se ho taky updatnout
                            if (obj is System.Windows.Forms.Control)
                            {
                                //Jestli je to newDataGridViewTextBoxColumn, je v nem zajimavejsi HeaderText
                                if (obj is System.Windows.Forms.DataGridViewTextBoxColumn)
                                {
                                    return this.updateControlText(obj as Control, "HeaderText", text);
                                }

                                if (obj.GetType().Name == "AVLabeledEdit")
                                    return this.updateControlText(obj as Control, "LabeledEdit", text);

                                // Other nested controls take the text on their Text member or,
                                // failing that, on a member named Caption, through the same
                                // lookup.
                                if (this.updateControlText(obj as Control, "Text", text) || this.updateControlText(obj as Control, "Caption", text))
                                    return true;

                                return false;
                            }
                            return false;
                        }
                        else
                        {
                            // Strings and value types are assigned directly. A read-only property
                            // is skipped but still reported as applied, and a value-type property
                            // throws on the string, which the catch turns into false.
                            if (pi.CanWrite)
                                pi.SetValue(mainControl, text, null);
                            //protoze muze byt predan i jiny retezec nez __property__:index nebo __property__, tak se vraci vzdycky true, abychom se radsi nepokouseli zachranovat vyhledavanim atributu s danym retezcem
                            return true;
                        }
                    }
                    else
                    {
                        // Fields are used only when no property of that name exists.
                        if (fi != null)
                        {
                            if ((fi.FieldType.IsClass) && (fi.FieldType != typeof(System.String)))
                            {
                                object obj = fi.GetValue(mainControl);
                                //Jestli jsme vyextrahovali nejaky Control, pokusime se ho taky updatnout
                                if (obj is System.Windows.Forms.Control)
                                {
                                    //Jestli je to newDataGridViewTextBoxColumn, je v nem zajimavejsi HeaderText
                                    if (obj is System.Windows.Forms.DataGridViewTextBoxColumn)
                                    {
                                        return this.updateControlText(obj as Control, "HeaderText", text);
                                    }

                                    if (obj.GetType().Name == "AVLabeledEdit")
                                        return this.updateControlText(obj as Control, "LabelText", text);

                                    if (this.updateControlText(obj as Control, "Text", text) || this.updateControlText(obj as Control, "Caption", text))
                                        return true;

                                    return false;
                                }

                                // Field objects that are not controls are handled by kind: grid
                                // columns take HeaderText, while list view column headers and tool
                                // strip items take Text.
                                if (obj is System.Windows.Forms.DataGridViewColumn)
                                {
                                    return this.updateDataGridViewColumn(obj as System.Windows.Forms.DataGridViewColumn, "HeaderText", text);
                                }

                                if (obj is System.Windows.Forms.ColumnHeader)
                                {
                                    return this.updateColumnHeader(obj as System.Windows.Forms.ColumnHeader, "Text", text);
                                }

                                if (obj is System.Windows.Forms.ToolStripItem)
                                {
                                    return this.updateToolstripItem(obj as System.Windows.Forms.ToolStripItem, "Text", text);
                                }
                                return false;
                            }
                            else
                            {
                                // A string field is set directly; a value-type field throws on the
                                // string, and the catch returns false.
                                fi.SetValue(mainControl, text);
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Only the first segment is resolved here and the rest is passed on, so
                    // panel1.okButton.Text recurses through panel1 and then okButton, and
                    // okButton.ToolTip reaches the tooltip branch for okButton.
                    string[] fields = property.Split('.');
                    object obj = getChildObject(mainControl, fields[0]);
                    if (obj != null)
                    {
                        if (obj is System.Windows.Forms.Control)
                        {
                            string childProperty = property.Substring(fields[0].Length + 1);
                            return updateControlText(obj as System.Windows.Forms.Control, childProperty, text);
                        }
                        // Tool strip items and grid columns accept a single property name as the
                        // remainder, such as saveItem.ToolTipText.
                        if (obj is System.Windows.Forms.ToolStripItem)
                        {
                            string childProperty = property.Substring(fields[0].Length + 1);
                            return updateToolstripItem(obj as System.Windows.Forms.ToolStripItem, childProperty, text);
                        }
                        if (obj is System.Windows.Forms.DataGridViewColumn)
                        {
                            string childProperty = property.Substring(fields[0].Length + 1);
                            return updateDataGridViewColumn(obj as System.Windows.Forms.DataGridViewColumn, childProperty, text);
                        }
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts text and tooltiptext in any letter case; other names give false.
        /// </summary>
        private bool updateToolstripItem(System.Windows.Forms.ToolStripItem tsItem, string property, string text)
        {
            try
            {
                System.Type type = tsItem.GetType();
                if (property.ToLower() == "text")
                {
                    tsItem.Text = text;
                    return true;
                }
                if (property.ToLower() == "tooltiptext")
                {
                    tsItem.ToolTipText = text;
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the text property of a list view column header is supported, in any letter case.
        /// </summary>
        private bool updateColumnHeader(System.Windows.Forms.ColumnHeader columnHeader, string property, string text)
        {
            try
            {
                System.Type type = columnHeader.GetType();
                if (property.ToLower() == "text")
                {
                    columnHeader.Text = text;
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps text, headertext and header to HeaderText, and tooltiptext and tooltip to
        /// ToolTipText, all case-insensitively.
        /// </summary>
        private bool updateDataGridViewColumn(System.Windows.Forms.DataGridViewColumn column, string property, string text)
        {
            try
            {
                System.Type type = column.GetType();
                if ((property.ToLower() == "text") || (property.ToLower() == "headertext") || (property.ToLower() == "header"))
                {
                    column.HeaderText = text;
                    return true;
                }
                if ((property.ToLower() == "tooltiptext") || (property.ToLower() == "tooltip"))
                {
                    column.ToolTipText = text;
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Registers the text on the first ToolTip component found among the control's Form or
        /// UserControl ancestors.
        /// </summary>
        private bool setToolTip(System.Windows.Forms.Control control, string text)
        {
            ToolTip toolTip = getParentFormToolTip(control);
            if (toolTip != null)
            {
                toolTip.SetToolTip(control, text);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Walks from the control itself up the Parent chain and checks each Form or UserControl in
        /// turn, so a tooltip component on an inner user control is used before one on the outer
        /// form.
        /// </summary>
        private static ToolTip getParentFormToolTip(Control control)
        {
            for (System.Windows.Forms.Control parentControl = control; parentControl != null; parentControl = parentControl.Parent)
            {
                if ((parentControl is System.Windows.Forms.Form) || (parentControl is System.Windows.Forms.UserControl))
                {
                    ToolTip toolTip = findToolTipControl(parentControl as System.Windows.Forms.ContainerControl);
                    if (toolTip != null)
                    {
                        return toolTip;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches public instance properties of ToolTip type, then non-public fields declared on
        /// the control's own class, then non-public fields declared on its direct base class only,
        /// and returns the first non-null ToolTip. The base class step is skipped when the
        /// control's class is exactly UserControl or Form.
        /// </summary>
        private static ToolTip findToolTipControl(ContainerControl control)
        {
            Type type = control.GetType();

            foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (isTypeOf(pi.PropertyType, typeof(ToolTip)))
                {
                    object o = pi.GetValue(control, null);
                    if (o != null)
                        return o as ToolTip;
                }
            }

            foreach (FieldInfo fi in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (isTypeOf(fi.FieldType, typeof(ToolTip)))
                {
                    object o = fi.GetValue(control);
                    if (o != null)
                        return o as ToolTip;
                }
            }

            if (type == typeof(UserControl) || type == typeof(Form) || type == typeof(System.Object))
                return null;

            foreach (FieldInfo fi in type.BaseType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (isTypeOf(fi.FieldType, typeof(ToolTip)))
                {
                    object o = fi.GetValue(control);
                    if (o != null)
                        return o as ToolTip;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks child's base types recursively: true once parent is reached, false once the chain
        /// ends at null. A class derived from ToolTip matches after one step, while string reaches
        /// object and then null.
        /// </summary>
        private static bool isTypeOf(Type child, Type parent)
        {
            if (child == parent)
                return true;
            else if (child == null)
                return false;
            else
                return isTypeOf(child.BaseType, parent);
        }

        /// <summary>
        /// Resolves the first segment of a dotted key: a property of any visibility by
        /// case-insensitive name, else a field declared on the control's class or on its direct
        /// base class, else null.
        /// </summary>
        private static Object getChildObject(Control mainControl, string property)
        {
            System.Type type = mainControl.GetType();
            PropertyInfo pi = type.GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
            if (pi != null)
            {
                return pi.GetValue(mainControl, null);
            }
            else
            {
                FieldInfo fi = type.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
                if (fi == null && type != typeof(System.Windows.Forms.UserControl) && type != typeof(System.Windows.Forms.Form) && type != typeof(System.Object))
                {
                    System.Type baseType = type.BaseType;
                    fi = baseType.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
                }
                if (fi != null)
                {
                    return fi.GetValue(mainControl);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Strips the prefix plus a dot from the start of value, matching case-insensitively.
        /// OrderForm.Text with prefix orderform gives Text, while OrderFormX.Text is returned
        /// unchanged because the dot must follow the prefix.
        /// </summary>
        private static string removePrefix(string value, string prefix)
        {
            if (value.ToLower().StartsWith(prefix.ToLower() + "."))
            {
                return value.Substring(prefix.Length + 1);
            }

            return value;
        }

    }

    /// <summary>
    /// Carries the language chosen by SelectLanguage to OnLanguageChanged handlers.
    /// </summary>
    public class LanguageChangedEventArgs : System.EventArgs
    {
        private LanguageInfo activeLanguage;

        public LanguageChangedEventArgs(LanguageInfo activeLanguage) { this.activeLanguage = activeLanguage; }

        public LanguageInfo ActiveLanguage
        {
            get { return activeLanguage; }
        }

    }

    /// <summary>
    /// Describes one loaded language: its display data copied from the module at load time, the
    /// live module instance and the assembly it came from.
    /// </summary>
    public class LanguageInfo
    {
        private string languageName;
        private string languageCode;
        private string languageAuthor;
        private System.Drawing.Bitmap languageFlag;
        private IInShopLanguage instance;

        //Path k dll  - poskytuje informaci o umisteni modulu.
        public string Path;

        //Persistence of assembly
        public Assembly Assembly;

        public string LanguageName
        {
            get { return languageName; }
            set { languageName = value; }
        }

        public string LanguageCode
        {
            get { return languageCode; }
            set { languageCode = value; }
        }

        public string LanguageAuthor
        {
            get { return languageAuthor; }
            set { languageAuthor = value; }
        }

        public System.Drawing.Bitmap LanguageFlag
        {
            get { return languageFlag; }
            set { languageFlag = value; }
        }

        public IInShopLanguage Instance
        {
            get { return instance; }
            set { instance = value; }
        }

    }

    /// <summary>
    /// Thrown by guarded lookups made before SelectLanguage has matched a code.
    /// </summary>
    public class ENoLanguageSelected : System.Exception
    {
        public override string Message
        {
            get { return "No active language selected!"; }
        }
    }

    /// <summary>
    /// Thrown by guarded lookups made before a LoadLanguages run has completed.
    /// </summary>
    public class ENoLanguagesLoaded : System.Exception
    {
        public override string Message
        {
            get { return "No languages loaded yet! You must first fire 'LoadLanguages()' method."; }
        }
    }

    /// <summary>
    /// Thrown by guarded lookups when the last LoadLanguages run found no language types in the
    /// directory's DLLs.
    /// </summary>
    public class ENoLanguagesAvailable : System.Exception
    {
        public override string Message
        {
            get { return "No any language module available."; }
        }
    }

}
