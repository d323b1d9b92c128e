/*
 * Keeps the per-language texts of an object. A LanguageDependant holder record owns LanguageAttrs
 * children, and each child carries a name and a description for one language. Reads go through the
 * lazily built child collection and look the entry up by language ID. Writes go through
 * AddLanguageAttrs, which reuses an existing entry or appends a new one. On save, the holder row
 * is written first, then each still-unsaved child is given the holder's key, and only then are the
 * children saved; the children would carry no valid holder key if that order changed.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class LanguageDependantAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue marks a holder that has no key yet; the LanguageAttrs load constructor
		/// rejects such a holder.
		/// </summary>
		public int IDLanguageDependant = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDLanguageDependant;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDLanguageDependant = Value;
		}
	}

	/// <summary>
	/// Holder of the language texts (one LanguageAttrs per language) of an object.
	/// </summary>
	public class LanguageDependant : BaseBusinessObject
	{
		private LanguageDependantAttributes _Attributes = new LanguageDependantAttributes();
		/// <summary>
		/// Stays null until LanguageAttrs is first read. SaveAttrs and GetPropertiesState use this
		/// field directly, so texts that were never touched are not saved.
		/// </summary>
		private LanguageAttrsCollection _LanguageAttrs;

		public int IDLanguageDependant
		{
			get { return _Attributes.IDLanguageDependant; }
		}

		public LanguageAttrsCollection LanguageAttrs
		{
			get
			{
				if (_LanguageAttrs == null)
					_LanguageAttrs = new LanguageAttrsCollectionForLangDependant(_BusinessCore, "LanguageAttrs", this);
				return _LanguageAttrs;
			}
		}

		/// <summary>
		/// Texts in the active language, or null when there are none.
		/// </summary>
		public LanguageAttrs SelectedLangAttrs
		{
			get
			{
				// With no active language the lookup is skipped and null is returned.
				if (_BusinessCore.ActiveLanguage == null) return null;
				return GetLanguageAttrs(_BusinessCore.ActiveLanguage.IDLanguage);
			}
		}

		public LanguageAttrs GetLanguageAttrs(int IDLanguage)
		{
			return LanguageAttrs.FindValueByLanguage(IDLanguage);
		}

		/// <summary>
		/// Returns the texts of the language, adding a new entry when there is none.
		/// </summary>
		public LanguageAttrs AddLanguageAttrs(Language Language)
		{
			// Looking up first means repeated calls for the same language return one shared entry
			// and add no duplicates.
			LanguageAttrs la = GetLanguageAttrs(Language.IDLanguage);
			if (la != null) return la;
			// CreateNew true copies the holder and language IDs without a read; for an unsaved
			// holder the copied key is int.MinValue until SetLanguageDependant replaces it on
			// save.
			la = new LanguageAttrs(_BusinessCore, this, Language, true);
			LanguageAttrs.Add(la);
			return la;
		}

		private LanguageAttrs GetLanguageAttrs(string LanguageCode)
		{
			Language lang = _BusinessCore.GetLanguage(LanguageCode);
			// An unknown code gives null here, so the name and description getters return null
			// rather than throwing.
			return lang != null ? GetLanguageAttrs(lang.IDLanguage) : null;
		}

		private string GetDefaultName(string LanguageCode)
		{
			LanguageAttrs la = GetLanguageAttrs(LanguageCode);
			return la != null ? la.Name : null;
		}

		private void SetDefaultName(string LanguageCode, string value)
		{
			// The language must exist: the result of GetLanguage goes to AddLanguageAttrs
			// unchecked, and that method reads its IDLanguage.
			AddLanguageAttrs(_BusinessCore.GetLanguage(LanguageCode)).Name = value;
		}

		/// <summary>
		/// The four code properties below differ only in the fixed code they pass; the getters read
		/// an existing entry, and the setters create one when it is missing.
		/// </summary>
		public string DefaultNameCS
		{
			get { return GetDefaultName("CS"); }
			set { SetDefaultName("CS", value); }
		}

		public string DefaultNameSK
		{
			get { return GetDefaultName("SK"); }
			set { SetDefaultName("SK", value); }
		}

		public string DefaultNameEN
		{
			get { return GetDefaultName("EN"); }
			set { SetDefaultName("EN", value); }
		}

		public string DefaultNameDE
		{
			get { return GetDefaultName("DE"); }
			set { SetDefaultName("DE", value); }
		}

		public string GetDefaultDescription(string LanguageCode)
		{
			LanguageAttrs la = GetLanguageAttrs(LanguageCode);
			return la != null ? la.Description : null;
		}

		public void SetDefaultDescription(string LanguageCode, string value)
		{
			AddLanguageAttrs(_BusinessCore.GetLanguage(LanguageCode)).Description = value;
		}

		/// <summary>
		/// Copies the texts of the default language into the language.
		/// </summary>
		public override void CopyLangTexts(Language lang)
		{
			// If the default language has no entry, nothing is added for lang. Otherwise an
			// existing entry of lang is overwritten, so a copy from CS into EN replaces both the
			// EN name and the EN description.
			LanguageAttrs baseLang = GetLanguageAttrs(_BusinessCore.GetDefaultLanguage().IDLanguage);
			if (baseLang != null)
			{
				LanguageAttrs la = AddLanguageAttrs(lang);
				la.Name = baseLang.Name;
				la.Description = baseLang.Description;
			}
		}

		public override bool ExistLangTexts(Language lang)
		{
			LanguageAttrs la = GetLanguageAttrs(lang.IDLanguage);
			// An entry added but not yet saved (state INSERTED), such as one just created by
			// CopyLangTexts, does not count as existing.
			return la != null && la.SaveState != EnumSaveState.INSERTED;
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

		/// <summary>
		/// The holder row is written first, so new texts get its key.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// The base save runs first so that IDLanguageDependant already holds the holder's key
			// when the loop passes it to the children; SetLanguageDependant changes only entries
			// still in state INSERTED.
			base.SaveAttrs(CheckVersion);
			if (_LanguageAttrs != null)
			{
				for (int i = 0; i < _LanguageAttrs.Count; i++)
					_LanguageAttrs[i].SetLanguageDependant(IDLanguageDependant);
				_LanguageAttrs.SaveCollection(CheckVersion);
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState res = base.GetPropertiesState();
			// Any change in the child texts makes the holder report UPDATED, even when its own
			// attributes are unchanged.
			return WriteCollectionToSaveInfos(_LanguageAttrs, "LanguageAttrs") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
		}
		#endregion

		#region Constructors
		public LanguageDependant(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public LanguageDependant(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public LanguageDependant(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}

	[Serializable]
	public class LanguageAttrsAttributes : BaseAttributes
	{
		public int IDLanguageAttrs = int.MinValue;
		/// <summary>
		/// Key of the owning LanguageDependant; with IDLanguage it forms the pair the load
		/// constructor searches by.
		/// </summary>
		public int IDLanguageDependant = int.MinValue;
		public int IDLanguage = int.MinValue;
		public string Name = string.Empty;
		public string Description = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDLanguageAttrs;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDLanguageAttrs = Value;
		}
	}

	/// <summary>
	/// Texts of an object in one language.
	/// </summary>
	public class LanguageAttrs : BaseBusinessObject
	{
		private LanguageAttrsAttributes _Attributes = new LanguageAttrsAttributes();

		/// <summary>
		/// Set directly by the CreateNew constructor; otherwise filled on first read of Language
		/// from IDLanguage and kept, because the getter assigns the result back.
		/// </summary>
		private Language _Language;

		public int IDLanguageAttrs
		{
			get { return _Attributes.IDLanguageAttrs; }
		}

		public int IDLanguage
		{
			get
			{
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguage;
			}
		}

		public Language Language
		{
			get { return _Language = GetPropertyValue("Language", _Language, IDLanguage); }
		}

		[ExchangeAttrs(true)]
		public string Name
		{
			get
			{
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			set
			{
				_Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
			}
		}

		[ExchangeAttrs(true)]
		public string Description
		{
			get
			{
				CheckAttributes("Description");
				return _Attributes.Description;
			}
			set
			{
				_Attributes.Description = SetAttrribute(ref _Attributes.Description, value);
			}
		}

		/// <summary>
		/// A new entry takes the key of its holder once the holder is saved.
		/// </summary>
		internal void SetLanguageDependant(int IDLanguageDependant)
		{
			// Entries that are already saved keep the holder key they were stored with.
			if (_SaveState == EnumSaveState.INSERTED)
				_Attributes.IDLanguageDependant = IDLanguageDependant;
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
		/// <summary>
		/// Texts of the holder in the language: a new entry when CreateNew is set, otherwise read
		/// (EObjectNotInserted for an unsaved holder, EdbItmNotExists when missing).
		/// </summary>
		public LanguageAttrs(BusinessCore inBusinessCore, LanguageDependant inLanguageDependant, Language inLanguage, bool CreateNew)
			: base(inBusinessCore)
		{
			// No database read in this branch: the keys are copied and the language object is
			// kept, so the Language property needs no lookup.
			if (CreateNew)
			{
				_Attributes.IDLanguageDependant = inLanguageDependant.IDLanguageDependant;
				_Attributes.IDLanguage = inLanguage.IDLanguage;
				_Language = inLanguage;
			}
			else
			{
				// The holder's key is checked before the lookup, because a holder that was never
				// saved has no rows to find.
				if (inLanguageDependant.IDLanguageDependant == int.MinValue)
					throw new Quaretix.InShop.Misc.Exceptions.EObjectNotInserted();
				LoadByForeignKeys(new string[] { "intIDLanguageDependant", "intIDLanguage" },
					new object[] { inLanguageDependant.IDLanguageDependant, inLanguage.IDLanguage });
			}
		}

		public LanguageAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public LanguageAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
