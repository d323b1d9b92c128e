/*
 * Three-way state; a default-initialized value is Unknown, because it is zero.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	public enum NonpreferredLevelState {
		Unknown,
		Nonpreferred,
		Neutral
	}
}
