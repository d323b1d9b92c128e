/*
 * A WinForms user control that edits how one product refines a value-list property: it can inherit
 * the property's default, take one value chosen in a drop-down, or take several values ticked in a
 * checked list. showData fills both lists from the property's text values and sets the radios and
 * visible controls from the refinement's state, with disableEvents raised so that none of these
 * changes is written back. User actions reach AcceptData, which writes the chosen state into
 * codebookEdit.ActualObjectProperty and raises OnDataChanged. For saved refinements, ShowData also
 * loads a snapshot that the reset button copies back. CodebookEdit must be assigned before
 * ShowData, because showData and the Format handlers use it without a null check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{

    public class ValueListPropertySettings : UserControl, IProductPropertyInterface
    {
        private Label lblValue;
        private GUI.Components.UnderlineLabel ulPropertyName;
        private CheckBox cbUseDefault;
        private ComboBox cbValue;
        private RadioButton rbUseDefault;
        private RadioButton rbUseOwn;
        private TextBox tbDefValue;
        private Button btnReset;
        private Button btnAddValue;
        private CheckBox chkMoreValues;
        private CheckedListBox chkListValues;
        /// <summary>
        /// Supplies the edited refinement (ActualObjectProperty), its property, the selected
        /// language, localized strings and the business core; it is set through CodebookEdit.
        /// </summary>
        private ProductsCodebookEdit codebookEdit;
        /// <summary>
        /// Snapshot of the saved refinement, taken in ShowData. It is null for new refinements or
        /// when there is none, and then ResetData does nothing and AcceptData leaves reset
        /// disabled.
        /// </summary>
        private ProductPropertyRefinement originalObject;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set while showData or chkMoreValues_CheckedChanged change controls in code; the change
        /// handlers return early while it is true.
        /// </summary>
        private bool disableEvents = false;
        /// <summary>
        /// Backing delegate of OnDataChanged; AcceptData and ResetData raise it after changing the
        /// edited object.
        /// </summary>
        private EventHandler dataChanged;

        public ValueListPropertySettings()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three of cbUseDefault, rbUseDefault and rbUseOwn share cbUseDefault_CheckedChanged.
        /// cbUseDefault and rbUseDefault sit at the same point, and cbUseDefault starts hidden.
        /// chkListValues starts hidden over the area used by cbValue, and
        /// chkMoreValues_CheckedChanged switches between the two.
        /// </summary>
        private void InitializeComponent()
        {
            lblValue = new Label();
            ulPropertyName = new GUI.Components.UnderlineLabel();
            cbUseDefault = new CheckBox();
            cbValue = new ComboBox();
            rbUseDefault = new RadioButton();
            rbUseOwn = new RadioButton();
            tbDefValue = new TextBox();
            btnReset = new Button();
            btnAddValue = new Button();
            chkMoreValues = new CheckBox();
            chkListValues = new CheckedListBox();
            this.SuspendLayout();
            // 
            // lblValue
            // 
            lblValue.AutoSize = true;
            lblValue.Location = new Point(32, 121);
            lblValue.Name = "lblValue";
            lblValue.Size = new Size(91, 13);
            lblValue.TabIndex = 20;
            lblValue.Text = "Implicitni hodnota";
            lblValue.Visible = false;
            // 
            // ulPropertyName
            // 
            ulPropertyName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ulPropertyName.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
            ulPropertyName.GradientEndColor = Color.Transparent;
            ulPropertyName.GradientHeight = 1;
            ulPropertyName.GradientLength = 80;
            ulPropertyName.GradientStartColor = SystemColors.ControlDark;
            ulPropertyName.LineStartLeft = 0;
            ulPropertyName.LineStartTop = 14;
            ulPropertyName.Location = new Point(9, 9);
            ulPropertyName.Name = "ulPropertyName";
            ulPropertyName.Size = new Size(396, 15);
            ulPropertyName.TabIndex = 19;
            ulPropertyName.Text = "Prop name";
            // 
            // cbUseDefault
            // 
            cbUseDefault.AutoSize = true;
            cbUseDefault.Location = new Point(15, 33);
            cbUseDefault.Name = "cbUseDefault";
            cbUseDefault.Size = new Size(137, 17);
            cbUseDefault.TabIndex = 18;
            cbUseDefault.Text = "Použít výchozí hodnotu";
            cbUseDefault.UseVisualStyleBackColor = true;
            cbUseDefault.Visible = false;
            cbUseDefault.CheckedChanged += new EventHandler(cbUseDefault_CheckedChanged);
            // 
            // cbValue
            // 
            cbValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbValue.DropDownStyle = ComboBoxStyle.DropDownList;
            cbValue.FormattingEnabled = true;
            cbValue.Location = new Point(35, 136);
            cbValue.Name = "cbValue";
            cbValue.Size = new Size(364, 21);
            cbValue.TabIndex = 22;
            cbValue.SelectedIndexChanged += new EventHandler(cbValue_SelectedIndexChanged);
            cbValue.Format += new ListControlConvertEventHandler(cbValue_Format);
            cbValue.KeyDown += new KeyEventHandler(cbValue_KeyDown);
            // 
            // rbUseDefault
            // 
            rbUseDefault.AutoSize = true;
            rbUseDefault.Location = new Point(15, 33);
            rbUseDefault.Name = "rbUseDefault";
            rbUseDefault.Size = new Size(97, 17);
            rbUseDefault.TabIndex = 23;
            rbUseDefault.TabStop = true;
            rbUseDefault.Text = "pouzit vychozi:";
            rbUseDefault.UseVisualStyleBackColor = true;
            rbUseDefault.CheckedChanged += new EventHandler(cbUseDefault_CheckedChanged);
            // 
            // rbUseOwn
            // 
            rbUseOwn.AutoSize = true;
            rbUseOwn.Location = new Point(15, 98);
            rbUseOwn.Name = "rbUseOwn";
            rbUseOwn.Size = new Size(95, 17);
            rbUseOwn.TabIndex = 24;
            rbUseOwn.TabStop = true;
            rbUseOwn.Text = "zde vybranou:";
            rbUseOwn.UseVisualStyleBackColor = true;
            rbUseOwn.CheckedChanged += new EventHandler(cbUseDefault_CheckedChanged);
            // 
            // tbDefValue
            // 
            tbDefValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbDefValue.BackColor = SystemColors.Control;
            tbDefValue.Enabled = false;
            tbDefValue.Location = new Point(34, 55);
            tbDefValue.Name = "tbDefValue";
            tbDefValue.ReadOnly = true;
            tbDefValue.Size = new Size(366, 21);
            tbDefValue.TabIndex = 25;
            // 
            // btnReset
            // 
            btnReset.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnReset.FlatAppearance.BorderSize = 0;
            btnReset.FlatStyle = FlatStyle.Flat;
            btnReset.Image = Properties.Resources.Undo_16x16;
            btnReset.Location = new Point(387, 4);
            btnReset.Name = "btnReset";
            btnReset.Size = new Size(18, 18);
            btnReset.TabIndex = 26;
            btnReset.UseVisualStyleBackColor = true;
            btnReset.EnabledChanged += new EventHandler(btnReset_EnabledChanged);
            btnReset.Click += new EventHandler(btnReset_Click);
            // 
            // btnAddValue
            // 
            btnAddValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAddValue.Location = new Point(290, 163);
            btnAddValue.Name = "btnAddValue";
            btnAddValue.Size = new Size(109, 23);
            btnAddValue.TabIndex = 33;
            btnAddValue.Text = "Přidat hodnotu...";
            btnAddValue.UseVisualStyleBackColor = true;
            btnAddValue.Click += new EventHandler(btnAddValue_Click);
            // 
            // chkMoreValues
            // 
            chkMoreValues.AutoSize = true;
            chkMoreValues.Location = new Point(240, 102);
            chkMoreValues.Name = "chkMoreValues";
            chkMoreValues.Size = new Size(82, 17);
            chkMoreValues.TabIndex = 34;
            chkMoreValues.Text = "více hodnot";
            chkMoreValues.UseVisualStyleBackColor = true;
            chkMoreValues.CheckedChanged += new EventHandler(chkMoreValues_CheckedChanged);
            // 
            // chkListValues
            // 
            chkListValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            chkListValues.FormattingEnabled = true;
            chkListValues.Location = new Point(28, 121);
            chkListValues.MultiColumn = true;
            chkListValues.Name = "chkListValues";
            chkListValues.Size = new Size(353, 84);
            chkListValues.TabIndex = 35;
            chkListValues.Visible = false;
            chkListValues.ItemCheck += new ItemCheckEventHandler(chkListValues_ItemCheck);
            chkListValues.Format += new ListControlConvertEventHandler(chkListValues_Format);
            // 
            // ValueListPropertySettings
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(chkListValues);
            this.Controls.Add(chkMoreValues);
            this.Controls.Add(btnAddValue);
            this.Controls.Add(btnReset);
            this.Controls.Add(tbDefValue);
            this.Controls.Add(rbUseOwn);
            this.Controls.Add(rbUseDefault);
            this.Controls.Add(cbValue);
            this.Controls.Add(lblValue);
            this.Controls.Add(ulPropertyName);
            this.Controls.Add(cbUseDefault);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            this.Name = "ValueListPropertySettings";
            this.Size = new Size(418, 241);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public event EventHandler OnDataChanged
        {
            add
            {
                EventHandler oldh;
                EventHandler h;
                // Lock-free subscribe: retries until no other thread replaced the delegate between
                // reading and swapping it.
                do
                {
                    oldh = dataChanged;
                    h = (EventHandler)EventHandler.Combine(oldh, value);
                } while (System.Threading.Interlocked.CompareExchange(ref dataChanged, h, oldh) != oldh);
            }
            // Uses the same compare-and-swap loop as add. Removing a handler that was never added
            // leaves the delegate as it was, so the exchange succeeds on the first pass; removing
            // the last handler stores null.
            remove
            {
                EventHandler oldh;
                EventHandler h;
                do
                {
                    oldh = dataChanged;
                    h = (EventHandler)EventHandler.Remove(oldh, value);
                } while (System.Threading.Interlocked.CompareExchange(ref dataChanged, h, oldh) != oldh);
            }
        }

        private void UpdateGUI()
        {
            // Needs codebookEdit set; called from the CodebookEdit setter.
            lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(776);

            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(775);

            codebookEdit.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            set
            {
                codebookEdit = value;
                UpdateGUI();
            }
        }

        /// <summary>
        /// Always VALUELIST, whatever property is loaded.
        /// </summary>
        public EnumPropertyType PropertyType
        {
            get
            {
                return EnumPropertyType.VALUELIST;
            }
        }

        /// <summary>
        /// Text of the property's own default value in the selected language, shown read-only in
        /// tbDefValue. The result is empty when there is no edited refinement, when the property
        /// has no default, or when the default has no text for that language.
        /// </summary>
        private string getDefaultValue()
        {
            if (codebookEdit.ActualObjectProperty != null)
            {
                if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue != null)
                {
                    object s = codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.GetValueForLang(codebookEdit.GetSelectedLanguageID());
                    if (s != null) return s.ToString();
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Redraws the controls first, then replaces the reset snapshot, so each call restarts what
        /// reset returns to.
        /// </summary>
        public void ShowData()
        {
            showData();
            // A snapshot is loaded only for already-saved properties; new ones have nothing to
            // revert to, so reset stays inert.
            if (codebookEdit != null && codebookEdit.ActualObjectProperty != null && codebookEdit.ActualObjectProperty.GetTotalSaveState() != EnumSaveState.INSERTED)
            {
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
            }
            else originalObject = null;
            // Reset is offered only when the refinement is in the UPDATED save state; INSERTED and
            // every other state leave it disabled.
            btnReset.Enabled = codebookEdit != null && codebookEdit.ActualObjectProperty != null && codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.UPDATED;
        }

        private void ResetData()
        {
            if (originalObject != null)
            {
                // Overwrites the pending changes with the snapshot, then redraws and re-evaluates
                // whether any uncommitted changes remain.
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();
                btnReset.Enabled = codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.UPDATED;
                // Raised after showData, so the controls already show the restored state when
                // listeners run.
                if (dataChanged != null) dataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves focus to the drop-down. It hides the inherited Control.Focus, so a call through a
        /// Control reference focuses this control itself, not cbValue.
        /// </summary>
        public void Focus()
        {
            cbValue.Focus();
        }

        public void showData()
        {
            // Suppresses handlers while controls are filled, so programmatic changes to radios,
            // combo and list are not written back to the object.
            disableEvents = true;
            try
            {
                // The heading gets a fixed localized string and not the property's name.
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(812);
                tbDefValue.Text = getDefaultValue();

                // Redrawing is held for both lists while their items are rebuilt; the inner
                // finally restores it even if filling throws.
                cbValue.BeginUpdate();
                chkListValues.BeginUpdate();
                try
                {
                    cbValue.Items.Clear();
                    chkListValues.Items.Clear();
                    // Both lists hold the same objects in the same order, so an index in one is
                    // valid in the other; addValue relies on this.
                    for (int i = 0; i <= codebookEdit.ActualObjectProperty.Property.PropertyTextValues.Count - 1; i++)
                    {
                        cbValue.Items.Add(codebookEdit.ActualObjectProperty.Property.PropertyTextValues[i]);
                        chkListValues.Items.Add(codebookEdit.ActualObjectProperty.Property.PropertyTextValues[i]);
                    }
                    if (codebookEdit.ActualObjectProperty != null)
                    {
                        // Three states: no own value and no refinements means inherited default,
                        // refinements only means several values, otherwise a single own value.
                        if ((codebookEdit.ActualObjectProperty.DefaultPropertyTextValue == null) && (codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Count == 0))
                        {
                            rbUseDefault.Checked = true;
                            lblValue.Enabled = cbValue.Enabled = true;
                            // Several values cannot be chosen while the inherited default is in
                            // use.
                            chkMoreValues.Enabled = false;
                            // When the property has a default, the combo preselects that value so
                            // the user sees what is inherited. Without one, the combo keeps no
                            // selection after Items.Clear.
                            if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue != null)
                            {
                                for (int i = 0; i <= cbValue.Items.Count - 1; i++)
                                {
                                    // Matched by PrimaryKey, as in the single-value branch below.
                                    if (((PropertyTextValue)cbValue.Items[i]).PrimaryKey == codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.PrimaryKey)
                                    {
                                        cbValue.SelectedIndex = i;
                                        break;
                                    }
                                }
                            }
                        }
                        else if ((codebookEdit.ActualObjectProperty.DefaultPropertyTextValue == null) && (codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Count > 0))
                        {
                            rbUseOwn.Checked = true;
                            chkMoreValues.Enabled = true;
                            chkMoreValues.Checked = true;
                            cbValue.Visible = false;
                            chkListValues.Visible = true;

                            int checkedCount = 0;
                            for (int i = 0; i <= chkListValues.Items.Count - 1; i++)
                            {
                                PropertyTextValue item = (PropertyTextValue)chkListValues.Items[i];
                                // An item is ticked exactly when the refinement has an entry for
                                // its value; FindByPropertyTextValue returns null for values that
                                // are not refined.
                                ProductPropertyTextValueRefinement refn = codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.FindByPropertyTextValue(item);
                                bool checkflag = (refn != null);
                                chkListValues.SetItemChecked(i, checkflag);
                                if (checkflag) checkedCount++;
                            }
                        }
                        else
                        {
                            // Reached whenever the refinement has its own default value, even if
                            // refinements also exist; the single value is shown and the checked
                            // list is hidden.
                            cbUseDefault.Checked = false;
                            rbUseOwn.Checked = true;
                            lblValue.Enabled = cbValue.Enabled = true;
                            cbValue.Visible = true;
                            chkListValues.Visible = false;
                            chkMoreValues.Enabled = rbUseOwn.Checked;
                            chkMoreValues.Checked = false;
                            if (codebookEdit.ActualObjectProperty.DefaultPropertyTextValue != null)
                            {
                                // If the stored value is not among the property's current values,
                                // no item is selected and SelectedIndex stays -1.
                                for (int i = 0; i <= cbValue.Items.Count - 1; i++) if (((PropertyTextValue)cbValue.Items[i]).PrimaryKey == codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PrimaryKey)
                                    {
                                        cbValue.SelectedIndex = i;
                                        break;
                                    }
                            }
                        }
                    }
                }
                finally
                {
                    cbValue.EndUpdate();
                    chkListValues.EndUpdate();
                }
            }
            finally
            {
                disableEvents = false;
            }
        }

        /// <summary>
        /// showData raises disableEvents again, so the radio states it sets do not call back into
        /// this handler.
        /// </summary>
        private void cbUseDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (disableEvents) return;
            // Stores the state implied by the new radio choice, then rebuilds the view from the
            // stored object so the controls match the data.
            AcceptData();
            showData();
        }

        /// <summary>
        /// Turns the current control state into data in one of three ways. Default mode clears the
        /// own value and every refinement, list mode rewrites the refinements from the ticked
        /// items, and single mode stores one value.
        /// </summary>
        private void AcceptData()
        {
            if (codebookEdit == null || codebookEdit.ActualObjectProperty == null) return;

            // Inheriting the default means that neither an own value nor any refinement may stay;
            // otherwise showData would read the stored state back as own.
            if (rbUseDefault.Checked)
            {
                codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = null;
                codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Remove(codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.GetItems());
            }
            else
            {
                if (chkMoreValues.Checked)
                {
                    var refinement = codebookEdit.ActualObjectProperty;
                    refinement.DefaultPropertyTextValue = null;
                    // Starts from every existing refinement; each still-checked value is struck
                    // from this list, and whatever remains is removed afterwards, so unticked
                    // values are dropped and ticked ones kept or added.
                    BaseBusinessObjectList items = refinement.ProductPropertyTextValueRefinements.GetItems();
                    for (int i = 0; i < chkListValues.CheckedItems.Count; i++)
                    {
                        object value = chkListValues.CheckedItems[i];
                        if (value is PropertyTextValue)
                        {
                            PropertyTextValue ptv = value as PropertyTextValue;
                            var pptvr = refinement.AddProductPropertyTextValueRefinement(ptv);
                            // AddProductPropertyTextValueRefinement returns the refinement for
                            // this value, existing or new, so removing it here keeps it out of the
                            // deletion set.
                            items.Remove(pptvr);
                        }
                    }
                    // Called even when nothing was checked; then every refinement is removed and
                    // the next showData shows the inherited default.
                    refinement.ProductPropertyTextValueRefinements.Remove(items);
                }
                else
                {
                    if (cbValue.SelectedIndex >= 0)
                        codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = (PropertyTextValue)cbValue.Items[cbValue.SelectedIndex];
                    else
                    {
                        // With no selection the first list value is taken rather than leaving the
                        // property empty; only an empty list stores null.
                        if (cbValue.Items.Count > 0)
                        {
                            codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = (PropertyTextValue)cbValue.Items[0];
                        }
                        else codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = null;
                    }
                }
            }
            // Any accepted edit enables reset whenever a snapshot exists, even if the values now
            // match it.
            btnReset.Enabled = originalObject != null;
            if (dataChanged != null) dataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Provides each item's display text in the selected language. For example, with language 2
        /// selected and text entries for languages 1 and 2, the combo shows the language-2 text; if
        /// no entry matches, the localized fallback stays.
        /// </summary>
        private void cbValue_Format(object sender, ListControlConvertEventArgs e)
        {
            PropertyTextValue item = (PropertyTextValue)e.ListItem;
            int langID = codebookEdit.GetSelectedLanguageID();
            // Fallback text when the value has no entry for the selected language.
            e.Value = codebookEdit.Infrastructure.LanguageManager.GetString(73);
            for (int i = 0; i <= item.PropertyTextValueLangAttrss.Count - 1; i++)
                if (item.PropertyTextValueLangAttrss[i].IDLanguage == langID)
                {
                    e.Value = item.PropertyTextValueLangAttrss[i].Value;
                    break;
                }
        }

        private void cbValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (disableEvents) return;
            // Picking a value implies an own value, so the radio is switched first; its handler is
            // also triggered and stores and redraws.
            rbUseOwn.Checked = true;
            // This is needed when rbUseOwn was already checked: then no CheckedChanged fires, and
            // this call is the only one that stores the new selection.
            AcceptData();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetData();
        }

        /// <summary>
        /// The flat button shows no border, so the image is the only sign of its state; a disabled
        /// button gets the grey icon.
        /// </summary>
        private void btnReset_EnabledChanged(object sender, EventArgs e)
        {
            if (btnReset.Enabled) btnReset.Image = Properties.Resources.Undo_16x16;
            else btnReset.Image = Properties.Resources.Undo_grey_16x16;
        }

        /// <summary>
        /// Asks for the text of a new value and adds it to the property and to both lists.
        /// Cancelling the dialog changes nothing.
        /// </summary>
        private void addValue()
        {
            string hint = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.WindowCaption");
            string text = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.PanelCaption");
            string label = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.EditCaption");
            string strBtnOK = codebookEdit.Infrastructure.LanguageManager.GetString(844);

            Property prop = codebookEdit.ActualObjectProperty.Property;
            // The localized captions may contain a {0} placeholder, which receives the property's
            // name.
            text = string.Format(text, prop.Name);
            label = string.Format(label, prop.Name);
            string value;
            // The property is saved immediately, so the new value persists even if the product
            // change is later reverted.
            if (GUI.Dialogs.InputQuery.Show(hint, text, text, label, strBtnOK, codebookEdit.Infrastructure, out value))
            {
                PropertyTextValue pVal = prop.AddNewPropertyTextValueToProperty(null);
                // Text is stored only for the selected language, so in other languages the Format
                // handlers show the fallback string for this value.
                PropertyTextValueLangAttrs pValAttrs = pVal.AddNewLangTextValue(codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));
                pValAttrs.Value = value;
                prop.Save();
                // Both lists get the new value at the same index, letting newIndex address the
                // checked list too.
                int newIndex = cbValue.Items.Add(pVal);
                chkListValues.Items.Add(pVal);
                // Selecting the new value triggers SelectedIndexChanged, which switches to an own
                // value and stores it.
                cbValue.SelectedIndex = newIndex;
                // The new value is ticked only in list view. When the combo is hidden, setting its
                // SelectedIndex above still runs AcceptData, but at that moment the new item is
                // not yet ticked.
                if (chkListValues.Visible)
                {
                    chkListValues.SelectedIndex = newIndex;
                    // Ticking raises ItemCheck with disableEvents false, which queues a second
                    // AcceptData; that call writes the refinement for the new value.
                    chkListValues.SetItemChecked(newIndex, true);
                }
            }
        }

        /// <summary>
        /// Pressing Insert in the combo opens the same add-value dialog as btnAddValue.
        /// </summary>
        private void cbValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Insert)
            {
                addValue();
            }
        }

        private void btnAddValue_Click(object sender, EventArgs e)
        {
            addValue();
        }

        private void chkMoreValues_CheckedChanged(object sender, EventArgs e)
        {
            bool listWasVisible = cbValue.Visible;
            chkListValues.Visible = chkMoreValues.Checked;
            cbValue.Visible = !chkMoreValues.Checked;
            btnAddValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            if (chkListValues.Visible)
            {
                // In list view the button is pinned to the bottom edge, so it follows resizing. At
                // the designed height of 241 and a button height of 23, Top becomes 214.
                btnAddValue.Top = ClientRectangle.Bottom - 4 - btnAddValue.Height;
                btnAddValue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            }
            else
            {
                // In single view it sits 4 pixels below the combo: with cbValue at 136 and height
                // 21, its bottom is 157 and Top becomes 161.
                btnAddValue.Top = cbValue.Bottom + 4;
            }
            // The layout above runs even while disableEvents is set, so showData can flip the
            // view; only the data sync below is skipped, because this handler changes selections
            // without going through AcceptData and would otherwise trigger it twice.
            if (disableEvents) return; //~aby se nevolala dvakrát taky AcceptData()... ~klícování na disableEvents udělám jen v téhle metodě, protože se tady se daty manipuluje bez AcceptData()
            bool acceptDataNeeded = false;
            disableEvents = true;
            try
            {
                // cbValue.Visible was read before the toggle, so true here means the user just
                // switched from one value to the list view.
                if (listWasVisible)
                {
                    PropertyTextValue ptvChecked = null;
                    if (cbValue.SelectedItem != null)
                    {
                        ptvChecked = cbValue.SelectedItem as PropertyTextValue;
                    }
                    // Only the previously selected single value is ticked, matched by
                    // IDPropertyTextValue, and with no selection every item is unticked. No
                    // AcceptData runs on this path, so the stored single value stays until the
                    // user ticks or unticks an item.
                    for (int i = 0; i < chkListValues.Items.Count; i++)
                    {
                        PropertyTextValue ptv = chkListValues.Items[i] as PropertyTextValue;
                        bool check = false;
                        if (ptvChecked != null) check = ptvChecked.IDPropertyTextValue == ptv.IDPropertyTextValue;
                        chkListValues.SetItemChecked(i, check);
                    }
                }
                else
                {
                    PropertyTextValue ptvChecked = null;
                    // Going from several values to one keeps only the first checked item; the rest
                    // are discarded when AcceptData writes a single value.
                    if (chkListValues.CheckedItems.Count > 0) ptvChecked = chkListValues.CheckedItems[0] as PropertyTextValue;
                    int checkedIndex = -1;
                    for (int i = 0; i < cbValue.Items.Count; i++)
                    {
                        bool check = false;
                        if (ptvChecked != null)
                        {
                            PropertyTextValue ptv = cbValue.Items[i] as PropertyTextValue;
                            check = ptv.IDPropertyTextValue == ptvChecked.IDPropertyTextValue;
                            if (check)
                            {
                                checkedIndex = i;
                                break;
                            }
                        }
                    }
                    // AcceptData is run in finally after disableEvents is cleared, since setting
                    // SelectedIndex below is suppressed and would not store the single value
                    // otherwise.
                    acceptDataNeeded = true;
                    // Stays -1 when nothing was checked or the value is missing, which clears the
                    // combo; AcceptData then falls back to the first item.
                    cbValue.SelectedIndex = checkedIndex;
                }
            }
            finally
            {
                disableEvents = false;
                if (acceptDataNeeded) AcceptData();
            }
        }

        private void chkListValues_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (disableEvents) return;
            // ItemCheck fires before CheckedItems reflects the new state, so AcceptData is
            // deferred until the message loop has applied the check; reading CheckedItems here
            // would miss the item just ticked or unticked.
            BeginInvoke(new Action(chkListValues_AfterItemCheck));
        }

        /// <summary>
        /// Rewrites the whole refinement set from CheckedItems, so each tick or untick causes a
        /// full rewrite of the set and one OnDataChanged.
        /// </summary>
        private void chkListValues_AfterItemCheck()
        {
            AcceptData();
        }

        /// <summary>
        /// Same lookup as cbValue_Format: it shows the text entry whose IDLanguage matches the
        /// selected language, and otherwise the localized fallback string.
        /// </summary>
        private void chkListValues_Format(object sender, ListControlConvertEventArgs e)
        {
            PropertyTextValue item = (PropertyTextValue)e.ListItem;
            int langID = codebookEdit.GetSelectedLanguageID();
            e.Value = codebookEdit.Infrastructure.LanguageManager.GetString(73);
            for (int i = 0; i <= item.PropertyTextValueLangAttrss.Count - 1; i++)
                if (item.PropertyTextValueLangAttrss[i].IDLanguage == langID)
                {
                    e.Value = item.PropertyTextValueLangAttrss[i].Value;
                    break;
                }
        }
    }
}
