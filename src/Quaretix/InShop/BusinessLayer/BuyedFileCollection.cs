/*
 * Typed collections of BuyedFile objects. The base class does the loading and indexing, and each
 * subclass only fixes which owner type its constructor accepts, an order or an account. The
 * parent-collection constructors pass their argument to the base unchanged.
 */
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>Summary description for BuyedFileCollection.</summary>
	public class BuyedFileCollection : BasicCollection
	{
		public BuyedFileCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
		public BuyedFileCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
		public BuyedFileCollection(BasicCollection parentCollection) : base(parentCollection) {}

		new public BuyedFile this[int index]
		{
			get 
			{
				// Casts whatever GetObject returns, so an item of another type at this index
				// throws InvalidCastException.
				return (BuyedFile)GetObject(index);
			}
		}
	}

	/// <summary>Summary description for BuyedFileCollectionForOrder.</summary>
	public class BuyedFileCollectionForOrder : BuyedFileCollection
	{
        /// <summary>
        /// Narrows the owner to Order at compile time; the base constructor receives it as a plain
        /// BaseBusinessObject.
        /// </summary>
        public BuyedFileCollectionForOrder(BusinessCore core, string inpName, Order Owner) : base(core, inpName, Owner) { }
		public BuyedFileCollectionForOrder(BasicCollection parentCollection) : base(parentCollection) {}
	}

	/// <summary>Summary description for BuyedFileCollectionForAccount.</summary>
	public class BuyedFileCollectionForAccount : BuyedFileCollection
	{
        public BuyedFileCollectionForAccount(BusinessCore core, string inpName, Account Owner) : base(core, inpName, Owner) { }
		public BuyedFileCollectionForAccount(BasicCollection parentCollection) : base(parentCollection) {}
	}
}
