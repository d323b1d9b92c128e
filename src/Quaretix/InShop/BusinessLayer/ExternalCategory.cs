/*
 * Stores which category a product belongs to in an external service, one persisted row per product
 * and service pair. ExternalCategoryForProductAttributes holds the raw column values, with
 * int.MinValue meaning an unset ID. The internal constructor looks the row up by product ID and
 * service and, when asked, falls back to a new unsaved record; the other constructors hand loading
 * to BaseBusinessObject. Property getters call CheckAttributes before reading, and setters go
 * through SetAttrribute.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	internal class ExternalCategoryForProductAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDProduct = int.MinValue;
		public short ExternalService = 0;
		public string ExternalCategory = string.Empty;

		#region BaseAttributes Members

		public override void SetPrimaryKey(int value)
		{
			IDRow = value;
		}

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		#endregion
	}

	public class ExternalCategoryForProduct : BaseBusinessObject
	{
		private ExternalCategoryForProductAttributes _Attributes;
		private Product _Product;

		protected override void CreateAttributes()
		{
			_Attributes = new ExternalCategoryForProductAttributes();
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		internal ExternalCategoryForProduct(BusinessCore inBusinessCore, Product inProduct, short service, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			// Service must be positive, so the default 0 is rejected alongside a null product.
			if (inProduct == null || service <= 0)
				throw new ENullObject();

			// An unsaved product still carries int.MinValue and has no row to search for, so it
			// can only get a new record.
			if (inProduct.IDProduct != int.MinValue)
			{
				string[] propertyNames = { "intIDProduct", "intExternalService" };
				object[] KeyObjects = { inProduct.IDProduct, service };

				try
				{
					LoadByForeignKeys(propertyNames, KeyObjects);
				}
				catch (EdbItmNotExists)
				{
					// When the row is missing and CreateNewIfNotExists is false, the exception is
					// absorbed and the object is left neither loaded nor marked as new.
					if (CreateNewIfNotExists)
						CreateNew(inProduct, service);
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inProduct, service);
			else
				throw new EObjectNotInserted();
		}

		private void CreateNew(Product inProduct, short service)
		{
			_Product = inProduct;
			_Attributes.IDProduct = inProduct.IDProduct;
			_Attributes.ExternalService = service;
			// Marks the record with the INSERTED save state; IDRow keeps its int.MinValue default
			// here.
			_SaveState = EnumSaveState.INSERTED;
		}

		//loads from DB
		public ExternalCategoryForProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		public ExternalCategoryForProduct(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
		}

		public ExternalCategoryForProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

		public ExternalCategoryForProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
			: base(inBusinessCore, objAttrs)
		{
		}


		/// <summary>
		/// Gets ID of row.
		/// </summary>
		public int IDRow
		{
			get
			{
				CheckAttributes();
				return _Attributes.IDRow;
			}
		}

		/// <summary>
		/// Gets ID of product.
		/// </summary>
		public int IDProduct
		{
			get { CheckAttributes(); return _Attributes.IDProduct; }
		}

		/// <summary>
		/// Gets or sets external service.
		/// </summary>
		public short ExternalService
		{
			get { CheckAttributes(); return _Attributes.ExternalService; }
			set { _Attributes.ExternalService = SetAttrribute(ref _Attributes.ExternalService, value); }
		}

		/// <summary>
		/// Gets or sets category in external service.
		/// </summary>
		public string ExternalCategory
		{
			get { CheckAttributes(); return _Attributes.ExternalCategory; }
			set { _Attributes.ExternalCategory = SetAttrribute(ref _Attributes.ExternalCategory, value); }
		}

		/// <summary>
		/// Gets or sets product of this external category.
		/// </summary>
		public Product Product
		{
			get
			{
				// The product is resolved through GetPropertyValue from IDProduct and cached back
				// in _Product.
				_Product = GetPropertyValue("Product", _Product, IDProduct);
				return _Product;
			}
			set
			{
				// Keeps IDProduct in step with the assigned product; assigning null sets it to
				// int.MinValue.
				_Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
			}
		}
	}
}
