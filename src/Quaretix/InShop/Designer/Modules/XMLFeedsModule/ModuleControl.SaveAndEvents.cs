/*
 * A WinForms user control part for editing XML feed export settings. It localizes labels and
 * tooltips, then calls LoadSettings. Each control event handler turns the current control state
 * into a string code and writes it into one property of _XmlFeedSettings, then calls
 * SettingsOnTabChanged. Examples of these codes are "Text2", "Number3", a comma list of flag
 * names, or an enum name. Handlers return early while eventsDisabled is set, so no settings are
 * written then. Saving goes through SaveSettings, and btnSaveChanges being enabled marks unsaved
 * changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
	public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Linear scan using string equality, which is ordinal and case-sensitive; an empty array
        /// gives false, and a null array would throw when foreach starts.
        /// </summary>
        private bool isInArray(string[] array, string value)
        {
            foreach (string item in array)
                if (item == value) return true;
            return false;
        }

        #region save/load
        /// <summary>
        /// Window placement is saved on every call, whatever the value of force. With force false,
        /// the user is asked only when btnSaveChanges is enabled, which
        /// ModuleControl_DataChangedEvent sets on any change. Answering No saves nothing and leaves
        /// the button enabled, so the changes stay pending. With force true, the settings are saved
        /// without a prompt.
        /// </summary>
        public void SaveSettings(bool force)
        {
            // Save informations about user's placement
            this.SaveUserSettings();

            // save properties
            if (!force)
            {
                if (btnSaveChanges.Enabled)
                {
                    string message = getText("msgQuerySaveChanges");
                    string caption = getText("captionQuerySaveChanges");
                    if (MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _XmlFeedSettings.Save(true);
                        // Disabling the button clears the unsaved-changes marker, so the next
                        // non-forced call does not ask again until another change arrives.
                        btnSaveChanges.Enabled = false;
                    }
                }
            }
            else
            {
                _XmlFeedSettings.Save(true);
                btnSaveChanges.Enabled = false;
            }
        }

        /// <summary>
        /// Counterpart of SaveUserSettings. Both call FormPlacementManager with this control and
        /// the same empty string argument.
        /// </summary>
        private void LoadUserSettings()
        {
            // Load informations about user's placement
            InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, this._SaveProperties);
        }

        private void SaveUserSettings()
        {
            // Save informations about user's placement
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty);
        }
        #endregion save/load

        #region Infrastructure handling depend on controls positions etc.
        /// <summary>
        /// The fixed texts are assigned before LocalizeControl, LoadSettings and theming run, in
        /// that order. Most combo boxes keep the item count set in the designer and only have the
        /// text of each item replaced in place. cbAdwordsGrouping and cbAddWordsLabels are instead
        /// cleared and rebuilt here.
        /// </summary>
        private void UpdateGUI()
        {
            // Set properties to language dependent controls
            tpMain.Text = getText("tpMain");

            infoPanel1.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel2.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel3.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel4.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;

            infoPanel1.Text = getText("infoPanelText");

            // This caption comes from the shared LanguageManager by numeric id, not through
            // getText. It therefore does not go through getText's checks on _LanguageManager.
            btnSaveChanges.Text = btnSaveChanges.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);

            tpGeneral.Text = getText("tabGeneralCaption");
            tbZBOZICZ.Text = getText("tabSpecialsCaption");
            tbHEUREKA.Text = getText("tbHeurekaCzCaption");
            chbHeurekaCzParamsGenerate.Text = getText("chbParamsGenerate");
            lbMaxClickValue.Text = getText("maxPayValue");
            lbVideoURL.Text = getText("videoURL");
            // Index 0 means "not defined", and item i ≥ 1 shows the myNumber text followed by i.
            // For example, index 3 shows that text plus "3", which matches the "Number3" code
            // written by cbHeurekaCzMaxPayValue_SelectedIndexChanged.
            cbHeurekaCzMaxPayValue.Items[0] = getText("notDefined");
            for (int i = 1; i < cbHeurekaCzMaxPayValue.Items.Count; i++)
                cbHeurekaCzMaxPayValue.Items[i] = getText("myNumber") + i;
            // Same layout as above, with "myText": index i ≥ 1 pairs with the "Text" + i code
            // written by cbHeurekaCzVideoURL_SelectedIndexChanged.
            cbHeurekaCzVideoURL.Items[0] = getText("notDefined");
            for (int i = 1; i < cbHeurekaCzVideoURL.Items.Count; i++)
                cbHeurekaCzVideoURL.Items[i] = getText("myText") + i;


            tbZBOZICZ.Text = getText("tbZboziCzCaption");
            // The rebuilt order is: index 0 not defined, 1 first-level category, 2 last-level
            // category, then 3 to 7 for myText 1 to 5. So user text n sits at index n + 2.
            cbAdwordsGrouping.Items.Clear();
            cbAdwordsGrouping.Items.Add(getText("notDefined"));
            cbAdwordsGrouping.Items.Add(getText("FirstLevelCategory"));
            cbAdwordsGrouping.Items.Add(getText("LastLevelCategory"));
            for (int i = 1; i <= 5; i++)
                cbAdwordsGrouping.Items.Add(getText("myText") + i);
            // The rebuilt order is: index 0 not defined, 1 keywords, then 2 to 6 for myText 1 to
            // 5. So user text n sits at index n + 1.
            cbAddWordsLabels.Items.Clear();
            cbAddWordsLabels.Items.Add(getText("notDefined"));
            cbAddWordsLabels.Items.Add(getText("Keywords"));
            for (int i = 1; i <= 5; i++)
                cbAddWordsLabels.Items.Add(getText("myText") + i);
            gbSeznamCzPayClick.Text = getText("gbPayClickCaption");
            gbSeznamCzShowFirmy.Text = getText("gbShowFirmyCaption");
            chbSeznamCzPayClickSign1.Text = getText("myBit") + " 1";
            chbSeznamCzPayClickSign2.Text = getText("myBit") + " 2";
            chbSeznamCzPayClickSign3.Text = getText("myBit") + " 3";
            chbSeznamCzPayClickAction.Text = getText("actionBit");
            chbSeznamCzPayClickNew.Text = getText("newBit");
            chbSeznamCzPayClickOnStore.Text = getText("onStockBit");
            chbSeznamCzPayClickPreparing.Text = getText("preparingBit");
            chbSeznamCzPayClickSale.Text = getText("saleBit");
            chbSeznamCzPayClickTip.Text = getText("tipBit");
            chbSeznamCzShowFirmySign1.Text = getText("myBit") + " 1";
            chbSeznamCzShowFirmySign2.Text = getText("myBit") + " 2";
            chbSeznamCzShowFirmySign3.Text = getText("myBit") + " 3";
            chbSeznamCzShowFirmyAction.Text = getText("actionBit");
            chbSeznamCzShowFirmyNew.Text = getText("newBit");
            chbSeznamCzShowFirmyOnStore.Text = getText("onStockBit");
            chbSeznamCzShowFirmyPreparing.Text = getText("preparingBit");
            chbSeznamCzShowFirmySale.Text = getText("saleBit");
            chbSeznamCzShowFirmyTip.Text = getText("tipBit");

            tbGOOGLE.Text = this.getText("tbGoogleCaption");
            chbAdwordsEnabledSign1.Text = getText("myBit") + " 1";
            chbAdwordsEnabledSign2.Text = getText("myBit") + " 2";
            chbAdwordsEnabledSign3.Text = getText("myBit") + " 3";
            chbAdwordsEnabledAction.Text = getText("actionBit");
            chbAdwordsEnabledNew.Text = getText("newBit");
            chbAdwordsEnabledOnStore.Text = getText("onStockBit");
            chbAdwordsEnabledPreparing.Text = getText("preparingBit");
            chbAdwordsEnabledSale.Text = getText("saleBit");
            chbAdwordsEnabledTip.Text = getText("tipBit");
            gpGoogleAdwordsTitle.Text = getText("AdwordsTitle");
            lAdwordsGrouping.Text = getText("AdwordsGrouping");
            lAdwordsLabels.Text = getText("AdwordsLabels");
            rbAdwordsFlags.Text = getText("AdwordsEnabledOnlyFlag");
            rbAdwordsAll.Text = getText("AdwordsEnabledAll");

            // Same numbering as the Heureka combo: index i ≥ 1 pairs with the "Number" + i code
            // written by cbSeznamCzMaxPayValue_SelectedIndexChanged.
            cbSeznamCzMaxPayValue.Items[0] = this.getText("notDefined");
            for (int i = 1; i < cbSeznamCzMaxPayValue.Items.Count; i++)
                cbSeznamCzMaxPayValue.Items[i] = this.getText("myNumber") + i;
            lbSeznamCzMaxPayValue.Text = getText("maxPayValue");
            chbSeznamCzParamsGenerate.Text = getText("chbParamsGenerate");

            gpSelectToPresentTitle.Text = this.getText("gbToPresent");
            chbHidden.Text = this.getText("includeHidden");
            chbSaleForbidden.Text = this.getText("includeSaleForbidden");
            chbPreparing.Text = this.getText("includePreparing");
            chbNullPrice.Text = this.getText("includeNullPrice");

            gpNameTitle.Text = this.getText("gbName");
            rbName2Name.Text = this.getText("itemName");
            rbName2Caption.Text = this.getText("itemCaption");
            rbName2UserText.Text = this.getText("userText");
            // This list is zero-based with no "not defined" entry. Index 0 shows myText 1,
            // matching the "Text" + (SelectedIndex + 1) code built in acceptTitleProperty.
            for (int i = 0; i < cbName2userTextNum.Items.Count; i++)
                cbName2userTextNum.Items[i] = this.getText("myText") + (i + 1);
            chbIncludeRootCategory.Text = getText("includeRootCategory");

            gpDescriptionTitle.Text = this.getText("gbDescription");
            rbDescription2Description.Text = this.getText("description");
            rbDescription2EnhancedDesc.Text = this.getText("enhancedDescription");
            rbDescription2FullDescription.Text = this.getText("fulldescription");
            rbDescription2FullEnhDescription.Text = this.getText("fullenhancedDescription");
            rbDescription2MetaDesc.Text = this.getText("metaDescription");
            rbDescription2UserText.Text = this.getText("userText");
            // Zero-based like the title list. Index i pairs with the "Text" + (i + 1) code in
            // acceptDescriptionProperty.
            for (int i = 0; i < cbDescription2userTextNum.Items.Count; i++)
                cbDescription2userTextNum.Items[i] = this.getText("myText") + (i + 1);
            chbDescriptionTrim512.Text = getText("chbDescriptionTrim512");

            gpCategorySettingsTitle.Text = getText("gpCategorySettingsTitle");
            rbCategory2Name.Text = this.getText("categoryName");
            rbCategory2MetaTitle.Text = this.getText("categoryTitle");
            rbCategory2UserText.Text = this.getText("userText");
            // Zero-based like the title list. Index i pairs with the "Text" + (i + 1) code in
            // acceptTitleCategoryProperty.
            for (int i = 0; i < cbCategory2userTextNum.Items.Count; i++)
                cbCategory2userTextNum.Items[i] = this.getText("myText") + (i + 1);

            // Tooltips show plain text, so these resources go through getPlainText, which turns
            // HTML line breaks into newlines and strips tags.
            toolTip1.SetToolTip(hlpCategory, getPlainText("hlpCategory"));
            toolTip1.SetToolTip(hlpDescription, getPlainText("hlpDescription"));
            toolTip1.SetToolTip(hlpHeurekaCzParamsGenerate, getPlainText("hlpHeurekaCzParamsGenerate"));
            toolTip1.SetToolTip(hlpName, getPlainText("hlpName"));
            toolTip1.SetToolTip(hlpSelectToPresnt, getPlainText("hlpSelectToPresnt"));
            toolTip1.SetToolTip(hlpSeznamCzParamsGenerate, getPlainText("hlpSeznamCzParamsGenerate"));
            toolTip1.SetToolTip(hlpSeznamCzPayClick, getPlainText("hlpSeznamCzPayClick"));
            toolTip1.SetToolTip(hlpSeznamCzShowFirmy, getPlainText("hlpSeznamCzShowFirmy"));
            toolTip1.SetToolTip(hlpSeznamCzPayClickValue, getPlainText("hlpSeznamCzPayClickValue"));
            toolTip1.SetToolTip(hlpHeurekaCzPayClickValue, getPlainText("hlpHeurekaCzPayClickValue"));
            toolTip1.SetToolTip(hlpHeurekaCzVideoURL, getPlainText("hlpHeurekaCzVideoURL"));

            // Localize controls
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("XmlFeeds", this);


            // Load settings
            LoadSettings();

            // Theme form
            Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.ThemeForm(this);

        }
        #endregion GUI

        #region Events' handlers
        /// <summary>
        /// The settings are saved with force, so there is no prompt, and then the cache is cleared.
        /// Only exceptions from ClearCache are caught and logged. An exception from SaveSettings is
        /// outside the try and propagates to the caller.
        /// </summary>
        private void ModuleControl_SaveTextEvent(object sender)
        {
            SaveSettings(true);
            try
            {
                InstanceInfo.Infrastructure.CacheManager.ClearCache();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Enabling the button is the only effect here. SaveSettings reads this state to decide
        /// whether to prompt.
        /// </summary>
        private void ModuleControl_DataChangedEvent(object sender)
        {
            btnSaveChanges.Enabled = true;
        }

        #endregion Events' handlers


        #region private methods

        /// <summary>
        /// Maps the chosen radio button to a code: "Name", "MetaTitle", or "Text" + (SelectedIndex
        /// + 1) for user text. For example, the third combo entry (index 2) gives "Text3", and no
        /// selection (index -1) gives "Text0". The combo is disabled first and enabled again only
        /// in the user-text branch. Radio buttons raise CheckedChanged when unchecked as well as
        /// when checked, so one switch can call this twice; the result depends only on the final
        /// state.
        /// </summary>
        private void acceptTitleProperty()
        {
            if (eventsDisabled) return;
            cbName2userTextNum.Enabled = false;
            if (rbName2Name.Checked)
                _XmlFeedSettings.TitleProperty = "Name";
            else if (rbName2Caption.Checked)
                _XmlFeedSettings.TitleProperty = "MetaTitle";
            else
            {
                _XmlFeedSettings.TitleProperty = "Text" + (cbName2userTextNum.SelectedIndex + 1);
                cbName2userTextNum.Enabled = true;
            }
            SettingsOnTabChanged();
        }

        private void acceptDescriptionProperty()
        {
            // The checkbox is enabled before the eventsDisabled check. So at the add512 test
            // below, Enabled is always true and only Checked decides the suffix.
            chbDescriptionTrim512.Enabled = true;
            if (eventsDisabled) return;
            cbDescription2userTextNum.Enabled = false;
            // The "512" suffix is appended only to the plain, meta, enhanced and user-text codes,
            // never to the two full-description codes. For example, user text at index 1 with
            // trimming checked gives "Text" + 2 + "512" = "Text2512".
            string add512 = (chbDescriptionTrim512.Enabled && chbDescriptionTrim512.Checked) ? "512" : string.Empty;
            if (rbDescription2Description.Checked)
            {
                _XmlFeedSettings.DescriptionProperty = "Description_PlainText" + add512;
            }
            else if (rbDescription2MetaDesc.Checked)
            {
                _XmlFeedSettings.DescriptionProperty = "MetaDescription" + add512;
            }
            else if (rbDescription2EnhancedDesc.Checked)
                _XmlFeedSettings.DescriptionProperty = "EnhancedDescription" + add512;
            else if (rbDescription2FullDescription.Checked)
                _XmlFeedSettings.DescriptionProperty = "FullDescription";
            else if (rbDescription2FullEnhDescription.Checked)
                _XmlFeedSettings.DescriptionProperty = "FullEnhancedDescription";
            else
            {
                _XmlFeedSettings.DescriptionProperty = "Text" + (cbDescription2userTextNum.SelectedIndex + 1) + add512;
                cbDescription2userTextNum.Enabled = true;
            }
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Same scheme as acceptTitleProperty, but it writes TitleCategoryProperty: "Name",
        /// "MetaTitle" or "Text" + (SelectedIndex + 1). The combo is enabled only for user text.
        /// </summary>
        private void acceptTitleCategoryProperty()
        {
            if (eventsDisabled) return;
            cbCategory2userTextNum.Enabled = false;
            if (rbCategory2Name.Checked)
            {
                _XmlFeedSettings.TitleCategoryProperty = "Name";
            }
            else if (rbCategory2MetaTitle.Checked)
                _XmlFeedSettings.TitleCategoryProperty = "MetaTitle";
            else
            {
                _XmlFeedSettings.TitleCategoryProperty = "Text" + (cbCategory2userTextNum.SelectedIndex + 1);
                cbCategory2userTextNum.Enabled = true;
            }
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Appends value to a comma-separated list held in result; the first value goes in without
        /// a leading comma. For example, "" then "A" then "B" gives "A,B". It also calls
        /// SettingsOnTabChanged on every append, so the generate methods call it once per checked
        /// box and then once more at their end.
        /// </summary>
        private void addStringList(ref string result, string value)
        {
            result = (result == string.Empty) ? value : result + "," + value;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// In "all" mode the code is the literal "all". Otherwise each checked CheckBox directly
        /// inside pnFlagsForSeznamCzPayClick whose name contains the prefix adds its name with the
        /// prefix removed. Items come in Controls collection order, and none checked gives an empty
        /// string. The type test compares the exact simple type name, so subclasses of CheckBox are
        /// not counted.
        /// </summary>
        private void generatePayClick()
        {
            string result = string.Empty;
            if (rbSeznamCzPayClickAll.Checked)
            {
                result = "all";
            }
            else
            {
                foreach (Control item in pnFlagsForSeznamCzPayClick.Controls)
                    if (item.GetType().Name == "CheckBox")
                    {
                        CheckBox chb = (CheckBox)item;
                        if (chb.Checked && chb.Name.Contains(CHB_SEZNAM_PAY_CLICK_PREFIX))
                            addStringList(ref result, chb.Name.Replace(CHB_SEZNAM_PAY_CLICK_PREFIX, string.Empty));

                    }
            }
            _XmlFeedSettings.ZboziczPayClickEnabled = result;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Same construction as generatePayClick, but it reads pnAdwordsEnabledPanel, uses the
        /// Adwords name prefix, and writes GoogleAdwordsEnabled.
        /// </summary>
        private void generateAdwordsEnabled()
        {
            string result = string.Empty;
            if (rbAdwordsAll.Checked)
            {
                result = "all";
            }
            else
            {
                foreach (Control item in pnAdwordsEnabledPanel.Controls)
                    if (item.GetType().Name == "CheckBox")
                    {
                        CheckBox chb = (CheckBox)item;
                        if (chb.Checked && chb.Name.Contains(CHB_GOOGLE_ADWORDS_ENABLED))
                            addStringList(ref result, chb.Name.Replace(CHB_GOOGLE_ADWORDS_ENABLED, string.Empty));

                    }
            }
            _XmlFeedSettings.GoogleAdwordsEnabled = result;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// There is no "all" mode here: the code is always the comma list of checked flag names,
        /// with the prefix removed, taken from the direct children of gbSeznamCzShowFirmy.
        /// Checkboxes nested in an inner container of the group box are not visited.
        /// </summary>
        private void generateShowFirmy()
        {
            string result = string.Empty;

            foreach (Control item in gbSeznamCzShowFirmy.Controls)
                if (item.GetType().Name == "CheckBox")
                {
                    CheckBox chb = (CheckBox)item;
                    if (chb.Checked && chb.Name.Contains(CHB_SEZNAM_PAY_SHOW_FIRMY))
                        addStringList(ref result, chb.Name.Replace(CHB_SEZNAM_PAY_SHOW_FIRMY, string.Empty));
                }

            _XmlFeedSettings.ZboziczShowOnFirmyCz = result;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Disabled gives NEVER. When enabled, combo index 1 gives IFMORE, and index 0, any other
        /// index, or no selection (-1) gives ALWAYS.
        /// </summary>
        private XmlFeedSettings.EnumLevelInclude acceptLevelIncluded(bool isEnabled, int comboIndex)
        {
            if (isEnabled)
                switch (comboIndex)
                {
                    case 0: return XmlFeedSettings.EnumLevelInclude.ALWAYS;
                    case 1: return XmlFeedSettings.EnumLevelInclude.IFMORE;
                    default: return XmlFeedSettings.EnumLevelInclude.ALWAYS;
                }
            else
                return XmlFeedSettings.EnumLevelInclude.NEVER;
        }
        #endregion private methods

        #region Event handlers for controls

        /// <summary>
        /// Fills the whole client rectangle of this user control, not the sender's bounds, with the
        /// theme's sub-segment gradient. The brush is disposed by the using block after the fill.
        /// </summary>
        private void pnlClientArea_Paint(object sender, PaintEventArgs e)
        {
            using (System.Drawing.Drawing2D.LinearGradientBrush lgbrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle,
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.GetColorElementData(Quaretix.InShop.Designer.GUI.Components.ColorElement.eSubSegment).FirstColor,
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.GetColorElementData(Quaretix.InShop.Designer.GUI.Components.ColorElement.eSubSegment).SecondColor,
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.GetColorElementData(Quaretix.InShop.Designer.GUI.Components.ColorElement.eSubSegment).GradientAngle))
            {
                e.Graphics.FillRectangle(lgbrush, this.ClientRectangle);
            }
        }

        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            SaveSettings(true);
        }

        /// <summary>
        /// Horizontal gradient (angle 0) from a very light control colour to transparent, sized to
        /// this user control's client rectangle. The using block disposes the brush.
        /// </summary>
        private void pnlDescription_Paint(object sender, PaintEventArgs e)
        {
            using (System.Drawing.Drawing2D.LinearGradientBrush lgbrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle,
                 ControlPaint.LightLight(SystemColors.ControlLight), Color.Transparent, 0.0f))
            {
                e.Graphics.FillRectangle(lgbrush, this.ClientRectangle);
            }
        }

        /// <summary>
        /// Returns an empty string when there is no language manager or no selected language.
        /// Otherwise it looks the key up in the "XMLFeeds" section with a "ModuleControl." prefix,
        /// so "tpMain" becomes "ModuleControl.tpMain". With an empty result, labels built as
        /// getText(...) + i show only the number.
        /// </summary>
        private string getText(string key)
        {
            if (_LanguageManager == null) return string.Empty;
            if (_LanguageManager.SelectedLanguage == null) return string.Empty;
            return _LanguageManager.GetString("XMLFeeds", "ModuleControl." + key);
        }

        /// <summary>
        /// Markup is processed only when the text contains "&lt;". "\n&lt;br&gt;" is replaced
        /// before "&lt;br&gt;" so that a line break already preceded by a newline does not become
        /// two. The regex lazily removes every remaining tag, including tags that span newlines.
        /// For example, "&lt;p&gt;A&lt;/p&gt;" becomes "&lt;p&gt;A\n", then "A\n", and after
        /// trailing newlines are trimmed, "A".
        /// </summary>
        private string getPlainText(string key)
        {
            string result = getText(key);
            if (!string.IsNullOrEmpty(result))
            {
                if (result.Contains("<"))
                {
                    result = result.Replace("\n<br>", "\n");
                    result = result.Replace("<br>", "\n");
                    result = result.Replace("</p>", "\n");
                    result = Regex.Replace(result, "<(.|\\n)*?>", string.Empty);
                    while (!string.IsNullOrEmpty(result) && result.EndsWith("\n"))
                        result = result.Substring(0, result.Length - 1);
                }
            }
            return result;
        }

        /// <summary>
        /// The guard here duplicates the one inside acceptTitleProperty, which returns early on its
        /// own, so handlers without it behave the same.
        /// </summary>
        private void rbName2UserText_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            acceptTitleProperty();
        }

        private void rbName2Caption_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            acceptTitleProperty();
        }

        private void rbName2Name_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleProperty();
        }

        /// <summary>
        /// The sender is cast to CheckBox, so this handler works only when attached to a CheckBox.
        /// The same holds for the other CheckBox handlers that read the sender.
        /// </summary>
        private void chbHidden_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeHidden = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void chbSaleForbinden_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeSaleForbidden = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void chbPreparing_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludePreparing = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void chbNullPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeNullPrice = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Changing the number recomputes the title code. Unless the user-text radio is checked,
        /// the combo index does not affect the result.
        /// </summary>
        private void cbName2userTextNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            acceptTitleProperty();
        }

        private void rbDescription2Description512_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbDescription2MetaDesc_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbDescription2EnhancedDesc_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbDescription2UserText_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void cbDescription2userTextNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        private void rbCategory2Name_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void rbCategory2MetaTitle_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void rbCategory2UserText_CheckedChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        private void cbCategory2userTextNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            acceptTitleCategoryProperty();
        }

        /// <summary>
        /// These radio buttons and the chbIncludeDepartment/comboIncludeDepartment pair both write
        /// IncludeDepartmentCategory, so whichever event fires last sets the value.
        /// </summary>
        private void rbIncludeDepartmentAlways_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            // The enum name is stored as a string, for example "IFMORE".
            _XmlFeedSettings.IncludeDepartmentCategory = XmlFeedSettings.EnumLevelInclude.ALWAYS.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeDepartmentIfMore_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeDepartmentCategory = XmlFeedSettings.EnumLevelInclude.IFMORE.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeDepartmentNever_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeDepartmentCategory = XmlFeedSettings.EnumLevelInclude.NEVER.ToString();
            SettingsOnTabChanged();
        }

        /// <summary>
        /// These three radio buttons store the ALWAYS, IFMORE or NEVER enum name in
        /// IncludeCategorization, in the same way as the department radio buttons.
        /// </summary>
        private void rbIncludeCategarizationAlways_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeCategorization = XmlFeedSettings.EnumLevelInclude.ALWAYS.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeCategarizationIfMore_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeCategorization = XmlFeedSettings.EnumLevelInclude.IFMORE.ToString();
            SettingsOnTabChanged();
        }

        private void rbIncludeCategarizationNever_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeCategorization = XmlFeedSettings.EnumLevelInclude.NEVER.ToString();
            SettingsOnTabChanged();
        }

        private void chbIncludeRootCategory_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeRootCategoryText = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Each pay-click flag checkbox rebuilds the whole list from all the boxes, not just the
        /// one that changed.
        /// </summary>
        private void chbSeznamCzPayClickMyBit1_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickMyBit2_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickMyBit3_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickAction_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickTip_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickPreparing_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickSale_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickOnStock_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        private void chbSeznamCzPayClickNew_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generatePayClick();
        }

        /// <summary>
        /// Index 0 ("not defined") and no selection (-1) both store an empty string. Index i &gt; 0
        /// stores "Number" + i, so index 2 stores "Number2".
        /// </summary>
        private void cbSeznamCzMaxPayValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            int i = ((ComboBox)sender).SelectedIndex;
            if (i > 0)
                _XmlFeedSettings.ZboziczPayClickValue = "Number" + i;
            else _XmlFeedSettings.ZboziczPayClickValue = string.Empty;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Each show-on-Firmy checkbox rebuilds the whole list from the current state of all boxes
        /// in the group.
        /// </summary>
        private void chbSeznamCzShowFirmyAction_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyTip_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyMyBit1_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyMyBit2_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyMyBit3_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyPreparing_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmySale_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyOnStock_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzShowFirmyNew_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            generateShowFirmy();
        }

        private void chbSeznamCzParamsGenerate_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.ZboziczParametersEnabled = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();

        }

        private void chbHeurekaCzParamsGenerate_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.HeurekaczParametersEnabled = ((CheckBox)sender).Checked;
            SettingsOnTabChanged();
        }

        private void cbHeurekaCzMaxPayValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            int i = ((ComboBox)sender).SelectedIndex;
            if (i > 0)
                _XmlFeedSettings.HeurekaczPayClickValue = "Number" + i;
            else _XmlFeedSettings.HeurekaczPayClickValue = string.Empty;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Same rule as the pay-value combos, but the prefix is "Text": index 4 stores "Text4", and
        /// index 0 or -1 stores an empty string.
        /// </summary>
        private void cbHeurekaCzVideoURL_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            int i = ((ComboBox)sender).SelectedIndex;
            if (i > 0)
                _XmlFeedSettings.HeurekaczVideoURL = "Text" + i;
            else _XmlFeedSettings.HeurekaczVideoURL = string.Empty;
            SettingsOnTabChanged();
        }

        /// <summary>
        /// The trim option is part of the description code, so toggling it recomputes the code
        /// through acceptDescriptionProperty.
        /// </summary>
        private void chbDescriptionTrim512_CheckedChanged(object sender, EventArgs e)
        {
            acceptDescriptionProperty();
        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The panel and font state is updated before the eventsDisabled check. So it follows the
        /// radio button even while events are disabled, while the pay-click setting is rebuilt only
        /// when events are enabled.
        /// </summary>
        private void SeznamCzPayClickAll_CheckedChanged(object sender, EventArgs e)
        {
            setupSeznamCzPayClickControls();
            if (eventsDisabled) return;
            generatePayClick();
        }

        /// <summary>
        /// The flag panel is usable only in by-flag mode, and whichever option is checked is drawn
        /// in bold. Each call assigns newly created Font objects.
        /// </summary>
        private void setupSeznamCzPayClickControls()
        {
            pnFlagsForSeznamCzPayClick.Enabled = rbSeznamCzPayClickByFlag.Checked;
            if (rbSeznamCzPayClickAll.Checked)
            {
                rbSeznamCzPayClickAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Bold);
                rbSeznamCzPayClickByFlag.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Regular);
            }
            else
            {
                rbSeznamCzPayClickAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Regular);
                rbSeznamCzPayClickByFlag.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Bold);
            }
        }

        private void setupGoogleAdwordsEnabledControls()
        {
            // The Adwords flag panel is usable only when the flag radio button is checked. The
            // bold and regular styling mirrors setupSeznamCzPayClickControls.
            pnAdwordsEnabledPanel.Enabled = rbAdwordsFlags.Checked;
            if (rbAdwordsAll.Checked)
            {
                rbAdwordsAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Bold);
                rbAdwordsFlags.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Regular);
            }
            else
            {
                rbAdwordsAll.Font = new Font(rbSeznamCzPayClickAll.Font, FontStyle.Regular);
                rbAdwordsFlags.Font = new Font(rbSeznamCzPayClickByFlag.Font, FontStyle.Bold);
            }
        }


        /// <summary>
        /// The combo index is used only while chbIncludeDepartment is checked; otherwise
        /// acceptLevelIncluded gives NEVER.
        /// </summary>
        private void comboIncludeDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeDepartmentCategory = acceptLevelIncluded(chbIncludeDepartment.Checked, comboIncludeDepartment.SelectedIndex).ToString();
            SettingsOnTabChanged();
        }

        /// <summary>
        /// Unchecking stores NEVER whatever the combo shows, and disables the combo. Checking it
        /// again stores ALWAYS or IFMORE from the current combo index.
        /// </summary>
        private void chbIncludeDepartment_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            _XmlFeedSettings.IncludeDepartmentCategory = acceptLevelIncluded(chbIncludeDepartment.Checked, comboIncludeDepartment.SelectedIndex).ToString();
            comboIncludeDepartment.Enabled = chbIncludeDepartment.Checked;
            SettingsOnTabChanged();
        }
    }
}
