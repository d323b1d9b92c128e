/*
 * Its values match the strings FriendlyUrlSection parses from config with Enum.Parse.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	public enum PreferLevels {
		DoNotUse,
		PreferLevels,
		NonpreferLevels,
	}
}
