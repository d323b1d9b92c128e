/*
 * Declares KnownUrlPart, which adds nothing to InShopBaseTagProvider and has no ToolboxData
 * attribute.
 */
namespace Quaretix.InShop.Modules {
    public class KnownUrlPart : InShopBaseTagProvider {
    }
}
