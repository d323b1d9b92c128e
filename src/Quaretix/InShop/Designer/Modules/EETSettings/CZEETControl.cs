/*
 * Edits the Czech EET settings held by an EetProvider with code "EET-CZ", plus its certificate
 * file stored in the SQL file system. LoadSettings builds a fresh provider and fills every control
 * from it while an event lock is held. Each change handler then writes the new value back into
 * that provider and calls DataChanged, which enables the Save button and recomputes the status
 * message. SaveSettings saves the provider and then applies the file system changes. Certificates
 * are checked from the stored file or from a file picked on disk, and separate calls to the
 * dashboard web service read the last test record, pause sending and reset queue warnings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.BusinessLayer;
using System.IO;
using System.Text.RegularExpressions;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Quaretix.InShop.Designer.Modules.EETSettings.Properties;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
	/// <summary>
	/// The enabled state of btnSaveChanges serves as the form's dirty flag. SaveSettings and
	/// BeforeAction read it to decide whether anything needs saving.
	/// </summary>
	public class CZEETControl : UserControl
	{
		#region private vars ..............................................................
		/// <summary>
		/// While this is above zero, handlers still update enabled states, but they neither write
		/// to the provider nor mark the form dirty. LoadSettings holds it while it fills the
		/// controls.
		/// </summary>
		private int _eventsLock = 0;

		/// <summary>
		/// Passed as the property list to FormPlacementManager.LoadProperties. It is empty as
		/// declared here.
		/// </summary>
		private string[] _SaveProperties = new string[] { };

		/// <summary>
		/// Set by RefreshData and read by UpdateWarnings to choose the test-result message.
		/// DataChanged clears only the sent flag, which is enough to hide the result.
		/// </summary>
		private bool _wasSentTestMessage = false;
		private bool _testMessagePassed = false;
		private string _testMessageError = string.Empty;

		/// <summary>
		/// Replaced on every LoadSettings call. All handlers write into whichever instance is
		/// current, and SaveSettings saves that same instance.
		/// </summary>
		private EetProvider _eetProvider;
		/// <summary>
		/// Created once in the constructor. LoadSettings reloads it for the provider's ID, and the
		/// certificate is stored and looked up here by the ID kept in the IDCertFileName attribute.
		/// </summary>
		private SQLFileSystem sqlFileSystem;

		#endregion private vars ..............................................................

		#region public properties ...........................................................
		private LanguageManager _LanguageManager = null;
		/// <summary>
		/// Setting this runs UpdateGUI. That localizes the controls and calls LoadSettings, which
		/// builds a new provider and refills every control from it.
		/// </summary>
		public LanguageManager LanguageManager
		{
			get { return _LanguageManager; }
			set
			{
				_LanguageManager = value;
				UpdateGUI();
			}
		}

		#endregion public properties ...........................................................

		#region public methods ...........................................................
		/// <summary>
		/// The order matters: sqlFileSystem has to exist before UpdateGUI, because LoadSettings
		/// calls LoadFilesFromLevel on it.
		/// </summary>
		public CZEETControl()
		{
			InitializeComponent();

			// The data exchange strip is added to the same toolbar as Save. BeforeAction is
			// subscribed before LoadStrips, so buttons created by the strip already report to it.
			var dataStrip = new DataExchangeStrip();
			this.toolStrip1.Items.Add(dataStrip);
			DataExchangeStrip.SyncStructure syncStructure = new DataExchangeStrip.SyncStructure();
			dataStrip.BeforeAction += BeforeAction;
			// Configures a WEBCONFIG sync in which downloading everything and uploading everything
			// or just the changes are enabled, while downloading changes and the sync action are
			// turned off.
			syncStructure.DownloadAll = true;
			syncStructure.SyncType = "WEBCONFIG";
			syncStructure.UploadAll = true;
			syncStructure.UploadChanges = true;
			syncStructure.DownloadChanges = false;
			syncStructure.SyncEnabled = false;
			dataStrip.Infrastructure = InstanceInfo.Infrastructure;
			dataStrip.LoadStrips(syncStructure);

			sqlFileSystem = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);

			// If the infrastructure has no language manager, _LanguageManager stays null. getText
			// then returns empty strings, and the certificate label falls back to built-in text.
			if (InstanceInfo.Infrastructure.LanguageManager != null)
				_LanguageManager = InstanceInfo.Infrastructure.LanguageManager;

			UpdateGUI();

			// The control starts in the unchanged state, so Save stays disabled until a handler
			// calls DataChanged outside the lock.
			btnSaveChanges.Enabled = false;
		}

		/// <summary>
		/// A counter, not a flag, so nested lock/unlock pairs stay correct. Unlock never goes below
		/// zero.
		/// </summary>
		private void lockEvents()
		{
			_eventsLock++;
		}

		private void unlockEvents()
		{
			if (_eventsLock > 0)
				_eventsLock--;
		}

		private bool eventsLocked()
		{
			return _eventsLock > 0;
		}

		/// <summary>
		/// Accepts bool, "0"/"1" and "true"/"false" in any case. Null, empty or any other text
		/// gives defValue.
		/// </summary>
		private bool asBool(object value, bool defValue)
		{
			if (value == null)
				return defValue;
			else if (value is bool)
				return (bool)value;
			else
			{
				string v = value.ToString().ToLower();

				if (v == string.Empty)
					return defValue;
				else if (v == "0" || v == "false")
					return false;
				else if (v == "1" || v == "true")
					return true;
				else
					return defValue;
			}

		}

		/// <summary>
		/// Strings are parsed with the current culture. Text that fails to parse gives defValue.
		/// </summary>
		private decimal asDecimal(object value, decimal defValue)
		{
			// A value that is neither double nor decimal, such as an int or a string, goes through
			// ToString and TryParse. For example, the attribute text "21" gives 21, while "abc"
			// gives defValue.
			if (value == null)
				return defValue;
			else if (value is double)
				return Convert.ToDecimal((double)value);
			else if (value is decimal)
				return (decimal)value;
			else
			{
				string v = value.ToString();
				// TryParse assigns d even on failure, so the explicit return of defValue on the
				// next line is what keeps the default.
				decimal d = defValue;
				if (!decimal.TryParse(v, out d))
					return defValue;
				return d;
			}
		}

		/// <summary>
		/// Before the sync or upload actions, unsaved changes are saved without asking, so that the
		/// upload carries the current state.
		/// </summary>
		private void BeforeAction(object sender, EventArgs e)
		{
			// Only the three named strip buttons trigger the silent save, and only while Save is
			// enabled, that is, while edits are pending. Other buttons and a clean form pass
			// straight through.
			if (sender != null && sender is ToolStripButton &&
				btnSaveChanges.Enabled &&
				(((ToolStripButton)sender).Name == "tsSync" ||
				((ToolStripButton)sender).Name == "tsUploadAll" ||
				((ToolStripButton)sender).Name == "tsUploadChanges")
				)
			{
				SaveSettings(true);
			}
		}

		/// <summary>
		/// Returns empty when no language is selected. Callers such as showCertificateState then
		/// fall back to built-in text.
		/// </summary>
		private string getText(string key)
		{
			// Both a manager and a selected language are needed. Without either, every key
			// resolves to an empty string.
			if (_LanguageManager != null && _LanguageManager.SelectedLanguage != null)
			{
				return _LanguageManager.GetString(this, key);
			}

			return string.Empty;
		}

		/// <summary>
		/// With force=false, nothing is saved unless there are pending changes and the user answers
		/// Yes. Form placement settings and the module's DataChanged notification happen in every
		/// case, before the prompt.
		/// </summary>
		public void SaveSettings(bool force)
		{
			// Form placement is saved first, so it is stored even when the user then declines, or
			// nothing is pending.
			SaveUserSettings();

			(InstanceInfo.ModuleInstance as EETSettingsModule).DataChanged();

			if (!force)
			{
				if (this.btnSaveChanges.Enabled)
				{
					// Both the prompt and the caption come from localization. With no language
					// selected, the Yes/No box shows empty text.
					string msg = getText("msgQuerySaveChanges");
					string title = getText("captionQuerySaveChanges");
					if (DialogResult.Yes != MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
					{
						return;
					}
				}
				else
					return;
			}

			// The provider is saved before the file system applies its pending changes.
			_eetProvider.Save(true);
			// The pending file system changes include the certificate file added or deleted in
			// btnSelectCertFile_Click. After this, Save is disabled as nothing is pending.
			sqlFileSystem.ApplyChanges();
			this.btnSaveChanges.Enabled = false;
		}

		/// <summary>
		/// Reloads the form and also asks the web service for the last test record. A test counts
		/// only if it is newer than the provider's ChangedOn, so tests made before the latest
		/// settings change are ignored. If login fails, the exception from SimpleLogin is thrown
		/// from here.
		/// </summary>
		public void RefreshData()
		{
			// The test state is reset before the service is contacted. If login throws,
			// UpdateWarnings will not show an earlier test result.
			_wasSentTestMessage = false;
			_testMessagePassed = false;
			_testMessageError = string.Empty;

			DashBoardServices service = loginToDashboardService();

			if (service != null)
			{
				// The record's parameters and transfer records are read only when result.Result is
				// true. Otherwise the test fields keep the reset values from the top of this
				// method.
				EETListRecordsResult result = service.EETGetLastTestRecord();

				if (result.Result)
				{
					if (result.Parameters != null)
					{
						string dateValue = string.Empty;
						string sent = string.Empty;
						string msg = string.Empty;

						foreach (var p in result.Parameters)
						{
							// Keys are upper-cased, so matching ignores case. If a key repeats,
							// the last value wins.
							string k = p.Key.ToUpper();
							switch (k)
							{
								case "LASTTESTDATE": dateValue = p.Value; break;
								case "LASTTESTMESSAGE": msg = p.Value; break;
								case "LASTTESTRESULT": sent = p.Value; break;
							}
						}

						// The date is parsed with the current culture. When LASTTESTDATE is
						// missing, dateValue stays empty, the parse fails, and the parameter
						// values are ignored completely.
						DateTime dt = DateTime.MinValue;

						if (DateTime.TryParse(dateValue, out dt))
						{
							// Parameter values are considered first. A newer transfer record below
							// can still set passed, or replace the error text.
							if (dt > _eetProvider.ChangedOn)
							{
								_wasSentTestMessage = true;
								// The service may report the result as 0/1, true/false or
								// "SUCCESS". Any other value counts as failed.
								_testMessagePassed = asBool(sent, false) || sent.ToUpper() == "SUCCESS";
								if (!_testMessagePassed)
									_testMessageError = msg;
							}

						}
					}

					// Only the first transfer record is checked, so the service's ordering decides
					// which record counts.
					if (result.TransferRecords != null && result.TransferRecords.Length > 0)
					{
						// The transfer record can turn on _wasSentTestMessage even when the
						// parameter date was older or missing.
						var rec = result.TransferRecords[0];
						if (rec.CreatedOn > _eetProvider.ChangedOn)
						{
							_wasSentTestMessage = true;
							if (rec.State == dashboardservices.EetTransferRecordState.SUCCESS)
								_testMessagePassed = true;
							else
								_testMessageError = rec.Errors;
						}
					}
				}
			}
			// LoadSettings creates a new EetProvider. The ChangedOn comparisons above use the
			// provider instance from before the reload.
			LoadSettings();
		}

		#endregion public methods ...........................................................

		#region private methods ..........................................................

		private void LoadUserSettings()
		{
			InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, _SaveProperties);
		}

		private void SaveUserSettings()
		{
			InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty);
		}

		private void UpdateGUI()
		{
			//LOCALIZACE
			if (_LanguageManager != null)
				_LanguageManager.LocalizeControl(this);

			LoadSettings();

			ThemeColorManager.ThemeForm(this);
		}


		/// <summary>
		/// Loads settings from storage
		/// </summary>
		private void LoadSettings()
		{
			// Every load creates a new provider for the code "EET-CZ". Handlers that fire later
			// write into this new instance.
			_eetProvider = new EetProvider(InstanceInfo.Infrastructure.BusinessCore, "EET-CZ");

			// The lock is taken before the try, and the finally releases it, so an exception while
			// filling controls does not leave handlers muted.
			lockEvents();
			try
			{
				// Loads the files for the EET level keyed by this provider's ID.
				// getSavedCertificateState relies on this when it calls GetFileByID further down.
				sqlFileSystem.LoadFilesFromLevel(SQLLevels.SQLLevelEET, _eetProvider.IDEETProvider);

				chkActive.Checked = _eetProvider.Active;
				gbRegParams.Enabled = chkActive.Checked;
				chkTestMode.Checked = _eetProvider.GetBoolAttr("TestMode", false);
				// The checkbox events are locked here, so the enabled state that
				// chkActive_CheckedChanged would apply is set directly.
				chkTestMode.Enabled = chkActive.Checked;

				leDIC.Text = _eetProvider.GetAttr("DIC");
				lePokladna.Text = _eetProvider.GetAttr("Pokladna");
				leIDProvozovna.Text = _eetProvider.GetAttr("ID_Provozovna");
				leCertFileName.Text = _eetProvider.GetAttr("CertFileName");
				// The password is read through GetEncryptedAttr, matching how
				// leKeyPassword_TextChanged stores it with SetEncryptedMerchantAttr.
				leKeyPassword.Text = _eetProvider.GetEncryptedAttr("KeyPassword");
				leDicPover.Text = _eetProvider.GetAttr("DIC_POVER");

				chkForAllCountries.Checked = _eetProvider.ForAllCountries;

				leDocNumMask.Text = _eetProvider.GetAttr("Maska_IDUctenky");

				//Domains
				string domainsRange = _eetProvider.GetAttr("DomainsRange", "ALL").ToUpper();

				rbForAllDomains.Checked = domainsRange == "ALL";
				rbForSelectedDomains.Checked = !rbForAllDomains.Checked;
				// Both radio buttons are set directly while events are locked, so the dependent
				// text boxes are enabled here by hand.
				domainsRangeUpdated(!rbForSelectedDomains.Checked);

				string exceptDomains = _eetProvider.GetAttr("ExceptDomains");

				// Stored lists may use space, ';' or ',' as separators. They are shown one per
				// line, and the edit handlers save them joined by ';'.
				string[] arrExceptDmns = exceptDomains.Split(new char[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
				tbExceptDomains.Text = string.Join("\r\n", arrExceptDmns);

				exceptDomains = _eetProvider.GetAttr("AllowedDomains");
				arrExceptDmns = exceptDomains.Split(new char[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
				tbSelectedDomains.Text = string.Join("\r\n", arrExceptDmns);

				// Both subdomain flags default to true when the attribute is missing.
				chkExcludeSubdomains.Checked = _eetProvider.GetBoolAttr("ExceptForSubDomains", true);
				chkIncludeSubdomains.Checked = _eetProvider.GetBoolAttr("AllowedForSubDomains", true);

				// The checked lists call SetItemChecked, which raises ItemCheck. Under the lock
				// those handlers leave the provider untouched, so loading does not record country
				// or payment changes.
				showSelectedCountries();

				showSelectedPayments();

				showOptions();

				// Runs after all fields are filled, because the validation chain reads the
				// controls' current text. While locked, DataChanged would not call it.
				UpdateWarnings();

				pnlResponsibility.AddInfo(getText("msgResponsibility"), getText("btnAcceptResponsibility"), "acceptresponsibility", string.Empty);
				// Stored with a null owner under the "EETSettings" section. This is the same key
				// pnlResponsibility_OnActionButtonClick writes. When it is missing or unreadable,
				// asBool gives false and the panel is shown.
				bool acpr = asBool(InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(null, "EETSettings", "EET_ResponsibilityAccepted"), false);
				if (acpr)
					pnlResponsibility.Hide();
				else
					pnlResponsibility.Show();

				// Runs last among the certificate-related fields, because it reads leCertFileName,
				// leKeyPassword and leDIC.
				loadAndShowCertificateState();

				// Setting the controls may have raised events. Save is disabled again so the
				// freshly loaded state counts as unchanged.
				this.btnSaveChanges.Enabled = false;
			}
			finally
			{
				unlockEvents();
			}
		}

		/// <summary>
		/// Lists every enabled country and checks the allowed ones. An allowed country that is no
		/// longer enabled is appended and checked so it stays visible. Checking relies on the list
		/// index matching the index in the countries collection.
		/// </summary>
		private void showSelectedCountries()
		{
			// The list is cleared before the try, so EndUpdate in the finally always pairs with
			// this BeginUpdate.
			clCountries.BeginUpdate();
			clCountries.Items.Clear();
			try
			{
				var countries = InstanceInfo.Infrastructure.BusinessCore.GetEnabledCountries();

				//setup ordering
				Quaretix.InShop.BusinessLayer.DynSql.Ordering newOrder = new Quaretix.InShop.BusinessLayer.DynSql.Ordering(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("Name"));
				// The ordering is added after the collection is fetched, so whether it affects
				// enumeration depends on how the collection evaluates its DynamicSql.
				countries.DynamicSql.Ordering.Add(newOrder);

				// Items are added in collection order, so list index i equals collection index i.
				// The checking loop below depends on this.
				for (int i = 0; i < countries.Count; i++)
				{
					var c = countries[i];
					clCountries.Items.Add(c);
				}

				for (int i = 0; i < _eetProvider.AllowedForCountries.Count; i++)
				{
					int IDCountry = _eetProvider.AllowedForCountries[i].IDCountry;

					// The lookup is by country ID. An allowed country that is no longer enabled
					// gives -1 and is appended after all enabled countries.
					int idx = countries.IndexOf(_eetProvider.AllowedForCountries[i].IDCountry);
					if (idx != -1)
					{
						clCountries.SetItemChecked(idx, true);
					}
					else
					{
						var c = _eetProvider.AllowedForCountries[i].Country;
						// Items.Add returns the new index, which lies past the end of the enabled
						// collection, so the box for the appended item is checked at the right
						// row.
						idx = clCountries.Items.Add(c);
						clCountries.SetItemChecked(idx, true);
					}
				}
			}
			finally
			{
				clCountries.EndUpdate();
			}
		}

		/// <summary>
		/// Same pattern as showSelectedCountries: list positions follow the payment collection.
		/// Allowed methods that are missing from it are appended and checked so they stay visible.
		/// </summary>
		private void showSelectedPayments()
		{
			clPayments.BeginUpdate();
			try
			{
				clPayments.Items.Clear();

				var payms = InstanceInfo.Infrastructure.BusinessCore.GetPayments(true); //platební metody

				for (int i = 0; i < payms.Count; i++)
				{
					var p = payms[i];
					clPayments.Items.Add(p);
				}

				for (int i = 0; i < _eetProvider.AllowedForPaymentMethods.Count; i++)
				{
					// The lookup is by payment method ID. A match checks the row at the same index
					// in clPayments.
					int idx = payms.IndexOf(_eetProvider.AllowedForPaymentMethods[i].IDPaymentMethod);
					if (idx != -1)
					{
						clPayments.SetItemChecked(idx, true);
					}
					else
					{
						idx = clPayments.Items.Add(_eetProvider.AllowedForPaymentMethods[i].PaymentMethod);
						clPayments.SetItemChecked(idx, true);
					}
				}
			}
			finally
			{
				clPayments.EndUpdate();
			}
		}

		private void showOptions()
		{
			leWarningEmail.Text = _eetProvider.GetAttr("WarningEmail");

			// The combo shows index 0 for every mode except Always, and both the checkbox and the
			// combo reflect Nothing as unchecked and disabled.
			EnumEetCancelOrderMode mode = EetProvider.strToCancelOrderMode(_eetProvider.GetAttr("CancelOrderMode"));
			chkSendCancelRecord.Checked = mode != EnumEetCancelOrderMode.NEVER;
			cbCancelMode.SelectedIndex = getComboCancelModeIndex(mode);
			cbCancelMode.Enabled = mode != EnumEetCancelOrderMode.NEVER;

			// The stored flag drives both radio buttons, so exactly one of them ends up checked.
			var b = _eetProvider.GetBoolAttr("PaymentChange.AlwaysCancelLastTransfer", false);
			rbPayChangeAlways.Checked = b;
			rbPayChangeOnCancel.Checked = !b;

			// The default is true, which maps to combo index 0.
			bool useFree = _eetProvider.GetBoolAttr("UseActualAndFreshCurrencyRate", true);
			cbCurrencyRateMode.SelectedIndex = getRateModeComboIndexByUseFreshRates(useFree);
			chkRecalcCurrencyOnCancel.Checked = _eetProvider.GetBoolAttr("UseFreshRateWhenCancelPaidOrder", true);

			chkUseVatRatesByValues.Checked = _eetProvider.GetBoolAttr("UseVatRatesByValues", false);
			// Defaults used when the attribute is missing or cannot be parsed: 21, 15, 10.
			this.numVATRate1.Value = asDecimal(_eetProvider.GetAttr("VATRate1"), 21);
			this.numVATRate2.Value = asDecimal(_eetProvider.GetAttr("VATRate2"), 15);
			this.numVATRate3.Value = asDecimal(_eetProvider.GetAttr("VATRate3"), 10);

			// Called directly because a locked event would not run through the user path. The
			// handler still updates the enabled state of the rate fields, and the lock stops it
			// from saving.
			chkUseVatRatesByValues_CheckedChanged(null, EventArgs.Empty);
		}

		private void loadAndShowCertificateState()
		{
			// Validates the certificate stored in the database, not a file on disk.
			// btnSelectCertFile_Click checks the disk file instead, through
			// ReloadCertificateState.
			var result = getSavedCertificateState();
			showCertificateState(result);
		}

		/// <summary>
		/// Gets state of certificate (cert file is possibly saved in current settings)
		/// </summary>
		/// <returns></returns>
		private CertificateValidationResult getSavedCertificateState()
		{
			// The checks run in order: an empty file name gives CERTFILEMISSING, then an empty
			// password gives EMPTYPASSWORD, and only then is the stored file loaded. A result set
			// earlier in this chain is never overwritten.
			CertificateValidationResult result = new CertificateValidationResult();
			result.IsValid = false;
			var certFileName = leCertFileName.Text.Trim();
			if (string.IsNullOrEmpty(certFileName))
			{
				result.ValidationResult = CertificateValidationResultEnum.CERTFILEMISSING;
			}
			else
			{
				var password = leKeyPassword.Text.Trim();
				if (string.IsNullOrEmpty(password))
				{
					result.ValidationResult = CertificateValidationResultEnum.EMPTYPASSWORD;
				}
				else
				{
					// This is preset so that a missing IDCertFileName attribute, an unknown ID, or
					// a file without data all report the file as missing.
					result.ValidationResult = CertificateValidationResultEnum.CERTFILEMISSING;
					string cntIDStr = _eetProvider.GetAttr("IDCertFileName");
					if (!string.IsNullOrEmpty(cntIDStr))
					{
						var file = sqlFileSystem.GetFileByID(cntIDStr);
						if (file != null && file.DataAssigned)
						{
							string message;
							// The message out value is discarded here. Only the returned result is
							// shown.
							result = validateCertificate(password, file.Data, out message);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Every mode other than Always maps to index 0, including Nothing, and the combo is then
		/// disabled.
		/// </summary>
		private int getComboCancelModeIndex(EnumEetCancelOrderMode cancelMode)
		{
			if (cancelMode == EnumEetCancelOrderMode.ALWAYS)
				return 1;
			else
				return 0;
		}

		/// <summary>
		/// Index 0 means current central-bank rates, index 1 means rates from the currency table.
		/// getUseFreshRatesByRateModeCombo is its inverse.
		/// </summary>
		private int getRateModeComboIndexByUseFreshRates(bool useFreshRates)
		{
			// The combo items are listed in the designer in this same order, so index 0 and 1 line
			// up with the two strings.
			int idx = 0;//"aktuální kurzy ČNB";
			if (!useFreshRates)
				idx = 1;//"zadané v číselníku měn";
			return idx;
		}

		private bool getUseFreshRatesByRateModeCombo()
		{
			// Index 0 means fresh rates. Any other index, including -1 when nothing is selected,
			// gives false.
			return cbCurrencyRateMode.SelectedIndex == 0;
		}


		/// <summary>
		/// The list holds Country objects, and this handler supplies their Name as the displayed
		/// text. Values of any other type are shown unchanged.
		/// </summary>
		private void clCountries_Format(object sender, ListControlConvertEventArgs e)
		{
			if (e.Value is Country)
			{
				e.Value = (e.Value as Country).Name;
			}
		}

		private void clPayments_Format(object sender, ListControlConvertEventArgs e)
		{
			if (e.Value is PaymentMethod)
			{
				e.Value = (e.Value as PaymentMethod).Name;
			}
		}

		/// <summary>
		/// Any edit marks the form dirty and hides an earlier test result, because that result no
		/// longer matches the settings.
		/// </summary>
		private void DataChanged()
		{
			// While locked, nothing happens: the Save button, the test flag and the warnings stay
			// as LoadSettings left them.
			if (!eventsLocked())
			{
				this.btnSaveChanges.Enabled = true;
				_wasSentTestMessage = false;
				UpdateWarnings();
			}
		}


		/// <summary>
		/// The enabled state follows the checkbox even during loading. Only the provider write and
		/// dirty marking depend on the lock.
		/// </summary>
		private void chkActive_CheckedChanged(object sender, EventArgs e)
		{
			gbRegParams.Enabled = chkActive.Checked;
			chkTestMode.Enabled = chkActive.Checked;

			if (!eventsLocked())
				_eetProvider.Active = chkActive.Checked;

			DataChanged();
		}

		/// <summary>
		/// DataChanged is called regardless of the lock, because it checks the lock itself.
		/// </summary>
		private void chkTestMode_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
				_eetProvider.SetMerchantAttr("TestMode", chkTestMode.Checked);

			DataChanged();
		}

		/// <summary>
		/// The certificate is rechecked because validateCertificate compares leDIC with the DIC
		/// taken from the certificate subject.
		/// </summary>
		private void leDIC_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("DIC", leDIC.Text);
				loadAndShowCertificateState();
				DataChanged();
			}
		}

		private void leDicPover_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("DIC_POVER", leDicPover.Text);
				DataChanged();
			}
		}

		private void leIDProvozovna_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("ID_Provozovna", leIDProvozovna.Text);
				DataChanged();
			}
		}

		private void lePokladna_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("Pokladna", lePokladna.Text);
				DataChanged();
			}
		}

		/// <summary>
		/// The password is stored encrypted. The certificate is rechecked because the password
		/// decides whether the stored file can be opened.
		/// </summary>
		private void leKeyPassword_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetEncryptedMerchantAttr("KeyPassword", leKeyPassword.Text);
				loadAndShowCertificateState();
				DataChanged();
			}
		}

		/// <summary>
		/// This field is read-only in the designer, so this handler runs when
		/// btnSelectCertFile_Click or LoadSettings sets the text.
		/// </summary>
		private void leCertFileName_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("CertFileName", leCertFileName.Text);
				DataChanged();
			}
		}

		private void chkForAllCountries_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.ForAllCountries = chkForAllCountries.Checked;
				DataChanged();
			}

			// The enabled state is set outside the lock check, so loading also disables the
			// country list when all countries are covered.
			pnlCountriesMain.Enabled = !chkForAllCountries.Checked;
		}

		/// <summary>
		/// ItemCheck fires before the check state changes, so e.NewValue holds the new value.
		/// Reading GetItemChecked here would return the old one.
		/// </summary>
		private void clPayments_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (!eventsLocked())
			{
				// Example: unchecking a row gives e.NewValue Unchecked, and
				// SetPaymentMethodAllowed receives false for that method.
				PaymentMethod pm = clPayments.Items[e.Index] as PaymentMethod;
				_eetProvider.SetPaymentMethodAllowed(pm, e.NewValue == CheckState.Checked);
				DataChanged();
			}
		}

		private void clCountries_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (!eventsLocked())
			{
				Country c = clCountries.Items[e.Index] as Country;
				_eetProvider.SetCountryAllowed(c, e.NewValue == CheckState.Checked);
				DataChanged();
			}
		}

		/// <summary>
		/// The save is forced, so no confirmation is asked.
		/// </summary>
		private void btnSaveChanges_Click(object sender, EventArgs e)
		{
			SaveSettings(true);
		}

		private void btnShowPassword_Click(object sender, EventArgs e)
		{
			// The character 0 means no masking character, so the password is shown in plain text.
			// The icon switches to the opposite action.
			if (this.leKeyPassword.PasswordChar == '*')
			{
				this.leKeyPassword.PasswordChar = Convert.ToChar(0);
				this.btnShowPassword.Image = Resources.hide_password_16x16;
			}
			else
			{
				this.leKeyPassword.PasswordChar = '*';
				this.btnShowPassword.Image = Resources.show_password_16x16;
			}
		}

		/// <summary>
		/// Example: the text "a.cz\r\nb.cz, c.cz" is stored as "a.cz;b.cz;c.cz". Empty entries from
		/// blank lines are dropped.
		/// </summary>
		private void tbExceptDomains_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				string exceptDomains = tbExceptDomains.Text;

				string[] arrExceptDmns = exceptDomains.Split(new char[] { '\r', '\n', ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

				string ser = string.Join(";", arrExceptDmns);
				_eetProvider.SetMerchantAttr("ExceptDomains", ser);
				DataChanged();
			}
		}

		/// <summary>
		/// Same splitting and ';' joining as the except list, but stored under AllowedDomains.
		/// </summary>
		private void tbSelectedDomains_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				string allowedDomains = tbSelectedDomains.Text;

				string[] arrAllowedDmns = allowedDomains.Split(new char[] { '\r', '\n', ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

				string ser = string.Join(";", arrAllowedDmns);
				_eetProvider.SetMerchantAttr("AllowedDomains", ser);
				DataChanged();
			}
		}

		/// <summary>
		/// Both radio handlers fire on every switch, once for the button being unchecked and once
		/// for the one checked. Each writes a consistent DomainsRange value, so the second write
		/// only confirms the first.
		/// </summary>
		private void rbForAllDomains_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				if (rbForAllDomains.Checked)
					_eetProvider.SetMerchantAttr("DomainsRange", "ALL");
				else
					_eetProvider.SetMerchantAttr("DomainsRange", "SELECTED");
				DataChanged();
			}

			var forAll = rbForAllDomains.Checked;
			domainsRangeUpdated(forAll);
		}

		/// <summary>
		/// All-domains mode enables the exceptions list and its subdomain checkbox. Selected mode
		/// enables the allowed list and its checkbox. In either mode the other pair is disabled.
		/// </summary>
		private void domainsRangeUpdated(bool forAll)
		{
			bool forSelected = !forAll;

			tbSelectedDomains.Enabled = forSelected;
			chkIncludeSubdomains.Enabled = forSelected;

			tbExceptDomains.Enabled = !forSelected;
			chkExcludeSubdomains.Enabled = !forSelected;
		}

		private void rbForSelectedDomains_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				if (rbForSelectedDomains.Checked)
					_eetProvider.SetMerchantAttr("DomainsRange", "SELECTED");
				else
					_eetProvider.SetMerchantAttr("DomainsRange", "ALL");

				DataChanged();
			}
			domainsRangeUpdated(!rbForSelectedDomains.Checked);
		}

		/// <summary>
		/// The attribute name for this checkbox is ExceptForSubDomains. For chkIncludeSubdomains it
		/// is AllowedForSubDomains. Both default to true on load.
		/// </summary>
		private void chkExcludeSubdomains_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("ExceptForSubDomains", chkExcludeSubdomains.Checked);
				DataChanged();
			}
		}

		private void chkIncludeSubdomains_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("AllowedForSubDomains", chkIncludeSubdomains.Checked);
				DataChanged();
			}

		}

		/// <summary>
		/// Replaces any stored certificate. The old database file is deleted first, then the chosen
		/// file is stored under a name with the current date appended. Example: "firma.p12" becomes
		/// "firma_05-03-2025.p12".
		/// </summary>
		private void btnSelectCertFile_Click(object sender, EventArgs e)
		{
			// The dialog is not disposed here, and choosing nothing leaves the stored certificate
			// unchanged.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Soubory certifikátu (*.p12, *.pfx)|*.p12;*.pfx|Všechny soubory (*.*)|*.*";
			var dr = dlg.ShowDialog();
			// Only a confirming result continues. Cancel returns without touching the file system
			// or the provider.
			if (dr == DialogResult.OK || dr == DialogResult.Yes)
			{
				string cntIDStr = _eetProvider.GetAttr("IDCertFileName");
				SQLFile cert;

				if (!string.IsNullOrEmpty(cntIDStr))
				{
					// The old file is deleted only when the stored ID still resolves. An unknown
					// ID is simply replaced by the new one below.
					cert = sqlFileSystem.GetFileByID(cntIDStr);
					if (cert != null) // jinak se soubor odkaze nově
					{
						sqlFileSystem.DeleteFile(cert.ID.ToString());
						cntIDStr = string.Empty;
					}
				}

				string fileFullName = dlg.FileName;
				string fname = Path.GetFileNameWithoutExtension(fileFullName);
				// The date is formatted as day-month-year with dashes, placed before the
				// extension.
				fname += "_" + string.Format("{0:dd-MM-yyyy}", DateTime.Now);
				string ext = Path.GetExtension(fileFullName);
				string dot = "";
				// Path.GetExtension already includes the dot. This only guards an extension
				// without one.
				if (!string.IsNullOrEmpty(ext) && !ext.StartsWith("."))
					dot = ".";
				fname += dot + ext;

				// The original directory is recorded with the file in the database. The bytes
				// themselves are read from disk into the file by AssignDataFromFile.
				string dir = Path.GetDirectoryName(fileFullName);
				cert = sqlFileSystem.CreateFile(fname, ext, dir, SQLLevels.SQLLevelEET,
					_eetProvider.IDEETProvider, _eetProvider.IDEETProvider);

				cert.AssignDataFromFile(fileFullName);

				// The new file ID is stored, so getSavedCertificateState finds this file the next
				// time settings load.
				_eetProvider.SetMerchantAttr("IDCertFileName", cert.ID.ToString());
				_eetProvider.CertChanged = DateTime.Now;

				// leCertFileName is read-only, so its TextChanged handler is the only path that
				// stores CertFileName.
				leCertFileName.Text = fname;

				// Validates the file on disk just picked. A valid result also records its expiry
				// in ISO "s" format.
				ReloadCertificateState(fileFullName);

				DataChanged();
			}
		}

		/// <summary>
		/// The password used is the one currently in leKeyPassword. An invalid result leaves
		/// CertificateValidTo unchanged.
		/// </summary>
		private void ReloadCertificateState(string fileName)
		{
			var result = validateCertificate(fileName);
			if (result.IsValid)
			{
				_eetProvider.SetMerchantAttr("CertificateValidTo", result.ValidTo.ToString("s"));
			}
			showCertificateState(result);
		}

		/// <summary>
		/// Localized keys are built from enum names, for example "Certificate.CERTFILEMISSING".
		/// Only the valid branch without warnings has built-in fallback text.
		/// </summary>
		private void showCertificateState(CertificateValidationResult result)
		{
			if (result.IsValid)
			{
				this.lblCertificateState.Text = getText("Certificate.IsValid");
				this.pbCertificateState.Image = Resources.ok_green_16x16; //valid;
				if (result.IsWarning)
				{
					this.pbCertificateState.Image = Resources.Warning;
					if (result.ValidationResult == CertificateValidationResultEnum.EXPIRESSOON)
					{
						// The localized format receives ValidTo as {0}.
						lblCertificateState.Text = string.Format(getText("Certificate.IsValid.ExpiresSoon"), result.ValidTo);
					}
					else
					{
						// Example: DICMISMATCH looks up "Certificate.IsValid.DICMISMATCH". If that
						// key gives empty text, the label keeps the general valid text set above.
						var msg = getText("Certificate.IsValid." + result.ValidationResult.ToString());
						if (!string.IsNullOrEmpty(msg))
							lblCertificateState.Text = msg;
					}
				}
				else
				{
					var msg = getText("Certificate.IsValid.Period");
					if (!string.IsNullOrEmpty(msg))
						msg = string.Format(msg, result.ValidSince, result.ValidTo);
					else
						msg = lblCertificateState.Text + "\r\n" + result.ValidSince.ToString("G") + " – " + result.ValidTo.ToString("G");
					lblCertificateState.Text = msg;
				}
			}
			else
			{
				var msg = getText("Certificate." + result.ValidationResult.ToString());
				// For this result the format gets ValidSince as {0} and ValidTo as {1}. Other
				// invalid results show the looked-up text unchanged.
				if (result.ValidationResult == CertificateValidationResultEnum.OUTOFVALIDPERIOD)
					msg = string.Format(msg, result.ValidSince, result.ValidTo);
				lblCertificateState.Text = msg;
				this.pbCertificateState.Image = Resources.exclamation;
			}
			// Both controls start hidden in the designer, and the first call to this method
			// reveals them.
			this.pbCertificateState.Visible = true;
			this.lblCertificateState.Visible = true;
		}


		/// <summary>
		/// Validates whether certificate file has valid content and password
		/// </summary>
		/// <param name="fileName">Certificate file name to validate</param>
		/// <returns></returns>
		private CertificateValidationResult validateCertificate(string fileName)
		{
			// The password comes from leKeyPassword, not from the stored attribute, so it reflects
			// what the user typed.
			CertificateValidationResult result = new CertificateValidationResult();
			result.IsValid = false;

			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				result.ValidationResult = CertificateValidationResultEnum.CERTFILEMISSING;
				return result;
			}

			string message = string.Empty;

			var password = this.leKeyPassword.Text.Trim();

			if (string.IsNullOrEmpty(password))
			{
				result.ValidationResult = CertificateValidationResultEnum.EMPTYPASSWORD;
				return result;
			}

			// Reading the file can throw IOException, which the CryptographicException handler in
			// the overload does not catch.
			byte[] certBytes = File.ReadAllBytes(fileName);
			return validateCertificate(password, certBytes, out message);
		}


		/// <summary>
		/// Validates whether certificate file has valid content and password
		/// </summary>
		/// <param name="password">Certificate password</param>
		/// <param name="certBytes">File with certificate content</param>
		/// <param name="message"></param>
		/// <returns></returns>
		private CertificateValidationResult validateCertificate(string password, byte[] certBytes, out string message)
		{
			// CERTFILECORRUPT is preset so that loadP12 returning null, meaning no certificate
			// with a private key, reports a corrupt file.
			message = string.Empty;

			CertificateValidationResult result = new CertificateValidationResult();
			result.IsValid = false;
			result.ValidationResult = CertificateValidationResultEnum.CERTFILECORRUPT;

			X509Certificate2 cert = null;
			try
			{
				cert = loadP12(certBytes, password);
				if (cert == null)
					return result;

				result.ValidTo = cert.NotAfter;
				result.ValidSince = cert.NotBefore;

				// The check uses local time, matching the local NotBefore/NotAfter values of
				// X509Certificate2.
				if (result.ValidTo < DateTime.Now || result.ValidSince > DateTime.Now)
				{
					result.ValidationResult = CertificateValidationResultEnum.OUTOFVALIDPERIOD;
					result.IsValid = false;
					return result;
				}
				else
				{
					result.IsValid = true;
					result.ValidationResult = CertificateValidationResultEnum.VALID;

					// Warns when fewer than 7 days of validity remain.
					if (result.ValidTo < DateTime.Now.AddDays(7))
					{
						result.IsWarning = true;
						result.ValidationResult = CertificateValidationResultEnum.EXPIRESSOON;
					}
				}

				//check DIC
				if (!string.IsNullOrEmpty(leDIC.Text.Trim()))
				{
					var dic = getDicFromCertificate(cert);
					// An empty DIC from the certificate is never reported as a mismatch.
					if (!string.IsNullOrEmpty(dic) && dic != leDIC.Text.Trim())
					{
						result.IsWarning = true;
						result.ValidationResult = CertificateValidationResultEnum.DICMISMATCH; //"Hodnota zadaného DIČ se neshoduje s DIČ v certifikátu.";
					}
				}
			}
			catch (CryptographicException ce)
			{
				message = ce.Message;
				result.IsValid = false;
				// A wrong password is recognised only from the exception text. The check covers
				// both Czech and English wording, so the result depends on the OS language.
				if (message.ToLower().Contains("heslo") ||
					message.ToLower().Contains("password"))
				{
					result.ValidationResult = CertificateValidationResultEnum.INVALIDPASSWORD; // "Nesprávné heslo k certifikátu.";
				}
				else
					result.ValidationResult = CertificateValidationResultEnum.CERTFILECORRUPT; //"Soubor certifikátu je poškozen nebo ve špatném formátu.";

				// Callers in this file discard message, so this replacement text is not shown
				// anywhere in this control.
				if (message.ToLower().Contains("heslo není správné"))
				{
					message = "Nesprávné heslo k certifikátu.";
				}
			}
			return result;
		}

		/// <summary>
		/// Gets DIC number from certificate.
		/// </summary>
		/// <param name="cert">Certificate</param>
		/// <returns></returns>
		private string getDicFromCertificate(X509Certificate2 cert)
		{
			// Prefers the formatted distinguished name and uses Subject only when that is empty.
			string sd = string.Empty;
			if (cert.SubjectName != null)
				sd = cert.SubjectName.Name;
			if (string.IsNullOrEmpty(sd))
				sd = cert.Subject;
			// Splits on spaces and commas and returns the first token that starts with "CN=".
			// Example: "CN=CZ12345678, O=Shop" gives "CZ12345678". A common name that contains a
			// space yields only its first word.
			foreach (var nd in sd.Split(new char[] { ' ', ',' }))
			{
				if (nd.StartsWith("CN="))
				{
					return nd.Substring(3);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Loads X509 certificate from P12 file with specified password
		/// </summary>
		/// <param name="p12data"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private X509Certificate2 loadP12(byte[] p12data, string password)
		{
			// Import throws CryptographicException when the password is wrong or the data is not a
			// valid container. validateCertificate catches that exception.
			X509Certificate2Collection certs = new X509Certificate2Collection();

			certs.Import(p12data, password, X509KeyStorageFlags.Exportable);

			// The first certificate that has a private key is returned. Other certificates in the
			// container, such as chain entries, are skipped.
			foreach (X509Certificate2 cert in certs)
			{
				if (cert.HasPrivateKey)
				{
					return cert;
				}
			}
			return null;
		}

		/// <summary>
		/// The mask is stored as typed. isValidMaskaUctenky checks it only when UpdateWarnings
		/// runs.
		/// </summary>
		private void leDocNumMask_TextChanged(object sender, EventArgs e)
		{
			if (!eventsLocked())
			{
				_eetProvider.SetMerchantAttr("Maska_IDUctenky", leDocNumMask.Text);
				DataChanged();
			}
		}

		#endregion private methods ..........................................................

		/// <summary>
		/// Shared by all timeout menu items. The Tag holds the minutes as a string. A missing Tag
		/// means 15, and an unparsable Tag gives 0.
		/// </summary>
		private void tsTemTimeout5_Click(object sender, EventArgs e)
		{
			// Every designer timeout item sets Tag to a string, for example "120", so the int
			// branch is taken only if Tag is set to an int elsewhere.
			var mi = sender as ToolStripMenuItem;
			int minutes = 15;
			if (mi.Tag != null && mi.Tag is int)
			{
				minutes = (int)mi.Tag;
			}
			else if (mi.Tag != null)
			{
				int.TryParse(mi.Tag.ToString(), out minutes);
			}

			try
			{
				// Integer division. Example: Tag "2280" gives 38 hours, and "240" gives 4.
				int hrs = minutes / 60;
				string fmt = "Jste si jisti, že si přejete pozastavit odesílání hlášení EET na {0} minut?\n" +
					"Neúspěšná hlášení se budou řadit do fronty a po uplynutí nastavené doby by se měla odeslat."; //minutes
				string fmt1 = "Jste si jisti, že si přejete pozastavit odesílání hlášení EET na {0} hodin?\n" +
					"Neúspěšná hlášení se budou řadit do fronty a po uplynutí nastavené doby by se měla odeslat."; //hours

				string msg = string.Format(fmt, minutes);

				// The hours text is used only above one hour. 60 minutes shows "60 minut", 120
				// shows "2 hodin", and a remainder such as 90 would be rounded down.
				if (hrs > 1)
					msg = string.Format(fmt1, hrs);


				string title = "Simulace nedostupnosti systému EET";

				var dr = StandardHTMLDialog.Show(title, msg, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dr != DialogResult.Yes)
					return;

				// Login and the call run inside the try, so a failed login also ends in the error
				// dialog.
				var service = loginToDashboardService();

				// The end time is computed locally before the call and is shown only in the
				// confirmation text.
				DateTime end = DateTime.Now.AddMinutes(minutes);
				// The reason text sent to the service includes the local time in short "g" format.
				service.EETSetTempInactiveMode(minutes, "Testovani z Manageru, " + DateTime.Now.ToString("g"));

				StandardHTMLDialog.Show("Odesílání hlášení pozastaveno",
					"Hlášení se do systému EET nebudou odesílat až do " + end.ToString("g"),
					MessageBoxButtons.OK, MessageBoxIcon.Stop);

			}
			catch (Exception ex)
			{
				StandardHTMLDialog.Show("Chyba", "Při nastavení dočasné nedostupnosti serveru došlo k chybě: " + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Each call opens a new session with its own cookie container. SimpleLogin has to run
		/// first so later calls carry the session cookie.
		/// </summary>
		private static DashBoardServices loginToDashboardService()
		{
			// Credentials and the nest ID come from ShopInfo. The service URL is resolved by name
			// through getWebServiceUrl.
			string user = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
			string password = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
			string nest = InstanceInfo.Infrastructure.ShopInfo.NestID;


			DashBoardServices service = new DashBoardServices();
			service.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");
			service.CookieContainer = new CookieContainer();

			service.SimpleLogin(user, password, nest);

			return service;
		}

		private void tsMenuResetWarnings_Click(object sender, EventArgs e)
		{
			// The confirmation uses HTML markup, which StandardHTMLDialog renders. Only OK
			// continues to the service call.
			string title = "Potvrďte resetování varovných hlášení";
			string msg = "<b>Při dalším zjištěném problému vyřizování fronty EET odeslat ihned varovné hlášení.</b>\n" +
				"\nPokud se při kontrole vyřizování fronty zjistí problém, posílá se poprvé email obchodníkovi." +
				"\nPři další kontrole, nedošlo-li ke změně stavu, se <b>opakované hlášení neposílá po dobu 12 hodin</b>.";
			var dr = StandardHTMLDialog.Show(title, msg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

			if (dr == System.Windows.Forms.DialogResult.OK)
			{
				try
				{
					// A failed login or call is reported in a dialog and does not reach the
					// caller.
					var service = loginToDashboardService();
					service.EETResetQueueWarnings();
				}
				catch (Exception ex)
				{
					StandardHTMLDialog.Show("Chyba", "Při resetování varovných hlášení došlo k chybě: " + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
		}

		private void leWarningEmail_TextChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;
			// The trimmed address is stored, while the text box keeps whatever the user typed.
			_eetProvider.SetMerchantAttr("WarningEmail", leWarningEmail.Text.Trim());
			DataChanged();
		}

		/// <summary>
		/// The combo's enabled state follows the checkbox even while events are locked.
		/// </summary>
		private void chkSendCancelRecord_CheckedChanged(object sender, EventArgs e)
		{
			this.cbCancelMode.Enabled = this.chkSendCancelRecord.Checked;

			if (eventsLocked())
				return;

			// The mode is derived from both the checkbox and the combo, so checking the box stores
			// the combo's current choice.
			EnumEetCancelOrderMode mode = getCancelOrderMode();
			_eetProvider.SetMerchantAttr("CancelOrderMode", mode.ToString());

			DataChanged();
		}

		/// <summary>
		/// Combo index 0 means IfNotFinished and 1 means Always. A cleared checkbox always means
		/// Nothing, whatever the combo shows.
		/// </summary>
		private EnumEetCancelOrderMode getCancelOrderMode()
		{
			// Example: the box is checked but the combo index is -1. No case matches, so NEVER is
			// returned.
			EnumEetCancelOrderMode res = EnumEetCancelOrderMode.NEVER;
			if (chkSendCancelRecord.Checked)
			{
				switch (cbCancelMode.SelectedIndex)
				{
					case 0: res = EnumEetCancelOrderMode.UNFINISHEDPAYMENT; break;
					case 1: res = EnumEetCancelOrderMode.ALWAYS; break;
				}
			}
			return res;
		}


		private void cbCancelMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			EnumEetCancelOrderMode mode = getCancelOrderMode();
			// The combo handler and the checkbox handler store the same attribute through
			// getCancelOrderMode, so both paths stay consistent.
			_eetProvider.SetMerchantAttr("CancelOrderMode", mode.ToString());

			DataChanged();
		}

		private void chkCancelRequestOnPaymentChange_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			// The flag is taken from rbPayChangeAlways, the same as in both radio handlers below.
			bool mode = rbPayChangeAlways.Checked;
			_eetProvider.SetMerchantAttr("PaymentChange.AlwaysCancelLastTransfer", mode);

			DataChanged();
		}

		private void cbCurrencyRateMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			// Index 0 stores true. Any other index stores false.
			bool mode = getUseFreshRatesByRateModeCombo();
			_eetProvider.SetMerchantAttr("UseActualAndFreshCurrencyRate", mode);

			DataChanged();
		}

		private void chkRecalcCurrencyOnCancel_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			bool mode = chkRecalcCurrencyOnCancel.Checked;
			_eetProvider.SetMerchantAttr("UseFreshRateWhenCancelPaidOrder", mode);

			DataChanged();
		}

		/// <summary>
		/// Only one message is shown at a time, chosen by priority. Inactive comes first, then the
		/// result of a recent test message, then missing data, then field checks in form order. The
		/// ";WarningNotSend" suffix adds a second localized line, split on ';' by showWarnings and
		/// showInfos.
		/// </summary>
		private void UpdateWarnings()
		{
			// The panel is cleared first, because showInfos and showOKInfo add entries without
			// clearing.
			clearWarnings();
			string keySendNotSend = string.Empty;
			// The suffix is appended only to the deactivated, test-mode and active messages.
			// Validation warnings never carry it.
			if (_eetProvider.ChangedAndNotSend || _eetProvider.GetTotalSaveState() == EnumSaveState.InfrastructureNotSent)
				keySendNotSend = ";WarningNotSend";

			if (!chkActive.Checked)
			{
				showWarnings("warningDeactivated" + keySendNotSend, false);
				return;
			}

			// A test result is shown only until the next edit, because DataChanged clears
			// _wasSentTestMessage.
			if (_wasSentTestMessage)
			{
				if (_testMessagePassed)
				{
					string key = "warningTestPassed";
					if (chkTestMode.Checked)
						key += ".TestMode";
					showOKInfo(key);
				}
				else
					showWarning("warningTestFailed", _testMessageError, true);

				return;
			}
			// Missing required fields are reported before any format check, so an empty DIC gives
			// the missing-data warning and not the invalid-DIC warning.
			if (checkMissingData())
			{
				showWarning("warningMissingRegData", true);
			}
			else
			{
				string value = leDIC.Text.Trim();
				if (!isDicValid(value))
				{
					showWarning("warningInvalidDic", true);
				}
				else
				{
					value = leDicPover.Text.Trim();
					// The DIČ pověřujícího field is optional. It is validated only when filled.
					if (!string.IsNullOrEmpty(value) && !isDicValid(value))
					{
						showWarning("warningInvalidDicPover", true);
					}
					else
					{
						// kontrola maximalni delky a rozsahu znaku !!!
						string value2 = leIDProvozovna.Text.Trim();
						if (!isValidIDProvozovny(value2))
						{
							showWarning("warningInvalidIDProvozovny", true);
						}
						else
						{
							// kontrola maximalni delky a rozsahu znaku !!!
							string value3 = lePokladna.Text.Trim();
							if (!isValidIDPokladny(value3))
							{
								showWarning("warningInvalidIDPokladny", true);
							}
							else
							{
								// ocekava se mozna i vicenasobna maska s elementy {xxx}
								// musi vracet string s maximalni delkou 20 znaku.
								// kontrola maximalni delky a rozsahu znaku !!!

								string value4 = leDocNumMask.Text.Trim();
								string maskErr;

								if (!isValidMaskaUctenky(value4, out maskErr))
								{
									showWarning("warningInvalidMask", maskErr, true);
								}
								else if (chkTestMode.Checked)
								{
									// Test mode uses a normal, not strong, warning, and this is
									// reached only when every field check has passed.
									showWarnings("warningTestMode"+keySendNotSend, false);
								}
								else
									showInfos("warningActive" + keySendNotSend);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only DIC, certificate file name, establishment ID, password and register ID are
		/// required. DIČ pověřujícího and the mask are not checked here.
		/// </summary>
		private bool checkMissingData()
		{
			if (string.IsNullOrEmpty(leDIC.Text.Trim()))
				return true;
			if (string.IsNullOrEmpty(leCertFileName.Text.Trim()))
				return true;
			if (string.IsNullOrEmpty(leIDProvozovna.Text.Trim()))
				return true;
			if (string.IsNullOrEmpty(leKeyPassword.Text.Trim()))
				return true;
			if (string.IsNullOrEmpty(lePokladna.Text.Trim()))
				return true;
			return false;
		}




		private bool isDicValid(string text)
		{
			// Must be "CZ" followed by 8 to 10 digits. No trimming is done here, so callers trim
			// first.
			Regex r = new Regex("^CZ[0-9]{8,10}$");
			return r.IsMatch(text);
		}
		private bool isValidIDProvozovny(string text)
		{
			// A positive integer of 1 to 6 digits with no leading zero, so 1 to 999999.
			Regex r = new Regex("^[1-9][0-9]{0,5}$");
			return r.IsMatch(text);
		}
		private bool isValidIDPokladny(string text)
		{
			// 1 to 20 characters: letters, digits, space and . , : ; / # - _
			Regex r = new Regex("^[0-9a-zA-Z\\.,:;/#\\-_ ]{1,20}$");
			return r.IsMatch(text);
		}

		// ocekava se mozna i vicenasobna maska s elementy {xxx}
		// musi vracet string s maximalni delkou 20 znaku.
		private bool isValidMaskaUctenky(string mask, out string msg)
		{
			msg = string.Empty;

			try
			{
				// The mask is expanded with the sample number 1000 and must meet the register ID
				// rule of at most 20 allowed characters. Example: an empty mask expands to "1000",
				// which passes.
				string res = FormatWithMask(1000, mask);
				Regex r = new Regex("^[0-9a-zA-Z\\.,:;/#\\-_ ]{1,20}$");
				return r.IsMatch(res);
			}
			catch (FormatException fe)
			{
				msg = fe.Message;
				return false;
			}
		}

		/// <summary>
		/// Expands a receipt-number mask by replacing each {token} with its value and copying the
		/// literal text between tokens. With no tokens, or when the result is empty, the number is
		/// appended to the whole mask instead. Example: mask "A{yy}-{0000}" with number 1000 gives
		/// "A25-1000" in 2025; mask "ABC" gives "ABC1000".
		/// </summary>
		private string FormatWithMask(int idUctenky, string mask)
		{
			// Example: mask "R{0}/" with 1000. The literal "R" is copied, token "0" becomes
			// "1000", and the trailing "/" is copied, giving "R1000/".
			string res = string.Empty;
			int idx0 = mask.IndexOf('{');
			int idxWriteFrom = 0;
			string s;
			while (idx0 >= 0)
			{
				// Copies the literal text between the previous write position and the current '{'.
				s = mask.Substring(idxWriteFrom, idx0 - idxWriteFrom);
				res += s;
				int idx1 = mask.IndexOf('}', idx0 + 1);
				// An unmatched '{' skips this branch, so the brace itself is dropped and scanning
				// resumes after it.
				if (idx1 > 0)
				{
					string member = mask.Substring(idx0 + 1, idx1 - idx0 - 1);
					res += getValueForMask(member, idUctenky);
					// Moving idx0 to the closing brace makes the next literal run start right
					// after '}'.
					idx0 = idx1;
				}
				// After a token, writing resumes just past '}'. After an unmatched '{', it resumes
				// just past that brace.
				idxWriteFrom = idx0 + 1;
				idx0 = mask.IndexOf('{', idx0 + 1);
			}
			if (idxWriteFrom < mask.Length)
			{
				// This is the length of the trailing literal after the last token, or of the whole
				// mask when there was none.
				int jjj = mask.Length - idxWriteFrom;
				if (jjj > 0)
				{
					s = mask.Substring(idxWriteFrom, jjj);
					res += s;
				}
			}

			// A mask made only of literal text would otherwise never show the receipt number, so
			// the number is appended.
			if (res == mask || res == string.Empty)
				res = mask + idUctenky.ToString();

			return res;
		}

		/// <summary>
		/// Maps one mask token to its text for the given receipt number. Any token not listed
		/// throws FormatException, and isValidMaskaUctenky shows that message to the user.
		/// </summary>
		private string getValueForMask(string id, int idUctenky)
		{
			// A FormatException from here leaves FormatWithMask and is caught in
			// isValidMaskaUctenky, whose message then appears in the warning.
			string valueFromEntry = string.Empty;

			//special case
			if (id == "0")
			{
				valueFromEntry = idUctenky.ToString();
				return valueFromEntry;
			}

			// Only runs of four or more zeros become a zero-padded format. Example: "0000" with 7
			// gives "0007". Tokens "00" and "000" fall through to the switch and are rejected.
			if (id.StartsWith("0000") && id == new string('0', id.Length))
			{
				string fmt = "{0:" + id + "}";
				valueFromEntry = string.Format(fmt, idUctenky);
				return valueFromEntry;
			}

			// Tokens of underscores followed by one final zero pad with spaces to the token's
			// length. Example: "___0" with 7 gives "   7".
			if (id.StartsWith("_"))
			{
				// Example: the token "_" builds the pattern "0", which does not match, so it falls
				// through to the switch and is rejected as unknown.
				string cnt = new string('_', id.Length - 1);

				cnt += "0";
				if (id == cnt)
				{
					valueFromEntry = idUctenky.ToString();
					valueFromEntry = valueFromEntry.PadLeft(id.Length, ' ');
					return valueFromEntry;
				}
			}

			// Tokens are lower-cased before matching, so "DD" and "YYYY" work too. Both "mm" and
			// "MM" give the month, not minutes.
			switch (id.ToLower())
			{
				case "dd":
					valueFromEntry = string.Format("{0:dd}", DateTime.Now);
					break;
				case "mm":
					valueFromEntry = string.Format("{0:MM}", DateTime.Now);
					break;
				case "yy":
					valueFromEntry = string.Format("{0:yy}", DateTime.Now);
					break;
				case "yyyy":
					valueFromEntry = string.Format("{0:yyyy}", DateTime.Now);
					break;
				case "date":
					// Short date and time use the current culture, so their length and separators
					// depend on the machine's locale. These characters can then fail the
					// receipt-id pattern.
					valueFromEntry = DateTime.Now.ToShortDateString();
					break;
				case "time":
					valueFromEntry = DateTime.Now.ToShortTimeString();
					break;
				default:
					throw new FormatException("Maska obsahuje neznámou značku {" + id + "}");
			}
			return valueFromEntry;
		}

		private void showWarnings(string keys, bool strong)
		{
			// Example: "warningActive;WarningNotSend" becomes two keys, and each key gives one
			// localized line.
			string[] res = keys.Split(new char[] { ';' });
			showWarnings(res, strong);
		}
		private void showWarnings(string[] keys, bool strong)
		{
			string text = getWarningText(keys);
			showWarningText(text, strong);
		}

		private void showWarning(string key, bool strong)
		{
			string text = getText(key);
			showWarningText(text, strong);
		}

		/// <summary>
		/// Appends the extra text on a new line, such as the service error or the mask error. It is
		/// skipped when empty.
		/// </summary>
		private void showWarning(string key, string addMessage, bool strong)
		{
			string text = getText(key);
			if (!string.IsNullOrEmpty(addMessage))
			{
				text = text + "\r\n" + addMessage;
			}
			showWarningText(text, strong);
		}

		/// <summary>
		/// Each key adds one localized line and its own line break, so the text always ends with a
		/// line break.
		/// </summary>
		private string getWarningText(string[] keys)
		{
			string text = string.Empty;
			foreach (var k in keys)
			{
				text += getText(k) + "\r\n";
			}
			return text;
		}

		/// <summary>
		/// Clears the panel before adding, so the panel holds only this one warning.
		/// </summary>
		private void showWarningText(string text, bool strong)
		{
			warningPanel1.ClearAll();
			if (strong)
				warningPanel1.AddStrongWarning(text);
			else
				warningPanel1.AddWarning(text);

		}

		private void clearWarnings()
		{
			warningPanel1.ClearAll();
		}

		private void showInfos(string keys)
		{
			showInfos(keys.Split(new char[] { ';' }));
		}
		/// <summary>
		/// Adds an info entry without clearing. UpdateWarnings has already cleared the panel before
		/// calling this.
		/// </summary>
		private void showInfos(string[] keys)
		{
			string text = getWarningText(keys);
			warningPanel1.AddInfo(text);
		}
		private void showInfo(string key)
		{
			string text = getText(key);
			warningPanel1.AddInfo(text);
		}
		/// <summary>
		/// Shown for a passed test, with a key suffix of ".TestMode" when test mode is on.
		/// </summary>
		private void showOKInfo(string key)
		{
			string text = getText(key);
			warningPanel1.AddOKInfo(text);
		}

		private void rbPayChangeOnCancel_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			// Both radio buttons store the same single flag taken from rbPayChangeAlways, so it
			// does not matter which handler fires.
			bool mode = rbPayChangeAlways.Checked;
			_eetProvider.SetMerchantAttr("PaymentChange.AlwaysCancelLastTransfer", mode);

			DataChanged();
		}

		private void rbPayChangeAlways_CheckedChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			bool mode = rbPayChangeAlways.Checked;
			_eetProvider.SetMerchantAttr("PaymentChange.AlwaysCancelLastTransfer", mode);

			DataChanged();
		}

		/// <summary>
		/// Acceptance is stored both in local form settings, which control the panel, and as a
		/// timestamp provider attribute, which is saved with the settings.
		/// </summary>
		private void pnlResponsibility_OnActionButtonClick(object sender, GUI.Components.WarningButtonEventArgs e)
		{
			// Both texts are localized. The dialog then decides whether acceptance is recorded.
			string msg = getText("msgAcceptingResponsibility");
			string title = getText("captionAccepting");

			var dr = StandardHTMLDialog.Show(title, msg, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
			if (dr == DialogResult.Yes)
			{
				// Uses the same null owner, section and key that LoadSettings reads, so the panel
				// stays hidden on the next load.
				InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, "EETSettings", "EET_ResponsibilityAccepted", true);
				this.pnlResponsibility.Hide();
				// The timestamp is written with DateTime.ToString() in the current culture.
				// DataChanged enables Save so it is stored.
				_eetProvider.SetMerchantAttr("ResponsibilityAccepted", DateTime.Now.ToString());
				DataChanged();
			}
		}

		/// <summary>
		/// Revalidates when the field loses focus, which also covers the case where events were
		/// locked during typing.
		/// </summary>
		private void leKeyPassword_Leave(object sender, EventArgs e)
		{
			loadAndShowCertificateState();
		}

		private void chkUseVatRatesByValues_CheckedChanged(object sender, EventArgs e)
		{
			// The enabled state follows the checkbox even while locked. showOptions relies on this
			// when it calls the handler directly.
			var mode = this.chkUseVatRatesByValues.Checked;
			this.numVATRate1.Enabled = mode;
			this.numVATRate2.Enabled = mode;
			this.numVATRate3.Enabled = mode;

			if (eventsLocked())
				return;

			_eetProvider.SetMerchantAttr("UseVatRatesByValues", chkUseVatRatesByValues.Checked);
			DataChanged();
		}

		private void numVATRate1_ValueChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			// Saved with at most two decimals, for example 21.50 becomes "21.5". "0.##" uses the
			// current culture's decimal separator.
			_eetProvider.SetMerchantAttr("VATRate1", this.numVATRate1.Value.ToString("0.##"));
			DataChanged();
		}

		private void numVATRate2_ValueChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			// Same two-decimal format as VATRate1, stored under VATRate2.
			_eetProvider.SetMerchantAttr("VATRate2", this.numVATRate2.Value.ToString("0.##"));
			DataChanged();
		}

		private void numVATRate3_ValueChanged(object sender, EventArgs e)
		{
			if (eventsLocked())
				return;

			// Stored under VATRate3. On load, asDecimal falls back to 10 when it is missing.
			_eetProvider.SetMerchantAttr("VATRate3", this.numVATRate3.Value.ToString("0.##"));
			DataChanged();
		}
		/// <summary>
		/// IsWarning can be true together with IsValid. The dates are set only once the certificate
		/// has loaded.
		/// </summary>
		private class CertificateValidationResult
		{
			/// <summary>
			/// IsValid and IsWarning can both be true. ValidationResult then names the warning,
			/// either EXPIRESSOON or DICMISMATCH.
			/// </summary>
			public bool IsValid;
			public bool IsWarning;
			public CertificateValidationResultEnum ValidationResult;
			public DateTime ValidTo;
			public DateTime ValidSince;
		}

		/// <summary>
		/// The member names are used in localization keys such as "Certificate.INVALIDPASSWORD", so
		/// renaming a member changes which text is shown.
		/// </summary>
		private enum CertificateValidationResultEnum
		{
			VALID,
			EMPTYPASSWORD,
			INVALIDPASSWORD,
			CERTFILEMISSING,
			CERTFILECORRUPT,
			OUTOFVALIDPERIOD,
			EXPIRESSOON,
			DICMISMATCH
		}

		#region Component Designer generated code

		/// <summary>
		/// Holds designer components such as the numeric fields, and is disposed together with the
		/// control.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer values such as rbForAllDomains.Checked and numVATRate1.Value are assigned
		/// before their handlers are attached. Their handlers therefore do not run during
		/// construction, before any provider exists.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CZEETControl));
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.gbRegParams = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.lblCertificateState = new System.Windows.Forms.Label();
			this.pbCertificateState = new System.Windows.Forms.PictureBox();
			this.btnShowPassword = new System.Windows.Forms.Button();
			this.btnSelectCertFile = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.leKeyPassword = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.leCertFileName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.leDocNumMask = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.lePokladna = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.leIDProvozovna = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.leDicPover = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.leDIC = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.lblCertSubTitle = new System.Windows.Forms.Label();
			this.lblRegParamsSubtitle = new System.Windows.Forms.Label();
			this.gpRegParamsTitle = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.hlpRegParams = new System.Windows.Forms.PictureBox();
			this.chkTestMode = new System.Windows.Forms.CheckBox();
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.tpPayments = new System.Windows.Forms.TabPage();
			this.pnlPayments = new System.Windows.Forms.Panel();
			this.lblSelectPayments = new System.Windows.Forms.Label();
			this.clPayments = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
			this.tpCountries = new System.Windows.Forms.TabPage();
			this.pnlCountriesMain = new System.Windows.Forms.Panel();
			this.lblSelectedCountries = new System.Windows.Forms.Label();
			this.clCountries = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
			this.pnlCountriesTop = new System.Windows.Forms.Panel();
			this.chkForAllCountries = new System.Windows.Forms.CheckBox();
			this.tpDomains = new System.Windows.Forms.TabPage();
			this.chkIncludeSubdomains = new System.Windows.Forms.CheckBox();
			this.chkExcludeSubdomains = new System.Windows.Forms.CheckBox();
			this.lblSelectDomains = new System.Windows.Forms.Label();
			this.tbSelectedDomains = new System.Windows.Forms.TextBox();
			this.tbExceptDomains = new System.Windows.Forms.TextBox();
			this.rbForSelectedDomains = new System.Windows.Forms.RadioButton();
			this.rbForAllDomains = new System.Windows.Forms.RadioButton();
			this.tpOptions = new System.Windows.Forms.TabPage();
			this.numVATRate3 = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
			this.numVATRate2 = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
			this.numVATRate1 = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
			this.pnlCaptionVatRates = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.chkUseVatRatesByValues = new System.Windows.Forms.CheckBox();
			this.lblSendCancelOnPaymentChange = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.rbPayChangeOnCancel = new System.Windows.Forms.RadioButton();
			this.rbPayChangeAlways = new System.Windows.Forms.RadioButton();
			this.lblWarningEmailRemark = new System.Windows.Forms.Label();
			this.lblCurrencyUsage = new System.Windows.Forms.Label();
			this.pnlCaptionForeignCurrencies = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pnlCaptionCancels = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pnlCaptionWarnings = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.chkRecalcCurrencyOnCancel = new System.Windows.Forms.CheckBox();
			this.chkSendCancelRecord = new System.Windows.Forms.CheckBox();
			this.cbCurrencyRateMode = new Quaretix.InShop.Designer.GUI.Components.AVComboBox();
			this.cbCancelMode = new Quaretix.InShop.Designer.GUI.Components.AVComboBox();
			this.leWarningEmail = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.warningPanel1 = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
			this.pnlResponsibility = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
			this.pnTopSeparator = new System.Windows.Forms.Panel();
			this.pnlDescription = new System.Windows.Forms.Panel();
			this.lblTabDesc = new System.Windows.Forms.Label();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnSaveChanges = new System.Windows.Forms.ToolStripButton();
			this.tsBtnTesting = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsSimulateTempTimeout = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout5 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout15 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout30 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout1Hour = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout2Hours = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout4Hours = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout8Hours = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout24Hours = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTemTimeout38Hours = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuResetWarnings = new System.Windows.Forms.ToolStripMenuItem();
			this.tpMain = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
			this.lblSubtitle = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.gbRegParams.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbCertificateState)).BeginInit();
			this.gpRegParamsTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.hlpRegParams)).BeginInit();
			this.tpPayments.SuspendLayout();
			this.pnlPayments.SuspendLayout();
			this.tpCountries.SuspendLayout();
			this.pnlCountriesMain.SuspendLayout();
			this.pnlCountriesTop.SuspendLayout();
			this.tpDomains.SuspendLayout();
			this.tpOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numVATRate3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numVATRate2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numVATRate1)).BeginInit();
			this.pnlCaptionVatRates.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.panel3.SuspendLayout();
			this.pnlCaptionForeignCurrencies.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.pnlCaptionCancels.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.pnlCaptionWarnings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.pnlDescription.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.tpMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.warningPanel1);
			this.panel1.Controls.Add(this.pnlResponsibility);
			this.panel1.Controls.Add(this.pnTopSeparator);
			this.panel1.Controls.Add(this.pnlDescription);
			this.panel1.Controls.Add(this.toolStrip1);
			this.panel1.Controls.Add(this.tpMain);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(698, 737);
			this.panel1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tabControl1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 240);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(698, 497);
			this.panel2.TabIndex = 22;
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tpGeneral);
			this.tabControl1.Controls.Add(this.tpPayments);
			this.tabControl1.Controls.Add(this.tpCountries);
			this.tabControl1.Controls.Add(this.tpDomains);
			this.tabControl1.Controls.Add(this.tpOptions);
			this.tabControl1.Location = new System.Drawing.Point(17, 21);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(662, 460);
			this.tabControl1.TabIndex = 0;
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.gbRegParams);
			this.tpGeneral.Controls.Add(this.chkTestMode);
			this.tpGeneral.Controls.Add(this.chkActive);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tpGeneral.Size = new System.Drawing.Size(654, 434);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "Základní nastavení";
			this.tpGeneral.UseVisualStyleBackColor = true;
			// 
			// gbRegParams
			// 
			this.gbRegParams.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.gbRegParams.BackgroundImageEnabled = false;
			this.gbRegParams.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.gbRegParams.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.gbRegParams.Controls.Add(this.lblCertificateState);
			this.gbRegParams.Controls.Add(this.pbCertificateState);
			this.gbRegParams.Controls.Add(this.btnShowPassword);
			this.gbRegParams.Controls.Add(this.btnSelectCertFile);
			this.gbRegParams.Controls.Add(this.label1);
			this.gbRegParams.Controls.Add(this.leKeyPassword);
			this.gbRegParams.Controls.Add(this.leCertFileName);
			this.gbRegParams.Controls.Add(this.leDocNumMask);
			this.gbRegParams.Controls.Add(this.lePokladna);
			this.gbRegParams.Controls.Add(this.leIDProvozovna);
			this.gbRegParams.Controls.Add(this.leDicPover);
			this.gbRegParams.Controls.Add(this.leDIC);
			this.gbRegParams.Controls.Add(this.lblCertSubTitle);
			this.gbRegParams.Controls.Add(this.lblRegParamsSubtitle);
			this.gbRegParams.Controls.Add(this.gpRegParamsTitle);
			this.gbRegParams.DoubleBufferedEnabled = true;
			this.gbRegParams.DrawBottomLine = true;
			this.gbRegParams.DrawGradient = false;
			this.gbRegParams.DrawLeftLine = true;
			this.gbRegParams.DrawRightLine = true;
			this.gbRegParams.DrawTopLine = false;
			this.gbRegParams.FrameBottomColor = System.Drawing.SystemColors.ControlLight;
			this.gbRegParams.FrameLeftColor = System.Drawing.SystemColors.ControlLight;
			this.gbRegParams.FrameRightColor = System.Drawing.SystemColors.ControlLight;
			this.gbRegParams.FrameTopColor = System.Drawing.SystemColors.ControlLight;
			this.gbRegParams.GradientAngle = 90F;
			this.gbRegParams.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
			this.gbRegParams.Image = null;
			this.gbRegParams.ImageXPos = 4;
			this.gbRegParams.ImageYPos = 3;
			this.gbRegParams.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gbRegParams.Location = new System.Drawing.Point(28, 67);
			this.gbRegParams.Margin = new System.Windows.Forms.Padding(0);
			this.gbRegParams.Name = "gbRegParams";
			this.gbRegParams.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.gbRegParams.Size = new System.Drawing.Size(582, 289);
			this.gbRegParams.TabIndex = 6;
			this.gbRegParams.Text = " ";
			this.gbRegParams.TextMargin = new System.Windows.Forms.Padding(0);
			this.gbRegParams.ThemesEnabled = false;
			this.gbRegParams.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// lblCertificateState
			// 
			this.lblCertificateState.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCertificateState.Location = new System.Drawing.Point(317, 248);
			this.lblCertificateState.Name = "lblCertificateState";
			this.lblCertificateState.Size = new System.Drawing.Size(262, 41);
			this.lblCertificateState.TabIndex = 33;
			this.lblCertificateState.Text = "Chybí soubor certifikátu";
			this.lblCertificateState.Visible = false;
			// 
			// pbCertificateState
			// 
			this.pbCertificateState.Location = new System.Drawing.Point(298, 245);
			this.pbCertificateState.Name = "pbCertificateState";
			this.pbCertificateState.Size = new System.Drawing.Size(18, 18);
			this.pbCertificateState.TabIndex = 32;
			this.pbCertificateState.TabStop = false;
			this.pbCertificateState.Visible = false;
			// 
			// btnShowPassword
			// 
			this.btnShowPassword.Image = Quaretix.InShop.Designer.Modules.EETSettings.Properties.Resources.show_password_16x16;
			this.btnShowPassword.Location = new System.Drawing.Point(258, 243);
			this.btnShowPassword.Name = "btnShowPassword";
			this.btnShowPassword.Size = new System.Drawing.Size(25, 23);
			this.btnShowPassword.TabIndex = 24;
			this.btnShowPassword.UseVisualStyleBackColor = true;
			this.btnShowPassword.Click += new System.EventHandler(this.btnShowPassword_Click);
			// 
			// btnSelectCertFile
			// 
			this.btnSelectCertFile.Location = new System.Drawing.Point(517, 207);
			this.btnSelectCertFile.Name = "btnSelectCertFile";
			this.btnSelectCertFile.Size = new System.Drawing.Size(25, 23);
			this.btnSelectCertFile.TabIndex = 24;
			this.btnSelectCertFile.Text = "...";
			this.btnSelectCertFile.UseVisualStyleBackColor = true;
			this.btnSelectCertFile.Click += new System.EventHandler(this.btnSelectCertFile_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(314, 82);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(63, 13);
			this.label1.TabIndex = 23;
			this.label1.Text = "(nepovinné)";
			// 
			// leKeyPassword
			// 
			this.leKeyPassword.AcceptsReturn = true;
			this.leKeyPassword.AcceptsTab = true;
			this.leKeyPassword.EmptyText = "";
			this.leKeyPassword.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leKeyPassword.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leKeyPassword.LabelSpacing = 6;
			this.leKeyPassword.LabelText = "Heslo k certifikátu:";
			this.leKeyPassword.Location = new System.Drawing.Point(113, 245);
			this.leKeyPassword.Name = "leKeyPassword";
			this.leKeyPassword.PasswordChar = '*';
			this.leKeyPassword.Size = new System.Drawing.Size(144, 20);
			this.leKeyPassword.TabIndex = 16;
			this.leKeyPassword.TextChanged += new System.EventHandler(this.leKeyPassword_TextChanged);
			this.leKeyPassword.Leave += new System.EventHandler(this.leKeyPassword_Leave);
			// 
			// leCertFileName
			// 
			this.leCertFileName.AcceptsReturn = true;
			this.leCertFileName.AcceptsTab = true;
			this.leCertFileName.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.leCertFileName.EmptyText = "";
			this.leCertFileName.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leCertFileName.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leCertFileName.LabelSpacing = 6;
			this.leCertFileName.LabelText = "Soubor certifikátu:";
			this.leCertFileName.Location = new System.Drawing.Point(113, 209);
			this.leCertFileName.Name = "leCertFileName";
			this.leCertFileName.ReadOnly = true;
			this.leCertFileName.Size = new System.Drawing.Size(398, 20);
			this.leCertFileName.TabIndex = 16;
			this.leCertFileName.TextChanged += new System.EventHandler(this.leCertFileName_TextChanged);
			// 
			// leDocNumMask
			// 
			this.leDocNumMask.AcceptsReturn = true;
			this.leDocNumMask.AcceptsTab = true;
			this.leDocNumMask.EmptyText = "";
			this.leDocNumMask.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leDocNumMask.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leDocNumMask.LabelSpacing = 6;
			this.leDocNumMask.LabelText = "Maska čísla účtenky:";
			this.leDocNumMask.Location = new System.Drawing.Point(405, 136);
			this.leDocNumMask.Name = "leDocNumMask";
			this.leDocNumMask.Size = new System.Drawing.Size(159, 20);
			this.leDocNumMask.TabIndex = 16;
			this.leDocNumMask.TextChanged += new System.EventHandler(this.leDocNumMask_TextChanged);
			// 
			// lePokladna
			// 
			this.lePokladna.AcceptsReturn = true;
			this.lePokladna.AcceptsTab = true;
			this.lePokladna.EmptyText = "";
			this.lePokladna.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.lePokladna.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.lePokladna.LabelSpacing = 6;
			this.lePokladna.LabelText = "ID pokladny:";
			this.lePokladna.Location = new System.Drawing.Point(113, 136);
			this.lePokladna.Name = "lePokladna";
			this.lePokladna.Size = new System.Drawing.Size(159, 20);
			this.lePokladna.TabIndex = 16;
			this.lePokladna.TextChanged += new System.EventHandler(this.lePokladna_TextChanged);
			// 
			// leIDProvozovna
			// 
			this.leIDProvozovna.AcceptsReturn = true;
			this.leIDProvozovna.AcceptsTab = true;
			this.leIDProvozovna.EmptyText = "";
			this.leIDProvozovna.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leIDProvozovna.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leIDProvozovna.LabelSpacing = 6;
			this.leIDProvozovna.LabelText = "ID provozovny:";
			this.leIDProvozovna.Location = new System.Drawing.Point(113, 97);
			this.leIDProvozovna.Name = "leIDProvozovna";
			this.leIDProvozovna.Size = new System.Drawing.Size(159, 20);
			this.leIDProvozovna.TabIndex = 16;
			this.leIDProvozovna.TextChanged += new System.EventHandler(this.leIDProvozovna_TextChanged);
			// 
			// leDicPover
			// 
			this.leDicPover.AcceptsReturn = true;
			this.leDicPover.AcceptsTab = true;
			this.leDicPover.EmptyText = "";
			this.leDicPover.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leDicPover.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leDicPover.LabelSpacing = 6;
			this.leDicPover.LabelText = "DIČ pověřujícího:";
			this.leDicPover.Location = new System.Drawing.Point(405, 59);
			this.leDicPover.Name = "leDicPover";
			this.leDicPover.Size = new System.Drawing.Size(159, 20);
			this.leDicPover.TabIndex = 16;
			this.leDicPover.TextChanged += new System.EventHandler(this.leDicPover_TextChanged);
			// 
			// leDIC
			// 
			this.leDIC.AcceptsReturn = true;
			this.leDIC.AcceptsTab = true;
			this.leDIC.EmptyText = "";
			this.leDIC.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leDIC.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leDIC.LabelSpacing = 6;
			this.leDIC.LabelText = "DIČ:";
			this.leDIC.Location = new System.Drawing.Point(113, 59);
			this.leDIC.Name = "leDIC";
			this.leDIC.Size = new System.Drawing.Size(159, 20);
			this.leDIC.TabIndex = 16;
			this.leDIC.TextChanged += new System.EventHandler(this.leDIC_TextChanged);
			// 
			// lblCertSubTitle
			// 
			this.lblCertSubTitle.AutoSize = true;
			this.lblCertSubTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCertSubTitle.Location = new System.Drawing.Point(15, 184);
			this.lblCertSubTitle.Name = "lblCertSubTitle";
			this.lblCertSubTitle.Size = new System.Drawing.Size(403, 13);
			this.lblCertSubTitle.TabIndex = 14;
			this.lblCertSubTitle.Text = "Zadejte soubor certifikátu a heslo získané při registraci v systému EET";
			// 
			// lblRegParamsSubtitle
			// 
			this.lblRegParamsSubtitle.AutoSize = true;
			this.lblRegParamsSubtitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblRegParamsSubtitle.Location = new System.Drawing.Point(15, 29);
			this.lblRegParamsSubtitle.Name = "lblRegParamsSubtitle";
			this.lblRegParamsSubtitle.Size = new System.Drawing.Size(394, 13);
			this.lblRegParamsSubtitle.TabIndex = 14;
			this.lblRegParamsSubtitle.Text = "Zadejte údaje použité k registraci pokladního zařízení v systému EET";
			// 
			// gpRegParamsTitle
			// 
			this.gpRegParamsTitle.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.gpRegParamsTitle.BackgroundImageEnabled = false;
			this.gpRegParamsTitle.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.gpRegParamsTitle.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpRegParamsTitle.Controls.Add(this.hlpRegParams);
			this.gpRegParamsTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpRegParamsTitle.DoubleBufferedEnabled = true;
			this.gpRegParamsTitle.DrawBottomLine = true;
			this.gpRegParamsTitle.DrawGradient = true;
			this.gpRegParamsTitle.DrawLeftLine = true;
			this.gpRegParamsTitle.DrawRightLine = false;
			this.gpRegParamsTitle.DrawTopLine = false;
			this.gpRegParamsTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpRegParamsTitle.FrameBottomColor = System.Drawing.SystemColors.ControlLight;
			this.gpRegParamsTitle.FrameLeftColor = System.Drawing.SystemColors.ControlLight;
			this.gpRegParamsTitle.FrameRightColor = System.Drawing.Color.Gray;
			this.gpRegParamsTitle.FrameTopColor = System.Drawing.Color.Gray;
			this.gpRegParamsTitle.GradientAngle = 0F;
			this.gpRegParamsTitle.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpRegParamsTitle.Image = null;
			this.gpRegParamsTitle.ImageXPos = 1;
			this.gpRegParamsTitle.ImageYPos = 0;
			this.gpRegParamsTitle.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpRegParamsTitle.Location = new System.Drawing.Point(0, 1);
			this.gpRegParamsTitle.Margin = new System.Windows.Forms.Padding(1);
			this.gpRegParamsTitle.Name = "gpRegParamsTitle";
			this.gpRegParamsTitle.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.gpRegParamsTitle.Size = new System.Drawing.Size(582, 16);
			this.gpRegParamsTitle.TabIndex = 15;
			this.gpRegParamsTitle.Text = "Registrační údaje";
			this.gpRegParamsTitle.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpRegParamsTitle.ThemesEnabled = false;
			this.gpRegParamsTitle.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// hlpRegParams
			// 
			this.hlpRegParams.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.hlpRegParams.Image = ((System.Drawing.Image)(resources.GetObject("hlpRegParams.Image")));
			this.hlpRegParams.Location = new System.Drawing.Point(567, 1);
			this.hlpRegParams.Margin = new System.Windows.Forms.Padding(0);
			this.hlpRegParams.Name = "hlpRegParams";
			this.hlpRegParams.Size = new System.Drawing.Size(14, 14);
			this.hlpRegParams.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.hlpRegParams.TabIndex = 13;
			this.hlpRegParams.TabStop = false;
			this.hlpRegParams.Visible = false;
			// 
			// chkTestMode
			// 
			this.chkTestMode.AutoSize = true;
			this.chkTestMode.Location = new System.Drawing.Point(362, 25);
			this.chkTestMode.Name = "chkTestMode";
			this.chkTestMode.Size = new System.Drawing.Size(101, 17);
			this.chkTestMode.TabIndex = 0;
			this.chkTestMode.Text = "Ověřovací mód";
			this.chkTestMode.UseVisualStyleBackColor = true;
			this.chkTestMode.CheckedChanged += new System.EventHandler(this.chkTestMode_CheckedChanged);
			// 
			// chkActive
			// 
			this.chkActive.AutoSize = true;
			this.chkActive.Location = new System.Drawing.Point(32, 25);
			this.chkActive.Name = "chkActive";
			this.chkActive.Size = new System.Drawing.Size(157, 17);
			this.chkActive.TabIndex = 0;
			this.chkActive.Text = "Hlásit tržby do systému EET";
			this.chkActive.UseVisualStyleBackColor = true;
			this.chkActive.CheckedChanged += new System.EventHandler(this.chkActive_CheckedChanged);
			// 
			// tpPayments
			// 
			this.tpPayments.Controls.Add(this.pnlPayments);
			this.tpPayments.Location = new System.Drawing.Point(4, 22);
			this.tpPayments.Name = "tpPayments";
			this.tpPayments.Padding = new System.Windows.Forms.Padding(3);
			this.tpPayments.Size = new System.Drawing.Size(654, 434);
			this.tpPayments.TabIndex = 1;
			this.tpPayments.Text = "Platební metody";
			this.tpPayments.UseVisualStyleBackColor = true;
			// 
			// pnlPayments
			// 
			this.pnlPayments.Controls.Add(this.lblSelectPayments);
			this.pnlPayments.Controls.Add(this.clPayments);
			this.pnlPayments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPayments.Location = new System.Drawing.Point(3, 3);
			this.pnlPayments.Name = "pnlPayments";
			this.pnlPayments.Size = new System.Drawing.Size(648, 428);
			this.pnlPayments.TabIndex = 0;
			// 
			// lblSelectPayments
			// 
			this.lblSelectPayments.AutoSize = true;
			this.lblSelectPayments.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblSelectPayments.Location = new System.Drawing.Point(37, 19);
			this.lblSelectPayments.Name = "lblSelectPayments";
			this.lblSelectPayments.Size = new System.Drawing.Size(315, 13);
			this.lblSelectPayments.TabIndex = 16;
			this.lblSelectPayments.Text = "Zvolte, které platební metody podléhají povinnosti EET";
			// 
			// clPayments
			// 
			this.clPayments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.clPayments.FormattingEnabled = true;
			this.clPayments.HighlightedItem = -1;
			this.clPayments.HightlightEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.clPayments.HightlightFontStyle = System.Drawing.FontStyle.Bold;
			this.clPayments.HightlightStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.clPayments.Location = new System.Drawing.Point(40, 44);
			this.clPayments.Name = "clPayments";
			this.clPayments.SetCheckOnClickDisabled = false;
			this.clPayments.Size = new System.Drawing.Size(563, 319);
			this.clPayments.TabIndex = 0;
			this.clPayments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clPayments_ItemCheck);
			this.clPayments.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.clPayments_Format);
			// 
			// tpCountries
			// 
			this.tpCountries.Controls.Add(this.pnlCountriesMain);
			this.tpCountries.Controls.Add(this.pnlCountriesTop);
			this.tpCountries.Location = new System.Drawing.Point(4, 22);
			this.tpCountries.Name = "tpCountries";
			this.tpCountries.Padding = new System.Windows.Forms.Padding(3);
			this.tpCountries.Size = new System.Drawing.Size(654, 434);
			this.tpCountries.TabIndex = 2;
			this.tpCountries.Text = "Země";
			this.tpCountries.UseVisualStyleBackColor = true;
			// 
			// pnlCountriesMain
			// 
			this.pnlCountriesMain.Controls.Add(this.lblSelectedCountries);
			this.pnlCountriesMain.Controls.Add(this.clCountries);
			this.pnlCountriesMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlCountriesMain.Location = new System.Drawing.Point(3, 64);
			this.pnlCountriesMain.Name = "pnlCountriesMain";
			this.pnlCountriesMain.Size = new System.Drawing.Size(648, 367);
			this.pnlCountriesMain.TabIndex = 1;
			// 
			// lblSelectedCountries
			// 
			this.lblSelectedCountries.AutoSize = true;
			this.lblSelectedCountries.Location = new System.Drawing.Point(40, 18);
			this.lblSelectedCountries.Name = "lblSelectedCountries";
			this.lblSelectedCountries.Size = new System.Drawing.Size(250, 13);
			this.lblSelectedCountries.TabIndex = 2;
			this.lblSelectedCountries.Text = "Hlásit do EET jen při prodeji do následujících zemí:";
			// 
			// clCountries
			// 
			this.clCountries.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.clCountries.FormattingEnabled = true;
			this.clCountries.HighlightedItem = -1;
			this.clCountries.HightlightEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.clCountries.HightlightFontStyle = System.Drawing.FontStyle.Bold;
			this.clCountries.HightlightStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.clCountries.Location = new System.Drawing.Point(43, 41);
			this.clCountries.MultiColumn = true;
			this.clCountries.Name = "clCountries";
			this.clCountries.SetCheckOnClickDisabled = false;
			this.clCountries.Size = new System.Drawing.Size(563, 289);
			this.clCountries.TabIndex = 1;
			this.clCountries.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clCountries_ItemCheck);
			this.clCountries.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.clCountries_Format);
			// 
			// pnlCountriesTop
			// 
			this.pnlCountriesTop.Controls.Add(this.chkForAllCountries);
			this.pnlCountriesTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCountriesTop.Location = new System.Drawing.Point(3, 3);
			this.pnlCountriesTop.Name = "pnlCountriesTop";
			this.pnlCountriesTop.Size = new System.Drawing.Size(648, 61);
			this.pnlCountriesTop.TabIndex = 0;
			// 
			// chkForAllCountries
			// 
			this.chkForAllCountries.AutoSize = true;
			this.chkForAllCountries.Location = new System.Drawing.Point(28, 28);
			this.chkForAllCountries.Name = "chkForAllCountries";
			this.chkForAllCountries.Size = new System.Drawing.Size(229, 17);
			this.chkForAllCountries.TabIndex = 1;
			this.chkForAllCountries.Text = "Použít vždy bez ohledu na zemi zákazníka";
			this.chkForAllCountries.UseVisualStyleBackColor = true;
			this.chkForAllCountries.CheckedChanged += new System.EventHandler(this.chkForAllCountries_CheckedChanged);
			// 
			// tpDomains
			// 
			this.tpDomains.Controls.Add(this.chkIncludeSubdomains);
			this.tpDomains.Controls.Add(this.chkExcludeSubdomains);
			this.tpDomains.Controls.Add(this.lblSelectDomains);
			this.tpDomains.Controls.Add(this.tbSelectedDomains);
			this.tpDomains.Controls.Add(this.tbExceptDomains);
			this.tpDomains.Controls.Add(this.rbForSelectedDomains);
			this.tpDomains.Controls.Add(this.rbForAllDomains);
			this.tpDomains.Location = new System.Drawing.Point(4, 22);
			this.tpDomains.Name = "tpDomains";
			this.tpDomains.Padding = new System.Windows.Forms.Padding(3);
			this.tpDomains.Size = new System.Drawing.Size(654, 434);
			this.tpDomains.TabIndex = 3;
			this.tpDomains.Text = "Pro domény";
			this.tpDomains.UseVisualStyleBackColor = true;
			// 
			// chkIncludeSubdomains
			// 
			this.chkIncludeSubdomains.AutoSize = true;
			this.chkIncludeSubdomains.Location = new System.Drawing.Point(380, 242);
			this.chkIncludeSubdomains.Name = "chkIncludeSubdomains";
			this.chkIncludeSubdomains.Size = new System.Drawing.Size(216, 17);
			this.chkIncludeSubdomains.TabIndex = 16;
			this.chkIncludeSubdomains.Text = "Používat i na doménách vyšších úrovní";
			this.chkIncludeSubdomains.UseVisualStyleBackColor = true;
			this.chkIncludeSubdomains.CheckedChanged += new System.EventHandler(this.chkIncludeSubdomains_CheckedChanged);
			// 
			// chkExcludeSubdomains
			// 
			this.chkExcludeSubdomains.AutoSize = true;
			this.chkExcludeSubdomains.Location = new System.Drawing.Point(380, 85);
			this.chkExcludeSubdomains.Name = "chkExcludeSubdomains";
			this.chkExcludeSubdomains.Size = new System.Drawing.Size(241, 17);
			this.chkExcludeSubdomains.TabIndex = 16;
			this.chkExcludeSubdomains.Text = "Nepoužívat ani na doménách vyšších úrovní";
			this.chkExcludeSubdomains.UseVisualStyleBackColor = true;
			this.chkExcludeSubdomains.CheckedChanged += new System.EventHandler(this.chkExcludeSubdomains_CheckedChanged);
			// 
			// lblSelectDomains
			// 
			this.lblSelectDomains.AutoSize = true;
			this.lblSelectDomains.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblSelectDomains.Location = new System.Drawing.Point(30, 27);
			this.lblSelectDomains.Name = "lblSelectDomains";
			this.lblSelectDomains.Size = new System.Drawing.Size(298, 13);
			this.lblSelectDomains.TabIndex = 15;
			this.lblSelectDomains.Text = "Zvolte, na kterých doménách má být EET používáno";
			// 
			// tbSelectedDomains
			// 
			this.tbSelectedDomains.Location = new System.Drawing.Point(66, 242);
			this.tbSelectedDomains.Multiline = true;
			this.tbSelectedDomains.Name = "tbSelectedDomains";
			this.tbSelectedDomains.Size = new System.Drawing.Size(308, 104);
			this.tbSelectedDomains.TabIndex = 2;
			this.tbSelectedDomains.TextChanged += new System.EventHandler(this.tbSelectedDomains_TextChanged);
			// 
			// tbExceptDomains
			// 
			this.tbExceptDomains.Location = new System.Drawing.Point(66, 83);
			this.tbExceptDomains.Multiline = true;
			this.tbExceptDomains.Name = "tbExceptDomains";
			this.tbExceptDomains.Size = new System.Drawing.Size(308, 104);
			this.tbExceptDomains.TabIndex = 2;
			this.tbExceptDomains.TextChanged += new System.EventHandler(this.tbExceptDomains_TextChanged);
			// 
			// rbForSelectedDomains
			// 
			this.rbForSelectedDomains.AutoSize = true;
			this.rbForSelectedDomains.Location = new System.Drawing.Point(48, 216);
			this.rbForSelectedDomains.Name = "rbForSelectedDomains";
			this.rbForSelectedDomains.Size = new System.Drawing.Size(169, 17);
			this.rbForSelectedDomains.TabIndex = 1;
			this.rbForSelectedDomains.Text = "Jen pro níže uvedené domény";
			this.rbForSelectedDomains.UseVisualStyleBackColor = true;
			this.rbForSelectedDomains.CheckedChanged += new System.EventHandler(this.rbForSelectedDomains_CheckedChanged);
			// 
			// rbForAllDomains
			// 
			this.rbForAllDomains.AutoSize = true;
			this.rbForAllDomains.Checked = true;
			this.rbForAllDomains.Location = new System.Drawing.Point(48, 58);
			this.rbForAllDomains.Name = "rbForAllDomains";
			this.rbForAllDomains.Size = new System.Drawing.Size(221, 17);
			this.rbForAllDomains.TabIndex = 0;
			this.rbForAllDomains.TabStop = true;
			this.rbForAllDomains.Text = "Všechny domény, kromě níže uvedených";
			this.rbForAllDomains.UseVisualStyleBackColor = true;
			this.rbForAllDomains.CheckedChanged += new System.EventHandler(this.rbForAllDomains_CheckedChanged);
			// 
			// tpOptions
			// 
			this.tpOptions.Controls.Add(this.numVATRate3);
			this.tpOptions.Controls.Add(this.numVATRate2);
			this.tpOptions.Controls.Add(this.numVATRate1);
			this.tpOptions.Controls.Add(this.pnlCaptionVatRates);
			this.tpOptions.Controls.Add(this.chkUseVatRatesByValues);
			this.tpOptions.Controls.Add(this.lblSendCancelOnPaymentChange);
			this.tpOptions.Controls.Add(this.panel3);
			this.tpOptions.Controls.Add(this.lblWarningEmailRemark);
			this.tpOptions.Controls.Add(this.lblCurrencyUsage);
			this.tpOptions.Controls.Add(this.pnlCaptionForeignCurrencies);
			this.tpOptions.Controls.Add(this.pnlCaptionCancels);
			this.tpOptions.Controls.Add(this.pnlCaptionWarnings);
			this.tpOptions.Controls.Add(this.chkRecalcCurrencyOnCancel);
			this.tpOptions.Controls.Add(this.chkSendCancelRecord);
			this.tpOptions.Controls.Add(this.cbCurrencyRateMode);
			this.tpOptions.Controls.Add(this.cbCancelMode);
			this.tpOptions.Controls.Add(this.leWarningEmail);
			this.tpOptions.Location = new System.Drawing.Point(4, 22);
			this.tpOptions.Name = "tpOptions";
			this.tpOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tpOptions.Size = new System.Drawing.Size(654, 434);
			this.tpOptions.TabIndex = 4;
			this.tpOptions.Text = "Možnosti";
			this.tpOptions.UseVisualStyleBackColor = true;
			// 
			// numVATRate3
			// 
			this.numVATRate3.Location = new System.Drawing.Point(404, 393);
			this.numVATRate3.Name = "numVATRate3";
			this.numVATRate3.Size = new System.Drawing.Size(59, 20);
			this.numVATRate3.TabIndex = 27;
			this.numVATRate3.ValueChanged += new System.EventHandler(this.numVATRate3_ValueChanged);
			// 
			// numVATRate2
			// 
			this.numVATRate2.Location = new System.Drawing.Point(339, 393);
			this.numVATRate2.Name = "numVATRate2";
			this.numVATRate2.Size = new System.Drawing.Size(59, 20);
			this.numVATRate2.TabIndex = 27;
			this.numVATRate2.ValueChanged += new System.EventHandler(this.numVATRate2_ValueChanged);
			// 
			// numVATRate1
			// 
			this.numVATRate1.Location = new System.Drawing.Point(274, 393);
			this.numVATRate1.Name = "numVATRate1";
			this.numVATRate1.Size = new System.Drawing.Size(59, 20);
			this.numVATRate1.TabIndex = 27;
			this.numVATRate1.Value = new decimal(new int[] {
			21,
			0,
			0,
			0});
			this.numVATRate1.ValueChanged += new System.EventHandler(this.numVATRate1_ValueChanged);
			// 
			// pnlCaptionVatRates
			// 
			this.pnlCaptionVatRates.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.pnlCaptionVatRates.BackgroundImageEnabled = false;
			this.pnlCaptionVatRates.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.pnlCaptionVatRates.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionVatRates.Controls.Add(this.pictureBox4);
			this.pnlCaptionVatRates.DoubleBufferedEnabled = true;
			this.pnlCaptionVatRates.DrawBottomLine = true;
			this.pnlCaptionVatRates.DrawGradient = true;
			this.pnlCaptionVatRates.DrawLeftLine = true;
			this.pnlCaptionVatRates.DrawRightLine = false;
			this.pnlCaptionVatRates.DrawTopLine = false;
			this.pnlCaptionVatRates.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.pnlCaptionVatRates.FrameBottomColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionVatRates.FrameLeftColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionVatRates.FrameRightColor = System.Drawing.Color.Gray;
			this.pnlCaptionVatRates.FrameTopColor = System.Drawing.Color.Gray;
			this.pnlCaptionVatRates.GradientAngle = 0F;
			this.pnlCaptionVatRates.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.pnlCaptionVatRates.Image = null;
			this.pnlCaptionVatRates.ImageXPos = 1;
			this.pnlCaptionVatRates.ImageYPos = 0;
			this.pnlCaptionVatRates.InnerMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionVatRates.Location = new System.Drawing.Point(35, 365);
			this.pnlCaptionVatRates.Margin = new System.Windows.Forms.Padding(1);
			this.pnlCaptionVatRates.Name = "pnlCaptionVatRates";
			this.pnlCaptionVatRates.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.pnlCaptionVatRates.Size = new System.Drawing.Size(582, 16);
			this.pnlCaptionVatRates.TabIndex = 26;
			this.pnlCaptionVatRates.Text = "Rozklad dle sazeb DPH";
			this.pnlCaptionVatRates.TextMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionVatRates.ThemesEnabled = false;
			this.pnlCaptionVatRates.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(567, 1);
			this.pictureBox4.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(14, 14);
			this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox4.TabIndex = 13;
			this.pictureBox4.TabStop = false;
			this.pictureBox4.Visible = false;
			// 
			// chkUseVatRatesByValues
			// 
			this.chkUseVatRatesByValues.AutoSize = true;
			this.chkUseVatRatesByValues.Location = new System.Drawing.Point(50, 396);
			this.chkUseVatRatesByValues.Name = "chkUseVatRatesByValues";
			this.chkUseVatRatesByValues.Size = new System.Drawing.Size(204, 17);
			this.chkUseVatRatesByValues.TabIndex = 25;
			this.chkUseVatRatesByValues.Text = "Sazby DPH určovat podle výše v ČR:";
			this.chkUseVatRatesByValues.UseVisualStyleBackColor = true;
			this.chkUseVatRatesByValues.CheckedChanged += new System.EventHandler(this.chkUseVatRatesByValues_CheckedChanged);
			// 
			// lblSendCancelOnPaymentChange
			// 
			this.lblSendCancelOnPaymentChange.AutoSize = true;
			this.lblSendCancelOnPaymentChange.Location = new System.Drawing.Point(53, 209);
			this.lblSendCancelOnPaymentChange.Name = "lblSendCancelOnPaymentChange";
			this.lblSendCancelOnPaymentChange.Size = new System.Drawing.Size(277, 13);
			this.lblSendCancelOnPaymentChange.TabIndex = 23;
			this.lblSendCancelOnPaymentChange.Text = "Mění-li zákazník platební metodu, posílat storno hlášení:";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.rbPayChangeOnCancel);
			this.panel3.Controls.Add(this.rbPayChangeAlways);
			this.panel3.Location = new System.Drawing.Point(65, 226);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(499, 26);
			this.panel3.TabIndex = 22;
			// 
			// rbPayChangeOnCancel
			// 
			this.rbPayChangeOnCancel.AutoSize = true;
			this.rbPayChangeOnCancel.Location = new System.Drawing.Point(3, 2);
			this.rbPayChangeOnCancel.Name = "rbPayChangeOnCancel";
			this.rbPayChangeOnCancel.Size = new System.Drawing.Size(193, 17);
			this.rbPayChangeOnCancel.TabIndex = 1;
			this.rbPayChangeOnCancel.TabStop = true;
			this.rbPayChangeOnCancel.Text = "jen dochází-li ke stornu objednávky";
			this.rbPayChangeOnCancel.UseVisualStyleBackColor = true;
			this.rbPayChangeOnCancel.CheckedChanged += new System.EventHandler(this.rbPayChangeOnCancel_CheckedChanged);
			// 
			// rbPayChangeAlways
			// 
			this.rbPayChangeAlways.AutoSize = true;
			this.rbPayChangeAlways.Location = new System.Drawing.Point(265, 3);
			this.rbPayChangeAlways.Name = "rbPayChangeAlways";
			this.rbPayChangeAlways.Size = new System.Drawing.Size(47, 17);
			this.rbPayChangeAlways.TabIndex = 0;
			this.rbPayChangeAlways.TabStop = true;
			this.rbPayChangeAlways.Text = "vždy";
			this.rbPayChangeAlways.UseVisualStyleBackColor = true;
			this.rbPayChangeAlways.CheckedChanged += new System.EventHandler(this.rbPayChangeAlways_CheckedChanged);
			// 
			// lblWarningEmailRemark
			// 
			this.lblWarningEmailRemark.AutoSize = true;
			this.lblWarningEmailRemark.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblWarningEmailRemark.Location = new System.Drawing.Point(64, 90);
			this.lblWarningEmailRemark.Name = "lblWarningEmailRemark";
			this.lblWarningEmailRemark.Size = new System.Drawing.Size(365, 13);
			this.lblWarningEmailRemark.TabIndex = 20;
			this.lblWarningEmailRemark.Text = "Není-li vyplněno, budou se varování odesílat na hlavní adresu obchodníka";
			// 
			// lblCurrencyUsage
			// 
			this.lblCurrencyUsage.AutoSize = true;
			this.lblCurrencyUsage.Location = new System.Drawing.Point(47, 299);
			this.lblCurrencyUsage.Name = "lblCurrencyUsage";
			this.lblCurrencyUsage.Size = new System.Drawing.Size(81, 13);
			this.lblCurrencyUsage.TabIndex = 18;
			this.lblCurrencyUsage.Text = "Používat kurzy:";
			// 
			// pnlCaptionForeignCurrencies
			// 
			this.pnlCaptionForeignCurrencies.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.pnlCaptionForeignCurrencies.BackgroundImageEnabled = false;
			this.pnlCaptionForeignCurrencies.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.pnlCaptionForeignCurrencies.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionForeignCurrencies.Controls.Add(this.pictureBox3);
			this.pnlCaptionForeignCurrencies.DoubleBufferedEnabled = true;
			this.pnlCaptionForeignCurrencies.DrawBottomLine = true;
			this.pnlCaptionForeignCurrencies.DrawGradient = true;
			this.pnlCaptionForeignCurrencies.DrawLeftLine = true;
			this.pnlCaptionForeignCurrencies.DrawRightLine = false;
			this.pnlCaptionForeignCurrencies.DrawTopLine = false;
			this.pnlCaptionForeignCurrencies.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.pnlCaptionForeignCurrencies.FrameBottomColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionForeignCurrencies.FrameLeftColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionForeignCurrencies.FrameRightColor = System.Drawing.Color.Gray;
			this.pnlCaptionForeignCurrencies.FrameTopColor = System.Drawing.Color.Gray;
			this.pnlCaptionForeignCurrencies.GradientAngle = 0F;
			this.pnlCaptionForeignCurrencies.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.pnlCaptionForeignCurrencies.Image = null;
			this.pnlCaptionForeignCurrencies.ImageXPos = 1;
			this.pnlCaptionForeignCurrencies.ImageYPos = 0;
			this.pnlCaptionForeignCurrencies.InnerMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionForeignCurrencies.Location = new System.Drawing.Point(35, 266);
			this.pnlCaptionForeignCurrencies.Margin = new System.Windows.Forms.Padding(1);
			this.pnlCaptionForeignCurrencies.Name = "pnlCaptionForeignCurrencies";
			this.pnlCaptionForeignCurrencies.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.pnlCaptionForeignCurrencies.Size = new System.Drawing.Size(582, 16);
			this.pnlCaptionForeignCurrencies.TabIndex = 17;
			this.pnlCaptionForeignCurrencies.Text = "Objednávky v jiných měnách";
			this.pnlCaptionForeignCurrencies.TextMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionForeignCurrencies.ThemesEnabled = false;
			this.pnlCaptionForeignCurrencies.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(567, 1);
			this.pictureBox3.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(14, 14);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox3.TabIndex = 13;
			this.pictureBox3.TabStop = false;
			this.pictureBox3.Visible = false;
			// 
			// pnlCaptionCancels
			// 
			this.pnlCaptionCancels.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.pnlCaptionCancels.BackgroundImageEnabled = false;
			this.pnlCaptionCancels.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.pnlCaptionCancels.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionCancels.Controls.Add(this.pictureBox2);
			this.pnlCaptionCancels.DoubleBufferedEnabled = true;
			this.pnlCaptionCancels.DrawBottomLine = true;
			this.pnlCaptionCancels.DrawGradient = true;
			this.pnlCaptionCancels.DrawLeftLine = true;
			this.pnlCaptionCancels.DrawRightLine = false;
			this.pnlCaptionCancels.DrawTopLine = false;
			this.pnlCaptionCancels.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.pnlCaptionCancels.FrameBottomColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionCancels.FrameLeftColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionCancels.FrameRightColor = System.Drawing.Color.Gray;
			this.pnlCaptionCancels.FrameTopColor = System.Drawing.Color.Gray;
			this.pnlCaptionCancels.GradientAngle = 0F;
			this.pnlCaptionCancels.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.pnlCaptionCancels.Image = null;
			this.pnlCaptionCancels.ImageXPos = 1;
			this.pnlCaptionCancels.ImageYPos = 0;
			this.pnlCaptionCancels.InnerMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionCancels.Location = new System.Drawing.Point(35, 124);
			this.pnlCaptionCancels.Margin = new System.Windows.Forms.Padding(1);
			this.pnlCaptionCancels.Name = "pnlCaptionCancels";
			this.pnlCaptionCancels.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.pnlCaptionCancels.Size = new System.Drawing.Size(582, 16);
			this.pnlCaptionCancels.TabIndex = 16;
			this.pnlCaptionCancels.Text = "Storno hlášení";
			this.pnlCaptionCancels.TextMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionCancels.ThemesEnabled = false;
			this.pnlCaptionCancels.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(567, 1);
			this.pictureBox2.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(14, 14);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox2.TabIndex = 13;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Visible = false;
			// 
			// pnlCaptionWarnings
			// 
			this.pnlCaptionWarnings.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.pnlCaptionWarnings.BackgroundImageEnabled = false;
			this.pnlCaptionWarnings.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
			this.pnlCaptionWarnings.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionWarnings.Controls.Add(this.pictureBox1);
			this.pnlCaptionWarnings.DoubleBufferedEnabled = true;
			this.pnlCaptionWarnings.DrawBottomLine = true;
			this.pnlCaptionWarnings.DrawGradient = true;
			this.pnlCaptionWarnings.DrawLeftLine = true;
			this.pnlCaptionWarnings.DrawRightLine = false;
			this.pnlCaptionWarnings.DrawTopLine = false;
			this.pnlCaptionWarnings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.pnlCaptionWarnings.FrameBottomColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionWarnings.FrameLeftColor = System.Drawing.SystemColors.ControlLight;
			this.pnlCaptionWarnings.FrameRightColor = System.Drawing.Color.Gray;
			this.pnlCaptionWarnings.FrameTopColor = System.Drawing.Color.Gray;
			this.pnlCaptionWarnings.GradientAngle = 0F;
			this.pnlCaptionWarnings.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.pnlCaptionWarnings.Image = null;
			this.pnlCaptionWarnings.ImageXPos = 1;
			this.pnlCaptionWarnings.ImageYPos = 0;
			this.pnlCaptionWarnings.InnerMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionWarnings.Location = new System.Drawing.Point(35, 29);
			this.pnlCaptionWarnings.Margin = new System.Windows.Forms.Padding(1);
			this.pnlCaptionWarnings.Name = "pnlCaptionWarnings";
			this.pnlCaptionWarnings.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.pnlCaptionWarnings.Size = new System.Drawing.Size(582, 16);
			this.pnlCaptionWarnings.TabIndex = 16;
			this.pnlCaptionWarnings.Text = "Bezpečnostní upozornění";
			this.pnlCaptionWarnings.TextMargin = new System.Windows.Forms.Padding(0);
			this.pnlCaptionWarnings.ThemesEnabled = false;
			this.pnlCaptionWarnings.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(567, 1);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(14, 14);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Visible = false;
			// 
			// chkRecalcCurrencyOnCancel
			// 
			this.chkRecalcCurrencyOnCancel.AutoSize = true;
			this.chkRecalcCurrencyOnCancel.Location = new System.Drawing.Point(50, 332);
			this.chkRecalcCurrencyOnCancel.Name = "chkRecalcCurrencyOnCancel";
			this.chkRecalcCurrencyOnCancel.Size = new System.Drawing.Size(346, 17);
			this.chkRecalcCurrencyOnCancel.TabIndex = 6;
			this.chkRecalcCurrencyOnCancel.Text = "Při stornu již zaplacené objednávky přepočítat dle aktuálního kurzu";
			this.chkRecalcCurrencyOnCancel.UseVisualStyleBackColor = true;
			this.chkRecalcCurrencyOnCancel.CheckedChanged += new System.EventHandler(this.chkRecalcCurrencyOnCancel_CheckedChanged);
			// 
			// chkSendCancelRecord
			// 
			this.chkSendCancelRecord.AutoSize = true;
			this.chkSendCancelRecord.Location = new System.Drawing.Point(50, 155);
			this.chkSendCancelRecord.Name = "chkSendCancelRecord";
			this.chkSendCancelRecord.Size = new System.Drawing.Size(240, 17);
			this.chkSendCancelRecord.TabIndex = 5;
			this.chkSendCancelRecord.Text = "Při stornu objednávky odesílat storno hlášení";
			this.chkSendCancelRecord.UseVisualStyleBackColor = true;
			this.chkSendCancelRecord.CheckedChanged += new System.EventHandler(this.chkSendCancelRecord_CheckedChanged);
			// 
			// cbCurrencyRateMode
			// 
			this.cbCurrencyRateMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCurrencyRateMode.FormattingEnabled = true;
			this.cbCurrencyRateMode.Items.AddRange(new object[] {
			"aktuální kurzy ČNB",
			"zadané v číselníku měn"});
			this.cbCurrencyRateMode.Location = new System.Drawing.Point(156, 296);
			this.cbCurrencyRateMode.Name = "cbCurrencyRateMode";
			this.cbCurrencyRateMode.Size = new System.Drawing.Size(277, 21);
			this.cbCurrencyRateMode.TabIndex = 3;
			this.cbCurrencyRateMode.SelectedIndexChanged += new System.EventHandler(this.cbCurrencyRateMode_SelectedIndexChanged);
			// 
			// cbCancelMode
			// 
			this.cbCancelMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCancelMode.FormattingEnabled = true;
			this.cbCancelMode.Items.AddRange(new object[] {
			"jen pokud nebyla platba provedena",
			"odesílat vždy"});
			this.cbCancelMode.Location = new System.Drawing.Point(65, 174);
			this.cbCancelMode.Name = "cbCancelMode";
			this.cbCancelMode.Size = new System.Drawing.Size(277, 21);
			this.cbCancelMode.TabIndex = 3;
			this.cbCancelMode.SelectedIndexChanged += new System.EventHandler(this.cbCancelMode_SelectedIndexChanged);
			// 
			// leWarningEmail
			// 
			this.leWarningEmail.AcceptsReturn = true;
			this.leWarningEmail.AcceptsTab = true;
			this.leWarningEmail.EmptyText = "";
			this.leWarningEmail.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leWarningEmail.LabelPosition = default(Quaretix.InShop.Designer.GUI.Components.LabelPosition);
			this.leWarningEmail.LabelSpacing = 8;
			this.leWarningEmail.LabelText = "Zasílat na emailovou adresu";
			this.leWarningEmail.Location = new System.Drawing.Point(196, 66);
			this.leWarningEmail.Name = "leWarningEmail";
			this.leWarningEmail.Size = new System.Drawing.Size(277, 20);
			this.leWarningEmail.TabIndex = 0;
			this.leWarningEmail.TextChanged += new System.EventHandler(this.leWarningEmail_TextChanged);
			// 
			// warningPanel1
			// 
			this.warningPanel1.ArrowsLayout = default(Quaretix.InShop.Designer.GUI.Components.ArrowsLayout);
			this.warningPanel1.AutoChange = false;
			this.warningPanel1.AutoHide = false;
			this.warningPanel1.BackgroundColorEnd = System.Drawing.Color.White;
			this.warningPanel1.BackgroundColorStart = System.Drawing.SystemColors.Info;
			this.warningPanel1.CanClose = false;
			this.warningPanel1.CloseLastEnabled = true;
			this.warningPanel1.CounterVisible = false;
			this.warningPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.warningPanel1.FrameColor = System.Drawing.Color.Silver;
			this.warningPanel1.H1Color = System.Drawing.Color.Black;
			this.warningPanel1.H1Size = 14F;
			this.warningPanel1.IconSize = default(Quaretix.InShop.Designer.GUI.Components.IconSize);
			this.warningPanel1.Location = new System.Drawing.Point(0, 184);
			this.warningPanel1.Name = "warningPanel1";
			this.warningPanel1.Owner = this.panel1;
			this.warningPanel1.Padding = new System.Windows.Forms.Padding(2);
			this.warningPanel1.Period = 300;
			this.warningPanel1.SelectedIndex = -1;
			this.warningPanel1.Size = new System.Drawing.Size(698, 56);
			this.warningPanel1.SoundForAnnouncementEnabled = false;
			this.warningPanel1.SoundForInfoEnabled = false;
			this.warningPanel1.SoundForLightWarningEnabled = false;
			this.warningPanel1.SoundForOfferEnabled = false;
			this.warningPanel1.SoundsEnabled = false;
			this.warningPanel1.Style = default(Quaretix.InShop.Designer.GUI.Components.WarningPanelStyle);
			this.warningPanel1.TabIndex = 0;
			this.warningPanel1.TextColor = System.Drawing.SystemColors.InfoText;
			this.warningPanel1.TextStyle = System.Drawing.FontStyle.Regular;
			this.warningPanel1.TopMargin = 7;
			// 
			// pnlResponsibility
			// 
			this.pnlResponsibility.ArrowsLayout = default(Quaretix.InShop.Designer.GUI.Components.ArrowsLayout);
			this.pnlResponsibility.AutoChange = false;
			this.pnlResponsibility.AutoHide = false;
			this.pnlResponsibility.BackgroundColorEnd = System.Drawing.Color.PaleGoldenrod;
			this.pnlResponsibility.BackgroundColorStart = System.Drawing.SystemColors.Info;
			this.pnlResponsibility.CanClose = false;
			this.pnlResponsibility.CloseLastEnabled = false;
			this.pnlResponsibility.CounterVisible = false;
			this.pnlResponsibility.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlResponsibility.FrameColor = System.Drawing.Color.Silver;
			this.pnlResponsibility.H1Color = System.Drawing.Color.Black;
			this.pnlResponsibility.H1Size = 14F;
			this.pnlResponsibility.IconSize = default(Quaretix.InShop.Designer.GUI.Components.IconSize);
			this.pnlResponsibility.Location = new System.Drawing.Point(0, 109);
			this.pnlResponsibility.Name = "pnlResponsibility";
			this.pnlResponsibility.Owner = this.panel1;
			this.pnlResponsibility.Padding = new System.Windows.Forms.Padding(2);
			this.pnlResponsibility.Period = 300;
			this.pnlResponsibility.SelectedIndex = -1;
			this.pnlResponsibility.Size = new System.Drawing.Size(698, 75);
			this.pnlResponsibility.SoundForAnnouncementEnabled = false;
			this.pnlResponsibility.SoundForInfoEnabled = false;
			this.pnlResponsibility.SoundForLightWarningEnabled = false;
			this.pnlResponsibility.SoundForOfferEnabled = false;
			this.pnlResponsibility.SoundsEnabled = false;
			this.pnlResponsibility.Style = default(Quaretix.InShop.Designer.GUI.Components.WarningPanelStyle);
			this.pnlResponsibility.TabIndex = 23;
			this.pnlResponsibility.TextColor = System.Drawing.SystemColors.InfoText;
			this.pnlResponsibility.TextStyle = System.Drawing.FontStyle.Regular;
			this.pnlResponsibility.TopMargin = 7;
			this.pnlResponsibility.OnActionButtonClick += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.WarningButtonEventArgs>(this.pnlResponsibility_OnActionButtonClick);
			// 
			// pnTopSeparator
			// 
			this.pnTopSeparator.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnTopSeparator.Location = new System.Drawing.Point(0, 94);
			this.pnTopSeparator.Name = "pnTopSeparator";
			this.pnTopSeparator.Size = new System.Drawing.Size(698, 15);
			this.pnTopSeparator.TabIndex = 21;
			// 
			// pnlDescription
			// 
			this.pnlDescription.BackColor = System.Drawing.Color.Transparent;
			this.pnlDescription.Controls.Add(this.lblTabDesc);
			this.pnlDescription.Controls.Add(this.pbImage);
			this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDescription.Location = new System.Drawing.Point(0, 50);
			this.pnlDescription.Name = "pnlDescription";
			this.pnlDescription.Padding = new System.Windows.Forms.Padding(5);
			this.pnlDescription.Size = new System.Drawing.Size(698, 44);
			this.pnlDescription.TabIndex = 20;
			// 
			// lblTabDesc
			// 
			this.lblTabDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblTabDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTabDesc.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTabDesc.Location = new System.Drawing.Point(109, 5);
			this.lblTabDesc.Name = "lblTabDesc";
			this.lblTabDesc.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
			this.lblTabDesc.Size = new System.Drawing.Size(584, 34);
			this.lblTabDesc.TabIndex = 3;
			this.lblTabDesc.Text = "Elektronická evidence tržeb ČR";
			this.lblTabDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pbImage
			// 
			this.pbImage.BackColor = System.Drawing.Color.Transparent;
			this.pbImage.Dock = System.Windows.Forms.DockStyle.Left;
			this.pbImage.Image = Quaretix.InShop.Designer.Modules.EETSettings.Properties.Resources.eet_logo;
			this.pbImage.Location = new System.Drawing.Point(5, 5);
			this.pbImage.Name = "pbImage";
			this.pbImage.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.pbImage.Size = new System.Drawing.Size(104, 34);
			this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage.TabIndex = 2;
			this.pbImage.TabStop = false;
			// 
			// toolStrip1
			// 
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnSaveChanges,
			this.tsBtnTesting});
			this.toolStrip1.Location = new System.Drawing.Point(0, 25);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(698, 25);
			this.toolStrip1.TabIndex = 2;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// btnSaveChanges
			// 
			this.btnSaveChanges.Enabled = false;
			this.btnSaveChanges.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSaveChanges.Name = "btnSaveChanges";
			this.btnSaveChanges.Size = new System.Drawing.Size(41, 22);
			this.btnSaveChanges.Text = "&Uložit";
			this.btnSaveChanges.Click += new System.EventHandler(this.btnSaveChanges_Click);
			// 
			// tsBtnTesting
			// 
			this.tsBtnTesting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsBtnTesting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsSimulateTempTimeout,
			this.tsMenuResetWarnings});
			this.tsBtnTesting.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnTesting.Image")));
			this.tsBtnTesting.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnTesting.Name = "tsBtnTesting";
			this.tsBtnTesting.Size = new System.Drawing.Size(70, 22);
			this.tsBtnTesting.Text = "Testování";
			// 
			// tsSimulateTempTimeout
			// 
			this.tsSimulateTempTimeout.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsTemTimeout5,
			this.tsTemTimeout15,
			this.tsTemTimeout30,
			this.tsTemTimeout1Hour,
			this.tsTemTimeout2Hours,
			this.tsTemTimeout4Hours,
			this.tsTemTimeout8Hours,
			this.tsTemTimeout24Hours,
			this.tsTemTimeout38Hours});
			this.tsSimulateTempTimeout.Name = "tsSimulateTempTimeout";
			this.tsSimulateTempTimeout.Size = new System.Drawing.Size(244, 22);
			this.tsSimulateTempTimeout.Text = "Simulovat nedostupnost serveru";
			// 
			// tsTemTimeout5
			// 
			this.tsTemTimeout5.Name = "tsTemTimeout5";
			this.tsTemTimeout5.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout5.Tag = "5";
			this.tsTemTimeout5.Text = "Na 5 minut";
			this.tsTemTimeout5.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout15
			// 
			this.tsTemTimeout15.Name = "tsTemTimeout15";
			this.tsTemTimeout15.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout15.Tag = "15";
			this.tsTemTimeout15.Text = "Na 15 minut";
			this.tsTemTimeout15.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout30
			// 
			this.tsTemTimeout30.Name = "tsTemTimeout30";
			this.tsTemTimeout30.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout30.Tag = "30";
			this.tsTemTimeout30.Text = "Na 30 minut";
			this.tsTemTimeout30.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout1Hour
			// 
			this.tsTemTimeout1Hour.Name = "tsTemTimeout1Hour";
			this.tsTemTimeout1Hour.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout1Hour.Tag = "60";
			this.tsTemTimeout1Hour.Text = "Na hodinu";
			this.tsTemTimeout1Hour.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout2Hours
			// 
			this.tsTemTimeout2Hours.Name = "tsTemTimeout2Hours";
			this.tsTemTimeout2Hours.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout2Hours.Tag = "120";
			this.tsTemTimeout2Hours.Text = "Na 2 hodiny";
			this.tsTemTimeout2Hours.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout4Hours
			// 
			this.tsTemTimeout4Hours.Name = "tsTemTimeout4Hours";
			this.tsTemTimeout4Hours.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout4Hours.Tag = "240";
			this.tsTemTimeout4Hours.Text = "Na 4 hodiny";
			this.tsTemTimeout4Hours.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout8Hours
			// 
			this.tsTemTimeout8Hours.Name = "tsTemTimeout8Hours";
			this.tsTemTimeout8Hours.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout8Hours.Tag = "480";
			this.tsTemTimeout8Hours.Text = "Na 8 hodin";
			this.tsTemTimeout8Hours.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout24Hours
			// 
			this.tsTemTimeout24Hours.Name = "tsTemTimeout24Hours";
			this.tsTemTimeout24Hours.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout24Hours.Tag = "1440";
			this.tsTemTimeout24Hours.Text = "Na 24 hodin";
			this.tsTemTimeout24Hours.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsTemTimeout38Hours
			// 
			this.tsTemTimeout38Hours.Name = "tsTemTimeout38Hours";
			this.tsTemTimeout38Hours.Size = new System.Drawing.Size(139, 22);
			this.tsTemTimeout38Hours.Tag = "2280";
			this.tsTemTimeout38Hours.Text = "Na 38 hodin";
			this.tsTemTimeout38Hours.Click += new System.EventHandler(this.tsTemTimeout5_Click);
			// 
			// tsMenuResetWarnings
			// 
			this.tsMenuResetWarnings.Name = "tsMenuResetWarnings";
			this.tsMenuResetWarnings.Size = new System.Drawing.Size(244, 22);
			this.tsMenuResetWarnings.Text = "Resetovat varování...";
			this.tsMenuResetWarnings.Click += new System.EventHandler(this.tsMenuResetWarnings_Click);
			// 
			// tpMain
			// 
			this.tpMain.BackColor = System.Drawing.SystemColors.ControlDark;
			this.tpMain.BackgroundImageAlign = default(Quaretix.InShop.Designer.GUI.Components.ImageAlign);
			this.tpMain.BackgroundImageEnabled = false;
			this.tpMain.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.tpMain.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.tpMain.Controls.Add(this.lblSubtitle);
			this.tpMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpMain.DoubleBufferedEnabled = true;
			this.tpMain.DrawBottomLine = true;
			this.tpMain.DrawGradient = false;
			this.tpMain.DrawLeftLine = false;
			this.tpMain.DrawRightLine = false;
			this.tpMain.DrawTopLine = false;
			this.tpMain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.tpMain.ForeColor = System.Drawing.Color.White;
			this.tpMain.FrameBottomColor = System.Drawing.Color.Gray;
			this.tpMain.FrameLeftColor = System.Drawing.Color.Gray;
			this.tpMain.FrameRightColor = System.Drawing.Color.Gray;
			this.tpMain.FrameTopColor = System.Drawing.Color.Gray;
			this.tpMain.GradientAngle = 90F;
			this.tpMain.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.tpMain.Image = null;
			this.tpMain.ImageXPos = 4;
			this.tpMain.ImageYPos = 3;
			this.tpMain.InnerMargin = new System.Windows.Forms.Padding(0);
			this.tpMain.Location = new System.Drawing.Point(0, 0);
			this.tpMain.Name = "tpMain";
			this.tpMain.Size = new System.Drawing.Size(698, 25);
			this.tpMain.TabIndex = 1;
			this.tpMain.Text = "EET";
			this.tpMain.TextMargin = new System.Windows.Forms.Padding(0);
			this.tpMain.ThemesEnabled = true;
			this.tpMain.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// lblSubtitle
			// 
			this.lblSubtitle.AutoSize = true;
			this.lblSubtitle.BackColor = System.Drawing.Color.Transparent;
			this.lblSubtitle.Font = new System.Drawing.Font("Arial", 12F);
			this.lblSubtitle.Location = new System.Drawing.Point(148, 4);
			this.lblSubtitle.Name = "lblSubtitle";
			this.lblSubtitle.Size = new System.Drawing.Size(271, 18);
			this.lblSubtitle.TabIndex = 0;
			this.lblSubtitle.Text = "Nastavení Elektronické evidence tržeb";
			// 
			// CZEETControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "CZEETControl";
			this.Size = new System.Drawing.Size(698, 737);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpGeneral.PerformLayout();
			this.gbRegParams.ResumeLayout(false);
			this.gbRegParams.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbCertificateState)).EndInit();
			this.gpRegParamsTitle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.hlpRegParams)).EndInit();
			this.tpPayments.ResumeLayout(false);
			this.pnlPayments.ResumeLayout(false);
			this.pnlPayments.PerformLayout();
			this.tpCountries.ResumeLayout(false);
			this.pnlCountriesMain.ResumeLayout(false);
			this.pnlCountriesMain.PerformLayout();
			this.pnlCountriesTop.ResumeLayout(false);
			this.pnlCountriesTop.PerformLayout();
			this.tpDomains.ResumeLayout(false);
			this.tpDomains.PerformLayout();
			this.tpOptions.ResumeLayout(false);
			this.tpOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numVATRate3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numVATRate2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numVATRate1)).EndInit();
			this.pnlCaptionVatRates.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.pnlCaptionForeignCurrencies.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.pnlCaptionCancels.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.pnlCaptionWarnings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.pnlDescription.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.tpMain.ResumeLayout(false);
			this.tpMain.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel panel1;
		private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpMain;
		private System.Windows.Forms.Label lblSubtitle;
		private System.Windows.Forms.ToolStrip toolStrip1;
		/// <summary>
		/// Its Enabled state is the pending-changes flag. It is set by DataChanged and cleared by
		/// SaveSettings and LoadSettings.
		/// </summary>
		private System.Windows.Forms.ToolStripButton btnSaveChanges;
		private System.Windows.Forms.Panel pnlDescription;
		private System.Windows.Forms.Label lblTabDesc;
		private System.Windows.Forms.PictureBox pbImage;
		private System.Windows.Forms.Panel pnTopSeparator;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tpGeneral;
		private System.Windows.Forms.TabPage tpPayments;
		private System.Windows.Forms.CheckBox chkTestMode;
		private System.Windows.Forms.CheckBox chkActive;
		private System.Windows.Forms.TabPage tpCountries;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gbRegParams;
		private System.Windows.Forms.Label lblRegParamsSubtitle;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpRegParamsTitle;
		private System.Windows.Forms.PictureBox hlpRegParams;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leIDProvozovna;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leDIC;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit lePokladna;
		/// <summary>
		/// btnShowPassword_Click toggles its PasswordChar between '*' and none.
		/// </summary>
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leKeyPassword;
		/// <summary>
		/// Read-only, so CertFileName changes only through btnSelectCertFile_Click or loading.
		/// </summary>
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leCertFileName;
		private System.Windows.Forms.TabPage tpDomains;
		private System.Windows.Forms.Label label1;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leDicPover;
		private System.Windows.Forms.Button btnSelectCertFile;
		private System.Windows.Forms.Label lblCertSubTitle;
		private System.Windows.Forms.Panel pnlPayments;
		private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox clPayments;
		private System.Windows.Forms.Panel pnlCountriesMain;
		private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox clCountries;
		private System.Windows.Forms.Panel pnlCountriesTop;
		private System.Windows.Forms.CheckBox chkForAllCountries;
		private System.Windows.Forms.Label lblSelectedCountries;
		private System.Windows.Forms.Button btnShowPassword;
		private System.Windows.Forms.Label lblSelectDomains;
		private System.Windows.Forms.TextBox tbSelectedDomains;
		private System.Windows.Forms.TextBox tbExceptDomains;
		private System.Windows.Forms.RadioButton rbForSelectedDomains;
		private System.Windows.Forms.RadioButton rbForAllDomains;
		private System.Windows.Forms.CheckBox chkIncludeSubdomains;
		private System.Windows.Forms.CheckBox chkExcludeSubdomains;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leDocNumMask;
		private System.Windows.Forms.ToolStripDropDownButton tsBtnTesting;
		private System.Windows.Forms.ToolStripMenuItem tsSimulateTempTimeout;
		/// <summary>
		/// All nine timeout items share the tsTemTimeout5_Click handler and differ only by the
		/// minutes string in their Tag.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout5;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout15;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout30;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout1Hour;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout2Hours;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout4Hours;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout8Hours;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout24Hours;
		private System.Windows.Forms.ToolStripMenuItem tsTemTimeout38Hours;
		private System.Windows.Forms.ToolStripMenuItem tsMenuResetWarnings;
		private System.Windows.Forms.TabPage tpOptions;
		private System.Windows.Forms.CheckBox chkSendCancelRecord;
		private Quaretix.InShop.Designer.GUI.Components.AVComboBox cbCancelMode;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leWarningEmail;
		private System.Windows.Forms.CheckBox chkRecalcCurrencyOnCancel;
		private System.Windows.Forms.Label lblCurrencyUsage;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlCaptionForeignCurrencies;
		private System.Windows.Forms.PictureBox pictureBox3;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlCaptionCancels;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlCaptionWarnings;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Quaretix.InShop.Designer.GUI.Components.AVComboBox cbCurrencyRateMode;
		private System.Windows.Forms.Label lblWarningEmailRemark;
		/// <summary>
		/// Shows the single status message that UpdateWarnings chooses.
		/// </summary>
		private Quaretix.InShop.Designer.GUI.Components.WarningPanel warningPanel1;
		/// <summary>
		/// Holds the acceptance prompt. Its action button leads to
		/// pnlResponsibility_OnActionButtonClick.
		/// </summary>
		private Quaretix.InShop.Designer.GUI.Components.WarningPanel pnlResponsibility;
		private System.Windows.Forms.Label lblSendCancelOnPaymentChange;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.RadioButton rbPayChangeOnCancel;
		private System.Windows.Forms.RadioButton rbPayChangeAlways;
		private System.Windows.Forms.PictureBox pbCertificateState;
		private System.Windows.Forms.Label lblCertificateState;
		private System.Windows.Forms.Label lblSelectPayments;
		private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numVATRate3;
		private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numVATRate2;
		private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numVATRate1;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlCaptionVatRates;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.CheckBox chkUseVatRatesByValues;

		#endregion

	}
}
