/*
 * Declares an empty collection type for products wanted for a wedding, and a plain record holding
 * a fondness level together with product and account IDs. Only the fondness level has a public
 * setter. The IDs and the related product and account have none, so they keep their defaults
 * unless set inside the class.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	#region Weding product collection
	public class WantedProductForWeddingCollection : BasicCollection
	{
        public WantedProductForWeddingCollection() { }
    }
	
	#endregion

	
	
	#region Weding product
	public class WantedProductForWedding
	{
		private short _FondnessLevel;
		private int _IDProduct;
		private int _IDAccount;

		public short FondnessLevel
		{
			get
			{
				return _FondnessLevel;
			}
			set
			{
				_FondnessLevel=value;
			}
		}

		private Product _related_Product;
		private Product related_Product
		{
			get
			{
				return _related_Product;
			}
			set
			{
				_related_Product=value;
			}
		}

		public int IDProduct
		{
			get
			{
				return _IDProduct;
			}
		}

		private Account _related_Account;
		private Account related_Account
		{
			get
			{
				return _related_Account;
			}
			set
			{
				_related_Account=value;
			}
		}

		public int IDAccount
		{
			get
			{
				return _IDAccount;
			}
		}
	}
	#endregion
}
