/*
 * Holds the Czech display text for two setup wizards, a first-run wizard and a data-protection
 * wizard, as one flat array of strings. Each entry puts a bracketed key before an equals sign and
 * the display text after it. The key is built from the wizard name, the page name and the control
 * name, joined by dots. The entries are grouped by wizard and then by page. No lookup or parsing
 * happens here, and the class holds only data.
 */
namespace Quaretix.InShop.Designer.Languages {
	
	/// <summary>
	/// The class has no instance members, so callers read the table through the type name, as
	/// WizardsTextTable.strings. It is not declared static, so it can still be instantiated, but an
	/// instance gives access to nothing the type does not already expose.
	/// </summary>
	public class WizardsTextTable {
		/// <summary>
		/// Being static readonly, the field keeps the same array reference once the type is
		/// initialized. The array elements themselves can still be changed, and because the field
		/// is public, any code can overwrite an entry. For example, the entry
		/// "[FirstRunWizard.BasicSettings.lblEmail]=Emailová adresa:" splits into the key
		/// FirstRunWizard.BasicSettings.lblEmail and the text "Emailová adresa:". The \n sequences
		/// in the literals become real newline characters, so one entry can hold several
		/// paragraphs. The first-run start-page description ends with two extra newlines, leaving
		/// blank space after its text. The \" sequences become literal quotation marks inside the
		/// displayed text. Not every key has text after the equals sign: the
		/// ServerCommunicationSettings hlpInsertReport entry has none. The final entry has neither
		/// text nor a page or control segment in its key.
		/// </summary>
		public static readonly string[] strings = {
			"[FirstRunWizard.BasicInformation.btnCreateNewInShop]=Vytvořit novou prodejnu",
			"[FirstRunWizard.BasicInformation.lblTitle]=Vytvoření nové prodejny Quaretix InShop:",
            "[FirstRunWizard.WizardPageStart.lblTitle]=Vítá Vás průvodce základním nastavením InShop Managera",
			"[FirstRunWizard.WizardPageStart.lblDescription]=S pomocí tohoto průvodce lze nastavit všechny důležité parametry obchodu nutné pro první spuštění.\nPokud nechcete nyní průvodce vyplňovat, můžete se k jeho vyplnění kdykoliv později vrátit.\n\n",
			"[FirstRunWizard.WizardPageStart.cbDontShowAgain]=Příště již nezobrazovat",
        "[FirstRunWizard.DemoDataPage.lblTitle]=Ukázková data:",
        "[FirstRunWizard.BasicSettings.leDefaultLanguage]=Hlavní jazyk",
        "[FirstRunWizard.BasicSettings.leDefaultCurrency]=Hlavní měna",
        "[FirstRunWizard.BasicSettings.lblDisplayName]=Zobrazené jméno:",
        "[FirstRunWizard.BasicSettings.lblOptional]=(nepovinné)",
        "[FirstRunWizard.BasicSettings.lblEmail]=Emailová adresa:",
			"[FirstRunWizard.BasicSettings.lblTitleShop]=Prodejna",
			"[FirstRunWizard.BasicSettings.lblTitleDefaults]=Jazyky a měny",
			"[FirstRunWizard.BasicSettings.lblTitleCommunication]=Nastavení komunikace",
			"[FirstRunWizard.BasicSettings.txMerchantReceiver]=Adresa příjemce",
			"[FirstRunWizard.BasicSettings.txMerchantSender]=Adresa odesílatele",
			"[FirstRunWizard.ServerCommunicationSettings.btnInsertReport]=Vložit závěrečnou zprávu",
			"[FirstRunWizard.ServerCommunicationSettings.hlpInsertReport]=",
			"[FirstRunWizard.ServerCommunicationSettings.btnTestConnection]=Ověřit spojení se serverem",
        "[DataProtectionWizard.WizardpageStart.lblTitle]=Zabezpečení osobních údajů  –  GDPR",
        "[DataProtectionWizard.WizardpageStart.lblMainDescription]=V souladu s Všeobecným nařízením o ochraně osobních údajů (GDPR) je nutné nejdříve provést zabezpečení osobních údajů.\n\nTo zahrnuje: \n\n - Zašifrování osobních údajů v zákaznických účtech a objednávkách\n - Zvýšení úrovně ochrany hesel zákazníků",
        "[DataProtectionWizard.WizardpageStart.lblDescription2]=Průvodce můžete uzavřít před jeho dokončením, v takovém případě bude opět spuštěn při dalším spuštění Quaretix Inshop Manageru.", 
        "[DataProtectionWizard.BackupPage.lblTitle]=Zálohování dat",
        "[DataProtectionWizard.BackupPage.lblMainDescription]=Před zašifrováním dat je zapotřebí je zazálohovat. Rovněž je zapotřebí si poznamenat a dobře uschovat heslo pro přístup k osobním údajům.", 
        "[DataProtectionWizard.BackupPage.lblDoBackupTitle]=1. Zazálohujte datový sklad",
        "[DataProtectionWizard.BackupPage.lblDoBackupDescription]=Před spuštěním šifrování doporučujeme zazálohovat datový sklad.",
        "[DataProtectionWizard.BackupPage.btnCreateBackup]=Zálohovat...",
        "[DataProtectionWizard.BackupPage.lblSavePasswordTitle]=2. Poznamenejte si heslo", 
        "[DataProtectionWizard.BackupPage.btnSavePassword]=Uložit...",
        "[DataProtectionWizard.BackupPage.lblSavePasswordDescription]=chránící šifrovací klíč. Můžete jej potřebovat při obnově ze zálohy.",
        "[DataProtectionWizard.EncryptionPage.lblTitle]=Šifrování osobních údajů",
        "[DataProtectionWizard.EncryptionPage.lblDescription]=Budou zašifrovány osobní údaje v adresách a zákaznických účtech.",
        "[DataProtectionWizard.EncryptionPage.lblStartEncryptionTitle]=Spusťte šifrování",
        "[DataProtectionWizard.EncryptionPage.lblStartEncryptionDescription]=Šifrování může trvat několik minut.",
        "[DataProtectionWizard.EncryptionPage.btnRunEncryption]=Spustit šifrování",
        "[DataProtectionWizard.EncryptionPage.lblEncryptionStatus]=Zbývá zašifrovat",
        "[DataProtectionWizard.EncryptionPage.btnCancelEncryption]=Přerušit",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblTitle]=Počáteční přiřazení důvodů zpracování zákaznickým účtům a objednávkám",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblMainDescription]=Obecné nařízení o ochraně osobních údajů nařizuje sledovat důvody zpracování osobních údajů. Pokud nebude žádný platný důvod jejich zpracování, dojde k jejich odstranění. \n\nNyní je proto zapotřebí všem existujícím zákaznickým účtům a objednávkám přiřadit dočasný důvod zpracování.\nPoté, co provedete nastavení v modulu GDPR, bude tento dočasný důvod zpracování nahrazen způsobem zpracování v souladu s nastavením GDPR pro dřívější objednávky a zákazníky..", 
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblRunAssignmentTitle]=Spusťte automatické přiřazení dočasného důvodu zpracování",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnRunAssignment]=Spustit...",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblRunAssignmentDescription]=Akce může trvat desítky minut.",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnCancel]=Přerušit",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblCompleted]=Dočasné důvody zpracování byly přiřazeny.",
        "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnErrorDetail]=Více...",
        "[DataProtectionWizard.PasswordHashingPage.lblTitle]=Zvýšení úrovně zabezpečení hesel zákazníků",
        "[DataProtectionWizard.PasswordHashingPage.lblMainDescription]=Quaretix Inshop neuchovává přímo hesla zákazníků, pouze jejich otisky. Dříve používaný způsob vytváření otisků již není dostatečně bezpečný, nahradili jsme jej novějším a bezpečnějším.\n\nExistující starší otisky je zapotřebí \"přerazítkovat\" novým otiskem. S vyšší bezpečností souvisí delší doba vytváření otisků, přerazítkování všech otisků může být proto časově velmi náročné.\n\nNa serveru jsou již vytvořeny nové otisky, stačí je tedy jen stáhnout do Manageru.",
        "[DataProtectionWizard.PasswordHashingPage.lblDownloadHashesTitle]=Stáhnout otisky hesel ze serveru",
        "[DataProtectionWizard.PasswordHashingPage.btnDownloadHashes]=Spustit datovou výměnu...",
        "[DataProtectionWizard.PasswordHashingPage.lblCompleted]=Otisky hesel byly staženy.",
        "[DataProtectionWizard.PasswordHashingPage.lblStatus]=Vyčkejte, prosím, dokončení datové výměny...",
        "[DataProtectionWizard.PasswordHashingPage.lblRunRehash]=Zbývající otisky přetiskněte:",
        "[DataProtectionWizard.PasswordHashingPage.btnRunRehash]=Spustit...",
        "[DataProtectionWizard.PasswordHashingPage.lblRunRehashDescription]=Akce může trvat desítky minut.",
        "[DataProtectionWizard.PasswordHashingPage.btnCancel]=Přerušit",
        "[DataProtectionWizard.PasswordHashingPage.lblMassStatus]=Přerazítkování dokončeno.",
			"[DataProtectionWizard..]="
	};

	} // End of WizardsTextTable class definition
} // End of namespace
