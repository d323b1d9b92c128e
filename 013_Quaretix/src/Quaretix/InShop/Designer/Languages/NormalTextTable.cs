namespace Quaretix.InShop.Designer.Languages {

	/// <summary>
	/// Czech texts of the "Normal" table, read by key ("[key]=text", as in ExchangesTable): the
	/// Designer's main window, edit and wizard buttons, and the image selector's messages.
	/// </summary>
	public class NormalTextTable {
		public static readonly string[] strings = {
			"[ESRestrictionChecker.NotLicensed]=Licence neumožňuje používat konektor {0}.",
			"[MainForm.Text]=Quaretix inShop Manager",
			"[MainForm.miFile.Text]=Soubor",
			"[MainForm.miExit.Text]=Konec",
			"[MainForm.miLanguage.Text]=Jazyk",
			"[MainForm.NoWarehouse]=Není nastavena žádná prodejna.",
			"[MasterEditForm.btnPrevious]=< Předchozí",
			"[MasterEditForm.btnNext]=Další >",
			"[MasterEditForm.btnOK]=OK",
			"[MasterEditForm.btnCancel]=Storno",
			"[MasterEditForm.btnApply]=Použít",
			"[MasterModalDialog.btnOK]=OK",
			"[MasterModalDialog.btnCancel]=Storno",
			"[DefaultWizard.btnBack]=< Zpět",
			"[DefaultWizard.btnNext]=Další >",
			"[DefaultWizard.btnCancel]=Storno",
			"[DefaultWizard.btnFinish]=Dokončit",
			"[Wizard.DuplicateWareHouse.StoreName]=Prodejna s tímto názvem již existuje.",
			"[Wizard.DuplicateWareHouse.Database]=Prodejna s touto databází již existuje.",
			"[ImageSelector.WaitMessageProcessLocalImage]=Zpracovávám obrázek…",
			"[ImageSelector.WaitMessageLoadLocalImage]=Načítám obrázek…",
			"[ImageSelector.WaitMessageCheckUrl]=Ověřuji adresu…",
			"[ImageSelector.WaitMessageGetRemoteImage]=Stahuji obrázek…",
			"[ImageSelector.GenericError]=Obrázek se nepodařilo načíst.",
			"[ImageSelector.NoErrorInfoAfterTimeout]=Vypršel čas, bližší informace o chybě nejsou k dispozici."
		};
	}
}
