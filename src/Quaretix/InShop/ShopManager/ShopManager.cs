using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.StatLog;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;

namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Shop manager object - the main object for InShop framework communication.
	/// </summary>
	public partial class ShopManager : IDisposable, IBaseShopManager
	{
		#region VariablesAndConstants
    /// <summary> URLREFERRER_SESSION_LABEL </summary>
		public const string URLREFERRER_SESSION_LABEL = "UrlReferrer";
		/// <summary> URL_ACTION_PARAM_NAME </summary>
		private const string URL_ACTION_PARAM_NAME = "action";
    /// <summary> DEFAULT_ERROR_PAGEIDENTIFIER </summary>
	  private const string DEFAULT_ERROR_PAGEIDENTIFIER = "error";
    /// <summary> DEFAULT_INVALID_ACTION_PAGEIDENTIFIER </summary>
    private const string DEFAULT_INVALID_ACTION_PAGEIDENTIFIER = "invalidaction";
    /// <summary> SESSION_BASICSEARCHQUERYFORLISTING </summary>
    private const string SESSION_BASICSEARCHQUERYFORLISTING = "basicsearchqueryforlisting";

    /// <summary> private _ActualProductIndex </summary>
		private int _ActualProductIndex = 0;
    private bool _forcedTemplateIncluded;
    /// <summary> current template name </summary>
		private string _currentTemplate = string.Empty;
    private ITagCachingContext _TagCachingContext;
    private bool? _IsTimeDebug;
    private bool? _IsDevelopMode;
    private CollectionTagCounters _CollectionTagCounters;
    private TemplateTagCounters _TemplateTagCounters;
    private bool? _IsHttpsRequired;
    private ErrorList errorList;
    private object _SystemMessage;
    private bool? _debugEnabled;
    private bool? _CartSharingEnabled;
    private bool? _LoginSharingEnabled;
    private static bool? _DebugLayoutByDomain;
    private FileLog _fileLog;
    private string _CountryByIPAddress;
    private HttpServerUtility _Server;
		/// <summary> InshopModuleManager on multicall moduleManager </summary>
		private InShopModuleManager moduleManager = null;
		/// <summary> InshopTagManager contains program logic of the parser </summary>
    private InshopTagManager tagManager = null;
		/// <summary> LayoutModule layoutModule </summary>
    private LayoutModule.LayoutModule layoutModule = null;
    /// <summary> InshopCollectionTable CollectionTable </summary>
    private InshopCollectionTable CollectionTable = null;
    /// <summary> collectionIDList </summary>
		private ArrayList collectionIDList = null;

    /// <summary> page Cache </summary>
    private Hashtable pageCache = null;
    private Page page;
		/// <summary> DBEngine dbEngine </summary>
		private DBEngine dbEngine = DBEngine.GetInstance();

    /// <summary> CacheManager cacheManager </summary>
		private CacheManager cacheManager = CacheManager.GetInstance();

    private IInShopLoginProtector _LoginProtector;

		/// <summary> BusinessCore businessCore </summary>
		private BusinessCore businessCore;
    /// <summary> ConfigManager configManager </summary>
    private ConfigManager configManager = ConfigManager.GetInstance();
    /// <summary> LogObject logObject </summary>
    private LogObject logObject = LogObject.GetInstance();

    /// <summary> InShopModuleInfrastructure infrastructure </summary>
    private InShopModuleInfrastructure infrastructure = null;
    
    private Logger statLogger = null;
    private static bool? _timeLogEnabled;
    private int? _catalogueClientCachingInterval;
    private int? _ActualDepartmentID;
    private int? _ActualCategorizationID;
    private int? _ActualLevelID;
    private int? _ProductListLevelID;
    private int? _ActualProfileID;
    private string _ActualTemplateSetDirectory;
    private string _actualTemplateSetVariant;
    private int? _actualLanguageID;
    private int? _ActualCurrencyID;
    private int? _ActualTargetCountryID;
    private bool? _IsDesignerMode;
    private LayoutFilters _AppliedFilters;
    private int? _CountItemsOnPage;
    private LayoutFilters _SearchFilters;
    private string _cfgFullTimeFilters;
    private SelectedProduct _actualSelectedProduct;
    private SelectedProduct _currentSelectedProduct;
    private InShopTagPrecompilationResult tagPrecompilationResult;
    #endregion VariablesAndConstants

    /// <summary> ActualProductIndex </summary>
    public int ActualProductIndex
	  {
	    get
	    {
	      return _ActualProductIndex;
	    }
	    set
	    {
	      _ActualProductIndex = value;
	    }
	  }

    /// <summary>
		/// Gets the index of the actual item on page. In cycle, default cycle size is 1, so this value is equal to
    /// <see cref="P:ActualCollectionItemIndex"/>.
		/// </summary>
		/// <value>The index of the actual item on page.</value>
		public int ActualCollectionItemIndexOnPage  
		{ 
			// ActualCollectionItemIndex is one-based, so this gives the position within the
			// current page. For example, item 23 on page 3 with a page size of 10 gives 23 - (3 -
			// 1) * 10 = 3.
			get { return ActualCollectionItemIndex - (ActualCollectionPageIndex-1) * ActualCollectionPageSize; } 
		}
    
		/// <summary>
		/// Gets the total number of pages in the actual collection.
		/// </summary>
		/// <value>The actual collection page count.</value>
		public int ActualCollectionPageCount
		{
			get
			{
				// The last record in CollectionTable is the actual collection. With no collection
				// there are no pages, so this returns 0.
				return CollectionTable.Count > 0 ? CollectionTable.GetLastRecord().PageCount : 0;
			}
		}

		/// <summary>
		/// Gets the actual collection.
		/// </summary>
		/// <value>The actual collection.</value>
		public IInShopCollection ActualCollection
		{
			get
			{
				// This is null when no collection has been registered yet. Callers must check for
				// that before using it.
				return CollectionTable.Count > 0 ? CollectionTable.GetLastRecord().Collection : null;
			}
		}

    /// <summary>
    /// Determines whether the sorting of the last collection by the specified constraint is descendant.
    /// </summary>
    /// <param name="Constraint">The constraint name.</param>
    /// <returns></returns>
    public bool IsSortDescendant(string Constraint)
    {
      bool isDescendant = false;
      // With no collection, or when no ordering entry matches the constraint name, this returns
      // false. The name match ignores case.
      if (CollectionTable.Count > 0)
      {
        IInShopCollection collection = CollectionTable.GetLastRecord().Collection;
        // The last collection is cast to BasicCollection here, because only that type exposes its
        // DynamicSql ordering.
        OrderingSet ordering = (collection as BasicCollection).DynamicSql.Ordering;
        for (int i = 0; i < ordering.Count; i++)
        {
          if (string.Compare(ordering[i].Constraint.Name, Constraint, true) == 0)
            return ordering[i].IsDesc;
        }
      }
      return isDescendant;
    }

		/// <summary>
		/// Gets the size of the actual collection page.
		/// </summary>
		/// <value>The size of the actual collection page.</value>
		public int ActualCollectionPageSize
		{
			get
			{
				return CollectionTable.Count > 0 ? CollectionTable.GetLastRecord().PageSize : 0;
			}
		}

		/// <summary>
		/// Gets the index of the actual collection page.
		/// </summary>
		/// <value>The index of the actual collection page.</value>
		public int ActualCollectionPageIndex
		{
			get
			{
				return CollectionTable.Count > 0 ? CollectionTable.GetLastRecord().PageIndex : 0;
			}
		}

    /// <summary> get collection ID list </summary>
		public ArrayList CollectionIDList
		{
			get { return collectionIDList; }
			set { collectionIDList = value; }
		}

		/// <summary>
		/// Gets the item count of the last collection. It means the count of all items in collection including the hidden ones.
    /// </summary>
    /// <value>The actual collection items count.</value>
    public int ActualCollectionItemsCount
    {
      get
      {
        // This counts every item in the last collection, hidden ones included, not only the items
        // on the current page.
        return CollectionTable.Count > 0 ? CollectionTable.GetLastCollection().Count : 0;
      }
    }

    /// <summary>
    /// Gets the parsed, executed query that has been used to create the last collection (defined as ActualCollection).
    /// </summary>
    /// <value>The query that has been used to create the last collection.</value>
    public string ActualCollectionUsedQuery
    {
      get
      {
        if (CollectionTable.Count > 0)
        {
          var lastCollection = CollectionTable.GetLastCollection() as BasicCollection;
          if (lastCollection != null)
            return lastCollection.UsedQuery;
          else
            return null;
        }
        else
          return null;
      }
    }

    /// <summary>
    /// Gets the opening time of the last collection, or equals to TimeSpan.MinValue.
    /// </summary>
    /// <value>The opening time span of the last collection.</value>
    public TimeSpan ActualCollectionTime
    {
      get
      {
        // TimeSpan.MinValue means there is no collection, or the last one is not a
        // BasicCollection.
        TimeSpan timespan = TimeSpan.MinValue;
        if (CollectionTable.Count > 0)
        {
          var lastCollection = CollectionTable.GetLastCollection() as BasicCollection;
          if (lastCollection != null)
            return lastCollection.OpeningTime;
        }
        return timespan;
      }
    }

		/// <summary>
		/// Gets or sets the index of the actual collection item.
		/// </summary>
		/// <value>The index of the actual collection item.</value>
		public int ActualCollectionItemIndex
    {
      // RecNo is zero-based, so the getter adds 1 and the setter takes it away. The getter returns
      // 0 only when there is no collection.
      get { return CollectionTable.Count > 0 ? CollectionTable.GetLastCollection().RecNo + 1 : 0; }
      set { CollectionTable.GetLastCollection().RecNo = value - 1; }
    }

    /// <summary> fill data bound control </summary>
    public void FillDataBoundControl(string name, ListControl boundControl, InshopSelectTable table)
    {
      FillDataBoundControl(name, boundControl, table, true);
    }

    /// <summary> fill data bound control </summary>
    public void FillDataBoundControl(string name, ListControl boundControl, InshopSelectTable table, bool FirstItemSelectEnabled)
    {
      // Several rows may be preselected. The first item is forced only when no row is selected and
      // FirstItemSelectEnabled is true.
      bool notSelected = true;
      boundControl.DataSource = table;
      boundControl.DataTextField = "name";
      boundControl.DataValueField = "value";
      boundControl.DataBind();

      // This assumes the bound control's Items follow the same order and count as the table rows
      // after DataBind.
      for (int i = 0; i < table.Count; i++)
      {
        if (table[i].IsSelected)
        {
          boundControl.Items[i].Selected = true;
          notSelected = false;
        }
      }
      if (notSelected && FirstItemSelectEnabled)
        boundControl.SelectedIndex = 0;
    }

    /// <summary>
    /// Determines whether [contains] [the specified collection].
    /// </summary>
    /// <param name="collection">The collection.</param>
    /// <param name="item">The item.</param>
    /// <returns>
    ///     <c>true</c> if [contains] [the specified collection]; otherwise, <c>false</c>.
    /// </returns>
    public bool CollectionContains(IInShopCollection collection, IInShopItem item)
    {
      bool b = false;
      // The search starts at the collection's current position and never rewinds. After it, the
      // cursor is left on the match, or at Eof when there is none, so a caller wanting to reuse
      // the collection must reposition it.
      while (!collection.Eof())
      {
        if (collection.CurrentItem().Equals(item))
        {
          b = true;
          break;
        }
        collection.Next();
      }
      return b;
    }
    
		#region main

		/// <summary> get unique key </summary>
		public string GetUniqueKey()
		{
			// A fresh GUID is returned on every call, so two calls never give the same key.
			return System.Guid.NewGuid().ToString();
		}

		/// <summary> remove collection from table </summary>
		public void RemoveCollectionFromTable(string UK)
		{
			CollectionTable.Remove(UK);
		}

		/// <summary> get collection by key </summary>
		public IInShopCollection GetCollectionByKey(string UniqueKey)
		{
			return CollectionTable.GetCollection(UniqueKey);
    }
		/// <summary> lock or unlock collection </summary>
		public void LockOrUnLockCollection(string UniqueKey, bool Lock)
		{
			CollectionTable.LockOrUnlock(UniqueKey, Lock);
		}

		/// <summary>
		/// Gets a collection object by the associated type.
		/// </summary>
		/// <param name="type">Type of the collection object requested.</param>
		/// <returns>The collection object of the specified type.</returns>
		public IInShopCollection GetCollectionByType(System.Type type)
		{
			return CollectionTable.GetCollectionByType(type);
		}

		/// <summary>
		/// Gets a collection object by the associated type.
		/// </summary>
    /// <param name="type">Type of the collection object requested.</param>
    /// <param name="withInheritedTypes">If true, the object of the specified type or a derived type is matched, if false, only the object of the specified type is matched.</param>
		/// <returns>The collection object of the specified type.</returns>
		public IInShopCollection GetCollectionByType(System.Type type, bool withInheritedTypes)
		{
			return CollectionTable.GetCollectionByType(type, withInheritedTypes);
		}

    /// <summary>
    /// Gets the collection identifier by tagname.
    /// </summary>
    /// <param name="tagName">Name of the tag.</param>
    /// <returns></returns>
		public string GetCollectionIdentity(string tagName)
		{
      return CollectionTable.GetCollectionIdentity(tagName);
		}

    /// <summary>
    /// Gets the collection identifier (extended variant).
    /// </summary>
    /// <returns></returns>
    public string GetCollectionIdentity()
    {
      return CollectionTable.GetCollectionIdentity();
    }
    
    /// <summary>
		/// Overrides the cache on products collection.
    /// </summary>
    /// <param name="IDLevel">The ID level.</param>
		/// <param name="checkStoreStateChanges">if set to <c>true</c> [check store state changes].</param>
    /// <param name="dummy">The dummy.</param>
		public void OverrideCacheOnProductsCollection(int IDLevel, bool checkStoreStateChanges, BasicCollection dummy)
    {
      // This pushes the collection's CacheExpirationTime forward to the latest catalogue or
      // store-state change for the level. Cached data older than that change is then not reused.
      DateTime? tim = null; 
      DateTime? dt = null;
      ShopManager sh = this;
      DateTime sMin;
      if (sh != null)
      {
        dt = sh.GetCatalogUpdateTimeForLevel(IDLevel);
        if(dt.HasValue)
        {
          // The expiration time only ever moves later here. An older catalogue update time leaves
          // it unchanged.
          if (dt.Value > dummy.CacheExpirationTime)
            dummy.CacheExpirationTime = dt.Value;
        }
        bool dynamicInStoreFilterApplied = getIsDynamicInStoreFilterApplied(dummy);
        // Store-state time is looked up only when the caller asks for it or when a stock
        // constraint is used in the collection's filters.
        if(checkStoreStateChanges || dynamicInStoreFilterApplied)
          tim = sh.GetStoreStateUpdateTimeForLevel(IDLevel);
        if (tim.HasValue && tim.Value > dummy.CacheExpirationTime)
        {
          // the store state is used in the query => the cache expires with it
          if (dynamicInStoreFilterApplied)
            dummy.CacheExpirationTime = tim.Value;
          else
          {
            // Without a stock filter, the cache is not expired. A store-state patch collection is
            // attached instead, so cached items get their stock state refreshed. Without a Page
            // there is no Application state, and nothing is attached.
            if (Page != null)
            {
              // The application-wide store-state time and the level's time are combined, and the
              // later of the two is used.
              sMin = StaticFunctions.ConvertToDateTime(Page.Application["StoreStateUpdateTime"], DateTime.MinValue);
              if(tim.HasValue && tim.Value > sMin)
                sMin = tim.Value;
              
              bool storeStateChanged = sMin > dummy.CacheExpirationTime;
              if(storeStateChanged)
              {
                // When no last update time is stored in Application state, the window collapses to
                // the single time sMin.
                DateTime lastStoreStateUpdateTime = StaticFunctions.ConvertToDateTime(Page.Application["LastStoreStateUpdateTime"], sMin);
                PatchCollection patchColl = new StoreStatePatchCollection(dummy, typeof(StoreStatePatchCollection), "",PatchCollection.LoadingModeEnum.NoFilling); 
                patchColl.FirstInvalidationTime = sMin;
                patchColl.LastInvalidationTime = lastStoreStateUpdateTime;
                // The patch is added with removing disabled and in NoFilling mode, so it works on
                // the items already cached.
                patchColl.RemovingEnabled = false;
                dummy.AddPatchCollection(patchColl);
              }            
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the is the dynamic in store filter applied or not (this has influence on caching strategy).
    /// </summary>
    /// <param name="coll">The coll.</param>
    /// <returns></returns>
    private bool getIsDynamicInStoreFilterApplied(BasicCollection coll)
    {
      WhereFilterValue s = null;
      // These are the stock-related constraint names, compared in lowercase. A match in either the
      // view filter or the dynamic SQL filter counts as applied.
      string[] arr = new string[] { "amountinstore", "onstorecombine", "onstoreamount", "onstorecombinesubtract", "onstoreamountsubtract" };
      s = coll.ViewFilter.FilterRoot.IsAppliedAnyConstrLowercase(arr);
      if (s != null)
        return true;
      else {
        s = coll.DynamicSql.FilterRoot.IsAppliedAnyConstrLowercase(arr);
        if (s != null)
          return true;
      }
      return false;
    }
		#endregion main

    #region UrlRewritePipeline

    /// <summary>
    /// Gets the micromodule configuration.
    /// </summary>
    /// <param name="Name">The name.</param>
    /// <returns></returns>
    public object GetMicromoduleConfiguration(string Name)
    {
      // Any configuration error is swallowed here, and it ends the same way as an unknown name:
      // the method returns null.
      try
      {
        UrlRewriteMicropipelineSection Section = UrlRewriteMicropipelineSection.Section;

        // Find the shop request hander module.
        foreach (MicromoduleConfigurationElement element in Section.Micromodules)
        {
          if (element.Name == Name)
          {
            return element;
          }
        }
      }
      catch { }
      return null;
    }

    /// <summary>
    /// Determines whether the specified micromodule is enabled.
    /// </summary>
    /// <param name="Name">The name.</param>
    /// <returns>
    /// 	<c>true</c> if the specified name is enabled; otherwise, <c>false</c>.
    /// </returns>
    public bool IsMicromoduleEnabled(string Name)
    {
      // Errors while reading the section give false, the same as a missing or disabled
      // micromodule.
      try
      {
        UrlRewriteMicropipelineSection Section = UrlRewriteMicropipelineSection.Section;

        // Find the shop request hander module.
        foreach (MicromoduleConfigurationElement element in Section.Micromodules)
        {
          if (element.Name == Name)
          {
            return element.Enabled;
          }
        }
      }
      catch { }
      return false;
    }
    /// <summary>
    /// Determines whether the specified micromodule configuration is enabled.
    /// </summary>
    /// <param name="MicromoduleConfiguration">The micromodule configuration.</param>
    /// <returns>
    /// 	<c>true</c> if the specified micromodule configuration is enabled; otherwise, <c>false</c>.
    /// </returns>
    public bool IsMicromoduleEnabled(object MicromoduleConfiguration)
    {
      try
      {
        if (MicromoduleConfiguration is MicromoduleConfigurationElement)
        {
          MicromoduleConfigurationElement element = MicromoduleConfiguration as MicromoduleConfigurationElement;
          return element.Enabled;
        }
      }
      catch { }
      return false;
    }

    #region run updated micromodule - one object for all 
    /// <summary>
    /// Runs the micromodule, which implements the regular Process() method (not the ProcessRequest(MicroContext context)).
    /// New micromodule version uses MicroContextSimple to pass the single address, so it is less complex.
    /// </summary>
    /// <param name="MicromoduleConfiguration">The micromodule configuration.</param>
    /// <param name="UrlIn">The URL in.</param>
    /// <param name="UrlOut">The URL out.</param>
    /// <returns>
    /// 	<c>true</c> if the specified micromodule configuration is enabled; otherwise, <c>false</c>.
    /// </returns>
    public bool RunMicromoduleProcessRequestSimpleContext(object MicromoduleConfiguration, string UrlIn, out string UrlOut)
    {
      UrlOut = string.Empty;
      IMicromodule micromodule = null;

      try
      {
        // Anything other than a MicromoduleConfigurationElement falls through and returns false.
        if (MicromoduleConfiguration is MicromoduleConfigurationElement)
        {
          MicromoduleConfigurationElement element = MicromoduleConfiguration as MicromoduleConfigurationElement;
          string ass = element.Assembly;
          // if a file name is given, the assembly is loaded from the file
          if (ass.ToLower().EndsWith(".dll"))
          {
            // An assembly given as a .dll file name is resolved against the application's private
            // bin search path. Any other value is treated as an assembly name.
            ass = Path.Combine(AppDomain.CurrentDomain.RelativeSearchPath, ass);
            micromodule = (IMicromodule)(Activator.CreateInstanceFrom(ass, element.Type).Unwrap());
          }
          else
            micromodule = (IMicromodule)(Activator.CreateInstance(element.Assembly, element.Type).Unwrap());

          // The method returns true whenever the micromodule was created, even if Init failed. In
          // that case UrlOut stays empty.
          bool InitSuccessful = micromodule.Init(HttpRuntime.AppDomainAppVirtualPath);
          if (InitSuccessful)
          {
            MicroContext context = MicroContext.CreateSimpleMicroContext(UrlIn);
            micromodule.ProcessRequest(context);

            UrlOut = context.Url.AbsolutePath;

          }
          return true;
        }
      }
      catch { }
      finally
      {
        // The micromodule is disposed on every path, including after a swallowed exception, but
        // only when it implements IDisposable.
        if (micromodule != null && micromodule is IDisposable)
        {
          IDisposable d = micromodule as IDisposable;
          d.Dispose();
        }
      }
      return false;
    }
    #endregion

    #endregion

    /// <summary>
    /// Gets the tag parameters.
    /// </summary>
    /// <param name="tagObject">The tag object.</param>
    /// <returns></returns>
    public InShopModuleParametersTable GetTagParams(object tagObject)
		{
      string xmlTagName = null;
			InShopModuleParametersTable Params = null;
      CurrentControl = tagObject as Control;
      Tag _tag = null;
      TagPropertiesCollection tagProperties = null;

      // Layout-defined defaults are only looked up for advanced tags that provide advanced tag
      // info. A lookup failure is recorded and the tag is still processed.
      if( tagObject is IInShopAdvancedTag && ((IInShopAdvancedTag)tagObject).GetAdvancedTagInfo() != null )
      {
        try 
        {
          _tag = layoutModule.GetTag(tagObject.GetType().Name);
          tagProperties = _tag.TagProperties;
        }
        catch(Exception x)
        {
          SetLastError(x);
        }
      }
     
      PropertyInfo[] list = null;

      bool isKnownType = true;

      // Property-list providers supply their own list, and every property in it is processed. For
      // other tags, properties of a class type other than string are skipped.
      if (tagObject is IPropertyListProvider) {
        list = ((IPropertyListProvider)tagObject).getProperties();
        isKnownType = false;
      }
      else 
      	list = tagObject.GetType().GetProperties();

      foreach (PropertyInfo info in list)
      {

        if (isKnownType && info.PropertyType.IsClass && info.PropertyType != typeof(string)) continue;

				object value;
        Type type;
        // A property whose getter throws is left out of the parameters and does not abort the tag.
        try
        {
          value = info.GetValue(tagObject, null);
          type = info.PropertyType;
        }
        catch (TargetInvocationException) { continue; }

        // the advanced tag defines the default values of its properties
        if (tagProperties != null && HasDefaultValue(type, value))
        {
          for (int i = 0; i < tagProperties.Count; i++)
          {
            try
            {
              TagProperties _tagProperty = tagProperties[i];
              if (info.Name.Equals(_tagProperty.Name, StringComparison.Ordinal))
              {
                // The active profile is set from the current request before the layout value is
                // converted.
                if (businessCore.ActiveProfile == null)
                  SetActiveProfileToBusinessCore(HttpContext.Current.Request);
                type = _tagProperty.Type;
                value = Convert.ChangeType(_tagProperty.TagValue.Value, type);
                break;
              }
            }
            catch (Exception x)
            {
              SetLastError(x);
            }
          }
        }

				if (value != null)
				{
					bool isValid = true;

					if (value is string)
					{
						string stringValue = (string) value;
						// An empty string is not added to Params. It still causes Params to be
						// created.
						isValid = !string.IsNullOrEmpty(stringValue);
            if (stringValue != string.Empty)
						{
              ParsingTypeAttribute ptAttr = null;
              if (Attribute.IsDefined(info, typeof(ParsingTypeAttribute)))
              {
                ptAttr = (Attribute.GetCustomAttribute(info, typeof(ParsingTypeAttribute)) as ParsingTypeAttribute);
              }
					    // Values are run through the parser only when they contain "shop:" in any
					    // case, or when the property's attribute asks for AllInShopML.
					    bool isShopML = stringValue.IndexOf("shop:", StringComparison.OrdinalIgnoreCase) > -1;
              bool isCorrectParsingType = false;
              if (ptAttr != null && ptAttr.ParseType == ParseType.AllInShopML)
                isCorrectParsingType = true;
              if (isShopML || (isCorrectParsingType))
              {
								object parsedValue = value;

                try
								{
                  Parser parserr = new Parser(this);

                  if (Attribute.IsDefined(info, typeof(ParsingTypeAttribute)))
                  {
                    ptAttr = (Attribute.GetCustomAttribute(info, typeof(ParsingTypeAttribute)) as ParsingTypeAttribute);
                  }
                  else if (string.Compare(info.Name, "text", true) == 0) {
                    if (xmlTagName == null) xmlTagName = tagObject.GetType().Name;
                    if (string.Compare(xmlTagName, "head", true) == 0)
                      ptAttr = new ParsingTypeAttribute(ParseType.InShopML);
                  }
                  if(ptAttr != null)
                  {
                    parsedValue = parserr.Parse(value, ptAttr.ParseType);
                  }
                  else
                  {
                   parsedValue = parserr.Parse(value);							
                  }
                }
								catch (Exception x)
								{
                  if (xmlTagName == null) xmlTagName = tagObject.GetType().Name;
                  // The parse error is rethrown with the tag type and the attribute name and value
                  // in the message, and the original exception is kept as the inner exception.
                  throw new Exception(string.Format("shop:{2} :: Error parsing attribute \"{0}\"=\"{1}\". Message: " + x.Message, info.Name, value, xmlTagName), x);
								}
									
								// A changed result is written back onto the tag, so later reads of
								// that property see the parsed value rather than the markup.
								if (parsedValue == null || !parsedValue.Equals(value))
								{
									value = parsedValue;
									SetPropertyValue(tagObject, info.Name, value);
								}
              }
						}
					}

          if (Params == null) Params = new InShopModuleParametersTable();

          object valuee;
          // A value is converted when it is null, DBNull, or its runtime type differs from the
          // declared type. That happens, for example, after a layout default with its own type has
          // been applied.
          if (value == null || value == DBNull.Value || type != value.GetType()) //<-type is not the same as value's one
            valuee = ConvertToSystemType(value, type);
          else
            valuee = value;

          if (isValid)
          {
            Params.Add(info.Name, valuee);
          }
        }
			}

      // The tag object itself is always added under the key "tagobject", next to its properties.
      Params.Add("tagobject", tagObject);

			return Params;
		}

    /// <summary>
    /// Evals the parameter value. It tries to convert the string to the specific type, parses InShopML (if there is any 
    /// 'shop:' signature) and finally, returns the value. When the signature is different type than string, no parsing
    /// is done. When the value is not found, or is null, the function returns the default value.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="paramName">Name of the param.</param>
    /// <param name="type">The type.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns></returns>
    public object EvalParameterValue(InShopModuleParametersTable parameters, string paramName, Type type, object defaultValue)
    {
      // The default is returned for a missing key, a null value, or an empty string.
      if (parameters.ContainsKey(paramName) == false)
        return defaultValue;
      else
      {
        object value = parameters[paramName];
        if (value == null)
          return defaultValue;
        else if (value.GetType() == type)  // optimization bacause of no parsing
          return value;
        else if (type == typeof(string))
          return value.ToString();
        else
        {
          if (value is string)
          {
            string val_str = value.ToString();
            if (string.IsNullOrEmpty(val_str))
              return defaultValue;
            else
            {
              //now try parsing or convertion
              if (type == typeof(double))
              {
                double dres;
                if (double.TryParse(val_str, out dres))
                  return dres;
              }
              if (type == typeof(int))
              {
                int ires;
                if (int.TryParse(val_str, out ires))
                  return ires;
              }
              if (type == typeof(bool))
              {
                bool bres;
                if (bool.TryParse(val_str, out bres))
                  return bres;
              }

              IInshopParser parser = GetParser(infrastructure);
              object parsed_value = parser.Parse(val_str);
              parsed_value = ConvertToSystemType(parsed_value, type);
              return parsed_value;
            }
          }
          else
          {
            return ConvertToSystemType(value, type);
          }
        }
      }
    }

    /// <summary>
    /// Gets the type of the tag parameter parsing - use for EvalParameterValue
    /// </summary>
    /// <param name="tagName">Name of the tag.</param>
    /// <param name="paramName">Name of the param.</param>
    /// <returns></returns>
    public ParseType GetTagParameterParsingType(string tagName, string paramName)
    {
      return moduleManager.GetTagParameterParsingType(tagName, paramName);
    }
    /// <summary>
    /// Determines whether [has default value] [the specified property type].
    /// </summary>
    /// <param name="propertyType">Type of the property.</param>
    /// <param name="propertyValue">The property value.</param>
    /// <returns>
    ///   <c>true</c> if [has default value] [the specified property type]; otherwise, <c>false</c>.
    /// </returns>
    private bool HasDefaultValue(Type propertyType, object propertyValue)
    {
      // Each cast assumes the value really has the given type. A null int or InShopBoolean value
      // would throw.
      bool hasDefault = false;
      if (propertyType.Equals(typeof(string)))
      {
        if (propertyValue == null || (string)propertyValue == "")
          hasDefault = true;
      }
      else if (propertyType.Equals(typeof(int)))
      {
        if ((int)propertyValue == int.MinValue)
          hasDefault = true;
      }
      else if (propertyType.Equals(typeof(InShopBoolean)))
      {
        if ((InShopBoolean)propertyValue == InShopBoolean._Undefined)
          hasDefault = true;
      }
      return hasDefault;
    }

    /// <summary>
    /// Gets or sets the tag precompilation result. This property is used with precompilation.
    /// </summary>
    /// <value>The tag precompilation result.</value>
    public InShopTagPrecompilationResult TagPrecompilationResult
    {
      get { return this.tagPrecompilationResult; }
      set { this.tagPrecompilationResult = value; }
    }

    /// <summary> assign properties from params </summary>
    public void AssignPropsFromParams(object obj, string objPrefix, InShopModuleParametersTable parameters)
    {
      if (parameters.Count > 0)
      {
        bool isTaxIDDependent = false;
        string origView = string.Empty;

        // The tax ID is captured before assignment, so a change made through the parameters can be
        // detected afterwards.
        if (obj is Address)
        {
          isTaxIDDependent = true;
          origView = ((Address)obj).TaxID;
        }
        if (obj is Firm)
        {
          isTaxIDDependent = true;
          origView = ((Firm)obj).TaxID;
        }
        IDictionaryEnumerator dict = parameters.GetEnumerator();
        string[] pair = new string[2];
        while (dict.MoveNext())
        {
          // Keys are split at the last dot, so "order.address.City" gives the prefix
          // "order.address" and the property "City". Keys without a dot are ignored. The prefix
          // comparison ignores case.
          int i = dict.Key.ToString().LastIndexOf('.');
          if (i == -1) continue;
          pair[0] = dict.Key.ToString().Substring(0, i);
          pair[1] = dict.Key.ToString().Substring(i + 1);
          if (objPrefix.ToLower().CompareTo(pair[0].ToLower()) == 0) SetPropertyValue(obj, pair[1], dict.Value);
        }
        
        if (isTaxIDDependent)
        {
          string newView = string.Empty;
          
          if (obj is Address)
          {
            Address address = obj as Address;

            newView = address.TaxID;

            // A changed tax ID makes the earlier verification stale. Verification is reset to 0
            // and to NotVerified.
            if (newView != origView)
            {
              address.TaxPayerVerification = 0;
              address.TaxIDVerificationState = EnumTaxIDVerificationState.NotVerified;
            }
          }

          if (obj is Firm)
          {
            Firm firm = obj as Firm;

            newView = firm.TaxID;

            if (newView != origView)
            {
              firm.TaxPayerVerification = 0;
              firm.TaxIDVerificationState = EnumTaxIDVerificationState.NotVerified;
            }
          }

        }

      }
    }


    /// <summary> assign properties to params </summary>
    public void AssignPropsToParams(object obj, string objPrefix, InShopModuleParametersTable parameters, bool withChildObjects)
    {
      Debug.Assert(parameters != null, "Parameters table is null!");
      PropertyInfo[] propList = obj.GetType().GetProperties();
      foreach (PropertyInfo info in propList)
      {
        // Only properties that can be both read and written are exported, so the result can be
        // assigned back with AssignPropsFromParams.
        if (!info.CanWrite || !info.CanRead) continue;
        string newPrefix = objPrefix;
        if (!string.IsNullOrEmpty(newPrefix)) newPrefix += ".";
        newPrefix += info.Name;
        // Child business objects are exported recursively with a dotted prefix, for example
        // "order.Address.City". Null children are skipped.
        if (info.PropertyType.IsClass && info.PropertyType.IsSubclassOf(typeof(BaseBusinessObject)))
        {
          if (withChildObjects)
          {
            BaseBusinessObject child = info.GetValue(obj, null) as BaseBusinessObject;
            if (child != null)
            {
              AssignPropsToParams((object)child, newPrefix, parameters, withChildObjects);
            }
          }
        }
        else if (info.PropertyType.IsValueType || info.PropertyType == typeof(string))
        {
          object value = info.GetValue(obj, null);
          if (value != null)
          {
            bool isDefault = false;
            // int.MinValue and a short of 0 are treated as unset and not emitted. Empty strings
            // are still emitted in this overload.
            if (value is int && (int)value == int.MinValue) isDefault = true;
            else if (value is short && (short)value == 0) isDefault = true;
            if (!isDefault) parameters.Add(newPrefix, value);
          }
        }
      }
    }


    /// <summary> assign properties to params </summary>
    public void AssignPropsToParams(BaseBusinessObject obj, string objPrefix, InShopModuleParametersTable parameters, string[] properties)
    {
      Debug.Assert(parameters != null, "Parameters table is null!");
      foreach (string propName in properties)
      {
        string newPrefix = objPrefix;
        if (!string.IsNullOrEmpty(newPrefix)) newPrefix += ".";
        newPrefix += propName;
        object value = obj.GetValue(propName);
        if (value != null)
        {
          bool isDefault = false;
          if (value is int && (int)value == int.MinValue) isDefault = true;
          else if (value is short && (short)value == 0) isDefault = true;
          else if (value is string && (string)value == string.Empty) isDefault = true;
          if (!isDefault) parameters.Add(newPrefix, value);
        }
      }
    }

		/// <summary> get prop value </summary>
    private object GetPropertyValue(object parentObject, string name)
    {
      object propertyValue = null;
      Type parentObjectType = parentObject.GetType();
      // The lookup ignores case. A missing or write-only property throws EPropertyNotFound instead
      // of returning null.
      PropertyInfo property = parentObjectType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
      if (property != null && property.CanRead)
        propertyValue = property.GetValue(parentObject, null);
      else
        throw new EPropertyNotFound();
      return propertyValue;
    }

		/// <summary> set prop value </summary>
    public void SetPropertyValue(object parentObj, string name, object propertyObj)
    {
      Type parentObjectType = parentObj.GetType();
      // The name match ignores case. Unknown names are ignored, and conversion or setter failures
      // are swallowed, so the target keeps its old value.
      PropertyInfo property = parentObjectType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
      if (property != null)
      {
        try
        {
          object val = propertyObj;
          if (val == null || val == DBNull.Value || property.PropertyType != val.GetType())
            val = ConvertToSystemType(propertyObj, property.PropertyType);

          property.SetValue(parentObj, val, null);
        }
        catch { }
      }
    }
	}
}
