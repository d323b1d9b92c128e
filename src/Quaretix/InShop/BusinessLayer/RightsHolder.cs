/*
 * Manages a rights holder: its attributes, its rights to functions and the discounts attached to
 * it. Attributes move to and from MicroCore as RightsHolderData. Rights and discount collections
 * are created on first access and saved in SaveAttrs after the base attributes. A right to a
 * function is enabled, disabled or inherited, and inherited means that no stored row exists.
 * Personal, level and special-level discounts all live in DiscountsForRightHolder. A separate
 * collection forces the SPECIAL type on its discounts when they are saved. GetPropertiesState
 * reports the holder as changed when any loaded collection has changes.
 */
using System.Collections.Generic;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users;
using Quaretix.InShop.MicroCore.Users.Rights;

namespace Quaretix.InShop.BusinessLayer
{
	public class RightsHolder : BaseBusinessObject
	{
		/// <summary>
		/// Reset when data is taken from MicroCore, and handed back as IsChangeObject.
		/// </summary>
		bool _AttributesChanged = false;

		RightsHolderAttributes _Attributes = new RightsHolderAttributes();

		/// <summary>
		/// General discount links; personal, level and special-level discounts are looked up and
		/// added here.
		/// </summary>
		DiscountForRightsHolderCollection _DiscountsForRightHolder;
		/// <summary>
		/// Separate collection whose discounts are saved with the SPECIAL type.
		/// </summary>
		DiscountForRightsHolderCollection _SpDiscountsForRightHolder;

		RightsCollection _Rights;
		RightsCollection _RightsOnFunctions;

		public int IDRightsHolder { get { return _Attributes.IDRightsHolder; } }


		/// <summary>
		/// Created on first access under the name "RightHolderRights"; before that, MicroCore is
		/// asked for the rights count, and that call throws if it fails.
		/// </summary>
		RightsCollection Rights
		{
			get
			{
				if (_Rights == null)
				{
					int count = this.ReadRightsCount();
					_Rights = new RightsCollectionForRightsHolder(_BusinessCore, "RightHolderRights", this);
				}
				return _Rights;
			}
		}

		/// <summary>
		/// Creates a new, unsaved holder of the given type; it is marked INSERTED and nothing is
		/// loaded.
		/// </summary>
		public RightsHolder(BusinessCore inBusinessCore, EnumRightHolderType inHolderType)
		{
			_BusinessCore = inBusinessCore;
			_Attributes = new RightsHolderAttributes();
			_Attributes.HolderType = inHolderType;
			_SaveState = EnumSaveState.INSERTED;
		}

		protected override MicroCore.BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Casts between int and the enum without a range check, so any integer can be stored.
		/// </summary>
		public int HolderType { get { return (int)_Attributes.HolderType; } set { _Attributes.HolderType = (EnumRightHolderType)value; } }

