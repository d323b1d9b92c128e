/*
 * Stores one country/delivery-method pair as a row with its own key IDRow and two foreign keys.
 * The pair constructor looks the row up by the columns intIDCountry and intIDDeliveryMethod. When
 * asked, it instead builds an unsaved INSERTED object that keeps the two objects themselves.
 * SaveAttrs copies their keys in just before the base save, so the pair can be built before either
 * side is saved. Loaded rows resolve Country and DeliveryMethod lazily from the stored keys.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class CountryForbiddenDeliveryMethodAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue marks a key not yet assigned; the pair constructor compares PrimaryKey
		/// against the same value.
		/// </summary>
		public int IDRow = int.MinValue;
		public int IDCountry = int.MinValue;
		public int IDDeliveryMethod = int.MinValue;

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
	/// A country the delivery method does not deliver to.
	/// </summary>
	public class CountryForbiddenDeliveryMethod : BaseBusinessObject
	{
		private CountryForbiddenDeliveryMethodAttributes _Attributes = new CountryForbiddenDeliveryMethodAttributes();
		/// <summary>
		/// Cached related objects: set directly by CreateNew, otherwise filled on the first
		/// property read through GetPropertyValue.
		/// </summary>
		private Country _Country = null;
		private DeliveryMethod _DeliveryMethod = null;

		public int IDCountry { get { CheckAttributes("IDCountry"); return _Attributes.IDCountry; } }
		public int IDDeliveryMethod { get { CheckAttributes("IDDeliveryMethod"); return _Attributes.IDDeliveryMethod; } }

		public Country Country
		{
			get { return _Country = GetPropertyValue("Country", _Country, IDCountry); }
		}

		public DeliveryMethod DeliveryMethod
		{
			get { return _DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
		}

		public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Loads the row of the country and delivery method; when it is not stored (or either is
		/// unsaved), a new INSERTED one is made if CreateNewIfNotExists.
		/// </summary>
		public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, Country inCountry, DeliveryMethod inDeliveryMethod, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inCountry == null || inDeliveryMethod == null)
				throw new ENullObject();
			// A lookup is tried only when both sides have keys, since no stored row can match an
			// unsaved object. With either key missing, the object is created new or
			// EObjectNotInserted is thrown.
			if (inCountry.PrimaryKey != int.MinValue && inDeliveryMethod.PrimaryKey != int.MinValue)
			{
				string[] keys = { "intIDCountry", "intIDDeliveryMethod" };
				object[] values = { inCountry.PrimaryKey, inDeliveryMethod.PrimaryKey };
				try
				{
					LoadByForeignKeys(keys, values);
				}
				catch (EdbItmNotExists)
				{
					// Only a missing row can lead to creation; without CreateNewIfNotExists the
					// not-found error is rethrown, and other load errors pass through untouched.
					if (CreateNewIfNotExists)
						CreateNew(inCountry, inDeliveryMethod);
					else
						throw;
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inCountry, inDeliveryMethod);
			else
				throw new EObjectNotInserted();
		}

		private void CreateNew(Country inCountry, DeliveryMethod inDeliveryMethod)
		{
			_Country = inCountry;
			_DeliveryMethod = inDeliveryMethod;
			_Attributes.IDCountry = inCountry.PrimaryKey;
			_Attributes.IDDeliveryMethod = inDeliveryMethod.PrimaryKey;
			// INSERTED makes the save insert a new row. The keys copied above may still be
			// int.MinValue at this point and are refreshed in SaveAttrs.
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// A new row takes the keys the country and delivery method have by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_Country != null) _Attributes.IDCountry = _Country.PrimaryKey;
				if (_DeliveryMethod != null) _Attributes.IDDeliveryMethod = _DeliveryMethod.PrimaryKey;
			}
			// The keys must be in place before the base save writes the attributes.
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}
}
