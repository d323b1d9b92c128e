/*
 * Represents one membership row that links an Account to an AccountGroup by their two integer
 * keys. The keys are held in a private attributes object, which the base business object reaches
 * through the Attributes override. The ID getters read that object after CheckAttributes. Account
 * and AccountGroup are fetched with GetPropertyValue by those IDs and cached in private fields.
 * Instances are built from a primary key, from the pair of foreign keys, from object data or from
 * reflected key properties. They can also be built from an account and group pair, which can
 * create a new unsaved row when none is found.
 */
using System;
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer {

    /// <summary>BusinessLayer.Quaretix.InShop.MicroCore.Users.Accounts.AccountInAccountGroup</summary>
    public class AccountInAccountGroup : BaseBusinessObject
    {

        /// <summary>
        /// Retrieves value of IDAccountGroup attribute
        /// </summary>
        public int IDAccountGroup
        {
            get
            {
                CheckAttributes("IDAccountGroup");
                return _Attributes.IDAccountGroup;
            }
        }

        /// <summary>
        /// Retrieves value of IDAccount attribute
        /// </summary>
        public int IDAccount
        {
            get
            {
                CheckAttributes("IDAccount");
                return _Attributes.IDAccount;
            }
        }


        /// <summary>
        /// Retrieves value of IDRow attribute
        /// </summary>
        public Int32 IDRow
        {
            get
            {
                // Unlike IDAccount and IDAccountGroup, this read skips CheckAttributes and returns
                // the stored value as it is.
                return _Attributes.IDRow;
            }
        }

        #region BusinessObjects From foreign key

        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.MicroCore.Users.Accounts.Account.
        /// Pruvodsky ucet
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.MicroCore.Users.Accounts.Account object with PrimaryKey equal to IDAccount property</value>
        public Account Account
        {
            get
            {
                // The result of GetPropertyValue, keyed by IDAccount, is assigned back to
                // _Account, so it is passed in again on the next read.
                return _Account = GetPropertyValue("Account", _Account, IDAccount);
            }
            internal 
            set
            {
                // SetProperty receives IDAccount by ref so the foreign key follows the assigned
                // object; a null value stores int.MinValue, which this class treats as a missing
                // key.
                _Account =
                    
                    SetProperty(_Account, value, ref _Attributes.IDAccount, value != null ? value.IDAccount : int.MinValue);
            }                
        }
        private Account _Account;

        /// <summary>
        /// Retrieve or set the related BusinessLayer.Quaretix.InShop.MicroCore.Users.Accounts.AccountGroup.
        /// 
        /// </summary>
        /// <value>BusinessLayer.Quaretix.InShop.MicroCore.Users.Accounts.AccountGroup object with PrimaryKey equal to IDAccountGroup property</value>
        public AccountGroup AccountGroup
        {
            get
            {
                return _AccountGroup = GetPropertyValue("AccountGroup", _AccountGroup, IDAccountGroup);
            }
            internal
            set 
            {
                // Same pattern as Account: the assigned group's key, or int.MinValue for null, is
                // written into IDAccountGroup.
                _AccountGroup =

                    SetProperty(_AccountGroup, value, ref _Attributes.IDAccountGroup, value != null ? value.IDAccountGroup : int.MinValue);
            }
                
        }

        private AccountGroup _AccountGroup;
        #endregion

        private Quaretix.InShop.MicroCore.Users.Accounts.AccountInAccountGroupAttributes
            _Attributes =
            new Quaretix.InShop.MicroCore.Users.Accounts.AccountInAccountGroupAttributes();

        /// <param name="inBusinessCore">BusinessCore</param>
        /// <param name="PrimaryKey">Primary key</param>
        public AccountInAccountGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public AccountInAccountGroup(BusinessCore inBusinessCore, int IDAccount, int IDAccountGroup)
            : base(inBusinessCore)
        {
            // These are the column names for LoadByForeignKeys; each name pairs with the value at
            // the same index in the next array.
            string[] keys = new string[] { "intIDAccount", "intIDAccountGroup" };
            object[] Keys = new object[] { IDAccount, IDAccountGroup };
            LoadByForeignKeys(keys, Keys);
        }

		/// <param name="inBusinessCore">BusinessCore</param>
		/// <param name="Data">ObjectData</param>
		/// <param name="Property">Property name</param>
		public AccountInAccountGroup(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
        {
        }

        internal AccountInAccountGroup(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        internal AccountInAccountGroup(BusinessCore inBusinessCore, Account inAccount, AccountGroup inAccountGroup, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both objects are required before either key is read, so a null side throws
            // ENullObject rather than a null reference error.
            if (inAccount == null || inAccountGroup == null) throw new Misc.Exceptions.ENullObject();
            // A lookup is tried only when both sides have a key. For example, an Account whose
            // IDAccount is still int.MinValue skips the lookup and goes straight to creation or to
            // EObjectNotInserted.
            if (inAccount.IDAccount != int.MinValue && inAccountGroup.IDAccountGroup != int.MinValue)
            {
                string[] keys = new string[] { "intIDAccount", "intIDAccountGroup" };
                object[] Keys = new object[] { inAccount.IDAccount, inAccountGroup.IDAccountGroup };
                try
                {
                    LoadByForeignKeys(keys, Keys);
                }
                catch (Misc.Exceptions.EdbItmNotExists e)
                {
                    // When no row matches the pair, the object is built in memory only if the
                    // caller asked for it; otherwise the not-exists exception propagates.
                    if (CreateNewIfNotExists)
                        CreateNew(inAccount, inAccountGroup);
                    else throw e;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inAccount, inAccountGroup);
            else throw new Misc.Exceptions.EObjectNotInserted();
        }


        public AccountInAccountGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base (inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public AccountInAccountGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base (inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        


        /// <summary>
        /// Caches the supplied objects and copies their keys into the attributes, so later getters
        /// have both IDs; then it sets the save state to INSERTED without any lookup.
        /// </summary>
        private void CreateNew(Account inAccount, AccountGroup inAccountGroup) 
        {
            _Account = inAccount;
            _AccountGroup = inAccountGroup;
            _Attributes.IDAccount = inAccount.IDAccount;
            _Attributes.IDAccountGroup = inAccountGroup.IDAccountGroup;
            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Gives the base class the same attributes instance that the properties read and write.
        /// </summary>
        protected override MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
        }

    }
}