		public RightsHolder(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Records only the ID and marks the holder UNREAD, so loading is deferred.
		/// </summary>
		public RightsHolder(BusinessCore inBusinessCore, int inIDRightsHolder)
		{
			_BusinessCore = inBusinessCore;
			_Attributes = new RightsHolderAttributes();
			_Attributes.IDRightsHolder = inIDRightsHolder;
			_SaveState = EnumSaveState.UNREAD;
		}

		#region for business layer

		internal void AssignRightsHolderDataFromMicroCore(RightsHolderData inRightsHolderData)
		{
			// Adopts the MicroCore attribute object by reference and marks the holder unchanged.
			_Attributes = inRightsHolderData.RightsHolder;
			_AttributesChanged = false;
			_SaveState = EnumSaveState.UNCHANGED;
		}


		#endregion for business layer

		/// <summary>
		/// Hands out the attribute object itself, not a copy, together with the change flag.
		/// </summary>
		internal RightsHolderData AssignRightsHolderDataToMicroCore()
		{
			RightsHolderData RightHoderData = new RightsHolderData();
			RightHoderData.RightsHolder = _Attributes;
			RightHoderData.IsChangeObject = this._AttributesChanged;
			return RightHoderData;
		}


		private int ReadRightsCount()
		{
			int count = -1;
			// The query uses the current session's account, and a result other than SUCCESS is
			// turned into an exception by the core.
			RESULT_STATE state = _BusinessCore.MicroCore.Users.Rights.RightsHolder.ReadRightHolderCountRights(_BusinessCore.UserSession.IDAccount, this._Attributes.IDRightsHolder, ref count);
			if (state != RESULT_STATE.SUCCESS) throw _BusinessCore.GetExceptionByResult(state);
			return count;
		}


		/// <summary>
		/// Created on first access under the name "RightsToFunctions"; SaveAttrs and
		/// GetPropertiesState include it only after that.
		/// </summary>
		public RightsCollection RightsOnFunctions
		{
			get
			{
				if (_RightsOnFunctions == null)
					_RightsOnFunctions = new RightsCollectionForRightsHolder(_BusinessCore, "RightsToFunctions", this);
				return _RightsOnFunctions;
			}
		}


		#region Rights
		/// <summary>
		/// Loads the stored right for this holder and function. A Right value of true gives
		/// FUNCTIONENABLED and false gives FUNCTIONDISABLED. When no row exists, EdbItmNotExists
		/// makes the result FUNCTIONINHERITED.
		/// </summary>
		public EnumRight GetRightToFunctionClass(FunctionClass Function)
		{
			try
			{
				Rights rights = new Rights(_BusinessCore, this, Function);
				if (rights != null)
				{
					if (rights.Right) return EnumRight.FUNCTIONENABLED;
					else return EnumRight.FUNCTIONDISABLED;
				}
				else return EnumRight.FUNCTIONINHERITED;
			}
			catch (EdbItmNotExists)
			{
				return EnumRight.FUNCTIONINHERITED;
			}
		}

		/// <summary>
		/// Creates the right object but does not save it.
		/// </summary>
		public Rights AssignNewRightToFunctionClass(FunctionClass Function, bool Right)
		{
			return new Rights(_BusinessCore, this, Function, Right);
		}


		/// <summary>
		/// Acts only for a holder with a positive ID. Enabling or disabling saves a right row at
		/// once. Choosing inherited loads the stored row and saves it as deleted; a missing row
		/// means the right is already inherited.
		/// </summary>
		public void ChangeRightToFunctionClass(FunctionClass Function, EnumRight rightValue)
		{
			Rights rights = null;

			if (_Attributes.IDRightsHolder > 0)
				switch (rightValue)
				{
					case EnumRight.FUNCTIONDISABLED:
						rights = new Rights(_BusinessCore, this, Function, false);
						rights.Save();
						break;

					case EnumRight.FUNCTIONENABLED:
						rights = new Rights(_BusinessCore, this, Function, true);
						rights.Save();
						break;

					case EnumRight.FUNCTIONINHERITED:
						try
						{
							rights = new Rights(_BusinessCore, this, Function);
							rights.SignedAsDeleted(true);
							rights.Save();
							break;
						}
						catch (EdbItmNotExists)
						{
							break;
						}
				}
		}

		/// <summary>
		/// Same three-way logic as ChangeRightToFunctionClass, but the right is bound to one
		/// ISObjectBase as well as to the function.
		/// </summary>
		public void ChangeRightToISObject(FunctionClass Function, EnumRight rightValue, ISObjectBase isObjectBase)
		{
			Rights rights = null;

			if (_Attributes.IDRightsHolder > 0)
				switch (rightValue)
				{
					case EnumRight.FUNCTIONDISABLED:
						rights = new Rights(_BusinessCore, this, Function, false, isObjectBase);
						rights.Save();
						break;

					case EnumRight.FUNCTIONENABLED:
						rights = new Rights(_BusinessCore, this, Function, true, isObjectBase);
						rights.Save();
						break;

					case EnumRight.FUNCTIONINHERITED:
						try
						{
							rights = new Rights(_BusinessCore, this, Function, isObjectBase);
							rights.SignedAsDeleted(true);
							rights.Save();
							break;
						}
						catch (EdbItmNotExists)
						{
							break;
						}
				}

		}
		#endregion Rights

		#region Discounts
		public DiscountForRightsHolderCollection DiscountsForRightHolder
		{
			get
			{
				if (_DiscountsForRightHolder == null)
					_DiscountsForRightHolder = new DiscountForRightsHolderCollection(_BusinessCore, "DiscountsForRightHolder", this);
				return _DiscountsForRightHolder;
			}
		}
		public DiscountForRightsHolderCollection SpecialDiscountsForRightHolder
		{
			get
			{
				if (_SpDiscountsForRightHolder == null)
				{
					_SpDiscountsForRightHolder = new DiscountForRightsHolderCollection(_BusinessCore, "SpDiscountsForRightHolder", this);
					// The type is set when the collection is created, so lookups and saves through
					// it work on special discounts.
					_SpDiscountsForRightHolder.DiscountType = (short)EnumDiscountType.SPECIAL;
				}
				return _SpDiscountsForRightHolder;
			}
		}

		/// <summary>
		/// Returns the existing link when the discount is already attached, which keeps duplicates
		/// out. New links always go into the general collection.
		/// </summary>
		public DiscountForRightsHolder AddDiscount(Discount inDiscount)
		{
			DiscountForRightsHolder d = DiscountsForRightHolder.FindByDiscount(inDiscount);
			if (d != null) return d;

			DiscountForRightsHolder dfo = new DiscountForRightsHolder(_BusinessCore, this, inDiscount, true);
			DiscountsForRightHolder.Add(dfo);
			return dfo;
		}

		/// <summary>
		/// Vrací osobní rabat pro objekt systému.
		/// </summary>
		public Discount PersonalDiscount
		{
			get { return DiscountsForRightHolder.FindPersonalDiscount(); }
		}

		/// <summary>
		/// Založí Nový rabat pro objekt systému a vrátí jeho referenci.
		/// </summary>
		public Discount AddPersonalDiscount()
		{
			// An existing personal discount is returned unchanged. Otherwise a new one is prepared
			// for update, typed PERSONAL and placed on the root level before it is attached.
			Discount discount = DiscountsForRightHolder.FindPersonalDiscount();
			if (discount == null)
			{
				discount = new Discount(_BusinessCore);
				discount.PrepareForUpdate();
				discount.DiscountType = (short)EnumDiscountType.PERSONAL;
				discount.Level = _BusinessCore.GetLevelRoot();
				this.AddDiscount(discount);
			}

			return discount;
		}

		public void RemovePersonalDiscount()
		{
			DiscountForRightsHolder dforo = DiscountsForRightHolder.FindPersonalDiscountForRightsHolder();
			if (dforo != null)
			{
				// Removes the link by its collection index, then flags the discount itself as
				// deleted.
				DiscountsForRightHolder.Remove(dforo.CollectionIndex);
				dforo.Discount.SignedAsDeleted(false);
			}
		}
		#endregion

		/// <summary>
		/// Saves the base attributes first, then each discount collection, with changed Discount
		/// objects saved before the links, and finally the rights on functions. Collections that
		/// were never accessed are skipped.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);

			if (_DiscountsForRightHolder != null)
			{
				SaveChangedDiscounts(CheckVersion);
				_DiscountsForRightHolder.SaveCollection(CheckVersion);
			}
			if (_SpDiscountsForRightHolder != null)
			{
				// Any changed discount in this collection is forced to the SPECIAL type before it
				// is saved.
				SaveChangedDiscounts(_SpDiscountsForRightHolder, CheckVersion, EnumDiscountType.SPECIAL);
				_SpDiscountsForRightHolder.SaveCollection(CheckVersion);
			}
			if (_RightsOnFunctions != null)
			{
				_RightsOnFunctions.SaveCollection(CheckVersion);
			}
		}

