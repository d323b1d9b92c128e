/*
 * Typed BasicCollection of FunctionClass objects. The constructors hand their arguments to the
 * base, the integer indexer casts what GetObject returns, and the string indexer searches by short
 * name.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class FunctionClassCollection : BasicCollection
	{
		public FunctionClassCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public FunctionClassCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public FunctionClassCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public FunctionClassCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public FunctionClass this[int index]
		{
			get { return (FunctionClass)GetObject(index); }
		}

		/// <summary>
		/// The function with the short name (compared without case), or null.
		/// </summary>
		public FunctionClass this[string functionName]
		{
			get
			{
				// A linear scan in index order, so when several short names match, the first one
				// wins; string.Compare with ignoreCase true compares in the current culture.
				for (int i = 0; i < Count; i++)
					if (string.Compare(this[i].ShortName, functionName, true) == 0)
						return this[i];
				return null;
			}
		}
	}
}
