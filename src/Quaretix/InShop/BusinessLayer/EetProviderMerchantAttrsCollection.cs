/*
 * Typed collection of EetProviderMerchantAttrs that adds a lookup of an attribute by its name.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetProviderMerchantAttrsCollection : BasicCollection
	{
		public EetProviderMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public EetProviderMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetProviderMerchantAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public EetProviderMerchantAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public EetProviderMerchantAttrs this[int index]
		{
			get { return (EetProviderMerchantAttrs)GetObject(index); }
		}

		/// <summary>
		/// Does a linear scan comparing lowercased names, so "ABC" finds an item named "abc". The
		/// first match is returned, and null when none matches. A null key, or an item whose Name
		/// is null, throws on ToLower.
		/// </summary>
		public EetProviderMerchantAttrs this[string key]
		{
			get
			{
				for (int i = 0; i < Count; i++)
					if (this[i].Name.ToLower() == key.ToLower())
						return this[i];
				return null;
			}
		}
	}
}
