/*
 * Product, level and language targets, each also listed in a friendly form.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	enum TargetTypeCodeEnum {
		Product,
		Level,
		Language,

		FriendlyProduct,
		FriendlyLevel,
		FriendlyLanguage
	}
}
