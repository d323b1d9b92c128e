/*
 * Edits one product inside a codebook window: it fills the editor's tabs from the current Product,
 * writes user edits back into that object, and saves it on request. IndexChanged resets
 * per-product state and calls UpdateGUIData, which fills each tab in turn: language texts, linked
 * codebooks, flags, categories, prices, discounts, relations, parameters, components, pictures,
 * URL references and own fields. Control handlers change the Product directly and then call
 * DataChanged, which sets dataChanged and passes the change on to the master form. UpdateObject
 * writes back the texts still open in the editors, checks names and amount prices, stores the
 * parameter order, saves the product, and then applies the file and URL changes. Infrastructure
 * must be set before anything else, because the file system, language texts and business core all
 * come from it. Programmatic filling is wrapped in lockEvents/unlockEvents or in the disable
 * flags, so that handlers do not mistake it for user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Designer.Modules.PropertiesSettings;
using Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings;
using ProductFlag = Quaretix.InShop.Designer.Modules.Gifts.ModuleControl.ProductFlag;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Relation kinds shown on the relations tab, one tab of tcRelationTypes each, in this order.
    /// </summary>
    public enum ProductsRelationsType
    {
        /// <summary>
        /// getCurrentRelationsType casts tcRelationTypes.SelectedIndex straight to this enum, so
        /// inserting or reordering members shifts which tab means which relation kind.
        /// </summary>
        BandedProducts,
        GroupedProducts,
        RecommendedProducts,
        SpeciallyRecommendedProducts,
        AlternativeProducts
    }

    public partial class ProductsCodebookEdit
    {
        // Images of imageList marking the buying, end and recommended price list in the price grid.
        private const int IMAGE_BUYING_PRICELIST = 10;
        private const int IMAGE_END_PRICELIST = 11;
        private const int IMAGE_RECOMMENDED_PRICELIST = 12;

        /// <summary>
        /// The category the editor was opened for; CreateNewItem links each new product to it when
        /// it is not null.
        /// </summary>
        private Level sourceLevel;
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// The edited object is held as BaseBusinessObject for the interface, but every method here
        /// reads it through ActualItemObject as a Product.
        /// </summary>
        private BaseBusinessObject actualItem;
        private EditorModes editorMode;
        private IMasterEditForm masterEditForm;
        /// <summary>
        /// Debug output in this file goes through WriteDebug and the infrastructure, not through
        /// this logger.
        /// </summary>
        private BusinessLayer.DebugLogger _logger;
        /// <summary>
        /// Created by the Infrastructure setter; showPictures clears and loads it, and UpdateObject
        /// applies its changes after a successful save.
        /// </summary>
        private SQLFileSystem sqlFileSystem;
        /// <summary>
        /// Told to refresh at the very end of UpdateGUIData, once every tab holds the new product.
        /// </summary>
        private ModulesIntegrator integrator;
        /// <summary>
        /// Own fields panel: it is loaded with the product, refreshed per language, and written
        /// back both with the language texts and before saving.
        /// </summary>
        private OwnFields ownfields;
        /// <summary>
        /// Language toolbar; its selected language ID decides which ProductBaseLangAttrs the name
        /// and description editors show.
        /// </summary>
        private LangAttributesToolbar tbLangAttrs;
        private AVCategoryTreeView categoryTreeView;
        private ImageList imageList;
        /// <summary>
        /// Settings controls for non-selectable parameters; showPropertySettingsControl makes
        /// visible only those matching the chosen parameter's property type.
        /// </summary>
        private List<UserControl> propertySettings;
        /// <summary>
        /// Settings controls for selectable parameters, handled the same way with the selectable
        /// flag set.
        /// </summary>
        private List<UserControl> selectablePropertySettings;
        /// <summary>
        /// Maps each row of lbProducts to a position in ComponentOfProducts; showComponents fills
        /// it so that row i maps to position i.
        /// </summary>
        private List<int> assemblyIndexes;
        private WYSIWYGEditor weDescription;
        private WYSIWYGEditor weEnhancedDescription;
        private PKPopup _popup;
        private string _backupExternalPath;
        /// <summary>
        /// Emptied after each successful save, so at MasterFormClosing it holds only files inserted
        /// since the last save.
        /// </summary>
        private List<Guid> _insertedFiles = new List<Guid>();
        /// <summary>
        /// Reset to null by IndexChanged whenever another product is shown.
        /// </summary>
        private List<KeyValuePair<int, string>> _prevDescriptionImages;
        private List<KeyValuePair<int, string>> _prevEnhDescriptionImages;
        /// <summary>
        /// Set by showPropertySettings from the selected grid row, and cleared by IndexChanged.
        /// </summary>
        private ProductPropertyRefinement actualObjectProperty;

        #region IMasterEditControl Members

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                // A new SQLFileSystem is created each time a non-null infrastructure is assigned;
                // assigning null keeps the previous file system.
                if (infrastructure != null)
                    sqlFileSystem = new SQLFileSystem(infrastructure.DbEngine);
            }
        }

        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set { actualItem = value; }
        }

        public Product ActualItemObject
        {
            // The explicit cast gives null for a null item and throws InvalidCastException for any
            // other kind of business object.
            get { return (Product)actualItem; }
            set { actualItem = value; }
        }

        /// <summary>
        /// The parameter whose settings control is shown (selected in one of the parameter grids).
        /// </summary>
        public ProductPropertyRefinement ActualObjectProperty
        {
            get { return actualObjectProperty; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            get { return editorMode; }
            set { editorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            set { masterEditForm = value; }
        }

        /// <summary>
        /// Cleared when another product is shown, after a successful save, and after a language
        /// switch that restores its earlier value.
        /// </summary>
        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        public void DataChanged()
        {
            // Calls arriving while events are disabled are ignored, so values set by the editor
            // itself do not mark the product as changed.
            if (eventsDisabled)
                return;
            dataChanged = true;
            // The master form is told only once it has been assigned through MasterEditForm.
            if (masterEditForm != null)
                masterEditForm.DataChanged();
        }

        /// <summary>
        /// Another product is shown: what was read for the previous one is dropped and every tab
        /// is filled again.
        /// </summary>
        public void IndexChanged()
        {
            // The image lists and the shown language are cleared before filling, so
            // UpdateLanguageAttributeValues, which returns while _descriptionsShownForLang is 0,
            // cannot write the previous product's texts into this one.
            _prevDescriptionImages = null;
            _prevEnhDescriptionImages = null;
            _descriptionsShownForLang = 0;
            onlyRefreshPrice = false;
            actualObjectProperty = null;
            // Resetting this makes showPictures read the files of the new product instead of
            // returning early.
            PictureRead = false;
            lockEvents();
            try
            {
                UpdateGUIData();
            }
            finally
            {
                // unlockEvents runs in finally, so an exception while filling still releases the
                // lock.
                unlockEvents();
            }
            // A freshly shown product always starts unchanged, whatever the filling did to the
            // flag.
            dataChanged = false;
            // Listeners are told only after every tab shows the new product.
            if (itemChanged != null)
                itemChanged(this, EventArgs.Empty);
        }

        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            WriteDebug("UpdateObject: start");
            // The texts still in the editors are written into their language first, so both the
            // name check and the save see them.
            UpdateLanguageAttributeValues();
            // Answering No to the save question returns true, which lets the caller go on without
            // saving; the product object keeps its in-memory edits.
            if (showMessage && dataChanged)
            {
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(69), infrastructure.LanguageManager.GetString(68),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.No)
                    return true;
            }
            // Every language must have a non-blank name; the first blank one is selected and nothing
            // is saved.
            ProductBaseLangAttrsCollection attrs = ActualItemObject.ProductBase.ProductBaseLangAttrs;
            for (int i = 0; i < attrs.Count; i++)
            {
                if (attrs[i].Name == null || attrs[i].Name.Trim() == string.Empty)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(267), string.Format(infrastructure.LanguageManager.GetString(528), attrs[i].Language.Name),
                        MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                    tbLangAttrs.SelectLanguage(attrs[i].Language.IDLanguage);
                    tcMain.SelectedTab = tpInfo;
                    leProductName.Focus();
                    return false;
                }
            }
            // CheckAmountPrices shows its own error message; here only the prices tab is brought
            // to front.
            if (!CheckAmountPrices(true))
            {
                tcMain.SelectedTab = tpPrices;
                return false;
            }
            // The order of the parameter lists is the parameters' Ordering.
            setOrdering(lbParameters);
            setOrdering(lbSelectableParameters);
            // The discount editors' change handler only marks the data as changed, so their values
            // reach the product here, just before saving.
            ActualItemObject.ActionDiscountValue = ceActionDiscount.Value;
            ActualItemObject.DiscountToRecommendedPriceValue = ceDiscountValue.Value;
            // Own field values are copied into the object before Save, so they are stored along
            // with it.
            ownfields.UpdateObject(actualItem as ISObjectBase);
            try
            {
                // If Save throws, the file system changes, URL references, inserted file list and
                // image cleanup below are all skipped.
                actualItem.Save(checkVersion);
                sqlFileSystem.ApplyChanges();
                if (urlControl != null)
                    urlControl.SaveData();
                if (_insertedFiles != null)
                    _insertedFiles.Clear();
                // Runs after the save and after the inserted file list is cleared, so it works on
                // the state that was just stored.
                removeUnusedDescriptionImages();
                dataChanged = false;
                return true;
            }
            catch (EObjectOldVersion)
            {
                // On a version conflict the user may overwrite: the retry passes checkVersion
                // false, so it cannot reach this branch again. Declining reloads the item through
                // the master form and reports failure.
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(204), infrastructure.LanguageManager.GetString(205), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    return UpdateObject(showMessage, false);
                masterEditForm.RefreshActualItem();
                return false;
            }
        }

        /// <summary>
        /// A new product has the name attributes of the active language and lies in the category
        /// the editor was opened for.
        /// </summary>
        public BaseBusinessObject CreateNewItem()
        {
            Product product = infrastructure.BusinessCore.CreateNewProduct();
            product.AddNewProductAttrs(infrastructure.ActiveLanguage);
            // A product created without a source category is not linked to any level.
            if (sourceLevel != null)
                product.AddNewLevel(sourceLevel);
            return product;
        }

        public void FocusDefaultControl()
        {
            tcMain.SelectedTab = tpInfo;
            leProductName.Focus();
        }

        /// <summary>
        /// The saved product is read again into the codebook's collection.
        /// </summary>
        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            // Returns false only when the slot holds no business object. The object being edited
            // is not refreshed, so its state in this editor is not replaced by a reread.
            BaseBusinessObject item = dataCollection[index] as BaseBusinessObject;
            if (item == null)
                return false;
            if (item != actualItem)
                item.Refresh();
            return true;
        }

        public void ActiveLanguageChanged()
        {
            // Flag names and relation names depend on the language, so both are built again.
            fillLBFlags();
            showFlags();
            ShowProductRelations();
        }

        public void DefaultCurrencyChanged()
        {
            // fillCurrencies selects the default currency, and ShowPrices then shows the grid for
            // it.
            fillCurrencies();
            ShowPrices();
        }

        public void BeforeMasterFormClosing()
        {
            // Closes the popup, if one was opened, before the master form goes away.
            if (_popup != null)
                _popup.Close();
        }

        /// <summary>
        /// Images inserted into the descriptions of a product that was not saved are removed.
        /// </summary>
        public void MasterFormClosing()
        {
            removeInsertedFiles();
        }

        #endregion

        #region IChangesListener

        #endregion

        private void WriteDebug(string message)
        {
            if (infrastructure != null)
                infrastructure.WriteDebug(message);
        }

        private string getText(string key)
        {
            // Keys carry the class name as a prefix; for example getText("tpInfo") looks up
            // "ProductsCodebookEdit.tpInfo".
            return infrastructure.LanguageManager.GetString("ProductsCodebookEdit." + key);
        }

        public int GetSelectedLanguageID()
        {
            return tbLangAttrs.GetSelectedLanguageID();
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        private void UpdateGUIData()
        {
            Product product = ActualItemObject;
            // Nothing is filled when no product is set.
            if (product == null)
                return;
            // Localization runs only for the first product shown; firstLoad is cleared at the end
            // of this method.
            if (firstLoad)
                localizeTexts();
            tbLangAttrs.Infrastructure = infrastructure;
            tbLangAttrs.RefreshLanguages(product.ProductBase.ProductBaseLangAttrs);
            // -1 means the product has no text for any language yet. Texts for the active language
            // are added and selected, so the name editor always has a target.
            if (tbLangAttrs.GetSelectedLanguageID() == -1)
            {
                product.AddNewProductAttrs(infrastructure.ActiveLanguage);
                tbLangAttrs.RefreshLanguages(product.ProductBase.ProductBaseLangAttrs);
                tbLangAttrs.SelectLanguage(infrastructure.ActiveLanguage.IDLanguage);
            }
            showLanguageAttributes();

            // A missing manufacturer, supplier or VAT rate shows as an empty text.
            leManufacturer.Text = product.Manufacturer != null ? product.Manufacturer.Name : string.Empty;
            leSupplier.Text = product.Supplier != null ? product.Supplier.Name : string.Empty;
            leVATRate.Text = product.VATRate != null ? product.VATRate.Description : string.Empty;
            fillLBFlags();
            showFlags();

            showCategories();

            fillCurrencies();
            ShowPrices();
            ceActionDiscount.Value = product.ActionDiscountValue;
            ceDiscountValue.Value = product.DiscountToRecommendedPriceValue;
            ShowDiscountPrice();
            // The extra pay control is created and wired only once; later products only replace
            // its Product.
            if (prodExtraPay == null)
            {
                prodExtraPay = new ProductExtraPay();
                prodExtraPay.Dock = DockStyle.Fill;
                prodExtraPay.OnDataChanged += new EventHandler(prodExtraPay_OnDataChanged);
                tpDiscounts.Controls.Add(prodExtraPay);
                prodExtraPay.BringToFront();
            }
            prodExtraPay.Product = product;

            ShowProductRelations();
            showParameters();
            showComponents();
            showPictures();
            loadUrlControl();

            // The external category and size texts are shown as stored; this file writes no
            // changes to them back into the product.
            tbGoogleCategory.Text = product.ExternalCategoryForGoogleCZ;
            tbHeurekaCategory.Text = product.ExternalCategoryForHeurekaCZ;
            tbZboziCZCategory.Text = product.ExternalCategoryForZboziCZ;
            tbSizeID.Text = product.ExternalSizeID;

            // Both values are combo indexes 0 to 2; any other stored value leaves the combo
            // unselected.
            fillIndexCombo(cbVATChargeMode, 3, "cbVATChargeMode", product.VATChargeMode);
            fillIndexCombo(cbInternationalSale, 3, "cbInternationalSale", product.InternationalSale);

            // Own fields are loaded after the standard tabs, and the integrator refreshes last.
            ownfields.LoadData(actualItem as ISObjectBase);
            integrator.UpdateGUI();
            // Cleared only after a full fill, so a product that is null or throws during filling
            // gets localization on the next call.
            firstLoad = false;
        }

        /// <summary>
        /// Texts of the tabs and the controls from the language tables ("ProductsCodebookEdit." and
        /// the control's name).
        /// </summary>
        private void localizeTexts()
        {
            // Tab pages that already have a designer text keep it; only empty ones are looked up
            // by their Name.
            foreach (TabPage page in tcMain.TabPages)
                if (page.Text == string.Empty)
                    page.Text = getText(page.Name);
            // Relation tab texts are always replaced, using keys such as "tcRelationTypes."
            // followed by the tab page name.
            foreach (TabPage page in tcRelationTypes.TabPages)
                page.Text = getText("tcRelationTypes." + page.Name);
            foreach (AVLabeledEdit edit in new AVLabeledEdit[] { leProductName, leManufacturer, leSupplier, leVATRate })
                edit.LabelText = getText(edit.Name);
            foreach (Control control in new Control[] { chkUseComponentVATOnAssembly, chkForceAssemblyAsService })
                control.Text = getText(control.Name);
            tsSetAsMainCategory.Text = getText(tsSetAsMainCategory.Name);
            // Labels anywhere under the main tab control are filled by the recursive walk below.
            localizeLabels(tcMain);
        }

        private void localizeLabels(Control parent)
        {
            // Walks the whole control tree depth first. Only Labels whose name starts with "lbl"
            // and whose text is empty get a text, keyed by their name.
            foreach (Control control in parent.Controls)
            {
                if (control is Label && control.Name.StartsWith("lbl") && control.Text == string.Empty)
                    control.Text = getText(control.Name);
                localizeLabels(control);
            }
        }

        /// <summary>
        /// Items of a combo whose index is the stored value: texts "name.0" ... from the language
        /// tables.
        /// </summary>
        private void fillIndexCombo(ComboBox combo, int count, string name, int value)
        {
            // Items are rebuilt only when their count differs, so later products reuse them. For
            // example, count 3 and name "cbVATChargeMode" give the keys cbVATChargeMode.0 to
            // cbVATChargeMode.2.
            if (combo.Items.Count != count)
            {
                combo.Items.Clear();
                for (int i = 0; i < count; i++)
                    combo.Items.Add(getText(name + "." + i));
            }
            // Values outside 0..count-1 select nothing: with count 3, both 5 and -1 give
            // SelectedIndex -1.
            combo.SelectedIndex = value >= 0 && value < count ? value : -1;
        }

        #region Languages and descriptions

        /// <summary>
        /// Name, descriptions and old URL of the selected language; the language they were read for
        /// is kept, so they are written back to it.
        /// </summary>
        private void showLanguageAttributes()
        {
            // The texts are looked up by the toolbar's selected language, not by the language that
            // was shown before.
            ProductBaseLangAttrs attrs = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            lockEvents();
            try
            {
                // With no texts for the selected language, the shown language becomes 0, so
                // nothing will be written back; the editors keep their previous contents.
                if (attrs == null)
                {
                    _descriptionsShownForLang = 0;
                    return;
                }
                leProductName.Text = attrs.Name;
                tbOldUrl.Text = attrs.OldUrl;
                weDescription.XhtmlBodyCode = attrs.Description;
                weEnhancedDescription.XhtmlBodyCode = attrs.EnhancedDescription;
                ownfields.RefreshLangData(attrs);
                // The language is recorded last, once every editor holds its texts, and
                // UpdateLanguageAttributeValues writes back to exactly this language.
                _descriptionsShownForLang = attrs.IDLanguage;
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// Writes the name and the descriptions into the language they were shown for.
        /// </summary>
        private void UpdateLanguageAttributeValues()
        {
            // Returns without writing when no language is shown, for example right after
            // IndexChanged or after a language was deleted.
            if (actualItem == null || _descriptionsShownForLang == 0)
                return;
            // The target is looked up by the recorded language, so a toolbar that has already
            // switched does not redirect the write.
            ProductBaseLangAttrs attrs = ActualItemObject.ProductBase.GetLangAttrs(_descriptionsShownForLang);
            if (attrs == null)
                return;
            // The name is trimmed here, while leProductName_TextChanged stores the untrimmed text
            // on every change.
            attrs.Name = leProductName.Text.Trim();
            attrs.Description = getXhtmlBody(weDescription);
            attrs.EnhancedDescription = getXhtmlBody(weEnhancedDescription);
            ownfields.UpdateLanguageAttributeValues(attrs);
        }

        private void leProductName_TextChanged(object sender, EventArgs e)
        {
            // Changes made while events are disabled, or with no product, are not copied into the
            // texts.
            if (eventsDisabled || actualItem == null)
                return;
            ProductBaseLangAttrs attrs = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            // The name goes into the toolbar's selected language at once, so the name check in
            // UpdateObject sees typing even before the editor loses focus.
            if (attrs != null)
                attrs.Name = leProductName.Text;
            DataChanged();
        }

        private void tbDescription_Leave(object sender, EventArgs e)
        {
            // Description text reaches the product when the editor loses focus, as well as on a
            // language switch and before saving.
            UpdateLanguageAttributeValues();
        }

        private void tbEnhancedDescription_Leave(object sender, EventArgs e)
        {
            UpdateLanguageAttributeValues();
        }

        private void weEnhancedDescription_CodeChanged(object sender, EventArgs e)
        {
            // Only marks the data as changed; the text is copied into the product later by
            // UpdateLanguageAttributeValues.
            DataChanged();
        }

        private void weDescription_OnWarning(object sender, WYSIWYGEditor.WarningEventArgs e)
        {
            WriteDebug("weDescription warning");
        }

        private void weEnhancedDescription_OnWarning(object sender, WYSIWYGEditor.WarningEventArgs e)
        {
            WriteDebug("weEnhancedDescription warning");
        }

        private void tbLangAttrs_OnLanguageChanged(object sender, EventArgs e)
        {
            // The write-back must come before showLanguageAttributes, while
            // _descriptionsShownForLang still names the previous language. dataChanged is saved
            // here and restored at the end, so a switch alone ends with the flag as it was before.
            bool saveDataChanged = dataChanged;
            UpdateLanguageAttributeValues();
            if (ownfields != null)
                ownfields.UpdateLangAttrs();
            showLanguageAttributes();
            ShowProductRelations();
            dataChanged = saveDataChanged;
        }

        private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
        {
            // Open edits are stored before the selection dialog, since selecting a language
            // refills the editors.
            UpdateLanguageAttributeValues();
            List<BaseBusinessObject> selected = CodebookHelper.ShowCodebookForSelection(false, new LanguagesCodebook(), infrastructure, InstanceInfo.Invoker);
            // A cancelled or empty selection changes nothing.
            if (selected == null || selected.Count == 0)
                return;
            Language language = (Language)selected[0];
            // A language the product already has is only selected, not added a second time.
            if (!tbLangAttrs.LanguageExists(language.IDLanguage))
            {
                ActualItemObject.AddNewProductAttrs(language);
                tbLangAttrs.RefreshLanguages(ActualItemObject.ProductBase.ProductBaseLangAttrs);
                DataChanged();
            }
            tbLangAttrs.SelectLanguage(language.IDLanguage);
            showLanguageAttributes();
            leProductName.Focus();
        }

        /// <summary>
        /// The selected language's texts are removed; the product keeps at least one language.
        /// </summary>
        private void tbLangAttrs_OnDeleteLanguageClicked(object sender, EventArgs e)
        {
            ProductBaseLangAttrsCollection attrs = ActualItemObject.ProductBase.ProductBaseLangAttrs;
            // With one language or none, deleting is refused silently.
            if (attrs.Count < 2)
                return;
            ProductBaseLangAttrs selected = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(attrs, tbLangAttrs.GetSelectedLanguageID());
            if (selected == null)
                return;
            attrs.Remove(selected);
            // The shown language is reset before refreshing, so no later write-back targets the
            // removed texts.
            _descriptionsShownForLang = 0;
            tbLangAttrs.RefreshLanguages(attrs);
            showLanguageAttributes();
            DataChanged();
        }

        /// <summary>
        /// The default language's name and descriptions are copied into the selected language.
        /// </summary>
        private void tbLangAttrs_OnCopyDefaultLangAttrs(object sender, EventArgs e)
        {
            ProductBaseLangAttrs source = ActualItemObject.ProductBase.GetLangAttrs(infrastructure.DefaultLanguage.IDLanguage);
            ProductBaseLangAttrs target = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            // Nothing happens when the default language has no texts, when no language is
            // selected, or when the selected language is the default one.
            if (source == null || target == null || source == target)
                return;
            // The write-back keeps the own field edits of the selected language; its name and
            // descriptions are then replaced by the default language's.
            UpdateLanguageAttributeValues();
            target.Name = source.Name;
            target.Description = source.Description;
            target.EnhancedDescription = source.EnhancedDescription;
            showLanguageAttributes();
            DataChanged();
        }

        private void OwnFields_DataChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        private void OwnFields_OnLangAttrsChanged(object sender, EventArgs e)
        {
            // Language-dependent own field changes also store the editors' texts into the shown
            // language.
            DataChanged();
            UpdateLanguageAttributeValues();
        }

        #endregion

        #region Codebook links

        private void btnSelectManufacturer_Click(object sender, EventArgs e)
        {
            // A cancelled or empty selection leaves the product unchanged; otherwise the first
            // selected item is used.
            List<BaseBusinessObject> selected = CodebookHelper.ShowCodebookForSelection(false, new ManufacturersCodebook(), infrastructure, InstanceInfo.Invoker);
            if (selected == null || selected.Count == 0)
                return;
            ActualItemObject.Manufacturer = (Manufacturer)selected[0];
            leManufacturer.Text = ActualItemObject.Manufacturer.Name;
            DataChanged();
        }

        private void btnSelectSupplier_Click(object sender, EventArgs e)
        {
            // The same pattern as the manufacturer: the first selected supplier replaces the
            // product's one.
            List<BaseBusinessObject> selected = CodebookHelper.ShowCodebookForSelection(false, new SuppliersCodebook(), infrastructure, InstanceInfo.Invoker);
            if (selected == null || selected.Count == 0)
                return;
            ActualItemObject.Supplier = (Supplier)selected[0];
            leSupplier.Text = ActualItemObject.Supplier.Name;
            DataChanged();
        }

        private void btnSelectVATRate_Click(object sender, EventArgs e)
        {
            // The label shows the VAT rate's Description, matching how UpdateGUIData fills it.
            List<BaseBusinessObject> selected = CodebookHelper.ShowCodebookForSelection(false, new VATRatesCodebook(), infrastructure, InstanceInfo.Invoker);
            if (selected == null || selected.Count == 0)
                return;
            ActualItemObject.VATRate = (VATRate)selected[0];
            leVATRate.Text = ActualItemObject.VATRate.Description;
            DataChanged();
        }

        #endregion

        #region Flags

        internal static string GetFlagName(ProductFlag flag, DesignerInfrastructure infrastructure)
        {
            // Fixed flags have fixed language texts; every other flag falls through to the own
            // sign handling below.
            switch (flag)
            {
                case ProductFlag.Action: return infrastructure.LanguageManager.GetString(670);
                case ProductFlag.New: return infrastructure.LanguageManager.GetString(671);
                case ProductFlag.Hidden: return infrastructure.LanguageManager.GetString(672);
                case ProductFlag.NotInStore: return infrastructure.LanguageManager.GetString(673);
                case ProductFlag.Preparing: return infrastructure.LanguageManager.GetString(674);
                case ProductFlag.PriceHidden: return infrastructure.LanguageManager.GetString(675);
                case ProductFlag.Sale: return infrastructure.LanguageManager.GetString(676);
                case ProductFlag.SaleForbidden: return infrastructure.LanguageManager.GetString(677);
                case ProductFlag.Tip: return infrastructure.LanguageManager.GetString(930);
                case ProductFlag.FreeShipping: return infrastructure.LanguageManager.GetString(3761);
                case ProductFlag.FreeShippingForOrder: return infrastructure.LanguageManager.GetString(3896);
                case ProductFlag.Forbidden: return infrastructure.LanguageManager.GetString(3897);
                case ProductFlag.XmlForbidden: return infrastructure.LanguageManager.GetString(3898);
            }
            // Own signs: the name given to them in the own fields settings, else the numbered text.
            string numText = flag.ToString().Substring(4);
            if (infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductsigns_" + numText))
            {
                string name = infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductsigns_" + numText);
                // A configured but empty name is ignored and the numbered text is used instead.
                if (!string.IsNullOrEmpty(name))
                    return name;
            }
            // The "#1" in the language text is turned into a format item, so for Sign7 a text
            // containing "#1" comes out with "#7".
            return string.Format(infrastructure.LanguageManager.GetString(734).Replace("#1", "#{0}"), numText);
        }

        internal static bool GetFlag(Product product, ProductFlag flag)
        {
            // Each flag maps to one Product property. The default branch covers Sign10 and any
            // other value, so an unexpected flag reads Sign10.
            switch (flag)
            {
                case ProductFlag.Action: return product.Action;
                case ProductFlag.Hidden: return product.Hidden;
                case ProductFlag.New: return product.New;
                case ProductFlag.NotInStore: return product.NotInStore;
                case ProductFlag.Preparing: return product.Preparing;
                case ProductFlag.PriceHidden: return product.PriceHidden;
                case ProductFlag.Sale: return product.Sale;
                case ProductFlag.SaleForbidden: return product.SaleForbidden;
                case ProductFlag.Tip: return product.Tip;
                case ProductFlag.FreeShipping: return product.FreeShipping;
                case ProductFlag.FreeShippingForOrder: return product.FreeShippingForOrder;
                case ProductFlag.Forbidden: return product.Forbidden;
                case ProductFlag.XmlForbidden: return product.XMLForbidden;
                case ProductFlag.Sign1: return product.Sign1;
                case ProductFlag.Sign2: return product.Sign2;
                case ProductFlag.Sign3: return product.Sign3;
                case ProductFlag.Sign4: return product.Sign4;
                case ProductFlag.Sign5: return product.Sign5;
                case ProductFlag.Sign6: return product.Sign6;
                case ProductFlag.Sign7: return product.Sign7;
                case ProductFlag.Sign8: return product.Sign8;
                case ProductFlag.Sign9: return product.Sign9;
                default: return product.Sign10;
            }
        }

        private static void setFlag(Product product, ProductFlag flag, bool value)
        {
            // Mirrors GetFlag, except that a value with no case changes nothing.
            switch (flag)
            {
                case ProductFlag.Action: product.Action = value; break;
                case ProductFlag.Hidden: product.Hidden = value; break;
                case ProductFlag.New: product.New = value; break;
                case ProductFlag.NotInStore: product.NotInStore = value; break;
                case ProductFlag.Preparing: product.Preparing = value; break;
                case ProductFlag.PriceHidden: product.PriceHidden = value; break;
                case ProductFlag.Sale: product.Sale = value; break;
                case ProductFlag.SaleForbidden: product.SaleForbidden = value; break;
                case ProductFlag.Tip: product.Tip = value; break;
                case ProductFlag.FreeShipping: product.FreeShipping = value; break;
                case ProductFlag.FreeShippingForOrder: product.FreeShippingForOrder = value; break;
                case ProductFlag.Forbidden: product.Forbidden = value; break;
                case ProductFlag.XmlForbidden: product.XMLForbidden = value; break;
                case ProductFlag.Sign1: product.Sign1 = value; break;
                case ProductFlag.Sign2: product.Sign2 = value; break;
                case ProductFlag.Sign3: product.Sign3 = value; break;
                case ProductFlag.Sign4: product.Sign4 = value; break;
                case ProductFlag.Sign5: product.Sign5 = value; break;
                case ProductFlag.Sign6: product.Sign6 = value; break;
                case ProductFlag.Sign7: product.Sign7 = value; break;
                case ProductFlag.Sign8: product.Sign8 = value; break;
                case ProductFlag.Sign9: product.Sign9 = value; break;
                case ProductFlag.Sign10: product.Sign10 = value; break;
            }
        }

        /// <summary>
        /// One item per flag of flagsList, with its (own field) name.
        /// </summary>
        private void fillLBFlags()
        {
            lockEvents();
            try
            {
                // Item i corresponds to flagsList[i]; showFlags and lbFlags_ItemCheck rely on that
                // index match.
                lbFlags.Items.Clear();
                foreach (ProductFlag flag in flagsList)
                    lbFlags.Items.Add(GetFlagName(flag, infrastructure));
                btnEditOwnFieldNames.Text = getText("btnEditOwnFieldNames");
            }
            finally
            {
                unlockEvents();
            }
        }

        private void showFlags()
        {
            if (actualItem == null)
                return;
            lockEvents();
            try
            {
                // Bounded by both counts, so a list box shorter than flagsList only gets its
                // existing items checked.
                for (int i = 0; i < flagsList.Count && i < lbFlags.Items.Count; i++)
                    lbFlags.SetItemChecked(i, GetFlag(ActualItemObject, flagsList[i]));
            }
            finally
            {
                unlockEvents();
            }
        }

        private void lbFlags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (eventsDisabled || actualItem == null)
                return;
            // ItemCheck fires before the state changes, so the new value is taken from e.NewValue
            // rather than from the list box.
            setFlag(ActualItemObject, flagsList[e.Index], e.NewValue == CheckState.Checked);
            DataChanged();
        }

        #endregion

        #region Categories

        /// <summary>
        /// The tree shows every category; those the product lies in are checked, the main one in
        /// bold underlined.
        /// </summary>
        private void showCategories()
        {
            // Set while nodes are checked programmatically, so categoryTreeView_AfterCheck does
            // not add or remove links for them.
            disableCategoryCheckEvent = true;
            try
            {
                categoryTreeView.CheckBoxes = true;
                // The tree is built only when it is empty; later products only recheck its nodes.
                if (categoryTreeView.Nodes.Count == 0)
                    categoryTreeView.RefreshTree(true);
                checkNodes(categoryTreeView.Nodes);
            }
            finally
            {
                disableCategoryCheckEvent = false;
            }
        }

        private void checkNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                AVCategoryTreeView.LevelTag tag = node.Tag as AVCategoryTreeView.LevelTag;
                // Nodes without a level tag keep their state, but their children are still visited
                // by the recursion below.
                if (tag != null && tag.Level != null)
                {
                    Inlevels link = ActualItemObject.Inlevels.FindByIDLevel(tag.Level.IDLevel);
                    node.Checked = link != null;
                    // The new font is based on the node's current font, or on the tree font when
                    // the node has none, and only its style changes.
                    Font font = node.NodeFont ?? categoryTreeView.Font;
                    if (link != null)
                        node.NodeFont = new Font(font, link.IsMain ? FontStyle.Bold | FontStyle.Underline : FontStyle.Bold);
                    else
                        node.NodeFont = new Font(font, FontStyle.Regular);
                }
                checkNodes(node.Nodes);
            }
        }

        private void categoryTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (disableCategoryCheckEvent || eventsDisabled || actualItem == null)
                return;
            AVCategoryTreeView.LevelTag tag = e.Node.Tag as AVCategoryTreeView.LevelTag;
            if (tag == null || tag.Level == null)
                return;
            // The check state is compared with the existing link, so re-checking a linked category
            // or unchecking an unlinked one changes nothing in the product.
            bool linked = ActualItemObject.Inlevels.FindByIDLevel(tag.Level.IDLevel) != null;
            Font font = e.Node.NodeFont ?? categoryTreeView.Font;
            if (e.Node.Checked && !linked)
            {
                // A newly linked category is shown bold but not underlined; it is not made the
                // main category here.
                ActualItemObject.AddNewLevel(tag.Level);
                e.Node.NodeFont = new Font(font, FontStyle.Bold);
            }
            else if (!e.Node.Checked && linked)
            {
                ActualItemObject.RemoveFromLevel(tag.Level);
                e.Node.NodeFont = new Font(font, FontStyle.Regular);
            }
            // Reached for every tagged node after a user check, whether or not a link was added or
            // removed.
            DataChanged();
        }

        #endregion

        #region Prices

        /// <summary>
        /// Currencies into cbCurrencies; its Tag holds their IDs in the combo's order. The default
        /// currency is selected.
        /// </summary>
        private void fillCurrencies()
        {
            lockEvents();
            try
            {
                CurrencyCollection currencies = infrastructure.BusinessCore.GetCurrencies();
                // The Tag list runs parallel to the items: combo index i has its currency ID at
                // ids[i], which ShowPrices, ShowDiscountPrice and ceFinallyValue_OnValueChanged
                // read that way.
                List<int> ids = new List<int>();
                cbCurrencies.Items.Clear();
                // Without a default currency or a match, the first currency (index 0) is selected.
                int selected = 0;
                for (int i = 0; i < currencies.Count; i++)
                {
                    cbCurrencies.Items.Add(currencies[i].Code);
                    ids.Add(currencies[i].IDCurrency);
                    if (infrastructure.DefaultCurrency != null && currencies[i].IDCurrency == infrastructure.DefaultCurrency.IDCurrency)
                        selected = i;
                }
                cbCurrencies.Tag = ids;
                // With no currencies nothing is selected, and ShowPrices then returns early.
                if (ids.Count > 0)
                    cbCurrencies.SelectedIndex = selected;
            }
            finally
            {
                unlockEvents();
            }
        }

        private void ShowPrices()
        {
            // Without a product or a selected currency the grids keep their previous contents.
            if (actualItem == null || cbCurrencies.SelectedIndex < 0)
                return;
            lockEvents();
            try
            {
                // The combo index is turned into a currency ID through the list fillCurrencies
                // stored in Tag.
                int currencyID = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
                stripBuying.Text = infrastructure.LanguageManager.GetString(758);
                stripEndPrice.Text = infrastructure.LanguageManager.GetString(759);
                stripRecPrice.Text = infrastructure.LanguageManager.GetString(760);
                ShowAllPriceLists(currencyID);
                ShowAmountPrices(currencyID);
                // The role buttons are set after the grids are filled, since they read the grid's
                // selected row.
                UpdatePriceRoleButtons();
            }
            finally
            {
                unlockEvents();
            }
        }

        private PriceList GetPriceListFromGridIndex(int rowIndex)
        {
            // The row index is mapped through the ID list in dgPriceLists.Tag; a missing list or
            // an index outside it gives null.
            List<int> ids = dgPriceLists.Tag as List<int>;
            if (ids == null || rowIndex < 0 || rowIndex >= ids.Count)
                return null;
            return infrastructure.BusinessCore.GetPriceList(ids[rowIndex]);
        }

        /// <summary>
        /// The role buttons are checked when the selected row's price list has that role.
        /// </summary>
        private void UpdatePriceRoleButtons()
        {
            // The role follows the row of the first selected cell; with no selection all three
            // buttons are disabled and unchecked.
            PriceList selected = dgPriceLists.SelectedCells.Count > 0 ? GetPriceListFromGridIndex(dgPriceLists.SelectedCells[0].RowIndex) : null;
            bool enabled = selected != null;
            stripBuying.Enabled = stripEndPrice.Enabled = stripRecPrice.Enabled = enabled;
            // The && chain checks enabled first, so selected is never read while it is null.
            stripBuying.Checked = enabled && ActualItemObject.BuyingPriceList != null && ActualItemObject.BuyingPriceList.IDPriceList == selected.IDPriceList;
            stripEndPrice.Checked = enabled && ActualItemObject.EndPriceList != null && ActualItemObject.EndPriceList.IDPriceList == selected.IDPriceList;
            stripRecPrice.Checked = enabled && ActualItemObject.RecommendedPriceList != null && ActualItemObject.RecommendedPriceList.IDPriceList == selected.IDPriceList;
        }

        private void dgPriceLists_SelectionChanged(object sender, EventArgs e)
        {
            if (actualItem != null && !eventsDisabled)
                UpdatePriceRoleButtons();
        }

        /// <summary>
        /// Makes the selected row's price list the product's buying, end or recommended price list,
        /// or takes the role away when it has it.
        /// </summary>
        private void stripPriceRole_Click(object sender, EventArgs e)
        {
            PriceList selected = dgPriceLists.SelectedCells.Count > 0 ? GetPriceListFromGridIndex(dgPriceLists.SelectedCells[0].RowIndex) : null;
            if (selected == null)
                return;
            // The checked state set by UpdatePriceRoleButtons tells whether the list already has
            // the role: checked clears it to null, unchecked assigns it. Any sender other than the
            // buying or end button acts on the recommended role.
            if (sender == stripBuying)
                ActualItemObject.BuyingPriceList = stripBuying.Checked ? null : selected;
            else if (sender == stripEndPrice)
                ActualItemObject.EndPriceList = stripEndPrice.Checked ? null : selected;
            else
                ActualItemObject.RecommendedPriceList = stripRecPrice.Checked ? null : selected;
            // Redrawn at once so the grid and the button states show the new role.
            ShowPrices();
            DataChanged();
        }

        /// <summary>
        /// After a price was edited the prices that follow from it are shown again.
        /// </summary>
        private void UpdateRecalcPrices()
        {
            // Only the final price after the action discount is derived here.
            ShowDiscountPrice();
        }

        private void timeFocusSender_Tick(object sender, EventArgs e)
        {
            // The timer works one shot: it stops itself first, so the redraw below runs once per
            // start.
            timeFocusSender.Enabled = false;
            if (!(timeFocusSender.Tag is Point))
                return;
            Point cell = (Point)timeFocusSender.Tag;
            ShowPrices();
            // The stored cell is X for the column and Y for the row; it becomes current again only
            // if it still exists after the redraw.
            if (cell.Y >= 0 && cell.Y < dgPriceLists.RowCount && cell.X >= 0 && cell.X < dgPriceLists.ColumnCount)
                dgPriceLists.CurrentCell = dgPriceLists.Rows[cell.Y].Cells[cell.X];
        }

        private void lockDirectPriceFields()
        {
            // A counter rather than a flag, so nested lock calls need the same number of unlock
            // calls.
            _directPriceFieldsLock++;
        }

        private void unlockDirectPriceFields()
        {
            // Extra unlocks cannot drive the counter below zero.
            if (_directPriceFieldsLock > 0)
                _directPriceFieldsLock--;
        }

        private void formatAmountPriceRow(int rowIndex)
        {
            DataGridViewRow row = dgAmountPrices.Rows[rowIndex];
            // Column 0 gets an image from imageList; the value columns are right-aligned and
            // formatted with two decimals.
            row.Cells[0].Value = imageList.Images[9];
            for (int i = 1; i < row.Cells.Count; i++)
            {
                row.Cells[i].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                row.Cells[i].Style.Format = "N2";
            }
            // Rows alternate background: odd row indexes take one theme color and even ones
            // another.
            row.DefaultCellStyle.BackColor = rowIndex % 2 != 0 ? ThemeColorManager.GetColorElementData(ColorElement.dgTabMikro).FirstColor : ThemeColorManager.GetColorElementData(ColorElement.dgOdd).FirstColor;
        }

        /// <summary>
        /// Amount prices belong to the price list with the end prices: without one they cannot be
        /// edited.
        /// </summary>
        private void UpdateAmountPricesButtons()
        {
            // The grid is read-only, not hidden, so existing amount prices stay visible.
            dgAmountPrices.ReadOnly = ActualItemObject.GetPriceListWithEndPricesEx() == null;
        }

        /// <summary>
        /// Each amount price needs a minimal amount above 1 that no other amount price of the list
        /// and currency has; wrong rows are shown red.
        /// </summary>
        private bool CheckAmountPrices(bool showMessage)
        {
            bool ok = true;
            HashSet<double> amounts = new HashSet<double>();
            foreach (DataGridViewRow row in dgAmountPrices.Rows)
            {
                // Rows without a Price in the first cell's Tag are not checked.
                Price price = row.Cells[0].Tag as Price;
                if (price == null)
                    continue;
                // amounts.Add returns false for a repeat, so with minimal amounts 5, 10, 5 the
                // third row fails. An amount of 1 or less fails before it reaches the set.
                bool rowOk = price.MinAmount > 1 && amounts.Add(price.MinAmount);
                // Rows that pass are turned back to the normal color, so an earlier red mark goes
                // away once the row is corrected.
                row.Cells[1].Style.ForeColor = rowOk ? SystemColors.ControlText : Color.Red;
                ok &= rowOk;
            }
            if (!ok && showMessage)
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(267), getText("AmountPricesInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
            return ok;
        }

        #endregion

        #region Discounts

        /// <summary>
        /// The final price: the end price in the selected currency less the action discount in
        /// percent.
        /// </summary>
        private void ShowDiscountPrice()
        {
            PriceList endPriceList = ActualItemObject.GetPriceListWithEndPricesEx();
            // final stays int.MinValue when there is no end price list, no selected currency, or
            // no matching base price, and that value is written into ceFinallyValue.
            double final = int.MinValue;
            if (endPriceList != null && cbCurrencies.SelectedIndex >= 0)
            {
                int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
                for (int x = 0; x < ActualItemObject.Prices.Count; x++)
                {
                    Price price = ActualItemObject.Prices[x];
                    // Only the base price counts: MinAmount 0 or less, unlike amount prices, which
                    // must be above 1. A price whose value is int.MinValue is skipped.
                    if (price.IDPriceList == endPriceList.IDPriceList && price.IDCurrency == idCurrency && price.MinAmount <= 0 && price.ValueWithVat != int.MinValue)
                    {
                        // A discount of int.MinValue counts as 0, so the final price equals the
                        // end price.
                        double discount = ceActionDiscount.Value == int.MinValue ? 0 : ceActionDiscount.Value;
                        // For example, an end price of 1200 with an action discount of 25 gives
                        // 1200 * 75 / 100 = 900.
                        final = price.ValueWithVat * (100 - discount) / 100;
                        break;
                    }
                }
            }
            // Written inside lockEvents/unlockEvents, like the other programmatic fills in this
            // editor.
            lockEvents();
            try
            {
                ceFinallyValue.Value = final;
            }
            finally
            {
                unlockEvents();
            }
        }

        private void ceDiscount_OnValueChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            // Only the action discount feeds the final price; the other discount only marks the
            // data as changed.
            if (sender == ceActionDiscount)
                ShowDiscountPrice();
            DataChanged();
        }

        /// <summary>
        /// A final price typed in gives the action discount that leads to it.
        /// </summary>
        private void ceFinallyValue_OnValueChanged(object sender, EventArgs e)
        {
            if (eventsDisabled || ceFinallyValue.Value == int.MinValue)
                return;
            PriceList endPriceList = ActualItemObject.GetPriceListWithEndPricesEx();
            if (endPriceList == null || cbCurrencies.SelectedIndex < 0)
                return;
            int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
            Price price = GetPriceInList(endPriceList.IDPriceList, idCurrency);
            // A zero price is rejected here, since it is the divisor below.
            if (price == null || price.ValueWithVat == int.MinValue || price.ValueWithVat == 0)
                return;
            lockEvents();
            try
            {
                // The reverse of ShowDiscountPrice: with a price of 1200 and a final price of 900
                // typed in, the discount is 100 - 900 * 100 / 1200 = 25.
                ceActionDiscount.Value = 100 - ceFinallyValue.Value * 100 / price.ValueWithVat;
            }
            finally
            {
                unlockEvents();
            }
            DataChanged();
        }

        /// <summary>
        /// Returns the first base price (MinAmount 0 or less) of the list and currency, or null.
        /// Unlike ShowDiscountPrice, it does not skip a value of int.MinValue; the caller checks
        /// that.
        /// </summary>
        private Price GetPriceInList(int idPriceList, int idCurrency)
        {
            for (int x = 0; x < ActualItemObject.Prices.Count; x++)
            {
                Price price = ActualItemObject.Prices[x];
                if (price.IDPriceList == idPriceList && price.IDCurrency == idCurrency && price.MinAmount <= 0)
                    return price;
            }
            return null;
        }

        #endregion

        #region Relations

        private ProductsRelationsType getCurrentRelationsType()
        {
            // With no tab selected, SelectedIndex -1 becomes 0, the first relation kind.
            return (ProductsRelationsType)Math.Max(0, tcRelationTypes.SelectedIndex);
        }

        private void setCouplingDirection(EnumCouplingDirection direction)
        {
            // The relations are shown again at once for the new direction.
            _couplingDirection = direction;
            ShowProductRelations();
        }

        private void tcRelationTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowProductRelations();
        }

        private void clearRelationsGridRow(int rowIndex)
        {
            // Row indexes outside the grid are ignored.
            if (rowIndex < 0 || rowIndex >= dgRelations.Rows.Count)
                return;
            DataGridViewRow row = dgRelations.Rows[rowIndex];
            // The Tag is cleared together with every cell, so nothing of the former relation stays
            // attached to the row.
            row.Tag = null;
            row.Cells[0].Value = null;
            for (int i = 1; i < row.Cells.Count; i++)
                row.Cells[i].Value = null;
        }

        /// <summary>
        /// The direction buttons show which side of the relations is listed.
        /// </summary>
        private void UpdateRelationButtons()
        {
            tsRelationDirectionMain.Text = getText("tsRelationDirectionMain");
            tsRelationDirectionSlave.Text = getText("tsRelationDirectionSlave");
            // Each button is checked for exactly one direction value; any other value leaves both
            // unchecked.
            tsRelationDirectionMain.Checked = _couplingDirection == EnumCouplingDirection.CURRENTISMAIN;
            tsRelationDirectionSlave.Checked = _couplingDirection == EnumCouplingDirection.CURRENTISSLAVE;
        }

        /// <summary>
        /// Column 1 shows the product's code, column 2 its name (both cells hold the Product).
        /// </summary>
        private void dgRelations_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Cells whose value is not a Product keep the default formatting.
            Product product = e.Value as Product;
            if (product == null)
                return;
            if (e.ColumnIndex == 1)
                e.Value = product.ProductNo;
            else
            {
                ProductBaseLangAttrs attrs = product.ProductBase.GetLangAttrs(GetSelectedLanguageID());
                // Every column other than 1 that holds a Product shows its name in the toolbar's
                // selected language, or Product.Name when that language has no texts.
                e.Value = attrs != null ? attrs.Name : product.Name;
            }
            e.FormattingApplied = true;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The parameters and the selectable parameters in their order; the grids show them.
        /// </summary>
        private void showParameters()
        {
            fillParameterList(lbParameters, ActualItemObject.ProductParameters, new ProductParameterComparer());
            fillParameterList(lbSelectableParameters, ActualItemObject.SelectableProps, new ProductSelectableParameterComparer());
            RebindDGParameters();
            RebindDGSelectableParameters();
            // After a refill no parameter is selected, so actualObjectProperty and
            // editingPropertyID are reset.
            showPropertySettings(null);
        }

        private void fillParameterList(ListBox list, ProductPropertyRefinementCollection parameters, IComparer<int> comparer)
        {
            // The comparer must be one of these two types; it gets the product before sorting.
            if (comparer is ProductParameterComparer)
                ((ProductParameterComparer)comparer).ActualProduct = ActualItemObject;
            else
                ((ProductSelectableParameterComparer)comparer).ActualProduct = ActualItemObject;
            List<int> indexes = new List<int>();
            for (int i = 0; i < parameters.Count; i++)
                indexes.Add(i);
            // Positions 0..Count-1 of the collection are sorted, and the list box then gets the
            // parameters in that order.
            indexes.Sort(comparer);
            list.Items.Clear();
            foreach (int i in indexes)
                list.Items.Add(parameters[i]);
        }

        private BindingSource getPropertiesBindingList(ListBox.ObjectCollection items)
        {
            // Built from the list box's current order, so a grid bound to the result lists the
            // parameters in that order.
            BindingList<ProductPropertyRefinement> list = new BindingList<ProductPropertyRefinement>();
            foreach (object item in items)
                list.Add((ProductPropertyRefinement)item);
            return new BindingSource(list, null);
        }

        private void setOrdering(ListBox list)
        {
            // Ordering becomes the list position: items with Ordering 3, 0, 1 in that list order
            // end up 0, 1, 2. Values already equal are not assigned.
            for (int i = 0; i < list.Items.Count; i++)
            {
                ProductPropertyRefinement parameter = (ProductPropertyRefinement)list.Items[i];
                if (parameter.Ordering != i)
                    parameter.Ordering = i;
            }
        }

        private void dgParameters_SelectionChanged(object sender, EventArgs e)
        {
            selectParameter(dgParameters, lbParameters);
        }

        private void dgSelectableParameters_SelectionChanged(object sender, EventArgs e)
        {
            selectParameter(dgSelectableParameters, lbSelectableParameters);
        }

        /// <summary>
        /// The grid's selected parameter becomes the list's selection (for moving it) and its
        /// settings control is shown.
        /// </summary>
        private void selectParameter(DataGridView grid, ListBox list)
        {
            if (grid.SelectedRows.Count == 0)
                return;
            // The grid row index is used as the list index, which matches as long as the grid rows
            // follow the list order.
            int index = grid.SelectedRows[0].Index;
            if (index < list.Items.Count)
                list.SelectedIndex = index;
            // When the row index is out of the list's range, the list's earlier selection decides
            // which settings are shown.
            showPropertySettings(list.SelectedItem as ProductPropertyRefinement);
        }

        private void showPropertySettings(ProductPropertyRefinement parameter)
        {
            actualObjectProperty = parameter;
            // 0 is stored when no parameter is selected.
            editingPropertyID = parameter != null ? parameter.IDProperty : 0;
            // Every control in both lists is visited, so controls for other property types are
            // hidden as well.
            foreach (UserControl control in propertySettings)
                showPropertySettingsControl(control, parameter, false);
            foreach (UserControl control in selectablePropertySettings)
                showPropertySettingsControl(control, parameter, true);
        }

        /// <summary>
        /// A settings control is shown for a parameter of its property type (selectable ones in the
        /// lower panel).
        /// </summary>
        private void showPropertySettingsControl(UserControl control, ProductPropertyRefinement parameter, bool selectable)
        {
            // A control is visible only when the parameter's Selectable value matches its panel
            // and its property type equals the control's PropertyType.
            bool show = parameter != null && parameter.Selectable == selectable;
            // Controls without IProductPropertyInterface are treated as selectable-property
            // settings.
            if (control is IProductPropertyInterface)
            {
                IProductPropertyInterface settings = (IProductPropertyInterface)control;
                show &= (short)settings.PropertyType == parameter.Property.Type;
                if (show)
                {
                    // CodebookEdit is set before ShowData, so the control can read
                    // ActualObjectProperty and the product from this editor.
                    settings.CodebookEdit = this;
                    settings.ShowData();
                }
            }
            else
            {
                IProductSelectablePropertyInterface settings = (IProductSelectablePropertyInterface)control;
                show &= (short)settings.PropertyType == parameter.Property.Type;
                if (show)
                {
                    settings.CodebookEdit = this;
                    settings.ShowData();
                }
            }
            control.Visible = show;
        }

        #endregion

        #region Components

        private void showComponents()
        {
            // Set while the component list is refilled and reset in finally.
            disableAssemblyEvents = true;
            try
            {
                assemblyIndexes.Clear();
                lbProducts.Items.Clear();
                ComponentOfProductCollection components = ActualItemObject.ComponentOfProducts;
                for (int i = 0; i < components.Count; i++)
                {
                    // Row i of lbProducts maps to position i of ComponentOfProducts.
                    assemblyIndexes.Add(i);
                    Product component = components[i].Product;
                    // A component without a product appears as an empty row, so the
                    // row-to-position mapping still holds.
                    lbProducts.Items.Add(component != null ? component.Name : string.Empty);
                }
                // The tab is enabled only for an assembly, but its list is filled either way.
                tpComponents.Enabled = ActualItemObject.IsAssembly;
                showComponentChecks();
            }
            finally
            {
                disableAssemblyEvents = false;
            }
        }

        private ComponentOfProduct GetComponentOfProduct(int listIndex)
        {
            // Rows outside the mapping, including -1 for no selection, give null.
            if (listIndex < 0 || listIndex >= assemblyIndexes.Count)
                return null;
            return ActualItemObject.ComponentOfProducts[assemblyIndexes[listIndex]];
        }

        private void showComponentChecks()
        {
            ComponentOfProduct component = GetComponentOfProduct(lbProducts.SelectedIndex);
            // With no component selected, both checkboxes are disabled and unchecked.
            chkUseComponentVATOnAssembly.Enabled = chkForceAssemblyAsService.Enabled = component != null;
            chkUseComponentVATOnAssembly.Checked = component != null && component.UseComponentVATOnAssembly;
            chkForceAssemblyAsService.Checked = component != null && component.ForceAssemblyAsService;
        }

        private void lbProducts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set while the checkboxes are updated for the newly selected component and reset in
            // finally.
            disableAssemblyEvents = true;
            try
            {
                showComponentChecks();
            }
            finally
            {
                disableAssemblyEvents = false;
            }
        }

        #endregion

        #region Pictures

        /// <summary>
        /// The product's thumbnail and picture, read from the product's files once per product.
        /// </summary>
        private void showPictures()
        {
            // Files are read once per product; IndexChanged resets PictureRead.
            if (PictureRead)
                return;
            Product product = ActualItemObject;
            imageListBox.Items.Clear();
            // The file system is cleared, and files are loaded only for a stored product (ID above
            // 0), so a new product starts with none.
            sqlFileSystem.Clear();
            if (product.IDProduct > 0)
                sqlFileSystem.LoadFilesFromLevel(SQLLevels.Product, product.IDProduct);
            // When either ID is set, one item pairs the thumbnail and the picture. A missing file
            // becomes an empty SQLFile with DataAssigned false, so the item always has both parts.
            if (product.IDThumbnail != string.Empty || product.IDPicture != string.Empty)
            {
                SQLFile thumbnail = product.IDThumbnail != string.Empty ? sqlFileSystem.GetFileByID(product.IDThumbnail) : null;
                SQLFile picture = product.IDPicture != string.Empty ? sqlFileSystem.GetFileByID(product.IDPicture) : null;
                if (thumbnail == null)
                {
                    thumbnail = new SQLFile();
                    thumbnail.DataAssigned = false;
                }
                if (picture == null)
                {
                    picture = new SQLFile();
                    picture.DataAssigned = false;
                }
                imageListBox.Items.Add(new ImageListBoxItem(thumbnail, picture));
            }
            PictureRead = true;
        }

        #endregion

        /// <summary>
        /// The URL reference control is made again only for another product.
        /// </summary>
        private void loadUrlControl()
        {
            // The control is kept while it still belongs to the same product object.
            if (urlControl != null && urlControl.ISObjectBase == actualItem)
                return;
            if (urlControl != null)
            {
                // The old control is removed from the tab and disposed before its replacement is
                // added.
                tpOtherRefers.Controls.Remove(urlControl);
                urlControl.Dispose();
            }
            urlControl = new OtherUrlReferences(infrastructure, ActualItemObject);
            urlControl.Dock = DockStyle.Fill;
            tpOtherRefers.Controls.Add(urlControl);
        }
    }
}