		public void RefreshRights()
		{
			RightsOnFunctions.Refresh();
		}

		#region SpecialSave
		private void SaveChangedDiscounts(bool CheckVersion)
		{
			SaveChangedDiscounts(_DiscountsForRightHolder, CheckVersion, null);
		}

		/// <summary>
		/// Deleted links are written first. Then every link whose discount changed has its discount
		/// saved on its own. When a type is given, it overwrites a differing stored type; for
		/// example, PERSONAL becomes SPECIAL. A null type leaves the type as it is.
		/// </summary>
		private void SaveChangedDiscounts(DiscountForRightsHolderCollection discountsForRightHolder, bool CheckVersion, EnumDiscountType? discountType)
		{
			discountsForRightHolder.SaveDeleted();

			for (int i = 0; i < discountsForRightHolder.Count; i++)
			{
				if (discountsForRightHolder[i].IsChangedDiscount())
				{
					if (discountType.HasValue && discountsForRightHolder[i].Discount.DiscountType != (short)discountType.Value)
						discountsForRightHolder[i].Discount.DiscountType = (short)discountType.Value;

					discountsForRightHolder[i].Discount.SaveOnlyDiscount = true;
					discountsForRightHolder[i].Discount.Save(CheckVersion);
				}
			}
		}
		#endregion

