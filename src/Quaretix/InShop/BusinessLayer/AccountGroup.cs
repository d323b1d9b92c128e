/*
 * Wraps an account group record whose fields are read and written through checked accessors, while
 * linked objects (rights holder, price list, member accounts) are loaded lazily by ID and cached
 * in fields. Rights, discounts and the group's own discount all go through the linked
 * RightsHolder. The group creates that holder itself when it is new and saves it ahead of its own
 * attributes. A rights-holder change found while collecting save state forces the group's state to
 * INSERTED.
 */
using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users;
using Quaretix.InShop.MicroCore.Users.Accounts;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class EAccountGroupIsNotAccessGroup : Exception
	{
		public EAccountGroupIsNotAccessGroup() { }
	}
	
	/// <summary>
	/// Ucetni skupina
	/// </summary>
	public class AccountGroup : ISObjectBase
	{
		private Quaretix.InShop.MicroCore.Users.Accounts.AccountGroupAttributes _Attributes = new Quaretix.InShop.MicroCore.Users.Accounts.AccountGroupAttributes();

		public int IDAccountGroup { get { return _Attributes.IDAccountGroup; } }

		#region Properties

		[ExchangeAttrs(true)]
		public Int16 Type
		{
			get
			{
				CheckAttributes( "Type" );
				return _Attributes.Type;
			}
			set
			{
				_Attributes.Type = SetAttrribute( ref _Attributes.Type, value );
			}
		}
		
		/// <summary>
		/// The explicit values 1 to 3 are the numbers that Type stores as an Int16.
		/// </summary>
		public enum EnumAccountGroupType
		{
			STANDARD = 1,
			PRICEACCOUNT = 2,
			ACCESSGROUP = 3,
		}

		/// <summary>
		/// Nazev do ktereho se ulozi TextID objektu
		/// </summary>
		public string Name
		{
			get
			{
				return ISObject.TextID;
			}
			set
			{
				ISObject.TextID = value;
			}
		}
		#endregion


		#region Vazby
		public int IDRightsHolder
		{
			get
			{
				CheckAttributes( "IDRightsHolder" );
				return _Attributes.IDRightsHolder;
			}
		}

		public int IDPriceList
		{
			get
			{
				CheckAttributes( "IDPriceList" );
				return _Attributes.IDPriceList;
			}
			set
			{
				_Attributes.IDPriceList = SetAttrribute( ref _Attributes.IDPriceList, value );
			}
		}

		private RightsHolder _RightsHolder;
		public RightsHolder RightsHolder
		{
			get
			{
				return _RightsHolder = GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder);
			}
		}


		private PriceList _PriceList;
		[ExchangeAttrs(true)]
		public PriceList PriceList
		{
			get
			{
				return _PriceList = GetPropertyValue("PriceList", _PriceList, IDPriceList);
			}
			set
			{
                // Keeps the cached object and IDPriceList in step; clearing the list with null
                // passes int.MinValue as the ID, the value these classes use for an unset link.
                _PriceList = SetProperty(_PriceList, value, ref _Attributes.IDPriceList, (value != null ? value.IDPriceList : int.MinValue));
			}
		}

		private AccountInAccountGroupCollection _AccountInAccountGroups;
		public AccountInAccountGroupCollection AccountInAccountGroups
		{
			get
			{
				// Created on first access and bound to this group, so later reads return the same
				// collection instance.
				if (_AccountInAccountGroups == null)
					_AccountInAccountGroups = new AccountInAccountGroupCollectionForAccountGroup(_BusinessCore, "AccountInAccountGroups", this);
				return _AccountInAccountGroups;
			}
		}

		private DiscountForAccountGroupCollection _DiscountForAccountGroups;
		private DiscountForAccountGroupCollection related_DiscountForAccountGroups
		{
			get
			{
				return _DiscountForAccountGroups;
			}
			set
			{
				_DiscountForAccountGroups = value;
			}
		}
		
		
        #region Exchange

        [ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
        public RightsCollection RightsOnFunctions
        {
            get
            {
                // Delegates to the rights holder; reading it loads RightsHolder through
                // IDRightsHolder when it isn't cached yet.
                return RightsHolder.RightsOnFunctions;
            }
        }

        #endregion

		#endregion
		
		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{

		}

		protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			// The rights holder is saved before the group's own attributes; when it was never
			// loaded or created, this step is skipped.
			if( _RightsHolder != null) _RightsHolder.Save( CheckVersion );
			base.SaveAttrs( CheckVersion );
		}
		#endregion

		#region Constructors
		public AccountGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public AccountGroup(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) :
			base(inBusinessCore, Data, Property) { }

		public AccountGroup(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ACCOUNTGROUP, inBusinessCore) 
		{
			// A brand-new group gets its own access-group rights holder, which SaveAttrs later
			// saves.
			_RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCESSGROUP);
		}

		public AccountGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : 
			base((int)ISObjectTypeEnum.ACCOUNTGROUP, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) 
		{
			// Only a group that the base constructor marks as INSERTED gets a fresh rights holder;
			// an existing group loads its holder lazily through IDRightsHolder.
			if(_SaveState==EnumSaveState.INSERTED)
				_RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCESSGROUP);
		}
		#endregion

		[ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
		public DiscountForRightsHolderCollection Discounts
		{
			get
			{
				return RightsHolder.DiscountsForRightHolder;
			}			
		}

		public double AccountGroupDiscount
		{
			get
			{
				// A missing personal discount is reported as int.MinValue, i.e. -2147483648.0 as a
				// double, rather than zero.
				if( RightsHolder.PersonalDiscount == null ) return int.MinValue;
				else return RightsHolder.PersonalDiscount.Value;
			}
			set
			{
				Discount disc = RightsHolder.PersonalDiscount;
				// Assigning a value when no personal discount exists first adds one to the rights
				// holder, so both branches end with the value set on a discount object.
				if( disc == null )
				{
					disc = RightsHolder.AddPersonalDiscount();
					disc.Value = value;
				}
				else
				{
					disc.Value = value;
				}
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState res = base.GetPropertiesState();
			// Any result other than UNCHANGED for the rights holder overrides the base result with
			// INSERTED; for example, base UNCHANGED plus a modified rights holder yields INSERTED.
			res = (WriteSinglePropertyToSaveInfos( _RightsHolder, "RightsHolder" ) == EnumSaveState.UNCHANGED ? res : EnumSaveState.INSERTED);
			return res;
		}
	}
}
