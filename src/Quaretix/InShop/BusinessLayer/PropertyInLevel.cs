/*
 * Three thin wrappers over BasicCollection hold PropertyInLevel items, and every constructor only
 * forwards its arguments to the base constructor. Their indexers cast the stored object to
 * PropertyInLevel. PropertyInLevelCollectionForLevel inherits that indexer and adds no behaviour
 * beyond typing its owner as Level.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	#region PropertyInLevelCollectionForExchange
	/// <summary>
	/// Typed view of a BasicCollection whose items are PropertyInLevel objects.
	/// </summary>
	public class PropertyInLevelCollectionForExchange : BasicCollection
	{
		/// <summary>
		/// Has no owner argument, unlike the owner-taking constructors of the other two
		/// collections.
		/// </summary>
		public PropertyInLevelCollectionForExchange(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore,inpName) {
	}

		public PropertyInLevelCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection) {
		}

		/// <summary>
		/// The cast throws InvalidCastException if the underlying item is not a PropertyInLevel.
		/// </summary>
		public PropertyInLevel this[int index ]
			{ get { return (PropertyInLevel) GetObject(index); } }

	}
	#endregion

	#region PropertyInLevelCollection
	/// <summary>
	/// Adds the owner and attribute-list constructors that the exchange collection lacks.
	/// </summary>
	public class PropertyInLevelCollection : BasicCollection
	{
		public PropertyInLevelCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore,inpName) {
	}

	/// <summary>
	/// The owner is passed to BasicCollection as a plain BaseBusinessObject.
	/// </summary>
	public PropertyInLevelCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore,inpName, Owner) {
	}

		public PropertyInLevelCollection(BasicCollection inParentCollection) : base(inParentCollection) {
		}

		/// <summary>
		/// Builds the collection from an ObjectAttributesList together with its owner.
		/// </summary>
		public PropertyInLevelCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
			: base(inpBussinessCore, objAttrsList, Owner) {
		}

		/// <summary>
		/// A non-PropertyInLevel item makes the cast throw InvalidCastException.
		/// </summary>
		public PropertyInLevel this[int index ]
			{ get { return (PropertyInLevel) GetObject(index); } }
	}

	#endregion

	#region PropertyInLevelCollectionForLevel
	/// <summary>
	/// Narrows the owner parameter to Level. The items are the same typed PropertyInLevel entries.
	/// </summary>
	public class PropertyInLevelCollectionForLevel : PropertyInLevelCollection
	{
		public PropertyInLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore,inpName) {
		}

		/// <summary>
		/// A Level is accepted here and forwarded to the base as a BaseBusinessObject owner.
		/// </summary>
		public PropertyInLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName, Level Owner) : base(inpBussinessCore,inpName, Owner) {
		}

		public PropertyInLevelCollectionForLevel(BasicCollection inParentCollection) : base(inParentCollection) {
		}

		/// <summary>
		/// Same as the attribute-list constructor of the base class, with the owner typed as Level.
		/// </summary>
		public PropertyInLevelCollectionForLevel(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList, Level Owner)
			: base(inpBussinessCore, objAttrsList, Owner) {
		}
	}
	#endregion
}
