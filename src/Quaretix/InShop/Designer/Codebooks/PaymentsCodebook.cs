/*
 * Drives the payment-method list inside the designer: it loads the methods into a virtual grid,
 * supplies cell text and colouring on demand, opens edit forms, guards deletion and adds a hidden
 * command for duplicating a method. PrepareGUI builds the menu and image list, PrepareData fills
 * DataCollection and then checks licence restrictions, and the grid's CellValueNeeded and
 * PaintCellBitmap callbacks read rows back through GetItemFromCollection. The langAttrState field
 * is shared between those two callbacks. Errors in most steps are logged through ProtocolSender
 * and swallowed rather than rethrown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
namespace Quaretix.InShop.Designer.Codebooks
{
    public class PaymentsCodebook : BaseCodebook
    {
        private ToolStripItem menuDerivePayment;
        /// <summary>
        /// User control placed inside every edit form; it is created through Activator, so the type
        /// needs a public parameterless constructor.
        /// </summary>
        private Type CLIENT_USER_CONTROL_TYPE = typeof(PaymentsCodebookEdit);

        /// <summary>
        /// Set to 1 by CellValueNeeded when a name cannot be read, after which PaintCellBitmap
        /// greys the text of every painted cell; nothing in this class sets it back to 0.
        /// </summary>
        private int langAttrState = 0;


        public PaymentsCodebook()
        {
            
            HelpTopic = "platby\\platby.html";
            MenuMoveUpDownRecordVisible = true;
        }

        /// <summary>
        /// In Edit mode an already open form for the same primary key is restored from minimized
        /// and brought to the front, and null is returned so that no second form is opened for that
        /// record.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            MasterEditForm masterForm;
            if (editorMode == EditorModes.Edit)
            {
                masterForm = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (masterForm != null)
                {
                    if (masterForm.WindowState == FormWindowState.Minimized)
                        masterForm.WindowState = FormWindowState.Normal;
                    masterForm.Activate();
                    return null;
                }
            }

            // A new form shares this codebook's DataCollection, so saving in the form works on the
            // same objects the grid shows.
            MasterEditForm f = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            f.Codebook = this;
            f.DataCollection = this.DataCollection;

            // Insert mode leaves Index unset because the new record is not yet in the collection.
            if (editorMode != EditorModes.Insert)
                f.Index = index;
            f.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);
            return f;
        }

        /// <summary>
        /// Refuses deletion when the business core reports no enabled payment method for this key,
        /// showing an error that includes the method's name; otherwise the base class rules decide.
        /// </summary>
        public override bool CanDeleteItem(BaseBusinessObject obj)
        {
            bool anyPaymentMethodEnabled = Infrastructure.BusinessCore.AnyPaymentMethodEnabled(obj.PrimaryKey);
            if (!anyPaymentMethodEnabled)
            {
                GUI.Dialogs.StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(70),
                String.Format(Infrastructure.LanguageManager.GetString(2947), (obj as PaymentMethod).Name), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return base.CanDeleteItem(obj);
        }

        /// <summary>
        /// Base defaults are applied first and then overridden: type SETTINGS, syncing switched
        /// off, while the direction flags are still set to full download and full upload.
        /// </summary>
        protected override void SetSyncStructure()
        {
            try
            {
                base.SetSyncStructure();
                syncStructure.SyncType = "SETTINGS";

                syncStructure.SyncEnabled = false;

                syncStructure.DownloadAll = true;
                syncStructure.DownloadChanges = false;
                syncStructure.UploadChanges = true;
                syncStructure.UploadAll = true;
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        /// <summary>
        /// Images are added in a fixed order: index 0 is used for enabled methods and index 1 for
        /// disabled ones in PaintCellBitmap.
        /// </summary>
        public override void PrepareGUI()
        {
            try
            {
                base.PrepareGUI();
                this.HeaderText = Infrastructure.LanguageManager.GetString(950); // Module Caption;
                this.InfoPanelPosition = InfoPanelPositionEnum.RIGHT;
                ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka);
                ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka_red);

                // The null check means the handlers and the duplicate menu item are attached only
                // on the first call, even if PrepareGUI runs again.
                if (menuDerivePayment == null)
                {
                    RecordMenu.DropDownOpening += new EventHandler(RecordMenu_DropDownOpening);
                    string caption = Infrastructure.LanguageManager.GetString(this, "menuDerivePayment");
                    // A fixed caption is used when the language manager has no text for this item.
                    if (string.IsNullOrEmpty(caption))
                        caption = "Duplikovat platební metodu";
                    menuDerivePayment = RecordMenu.DropDownItems.Add(caption + "...");
                    // The item stays hidden until the record menu is opened with Ctrl held down.
                    menuDerivePayment.Visible = false;
                    menuDerivePayment.Click += new EventHandler(menuDerivePayment_Click);
                }
            }

            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        /// <summary>
        /// Reveals the duplicate command only when Ctrl is pressed as the menu opens; once shown it
        /// is not hidden again by this class.
        /// </summary>
        void RecordMenu_DropDownOpening(object sender, EventArgs e)
        {
            Keys k = Control.ModifierKeys;
            if ((k & Keys.Control) == Keys.Control)
            {
                menuDerivePayment.Visible = true;
            }
        }

        void menuDerivePayment_Click(object sender, EventArgs e)
        {
            DerivePaymentFromSelected();
        }

        /// <summary>
        /// Copies the first selected row into a new PaymentMethod, saves it immediately and reloads
        /// the grid; nothing happens when there is no selection or the row is not a PaymentMethod.
        /// </summary>
        private void DerivePaymentFromSelected()
        {
            if (DataCollection != null && DataGrid.SelectedRows.Count > 0)
            {
                int sel = DataGrid.SelectedRows[0].Index;
                if (sel >= 0)
                {
                    BaseBusinessObject parentBO = (BaseBusinessObject)GetItemFromCollection(sel);
                    PaymentMethod parent = parentBO as PaymentMethod;
                    if (parent != null)
                    {
                        PaymentMethod newItem = new PaymentMethod(Infrastructure.BusinessCore);
                        // The two property names, split on the semicolon, are passed to CloneItem
                        // along with the target object.
                        parent.CloneItem(newItem, "PaymentMethodPaymentAttrs;IDLanguageDependant".Split(new Char[] {';'}));                       
                        // A copy always points at the top-level method: deriving from A gives
                        // parent A, and deriving again from that copy B still gives parent A, so
                        // copies stay one level deep.
                        if (parent.ParentPayment == null)
                            newItem.ParentPayment = parent;
                        else
                            newItem.ParentPayment = parent.ParentPayment;
                        // Names in CS, SK, EN and DE get a language-specific copy suffix appended;
                        // names in any other language stay unchanged.
                        for (int i = 0; i < newItem.LanguageAttrs.Count; i++)
                        {
                            LanguageAttrs langAttrs = newItem.LanguageAttrs[i];
                            if (langAttrs.Language.Code == "CS")
                                langAttrs.Name += " - kopie";
                            else if (langAttrs.Language.Code == "SK")
                                langAttrs.Name += " - kópia";
                            else if (langAttrs.Language.Code == "EN")
                                langAttrs.Name += " - copy";
                            else if (langAttrs.Language.Code == "DE")
                                langAttrs.Name += " - Kopie";
                        }
                        // Places the copy after every row in the grid, e.g. with highest ordering
                        // 30 the copy gets 40; an empty grid gives 10.
                        newItem.Ordering = GetMaxOrdering() + 10;                        
                        newItem.SaveCombo = true;
                        newItem.Save();
                        RefreshGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Scans every grid row, ignoring rows that are not PaymentMethod, and returns the highest
        /// Ordering, or 0 when no row qualifies.
        /// </summary>
        private int GetMaxOrdering()
        {
            int max = 0;
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                PaymentMethod pm = GetItemFromCollection(i) as PaymentMethod;
                if (pm != null && pm.Ordering > max)
                    max = pm.Ordering;
            }

            return max;
        }

        /// <summary>
        /// Rows are cleared before the data source is replaced so the virtual grid does not ask for
        /// values from the old collection.
        /// </summary>
        public override void PrepareData()
        {
            try
            {
                DataGrid.Rows.Clear();
                BasicCollection altsourceBC = Infrastructure.BusinessCore.GetPayments(false);
                // The language flag is set on the source before it is wrapped into the
                // SortedCollection that the grid reads.
                altsourceBC.DynamicSql.ForCurrentLang = true;
                this.DataCollection = new SortedCollection(altsourceBC);
                // The restriction check runs after DataCollection is assigned because it iterates
                // that collection.
                CheckRestrictions();  
            }

            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        /// <summary>
        /// Only warns, without changing data: in demo mode or without loaded restrictions nothing
        /// is checked, and at most one dialog appears because each branch leaves the loop.
        /// </summary>
        private void CheckRestrictions()
        {
            try
            {
                MSRestrictions.Instance.TryLoadData();

                if (MSRestrictions.Instance.IsDemo)
                {
                    return;
                }
                if (MSRestrictions.Instance.Loaded && MSRestrictions.Instance.RestrictionProxyList != null)
                {
                    MSRestrictionProxy pr_select = MSRestrictions.FindRestrictionProxy("paymentmethod_select");
                    MSRestrictionProxy pr_exclude = MSRestrictions.FindRestrictionProxy("paymentmethod_exclude");

                    // A missing select restriction counts as ALL, meaning every method is allowed;
                    // a missing exclude restriction counts as an empty list that matches no
                    // method.
                    string s_pr_select = pr_select != null ? (string)pr_select.Value : "ALL";
                    string s_pr_exclude = pr_exclude != null ? (string)pr_exclude.Value : String.Empty;

                    foreach (PaymentMethod item in this.DataCollection.BasicCollection)
                    {
                        if (s_pr_select.ToUpper() != "ALL")
                        {
                            // Matching is a case-insensitive substring test on the raw restriction
                            // text, e.g. select value "cod,card" allows ident "Card"; an ident
                            // that is part of a longer listed ident also matches.
                            if (item.UsageEnabled &&
                                !s_pr_select.ToLower().Contains(item.PaymentIdent.ToLower()))
                            {
                                GUI.Dialogs.StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
                                    String.Format(Infrastructure.LanguageManager.GetString(3841),
                                    pr_select.Licence), MessageBoxButtons.OK, MessageBoxIcon.Information);

                                break;
                            }
                        }

                        // Only enabled methods are tested, so a disabled method named in the
                        // exclude list raises no warning.
                        if (item.UsageEnabled &&
                            s_pr_exclude.ToLower().Contains(item.PaymentIdent.ToLower()))
                        {
                            GUI.Dialogs.StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
                                   String.Format(Infrastructure.LanguageManager.GetString(3841),
                                   pr_exclude.Licence), MessageBoxButtons.OK, MessageBoxIcon.Information);

                            break;
                        }
                    }
                }
            }

            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }            
        }

        #region Miscellaneous

        public override string ModalWindowCaption
        {
            get
            {
                // Falls back to an empty caption when no infrastructure is attached yet.
                if (Infrastructure != null)
                    return Infrastructure.LanguageManager.GetString(951); // Codebook Page Title
                else
                    return string.Empty;
            }
        }

        #endregion

        #region DataGridView notes
        /// <summary>
        /// The base painting runs first, then this method chooses the icon for column 0 and the
        /// colours for the whole row.
        /// </summary>
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                base.PaintCellBitmap(sender, e);
                if (e.GridViewCellPaintingEventArgs.ColumnIndex == 0)
                {
                    if (((PaymentMethod)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex)).UsageEnabled)
                        e.ImageIndex = 0;
                    else
                        e.ImageIndex = 1;
                }

                // Disabled methods get a light red background; enabled built-in methods get blue
                // text instead, so a disabled built-in method shows only the background.
                if (!((PaymentMethod)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex)).UsageEnabled)
                    e.GridViewCellPaintingEventArgs.CellStyle.BackColor = Color.FromArgb(255, 220, 220);
                else if (((PaymentMethod)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex)).ISObject.BuiltIn)
                    e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = Color.Blue;

                // Applied last, so it overrides the blue text of built-in rows.
                if (langAttrState == 1)
                {
                    e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = Color.FromArgb(90, 90, 90);
                }
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        /// <summary>
        /// Virtual-mode callback: the grid asks for one cell at a time and the value is chosen by
        /// the lowercased name of the column definition; an unknown column leaves e.Value
        /// untouched.
        /// </summary>
        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                RemoveRow(sender, e);
                PaymentMethod item = (PaymentMethod)GetItemFromCollection(e.RowIndex);
                #region Switch
                // Comparing lowercased names makes the column match independent of how the grid
                // definition capitalises it.
                string ColumnIdentifier = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.ToLower();

                if (ColumnIdentifier.CompareTo("name") == 0)
                {
                    try
                    {
                        e.Value = item.Name;
                    }
                    catch (Exception)
                    {
                        // When the name cannot be read the text ID is shown instead, and the grid
                        // is switched to greyed text through langAttrState.
                        e.Value = item.ISObject.TextID;
                        langAttrState = 1;
                    }

                }
                else if (ColumnIdentifier.CompareTo("usageenabled") == 0)
                {
                    e.Value = item.UsageEnabled ? Infrastructure.LanguageManager.GetString(958) : Infrastructure.LanguageManager.GetString(959);
                }
                else if (ColumnIdentifier.CompareTo("price") == 0)
                {
                    // int.MinValue marks a missing price, shown as an empty cell; a price without
                    // a currency is shown as its plain number.
                    if (item.PaymentPrice == int.MinValue)
                        e.Value = string.Empty;
                    else if (item.Currency != null)
                        e.Value = item.Currency.FormatPrice(item.PaymentPrice);
                    else
                        e.Value = item.PaymentPrice.ToString();
                }
                else if (ColumnIdentifier.CompareTo("pricewithvat") == 0)
                {
                    if (item.PaymentPriceWithVat == int.MinValue)
                        e.Value = string.Empty;
                    else if (item.Currency != null)
                        e.Value = item.Currency.FormatPrice(item.PaymentPriceWithVat);
                    else
                        e.Value = item.PaymentPriceWithVat.ToString();
                }
                else if (ColumnIdentifier.CompareTo("currency") == 0)
                {
                    if (item.Currency == null)
                        e.Value = string.Empty;
                    else
                    {
                        try
                        {
                            // The currency's language-dependent name can throw, in which case its
                            // text ID is shown.
                            e.Value = item.Currency.SelectedLangAttrs.Name;
                        }
                        catch (Exception)
                        {
                            e.Value = item.Currency.ISObject.TextID;
                        }
                    }
                }
                else if (ColumnIdentifier.CompareTo("ordering") == 0)
                {
                    e.Value = item.Ordering;
                }
                else if (ColumnIdentifier.CompareTo("enabledcurrencies") == 0)
                {
                    // An asterisk is shown when the method has no currency restriction, that is
                    // when the list is null or empty; the domain and country columns below work
                    // the same way.
                    string strVal = "*";
                    string[] currList = item.GetEnabledCurrencies();
                    if (currList != null && currList.Length > 0)
                        strVal = string.Join(", ", currList);
                    e.Value = strVal;
                }
                else if (ColumnIdentifier.CompareTo("enableddomains") == 0)
                {
                    string strVal = "*";
                    string[] domList = item.GetEnabledDomains();
                    if (domList != null && domList.Length > 0)
                        strVal = string.Join(", ", domList);
                    e.Value = strVal;
                }
                else if (ColumnIdentifier.CompareTo("enabledcountries") == 0)
                {
                    string strVal = "*";
                    string[] countryList = item.GetEnabledCountries();
                    if (countryList != null && countryList.Length > 0)
                        strVal = string.Join(", ", countryList);
                    e.Value = strVal;
                }
                #endregion
                // Text in column 0 is shifted right by seven spaces, the column that
                // PaintCellBitmap gives an icon.
                if (e.ColumnIndex == 0)
                    e.Value = "       " + e.Value;
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }

        /// <summary>
        /// Called at the start of every CellValueNeeded call; its try block contains no statements,
        /// so it does nothing.
        /// </summary>
        private void RemoveRow(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
            }
            catch (Exception err)
            {
                ProtocolSender.Instance.LogException(err, Infrastructure);
            }
        }
        #endregion
    }
}