		/// <summary>
		/// Looks only at links that are not yet saved, and removes just the first one whose
		/// discount matches by Compare.
		/// </summary>
		public void RemoveNonSavedDiscount(Discount discount)
		{
			if (_DiscountsForRightHolder != null)
			{
				for (int i = 0; i < _DiscountsForRightHolder.Count; i++)
				{
					if (_DiscountsForRightHolder[i].IsNewDiscount())
					{
						if (_DiscountsForRightHolder[i].Discount.Compare(discount))
						{
							_DiscountsForRightHolder.Remove(i);
							break;
						}
					}
				}
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();

			// Each collection that reports anything other than UNCHANGED turns the result into
			// CHANGED; otherwise the base state is kept. For example, a base state of UNCHANGED
			// and changed rights give CHANGED.
			state = (EnumSaveState)(WriteCollectionToSaveInfos(_DiscountsForRightHolder, "Discounts") == EnumSaveState.UNCHANGED ? (int)state : (int)EnumSaveState.CHANGED);
			state = (EnumSaveState)(WriteCollectionToSaveInfos(_SpDiscountsForRightHolder, "SpecialDiscounts") == EnumSaveState.UNCHANGED ? (int)state : (int)EnumSaveState.CHANGED);
			state = (EnumSaveState)(WriteCollectionToSaveInfos(_RightsOnFunctions, "RightsToFunctions") == EnumSaveState.UNCHANGED ? (int)state : (int)EnumSaveState.CHANGED);

			return state;
		}

		/// <summary>
		/// The search covers the general collection, not the special one.
		/// </summary>
		public Discount GetSpecialDiscountForLevel(Level level)
		{
			return DiscountsForRightHolder.FindSpecialDiscountForLevel(level);
		}

		public Discount GetDiscountForLevel(Level level, EnumDiscountType DiscType)
		{
			return DiscountsForRightHolder.FindDiscountForLevel(level, DiscType);
		}

		public Discount AddDiscountForLevel(Level level, EnumDiscountType DiscType)
		{
			Discount discount = DiscountsForRightHolder.FindDiscountForLevel(level, DiscType);
			if (discount == null)
			{
				discount = new Discount(_BusinessCore);
				discount.DiscountType = (short)DiscType;
				discount.Level = level;
				this.AddDiscount(discount);
			}

			return discount;
		}

		/// <summary>
		/// Removes only the link; unlike RemovePersonalDiscount, the discount itself is not flagged
		/// as deleted.
		/// </summary>
		public void RemoveDiscountForLevel(Level level, EnumDiscountType discountType)
		{
			DiscountForRightsHolder dforo = DiscountsForRightHolder.FindDiscountForRHForLevel(level, discountType);
			if (dforo != null)
			{
				DiscountsForRightHolder.Remove(dforo.CollectionIndex);
			}
		}

		public Discount AddSpecialDiscountForLevel(Level level)
		{
			// Special-level discounts are looked up in, and attached to, the general collection.
			Discount discount = DiscountsForRightHolder.FindSpecialDiscountForLevel(level);
			if (discount == null)
			{
				discount = new Discount(_BusinessCore);
				discount.DiscountType = (short)EnumDiscountType.SPECIAL;
				discount.Level = level;
				this.AddDiscount(discount);
			}

			return discount;
		}

		public void RemoveSpecialDiscountForLevel(Level level)
		{
			DiscountForRightsHolder dforo = DiscountsForRightHolder.FindSpecialRHDiscountForLevel(level);
			if (dforo != null)
			{
				DiscountsForRightHolder.Remove(dforo.CollectionIndex);
			}
		}
	}
}
