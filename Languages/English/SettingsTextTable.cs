/*
 * Holds the English texts for several settings screens in one static string array of bracketed
 * keys followed by '=' and the text: tree items for data protection, order and SEO settings, the
 * action rule editor, the price adjustment form and a prompt to save changes.
 */
namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// Texts of the "Settings" table ("[key]=text"). The texts were not part of the first commit: each was written from the
  /// call site that reads it.
  /// </summary>
  public class SettingsTextTable
  {
    /// <summary>
    /// The array's order does not follow the key prefixes: the unprefixed msgQuerySaveChanges key
    /// sits among the PriceAdjustForm entries. Keys are dotted paths whose first part names the
    /// form or tree item and whose last part names the control or message, such as btnCancel or
    /// Caption. FormEditActionRule and PriceAdjustForm each have their own Cancel entry under a
    /// separate key, so changing one leaves the other as it is.
    /// </summary>
    public static readonly string[] strings = {
      "[AgendTreeItem.GDPRSettings.Name]=Data protection settings",
      "[AgendTreeItem.GDPRSettings.ToolTip]=Settings of the protection of customers' personal data",
      "[AgendTreeItem.OrderSettings.ToolTip]=Settings of orders, prices and their rounding",
      "[AgendTreeItem.SeoSettings.Name]=SEO settings",
      "[AgendTreeItem.SeoSettings.ToolTip]=Page addresses and rules for search engines",
      "[FormEditActionRule.Caption]=Action rule",
      "[FormEditActionRule.btnCancel]=Cancel",
      "[FormEditActionRule.lblName]=Name:",
      "[FormEditActionRule.lblObjectType]=Object type:",
      "[FormEditActionRule.lblAction]=Action:",
      "[FormEditActionRule.lblOtherParams]=Other parameters:",
      "[FormEditActionRule.lblPath]=Path:",
      "[FormEditActionRule.msgActionAndPathRequired]=Enter the action and the path.",
      "[FormLegacyAssignReasons.Caption]=Assigning processing reasons to existing customers",
      "[PriceAdjustForm.Caption]=Price adjustment",
      "[PriceAdjustForm.btnCancel]=Cancel",
      "[PriceAdjustForm.AdjustEnabled]=Adjust prices",
      "[PriceAdjustForm.OnlyOnEndPrice]=Only on the end price",
      "[PriceAdjustForm.OnlyForCalculatedPrice]=Only for a calculated price",
      "[PriceAdjustForm.OnlyForAction]=Only for promotional prices",
      "[PriceAdjustForm.ApplyOnPriceWithoutVAT]=Adjust the price without VAT",
      "[PriceAdjustForm.ApplyOnPriceWithVAT]=Adjust the price with VAT",
      "[PriceAdjustForm.RecalculatePriceWithoutVat]=Recalculate the price without VAT",
      "[PriceAdjustForm.PriceFrom]=Price from",
      "[PriceAdjustForm.PriceTo]=Price to",
      "[PriceAdjustForm.SubtractValue]=Subtract",
      "[PriceAdjustForm.OrderCondition]=Condition",
      "[PriceAdjustForm.UseBaseRounding]=Base rounding",
      "[PriceAdjustForm.BaseRounding]=Round to",
      "[msgQuerySaveChanges]=The settings were changed. Do you want to save the changes?",
      "[PriceAdjustForm.BaseRoundingType]=Rounding type",
      "[PriceAdjustForm.UseBigRounding]=Coarse rounding",
      "[PriceAdjustForm.MinPriceForBigRounding]=Coarse rounding from price",
      "[PriceAdjustForm.BigRounding]=Coarse rounding to",
      "[PriceAdjustForm.BigRoundingType]=Coarse rounding type",
      "[PriceAdjustForm.MaxBigRoundUp]=At most up by",
      "[PriceAdjustForm.MaxBigRoundDown]=At most down by",
      "[PriceAdjustForm.SubtractOnlyWhenBigRound]=Subtract only with coarse rounding"
   };
  }
}
