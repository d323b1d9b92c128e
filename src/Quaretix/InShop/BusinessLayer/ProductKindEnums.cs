namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>Druh produktu</summary>
	public enum EnumProductKind
	{
		/// <summary>Bezny produkt</summary>
		PRODUCT = 0,
		/// <summary>Další elektronické produkty</summary>
		ELECTRONICGOODS = 1,
		/// <summary>Služba</summary>
		SERVICE = 2,
		/// <summary>Produkt z druhé ruky</summary>
		SECONDHAND = 3,
		/// <summary>Renovovaný produkt</summary>
		RECONDITIONED = 4,
		/// <summary>Poškozený produkt</summary>
		DAMAGED = 5
	}
	/// <summary>Typ produktu</summary>
	public enum EnumProductType
	{
		/// <summary>
		/// Produkt podkategorie Standardní produkt, Produkt bez závislostí,  kterej má v okně pro zadávání asi obrázek kostičky,  tzn.nemá žádnej obrázek nebo má jen 1 obrázek a nemá žádný závislý produkty.
		/// </summary>
		STANDARTPRODUCT = 0,
        /// <summary>
		/// Produkt podkategorie Sada, produkt obsahující komponenty  umožňující variabilitu záměny komponent mezi sebou.  Grafické znázornění – prodkuty menšího významu jsou ve  skupině.
        /// </summary>
		ASSEMBLY = 1,
		/// <summary>
		/// Produkt podkategorie Sestava,  produkt obsahující komponenty umožňující variabilitu  obsahu sestavy pouhým přidáním nebo odebranáním  komponenty. Grafické znázornění – větší produkty jsou  viditelné, menší v rámečku.
		/// </summary>
		CONFIGURABLEASSEMBLY = 2,
        /// <summary>
        /// Produkt podkategorie Komponenta.
        /// </summary>
		ASSEMBLYCOMPONENT = 3,
		/// <summary>Produkt slouzici jako seskupeni jinych produktu pro listovani v nemm. Slouzi jako kategorie.</summary>
		MAINGROUPINGPRODUCT = 4
	}
    /// <summary>
    /// Priznak pouziti produktu pro druhy zbozi.
    /// </summary>
    public enum EnumUsageWithProductKinds
    {
        /// <summary>
        /// Upravy jsou povoleny pro zbozi elektronicke.
        /// </summary>
        FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS = 1,
        /// <summary>
        /// Upravy jsou neni-povoleny pro zbozi elektronicke.
        /// </summary>
        FOROTHERKINDS_DISABLEDFORELECTRONICGOODS = 2,
        /// <summary>
        /// Upravy jsou povoleny pouze pro zbozi elektronicke.
        /// </summary>
        FORELECTRONICGOODSONLY = 3,
        /// <summary>
        /// Upravy jsou povoleny pro vsechny druhy produktu.
        /// </summary>
        FORALLKINDS = 4,
        /// <summary>
        /// Zvlastni nastaveni dle drive pouzivaneho nastaveni.
        /// </summary>
        SPECIALSETTING = 99
    }
    /// <summary>
    /// Priznak udavajici jak se ma chovat objekt dodatku k produktum (beznou tridou).
    /// </summary>
    public enum EnumAllowedForProductKindsMode
    {
        /// <summary>
        /// Dodatek je povolen pro zbozi pouze pokud je jedinny.
        /// </summary>
        ALLOWEDWHENALONE = 1,
        /// <summary>
        /// Dodatek je povolen pro zbozi pokud se vyskytuje jeste jiny dodatek.
        /// </summary>
        ALLOWEDWHENEXISTS = 2
    }
    /// <summary>
    /// Priznak udavajici jak se ma chovat objekt dodatku k produktum (beznou tridou).
    /// </summary>
    public enum EnumDisabledForProductKindsMode
    {
        /// <summary>
        /// Dodatek je povolen pokud na zbozi neni jinych dodatku, ktere pokud by byly, dodatek je zakazuji.
        /// </summary>
        DISABLEDWHENALONE = 1,
        /// <summary>
        /// Dodatek je povolen pokud na zbozi je jiny dodatek, ktery ho priznakem pouziti povoluje.
        /// </summary>
        DISABLEDWHENEXISTS = 2
    }

}
