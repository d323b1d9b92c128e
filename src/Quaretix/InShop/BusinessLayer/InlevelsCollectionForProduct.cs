using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class InlevelsCollectionForProduct : InlevelsCollection
	{
		public InlevelsCollectionForProduct(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public InlevelsCollectionForProduct(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		/// <summary>
		/// In exchange-all mode, fills this collection with the product's rows of the shared
		/// collection of all product categories.
		/// </summary>
		internal void ReadFromAllItems()
		{
			if (!_BusinessCore.ExchangeAllMode) return;
			InlevelsCollection all = _BusinessCore.GetCollectionInAllExchangeMode(typeof(InlevelsCollection)) as InlevelsCollection;
			this.ManuallyFilled = true;
			for (int i = 0; i < all.Count; i++)
				if (all[i].IDProduct == this.ParentObject.PrimaryKey)
					this.Add(all[i]);
		}
	}
}
