/*
 * Lets a wizard page edit the new-main-product options of the grouping rule held by the wizard.
 * Shown fills the controls from Rule.MainSetting.NewMainSetting while event handling is locked,
 * then marks the page as initialized. After that, most control events write each change straight
 * back into the rule. Validate copies all controls into the rule again through acceptData and
 * rejects suffix trimming with no suffix text. Wizard must be set to a GroupingRuleWizard before
 * Shown or Validate runs, because every rule access goes through it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using Quaretix.InShop.Modules.Custom.AutoGrouping;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard {
	[Languages.LocalisationAttribute(ControlName = "AGSettingsWizard.NewMainProductPage")]
	public partial class NewMainProductPage : UserControl, WizardModule.IWizardPage {
		/// <summary>
		/// Nesting counter, not a flag: each lockEvents needs one unlockEvents, so inner and outer
		/// locks can overlap. Handlers skip their writes to the rule while it is above zero.
		/// </summary>
		private int _eventsLock = 0;
		/// <summary>
		/// Stays false until Shown has filled the controls; until then Validate does not read the
		/// controls into the rule.
		/// </summary>
		public bool _initialized = false;
		/// <summary>
		/// Field names in the same order as the ten cbSigningMark items: the combo index is the
		/// array index.
		/// </summary>
		private string[] signFields = new string[] { "Tip", "Action", "Newbie", "Sale", "Preparing", "Sign1", "Sign2", "Sign3", "Sign4", "Sign5" };

		public NewMainProductPage() {
			InitializeComponent();
			UpdateGUI();
		}

		private void UpdateGUI() {
			if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null) InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		#region Members

		private void lockEvents() {
			_eventsLock++;
		}

		/// <summary>
		/// Never goes below zero, so an extra unlock is ignored.
		/// </summary>
		private void unlockEvents() {
			if (_eventsLock > 0) _eventsLock--;
		}

		private bool eventsLocked() {
			return _eventsLock > 0;
		}

		public GroupingRule Rule {
			get {
				// The cast yields null if the wizard is another DefaultWizard type, and callers
				// then fail on Rule.MainSetting.
				if (_wizard != null) return (_wizard as GroupingRuleWizard).Rule;
				else return null;
			}
		}

		public static string Key {
			get { return "MainProductOptions"; }
		}

		public string PageKey {
			get { return Key; }
		}

		/// <summary>
		/// Both the main and the ordinary next page are the grouping conditions page, so this page
		/// never branches.
		/// </summary>
		public string MainNextPageKey {
			get { return GroupingConditionsPage.Key; }
		}

		public string NextPageKey {
			get { return GroupingConditionsPage.Key; }
		}

		private WizardModule.DefaultWizard _wizard;
		public WizardModule.DefaultWizard Wizard {
			get { return _wizard; }
			set { _wizard = value; }
		}

		public string PageCaption {
			get { return getText("PageCaption"); }
		}

		public string NavigatorCaption {
			get { return getText("NavigatorCaption"); }
		}

		public bool CanClose {
			get { return true; }
		}

		public string HelpKeyword {
			get {
				return "NewMainProductPage";
			}
		}

		public WizardModule.ValidationResult ValidAndSave() {
			return new WizardModule.ValidationResult();
		}

		/// <summary>
		/// Copies every editable control except the catalogue-number prefix fields into the rule,
		/// creating NewMainSetting if absent. CommonPartOfNameMethod is not set here; only
		/// cbNewMainName_SelectedIndexChanged writes it.
		/// </summary>
		private void acceptData() {
			if (Rule.MainSetting.NewMainSetting == null) Rule.MainSetting.NewMainSetting = new NewMainSetting();
			NewMainSetting.NewMainSourceEnum newSrc = getNewMainSource(cbNewMainSource.SelectedIndex);
			Rule.MainSetting.NewMainSetting.Source = newSrc;
			Rule.MainSetting.NewMainSetting.SigningField = getSignField(cbSigningMark.SelectedIndex);
			Rule.MainSetting.CreateNewOnlyWhenMarkedExists = rbDontGroupWhenSignMissing.Checked;
			// Name combo indexes: 0 trims the name, 1 and 2 use the common part of the names, 3
			// keeps it unchanged.
			Rule.MainSetting.NewMainSetting.RemoveSuffixFromName = cbNewMainName.SelectedIndex == 0;
			Rule.MainSetting.NewMainSetting.SuffixStartingChar = eRemoveSuffixFromName.Text;
			Rule.MainSetting.NewMainSetting.UseCommonPartOfName = cbNewMainName.SelectedIndex == 1 || cbNewMainName.SelectedIndex == 2;

			Rule.MainSetting.NewMainSetting.BalastWords = getBalastWords(tbBalastWords.Text);
			Rule.MainSetting.NewMainSetting.RemoveBalastWords = chkNewMainRemoveBalastWords.Checked;
		}

		public WizardModule.ValidationResult Validate() {
			WizardModule.ValidationResult res = new WizardModule.ValidationResult();
			if (Rule == null) { res.Result = false; return res; }
			if (_initialized) {
				acceptData();
				// The suffix text is only required when trimming is selected. For example, index 0
				// with an empty text box fails with the localized or built-in message.
				if (Rule.MainSetting.NewMainSetting != null && Rule.MainSetting.NewMainSetting.RemoveSuffixFromName && string.IsNullOrEmpty(Rule.MainSetting.NewMainSetting.SuffixStartingChar)) {
					res.Result = false; res.ResultMsg = getText("errSuffixStartingCharMissing", "Není zadán znak/text uvozující konec názvu, který se má odstranit");
				}
				else res.Result = true;
			}
			return res;
		}

		public void Shown() {
			showData();
			_initialized = true;
		}

		private void showData() {
			// The try/finally keeps the lock balanced even if showValues throws, so later edits
			// still reach the rule.
			lockEvents();
			try {
				showValues();
			} finally {
				unlockEvents();
			}
		}

		public void WizardClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
		}

		#endregion Members

		#region Private methods

		private string getText(string key) { return getText(key, string.Empty); }
		/// <summary>
		/// Looks up "AGSettingsWizard.NewMainProductPage." plus the key and falls back to def when
		/// there is no language manager or the string is empty.
		/// </summary>
		private string getText(string key, string def) {
			if (InstanceInfo.Infrastructure.LanguageManager != null) {
				string lngStr = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.NewMainProductPage." + key);
				if (string.IsNullOrEmpty(lngStr)) lngStr = def;
				return lngStr;
			}
			else return def;
		}

		private void showValues() {
			if (Rule.MainSetting.NewMainSetting == null) Rule.MainSetting.NewMainSetting = new NewMainSetting();
			// Setting SelectedIndex here still raises cbNewMainSource_SelectedIndexChanged. That
			// handler updates visibility but skips its write because events are locked.
			cbNewMainSource.SelectedIndex = getNewMainSourceIndex(Rule.MainSetting.NewMainSetting.Source);
			if (Rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.markedbysignitem) {
				setNoSignVisible(true);
				cbSigningMark.SelectedIndex = getSignFieldIndex(Rule.MainSetting.NewMainSetting.SigningField);
				// The two radio buttons are set to opposite values. Their shared handler checks no
				// lock, so it writes CreateNewOnlyWhenMarkedExists back even during this load.
				rbDontGroupWhenSignMissing.Checked = Rule.MainSetting.CreateNewOnlyWhenMarkedExists;
				rbUseAnyWhenSignMissing.Checked = !Rule.MainSetting.CreateNewOnlyWhenMarkedExists;
			}
			else {
				setNoSignVisible(false);
			}

			pnlNameCommonPart.Visible = false;
			if (Rule.MainSetting.NewMainSetting.RemoveSuffixFromName) cbNewMainName.SelectedIndex = 0;
			else if (Rule.MainSetting.NewMainSetting.UseCommonPartOfName) {
				pnlNameCommonPart.Visible = true;
				// "" and "simple" select index 1; "removedifwords" and "omitdifwords" select index
				// 2. Any other method leaves the combo selection as it was.
				switch (Rule.MainSetting.NewMainSetting.CommonPartOfNameMethod.ToLower()) {
					case "":
					case "simple": {
							cbNewMainName.SelectedIndex = 1;
							break;
						}
					case "removedifwords":
					case "omitdifwords": {
							cbNewMainName.SelectedIndex = 2;
							break;
						}
				}
			}
			else cbNewMainName.SelectedIndex = 3;
			
			// Words are shown joined by ", ". getBalastWords splits on the same separators, so the
			// list round-trips.
			if (Rule.MainSetting.NewMainSetting.BalastWords != null) tbBalastWords.Text = string.Join(", ", Rule.MainSetting.NewMainSetting.BalastWords);
			else tbBalastWords.Text = string.Empty;
			chkNewMainRemoveBalastWords.Checked = Rule.MainSetting.NewMainSetting.RemoveBalastWords;

			eRemoveSuffixFromName.Text = Rule.MainSetting.NewMainSetting.SuffixStartingChar;
			eRemoveSuffixFromName.Visible = Rule.MainSetting.NewMainSetting.RemoveSuffixFromName;

			chkUseCatalogueNumberPrefix.Checked = Rule.MainSetting.NewMainSetting.UseCatalogueNumberPrefix;
			eCatalogueNumberPrefix.Text = Rule.MainSetting.NewMainSetting.CatalogueNumberPrefix;
		}

		private void setNoSignVisible(bool value) {
			lblSigningMark.Visible = value;
			cbSigningMark.Visible = value;

			lblNoSigningMark.Visible = value;
			rbDontGroupWhenSignMissing.Visible = value;
			rbUseAnyWhenSignMissing.Visible = value;
		}

		/// <summary>
		/// Returns positions that match the cbNewMainSource item order; an unlisted enum value maps
		/// to 0, "any item".
		/// </summary>
		private int getNewMainSourceIndex(NewMainSetting.NewMainSourceEnum source) {
			switch (source) {
				case NewMainSetting.NewMainSourceEnum.anyitem: return 0;
				case NewMainSetting.NewMainSourceEnum.markedbysignitem: return 1;
				case NewMainSetting.NewMainSourceEnum.minpriceitem: return 2;
				case NewMainSetting.NewMainSourceEnum.firstcataloguenumber: return 3;
				default: return 0;
			}
		}

		private NewMainSetting.NewMainSourceEnum getNewMainSource(int index) {
			switch (index) {
				case 0: return NewMainSetting.NewMainSourceEnum.anyitem;
				case 1: return NewMainSetting.NewMainSourceEnum.markedbysignitem;
				case 2: return NewMainSetting.NewMainSourceEnum.minpriceitem;
				case 3: return NewMainSetting.NewMainSourceEnum.firstcataloguenumber;
				default: return NewMainSetting.NewMainSourceEnum.anyitem;
			}
		}

		/// <summary>
		/// Compares without regard to case. An unknown name returns -1, which clears the combo
		/// selection; getSignField then reads -1 back as "Tip".
		/// </summary>
		private int getSignFieldIndex(string fieldName) {
			for (int i = 0; i < signFields.Length; i++) {
				if (signFields[i].ToLower() == fieldName.ToLower()) return i;
			}
			return -1;
		}

		#endregion Private methods

		#region GUI Events

		/// <summary>
		/// Visibility is updated before the lock check, so the sign controls also follow the source
		/// chosen while values are loading.
		/// </summary>
		private void cbNewMainSource_SelectedIndexChanged(object sender, EventArgs e) {
			NewMainSetting.NewMainSourceEnum newSource = getNewMainSource(cbNewMainSource.SelectedIndex);
			if (newSource == NewMainSetting.NewMainSourceEnum.markedbysignitem) {
				setNoSignVisible(true);
			}
			else setNoSignVisible(false);
			if (eventsLocked()) return;
			
			Rule.MainSetting.NewMainSetting.Source = newSource;
		}

		/// <summary>
		/// Any index outside 0..9, including -1 for no selection, falls back to the first field,
		/// "Tip".
		/// </summary>
		private string getSignField(int index) {
			if (index > -1 && index < signFields.Length) return signFields[index];
			else return signFields[0];
		}

		private void cbSigningMark_SelectedIndexChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;

			Rule.MainSetting.NewMainSetting.SigningField = getSignField(cbSigningMark.SelectedIndex);
		}

		/// <summary>
		/// Both radio buttons use this handler. It always stores the state of
		/// rbDontGroupWhenSignMissing, whichever button raised the event.
		/// </summary>
		private void rbDontGroupWhenSignMissing_CheckedChanged(object sender, EventArgs e) {
			Rule.MainSetting.CreateNewOnlyWhenMarkedExists = rbDontGroupWhenSignMissing.Checked;
		}

		private void chkRemoveSuffixFromName_CheckedChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;
			Rule.MainSetting.NewMainSetting.RemoveSuffixFromName = cbNewMainName.SelectedIndex == 0;
		}

		private void eRemoveSuffixFromName_TextChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;

			Rule.MainSetting.NewMainSetting.SuffixStartingChar = eRemoveSuffixFromName.Text;
		}

		private void eCatalogueNumberPrefix_TextChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;
			Rule.MainSetting.NewMainSetting.CatalogueNumberPrefix = eCatalogueNumberPrefix.Text;
		}

		private void chkUseCatalogueNumberPrefix_CheckedChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;
			Rule.MainSetting.NewMainSetting.UseCatalogueNumberPrefix = chkUseCatalogueNumberPrefix.Checked;
		}

		private void btnBalastWords_Click(object sender, EventArgs e) {
			// The hidden multiline tbBalastWords is handed to PKPopup, which is shown at the
			// checkbox.
			PKPopup p = new PKPopup(tbBalastWords);
			p.Show(chkNewMainRemoveBalastWords);
		}

		private void cbNewMainName_SelectedIndexChanged(object sender, EventArgs e) {
			// Visibility is set before the lock check so that it follows the selection during
			// loading as well: index 0 shows the suffix box, and 1 or 2 show the panel.
			pnlNameCommonPart.Visible = cbNewMainName.SelectedIndex == 1 || cbNewMainName.SelectedIndex == 2;
			eRemoveSuffixFromName.Visible = cbNewMainName.SelectedIndex == 0;
			if (eventsLocked()) return;
			Rule.MainSetting.NewMainSetting.RemoveSuffixFromName = cbNewMainName.SelectedIndex == 0;

			Rule.MainSetting.NewMainSetting.UseCommonPartOfName = cbNewMainName.SelectedIndex == 1 || cbNewMainName.SelectedIndex == 2;
			if (Rule.MainSetting.NewMainSetting.UseCommonPartOfName) {
				// Index 1 stores "simple" and index 2 stores "omitdifwords"; showValues maps both
				// back to the same indexes.
				if (cbNewMainName.SelectedIndex == 1) Rule.MainSetting.NewMainSetting.CommonPartOfNameMethod = "simple";
				else if (cbNewMainName.SelectedIndex == 2) Rule.MainSetting.NewMainSetting.CommonPartOfNameMethod = "omitdifwords";
			}
		}

		private void tbBalastWords_TextChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;

			Rule.MainSetting.NewMainSetting.BalastWords = getBalastWords(tbBalastWords.Text);
		}

		private string[] getBalastWords(string text) {
			// Empty pieces are dropped, so "a, b;;c" gives a, b and c, and an empty box gives an
			// empty array rather than null.
			return text.Split(new char[] { ' ', ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}

		#endregion GUI Events

		private void chkNewMainRemoveBalastWords_CheckedChanged(object sender, EventArgs e) {
			if (eventsLocked()) return;
			Rule.MainSetting.NewMainSetting.RemoveBalastWords = chkNewMainRemoveBalastWords.Checked;
		}
	}
}
