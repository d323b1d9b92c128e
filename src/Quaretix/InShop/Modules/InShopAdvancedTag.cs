namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// A tag whose parameter defaults the layout defines per profile.
	/// </summary>
	public interface IInShopAdvancedTag
	{
		InShopAdvancedTagInfo GetAdvancedTagInfo();
	}

	public interface IInShopAdvancedTagInfo
	{
	}

	public interface IInShopAdvancedTagParamInfo
	{
	}

	public interface IInShopAdvancedTagParamValueInfo
	{
	}

	public enum EnumListStyle
	{
		Vertical,
		Horizontal
	}
}
