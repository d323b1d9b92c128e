/*
 * Links a rights holder to a discount. The link stores both foreign keys and loads the objects
 * behind them lazily. The four-argument constructor either loads a stored link by those keys or
 * starts a new one. When a new link is saved, it first copies the keys from the attached objects.
 * The collection searches links by discount, type and level, and saves the links removed from it.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class DiscountForRightsHolderAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue marks an unset value in all three fields.
		/// </summary>
		public int IDRow = int.MinValue;
		public int IDRightsHolder = int.MinValue;
		public int IDDiscount = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
	}

	/// <summary>
	/// Link of a discount to a rights holder (account, group, role).
	/// </summary>
	public class DiscountForRightsHolder : BaseBusinessObject
	{
		private DiscountForRightsHolderAttributes _Attributes = new DiscountForRightsHolderAttributes();
		private RightsHolder _RightsHolder;
		private Discount _Discount;

		public int IDRow
		{
			get { return _Attributes.IDRow; }
		}

		public int IDRightsHolder
		{
			get
			{
				CheckAttributes("IDRightsHolder");
				return _Attributes.IDRightsHolder;
			}
		}

		public int IDDiscount
		{
			get
			{
				CheckAttributes("IDDiscount");
				return _Attributes.IDDiscount;
			}
		}

		public RightsHolder RightsHolder
		{
			get { return _RightsHolder = GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder); }
			set { _RightsHolder = SetProperty(_RightsHolder, value, ref _Attributes.IDRightsHolder, value != null ? value.IDRightsHolder : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public Discount Discount
		{
			get { return _Discount = GetPropertyValue("Discount", _Discount, IDDiscount); }
			// Assigning an unsaved discount sets IDDiscount to its int.MinValue key; SaveAttrs
			// takes the real key later.
			set { _Discount = SetProperty(_Discount, value, ref _Attributes.IDDiscount, value != null ? value.IDDiscount : int.MinValue); }
		}

		/// <summary>
		/// The linked discount is new or changed and must be saved before the link.
		/// </summary>
		public bool IsChangedDiscount()
		{
			// Checks only the cached _Discount, so if the getter never ran and nothing was
			// assigned it returns false without loading.
			return _Discount != null && _Discount.GetTotalSaveState() != EnumSaveState.UNCHANGED;
		}

		/// <summary>
		/// The link is not saved yet.
		/// </summary>
		public bool IsNewDiscount()
		{
			return _SaveState == EnumSaveState.INSERTED;
		}

		/// <summary>
		/// A new link takes the keys of the holder and discount, which are saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Only for an insert. A holder or discount that was new when assigned had int.MinValue
			// as its key, so the keys are read from the cached objects again just before the row
			// is written. An update keeps the stored keys.
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_RightsHolder != null) _Attributes.IDRightsHolder = _RightsHolder.IDRightsHolder;
				if (_Discount != null) _Attributes.IDDiscount = _Discount.IDDiscount;
			}
			base.SaveAttrs(CheckVersion);
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		public DiscountForRightsHolder(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public DiscountForRightsHolder(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public DiscountForRightsHolder(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) { }

		/// <summary>
		/// A new link of the discount to the holder (CreateNew), or the stored one.
		/// </summary>
		public DiscountForRightsHolder(BusinessCore inBusinessCore, RightsHolder inRightsHolder, Discount inDiscount, bool CreateNew)
			: base(inBusinessCore)
		{
			// The stored link is loaded only when CreateNew is false and both objects have keys.
			// For example, a discount with IDDiscount int.MinValue gets a new link even with
			// CreateNew false.
			if (!CreateNew && inRightsHolder.IDRightsHolder != int.MinValue && inDiscount.IDDiscount != int.MinValue)
			{
				// Returns without assigning the objects; the getters load them later from the
				// loaded keys.
				LoadByForeignKeys(new string[] { "intIDRightsHolder", "intIDDiscount" }, new object[] { inRightsHolder.IDRightsHolder, inDiscount.IDDiscount });
				return;
			}
			RightsHolder = inRightsHolder;
			Discount = inDiscount;
		}
		#endregion
	}

	public class DiscountForRightsHolderCollection : BasicCollection
	{
		private short _DiscountType = 0;

		public DiscountForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DiscountForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountForRightsHolderCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DiscountForRightsHolder this[int index]
		{
			get { return (DiscountForRightsHolder)GetObject(index); }
		}

		/// <summary>
		/// Limits the collection to discounts of the type.
		/// </summary>
		public short DiscountType
		{
			get { return _DiscountType; }
			set
			{
				_DiscountType = value;
				// Unlike DiscountCollection.DiscountType, every value, including 0, goes to
				// setFilterCondition.
				setFilterCondition("DiscountType", value);
			}
		}

		public DiscountForRightsHolder FindByDiscount(Discount discount)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Discount == discount || (discount.IDDiscount != int.MinValue && this[i].IDDiscount == discount.IDDiscount))
					return this[i];
			return null;
		}

		private DiscountForRightsHolder FindByType(EnumDiscountType type, Level level)
		{
			for (int i = 0; i < Count; i++)
			{
				Discount d = this[i].Discount;
				// Skips links without a discount. A null level accepts any level; otherwise
				// IDLevel must match. The first match in collection order is returned, so with two
				// PERSONAL discounts the earlier link wins.
				if (d != null && d.DiscountType == (short)type && (level == null || d.IDLevel == level.IDLevel))
					return this[i];
			}
			return null;
		}

		public DiscountForRightsHolder FindPersonalDiscountForRightsHolder()
		{
			return FindByType(EnumDiscountType.PERSONAL, null);
		}

		public Discount FindPersonalDiscount()
		{
			DiscountForRightsHolder d = FindPersonalDiscountForRightsHolder();
			return d != null ? d.Discount : null;
		}

		public DiscountForRightsHolder FindDiscountForRHForLevel(Level level, EnumDiscountType type)
		{
			return FindByType(type, level);
		}

		public Discount FindDiscountForLevel(Level level, EnumDiscountType type)
		{
			DiscountForRightsHolder d = FindByType(type, level);
			return d != null ? d.Discount : null;
		}

		public DiscountForRightsHolder FindSpecialRHDiscountForLevel(Level level)
		{
			return FindByType(EnumDiscountType.SPECIAL, level);
		}

		public Discount FindSpecialDiscountForLevel(Level level)
		{
			return FindDiscountForLevel(level, EnumDiscountType.SPECIAL);
		}

		/// <summary>
		/// Writes the removal of the links taken out of the collection.
		/// </summary>
		public void SaveDeleted()
		{
			if (_RemovedItems == null) return;
			for (int i = 0; i < _RemovedItems.Count; i++)
			{
				// Only items with a primary key are saved; a link removed before it was ever
				// stored still has int.MinValue and is skipped.
				if (((BaseBusinessObject)_RemovedItems[i]).PrimaryKey != int.MinValue)
					((BaseBusinessObject)_RemovedItems[i]).Save();
			}
			// Clearing the list stops a second call from saving the same items again.
			_RemovedItems = null;
		}
	}
}
