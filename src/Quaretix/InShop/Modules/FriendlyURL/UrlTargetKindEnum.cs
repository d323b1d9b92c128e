/*
 * Three URL target kinds, product, level and language, numbered from zero.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	enum UrlTargetKindEnum {
		Product,
		Level,
		Language
	}
}
