/*
 * Keeps a product and account pair as one business object keyed by its own row ID, with
 * int.MinValue marking any unset key. The two foreign keys are read through CheckAttributes.
 * Product and Account are resolved from those keys through GetPropertyValue and cached in fields.
 * The pair constructor loads the stored row by both foreign keys, or on request marks a new row
 * INSERTED. SaveAttrs then copies the objects' current keys into that new row just before the base
 * save runs.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class BookmarkedProductAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDProduct = int.MinValue;
		public int IDAccount = int.MinValue;

		public override int GetPrimaryKey()
		{
			return this.IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			this.IDRow = Value;
		}
	}

	/// <summary>
	/// A product the account bookmarked.
	/// </summary>
	public class BookmarkedProduct : BaseBusinessObject
	{
		private BookmarkedProductAttributes _Attributes = new BookmarkedProductAttributes();
		private Product _Product = null;
		private Account _Account = null;

		public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }
		public int IDAccount { get { CheckAttributes("IDAccount"); return _Attributes.IDAccount; } }

		public Product Product
		{
			get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
		}

		public Account Account
		{
			get { return _Account = GetPropertyValue("Account", _Account, IDAccount); }
		}

		public BookmarkedProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public BookmarkedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Loads the row of the pair; when it is not stored (or either is unsaved), a new INSERTED
		/// one is made if CreateNewIfNotExists.
		/// </summary>
		public BookmarkedProduct(BusinessCore inBusinessCore, Product inProduct, Account inAccount, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inProduct == null || inAccount == null)
				throw new ENullObject();
			// A database lookup needs both keys to be real. For example, a product with key 12 and
			// an unsaved account (int.MinValue) skip the lookup and go straight to CreateNew or
			// EObjectNotInserted.
			if (inProduct.PrimaryKey != int.MinValue && inAccount.PrimaryKey != int.MinValue)
			{
				string[] keys = { "intIDProduct", "intIDAccount" };
				object[] values = { inProduct.PrimaryKey, inAccount.PrimaryKey };
				try
				{
					LoadByForeignKeys(keys, values);
				}
				catch (EdbItmNotExists)
				{
					// If the row is missing and CreateNewIfNotExists is false, the same
					// EdbItmNotExists is rethrown. Any other exception passes through untouched.
					if (CreateNewIfNotExists)
						CreateNew(inProduct, inAccount);
					else
						throw;
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inProduct, inAccount);
			else
				throw new EObjectNotInserted();
		}

		private void CreateNew(Product inProduct, Account inAccount)
		{
			_Product = inProduct;
			_Account = inAccount;
			_Attributes.IDProduct = inProduct.PrimaryKey;
			_Attributes.IDAccount = inAccount.PrimaryKey;
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// A new row takes the keys the two objects have by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				// For example, an account that still had int.MinValue at CreateNew but received
				// key 57 when it was saved gives 57 to the new row here.
				if (_Product != null) _Attributes.IDProduct = _Product.PrimaryKey;
				if (_Account != null) _Attributes.IDAccount = _Account.PrimaryKey;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}
}

