
/*
 * Zero is Undefined, so a default-initialized value reads as undefined.
 */
namespace Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule {
	public enum ActionObjectTypeEnum {
		Undefined = 0,
		Product = 1
	}
}
