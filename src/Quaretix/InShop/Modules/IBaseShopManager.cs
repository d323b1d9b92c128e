/*
 * Declares what modules can reach through the shop manager. This covers the business core, the
 * cache manager, the ASP.NET page and server objects of the request, and the current language,
 * currency, level, product and collection paging values. It also covers tag and action processing,
 * configuration lookup, error and time logging, and several caches. Only members with a setter can
 * be assigned through this interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// The shop manager as modules see it (implemented by ShopManager).
	/// </summary>
	public interface IBaseShopManager
	{
		BusinessCore BusinessCore { get; }
		CacheManager CacheManager { get; }
		Page Page { get; }
		HttpServerUtility Server { get; }
		Control CurrentControl { get; }
		ErrorList ErrorList { get; }
		Hashtable PageCache { get; }
		Hashtable SkinsTable { get; set; }
		ITagCachingContext TagCachingContext { get; }
		LayoutFilters SearchFilters { get; }
		Level SelectedLevel { get; }
		SelectedProduct ActualSelectedProduct { get; }
		SelectedProduct ActualDetailedProduct { get; }

		bool AbsoluteUrlsRequired { get; }
		bool DebugLayoutByDomain { get; }
		bool IsAnonymousUser { get; }
		bool IsDesignerMode { get; }
		bool IsDevelopMode { get; }
		bool IsLocalHost { get; }
		bool JSONResult { get; set; }

		/// <summary>
		/// These values give the paging and timing of a collection: item and page indexes, counts,
		/// page size, elapsed time and the query used.
		/// </summary>
		int ActualCollectionItemIndex { get; }
		int ActualCollectionItemIndexOnPage { get; }
		int ActualCollectionItemsCount { get; }
		int ActualCollectionPageCount { get; }
		int ActualCollectionPageIndex { get; }
		int ActualCollectionPageSize { get; }
		TimeSpan ActualCollectionTime { get; }
		string ActualCollectionUsedQuery { get; }
		int ActualCurrencyID { get; set; }
		int ActualLanguageID { get; }
		int ActualLevelID { get; }
		int ActualManufacturerID { get; }
		int ActualProductID { get; }
		int ActualProfileID { get; }
		int ActualSkinID { get; set; }
		int ActualTemplateSetID { get; set; }
		string ActualTemplateSetDirectory { get; set; }
		string ActualTemplateSetVariant { get; set; }
		string ActualPageIdentifier { get; }
		string ActualProductListDisplayType { get; }
		string ActualCampaign { get; set; }
		string ClientIPAddress { get; }
		int DefaultDeliveryID { get; set; }
		int DefaultPaymentID { get; set; }
		int IDMailAddress { get; set; }

		/// <summary>
		/// Tags are processed by name with a parameter table, optionally under a parent identity
		/// given as a string, and the result is typed as object.
		/// </summary>
		object ProcessTag(string tagName, InShopModuleParametersTable parameters);
		object ProcessTag(string parentIdentity, string tagName, InShopModuleParametersTable parameters);
		InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters);
		InShopModuleParametersTable GetTagParams(object tagObject);
		ParseType GetTagParameterParsingType(string tagName, string paramName);
		string GetTagDefaultParameter(string tagName);
		/// <summary>
		/// The precompilable type comes back through the out parameter, beside the boolean result.
		/// </summary>
		bool CheckTagPreCompilableType(string tagName, out InShopModulePrecompilableType precompType);
		IInshopParser GetParser(InShopModuleInfrastructure infrastructure);
		IInShopCollection GetCollectionByKey(string UniqueKey);
		string GetCollectionIdentity(string tagName);

		object ConvertToSystemType(object propertyValue, Type propertyType);
		void SetPropertyValue(object parentObj, string name, object propertyObj);
		object GetConfigValue(List<object> configs, string property);
		object GetConfigValue(string config, string property, Type type, object DefaultValue);
		object GetRestriction(string restrictionName);
		string GetTextValue(string textID);
		bool IsOneSchema();
		void SetActiveLanguageToBusinessCore(int IDLanguage);

		/// <summary>
		/// Errors are recorded from an exception or from an Error object, with a separate call for
		/// tag errors. TimeLogStart and TimeLogStop each take a name.
		/// </summary>
		void SetLastError(Exception lastException);
		void SetLastError(Error error);
		void SetLastTagError(Exception lastException);
		void LogToDB(object obj);
		void LogToFile(object value);
		void TimeLogStart(string name);
		void TimeLogStop(string name);

		/// <summary>
		/// Cache entries are keyed by an int hash code, and loading and removing also take the data
		/// type. Saves can add a user, a language and a validity time, which this load method does
		/// not take.
		/// </summary>
		object LoadDataFromCache(Type DataType, int HashCode);
		void SaveDataToCache(int HashCode, object Data);
		void SaveDataToCache(int HashCode, object Data, int IDUser, int IDlanguage);
		void SaveDataToCache(int HashCode, object Data, int IDUser, int IDLanguage, TimeSpan validTime);
		void RemoveFromCache(Type DataType, int HashCode);
		object LoadDataFromSession(String name);
		void SaveDataToSession(String name, object value);
		/// <summary>
		/// The page cache is read by a string key but written by an object key, and it has a
		/// separate load method for parameters.
		/// </summary>
		object LoadDataFromPageCache(string key);
		object LoadParamFromPageCache(string key);
		bool IsDataInPageCache(string name);
		void SaveDataToPageCache(object key, object value);
		void UpdatePageCache(object key, object value);
	}
}
