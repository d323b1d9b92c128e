namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for ProductAssemblyCollection.
	/// </summary>
	public class ProductAssemblyCollection : BasicCollection
	{
		public ProductAssemblyCollection()
		{
		}
	}
}
