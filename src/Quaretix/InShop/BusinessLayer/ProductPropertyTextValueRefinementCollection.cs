/*
 * Holds ProductPropertyTextValueRefinement items, with a typed indexer over the base's GetObject
 * and one linear search that finds the refinement for a given property text value.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ProductPropertyTextValueRefinementCollection : BasicCollection
	{
		public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductPropertyTextValueRefinementCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ProductPropertyTextValueRefinement this[int index]
		{
			get { return (ProductPropertyTextValueRefinement)GetObject(index); }
		}

		/// <summary>
		/// The refinement of the text value, or null.
		/// </summary>
		public ProductPropertyTextValueRefinement FindByPropertyTextValue(PropertyTextValue value)
		{
			// A saved value, whose key is set, is matched by IDPropertyTextValue; an unsaved one,
			// still at int.MinValue, is matched with == against each item's PropertyTextValue
			// object. The first match is returned, and a null value throws when its key is read.
			for (int i = 0; i < Count; i++)
				if (value.IDPropertyTextValue != int.MinValue ? this[i].IDPropertyTextValue == value.IDPropertyTextValue : this[i].PropertyTextValue == value)
					return this[i];
			return null;
		}
	}
}
