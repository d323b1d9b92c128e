using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class LevelAttributes : ISObjectBaseAttributes
	{
		public int IDLevel = int.MinValue;
		public int IDParentLevel = int.MinValue;
		public short Type = (short)EnumLevelType.CATEGORY;
		public bool Hidden = false;
		public bool SaleForbidden = false;
		public int LevelDeep = int.MinValue;
		public string Picture = string.Empty;
		public string IDPicture = string.Empty;
		public string Thumbnail = string.Empty;
		public string IDThumbnail = string.Empty;
		public string PropertyKinds = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDLevel;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDLevel = Value;
		}
	}

	/// <summary>
	/// A level of the catalogue tree (root, department, categorization, category) with its
	/// language texts, pictures, discounts and external categories.
	/// </summary>
	public class Level : ISObjectBase
	{
		/// <summary>
		/// Separator of the parts of a stored external category: code, expanding text and the
		/// keywords (separated by ',').
		/// </summary>
		private const char EXTERNALCATEGORY_SEPARATOR = '|';

		private LevelAttributes _Attributes = new LevelAttributes();
		private Level _ParentLevel;
		private LevelCollection _ChildLevels;
		private LevelParentCollection _ParentLevels;
		private LevelLangAttrsCollection _LevelLangAttrs;
		private LevelLangAttrs _SelectedLevelLangAttrs;
		private LevelLangAttrs _DefaultLevelLangAttrs;
		private DiscountCollection _Discounts;
		private ExternalCategoryForLevelCollection _ExternalCategories;
		private SearchSelectedProductCollection _SearchSelectedProducts;

		#region Attributes
		public int IDLevel
		{
			get { return _Attributes.IDLevel; }
		}

		public int IDParentLevel
		{
			get
			{
				CheckAttributes("IDParentLevel");
				return _Attributes.IDParentLevel;
			}
		}

		/// <summary>
		/// EnumLevelType.
		/// </summary>
		[ExchangeAttrs(true)]
		public short Type
		{
			get
			{
				CheckAttributes("Type");
				return _Attributes.Type;
			}
			set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value); }
		}

		[ExchangeAttrs(true)]
		public bool Hidden
		{
			get
			{
				CheckAttributes("Hidden");
				return _Attributes.Hidden;
			}
			set { _Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value); }
		}

		/// <summary>
		/// Property kinds (EnumPropertyKind) the category shows, in their order.
		/// </summary>
		public LevelPropertyKinds PropertyKinds
		{
			get { return new LevelPropertyKinds(this); }
		}

		internal string PropertyKindsText
		{
			get { CheckAttributes("PropertyKinds"); return _Attributes.PropertyKinds; }
			set { _Attributes.PropertyKinds = SetAttrribute(ref _Attributes.PropertyKinds, value); }
		}

		[ExchangeAttrs(true)]
		public bool SaleForbidden
		{
			get
			{
				CheckAttributes("SaleForbidden");
				return _Attributes.SaleForbidden;
			}
			set { _Attributes.SaleForbidden = SetAttrribute(ref _Attributes.SaleForbidden, value); }
		}

		/// <summary>
		/// Depth of the level in the tree; the root has 0.
		/// </summary>
		public int LevelDeep
		{
			get
			{
				CheckAttributes("LevelDeep");
				return _Attributes.LevelDeep;
			}
		}

		[ExchangeAttrs(true)]
		public string Picture
		{
			get
			{
				CheckAttributes("Picture");
				return _Attributes.Picture;
			}
			set { _Attributes.Picture = SetAttrribute(ref _Attributes.Picture, value); }
		}

		[ExchangeAttrs(true)]
		public string IDPicture
		{
			get
			{
				CheckAttributes("IDPicture");
				return _Attributes.IDPicture;
			}
			set { _Attributes.IDPicture = SetAttrribute(ref _Attributes.IDPicture, value); }
		}

		[ExchangeAttrs(true)]
		public string Thumbnail
		{
			get
			{
				CheckAttributes("Thumbnail");
				return _Attributes.Thumbnail;
			}
			set { _Attributes.Thumbnail = SetAttrribute(ref _Attributes.Thumbnail, value); }
		}

		[ExchangeAttrs(true)]
		public string IDThumbnail
		{
			get
			{
				CheckAttributes("IDThumbnail");
				return _Attributes.IDThumbnail;
			}
			set { _Attributes.IDThumbnail = SetAttrribute(ref _Attributes.IDThumbnail, value); }
		}
		#endregion

		#region Tree
		[ExchangeAttrs(true)]
		public Level ParentLevel
		{
			get { return _ParentLevel = GetPropertyValue("ParentLevel", _ParentLevel, IDParentLevel); }
			set { _ParentLevel = SetProperty(_ParentLevel, value, ref _Attributes.IDParentLevel, value != null ? value.IDLevel : int.MinValue); }
		}

		public LevelCollection ChildLevels
		{
			get
			{
				if (_ChildLevels == null)
					_ChildLevels = new LevelCollection(_BusinessCore, "ChildLevels", this);
				return _ChildLevels;
			}
		}

		/// <summary>
		/// The levels above this one, ordered by depth from the root.
		/// </summary>
		public LevelParentCollection ParentLevels
		{
			get
			{
				if (_ParentLevels == null)
					_ParentLevels = new LevelParentCollection(_BusinessCore, "ParentLevels", this);
				return _ParentLevels;
			}
		}

		private Level FindParentOfType(EnumLevelType type)
		{
			if (Type == (short)type) return this;
			for (int i = ParentLevels.Count - 1; i >= 0; i--)
				if (ParentLevels[i].Type == (short)type) return ParentLevels[i];
			return null;
		}

		/// <summary>
		/// The department this level belongs to, or null.
		/// </summary>
		public Level Department
		{
			get { return FindParentOfType(EnumLevelType.DEPARTMENT); }
		}

		/// <summary>
		/// The categorization this level belongs to, or null.
		/// </summary>
		public Level Categorization
		{
			get { return FindParentOfType(EnumLevelType.CATEGORIZATION); }
		}

		/// <summary>
		/// The level right under the root on the way to this one (this level itself when it is
		/// there); null for the root.
		/// </summary>
		public Level FirstLevel
		{
			get
			{
				if (Type == (short)EnumLevelType.ROOT) return null;
				for (int i = 0; i < ParentLevels.Count; i++)
					if (ParentLevels[i].Type != (short)EnumLevelType.ROOT) return ParentLevels[i];
				return this;
			}
		}

		/// <summary>
		/// A new level under this one.
		/// </summary>
		public Level CreateSubLevel()
		{
			Level level = new Level(_BusinessCore);
			level.ParentLevel = this;
			ChildLevels.Add(level);
			return level;
		}

		/// <summary>
		/// The level and all levels above it are visible.
		/// </summary>
		public bool CheckLevelParent()
		{
			return !Hidden && !ParentLevels.IsHiddenBranch();
		}
		#endregion

		#region Language texts
		[ExchangeAttrs(true, "Level")]
		public LevelLangAttrsCollection LevelLangAttrs
		{
			get
			{
				if (_LevelLangAttrs == null)
					_LevelLangAttrs = new LevelLangAttrsCollection(_BusinessCore, "LevelLangAttrs", this);
				return _LevelLangAttrs;
			}
		}

		public LevelLangAttrs GetLevelLangAttrs(int IDLanguage)
		{
			for (int i = 0; i < LevelLangAttrs.Count; i++)
				if (LevelLangAttrs[i].IDLanguage == IDLanguage) return LevelLangAttrs[i];
			return null;
		}

		/// <summary>
		/// Texts in the active language, or null.
		/// </summary>
		public LevelLangAttrs SelectedLevelLangAttrs
		{
			get
			{
				if (_BusinessCore.ActiveLanguage == null) return null;
				if (_SelectedLevelLangAttrs == null || _SelectedLevelLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage)
					_SelectedLevelLangAttrs = GetLevelLangAttrs(_BusinessCore.ActiveLanguage.IDLanguage);
				return _SelectedLevelLangAttrs;
			}
		}

		/// <summary>
		/// Texts in the default language, or null.
		/// </summary>
		public LevelLangAttrs DefaultLevelLangAttrs
		{
			get
			{
				if (_DefaultLevelLangAttrs == null)
					_DefaultLevelLangAttrs = GetLevelLangAttrs(_BusinessCore.GetDefaultLanguage().IDLanguage);
				return _DefaultLevelLangAttrs;
			}
		}

		/// <summary>
		/// Returns the texts of the language, adding a new entry when there is none.
		/// </summary>
		public LevelLangAttrs AddNewLanguageAttrs(Language language)
		{
			LevelLangAttrs attrs = GetLevelLangAttrs(language.IDLanguage);
			if (attrs != null) return attrs;
			attrs = new LevelLangAttrs(_BusinessCore);
			attrs.Level = this;
			attrs.Language = language;
			LevelLangAttrs.Add(attrs);
			return attrs;
		}

		private LevelLangAttrs TextAttrs
		{
			get { return SelectedLevelLangAttrs ?? DefaultLevelLangAttrs; }
		}

		/// <summary>
		/// Name in the active language, else in the default one.
		/// </summary>
		public string Name
		{
			get { return TextAttrs != null ? TextAttrs.Name : null; }
			set { AddNewLanguageAttrs(_BusinessCore.ActiveLanguage).Name = value; }
		}

		public string Description
		{
			get { return TextAttrs != null ? TextAttrs.Description : null; }
		}

		public string Name_PlainText
		{
			get { return SafeHtml.HTMLToPlainText(Name); }
		}

		public string Description_PlainText
		{
			get { return SafeHtml.HTMLToPlainText(Description); }
		}

		/// <summary>
		/// Friendly URL name of the level in the active language.
		/// </summary>
		public string Url
		{
			get { return TextAttrs != null ? TextAttrs.FriendlyName : null; }
		}

		/// <summary>
		/// Names of the levels from the first one under the root down to this one, joined by the
		/// separator; the root is included on request.
		/// </summary>
		public string GetFullName(string separator, bool IncludeRoot)
		{
			return GetFullName("Name", separator, XmlFeedSettings.EnumLevelInclude.ALWAYS, XmlFeedSettings.EnumLevelInclude.ALWAYS, IncludeRoot, null);
		}

		/// <summary>
		/// Values of the text property (of LevelLangAttrs) of the levels down to this one joined
		/// by the separator. Departments and categorizations are left out (NEVER) or taken only
		/// when more levels follow (IFMORE). The result is kept in the cache under the prefix.
		/// </summary>
		public string GetFullName(string property, string separator, XmlFeedSettings.EnumLevelInclude IncludeDepartment, XmlFeedSettings.EnumLevelInclude IncludeCategorization, bool IncludeRoot, string cachePrefix)
		{
			string cacheKey = null;
			if (cachePrefix != null)
			{
				cacheKey = cachePrefix + IDLevel + "_" + property + "_" + separator + "_" + (int)IncludeDepartment + "_" + (int)IncludeCategorization + "_" + IncludeRoot + "_" + (_BusinessCore.ActiveLanguage != null ? _BusinessCore.ActiveLanguage.IDLanguage : 0);
				object cached = _BusinessCore.Cache.Get(cachePrefix, cacheKey, 0, 0, 0, 0, 0);
				if (cached is string) return (string)cached;
			}

			List<Level> path = new List<Level>();
			for (int i = 0; i < ParentLevels.Count; i++) path.Add(ParentLevels[i]);
			path.Add(this);

			List<string> names = new List<string>();
			for (int i = 0; i < path.Count; i++)
			{
				Level level = path[i];
				bool more = i < path.Count - 1;
				XmlFeedSettings.EnumLevelInclude include = XmlFeedSettings.EnumLevelInclude.ALWAYS;
				if (level.Type == (short)EnumLevelType.ROOT)
				{
					if (!IncludeRoot) continue;
				}
				else if (level.Type == (short)EnumLevelType.DEPARTMENT) include = IncludeDepartment;
				else if (level.Type == (short)EnumLevelType.CATEGORIZATION) include = IncludeCategorization;
				if (include == XmlFeedSettings.EnumLevelInclude.NEVER) continue;
				if (include == XmlFeedSettings.EnumLevelInclude.IFMORE && !more) continue;
				LevelLangAttrs attrs = level.TextAttrs;
				object value = attrs != null ? attrs.GetValue(property) : null;
				if (value != null && value.ToString() != string.Empty) names.Add(value.ToString());
			}
			string result = string.Join(separator, names.ToArray());
			if (cacheKey != null)
				_BusinessCore.Cache.Add(cachePrefix, cacheKey, result, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
			return result;
		}
		#endregion

		#region Discounts
		/// <summary>
		/// Discounts given for this level.
		/// </summary>
		public DiscountCollection Discounts
		{
			get
			{
				if (_Discounts == null)
				{
					_Discounts = new DiscountCollection(_BusinessCore, "LevelDiscounts", this);
					_Discounts.setFilterCondition("IDLevel", IDLevel);
				}
				return _Discounts;
			}
		}

		/// <summary>
		/// Accounts whose rights holder has a special discount for this level.
		/// </summary>
		public AccountCollection GetAccountsWithSpecialDiscount()
		{
			AccountCollection accounts = _BusinessCore.GetAccountCollection();
			AccountCollection result = new AccountCollection(_BusinessCore, "AccountsWithSpecialDiscount");
			result.ManuallyFilled = true;
			for (int i = 0; i < accounts.Count; i++)
				if (accounts[i].RightsHolder != null && accounts[i].RightsHolder.GetSpecialDiscountForLevel(this) != null)
					result.Add(accounts[i]);
			return result;
		}

		/// <summary>
		/// Account groups whose rights holder has a special discount for this level.
		/// </summary>
		public AccountGroupCollection GetAccountGroupsWithSpecialDiscount()
		{
			AccountGroupCollection groups = _BusinessCore.GetAccountGroups();
			AccountGroupCollection result = new AccountGroupCollection(_BusinessCore, "AccountGroupsWithSpecialDiscount");
			result.ManuallyFilled = true;
			for (int i = 0; i < groups.Count; i++)
				if (groups[i].RightsHolder != null && groups[i].RightsHolder.GetSpecialDiscountForLevel(this) != null)
					result.Add(groups[i]);
			return result;
		}
		#endregion

		#region External categories
		public ExternalCategoryForLevelCollection ExternalCategories
		{
			get
			{
				if (_ExternalCategories == null)
					_ExternalCategories = new ExternalCategoryForLevelCollection(_BusinessCore, "ExternalCategoriesForLevel", this);
				return _ExternalCategories;
			}
		}

		private ExternalCategoryForLevel FindExternalCategory(EnumExternalService service)
		{
			for (int i = 0; i < ExternalCategories.Count; i++)
				if (ExternalCategories[i].ExternalService == (short)service) return ExternalCategories[i];
			return null;
		}

		private string GetExternalCategoryText(EnumExternalService service)
		{
			ExternalCategoryForLevel c = FindExternalCategory(service);
			return c != null ? c.ExternalCategory : string.Empty;
		}

		private void SetExternalCategoryText(EnumExternalService service, string value)
		{
			ExternalCategoryForLevel c = FindExternalCategory(service);
			if (c == null)
			{
				if (string.IsNullOrEmpty(value)) return;
				c = new ExternalCategoryForLevel(_BusinessCore);
				c.Level = this;
				c.ExternalService = (short)service;
				ExternalCategories.Add(c);
			}
			c.ExternalCategory = value;
		}

		public string ExternalCategoryForGoogleCZ
		{
			get { return GetExternalCategoryText(EnumExternalService.GoogleCZ); }
			set { SetExternalCategoryText(EnumExternalService.GoogleCZ, value); }
		}

		public string ExternalCategoryForHeurekaCZ
		{
			get { return GetExternalCategoryText(EnumExternalService.HeurekaCZ); }
			set { SetExternalCategoryText(EnumExternalService.HeurekaCZ, value); }
		}

		public string ExternalCategoryForZboziCZ
		{
			get { return GetExternalCategoryText(EnumExternalService.ZboziCZ); }
			set { SetExternalCategoryText(EnumExternalService.ZboziCZ, value); }
		}

		/// <summary>
		/// External category of the service for this level, taken from the nearest level up the
		/// tree that has one; the code, or the expanding text when asked for.
		/// </summary>
		public string GetExternalCategory(EnumExternalService service, bool getExpandingText)
		{
			string text = GetExternalCategoryText(service);
			for (int i = ParentLevels.Count - 1; string.IsNullOrEmpty(text) && i >= 0; i--)
				text = ParentLevels[i].GetExternalCategoryText(service);
			return getExpandingText ? GetExternalCategoryExpandingText(text) : GetExternalCategoryCode(text);
		}

		/// <summary>
		/// Keywords of the external category of the service, from the nearest level up the tree
		/// that has one.
		/// </summary>
		public string[] GetExternalCategoryKeywords(EnumExternalService service)
		{
			string text = GetExternalCategoryText(service);
			for (int i = ParentLevels.Count - 1; string.IsNullOrEmpty(text) && i >= 0; i--)
				text = ParentLevels[i].GetExternalCategoryText(service);
			return GetExternalCategoryKeywords(text);
		}

		private static string GetExternalCategoryPart(string externalCategory, int index)
		{
			if (string.IsNullOrEmpty(externalCategory)) return string.Empty;
			string[] parts = externalCategory.Split(EXTERNALCATEGORY_SEPARATOR);
			return parts.Length > index ? parts[index].Trim() : string.Empty;
		}

		public static string GetExternalCategoryCode(string externalCategory)
		{
			return GetExternalCategoryPart(externalCategory, 0);
		}

		/// <summary>
		/// The expanding text, or the code when there is none.
		/// </summary>
		public static string GetExternalCategoryExpandingText(string externalCategory)
		{
			string text = GetExternalCategoryPart(externalCategory, 1);
			return text != string.Empty ? text : GetExternalCategoryCode(externalCategory);
		}

		public static string[] GetExternalCategoryKeywords(string externalCategory)
		{
			return GetExternalCategoryPart(externalCategory, 2).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}
		#endregion

		#region Pictures
		/// <summary>
		/// Another level uses the same picture file.
		/// </summary>
		public bool IsAmbiguousPictureID(string idPicture)
		{
			if (string.IsNullOrEmpty(idPicture)) return false;
			return _BusinessCore.IsAmbiguousLevelPicture(idPicture, IDLevel, BusinessCore.EnumProductPicture.PICTUREID);
		}

		public bool IsAmbiguousThumbnailID(string idThumbnail)
		{
			if (string.IsNullOrEmpty(idThumbnail)) return false;
			return _BusinessCore.IsAmbiguousLevelPicture(idThumbnail, IDLevel, BusinessCore.EnumProductPicture.THUMBNAILID);
		}
		#endregion

		/// <summary>
		/// Products of the level for the search engine export.
		/// </summary>
		public SearchSelectedProductCollection SearchSelectedProducts
		{
			get
			{
				if (_SearchSelectedProducts == null)
					_SearchSelectedProducts = new SearchSelectedProductCollection(_BusinessCore, "SearchSelectedProducts", this);
				return _SearchSelectedProducts;
			}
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
			return _BusinessCore.MicroCore.Catalogue.Levels.Level;
		}

		/// <summary>
		/// The texts and external categories are saved after the level, whose key they take.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED && _ParentLevel != null)
				_Attributes.IDParentLevel = _ParentLevel.IDLevel;
			base.SaveAttrs(CheckVersion);
			if (_LevelLangAttrs != null) _LevelLangAttrs.SaveCollection(CheckVersion);
			if (_ExternalCategories != null) _ExternalCategories.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
			state = WriteCollectionToSaveInfos(_LevelLangAttrs, "LevelLangAttrs") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			state = WriteCollectionToSaveInfos(_ExternalCategories, "ExternalCategories") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
			return state;
		}
		#endregion

		#region Constructors
		public Level(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore) { }

		/// <summary>
		/// A new level of the type (EnumLevelType).
		/// </summary>
		public Level(BusinessCore inBusinessCore, short LevelType) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore)
		{
			_Attributes.Type = LevelType;
		}

		/// <summary>
		/// The root level of the tree; with LoadTexts its texts in the active language are read
		/// at once.
		/// </summary>
		public Level(BusinessCore inBusinessCore, bool LoadTexts) : base(inBusinessCore)
		{
			_SaveState = EnumSaveState.UNREAD;
			LoadByForeignKeys(new string[] { "intType" }, new object[] { (short)EnumLevelType.ROOT });
			if (LoadTexts) _SelectedLevelLangAttrs = SelectedLevelLangAttrs;
		}

		public Level(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Level(BusinessCore inBusinessCore, int PrimaryKey, Language inLanguage) : base(inBusinessCore, PrimaryKey, inLanguage) { }

		public Level(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Level(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

		public Level(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.LEVEL, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
