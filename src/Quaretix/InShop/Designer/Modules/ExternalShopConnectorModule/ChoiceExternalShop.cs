/*
 * A wizard page where the user picks which external eShop to import from. The first time the page
 * is shown it registers one shop, adds that shop's radio button, and enables or disables Next from
 * `_wizard.PInfrastructure.ActualExternalShop`. That infrastructure object is shared with the
 * other wizard pages. Checking a radio button writes the chosen shop into it. `ValidAndSave`
 * rejects an empty choice, then pulls the accessories and pages from the chosen shop and binds
 * each page into the wizard's placeholder with the same key. `Wizard` must be set before `Shown`
 * or any caption is read, because they all go through `_wizard`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop;
using Quaretix.InShop.Designer.Modules.WizardModule;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule
{
	public partial class ChoiceExternalShop : UserControl, IWizardPageExtend, IWizardPage
	{
        /// <summary>
        /// Guards the one-time setup in `Shown`. Without it, every revisit would add another radio
        /// button and call `Hashtable.Add` with keys already present, which throws
        /// `ArgumentException`.
        /// </summary>
        private bool _firstShown = true;
        private Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.WizardExternalShop _wizard = null;
        /// <summary>
        /// Maps a shop's `Name` to its `ExternalShopNames` value. The `CheckedChanged` handler
        /// looks it up by the radio button's `Name`, so a selection only registers when the two
        /// names match.
        /// </summary>
        private Hashtable _hTranslationNames = new Hashtable();
        /// <summary>
        /// Maps an `ExternalShopNames` value to its `EShop` instance, which `ValidAndSave` uses to
        /// fetch accessories and pages.
        /// </summary>
        private Hashtable _hTranslationEshop = new Hashtable();		

		public ChoiceExternalShop()
		{
			InitializeComponent();
		}

        #region IWizardPage Members
        public string HelpKeyword
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Klic stranky pro wizard
        /// </summary>
        public static string Key { get { return Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.WizardPageKeys.ChoiceExternalShop.ToString(); } }
        /// <summary>
        /// Klic stranky pro wizard
        /// </summary>
        public string PageKey
        {
            get { return ChoiceExternalShop.Key; }
        }
        /// <summary>
        /// Titulek stranky, zobrazovany v navigacnim panelu
        /// </summary>
        public string PageCaption
        {
            // Reads the caption text from the "Base" section, so it is an empty string if no
            // translation exists.
            get { return _wizard.PInfrastructure.getBaseText("ChoiceExternalShops.PageTitle"); }
        }
        /// <summary>
        /// Titulek stranky zobrazovany v hlavicce
        /// </summary>
        public string NavigatorCaption
        {
            get { return _wizard.PInfrastructure.getBaseText(Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.WizardPageKeys.ChoiceExternalShop.ToString()); }
        }
        /// <summary>
        /// Id stranky, na ktorej sa dostane pouzivatel po kliknuti na Dalej
        /// </summary>
        public string MainNextPageKey
        {
            get { return Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.WizardPageKeys.Information.ToString(); }
        }
        /// <summary>
        /// Id stranky, na ktorej sa dostane pouzivatel po kliknuti na Dalej
        /// </summary>
        public string NextPageKey
        {
            get { return this.MainNextPageKey; }
        }


        /// <summary>
        /// The setter only accepts a `WizardExternalShop`; any other `DefaultWizard` fails the cast
        /// with `InvalidCastException`.
        /// </summary>
        public DefaultWizard Wizard { get { return _wizard; } set { _wizard = (Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.WizardExternalShop)(object)value; } }

        /// <summary>
        /// The only check is that some shop is selected. `ValidAndSave` reads `Result.Result` to
        /// decide whether to rebind pages.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult Result = new ValidationResult();

            //kontrola na vybratie eshopu
            if (_wizard.PInfrastructure.ActualExternalShop == ExternalShopNames.None)
            {
                Result.setError("Není vybrán žádný eshop pro import!");
            }

            return Result;
        }

        public ValidationResult ValidAndSave()
        {
            ValidationResult Result = Validate();

            if (Result.Result)
            {
                #region Nacteni modulu pro import externiho eshopu
                // A selected value with no registered shop falls to the else branch. That branch
                // clears the accessories and detaches every placeholder.
                if (_hTranslationEshop.ContainsKey(_wizard.PInfrastructure.ActualExternalShop))
                {
                    Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShop shop = (Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShop)_hTranslationEshop[_wizard.PInfrastructure.ActualExternalShop];

                    _wizard.Accessories = shop.GetAccessories(_wizard.PInfrastructure.DesignerInfrastructure);

                    Hashtable pagekeys = shop.GetPages();
                    // For example, the shop offers pages {A, B} and the wizard has placeholders
                    // {A, C}. A is bound to the shop's control and removed from `old`, C is
                    // detached below, and B is ignored because no placeholder has that key.
                    var actual = pagekeys.Keys.Cast<string>().ToList(); //co je v ESConnectoru
                    var old = _wizard.WizardEmptyPages.Keys.Cast<string>().ToList();    //co mam v prazdnich kontejnerech

                    foreach (string key in actual)
                    {
                        if(_wizard.WizardEmptyPages.ContainsKey(key))
                        {
                            // The page values must be `UserControl`s. If a control doesn't
                            // implement `IWizardPageExtend`, the `as` cast passes null as the
                            // first argument.
                            var c = (UserControl)pagekeys[key];
                            ((Quaretix.InShop.Designer.Modules.WizardModule.WizardEmptyPage)_wizard.WizardEmptyPages[key]).SetDisplayPage(c as IWizardPageExtend, c);
                            old.Remove(key);    //stranka pouzita, nebudu ji zrusovat
                        }
                    }

                    //to co je v eshop Connectoru nepouzivam, zrusit navazani
                    foreach (string key in old)
                    {
                        ((Quaretix.InShop.Designer.Modules.WizardModule.WizardEmptyPage)_wizard.WizardEmptyPages[key]).SetDisplayPage(null, null);
                    }
                }
                else
                {
                    // With no shop module there are no accessories, and no placeholder keeps a
                    // page from an earlier choice.
                    _wizard.Accessories = null;

                    //odpojit vsechny kontejnery
                    var old = _wizard.WizardEmptyPages.Keys.Cast<string>().ToList();    //co mam v prazdnich kontejnerech
                    foreach (string key in old)
                    {
                        ((Quaretix.InShop.Designer.Modules.WizardModule.WizardEmptyPage)_wizard.WizardEmptyPages[key]).SetDisplayPage(null, null);
                    }
                }
                #endregion
            }
            return Result;
        }

        /// <summary>
        /// Volano wizardem cim je stranka zobrazena
        /// </summary>
        public void Shown()
        {
            if (_firstShown == true)
            {
                // The label's own control name is the text key, so the designer text is replaced
                // by the localized one, or by an empty string if none is found.
                lblChoice.Text = _wizard.PInfrastructure.getBaseText(lblChoice.Name);      //titulek na strance

                #region Inicializace reference na eshopy
                // Only this one shop is registered. Both maps get their entries here, keyed so
                // that radio button name → enum → shop resolves in order.
                EShop shop = Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle.CreateInstance.EshopData(_wizard.PInfrastructure.DesignerInfrastructure); 
                _hTranslationNames.Add(shop.Name, shop.EnumName);
                _hTranslationEshop.Add(shop.EnumName, shop);
                #endregion

                #region Vytvoreni prepinacu na eshopy
                RadioButton rb = Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle.CreateInstance.ERadioButton(_wizard.PInfrastructure.DesignerInfrastructure);
                // The handler has to be attached before the button is added and checked, or a
                // selection would not reach `ActualExternalShop`.
                rb.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
                RBPanel.Controls.Add(rb);
                #endregion

                // Restores the Next button from the shared selection, so it stays enabled when the
                // infrastructure already holds a choice.
                if (_wizard.PInfrastructure.ActualExternalShop == ExternalShopNames.None) Wizard.DisableMoveToNextStep();
                else Wizard.EnableMoveToNextStep();

                _firstShown = false;
            }
        }

        /// <summary>
        /// Neni pouzita
        /// </summary>
        public bool CanClose { get { return true; } }
        public void WizardClosing(object sender, FormClosingEventArgs e)
        {
            //nepouziva sa
        }

        public bool CallSaveOnNextPage { get { return true; } }

        public bool NotCallSaveOnCloseWizard { get { return true; } }
        #endregion

        #region RadioButton Managment
        /// <summary>
        /// Every radio button on the panel routes here.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.RadioButton rb = sender as System.Windows.Forms.RadioButton;

            // `CheckedChanged` also fires on the button being unchecked; only the newly checked
            // one updates the selection.
            if (rb != null && rb.Checked)
            {
                if (_hTranslationNames.ContainsKey(rb.Name))
                {
                    _wizard.PInfrastructure.ActualExternalShop = (ExternalShopNames)_hTranslationNames[rb.Name];
                }
            }

            // Next is enabled whenever any shop is selected, whether or not this event changed the
            // selection.
            if (_wizard.PInfrastructure.ActualExternalShop != ExternalShopNames.None) Wizard.EnableMoveToNextStep();
        }
        #endregion
    }
}
