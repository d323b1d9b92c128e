/*
 * Supplies a current value to a sender and takes change notices from slaves.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	public interface ILazyMaster<DataType> {
		DataType GetActualValue(object Sender);
		void SlaveChangedNotification(object Sender);
	}
}
