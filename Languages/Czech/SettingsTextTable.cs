/*
 * Holds Czech interface texts for settings screens as a single static array of "[key]=text"
 * strings. Each key names a tree item, a form control or a message with a dotted prefix and a
 * member name. The class has no methods: the entries are only data.
 */
namespace Quaretix.InShop.Designer.Languages {

	/// <summary>
	/// Texts of the "Settings" table ("[key]=text"). The texts were not part of the first commit: each was written from the
	/// call site that reads it.
	/// </summary>
	public class SettingsTextTable {
		/// <summary>
		/// Each entry is one string made of the key in square brackets, then '=', then the Czech
		/// text. The text may contain colons or question marks, but no text in this array contains
		/// '='. No key is repeated. Related keys share a prefix such as FormEditActionRule or
		/// PriceAdjustForm, though the unprefixed msgQuerySaveChanges sits among the
		/// PriceAdjustForm keys. static readonly fixes only the array reference, so any code can
		/// still overwrite an element.
		/// </summary>
		public static readonly string[] strings = {
			"[AgendTreeItem.GDPRSettings.Name]=Nastavení ochrany údajů",
			"[AgendTreeItem.GDPRSettings.ToolTip]=Nastavení ochrany osobních údajů zákazníků",
			"[AgendTreeItem.OrderSettings.ToolTip]=Nastavení objednávek, cen a jejich zaokrouhlování",
			"[AgendTreeItem.SeoSettings.Name]=Nastavení SEO",
			"[AgendTreeItem.SeoSettings.ToolTip]=Adresy stránek a pravidla pro vyhledávače",
			"[FormEditActionRule.Caption]=Pravidlo akce",
			"[FormEditActionRule.btnCancel]=Storno",
			"[FormEditActionRule.lblName]=Název:",
			"[FormEditActionRule.lblObjectType]=Typ objektu:",
			"[FormEditActionRule.lblAction]=Akce:",
			"[FormEditActionRule.lblOtherParams]=Další parametry:",
			"[FormEditActionRule.lblPath]=Cesta:",
			"[FormEditActionRule.msgActionAndPathRequired]=Zadejte akci a cestu.",
			"[FormLegacyAssignReasons.Caption]=Přiřazení důvodů zpracování stávajícím zákazníkům",
			"[PriceAdjustForm.Caption]=Úprava cen",
			"[PriceAdjustForm.btnCancel]=Storno",
			"[PriceAdjustForm.AdjustEnabled]=Upravovat ceny",
			"[PriceAdjustForm.OnlyOnEndPrice]=Jen u koncové ceny",
			"[PriceAdjustForm.OnlyForCalculatedPrice]=Jen u vypočtené ceny",
			"[PriceAdjustForm.OnlyForAction]=Jen u akčních cen",
			"[PriceAdjustForm.ApplyOnPriceWithoutVAT]=Upravit cenu bez DPH",
			"[PriceAdjustForm.ApplyOnPriceWithVAT]=Upravit cenu s DPH",
			"[PriceAdjustForm.RecalculatePriceWithoutVat]=Přepočítat cenu bez DPH",
			"[PriceAdjustForm.PriceFrom]=Cena od",
			"[PriceAdjustForm.PriceTo]=Cena do",
			"[PriceAdjustForm.SubtractValue]=Odečíst",
			"[PriceAdjustForm.OrderCondition]=Podmínka",
			"[PriceAdjustForm.UseBaseRounding]=Základní zaokrouhlení",
			"[PriceAdjustForm.BaseRounding]=Zaokrouhlit na",
			"[msgQuerySaveChanges]=Nastavení bylo změněno. Chcete změny uložit?",
			"[PriceAdjustForm.BaseRoundingType]=Typ zaokrouhlení",
			"[PriceAdjustForm.UseBigRounding]=Hrubé zaokrouhlení",
			"[PriceAdjustForm.MinPriceForBigRounding]=Hrubě zaokrouhlit od ceny",
			"[PriceAdjustForm.BigRounding]=Hrubě zaokrouhlit na",
			"[PriceAdjustForm.BigRoundingType]=Typ hrubého zaokrouhlení",
			"[PriceAdjustForm.MaxBigRoundUp]=Nejvýše nahoru o",
			"[PriceAdjustForm.MaxBigRoundDown]=Nejvýše dolů o",
			"[PriceAdjustForm.SubtractOnlyWhenBigRound]=Odečíst jen při hrubém zaokrouhlení"
	};
	}
}
