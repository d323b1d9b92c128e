/*
 * Stores one currency/language pair as a row with key IDRow and the foreign keys IDCurrency and
 * IDLanguage. The pair constructor loads the row by the columns intIDCurrency and intIDLanguage.
 * When asked, it instead makes an unsaved INSERTED object that keeps both objects. SaveAttrs
 * copies their current keys in just before the base save, so the pair can be created while either
 * side is still unsaved. Otherwise Currency and Language are resolved on first read from the
 * stored keys.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class CurrenciesForLanguageAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDCurrency = int.MinValue;
		public int IDLanguage = int.MinValue;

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
	/// A currency enabled for a language.
	/// </summary>
	public class CurrenciesForLanguage : BaseBusinessObject
	{
		private CurrenciesForLanguageAttributes _Attributes = new CurrenciesForLanguageAttributes();
		private Currency _Currency = null;
		private Language _Language = null;

		public int IDCurrency { get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; } }
		public int IDLanguage { get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; } }

		public Currency Currency
		{
			get { return _Currency = GetPropertyValue("Currency", _Currency, IDCurrency); }
		}

		public Language Language
		{
			get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
		}

		public CurrenciesForLanguage(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public CurrenciesForLanguage(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Loads the row of the pair; when it is not stored (or either is unsaved), a new INSERTED
		/// one is made if CreateNewIfNotExists.
		/// </summary>
		public CurrenciesForLanguage(BusinessCore inBusinessCore, Currency inCurrency, Language inLanguage, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inCurrency == null || inLanguage == null)
				throw new ENullObject();
			// Both keys must be set (not int.MinValue) for a lookup, since an unsaved object can
			// have no stored row.
			if (inCurrency.PrimaryKey != int.MinValue && inLanguage.PrimaryKey != int.MinValue)
			{
				string[] keys = { "intIDCurrency", "intIDLanguage" };
				object[] values = { inCurrency.PrimaryKey, inLanguage.PrimaryKey };
				try
				{
					LoadByForeignKeys(keys, values);
				}
				catch (EdbItmNotExists)
				{
					// Only the not-found error can lead to creation; without the flag it is
					// rethrown unchanged.
					if (CreateNewIfNotExists)
						CreateNew(inCurrency, inLanguage);
					else
						throw;
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inCurrency, inLanguage);
			else
				throw new EObjectNotInserted();
		}

		private void CreateNew(Currency inCurrency, Language inLanguage)
		{
			_Currency = inCurrency;
			_Language = inLanguage;
			_Attributes.IDCurrency = inCurrency.PrimaryKey;
			_Attributes.IDLanguage = inLanguage.PrimaryKey;
			// The keys copied here may still be int.MinValue; SaveAttrs refreshes them at save
			// time.
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// A new row takes the keys the two objects have by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_Currency != null) _Attributes.IDCurrency = _Currency.PrimaryKey;
				if (_Language != null) _Attributes.IDLanguage = _Language.PrimaryKey;
			}
			// The keys must be updated before the base save writes the attributes.
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}
}

