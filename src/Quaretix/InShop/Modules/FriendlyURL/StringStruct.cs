/*
 * Value type wrapping one string reference; its default has S null.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	public struct StringStruct {
		public string S;
	}
}
