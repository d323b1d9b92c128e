/*
 * Turns user edits on the GDPR settings control into change reports, keeps dependent controls
 * enabled or disabled to match their parent options, and runs the per-section reset, cancel and
 * legacy-decision actions. Nearly every handler first updates enabled states and then calls
 * DoDataChanged unless the nested _eventsLock counter is held, so code that fills controls can
 * lock events without leaving the UI inconsistent. DoDataChanged calls updateChangedStatus, which
 * copies UI values into _setting and compares each section with _originalSetting and
 * _defaultSetting to set the changed and default flags. Legacy decisions are saved, then applied
 * through a dialog whose progress is stored as key/value strings in the SVR_Garbage table so a run
 * can resume.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

using System.Globalization;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GDPRSettingsControl : UserControl, ISettingsInterface, IReportsChanges
    {
        /// <summary>
        /// Copies a numeric up-down and a unit combo into an Expiration. Math.Round on a decimal
        /// rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4. When the combo's selected
        /// item is not an EnumExpirationUnit, for example when nothing is selected and SelectedItem
        /// is null, the unit falls back to YEAR.
        /// </summary>
        private void acceptExpiration(Expiration expiration, NumericUpDown numUpDown, ComboBox combo)
        {

            expiration.Periods = (int)Math.Round(numUpDown.Value);
            if (combo.SelectedItem is EnumExpirationUnit)
                expiration.Unit = (EnumExpirationUnit)combo.SelectedItem;
            else
                expiration.Unit = EnumExpirationUnit.YEAR;
        }

        /// <summary>
        /// Fills a combo with the boxed EnumExpirationUnit values themselves rather than strings,
        /// so SelectedItem can be cast back to the enum and the Format handler supplies the visible
        /// text. Items are appended to whatever the combo already holds.
        /// </summary>
        private void fillExpCombo(ComboBox combo)
        {
            // EndUpdate sits in the finally block so the combo resumes drawing even if adding the
            // items throws.
            combo.BeginUpdate();
            try
            {
                combo.Items.AddRange(Enum.GetValues(typeof(EnumExpirationUnit)).Cast<object>().ToArray());
                // Remove matches the boxed enum by equality, so UNKNOWN is never offered; if it
                // were absent, Remove would do nothing.
                combo.Items.Remove(EnumExpirationUnit.UNKNOWN);
            }
            finally
            {
                combo.EndUpdate();
            }
        }

        /// <summary>
        /// A counter rather than a flag, so nested lock/unlock pairs work: events stay suppressed
        /// until every lockEvents call has been matched by an unlockEvents.
        /// </summary>
        private void lockEvents()
        {
            _eventsLock++;
        }

        private void unlockEvents()
        {
            // Clamped at zero so an extra unlock cannot drive the counter negative and cancel out
            // a later lock.
            if (_eventsLock > 0)
                _eventsLock--;
        }

        private bool isEventsLocked()
        {
            return (_eventsLock > 0);
        }

        /// <summary>
        /// A second counter with the same nesting and clamping rules as the events lock, kept
        /// independent of it.
        /// </summary>
        private void lockAccept()
        {
            _acceptLock++;
        }

        private void unlockAccept()
        {
            if (_acceptLock > 0)
                _acceptLock--;
        }

        private bool isAcceptLocked()
        {
            return (_acceptLock > 0);
        }

        /// <summary>
        /// Single route for reporting an edit: it returns early while events are locked, marks the
        /// control dirty, recomputes the per-section flags, then notifies the listener. It checks
        /// the lock itself because some callers, such as the warning panel and the cancel-no-legacy
        /// buttons, call it without checking first.
        /// </summary>
        private void DoDataChanged()
        {
            if (isEventsLocked())
                return;

            _DataChanged = true;
            // Runs before the listener is invoked so that _setting already holds the UI values and
            // the changed and default flags are current when the listener reacts.
            updateChangedStatus();
            if (ReportDataChangedHandler != null)
            {
                ReportDataChangedHandler.Invoke(this);
            }
        }

        private string getText(string key)
        {
            return getText(key, string.Empty);
        }

        /// <summary>
        /// Looks up a localized string by this control and key. It returns defText when the
        /// infrastructure or language manager is null or the lookup gives null or empty. The
        /// one-argument overload therefore yields an empty string for a missing key.
        /// </summary>
        private string getText(string key, string defText)
        {
            if ((InstanceInfo.Infrastructure != null) && (InstanceInfo.Infrastructure.LanguageManager != null))
            {
                string res = InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
                if (!string.IsNullOrEmpty(res))
                    return res;
            }
            return defText;
        }

        #region Events handlers

        /// <summary>
        /// Like the other plain value handlers in this file, it reports a change only when no
        /// events lock is held.
        /// </summary>
        private void cbArchiveExpirationUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void numArchiveExpiration_ValueChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkArchiveOrders_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void cbArchiveExpirationUnit_Format(object sender, ListControlConvertEventArgs e)
        {

            // The combo items are enum values, so this swaps in the localized text stored under
            // "ExpirationUnit." plus the enum name, e.g. YEAR is looked up as
            // "ExpirationUnit.YEAR". With no translation, getText returns an empty string and the
            // item shows blank.
            if (e.Value is EnumExpirationUnit)
            {
                e.Value = getText("ExpirationUnit." + ((EnumExpirationUnit)e.Value).ToString());
            }
        }

        /// <summary>
        /// The two modes enable opposite groups: guaranty enables only the guaranty expiration
        /// pair, and the other mode enables the on-delivery and no-guaranty controls. Enabling is
        /// done before the lock check so the UI stays consistent while values are loaded under the
        /// lock.
        /// </summary>
        private void rbGuaranty_CheckedChanged(object sender, EventArgs e)
        {
            bool isGuaranty = rbGuaranty.Checked;
            cbOnDeliveryExpirationUnit.Enabled = !isGuaranty;
            numOnDelivery.Enabled = !isGuaranty;
            lblOnDelivery.Enabled = !isGuaranty;
            numNoGuarantyExpiration.Enabled = !isGuaranty;
            cbNoGuarantyExpirationUnit.Enabled = !isGuaranty;

            numGuarantyExpiration.Enabled = isGuaranty;
            cbGuarantyExpirationUnit.Enabled = isGuaranty;

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        /// <summary>
        /// Unchecking disables the whole main options panel at once and switches the description to
        /// the DISABLED text. The ENABLED and DISABLED texts come from two separate localization
        /// keys.
        /// </summary>
        private void chkModuleEnabled_CheckedChanged(object sender, EventArgs e)
        {
            pnlMainOptions.Enabled = chkModuleEnabled.Checked;
            if (chkModuleEnabled.Checked)
                lblModuleEnabledDesc.Text = getText("lblModuleEnabledDesc.ENABLED");
            else
                lblModuleEnabledDesc.Text = getText("lblModuleEnabledDesc.DISABLED");

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void rbLegAccountsAllConsentRequired_CheckedChanged(object sender, EventArgs e)
        {
            // The rules panel follows rbLegAccountsByRules, whichever radio button raised the
            // event, so it is enabled only while the by-rules option is selected.
            pnlLegAccountsByRules.Enabled = rbLegAccountsByRules.Checked;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkRemovingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The same pattern follows in the handlers below: a checkbox enables its dependent
            // panel or date picker, and then a change is reported.
            pnlRemoving.Enabled = chkRemovingEnabled.Checked;
            if (isEventsLocked())
                return;

            DoDataChanged();

        }

        private void chkRequestSendingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            pnlConfirmRequestSending.Enabled = chkRequestSendingEnabled.Checked;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkRemovingDefer_CheckedChanged(object sender, EventArgs e)
        {
            dtRemovingAfter.Enabled = chkRemovingDefer.Checked;
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void chkRequestSendingDefer_CheckedChanged(object sender, EventArgs e)
        {
            dtRequestSendingAfter.Enabled = chkRequestSendingDefer.Checked;
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void chkLegacyRequestSendingDefer_CheckedChanged(object sender, EventArgs e)
        {
            dtLegacyRequestSendingAfter.Enabled = chkLegacyRequestSendingDefer.Checked;
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void chkRepeatConfirmation_CheckedChanged(object sender, EventArgs e)
        {
            // The repeat interval is usable only when repeating is checked and the waiting period
            // is above zero. For example, waiting 0 keeps it disabled even with the box checked.
            // numConfirmationWaiting_ValueChanged applies the same condition.
            bool isEnable = chkRepeatConfirmation.Checked && (numConfirmationWaiting.Value > 0);
            numRepeatConfirmationAfter.Enabled = isEnable;
            lblRepeatConfirmationAfterDays.Enabled = isEnable;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkLegAccountDealers_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkLegAccountsFirm_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkLegAccountsActive_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void rbLegAccountsAutoAllConsentRequired_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();

        }

        private void rbLegAccountsAutoActiveNoConsent_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void rbLegAccountsSendNewsAllConsentRequired_CheckedChanged(object sender, EventArgs e)
        {
            // Choosing "no consent required" disables the only-inactive option and forces it off.
            // Clearing Checked can raise that checkbox's own CheckedChanged, which reports a
            // change unless events are locked.
            chkLegAccountsSendNewsConsentOnlyInactive.Enabled = !rbLegAccountsSendNewsNoConsentRequired.Checked;
            if (rbLegAccountsSendNewsNoConsentRequired.Checked)
                chkLegAccountsSendNewsConsentOnlyInactive.Checked = false;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkLegAccountsSendNewsConsentOnlyInactive_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void rbLegAccountsPublicAllConsentRequired_CheckedChanged(object sender, EventArgs e)
        {

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkNewRegistrationLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Both the default expiration value and its unit apply only while the registration
            // limit is checked.
            numNewRegDefaultExpiration.Enabled = chkNewRegistrationLimit.Checked;
            cbNewRegExpirationUnit.Enabled = chkNewRegistrationLimit.Checked;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkConsentNotImplicit_CheckedChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkNewRegEmailVerificationRequired_CheckedChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        /// <summary>
        /// Each click creates a new popup hosting pnlLegAccountsByRules and shows it at offset (14,
        /// 10) relative to the by-rules radio button. The popup is stored in the panel's Tag so
        /// pictureBox7_Click can close it.
        /// </summary>
        private void btnDropDown_Click(object sender, EventArgs e)
        {
            PKPopup popup = new PKPopup(pnlLegAccountsByRules);
            popup.Closed += new ToolStripDropDownClosedEventHandler(popup_Closed);
            pnlLegAccountsByRules.Tag = popup;
            popup.Show(rbLegAccountsByRules, new Point(14, 10));
        }

        /// <summary>
        /// When the popup closes, the rule edits are copied into _setting.LegacyAccountSetting and
        /// the label is refreshed with the rules summary built from them.
        /// </summary>
        private void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            acceptLegAccountSetting(_setting.LegacyAccountSetting);
            lblRulesList.Text = getRulesListAsString(_setting.LegacyAccountSetting.Rules);
        }

        private void lblRulesList_Click(object sender, EventArgs e)
        {
            btnDropDown_Click(sender, e);
        }

        private void pictureBox7_Click(object sender, EventArgs e)
        {
            // Does nothing until a popup has been opened, because the Tag only holds a PKPopup
            // after btnDropDown_Click.
            if (pnlLegAccountsByRules.Tag is PKPopup)
            {
                PKPopup popup = pnlLegAccountsByRules.Tag as PKPopup;
                popup.Close();
            }
        }

        private void chkAutoRegisteredActiveNoConsentRequired_CheckedChanged(object sender, EventArgs e)
        {
            // Only the description label's enabled state follows the checkbox; no other control
            // depends on it here.
            lblLegAccountAutoRegActiveDesc.Enabled = chkAutoRegisteredActiveNoConsentRequired.Checked;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void numConfirmationWaiting_ValueChanged(object sender, EventArgs e)
        {
            bool isEnable = false;

            // A positive waiting period caps the repeat interval. For example, waiting 7 sets the
            // repeat-after maximum to 7, and NumericUpDown clamps a current value above a new
            // maximum down to it. At 0 the maximum is left unchanged.
            if (numConfirmationWaiting.Value > 0)
            {
                numRepeatConfirmationAfter.Maximum = numConfirmationWaiting.Value;
                isEnable = true;
            }
            else
                numRepeatConfirmationAfter.Enabled = false;

            // The repeat checkbox is usable only with a positive waiting period. Its checked state
            // then decides whether the interval controls are enabled, matching
            // chkRepeatConfirmation_CheckedChanged.
            chkRepeatConfirmation.Enabled = isEnable;
            isEnable = isEnable && chkRepeatConfirmation.Checked;
            numRepeatConfirmationAfter.Enabled = isEnable;
            lblRepeatConfirmationAfterDays.Enabled = isEnable;

            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void numNewRegDefaultExpiration_ValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void cbNewRegExpirationUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void rbImportedAccountManual_CheckedChanged(object sender, EventArgs e)
        {
            // Reads both radio buttons regardless of which raised the event. Manual import enables
            // the temporary expiration pair, and the consent option enables the dealer and firm
            // checkboxes.
            bool isEnable = rbImportedAccountManual.Checked;
            numImportedTempExpiration.Enabled = isEnable;
            cbImportedTempExpirationUnit.Enabled = isEnable;

            isEnable = rbImportedAccountConsent.Checked;
            chkImportedAccountDealersNotConsent.Enabled = isEnable;
            chkImportedAccountFirmConsentImplicit.Enabled = isEnable;
            if (isEventsLocked())
                return;

            DoDataChanged();

        }

        private void chkNewRegOrdersHistory_CheckedChanged(object sender, EventArgs e)
        {
            // The consent-not-implicit option only applies while order history for new
            // registrations is checked.
            chkNewRegHistoryConsentNotImplicit.Enabled = chkNewRegOrdersHistory.Checked;
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkImportedAccountDealersNotConsent_CheckedChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }

        private void chkImportedAccountFirmConsentImplicit_CheckedChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;

            DoDataChanged();
        }
        /// <summary>
        /// Passing null selects the tab-level text with its appendix rather than a help-icon block.
        /// </summary>
        private void updateInfoText()
        {
            updateInfoText(null);
        }

        /// <summary>
        /// Builds the HTML for the info panel of the selected tab. Tabs 0 to 3 map to infoPanel1 to
        /// infoPanel4, and any other index falls back to infoPanel1. The text is the common prefix
        /// plus the panel's own text, followed by either the tab appendix or, for a clicked help
        /// PictureBox, a block with that control's title and help text.
        /// </summary>
        private void updateInfoText(Control ctrl)
        {
            string preText = getText("infoPanelText");
            string titleText = string.Empty;
            string tagText = string.Empty;
            InfoPanel infoPanel;
            switch (tabControl1.SelectedIndex)
            {
                case 0: infoPanel = infoPanel1; break;
                case 1: infoPanel = infoPanel2; break;
                case 2: infoPanel = infoPanel3; break;
                case 3: infoPanel = infoPanel4; break;
                default: infoPanel = infoPanel1; break;
            }

            string mainText = getText(infoPanel.Name);

            if ((ctrl != null) && (ctrl is PictureBox))
            {
                string capName;
                string localControlTitle = string.Empty;

                // A help icon on a gradient panel shorter than 20 pixels takes its title from the
                // panel's own Text. Other icons look up "<control name>.Title".
                if ((ctrl.Parent is AVGradientPanel) && (ctrl.Parent.Height < 20))
                {
                    localControlTitle = ctrl.Parent.Text;
                }
                else
                {
                    localControlTitle = getText(ctrl.Name + ".Title");
                }

                capName = ctrl.Name;

                if (!string.IsNullOrEmpty(localControlTitle))
                    titleText = "<b>" + localControlTitle + "</b><br>";
                // The help body is localized under the control's own name. The title and body are
                // framed by gray rules only when at least one of them is non-empty.
                titleText += getText(capName);
                if (!string.IsNullOrEmpty(titleText))
                    titleText = "<hr color=\"gray\"><p>" + titleText + "<hr color=\"gray\"></p>";
            }
            else
                tagText = getText(infoPanel.Name + ".appendix");

            infoPanel.Text = preText + mainText + tagText + titleText;
        }

        private void hlpButton_MouseHover(object sender, EventArgs e)
        {
            // Hover swaps in the colored help icon, and leaving restores the grey one; senders
            // that are not PictureBoxes are ignored.
            if (sender is PictureBox)
                (sender as PictureBox).Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.Help_16x16;
        }

        private void hlpButton_MouseLeave(object sender, EventArgs e)
        {
            if (sender is PictureBox)
                (sender as PictureBox).Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.Help_grey_16x16;
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching tabs shows the new tab's general text, replacing any help text shown for
            // an icon.
            updateInfoText();
        }

        private void hlpButton_Click(object sender, EventArgs e)
        {
            updateInfoText(sender as Control);
        }

        /// <summary>
        /// Pulls the current UI values into the order section first, then calls Reset and Load with
        /// all processing reason kinds. It recomputes IsDefault against the defaults, clears the
        /// section's changed flag and redisplays the section. The two other reset buttons skip the
        /// initial acceptOrderSetting-style step.
        /// </summary>
        private void btnOrdersReset_Click(object sender, EventArgs e)
        {
            acceptOrderSetting();
            var reasonKinds = new ProcessingReasonKindCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProcessingReasonKinds");
            _setting.OrderSetting.Reset(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _setting.OrderSetting.Load(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _setting.OrderSetting.IsDefault = _setting.OrderSetting.IsEqual(_defaultSetting.OrderSetting);
            _ordersChanged = false;
            showOrderSetting();
        }

        private void btnLegAccountsReset_Click(object sender, EventArgs e)
        {
            var reasonKinds = new ProcessingReasonKindCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProcessingReasonKinds");
            _setting.LegacyAccountSetting.Reset(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _setting.LegacyAccountSetting.Load(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _legAccountsChanged = false;
            _setting.LegacyAccountSetting.IsDefault = _setting.LegacyAccountSetting.IsEqual(_defaultSetting.LegacyAccountSetting);
            showLegAccountSetting(_setting.LegacyAccountSetting);
        }

        private void btnNewAccountsReset_Click(object sender, EventArgs e)
        {
            var reasonKinds = new ProcessingReasonKindCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProcessingReasonKinds");
            _setting.NewAccountSetting.Reset(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _setting.NewAccountSetting.Load(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _setting.NewAccountSetting.IsDefault = _setting.NewAccountSetting.IsEqual(_defaultSetting.NewAccountSetting);

            _newAccountsChanged = false;
            showNewAccountSetting(_setting.NewAccountSetting);
        }

        /// <summary>
        /// Runs on every reported edit. For each of the three sections it copies UI values into
        /// _setting, sets IsDefault by comparing with _defaultSetting, and sets the changed flag by
        /// comparing with _originalSetting. Orders and legacy accounts then get DateChanged stamped
        /// with the current time, refreshed on every edit while the section differs from the
        /// original.
        /// </summary>
        private void updateChangedStatus()
        {

            acceptOrderSetting();
            _setting.OrderSetting.IsDefault = _setting.OrderSetting.IsEqual(_defaultSetting.OrderSetting);
            _ordersChanged = !_setting.OrderSetting.IsEqual(_originalSetting.OrderSetting);
            if (_ordersChanged)
                _setting.OrderSetting.DateChanged = DateTime.Now;

            acceptLegAccountSetting(_setting.LegacyAccountSetting);
            _setting.LegacyAccountSetting.IsDefault = _setting.LegacyAccountSetting.IsEqual(_defaultSetting.LegacyAccountSetting);
            _legAccountsChanged = !_setting.LegacyAccountSetting.IsEqual(_originalSetting.LegacyAccountSetting);
            if (_legAccountsChanged)
                _setting.LegacyAccountSetting.DateChanged = DateTime.Now;

            acceptNewAccountSetting(_setting.NewAccountSetting);
            _setting.NewAccountSetting.IsDefault = _setting.NewAccountSetting.IsEqual(_defaultSetting.NewAccountSetting);
            _newAccountsChanged = !_setting.NewAccountSetting.IsEqual(_originalSetting.NewAccountSetting);

            showOrdersChangedStatus();
            showLegAccountsChangedStatus();
            showNewAccountsChangedStatus();

            // An informational notice is added once neither legacy decision is UNKNOWN, e.g. one
            // NOLEGACY and the other SETTING_ACCEPTED.
            if ((_setting.BasicSetting.LegacyOrdersDecision != GDPRBasicSetting.EnumLegacyDecision.UNKNOWN)
                && (_setting.BasicSetting.LegacyAccountsDecision != GDPRBasicSetting.EnumLegacyDecision.UNKNOWN))
                warningPanel1.AddInfo(getText("infoLegacyDecisionsMade"));
        }

        /// <summary>
        /// Unlike the reset buttons, cancel only calls Load with no Reset first, discarding the
        /// section's edits before redisplaying it.
        /// </summary>
        private void btnOrdersCancel_Click(object sender, EventArgs e)
        {
            var reasonKinds = new ProcessingReasonKindCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProcessingReasonKinds");

            _setting.OrderSetting.Load(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _ordersChanged = false;
            showOrderSetting();
        }

        private void btnLegAccountsCancel_Click(object sender, EventArgs e)
        {
            var reasonKinds = new ProcessingReasonKindCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProcessingReasonKinds");
            _setting.LegacyAccountSetting.Load(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _legAccountsChanged = false;
            showLegAccountSetting(_setting.LegacyAccountSetting);
        }

        private void btnNewAccountsCancel_Click(object sender, EventArgs e)
        {
            var reasonKinds = new ProcessingReasonKindCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProcessingReasonKinds");
            _setting.NewAccountSetting.Load(InstanceInfo.Infrastructure.BusinessCore, reasonKinds);
            _newAccountsChanged = false;
            showNewAccountSetting(_setting.NewAccountSetting);
        }

        /// <summary>
        /// Only a Yes answer acts: the orders decision is marked accepted and timestamped, and the
        /// settings are saved before the legacy dialog runs. The dialog receives that timestamp as
        /// the decision time.
        /// </summary>
        private void btnLegOrdersMakeDecision_Click(object sender, EventArgs e)
        {
            string text = getText("ConfirmLegOrdersDecision");
            string caption = getText("captionConfirm");
            DialogResult result = StandardHTMLDialog.Show(caption, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                _setting.BasicSetting.LegacyOrdersDecision = GDPRBasicSetting.EnumLegacyDecision.SETTING_ACCEPTED;
                _setting.BasicSetting.LegacyOrdersDecisionMade = DateTime.Now;
                SaveSettings();
                ApplyLegacySettings(EnumPersonalDataHolderType.ORDER, _setting.BasicSetting.LegacyOrdersDecisionMade);
            }
        }

        /// <summary>
        /// Same flow as the orders decision, applied to legacy accounts.
        /// </summary>
        private void btnLegAccountsMakeDecision_Click(object sender, EventArgs e)
        {
            string text = getText("ConfirmLegAccountsDecision");
            string caption = getText("captionConfirm");
            DialogResult result = StandardHTMLDialog.Show(caption, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                _setting.BasicSetting.LegacyAccountsDecision = GDPRBasicSetting.EnumLegacyDecision.SETTING_ACCEPTED;
                _setting.BasicSetting.LegacyAccountsDecisionMade = DateTime.Now;
                SaveSettings();
                ApplyLegacySettings(EnumPersonalDataHolderType.ACCOUNT, _setting.BasicSetting.LegacyAccountsDecisionMade);
                // Replaces the in-memory decision time with the time after the dialog closed. The
                // time passed to ApplyLegacySettings and recorded as the last start stays the
                // earlier value.
                _setting.BasicSetting.LegacyAccountsDecisionMade = DateTime.Now;
            }
        }

        /// <summary>
        /// Runs the legacy-data assignment dialog for one holder type and records progress under
        /// keys named after the holder type. A run can be resumed. If the last recorded start is
        /// equal to or later than the given decision time, the dialog continues from the last stored ID rather
        /// than starting over.
        /// </summary>
        private void ApplyLegacySettings(EnumPersonalDataHolderType holderType, DateTime timeOfDecision)
        {
            FormLegacyAssignReasons f = new FormLegacyAssignReasons();
            f.HolderType = holderType;
            string holderName = holderType.ToString();
            DateTime lastApplied = readSVRGarbageDate("LastStartedLegacySetting-" + holderName, DateTime.MinValue);
            // The first-run flag is set only when no start time was stored, because a missing or
            // empty key yields DateTime.MinValue.
            f.IsFirstRun = lastApplied == DateTime.MinValue;
            int startID;
            // With a start older than the decision, the dialog starts without a
            // LastID, so a newer decision reprocesses from the beginning.
            if (lastApplied >= timeOfDecision)
            {
                // For example, with a stored start equal to the decision time, the dialog resumes
                // from the stored ID. If no ID was stored, it resumes from 0.
                startID = readSVRGarbageInt("LastAppliedLegacySettingID-" + holderName, 0);
                f.LastID = startID;
            }
            // The start is recorded before the dialog opens, so a run that is interrupted resumes
            // later under the same decision time.
            writeSVRGarbage("LastStartedLegacySetting-" + holderName, timeOfDecision);
            DialogResult dialogResult = f.ShowDialog();
            // LastID is stored whatever the dialog result, so a cancelled run resumes where it
            // stopped. The completion time is recorded only on OK.
            writeSVRGarbage("LastAppliedLegacySettingID-" + holderName, f.LastID);
            if (dialogResult == DialogResult.OK)
            {
                writeSVRGarbage("LastAppliedLegacySetting-" + holderType.ToString(), timeOfDecision);
            }
        }

        private void writeSVRGarbage(string key, DateTime value)
        {
            // Uses the round-trip "o" format, which keeps fractional seconds and the DateTime
            // kind, so readSVRGarbageDate can parse it back exactly.
            writeSVRGarbage(key, value.ToString("o"));
        }

        private void writeSVRGarbage(string key, int value)
        {
            // Written as a plain decimal string for Convert.ToInt32 in readSVRGarbageInt.
            writeSVRGarbage(key, value.ToString());
        }

        /// <summary>
        /// Reads strValue for a key with a parameterized query. It returns null when no row
        /// matches, and if several rows match, only the first one read is used.
        /// </summary>
        private string readSVRGarbage(string key)
        {
            string sql = @"Select strValue from SVR_Garbage where strKey = @strKey";
            using (var reader = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(CommandType.Text, sql,
                new System.Data.SqlClient.SqlParameter("@strKey", key)))
            {
                if (reader.Read())
                {
                    return reader.GetString(0);
                }
            }
            return null;
        }

        /// <summary>
        /// A missing or empty value returns defValue. Values in the "o" format are parsed exactly
        /// with their kind preserved. Any other text goes through Convert.ToDateTime under the
        /// current culture, which throws FormatException if the text cannot be parsed.
        /// </summary>
        private DateTime readSVRGarbageDate(string key, DateTime defValue)
        {
            string strValue = readSVRGarbage(key);
            if (string.IsNullOrEmpty(strValue))
                return defValue;
            DateTime value;
            if (DateTime.TryParseExact(strValue, "o", null, DateTimeStyles.RoundtripKind, out value))
                return value;
            else
                return Convert.ToDateTime(strValue);
        }

        /// <summary>
        /// A missing or empty value returns defValue. Non-numeric text makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        private int readSVRGarbageInt(string key, int defValue)
        {
            string strValue = readSVRGarbage(key);
            if (string.IsNullOrEmpty(strValue))
                return defValue;
            return Convert.ToInt32(strValue);
        }

        /// <summary>
        /// All typed writers end here, sending the key and its string value to the
        /// SVR_Insert_Garbage stored procedure.
        /// </summary>
        private void writeSVRGarbage(string key, string value)
        {
            InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.StoredProcedure, "SVR_Insert_Garbage",
                new System.Data.SqlClient.SqlParameter("@strKey", key),
                new System.Data.SqlClient.SqlParameter("@strValue", value));
        }

        private void warningPanel1_OnActionButtonClick(object sender, WarningButtonEventArgs e)
        {
            // Keys are compared in lower case, so the warning panel's key casing does not matter.
            // The apply keys rerun ApplyLegacySettings with the stored decision time, so the
            // resume logic applies. Unrecognized keys change nothing, but DoDataChanged still runs
            // afterwards.
            switch (e.Key.ToLower())
            {
                case "nolegacyaccounts": _setting.BasicSetting.LegacyAccountsDecision = GDPRBasicSetting.EnumLegacyDecision.NOLEGACY; break;
                case "nolegacyorders": _setting.BasicSetting.LegacyOrdersDecision = GDPRBasicSetting.EnumLegacyDecision.NOLEGACY; break;
                case "applylegacyorders": ApplyLegacySettings(EnumPersonalDataHolderType.ORDER, _setting.BasicSetting.LegacyOrdersDecisionMade); break;
                case "applylegacyaccounts": ApplyLegacySettings(EnumPersonalDataHolderType.ACCOUNT, _setting.BasicSetting.LegacyAccountsDecisionMade); break;
            }
            DoDataChanged();
        }

        private void btnLegOrdersCancelNoLegacy_Click(object sender, EventArgs e)
        {
            // Returning the decision to UNKNOWN undoes a "no legacy" choice and removes the
            // both-decided condition checked in updateChangedStatus.
            _setting.BasicSetting.LegacyOrdersDecision = GDPRBasicSetting.EnumLegacyDecision.UNKNOWN;
            DoDataChanged();
        }

        private void btnLegAccountsCancelNoLegacy_Click(object sender, EventArgs e)
        {
            _setting.BasicSetting.LegacyAccountsDecision = GDPRBasicSetting.EnumLegacyDecision.UNKNOWN;
            DoDataChanged();
        }


        private void rbImportedAccountsSendNewsAllConsentRequired_CheckedChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void infoPanel_TextLinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Only links with the "agend:" prefix are forwarded, passed whole to the inter-module
            // invoker; all other links are ignored.
            if (e.LinkText.StartsWith("agend:"))
                InstanceInfo.Infrastructure.InterModuleMethodInvoker.FollowLink(e.LinkText);
        }

        #endregion


        private void chkNewRegHistoryConsentNotImplicit_CheckedChanged(object sender, EventArgs e)
        {
            // Reports a change from the history consent option unless events are locked; its
            // enabled state is driven by chkNewRegOrdersHistory_CheckedChanged.
            if (isEventsLocked())
                return;

            DoDataChanged();

        }

        #region Events

        /// <summary>
        /// The handlers in this region only report changes, and they stay silent while the events
        /// lock is held.
        /// </summary>
        private void numImportedTempExpiration_ValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void cbImportedTempExpirationUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void chkNoRequestsToLegacyAccounts_CheckedChanged(object sender, EventArgs e)
        {
            // The legacy deferral checkbox is usable only while chkNoRequestsToLegacyAccounts is
            // checked; its own date picker is handled separately.
            chkLegacyRequestSendingDefer.Enabled = chkNoRequestsToLegacyAccounts.Checked;
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void dtRequestSendingAfter_ValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void dtRemovingAfter_ValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void dtLegacyRequestSendingAfter_ValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }

        private void numRepeatConfirmationAfter_ValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            DoDataChanged();
        }
        #endregion

        private partial class GDPRSetting
        {
            /// <summary>
            /// Holds one object per settings section. The constructor creates all four, so none is
            /// null after construction. The control compares three such objects: _setting,
            /// _originalSetting and _defaultSetting.
            /// </summary>
            public GDPRBasicSetting BasicSetting;
            public GDPROrderSetting OrderSetting;
            public GDPRLegacyAccountSetting LegacyAccountSetting;
            public GDPRNewAccountSetting NewAccountSetting;

            public GDPRSetting()
            {
                BasicSetting = new GDPRBasicSetting();
                OrderSetting = new GDPROrderSetting();
                LegacyAccountSetting = new GDPRLegacyAccountSetting();
                NewAccountSetting = new GDPRNewAccountSetting();
            }
        }
    }
}
