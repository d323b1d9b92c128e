/*
 * Keeps the Czech interface texts that are looked up by number, as one flat array. Empty strings
 * fill the unused slots so every later text stays at its ID. Texts for one screen or feature sit
 * together in the same range: customers near 100, orders from about 1300, newsletters near 2190,
 * SMS settings near 3545 and record counts at 5200.
 */
namespace Quaretix.InShop.Designer.Languages {

	/// <summary>
	/// Czech texts read by number (GetString(int)); the index is the string ID. The texts were not part
	/// of the first commit: each was written from the call site that reads it; an ID no call site
	/// describes stays empty.
	/// </summary>
	public class LegacyStringTable {
		/// <summary>
		/// An entry's position is its ID. The trailing markers show the index of the entry they sit
		/// on, and rows of ten empties each advance the count by ten. Removing an entry or
		/// inserting one mid-table therefore shifts every later text to the wrong ID. Equal texts
		/// at different IDs, such as "Ano" at 318 and 681, are separate slots and must stay apart.
		/// Entries with {0} or {1} are composite format strings, so callers pass that many
		/// arguments. The block at 5200 gives Czech count forms in a fixed order: none, one, two to
		/// four, five or more.
		/// </summary>
		public static readonly string[] strings = {
			"Chyba", // 0
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"OK", // 10
			"",
			"",
			"Storno",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 20
			"", "", "", "", "", "", "", "", "", "", // 30
			"", "", "", "", "", "", "", "", "", "", // 40
			"", "", "", "", "", "", "", "", "", "", // 50
			"", // 60
			"",
			"",
			"",
			"",
			"",
			"K této položce nemáte dostatečná oprávnění.",
			"Nedostatečná oprávnění",
			"Data byla změněna. Chcete změny uložit?",
			"Uložit změny",
			"Smazat", // 70
			"Opravdu chcete smazat vybrané položky?",
			"",
			"(nezadáno)",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 80
			"", "", "", "", "", "", "", "", "", "", // 90
			"Zákazníci", // 100
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 110
			"", "", "", "", "", "", "", "", "", "", // 120
			"", "", "", "", "", "", "", "", "", "", // 130
			"", "", "", "", "", "", "", "", "", "", // 140
			"", "", "", "", "", "", "", "", "", "", // 150
			"", // 160
			"",
			"",
			"&Uložit",
			"",
			"",
			"",
			"",
			"",
			"",
			"Obnovit", // 170
			"Upravit sloupce tabulky",
			"Zapnout filtr",
			"Vypnout filtr",
			"(žádný filtr)",
			"Upravit filtr",
			"Přidat filtr",
			"Jmenný filtr",
			"Filtry",
			"",
			"Zobrazit vše", // 180
			"Zobrazit záznamy začínající na „{0}“",
			"",
			"",
			"",
			"",
			"Smazat jazykovou verzi",
			"",
			"Opravdu chcete smazat položku „{0}“?",
			"Smazat filtr",
			"Opravdu chcete smazat filtr „{0}“?", // 190
			"Smazat filtr",
			"",
			"",
			"Exportovat data",
			"",
			"",
			"",
			"",
			"",
			"", // 200
			"",
			"",
			"Provedené změny nejsou uloženy. Chcete je uložit?",
			"Záznam byl změněn",
			"Záznam mezitím změnil jiný uživatel. Chcete ho přesto přepsat svými změnami?",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 210
			"", // 220
			"",
			"",
			"",
			"",
			"Nový zákazník",
			"Úprava zákazníka",
			"",
			"Přidat",
			"Osoba",
			"Firma", // 230
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 240
			"", // 250
			"Upravit",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Seznam",
			"", // 260
			"",
			"",
			"",
			"",
			"",
			"",
			"Chyba",
			"",
			"",
			"", // 270
			"",
			"",
			"",
			"",
			"Země",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 280
			"", // 290
			"Jazyky",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Měny", // 300
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 310
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Ano",
			"Ne",
			"", "", "", "", "", "", "", "", "", "", // 320
			"Dodavatelé", // 330
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 340
			"Výrobci", // 350
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 360
			"", "", "", "", "", "", "", "", "", "", // 370
			"", "", "", "", "", "", "", "", "", "", // 380
			"Sazby DPH", // 390
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 400
			"Skupiny zákazníků", // 410
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 420
			"", "", "", "", "", "", "", "", "", "", // 430
			"", "", "", "", "", "", "", "", "", "", // 440
			"", "", "", "", "", "", "", "", "", "", // 450
			"", "", "", "", "", "", "", "", "", "", // 460
			"", "", "", "", "", "", "", "", "", "", // 470
			"", // 480
			"",
			"Nová objednávka",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 490
			"", // 500
			"",
			"",
			"",
			"",
			"Katalog zboží",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 510
			"", // 520
			"",
			"",
			"",
			"",
			"",
			"Mažu vybrané položky...",
			"Načítám položky...",
			"Není vyplněn název pro jazyk „{0}“.",
			"",
			"", "", "", "", "", "", "", "", "", "", // 530
			"", "", "", "", "", "", "", "", "", "", // 540
			"", "", "", "", "", "", "", "", "", "", // 550
			"", "", "", "", "", "", "", "", "", "", // 560
			"", "", "", "", "", "", "", "", "", "", // 570
			"", "", "", "", "", "", "", "", "", "", // 580
			"Dopravní metody", // 590
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 600
			"", "", "", "", "", "", "", "", "", "", // 610
			"", // 620
			"",
			"",
			"a více",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 630
			"", "", "", "", "", "", "", "", "", "", // 640
			"", "", "", "", "", "", "", "", "", "", // 650
			"", "", "", "", "", "", "", "", "", "", // 660
			"Akce", // 670
			"Novinka",
			"Skrytý",
			"Není skladem",
			"Připravuje se",
			"Skrytá cena",
			"Výprodej",
			"Prodej zakázán",
			"",
			"",
			"", // 680
			"Ano",
			"Ne",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 690
			"&Kategorie",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 700
			"", "", "", "", "", "", "", "", "", "", // 710
			"", // 720
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Načítám...",
			"",
			"", // 730
			"",
			"",
			"",
			"Značka #1",
			"",
			"",
			"",
			"",
			"",
			"", // 740
			"",
			"",
			"",
			"",
			"Nové zboží",
			"Úprava zboží",
			"",
			"",
			"",
			"", // 750
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Nákupní ceník",
			"Koncový ceník",
			"Doporučený ceník", // 760
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 770
			"",
			"",
			"",
			"",
			"Použít výchozí hodnotu",
			"Hodnota",
			"",
			"",
			"",
			"", // 780
			"",
			"",
			"",
			"",
			"Vlastnosti zboží",
			"Skupiny vlastností",
			"Vlastnosti",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 790
			"", "", "", "", "", "", "", "", "", "", // 800
			"", // 810
			"",
			"Název vlastnosti",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 820
			"",
			"",
			"d.M.yyyy H:mm",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 830
			"", // 840
			"",
			"",
			"",
			"Přidat",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 850
			"Přidat ceník", // 860
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 870
			"",
			"",
			"",
			"",
			"",
			"",
			"Skupiny komponent",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 880
			"", // 890
			"",
			"",
			"Ceníky",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 900
			"", "", "", "", "", "", "", "", "", "", // 910
			"", "", "", "", "", "", "", "", "", "", // 920
			"Tip", // 930
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 940
			"Platební metody", // 950
			"Výběr platební metody",
			"",
			"",
			"",
			"",
			"",
			"",
			"Povoleno",
			"Zakázáno",
			"", // 960
			"Platební metody",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 970
			"", "", "", "", "", "", "", "", "", "", // 980
			"", "", "", "", "", "", "", "", "", "", // 990
			"", // 1000
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Testovací režim",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1010
			"", "", "", "", "", "", "", "", "", "", // 1020
			"", "", "", "", "", "", "", "", "", "", // 1030
			"", "", "", "", "", "", "", "", "", "", // 1040
			"", "", "", "", "", "", "", "", "", "", // 1050
			"", "", "", "", "", "", "", "", "", "", // 1060
			"", "", "", "", "", "", "", "", "", "", // 1070
			"", "", "", "", "", "", "", "", "", "", // 1080
			"", "", "", "", "", "", "", "", "", "", // 1090
			"", "", "", "", "", "", "", "", "", "", // 1100
			"", "", "", "", "", "", "", "", "", "", // 1110
			"", // 1120
			"",
			"",
			"",
			"",
			"Hodnota textu pro zvolenou jazykovou mutaci a profil",
			"Upravit text",
			"Struktura",
			"Profil",
			"Texty",
			"Texty", // 1130
			"Úprava textu",
			"Implicitní text",
			"Použít vlastní text",
			"",
			"",
			"Název",
			"Katalogové číslo",
			"Počet ks",
			"Cena/ks",
			"Cena/ks s DPH", // 1140
			"DPH",
			"Celkem",
			"Celkem s DPH",
			"Vlastnost",
			"Hodnota",
			"Vlastnosti tagů",
			"",
			"Parametry:",
			"Parametry vybrané skupiny",
			"Ano", // 1150
			"Ne",
			"",
			"",
			"",
			"",
			"",
			"",
			"Výchozí",
			"Vlevo",
			"Vpravo", // 1160
			"Nahoře",
			"Dole",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1170
			"Přihlašovací jméno",
			"Heslo",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1180
			"", // 1190
			"",
			"",
			"",
			"",
			"",
			"",
			"Přidat text",
			"Odstranit text",
			"Přidat text",
			"Identifikátor textu", // 1200
			"Zadejte identifikátor nového textu.",
			"Uživatelský text {0}",
			"Nový text",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1210
			"",
			"",
			"",
			"",
			"",
			"",
			"Synchronizace {0}",
			"Synchronizace {0} se serverem",
			"Odeslat a přijmout změny {0}",
			"Odeslat změny {0} na server", // 1220
			"Odeslat {0} na server",
			"Stáhnout změny {0} ze serveru",
			"Stáhnout {0} ze serveru",
			"katalogu",
			"zákazníků",
			"objednávek",
			"nastavení",
			"vzhledu",
			"celý katalog",
			"všechny zákazníky", // 1230
			"všechny objednávky",
			"všechna nastavení",
			"celý vzhled",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1240
			"",
			"Popis",
			"Stahuji soubor...",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1250
			"", "", "", "", "", "", "", "", "", "", // 1260
			"", "", "", "", "", "", "", "", "", "", // 1270
			"", "", "", "", "", "", "", "", "", "", // 1280
			"", "", "", "", "", "", "", "", "", "", // 1290
			"", // 1300
			"Objednávky",
			"Výběr objednávky",
			"Objednávky",
			"Číslo objednávky:",
			"Vytvořeno:",
			"Přijato:",
			"Vyřízeno:",
			"",
			"",
			"", // 1310
			"",
			"",
			"",
			"",
			"",
			"",
			"Přijatá",
			"Čeká na reakci zákazníka",
			"Vyřízená",
			"Vystavená", // 1320
			"Částečně vyřízená",
			"Odeslaná",
			"Stornovaná",
			"Zpracovává se",
			"Ano",
			"Ne",
			"Parametry",
			"",
			"",
			"", // 1330
			"Stav:",
			"Požadavek na zrušení",
			"Účtováno",
			"Fakturační adresa",
			"Doručovací adresa",
			"",
			"",
			"",
			"",
			"", // 1340
			"",
			"Způsob platby:",
			"Cena (s DPH):",
			"Cena (bez DPH):",
			"Sazba DPH:",
			"",
			"",
			"",
			"",
			"Cena dopravy (s DPH):", // 1350
			"Cena dopravy (bez DPH):",
			"",
			"",
			"",
			"",
			"",
			"",
			"Odeslaná",
			"Přijatá",
			"Zrušená", // 1360
			"Odmítnutá",
			"Dokončená",
			"Zaplaceno",
			"Neznámý",
			"",
			"",
			"Doprava",
			"Způsob dopravy:",
			"Stav:",
			"", // 1370
			"",
			"Poštovné:",
			"Balné:",
			"Cena (s DPH):",
			"Cena (bez DPH):",
			"Sazba DPH:",
			"Cena (s DPH):",
			"Cena (bez DPH):",
			"Řešitel objednávky",
			"", "", "", "", "", "", "", "", "", "", // 1380
			"", // 1390
			"",
			"",
			"",
			"Cena",
			"Cena celkem (s DPH):",
			"Cena celkem (bez DPH):",
			"Cena zboží (s DPH):",
			"Cena zboží (bez DPH):",
			"Platba",
			"Datum vystavení dokladu:", // 1400
			"Datum přijetí platby:",
			"Variabilní symbol:",
			"Stav platby:",
			"Objednávka",
			"Zboží",
			"Nezadáno",
			"Na cestě",
			"Doručeno",
			"Expedováno",
			"Upravit objednávku", // 1410
			"Čeká na odeslání",
			"Čeká na expedici",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1420
			"", "", "", "", "", "", "", "", "", "", // 1430
			"", // 1440
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Smazání zákazníka",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1450
			"", "", "", "", "", "", "", "", "", "", // 1460
			"", "", "", "", "", "", "", "", "", "", // 1470
			"", "", "", "", "", "", "", "", "", "", // 1480
			"", "", "", "", "", "", "", "", "", "", // 1490
			"", // 1500
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Název textu",
			"Identifikátor textu", // 1510
			"Není vyplněn název textu.",
			"Chyba",
			"Není vyplněn identifikátor textu.",
			"Text s identifikátorem „{0}“ již existuje.",
			"Identifikátor textu (již existuje!)",
			"Identifikátor textu (musí být vyplněn!)",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1520
			"", "", "", "", "", "", "", "", "", "", // 1530
			"", "", "", "", "", "", "", "", "", "", // 1540
			"", "", "", "", "", "", "", "", "", "", // 1550
			"", "", "", "", "", "", "", "", "", "", // 1560
			"", "", "", "", "", "", "", "", "", "", // 1570
			"", "", "", "", "", "", "", "", "", "", // 1580
			"", "", "", "", "", "", "", "", "", "", // 1590
			"", "", "", "", "", "", "", "", "", "", // 1600
			"", // 1610
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Výpočet ceny",
			"Nastavení objednávky",
			"Výchozí země pro výpočet DPH", // 1620
			"Počítat z nákupní ceny",
			"Počítat z doporučené koncové ceny",
			"Základní marže (+ příplatek / - sleva v %)",
			"Základní marže (+ příplatek / - sleva v %)",
			"…",
			"DPH",
			"Příplatky a slevy",
			"Zaokrouhlování",
			"Základní způsob zaokrouhlování ceny",
			"Maska pro zaokrouhlování", // 1630
			"Způsob aplikace slev na komponenty",
			"Vytvoření čísla objednávky",
			"",
			"",
			"",
			"",
			"",
			"Základní nastavení",
			"Doba, během které lze stornovat objednávku (ve dnech)",
			"Maska pro zaokrouhlování ceny objednávky", // 1640
			"Neaplikovat slevy",
			"Součet slev",
			"Vyšší ze slev",
			"Nižší ze slev",
			"Minimální marže, jestliže cena klesne pod nákupní",
			"Nahoru",
			"Dolů",
			"Matematicky",
			"Kontrolovat cenu proti nákupní ceně",
			"", // 1650
			"",
			"",
			"",
			"",
			"",
			"Základní způsob zaokrouhlování ceny objednávky",
			"",
			"",
			"",
			"", // 1660
			"",
			"Vítá vás Quaretix InShop Manager",
			"Tento průvodce vás provede prvním nastavením programu. Pokračujte tlačítkem Další.",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1670
			"",
			"",
			"Vyhledávám SQL servery v síti. Čekejte prosím...",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1680
			"",
			"",
			"",
			"Zadejte název instance SQL serveru, pod kterou ji chcete nainstalovat",
			"Zadejte administrátorské heslo k nové instanci",
			"Kliknutím na tlačítko Další zahájíte instalaci nové instance SQL Serveru 2005 Express Edition se zvolenými parametry.",
			"",
			"",
			"",
			"", // 1690
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Instaluje se SQL server...",
			"Instalace SQL serveru", // 1700
			"Instalace SQL serveru se nezdařila: {0}",
			"",
			"",
			"",
			"",
			"Slabé heslo",
			"Heslo není dostatečně silné. Musí mít alespoň 8 znaků a obsahovat alespoň tři z těchto skupin: velká písmena, malá písmena, číslice, speciální znaky.",
			"Čekám na spuštění SQL serveru...",
			"",
			"Minimální požadavky", // 1710
			"Je vyžadován Internet Explorer 6.0 SP1 nebo novější.",
			"Počítač nemá dostatek operační paměti (je nutno alespoň 192 MB).",
			"Procesor počítače je pomalejší než doporučených 500 MHz. Chcete přesto pokračovat?",
			"Procesor počítače je pomalejší než požadovaný 1 GHz.",
			"Na disku není dostatek volného místa (je nutno alespoň 600 MB).",
			"Kontroluji minimální požadavky na systém...",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1720
			"Předobjednávky (poptávky)", // 1730
			"Uložit objednávku jako poptávku, pokud obsahuje zboží, které není na skladě",
			"Uložit objednávku jako poptávku, pokud obsahuje zboží, které má příznak 'Připravuje se'",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1740
			"", "", "", "", "", "", "", "", "", "", // 1750
			"", "", "", "", "", "", "", "", "", "", // 1760
			"", // 1770
			"",
			"Tisk",
			"Seznam objednávek",
			"Objednávka",
			"",
			"",
			"",
			"",
			"Objednávky",
			"Strana", // 1780
			"Seznam zákazníků",
			"Zákazníci",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1790
			"",
			"",
			"",
			"",
			"",
			"Adresní štítky zákazníků",
			"Štítky, strana",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1800
			"Volitelná pole", // 1810
			"",
			"",
			"",
			"",
			"",
			"Změnit stav",
			"Probíhá změna stavu objednávek...",
			"Změna stavu objednávky",
			"Objednávku {0} ve stavu „{1}“ nelze převést do stavu „{2}“.\nZ tohoto stavu je možné přejít do stavů:",
			"\n - {0}", // 1820
			"Vrátit původní hodnotu",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 1830
			"",
			"",
			"",
			"",
			"InShop_{0}.{1}",
			"",
			"Záloha prodejny ze dne {0} {1}",
			"",
			"",
			"", // 1840
			"",
			"Chyba při zálohování databáze",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1850
			"", "", "", "", "", "", "", "", "", "", // 1860
			"Konec...", // 1870
			"",
			"",
			"",
			"",
			"Zálohu nelze přesunout",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1880
			"", "", "", "", "", "", "", "", "", "", // 1890
			"", "", "", "", "", "", "", "", "", "", // 1900
			"", "", "", "", "", "", "", "", "", "", // 1910
			"", // 1920
			"",
			"",
			"",
			"",
			"",
			"Objednávka {0} je již vyřízena, její stav už nelze změnit.",
			"Jedná se o předobjednávku",
			"Vložit",
			"do čísla objednávky",
			"Odstranit označený element", // 1930
			"Maska",
			"Nastavení elementu",
			"Náhled",
			"Vlastní text",
			"Datum a čas",
			"Číslo zákazníka",
			"Pořadové číslo objednávky",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1940
			"", // 1950
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Nelze vyřídit",
			"Chybná maska čísla objednávky",
			"Maska čísla objednávky musí obsahovat pořadové číslo objednávky.", // 1960
			"Pořadové číslo v masce čísla objednávky musí být číslované.",
			"Náhodné číslo v masce čísla objednávky musí mít nastavený počet číslic.",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 1970
			"", "", "", "", "", "", "", "", "", "", // 1980
			"", "", "", "", "", "", "", "", "", "", // 1990
			"", "", "", "", "", "", "", "", "", "", // 2000
			"", "", "", "", "", "", "", "", "", "", // 2010
			"", // 2020
			"",
			"",
			"",
			"",
			"",
			"Poznámky",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2030
			"", "", "", "", "", "", "", "", "", "", // 2040
			"", "", "", "", "", "", "", "", "", "", // 2050
			"", "", "", "", "", "", "", "", "", "", // 2060
			"", "", "", "", "", "", "", "", "", "", // 2070
			"", "", "", "", "", "", "", "", "", "", // 2080
			"", "", "", "", "", "", "", "", "", "", // 2090
			"", "", "", "", "", "", "", "", "", "", // 2100
			"", "", "", "", "", "", "", "", "", "", // 2110
			"", "", "", "", "", "", "", "", "", "", // 2120
			"", // 2130
			"",
			"",
			"",
			"",
			"",
			"",
			"Zasílání novinek",
			"",
			"Tento záznam je součástí systému a nelze jej smazat.",
			"Vestavěný záznam", // 2140
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Změnit měnu", // 2150
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 2160
			"",
			"",
			"",
			"",
			"Zasílání novinek",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2170
			"", "", "", "", "", "", "", "", "", "", // 2180
			"", // 2190
			"Rozesílání zpráv o novinkách zákazníkům prodejny.",
			"Odesílání",
			"Nastavení",
			"Stav předchozího odesílání",
			"Datum:",
			"Stav:",
			"Počet odeslaných zpráv",
			"Počet neodeslaných zpráv",
			"Text předchozí zprávy",
			"Dokončit odesílání", // 2200
			"Odeslání nové zprávy o novinkách",
			"Před odesláním zobrazit náhled",
			"Odeslat zprávu",
			"Nedokončeno",
			"Dokončeno",
			"Odesílání zpráv již probíhá.",
			"Odesílání skončilo v neznámém stavu.",
			"Odesílání bylo úspěšně dokončeno.",
			"Odesílání bylo přerušeno.",
			"Odesílání se nezdařilo.", // 2210
			"Zasílání novinek",
			"",
			"",
			"",
			"V případě individuálních ceníků zákazníků neaplikovat slevy",
			"V případě cenových skupin zákazníků neaplikovat slevy",
			"Aplikace slev",
			"Nejvyšší sleva",
			"Součet slev",
			"Priorita zvláštních slev", // 2220
			"Nejvyšší sleva",
			"Nejbližší sleva",
			"Sleva podle priority",
			"výchozí",
			"dopočítáno",
			"",
			"",
			"",
			"",
			"", // 2230
			"",
			"Nastavení objednávek",
			"Nastavení objednávek a plateb",
			"",
			"",
			"Texty obchodníka",
			"Navigační texty",
			"Systémové texty",
			"Všechny texty",
			"", // 2240
			"",
			"",
			"",
			"Vlastní text {0}",
			"Vlastní číslo {0}",
			"Vlastní datum {0}",
			"",
			"Přepravní kód",
			"",
			"", // 2250
			"Hledat:",
			"",
			"Hledání",
			"Bylo dosaženo konce seznamu „{0}“. Chcete pokračovat v hledání od začátku?",
			"Text „{0}“ nebyl nalezen.",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2260
			"", // 2270
			"",
			"",
			"",
			"Chci vytvořit nový datový sklad (doporučeno)",
			"Chci se připojit k již existujícímu datovému skladu (Quaretix inShop Manager jsem již používal)",
			"",
			"",
			"",
			"",
			"", // 2280
			"",
			"Chyba při zálohování",
			"",
			"",
			"",
			"",
			"",
			"Název datového skladu",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2290
			"", "", "", "", "", "", "", "", "", "", // 2300
			"", "", "", "", "", "", "", "", "", "", // 2310
			"", "", "", "", "", "", "", "", "", "", // 2320
			"", // 2330
			"",
			"",
			"",
			"",
			"",
			"",
			"Záznam",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2340
			"", // 2350
			"",
			"",
			"",
			"",
			"",
			"Účty",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2360
			"Výchozí hodnota", // 2370
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2380
			"Protokol byl úspěšně odeslán.", // 2390
			"Protokol se nepodařilo odeslat ({0}).",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 2400
			"Účet nelze smazat",
			"Účet „{0}“ nelze smazat, protože k němu existují objednávky.",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Zvolte ceník, do kterého budou ceny importovány", // 2410
			"Vyberte měnu, ve které jsou importované ceny definovány",
			"Upřesnění importu cen",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2420
			"", "", "", "", "", "", "", "", "", "", // 2430
			"", "", "", "", "", "", "", "", "", "", // 2440
			"", "", "", "", "", "", "", "", "", "", // 2450
			"", "", "", "", "", "", "", "", "", "", // 2460
			"", "", "", "", "", "", "", "", "", "", // 2470
			"", "", "", "", "", "", "", "", "", "", // 2480
			"", "", "", "", "", "", "", "", "", "", // 2490
			"", // 2500
			"",
			"",
			"",
			"",
			"",
			"",
			"Příplatky",
			"Zvláštní příplatky v objednávce",
			"bez DPH",
			"s DPH", // 2510
			"Základní",
			"Popis",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2520
			"", // 2530
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Označit jako změněné",
			"Smazat vybrané položky",
			"Přidat novou položku", // 2540
			"",
			"",
			"",
			"Vyplnit sloupec „{0}“ hodnotou „{1}“",
			"Probíhá vyplňování hodnot...",
			"Hodnota byla vyplněna u {0} záznamů, {1} záznamů již hodnotu mělo.",
			"Hromadná změna",
			"Hromadnou změnu se nepodařilo provést.",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2550
			"", // 2560
			"",
			"",
			"",
			"Kontaktní adresa",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2570
			"", // 2580
			"",
			"",
			"",
			"",
			"",
			"Vyplnit sloupec „{0}“ hodnotou „{1}“ s přepsáním",
			"Hromadná záměna",
			"Hromadná záměna",
			"Ve sloupci „{0}“ nelze provádět hromadnou záměnu.",
			"", "", "", "", "", "", "", "", "", "", // 2590
			"", "", "", "", "", "", "", "", "", "", // 2600
			"", // 2610
			"Úvodní stránka kategorie",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Standardní úvodní stránka kategorie",
			"Vlastní úvodní stránka kategorie", // 2620
			"Zpřístupnit datový sklad ostatním uživatelům počítače",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2630
			"", // 2640
			"",
			"Profil prodejny byl změněn. Chcete změny uložit?",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2650
			"", "", "", "", "", "", "", "", "", "", // 2660
			"Podle vlastní šablony...", // 2670
			"Exportovat všechny záznamy",
			"Exportovat záznamy podle filtru",
			"Výběr filtru",
			"Upravit filtr",
			"Přidat filtr",
			"",
			"",
			"",
			"",
			"Platební brána ComGate", // 2680
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2690
			"", "", "", "", "", "", "", "", "", "", // 2700
			"", "", "", "", "", "", "", "", "", "", // 2710
			"", "", "", "", "", "", "", "", "", "", // 2720
			"", "", "", "", "", "", "", "", "", "", // 2730
			"Nesetříděné zobrazení", // 2740
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2750
			"", "", "", "", "", "", "", "", "", "", // 2760
			"", "", "", "", "", "", "", "", "", "", // 2770
			"", "", "", "", "", "", "", "", "", "", // 2780
			"", // 2790
			"",
			"",
			"",
			"",
			"Vyberte schéma exportu",
			"Uložit",
			"Uložit jako...",
			"Smazat",
			"Pole:",
			"Název v dokumentu:", // 2800
			"Popis:",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2810
			"", "", "", "", "", "", "", "", "", "", // 2820
			"", "", "", "", "", "", "", "", "", "", // 2830
			"", // 2840
			"",
			"",
			"",
			"",
			"",
			"",
			"Upravit",
			"Načíst ze souboru",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2850
			"", "", "", "", "", "", "", "", "", "", // 2860
			"", "", "", "", "", "", "", "", "", "", // 2870
			"", "", "", "", "", "", "", "", "", "", // 2880
			"", "", "", "", "", "", "", "", "", "", // 2890
			"", // 2900
			"",
			"",
			"",
			"",
			"Exportovat",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2910
			"", // 2920
			"",
			"",
			"",
			"Exportovat...",
			"Importovat...",
			"Importovat texty z formátu XML",
			"Importovat texty z textového formátu",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2930
			"", // 2940
			"",
			"",
			"",
			"",
			"",
			"",
			"Platební metodu „{0}“ nelze smazat, protože musí zůstat povolena alespoň jedna platební metoda.",
			"Kurz",
			"",
			"", "", "", "", "", "", "", "", "", "", // 2950
			"", "", "", "", "", "", "", "", "", "", // 2960
			"", "", "", "", "", "", "", "", "", "", // 2970
			"", "", "", "", "", "", "", "", "", "", // 2980
			"", // 2990
			"",
			"",
			"",
			"Opravdu chcete odeslat novou zprávu o novinkách?",
			"Odeslání zprávy",
			"Zkušební odeslání",
			"Opravdu chcete odeslat zkušební zprávu?",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3000
			"", "", "", "", "", "", "", "", "", "", // 3010
			"", "", "", "", "", "", "", "", "", "", // 3020
			"", "", "", "", "", "", "", "", "", "", // 3030
			"", "", "", "", "", "", "", "", "", "", // 3040
			"Věrnostní program", // 3050
			"Pozastavit bodový účet",
			"Aktivovat věrnostní program",
			"Připsat body",
			"Nastavit hodnoty",
			"Stav bodového účtu",
			"Výchozí",
			"Aktivní",
			"Zakázaný",
			"Pozastavený",
			"Stav bodového účtu", // 3060
			"Opravdu chcete vybraným účtům nastavit výchozí stav bodového účtu?",
			"Opravdu chcete vybraným účtům aktivovat bodový účet?",
			"Opravdu chcete vybraným účtům pozastavit bodový účet?",
			"Opravdu chcete vybraným účtům zakázat bodový účet?",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3070
			"", "", "", "", "", "", "", "", "", "", // 3080
			"", "", "", "", "", "", "", "", "", "", // 3090
			"", "", "", "", "", "", "", "", "", "", // 3100
			"", "", "", "", "", "", "", "", "", "", // 3110
			"", // 3120
			"",
			"",
			"",
			"",
			"Uložit",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3130
			"", "", "", "", "", "", "", "", "", "", // 3140
			"", "", "", "", "", "", "", "", "", "", // 3150
			"", "", "", "", "", "", "", "", "", "", // 3160
			"", "", "", "", "", "", "", "", "", "", // 3170
			"", "", "", "", "", "", "", "", "", "", // 3180
			"", "", "", "", "", "", "", "", "", "", // 3190
			"", "", "", "", "", "", "", "", "", "", // 3200
			"", "", "", "", "", "", "", "", "", "", // 3210
			"", "", "", "", "", "", "", "", "", "", // 3220
			"", // 3230
			"",
			"Novinky neregistrovaným zákazníkům",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3240
			"", // 3250
			"",
			"",
			"",
			"",
			"",
			"",
			"Personalizovat ceny podle přiřazení k cenové skupině",
			"Odeslat všem zákazníkům přihlášeným k odběru",
			"Odeslat jen zákazníkům ve vybraných skupinách",
			"Historie rozesílání", // 3260
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3270
			"", "", "", "", "", "", "", "", "", "", // 3280
			"", "", "", "", "", "", "", "", "", "", // 3290
			"", "", "", "", "", "", "", "", "", "", // 3300
			"", "", "", "", "", "", "", "", "", "", // 3310
			"", "", "", "", "", "", "", "", "", "", // 3320
			"", "", "", "", "", "", "", "", "", "", // 3330
			"", "", "", "", "", "", "", "", "", "", // 3340
			"", "", "", "", "", "", "", "", "", "", // 3350
			"", "", "", "", "", "", "", "", "", "", // 3360
			"", "", "", "", "", "", "", "", "", "", // 3370
			"", "", "", "", "", "", "", "", "", "", // 3380
			"", "", "", "", "", "", "", "", "", "", // 3390
			"", "", "", "", "", "", "", "", "", "", // 3400
			"", "", "", "", "", "", "", "", "", "", // 3410
			"", "", "", "", "", "", "", "", "", "", // 3420
			"", "", "", "", "", "", "", "", "", "", // 3430
			"", "", "", "", "", "", "", "", "", "", // 3440
			"", "", "", "", "", "", "", "", "", "", // 3450
			"", "", "", "", "", "", "", "", "", "", // 3460
			"", "", "", "", "", "", "", "", "", "", // 3470
			"", "", "", "", "", "", "", "", "", "", // 3480
			"", "", "", "", "", "", "", "", "", "", // 3490
			"", // 3500
			"",
			"Zálohování vyžaduje oprávnění správce. Chcete program spustit znovu jako správce?",
			"",
			"",
			"",
			"",
			"Zadaný název instance je vyhrazené slovo a nelze jej použít.",
			"",
			"Najednou lze k úpravě otevřít nejvýše 10 záznamů.",
			"Přidat šablonu", // 3510
			"Odstranit šablonu",
			"",
			"",
			"",
			"",
			"(nevybráno)",
			"Zálohu se nepodařilo přesunout do zvoleného umístění, zůstala uložena v souboru {0}.\nChcete otevřít složku se zálohou?",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3520
			"", // 3530
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Texty",
			"", // 3540
			"",
			"",
			"",
			"",
			"SMS Sender",
			"Povolit SMS Sender",
			"Nastavení SMS zpráv",
			"Výběr SMS brány:",
			"Odesílání SMS",
			"Odeslat spolu s e-mailem.", // 3550
			"Odeslat SMS při změně stavu objednávky na:",
			"Přijata obchodníkem",
			"Nelze vyřídit",
			"Vyřizuje se",
			"Stornováno",
			"Expedováno",
			"Na cestě",
			"Při čtení nastavení došlo k chybě. Vyplňte prosím ručně všechna nastavení.",
			"SMS Sender",
			"Je nutné vybrat SMS bránu.", // 3560
			"Je nutné vyplnit jméno SMS účtu.",
			"Je nutné vyplnit heslo SMS účtu.",
			"Texty SMS zpráv",
			"",
			"",
			"Program nemá oprávnění uložit instalaci SQL Serveru. Chcete jej spustit znovu jako správce?",
			"Program nemá oprávnění uložit instalaci SQL Serveru. Chcete přesto pokračovat?",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3570
			"", // 3580
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Kontaktní adresa (nákup bez registrace)",
			"",
			"", // 3590
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Číslo účtu příjemce",
			"Číslo účtu klienta", // 3600
			"Token účtu klienta",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 3610
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Službu SQL Server Browser se nepodařilo nastavit na automatické spouštění. Nastavte ji prosím ručně.",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3620
			"", // 3630
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Kontaktní adresa",
			"", // 3640
			"",
			"",
			"Doplňkové proměnné",
			"Importovat data ze souboru *.xml, *.csv nebo *.txt",
			"ID služby",
			"",
			"",
			"",
			"",
			"", // 3650
			"",
			"",
			"Protokol exportu",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 3660
			"",
			"K účtu „{0}“ existují objednávky. Co chcete s účtem udělat?",
			"Zablokovat přístup k účtu (účet nemazat)",
			"Smazat účet včetně jeho objednávek",
			"Nic nedělat",
			"",
			"",
			"ComGate",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3670
			"", "", "", "", "", "", "", "", "", "", // 3680
			"", "", "", "", "", "", "", "", "", "", // 3690
			"", "", "", "", "", "", "", "", "", "", // 3700
			"", // 3710
			"",
			"Export zákazníků",
			"Export objednávek",
			"Jen změny",
			"Vše",
			"",
			"",
			"",
			"Vyberte alespoň jednu položku k exportu.",
			"", // 3720
			"",
			"",
			"",
			"Probíhá kontrola služby SQL Server Browser...",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3730
			"", // 3740
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Nastavení exportu",
			"", // 3750
			"Synchronizace dat ze serveru před exportem",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 3760
			"Doprava zdarma",
			"",
			"Odkaz se nepodařilo otevřít. Adresu můžete zkopírovat:",
			"",
			"Nelze zapisovat na zálohovací zařízení: ",
			"Soubor zálohy nelze přesunout: ",
			"Některé údaje v konfiguraci byly během úprav změněny z jiného místa. Právě provedené změny nebyly uloženy!",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3770
			"Datový sklad je databáze, ve které jsou uložena všechna data prodejny.", // 3780
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3790
			"", "", "", "", "", "", "", "", "", "", // 3800
			"", "", "", "", "", "", "", "", "", "", // 3810
			"", "", "", "", "", "", "", "", "", "", // 3820
			"", "", "", "", "", "", "", "", "", "", // 3830
			"", // 3840
			"Licence {0} neumožňuje používat všechny povolené platební metody.",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 3850
			"",
			"",
			"",
			"",
			"",
			"Soubor s daty je pravděpodobně poškozen.",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3860
			"", // 3870
			"",
			"",
			"",
			"",
			"",
			"",
			"Pro hromadnou záměnu vyberte alespoň dva záznamy.",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3880
			"EAN", // 3890
			"Katalogové číslo",
			"",
			"",
			"",
			"",
			"Doprava zdarma pro celou objednávku",
			"Zakázaný produkt",
			"Zákaz zobrazení v XML feedech",
			"",
			"", // 3900
			"",
			"Mezerníkem lze změnit stav vybrané objednávky na další stav. Chcete tuto funkci používat?",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", // 3910
			"",
			"",
			"",
			"",
			"Platba zdarma podle způsobu dopravy",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3920
			"", "", "", "", "", "", "", "", "", "", // 3930
			" Oblíbené", // 3940
			"Přidat do oblíbených",
			"Odebrat z oblíbených",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 3950
			"", "", "", "", "", "", "", "", "", "", // 3960
			"", "", "", "", "", "", "", "", "", "", // 3970
			"", "", "", "", "", "", "", "", "", "", // 3980
			"", "", "", "", "", "", "", "", "", "", // 3990
			"", "", "", "", "", "", "", "", "", "", // 4000
			"", "", "", "", "", "", "", "", "", "", // 4010
			"", // 4020
			"- od posledního úspěšného přenosu:",
			"- od data:",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4030
			"", "", "", "", "", "", "", "", "", "", // 4040
			"", // 4050
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Přejít na účet zákazníka",
			"", "", "", "", "", "", "", "", "", "", // 4060
			"", "", "", "", "", "", "", "", "", "", // 4070
			"", "", "", "", "", "", "", "", "", "", // 4080
			"", "", "", "", "", "", "", "", "", "", // 4090
			"", "", "", "", "", "", "", "", "", "", // 4100
			"", "", "", "", "", "", "", "", "", "", // 4110
			"", "", "", "", "", "", "", "", "", "", // 4120
			"", "", "", "", "", "", "", "", "", "", // 4130
			"", "", "", "", "", "", "", "", "", "", // 4140
			"", "", "", "", "", "", "", "", "", "", // 4150
			"", "", "", "", "", "", "", "", "", "", // 4160
			"", "", "", "", "", "", "", "", "", "", // 4170
			"", "", "", "", "", "", "", "", "", "", // 4180
			"", "", "", "", "", "", "", "", "", "", // 4190
			"", "", "", "", "", "", "", "", "", "", // 4200
			"", "", "", "", "", "", "", "", "", "", // 4210
			"", "", "", "", "", "", "", "", "", "", // 4220
			"", "", "", "", "", "", "", "", "", "", // 4230
			"", "", "", "", "", "", "", "", "", "", // 4240
			"", "", "", "", "", "", "", "", "", "", // 4250
			"", "", "", "", "", "", "", "", "", "", // 4260
			"", "", "", "", "", "", "", "", "", "", // 4270
			"", "", "", "", "", "", "", "", "", "", // 4280
			"", "", "", "", "", "", "", "", "", "", // 4290
			"", "", "", "", "", "", "", "", "", "", // 4300
			"", "", "", "", "", "", "", "", "", "", // 4310
			"", "", "", "", "", "", "", "", "", "", // 4320
			"", "", "", "", "", "", "", "", "", "", // 4330
			"", "", "", "", "", "", "", "", "", "", // 4340
			"", "", "", "", "", "", "", "", "", "", // 4350
			"", "", "", "", "", "", "", "", "", "", // 4360
			"", "", "", "", "", "", "", "", "", "", // 4370
			"", "", "", "", "", "", "", "", "", "", // 4380
			"", "", "", "", "", "", "", "", "", "", // 4390
			"", "", "", "", "", "", "", "", "", "", // 4400
			"", "", "", "", "", "", "", "", "", "", // 4410
			"", "", "", "", "", "", "", "", "", "", // 4420
			"", // 4430
			"",
			"",
			"",
			"Uživatelský příznak",
			"Výprodej",
			"Uživatelská data",
			"Klíče produktu",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4440
			"", "", "", "", "", "", "", "", "", "", // 4450
			"", "", "", "", "", "", "", "", "", "", // 4460
			"", "", "", "", "", "", "", "", "", "", // 4470
			"", "", "", "", "", "", "", "", "", "", // 4480
			"", // 4490
			"",
			"",
			"",
			"",
			"Objednávka z Heureka Košíku",
			"Pro instalaci SQL Serveru je potřeba Windows Installer 4.5. Chcete jej nyní nainstalovat?",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4500
			"", "", "", "", "", "", "", "", "", "", // 4510
			"", // 4520
			"",
			"Export",
			"Používat protokol exportu",
			"Nepoužívat protokol exportu",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4530
			"Stránka je vyplněna správně", // 4540
			"Aktuální stránka",
			"Stránka obsahuje chyby: ",
			"Stránka zatím nebyla vyplněna",
			"Stránka je přeskočena",
			"",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4550
			"", "", "", "", "", "", "", "", "", "", // 4560
			"", "", "", "", "", "", "", "", "", "", // 4570
			"", "", "", "", "", "", "", "", "", "", // 4580
			"", "", "", "", "", "", "", "", "", "", // 4590
			"", "", "", "", "", "", "", "", "", "", // 4600
			"", "", "", "", "", "", "", "", "", "", // 4610
			"", "", "", "", "", "", "", "", "", "", // 4620
			"", "", "", "", "", "", "", "", "", "", // 4630
			"", // 4640
			"",
			"",
			"",
			"",
			"",
			"Import dat z jiného e-shopu...",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4650
			"", "", "", "", "", "", "", "", "", "", // 4660
			"", // 4670
			"Převod dat konektoru",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Money Sx (S4/S5)",
			"", // 4680
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Přenést již přenesené objednávky (pokud v Money Sx již existují, akce nebude mít žádný efekt!)",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4690
			"", "", "", "", "", "", "", "", "", "", // 4700
			"", "", "", "", "", "", "", "", "", "", // 4710
			"", "", "", "", "", "", "", "", "", "", // 4720
			"", "", "", "", "", "", "", "", "", "", // 4730
			"", // 4740
			"",
			"",
			"",
			"Přehled EET tržeb – jednoduchý",
			"Přehled EET tržeb – podrobný",
			"Přehled odeslaných tržeb EET",
			"Účtenky EET pro zákazníka",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 4750
			"", "", "", "", "", "", "", "", "", "", // 4760
			"", "", "", "", "", "", "", "", "", "", // 4770
			"", "", "", "", "", "", "", "", "", "", // 4780
			"", "", "", "", "", "", "", "", "", "", // 4790
			"", "", "", "", "", "", "", "", "", "", // 4800
			"", "", "", "", "", "", "", "", "", "", // 4810
			"", "", "", "", "", "", "", "", "", "", // 4820
			"", "", "", "", "", "", "", "", "", "", // 4830
			"", "", "", "", "", "", "", "", "", "", // 4840
			"", "", "", "", "", "", "", "", "", "", // 4850
			"", "", "", "", "", "", "", "", "", "", // 4860
			"", "", "", "", "", "", "", "", "", "", // 4870
			"", "", "", "", "", "", "", "", "", "", // 4880
			"", "", "", "", "", "", "", "", "", "", // 4890
			"", "", "", "", "", "", "", "", "", "", // 4900
			"", "", "", "", "", "", "", "", "", "", // 4910
			"", "", "", "", "", "", "", "", "", "", // 4920
			"", "", "", "", "", "", "", "", "", "", // 4930
			"", "", "", "", "", "", "", "", "", "", // 4940
			"", "", "", "", "", "", "", "", "", "", // 4950
			"", "", "", "", "", "", "", "", "", "", // 4960
			"", "", "", "", "", "", "", "", "", "", // 4970
			"", "", "", "", "", "", "", "", "", "", // 4980
			"", "", "", "", "", "", "", "", "", "", // 4990
			"", "", "", "", "", "", "", "", "", "", // 5000
			"", "", "", "", "", "", "", "", "", "", // 5010
			"", "", "", "", "", "", "", "", "", "", // 5020
			"", "", "", "", "", "", "", "", "", "", // 5030
			"", "", "", "", "", "", "", "", "", "", // 5040
			"", "", "", "", "", "", "", "", "", "", // 5050
			"", "", "", "", "", "", "", "", "", "", // 5060
			"", "", "", "", "", "", "", "", "", "", // 5070
			"", "", "", "", "", "", "", "", "", "", // 5080
			"", "", "", "", "", "", "", "", "", "", // 5090
			"", "", "", "", "", "", "", "", "", "", // 5100
			"", "", "", "", "", "", "", "", "", "", // 5110
			"", "", "", "", "", "", "", "", "", "", // 5120
			"", "", "", "", "", "", "", "", "", "", // 5130
			"", "", "", "", "", "", "", "", "", "", // 5140
			"", // 5150
			"",
			"",
			"",
			"",
			"Cesta k souboru protokolu",
			"",
			"",
			"",
			"",
			"", "", "", "", "", "", "", "", "", "", // 5160
			"", "", "", "", "", "", "", "", "", "", // 5170
			"", "", "", "", "", "", "", "", "", "", // 5180
			"", "", "", "", "", "", "", "", "", "", // 5190
			"Žádný záznam", // 5200
			"1 záznam",
			"{0} záznamy",
			"{0} záznamů",
			"(vybráno: {0})",
			"Zobrazen 1 záznam z {0}",
			"Zobrazeny {0} záznamy z {1}",
			"Zobrazeno {0} záznamů z {1}",
			"Jazyk rozhraní",
			"",
			"", "", "", "", "", "", "", "", "", "", // 5210
			"", "", "", "", "", "", "", "", "", "", // 5220
			"", "", "", "", "", "", "", "", "", "", // 5230
			"", "", "", "", "", "", "", "", "", "", // 5240
			"", "", "", "", "", "", "", "", "", "", // 5250
			"", "", "", "", "", "", "", "", "", "", // 5260
			"", "", "", "", "", "", "", "", "", "", // 5270
			"", "", "", "", "", "", "", "", "", "", // 5280
			"", "", "", "", "", "", "", "", "", "", // 5290
			"", "", "", "", "", "", "", "", "", "", // 5300
			"", "", "", "", "", "", "", "", "", "", // 5310
			"", "", "", "", "", "", "", "", "", "", // 5320
			"", "", "", "", "", "", "", "", "", "", // 5330
			"", "", "", "", "", "", "", "", "", "", // 5340
			"", "", "", "", "", "", "", "", "", "", // 5350
			"", "", "", "", "", "", "", "", "", "", // 5360
			"", "", "", "", "", "", "", "", "", "", // 5370
			"", "", "", "", "", "", "", "", "", "", // 5380
			"", "", "", "", "", "", "", "", "", "", // 5390
			"", "", "", "", "", "", "", "", "", "", // 5400
			"", "", "", "", "", "", "", "", "", "", // 5410
			"", "", "", "", "", "", "", "", "", "", // 5420
			"", "", "", "", "", "", "", "", "", "", // 5430
			"", "", "", "", "", "", "", "", "", "", // 5440
			"", "", "", "", "", "", "", "", "", "", // 5450
			"", "", "", "", "", "", "", "", "", "", // 5460
			"", "", "", "", "", "", "", "", "", "", // 5470
			"", "", "", "", "", "", "", "", "", "", // 5480
			"", "", "", "", "", "", "", "", "", "", // 5490
			"", "", "", "", "", "", "", "", "", "", // 5500
			"", "", "", "", "", "", "", "", "", "", // 5510
			"", "", "", "", "", "", "", "", "", "", // 5520
			"", "", "", "", "", "", "", "", "", "", // 5530
			"", "", "", "", "", "", "", "", "", "", // 5540
			"", "", "", "", "", "", "", "", "", "", // 5550
			"", "", "", "", "", "", "", "", "", "", // 5560
			"", "", "", "", "", "", "", "", "", "", // 5570
			"", "", "", "", "", "", "", "", "", "", // 5580
			"", "", "", "", "", "", "", "", "", "", // 5590
			"", "", "", "", "", "", "", "", "", "", // 5600
			"", "", "", "", "", "", "", "", "", "", // 5610
			"", "", "", "", "", "", "", "", "", "", // 5620
			"", "", "", "", "", "", "", "", "", "", // 5630
			"", "", "", "", "", "", "", "", "", "", // 5640
			"", "", "", "", "", "", "", "", "", "", // 5650
			"", "", "", "", "", "", "", "", "", "", // 5660
			"", "", "", "", "", "", "", "", "", "", // 5670
			"", "", "", "", "", "", "", "", "", "", // 5680
			"", "", "", "", "", "", "", "", "", "", // 5690
			"", "", "", "", "", "", "", "", "", "", // 5700
			"", "", "", "", "", "", "", "", "", "", // 5710
			"", "", "", "", "", "", "", "", "", "", // 5720
			"", "", "", "", "", "", "", "", "", "", // 5730
			"", "", "", "", "", "", "", "", "", "", // 5740
			"", "", "", "", "", "", "", "", "", "", // 5750
			"", "", "", "", "", "", "", "", "", "", // 5760
			"", "", "", "", "", "", "", "", "", "", // 5770
			"", "", "", "", "", "", "", "", "", "", // 5780
			"", "", "", "", "", "", "", "", "", "", // 5790
			"", "", "", "", "", "", "", "", "", "", // 5800
			"", "", "", "", "", "", "", "", "", "", // 5810
			"", "", "", "", "", "", "", "", "", "", // 5820
			"", "", "", "", "", "", "", "", "", "", // 5830
			"", "", "", "", "", "", "", "", "", "", // 5840
			"", "", "", "", "", "", "", "", "", "", // 5850
			"", "", "", "", "", "", "", "", "", "", // 5860
			"", "", "", "", "", "", "", "", "", "", // 5870
			"", "", "", "", "", "", "", "", "", "", // 5880
			"", "", "", "", "", "", "", "", "", "", // 5890
			"", "", "", "", "", "", "", "", "", "", // 5900
			"", "", "", "", "", "", "", "", "", "", // 5910
			"", "", "", "", "", "", "", "", "", "", // 5920
			"", "", "", "", "", "", "", "", "", "", // 5930
			"", "", "", "", "", "", "", "", "", "", // 5940
			"", "", "", "", "", "", "", "", "", "", // 5950
			"", "", "", "", "", "", "", "", "", "", // 5960
			"", "", "", "", "", "", "", "", "", "", // 5970
			"", "", "", "", "", "", "", "", "", "", // 5980
			"", "", "", "", "", "", "", "", "", "", // 5990
			"", // 6000
			"Sazby DPH",
			"Sazba DPH",
			"Sazba DPH je již používána. Opravdu ji chcete smazat?",
			"",
			"",
			"",
			"",
			"",
			"",
			"Chyba", // 6010
			"Soubor {0} neexistuje.",
			"Soubor {0} je používán jiným programem. Zavřete jej a zkuste to znovu.",
			"Sloupec {0}",
			"Změna sloupce",
			"Pole „{0}“ musí být přiřazeno ke sloupci importovaného souboru.",
			"Soubor je příliš malý, neobsahuje žádná data.",
		};
	}
}
