/*
 * Language-dependent side of a product base: a collection of per-language attribute rows plus two
 * cached picks, one for the core's active language and one for its default language. A pick is
 * taken from the loaded ObjectData when that data holds a matching nested property, and otherwise
 * it is built for the language through the database path. Not-found errors leave the pick null.
 * Saving writes the base attributes, then the selected row, then the collection. During a special
 * product import, force-deleted rows in preserved languages are restored before the collection is
 * saved. The change-state and friendly-name checks look at both picks and the collection together.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.MicroCore.Catalogue.Products;
	using Quaretix.InShop.Misc.Exceptions;

    public partial class ProductBase : BaseBusinessObject
	{
		private	ProductBaseLangAttrsCollection _ProductBaseLangAttrs;
		public ProductBaseLangAttrsCollection ProductBaseLangAttrs
		{
			get	{
				// Created lazily with this product as owner under "ProductBaseLangAttrs". The
				// setter can replace it, and setting null makes the next read build a fresh one.
				if( _ProductBaseLangAttrs == null ) _ProductBaseLangAttrs = new ProductBaseLangAttrsCollectionForProductBase(_BusinessCore, "ProductBaseLangAttrs", this );
				return _ProductBaseLangAttrs;
			}
			set	{
				_ProductBaseLangAttrs = value;
			}
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);

			// The selected row is saved before the collection, with the same version-check flag.
			if (_SelectedProductLangAttrs != null)
				_SelectedProductLangAttrs.Save(CheckVersion);

			if (_ProductBaseLangAttrs != null)
			{
				// Preserving languages applies only when the core carries an import setup with a
				// PreserveLanguages list.
				if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.PreserveLanguages != null)
				{
					importPreserveLanguages();
				}
				this.ProductBaseLangAttrs.SaveCollection();
			}

			// Cleared only after every save above returns; an exception leaves the flag set.
			_CatalogueNumberChanged = false;
		}

		private void importPreserveLanguages()
		{
			// nemam co kopirovat
			if (SaveState == EnumSaveState.INSERTED) return;
			// pokud mazu tak ne
			if (SaveState == EnumSaveState.DELETED || SaveState == EnumSaveState.FORCEDELETED) return;

			// For each FORCEDELETED row whose language UniqueID matches an entry in
			// PreserveLanguages, the deletion is reset so the row is kept. A row with no language,
			// or one only marked DELETED, is left as it is.
			bool d;
			foreach (ProductBaseLangAttrs item in _ProductBaseLangAttrs)
			{
				d = false;
				if (item.SaveState == EnumSaveState.FORCEDELETED && item.Language != null)
				{
					foreach (string j in _BusinessCore.SpecialProductImport.PreserveLanguages)
					{
						if (item.Language.UniqueID == j)
						{
							d = true;
							break;
						}
					}
				}
				if (d)
				{
					item.ResetDeleted();
				}
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState d;
			d = base.GetPropertiesState();
			// Both write calls always run, so their save infos are recorded even when the base
			// state is already UPDATED. Anything other than UNCHANGED from either one makes the
			// result UPDATED.
			d = WriteSinglePropertyToSaveInfos(_SelectedProductLangAttrs, "SelectedProductLangAttrs") == EnumSaveState.UNCHANGED ? d : EnumSaveState.UPDATED;
			d = WriteCollectionToSaveInfos(_ProductBaseLangAttrs, "ProductBaseLangAttrs") == EnumSaveState.UNCHANGED ? d : EnumSaveState.UPDATED;
			return d;
		}
		
		private	ProductBaseLangAttrs _SelectedProductLangAttrs;
		public ProductBaseLangAttrs SelectedProductLangAttrs
		{
			get	{
				// With no active language it returns null without any lookup.
				if( _BusinessCore.ActiveLanguage == null ) return null;
				// A cached row for another language is reloaded, so changing the core's active
				// language changes this property on the next read.
				if( _SelectedProductLangAttrs == null || _SelectedProductLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage)
				{
					this.SetLangAttrs(_BusinessCore.ActiveLanguage);
				}
				return _SelectedProductLangAttrs;
			}
			internal set	{
				_SelectedProductLangAttrs = value;
			}
		}

		private ProductBaseLangAttrs _DefaultProductLangAttrs = null;
		public ProductBaseLangAttrs DefaultProductLangAttrs
		{
			get	{
				// Loaded once and not checked again against a later default language. A failed
				// load leaves null, so the next read tries again.
				if( _DefaultProductLangAttrs == null) SetDefaultLangAttrs(_BusinessCore.GetDefaultLanguage());
				return _DefaultProductLangAttrs;
			}
			internal set	{
				_DefaultProductLangAttrs = value;
			}
		}
		/// <summary>
		/// Falls back to the default language's row when the requested one is missing, and can
		/// still be null when that row is absent too. Reading the property here builds the
		/// collection if needed.
		/// </summary>
		public ProductBaseLangAttrs GetLangAttrs(int idlanguage)
		{
			ProductBaseLangAttrs	attrs;
			attrs = this.ProductBaseLangAttrs.FindValueByLanguage(idlanguage);
			if (attrs == null)
			{
				attrs = this.ProductBaseLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguageID());
			}
			return attrs;
		}
		public EnumSaveState GetLangAttrsState()
		{
			// With no collection built, no language rows can be pending, so the state is
			// UNCHANGED.
			if( _ProductBaseLangAttrs == null ) return EnumSaveState.UNCHANGED;
			return _ProductBaseLangAttrs.GetTotalSaveState();
		}
		private void SetLangAttrs(Language language)
		{
			if( _BusinessCore.ActiveLanguage != null )
			{
				if( _SelectedProductLangAttrs == null || _SelectedProductLangAttrs.IDLanguage != language.IDLanguage)
				{
					// A nested product prefixes its own property path, so a name X yields
					// "X.SelectedProductLangAttrs".
					var PropertyName = GetThisPropertyName();
					PropertyName = PropertyName == string.Empty
							? "SelectedProductLangAttrs"
							: PropertyName + ".SelectedProductLangAttrs";
					if( IsExistsPropertyObjectData(PropertyName) )
					{
						try	{	_SelectedProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, _ObjectData,PropertyName);}
						catch ( EPrimaryKeyIsNull ) 
						{	_SelectedProductLangAttrs = null;
							// A null key in the loaded data means there is no row, and if that
							// data was loaded for this very language the result stays null without
							// querying the database.
							if(_ObjectDataLang != -1 && _ObjectDataLang == language.IDLanguage ||
								_ObjectData.IDLanguage != -1 && _ObjectData.IDLanguage == language.IDLanguage) 
								return;
						}
					}
					// The database path, also taken when ObjectData yielded a row for another
					// language; not-inserted or missing items leave null.
					if( _SelectedProductLangAttrs == null || _SelectedProductLangAttrs.IDLanguage != language.IDLanguage)
					{
						try	{	_SelectedProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, this,language,false);}
						catch ( EObjectNotInserted ) 
						{	_SelectedProductLangAttrs = null;}
						catch ( EdbItmNotExists ) 
						{	_SelectedProductLangAttrs = null;}
					}
				}
			}
			else throw new EActiveLanguageNotSet();
		}
		/// <summary>
		/// Text trace of how the default row was last obtained, reset on each SetDefaultLangAttrs
		/// call and readable only inside the assembly.
		/// </summary>
		string _defLangAttrsRemark = string.Empty;
		internal string DefLangAttrsRemark {
			get { return _defLangAttrsRemark; }
		}
        
		private void SetDefaultLangAttrs(Language language)
		{
		    // Purpose:
		    //  Set default attributes in object specified by language
			_defLangAttrsRemark = string.Empty;
			if( _BusinessCore.GetDefaultLanguage()!= null )
			{
				if( _DefaultProductLangAttrs == null || _DefaultProductLangAttrs.IDLanguage != language.IDLanguage)
				{
					var PropertyName = GetThisPropertyName();
					PropertyName = PropertyName == string.Empty
							? "DefaultProductBaseLangAttrs"
							: PropertyName + ".DefaultProductBaseLangAttrs";
							
					// Inspect inst.ObjectData if contains property specified by PropertyName
					if( IsExistsPropertyObjectData(PropertyName) )
					{
						try	{
						    // use ObjectData
						    _defLangAttrsRemark += "Exists in ObjectData";
						    // Unlike SetLangAttrs, a null key found in ObjectData leaves the
						    // default row null here and does not fall back to the database.
						    _DefaultProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, _ObjectData,PropertyName);
						}
						catch ( EPrimaryKeyIsNull ) 
						{	_DefaultProductLangAttrs = null;
							_defLangAttrsRemark += ", EPrimaryKeyIsNull in ObjectData";
						}
					}
					else
					{
						try	{
						    // use database
						    _defLangAttrsRemark = _defLangAttrsRemark + "NOT Exists in ObjectData, QueryName: " + _ObjectData.QueryConfigName;
						    _DefaultProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, this,language,false);
						}
						catch ( EObjectNotInserted ) 
						{
							// The remark records the language and product IDs so a missing default
							// row can be traced afterwards.
							_defLangAttrsRemark += ", EObjectNotInserted when instantiating for languageID: " + language.IDLanguage + ", IDProductBase: " + this.IDProductBase;
							_DefaultProductLangAttrs = null;
						}
						catch ( EdbItmNotExists ) 
						{	_DefaultProductLangAttrs = null;
							_defLangAttrsRemark += ", EdbItmNotExists when instantiating for languageID: " + language.IDLanguage + ", IDProductBase: " + this.IDProductBase;
						}
					}
				}
			}
			else throw new EActiveLanguageNotSet();
		}
		
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Products.ProductBase;
		}

		/// <summary>
		/// Refresh also drops the CatalogueNumber change flag.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			_CatalogueNumberChanged = false;
		}

		/// <summary>
		/// Static cache shared by all ProductBase instances, filled by the first non-empty base
		/// result.
		/// </summary>
		static string _primaryKeyLabelLower;
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
			// else >> 
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}
	}

    public partial class ProductBase : BaseBusinessObject
	{
		public ProductBase(BusinessCore inBusinessCore, int PrimaryKey) : base (inBusinessCore, PrimaryKey){}
		public ProductBase(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) {}
        public ProductBase(BusinessCore inBusinessCore, ObjectAttributes objAttrs): base(inBusinessCore, objAttrs) {}
		internal ProductBase(BusinessCore inBusinessCore) : base (inBusinessCore){}

		/// <summary>
		/// True when either pick or any collection row reports an automatic friendly-name change.
		/// The loop runs only if neither pick did and stops at the first hit. Fields are read
		/// directly, so nothing gets loaded.
		/// </summary>
		public bool AutoFriendlyNamesChanged
		{
			get {
				bool changed = false;
				if (_SelectedProductLangAttrs != null) 
				{
					changed |= _SelectedProductLangAttrs.AutoFriendlyNameChanged;
				}
				if (_DefaultProductLangAttrs != null) 
				{
					changed |= _DefaultProductLangAttrs.AutoFriendlyNameChanged;
				}
				if (!changed && _ProductBaseLangAttrs != null) 
				{
					for (int i = 0; i < _ProductBaseLangAttrs.Count; i++) 
					{
						changed |= _ProductBaseLangAttrs[i].AutoFriendlyNameChanged;
						if (changed) break;
					}
				}
				return changed;
			}
		}

		/// <summary>
		/// Same scan as AutoFriendlyNamesChanged, using each row's FriendlyNameChanged instead.
		/// </summary>
		public bool FriendlyNamesChanged
		{
			get {
				bool changed = false;
				if (_SelectedProductLangAttrs != null) 
				{
					changed |= _SelectedProductLangAttrs.FriendlyNameChanged;
				}
				if (_DefaultProductLangAttrs != null) 
				{
					changed |= _DefaultProductLangAttrs.FriendlyNameChanged;
				}
				if (!changed && _ProductBaseLangAttrs != null) 
				{
					for (int i = 0; i < _ProductBaseLangAttrs.Count; i++) 
					{
						changed |= _ProductBaseLangAttrs[i].FriendlyNameChanged;
						if (changed) break;
					}
				}
				return changed;
			}
		}
	}
}
