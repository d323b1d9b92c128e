/*
 * Cursor-style collection contracts: a collection is walked with First, Next, Prev, Last, Bof, Eof
 * and RecNo, items are read by name, and selection can be tracked.
 */
namespace Quaretix.InShop.Modules
{
	#region IIsSelectedInColl, IInShopCollection, IInShopItem

	public interface IIsSelectedInColl
	{
		object SelectedValue {get; set;}
		int SelectedIndex {get; set;}
		bool CurrentRecIsSelected {get;}
	}

	public interface IInShopCollection
	{
		bool Bof();
		int Count {get;}
		IInShopItem CurrentItem();
		bool Eof();
		bool First();
		bool Last();
		bool Next();
		bool Prev();
		int RecNo {get; set;}
	}

	public interface IInShopItem
	{
		object GetValue(string name);
	}

	#endregion
}
