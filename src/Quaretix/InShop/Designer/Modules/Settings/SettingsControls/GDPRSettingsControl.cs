/*
 * Edits a GDPR configuration through a Windows Forms settings page, keeping three GDPRSetting
 * objects: the working copy bound to the controls, the last stored copy, and a reset copy of
 * defaults. LoadSettings loads the working and stored copies from the business core, marks each
 * section as default by comparing it with the default copy, and pushes the values into the
 * controls through the show* methods. SaveSettings goes the other way: the accept* methods copy
 * control values into the working copy, which is then saved, the basic setting is refreshed in the
 * business core, and the stored copy is reloaded. The show* methods wrap their control updates in
 * lockAccept/unlockAccept, and each accept* method first checks isAcceptLocked before reading
 * controls. Status labels and the shared warning panel are rebuilt from per-section change flags
 * and from the legacy-data decisions held in the basic setting.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Settings.Properties;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    [TabID(900200)]
    public partial class GDPRSettingsControl : UserControl, ISettingsInterface, IReportsChanges
    {
        private IContainer components = null;
        /// <summary>
        /// Working copy: show* methods read from it and accept* methods write into it, so at any
        /// moment it is what SaveSettings will store.
        /// </summary>
        private GDPRSetting _setting = new GDPRSetting();
        /// <summary>
        /// Reloaded from the business core after every load and save, so it mirrors what is
        /// currently stored rather than what is on screen.
        /// </summary>
        private GDPRSetting _originalSetting = new GDPRSetting();
        /// <summary>
        /// Filled by Reset, not Load; it is only compared against, to set each section's IsDefault
        /// flag in LoadSettings.
        /// </summary>
        private GDPRSetting _defaultSetting = new GDPRSetting();

        /// <summary>
        /// Per-section "unsaved edits" flags; the matching show*ChangedStatus method turns each one
        /// into the Cancel button state and the "Changed"/"Saved" part of the status key. Load and
        /// save both clear all three.
        /// </summary>
        private bool _ordersChanged = false;
        private bool _legAccountsChanged = false;
        private bool _newAccountsChanged = false;
        private int _eventsLock = 0;

        private int _acceptLock = 0;

        public GDPRSettingsControl()
        {
            // The unit combos are filled right after InitializeComponent, before anything can call
            // showExpiration, which selects a unit by value among the combo's items.
            InitializeComponent();
            fillExpCombos();
            // Localization is skipped entirely when either the infrastructure or its language
            // manager is null; the control is then left with its designer texts.
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// Fills all ten expiration-unit combos, one for each showExpiration/acceptExpiration pair
        /// below; a new expiration field needs its combo added here too.
        /// </summary>
        private void fillExpCombos()
        {
            fillExpCombo(cbArchiveExpirationUnit);
            fillExpCombo(cbCancelExpirationUnit);
            fillExpCombo(cbGuarantyExpirationUnit);
            fillExpCombo(cbNoGuarantyExpirationUnit);
            fillExpCombo(cbOptionalExpirationUnit);
            fillExpCombo(cbRegExpirationUnit);
            fillExpCombo(cbUntouchedExpirationUnit);
            fillExpCombo(cbOnDeliveryExpirationUnit);
            fillExpCombo(cbNewRegExpirationUnit);
            fillExpCombo(cbImportedTempExpirationUnit);
        }
        #region ISettingsInterface

        public string Description
        {
            get { return getText("Description"); }
        }
        public event DataChangedEventHandler DataChangedEvent;

        public bool DataChanged
        {
            get { return _DataChanged; }
        }
        public Image Image
        {
            get
            {
                return Properties.Resources.gdpr_setting_32x32;
            }
        }

        public string SyncType
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Order matters: control values are copied into _setting first, so the save stores what is
        /// on screen. If Save throws, the exception propagates and the change flags and
        /// _DataChanged are left as they were; in the shown code a completed save always returns
        /// true.
        /// </summary>
        public bool SaveSettings()
        {
            acceptSetting();
            _setting.Save(InstanceInfo.Infrastructure.BusinessCore);
            InstanceInfo.Infrastructure.BusinessCore.RefreshGDPRBasicSetting();
            _ordersChanged = false;
            _legAccountsChanged = false;
            _newAccountsChanged = false;
            // Reloaded from the store rather than copied from _setting, so later comparisons are
            // made against what was actually persisted.
            _originalSetting.Load(InstanceInfo.Infrastructure.BusinessCore);
            updateChangedStatus();
            _DataChanged = false;
            return true;
        }

        public bool LoadSettings()
        {
            // Events stay locked for the whole load, and finally releases the lock even when Load
            // or Reset throws.
            lockEvents();
            try
            {
                _setting.Load(InstanceInfo.Infrastructure.BusinessCore);
                _originalSetting.Load(InstanceInfo.Infrastructure.BusinessCore);
                // Reset, not Load: this object holds factory defaults and is never shown.
                _defaultSetting.Reset(InstanceInfo.Infrastructure.BusinessCore);
                _ordersChanged = false;
                _legAccountsChanged = false;
                _newAccountsChanged = false;
                // IsDefault is computed only here, so it describes the section as loaded; the
                // show*ChangedStatus methods use it to disable Reset and to add ".Default" to the
                // status key.
                _setting.OrderSetting.IsDefault = _setting.OrderSetting.IsEqual(_defaultSetting.OrderSetting);
                _setting.LegacyAccountSetting.IsDefault = _setting.LegacyAccountSetting.IsEqual(_defaultSetting.LegacyAccountSetting);
                _setting.NewAccountSetting.IsDefault = _setting.NewAccountSetting.IsEqual(_defaultSetting.NewAccountSetting);
                showSetting();
                updateInfoText();
                // Comma-separated list of text group ids handed to the texts editor; it is
                // assigned on every load.
                textsControl.TextGroupID = "GDPREMAILS,GDPRNEWCONSENTREQUEST,GDPRCONFIRMCONSENTREQUEST,GDPRNEWCONSENTREQUESTLEGACY,GDPRCONFIRMCONSENTREQUESTLEGACY,GDPRORDERNEWCONSENTREQUEST,GDPRORDERCONFIRMCONSENTREQUEST,GDPRORDERNEWCONSENTREQUESTLEGACY,GDPRORDERCONFIRMCONSENTREQUESTLEGACY";
                // Cleared last, after all controls have been filled from the loaded values.
                _DataChanged = false;
                return true;
            }
            finally
            {
                unlockEvents();
            }
        }


        private void showSetting()
        {
            // All warnings are cleared first; the show* calls below then add their
            // undecided-legacy warnings under the group keys "legacyordersdecision" and
            // "legacyaccountsdecision".
            warningPanel1.ClearAll();
            showBasicSetting(_setting.BasicSetting);
            showLegAccountSetting(_setting.LegacyAccountSetting);
            showOrderSetting();
            showNewAccountSetting(_setting.NewAccountSetting);
            // Apply and info messages are considered only once both the orders and accounts legacy
            // decisions are known; while either is UNKNOWN, only the undecided warnings from the
            // show* calls appear.
            if (_setting.BasicSetting.LegacyOrdersDecision != GDPRBasicSetting.EnumLegacyDecision.UNKNOWN &&
                _setting.BasicSetting.LegacyAccountsDecision != GDPRBasicSetting.EnumLegacyDecision.UNKNOWN)
            {
                bool applyWarningShown = false;
                if (_setting.BasicSetting.LegacyOrdersDecision == GDPRBasicSetting.EnumLegacyDecision.SETTING_ACCEPTED)
                {
                    // Falls back to DateTime.MinValue when no apply date is found, so any recorded
                    // decision time compares later and the strong warning is shown. Example:
                    // decision made today, no stored apply date, MinValue < today, so warning.
                    DateTime lastApplied = readSVRGarbageDate($"LastAppliedLegacySetting-{EnumPersonalDataHolderType.ORDER}", DateTime.MinValue);
                    if (lastApplied < _setting.BasicSetting.LegacyOrdersDecisionMade)
                    {
                        warningPanel1.AddStrongWarning(getText("warningLegacyOrderSettingNotApplied"), getText("buttonApplyLegacySetting"), "ApplyLegacyOrders", "applylegacy");
                        applyWarningShown = true;
                    }
                }
                if (_setting.BasicSetting.LegacyAccountsDecision == GDPRBasicSetting.EnumLegacyDecision.SETTING_ACCEPTED)
                {
                    DateTime lastApplied = readSVRGarbageDate($"LastAppliedLegacySetting-{EnumPersonalDataHolderType.ACCOUNT}", DateTime.MinValue);
                    if (lastApplied < _setting.BasicSetting.LegacyAccountsDecisionMade)
                    {
                        warningPanel1.AddStrongWarning(getText("warningLegacyAccountSettingNotApplied"), getText("buttonApplyLegacySetting"), "ApplyLegacyAccounts", "applylegacy");
                        applyWarningShown = true;
                    }
                }

                // The plain info message appears only when neither strong "not applied" warning
                // was added above.
                if(!applyWarningShown)
                    warningPanel1.AddInfo(getText("infoLegacyDecisionsMade"));
            }
        }

        /// <summary>
        /// Copies the basic (module-wide) flags, dates and day counts into their controls.
        /// </summary>
        private void showBasicSetting(GDPRBasicSetting basicSetting)
        {
            chkModuleEnabled.Checked = basicSetting.ModuleEnabled;

            chkRemovingEnabled.Checked = basicSetting.RemovingEnabled;
            chkRemovingDefer.Checked = basicSetting.RemovingDefer;
            // A DateTimePicker throws ArgumentOutOfRangeException when Value is below MinDate, so
            // an unset or too-early date is replaced by a week from today rather than assigned.
            if (basicSetting.RemovingAfter > dtRemovingAfter.MinDate)
                dtRemovingAfter.Value = basicSetting.RemovingAfter;
            else 
                dtRemovingAfter.Value = DateTime.Today.AddDays(7);

            chkRequestSendingEnabled.Checked = basicSetting.RequestSendingEnabled;
            chkNoRequestsToLegacyAccounts.Checked = basicSetting.NoRequestToLegacyAccounts;
            chkRequestSendingDefer.Checked = basicSetting.RequestSendingDefer;
            if (basicSetting.RequestSendingAfter > dtRequestSendingAfter.MinDate)
                dtRequestSendingAfter.Value = basicSetting.RequestSendingAfter;
            else
                dtRequestSendingAfter.Value = DateTime.Today.AddDays(7);
            chkLegacyRequestSendingDefer.Checked = basicSetting.LegacyRequestSendingDefer;
            // Same guard written the other way round: a date exactly equal to MinDate is kept
            // here, while the two checks above replace it.
            if (basicSetting.LegacyRequestSendingAfter < dtLegacyRequestSendingAfter.MinDate)
                dtLegacyRequestSendingAfter.Value = DateTime.Today.AddDays(7);
            else
                dtLegacyRequestSendingAfter.Value = basicSetting.LegacyRequestSendingAfter;
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
            // the stored day counts must fit the controls' ranges.
            numConfirmationWaiting.Value = basicSetting.ConfirmationWaitingDays;
            chkRepeatConfirmation.Checked = basicSetting.RepeatConfirmationEnabled;
            numRepeatConfirmationAfter.Value = basicSetting.RepeatConfirmationAfterDays;

        }
        private void showOrderSetting()
        {
            // The accept lock is held while the order controls are filled and released in finally,
            // so an exception part-way through does not leave accepting blocked.
            lockAccept();
            try
            {
                chkArchiveOrders.Checked = _setting.OrderSetting.ArchivationEnabled;
                showExpiration(_setting.OrderSetting.ArchivationExpiration, numArchiveExpiration, cbArchiveExpirationUnit);
                showExpiration(_setting.OrderSetting.AfterCancelExpiration, numCancelExpiration, cbCancelExpirationUnit);
                showExpiration(_setting.OrderSetting.AfterExecutionExpiration, numNoGuarantyExpiration, cbNoGuarantyExpirationUnit);
                showExpiration(_setting.OrderSetting.AfterGuarantyExpiration, numGuarantyExpiration, cbGuarantyExpirationUnit);
                showExpiration(_setting.OrderSetting.OnDeliveryExpiration, numOnDelivery, cbOnDeliveryExpirationUnit);
                // Both radio buttons are set explicitly from the one boolean, so exactly one of
                // them ends up checked.
                rbGuaranty.Checked = _setting.OrderSetting.GuarantyOnExecution;
                rbNoGuaranty.Checked = !_setting.OrderSetting.GuarantyOnExecution;
                showExpiration(_setting.OrderSetting.DefaultExpiration, numUntouchedExpiration, cbUntouchedExpirationUnit);
                showExpiration(_setting.OrderSetting.OptionalDataExpiration, numOptionalExpiration, cbOptionalExpirationUnit);
                // The main data type combo is pinned to its first item and disabled;
                // acceptOrderSetting never reads it back.
                cbMainDataType.SelectedIndex = 0;
                cbMainDataType.Enabled = false;
                rbRegExpires.Checked = _setting.OrderSetting.RegExpires;
                rbRegHold.Checked = !_setting.OrderSetting.RegExpires;
                showExpiration(_setting.OrderSetting.RegExpiration, numRegExpiration, cbRegExpirationUnit);
                showOrdersChangedStatus();
            }
            finally
            {
                unlockAccept();
            }
        }

        /// <summary>
        /// Builds a localization key from parts. Example: unsaved edits on a default section give
        /// "ChangeStatus.Changed.Default"; saved and not default gives "ChangeStatus.Saved".
        /// </summary>
        private void showOrdersChangedStatus()
        {
            string statusText = "ChangeStatus";
            if (_ordersChanged)
                statusText += ".Changed";
            else
                statusText += ".Saved";
            btnOrdersCancel.Enabled = _ordersChanged;
            if (_setting.OrderSetting.IsDefault)
            {
                btnOrdersReset.Enabled = false;
                statusText += ".Default";
            }
            else
            {
                btnOrdersReset.Enabled = true;
            }
            lblOrdersChangeStatus.Text = getText(statusText);
            // The undecided warning is added under group "legacyordersdecision" and removed by
            // that same group once a decision exists, so it can be refreshed without clearing
            // other warnings.
            if (_setting.BasicSetting.LegacyOrdersDecision == GDPRBasicSetting.EnumLegacyDecision.UNKNOWN)
            {
                warningPanel1.AddWarning(getText("WarningLegacyOrdersNotDecided"), getText("WarningBtnNoLegacyOrders"), "NoLegacyOrders", "legacyordersdecision");
            }
            else
                warningPanel1.ClearAll("legacyordersdecision");
            
            statusText = "LegOrdersDecision.";
            statusText += _setting.BasicSetting.LegacyOrdersDecision.ToString();
            // Exactly one of the two buttons is visible: the cancel-no-legacy button only for
            // NOLEGACY, the make-decision button for every other state.
            btnLegOrdersMakeDecision.Visible = _setting.BasicSetting.LegacyOrdersDecision != GDPRBasicSetting.EnumLegacyDecision.NOLEGACY;
            btnLegOrdersCancelNoLegacy.Visible = _setting.BasicSetting.LegacyOrdersDecision == GDPRBasicSetting.EnumLegacyDecision.NOLEGACY;
            // For UNKNOWN the label key stays "LegOrdersDecision.UNKNOWN" and the make-decision
            // button's Enabled state is left as it was.
            if (_setting.BasicSetting.LegacyOrdersDecision != GDPRBasicSetting.EnumLegacyDecision.UNKNOWN)
            {
                // The decision is out of date when it was made before the order setting last
                // changed. Example: decision at 10:00, setting changed at 11:00, so CHANGED and
                // the button is enabled. If the decision is newer but LastSent is older than the
                // change, the key ends in NOTSENT; otherwise UNCHANGED.
                bool changed = _setting.BasicSetting.LegacyOrdersDecisionMade < _setting.OrderSetting.DateChanged;
                btnLegOrdersMakeDecision.Enabled = changed;
                if (changed)
                {
                    statusText += ".CHANGED";
                }
                else if (_setting.BasicSetting.LastSent < _setting.OrderSetting.DateChanged)
                    statusText += ".NOTSENT";
                else
                    statusText += ".UNCHANGED";
            }
            lblLegOrdersDecision.Text = getText(statusText);
        }

        /// <summary>
        /// Same status logic as for orders, but driven by _legAccountsChanged, the legacy account
        /// setting's IsDefault and DateChanged, and the accounts decision.
        /// </summary>
        private void showLegAccountsChangedStatus()
        {
            string statusText = "ChangeStatus";
            if (_legAccountsChanged)
                statusText += ".Changed";
            else
                statusText += ".Saved";
            btnLegAccountsCancel.Enabled = _legAccountsChanged;
            if (_setting.LegacyAccountSetting.IsDefault)
            {
                btnLegAccountsReset.Enabled = false;
                statusText += ".Default";
            }
            else
            {
                btnLegAccountsReset.Enabled = true;
            }
            lblLegAccountsChangeStatus.Text = getText(statusText);

            if (_setting.BasicSetting.LegacyAccountsDecision == GDPRBasicSetting.EnumLegacyDecision.UNKNOWN)
            {
                warningPanel1.AddWarning(getText("WarningLegacyAccountsNotDecided"), getText("WarningBtnNoLegacyAccounts"), "NoLegacyAccounts", "legacyaccountsdecision");
            }
            else
                warningPanel1.ClearAll("legacyaccountsdecision");
            
            statusText = "LegAccountsDecision.";
            statusText += _setting.BasicSetting.LegacyAccountsDecision.ToString();
            btnLegAccountsMakeDecision.Visible = _setting.BasicSetting.LegacyAccountsDecision != GDPRBasicSetting.EnumLegacyDecision.NOLEGACY;
            btnLegAccountsCancelNoLegacy.Visible = _setting.BasicSetting.LegacyAccountsDecision == GDPRBasicSetting.EnumLegacyDecision.NOLEGACY;
            if (_setting.BasicSetting.LegacyAccountsDecision != GDPRBasicSetting.EnumLegacyDecision.UNKNOWN)
            {
                bool changed = _setting.BasicSetting.LegacyAccountsDecisionMade < _setting.LegacyAccountSetting.DateChanged;
                btnLegAccountsMakeDecision.Enabled = changed;
                if (changed)
                {
                    statusText += ".CHANGED";
                }
                else {
                    if (_setting.BasicSetting.LastSent < _setting.LegacyAccountSetting.DateChanged)
                        statusText += ".NOTSENT";
                    else
                        statusText += ".UNCHANGED";
                }
            }
            lblLegAccountsDecision.Text = getText(statusText);
        }

        /// <summary>
        /// Only the change/default status exists for new accounts; unlike the two legacy sections,
        /// there is no legacy decision label or warning.
        /// </summary>
        private void showNewAccountsChangedStatus()
        {
            string statusText = "ChangeStatus";
            if (_newAccountsChanged)
                statusText += ".Changed";
            else
                statusText += ".Saved";
            btnNewAccountsCancel.Enabled = _newAccountsChanged;
            if (_setting.NewAccountSetting.IsDefault)
            {
                btnNewAccountsReset.Enabled = false;
                statusText += ".Default";
            }
            else
            {
                btnNewAccountsReset.Enabled = true;
            }
            lblNewAccountsChangeStatus.Text = getText(statusText);
        }

        /// <summary>
        /// Sets the three mode radios by comparing against each enum value; a Mode outside these
        /// three leaves all of them unchecked.
        /// </summary>
        private void showLegAccountSetting(GDPRLegacyAccountSetting accountSetting)
        {
            lockAccept();
            try
            {
                rbLegAccountsAllConsentRequired.Checked = accountSetting.Mode == EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
                rbLegAccountsNoneConsentRequired.Checked = accountSetting.Mode == EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
                rbLegAccountsByRules.Checked = accountSetting.Mode == EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
                lblRulesList.Text = getRulesListAsString(accountSetting.Rules);
                // The rules panel is enabled only when the by-rules radio is checked, and only
                // once, here, at display time.
                pnlLegAccountsByRules.Enabled = rbLegAccountsByRules.Checked;

                chkLegAccountDealers.Checked = accountSetting.Rules.ContractForDealers;
                chkLegAccountsFirm.Checked = accountSetting.Rules.ImplicitConsentForFirm;
                chkLegAccountsActive.Checked = accountSetting.Rules.ImplicitConsentForActiveAccounts;
                // Checked only for NEWCONSENT_FORSPECIFIED. acceptLegAccountSetting maps unchecked
                // to ALL_NEWCONSET_REQUIRED, so a stored NONE_NEWCONSENT_NOTREQUIRED comes back as
                // ALL_NEWCONSET_REQUIRED after a show/accept round trip.
                chkAutoRegisteredActiveNoConsentRequired.Checked = accountSetting.Rules.AutoregisteredMode == EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;

                rbLegAccountsSendNewsAllConsentRequired.Checked = accountSetting.Rules.ForSendNewsMode == EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
                rbLegAccountsSendNewsNoConsentRequired.Checked = accountSetting.Rules.ForSendNewsMode == EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
                rbLegAccountsSendNewsConsentRequiredForEndUser.Checked = accountSetting.Rules.ForSendNewsMode == EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
                chkLegAccountsSendNewsConsentOnlyInactive.Checked = accountSetting.Rules.ForSendNewsConsentOnlyInactive;

                rbLegAccountsPublicAllConsentRequired.Checked = accountSetting.Rules.ForPublicMode == EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
                rbLegAccountsPublicNoConsentRequired.Checked = accountSetting.Rules.ForPublicMode == EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
                rbLegAccountsPublicConsentRequiredForEndUser.Checked = accountSetting.Rules.ForPublicMode == EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
                showLegAccountsChangedStatus();
            }
            finally
            {
                unlockAccept();
            }
        }

        /// <summary>
        /// Builds one localization key per rule and joins the localized texts with ", ". Example:
        /// dealers on, firm off, active off, autoregistered NEWCONSENT_FORSPECIFIED gives keys
        /// "ContractForDealers.YES", "ImplicitConsentForFirm.NO",
        /// "ImplicitConsentForActiveAccounts.NO", "AutoRegisteredMode.NEWCONSENT_FORSPECIFIED".
        /// </summary>
        private string getRulesListAsString(GDPRLegacyAccountsRules rules)
        {
            List<string> rulesStatus = new List<string>();
            string text = String.Empty;
            string yesNot = "NO";
            if (rules.ContractForDealers)
                yesNot = "YES";
            rulesStatus.Add("ContractForDealers." + yesNot);
            yesNot = "NO";
            if (rules.ImplicitConsentForFirm)
                yesNot = "YES";
            rulesStatus.Add("ImplicitConsentForFirm." + yesNot);
            yesNot = "NO";
            if (rules.ImplicitConsentForActiveAccounts)
                yesNot = "YES";
            rulesStatus.Add("ImplicitConsentForActiveAccounts." + yesNot);
            // Unlike the three boolean rules, the key suffix here is the enum name itself, so each
            // enum value needs its own text entry.
            yesNot = rules.AutoregisteredMode.ToString();
            rulesStatus.Add("AutoRegisteredMode." + yesNot);

            List<String> aRules = new List<string>();
            foreach (string rule in rulesStatus)
            {
                string ruleValue = getText(rule);
                aRules.Add(ruleValue);
            }
            if (aRules.Count > 0)
                return String.Join(", ", aRules.ToArray());
            else
                return getText("RulesListEmpty");

        }
        #endregion

        #region setting values procesing
        /// <summary>
        /// Copies every section from the controls into _setting in a fixed order: basic, orders,
        /// legacy accounts, new accounts. While the accept lock is held, nothing is copied at all.
        /// </summary>
        private void acceptSetting()
        {
            if (isAcceptLocked())
                return;
            // acceptBasicSetting has no lock check of its own; the guard above is its only
            // protection.
            acceptBasicSetting(_setting.BasicSetting);
            acceptOrderSetting();
            acceptLegAccountSetting(_setting.LegacyAccountSetting);
            acceptNewAccountSetting(_setting.NewAccountSetting);
        }

        private void acceptBasicSetting(GDPRBasicSetting basicSetting)
        {
            basicSetting.ModuleEnabled = chkModuleEnabled.Checked;
            basicSetting.RemovingEnabled = chkRemovingEnabled.Checked;
            basicSetting.RemovingDefer = chkRemovingDefer.Checked;
            basicSetting.RemovingAfter = dtRemovingAfter.Value;
            basicSetting.NoRequestToLegacyAccounts = chkNoRequestsToLegacyAccounts.Checked;
            basicSetting.RequestSendingEnabled = chkRequestSendingEnabled.Checked;
            basicSetting.RequestSendingDefer = chkRequestSendingDefer.Checked;
            basicSetting.RequestSendingAfter = dtRequestSendingAfter.Value;
            basicSetting.LegacyRequestSendingDefer = chkLegacyRequestSendingDefer.Checked;
            basicSetting.LegacyRequestSendingAfter = dtLegacyRequestSendingAfter.Value;
            // Math.Round on a decimal rounds halves to even (2.5 gives 2, 3.5 gives 4) before the
            // int conversion, which throws OverflowException if the value is outside the Int32
            // range.
            basicSetting.ConfirmationWaitingDays = Convert.ToInt32(Math.Round(numConfirmationWaiting.Value));
            basicSetting.RepeatConfirmationEnabled = chkRepeatConfirmation.Checked;
            basicSetting.RepeatConfirmationAfterDays = Convert.ToInt32(Math.Round(numRepeatConfirmationAfter.Value));
        }
        /// <summary>
        /// Mirrors showOrderSetting field by field. The guarantee choice comes from rbGuaranty
        /// alone, so when neither guarantee radio is checked the result is false.
        /// </summary>
        private void acceptOrderSetting()
        {
            if (isAcceptLocked())
                return;
            _setting.OrderSetting.ArchivationEnabled = chkArchiveOrders.Checked;
            acceptExpiration(_setting.OrderSetting.ArchivationExpiration, numArchiveExpiration, cbArchiveExpirationUnit);
            acceptExpiration(_setting.OrderSetting.AfterCancelExpiration, numCancelExpiration, cbCancelExpirationUnit);
            acceptExpiration(_setting.OrderSetting.AfterExecutionExpiration, numNoGuarantyExpiration, cbNoGuarantyExpirationUnit);
            acceptExpiration(_setting.OrderSetting.AfterGuarantyExpiration, numGuarantyExpiration, cbGuarantyExpirationUnit);
            _setting.OrderSetting.GuarantyOnExecution = rbGuaranty.Checked;
            acceptExpiration(_setting.OrderSetting.DefaultExpiration, numUntouchedExpiration, cbUntouchedExpirationUnit);
            acceptExpiration(_setting.OrderSetting.OptionalDataExpiration, numOptionalExpiration, cbOptionalExpirationUnit);
            acceptExpiration(_setting.OrderSetting.OnDeliveryExpiration, numOnDelivery, cbOnDeliveryExpirationUnit);
            // Only rbRegExpires is read; an unchecked pair stores "holds", not "expires".
            _setting.OrderSetting.RegExpires = rbRegExpires.Checked; ;
            acceptExpiration(_setting.OrderSetting.RegExpiration, numRegExpiration, cbRegExpirationUnit);
        }

        private void acceptLegAccountSetting(GDPRLegacyAccountSetting accountSetting)
        {
            if (isAcceptLocked())
                return;
            // The last branch is a fallback: NEWCONSENT_FORSPECIFIED is stored whenever neither of
            // the first two radios is checked, including when no radio is checked at all.
            if (rbLegAccountsAllConsentRequired.Checked)
                accountSetting.Mode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            else if (rbLegAccountsNoneConsentRequired.Checked)
                accountSetting.Mode = EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
            else
                accountSetting.Mode = EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;

            accountSetting.Rules.ContractForDealers = chkLegAccountDealers.Checked;
            accountSetting.Rules.ImplicitConsentForFirm = chkLegAccountsFirm.Checked;
            accountSetting.Rules.ImplicitConsentForActiveAccounts = chkLegAccountsActive.Checked;
            // Two-state mapping of a three-valued enum: unchecked stores ALL_NEWCONSET_REQUIRED
            // and checked stores NEWCONSENT_FORSPECIFIED, matching the single comparison in
            // showLegAccountSetting.
            if(!chkAutoRegisteredActiveNoConsentRequired.Checked)
                accountSetting.Rules.AutoregisteredMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            else
                accountSetting.Rules.AutoregisteredMode = EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;

            // Same three-way radio mapping with NEWCONSENT_FORSPECIFIED as the fallback, repeated
            // below for the public mode.
            if (rbLegAccountsSendNewsAllConsentRequired.Checked)
                accountSetting.Rules.ForSendNewsMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            else if (rbLegAccountsSendNewsNoConsentRequired.Checked)
                accountSetting.Rules.ForSendNewsMode = EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
            else
                accountSetting.Rules.ForSendNewsMode = EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
            accountSetting.Rules.ForSendNewsConsentOnlyInactive = chkLegAccountsSendNewsConsentOnlyInactive.Checked;

            if (rbLegAccountsPublicAllConsentRequired.Checked)
                accountSetting.Rules.ForPublicMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            else if (rbLegAccountsPublicNoConsentRequired.Checked)
                accountSetting.Rules.ForPublicMode = EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
            else
                accountSetting.Rules.ForPublicMode = EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
        }

        /// <summary>
        /// Reads the new-registration and imported-account controls back; the expiration values are
        /// written into the setting's existing Expiration objects through acceptExpiration.
        /// </summary>
        private void acceptNewAccountSetting(GDPRNewAccountSetting accountSetting)
        {
            if (isAcceptLocked())
                return;
            accountSetting.ConsentIsExplicit = chkNewRegConsentNotImplicit.Checked;
            accountSetting.EmailVerificationRequired = chkNewRegEmailVerificationRequired.Checked;
            accountSetting.SetDefaultExpiration = chkNewRegistrationLimit.Checked;
            acceptExpiration(accountSetting.DefaultExpiration, numNewRegDefaultExpiration, cbNewRegExpirationUnit);
            accountSetting.AssignHistoryReason = chkNewRegOrdersHistory.Checked;
            accountSetting.HistoryReasonExplicitConsent = chkNewRegHistoryConsentNotImplicit.Checked;

            // CONSENT_REQUIRED is the fallback whenever neither of the first two imported-account
            // radios is checked.
            if (rbImportedAccountManual.Checked)
                accountSetting.ImportedAccountMode = EnumImportedAccountMode.MANUAL;
            else if(rbImportedAccountNoConsent.Checked)
                accountSetting.ImportedAccountMode = EnumImportedAccountMode.CONSENT_ISIMPLICIT;
            else
                accountSetting.ImportedAccountMode = EnumImportedAccountMode.CONSENT_REQUIRED;
            acceptExpiration(accountSetting.TempManualExpiration, numImportedTempExpiration, cbImportedTempExpirationUnit);
            accountSetting.ContractForDealers = chkImportedAccountDealersNotConsent.Checked;
            accountSetting.FirmIsConsentImplicit = chkImportedAccountFirmConsentImplicit.Checked;

            if (rbImportedAccountsSendNewsAllConsentRequired.Checked)
                accountSetting.ForSendNewsMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            else if (rbImportedccountsSendNewsNoConsentRequired.Checked)
                accountSetting.ForSendNewsMode = EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
            else
                accountSetting.ForSendNewsMode = EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;

            if (rbImportedAccountsPublicAllConsentRequired.Checked)
                accountSetting.ForPublicMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            else if (rbImportedAccountsPublicNoConsentRequired.Checked)
                accountSetting.ForPublicMode = EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
            else
                accountSetting.ForPublicMode = EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
        }

        /// <summary>
        /// Accept is locked while filling, as in the other show* methods; the change-status refresh
        /// runs inside the lock.
        /// </summary>
        private void showNewAccountSetting(GDPRNewAccountSetting accountSetting)
        {
            lockAccept();
            try
            {
                chkNewRegConsentNotImplicit.Checked = accountSetting.ConsentIsExplicit;
                chkNewRegEmailVerificationRequired.Checked = accountSetting.EmailVerificationRequired;
                chkNewRegistrationLimit.Checked = accountSetting.SetDefaultExpiration;
                showExpiration(accountSetting.DefaultExpiration, numNewRegDefaultExpiration, cbNewRegExpirationUnit);
                chkNewRegOrdersHistory.Checked = accountSetting.AssignHistoryReason;
                chkNewRegHistoryConsentNotImplicit.Checked = accountSetting.HistoryReasonExplicitConsent;

                // The switch has no default branch, so any other enum value leaves the
                // imported-account radios in whatever state they already had.
                switch (accountSetting.ImportedAccountMode)
                {
                    case EnumImportedAccountMode.MANUAL:
                        rbImportedAccountManual.Checked = true;
                        break;
                    case EnumImportedAccountMode.CONSENT_ISIMPLICIT:
                        rbImportedAccountNoConsent.Checked = true;
                        break;
                    case EnumImportedAccountMode.CONSENT_REQUIRED:
                        rbImportedAccountConsent.Checked = true;
                        break;
                }
                showExpiration(accountSetting.TempManualExpiration, numImportedTempExpiration, cbImportedTempExpirationUnit);
                chkImportedAccountDealersNotConsent.Checked = accountSetting.ContractForDealers;
                chkImportedAccountFirmConsentImplicit.Checked = accountSetting.FirmIsConsentImplicit;

                // Each radio is set by comparison, so a mode value outside the three listed leaves
                // all three unchecked, while acceptNewAccountSetting would then store
                // NEWCONSENT_FORSPECIFIED.
                rbImportedAccountsSendNewsAllConsentRequired.Checked = accountSetting.ForSendNewsMode == EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
                rbImportedccountsSendNewsNoConsentRequired.Checked = accountSetting.ForSendNewsMode == EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
                rbImportedAccountsSendNewsConsentRequiredForEndUser.Checked = accountSetting.ForSendNewsMode == EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;

                rbImportedAccountsPublicAllConsentRequired.Checked = accountSetting.ForPublicMode == EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
                rbImportedAccountsPublicNoConsentRequired.Checked = accountSetting.ForPublicMode == EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
                rbImportedAccountsPublicConsentRequiredForEndUser.Checked = accountSetting.ForPublicMode == EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
                showNewAccountsChangedStatus();
            }
            finally
            {
                unlockAccept();
            }
        }

        /// <summary>
        /// Int32.MinValue marks an unset period and is shown as 0. Any other value must lie within
        /// the NumericUpDown's range, or the Value setter throws ArgumentOutOfRangeException.
        /// </summary>
        private void showExpiration(Expiration expiration, NumericUpDown numUpDown, ComboBox combo)
        {
            if (expiration.Periods > Int32.MinValue)
                numUpDown.Value = expiration.Periods;
            else
                numUpDown.Value = 0;
            // The unit is matched by equality against the combo's items, so the combo must hold
            // unit values of the same type for a selection to happen.
            combo.SelectedItem = expiration.Unit;
        }
        #endregion

    }
}
