/*
 * Contract for a service that converts between native and friendly URLs for business objects,
 * actions, scripts, products and levels, and generates automatic friendly names for levels and
 * products. Most conversions return a bool for success and hand the URL through an out string,
 * while GetFriendlyActionURL returns the string instead. Several methods take an untyped
 * Infrastructure object, and settings are reloaded from the database through the Reload methods.
 */
using System;
using System.Collections;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	public interface IFriendlyURLManager
	{
		bool Enabled { get; }
		bool IsInitialized { get; }
		bool IsCategoryInProductUrl { get; }
		/// <summary>
		/// Returns the URL directly rather than through an out parameter; absoluteURL is nullable,
		/// so a call may leave that choice unset.
		/// </summary>
		string GetFriendlyActionURL(string nativeURL, bool? absoluteURL, object Infrastructure);
		/// <summary>
		/// The six overloads differ only in an optional host, RequireFriendlyUrl and
		/// RequireCanonicalUrl. The out parameter sits at different positions, so positional calls
		/// must match the intended overload.
		/// </summary>
		bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult,
			out string FriendlyURL);
		bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult,
			out string FriendlyURL, bool RequireCanonicalUrl);
		bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, 
			bool RequireFriendlyUrl, out string FriendlyURL);
		bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult,
			bool RequireFriendlyUrl, out string FriendlyURL, bool RequireCanonicalUrl);
		bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, string Host, bool RequireFriendlyUrl,
			out string FriendlyURL);
		bool CreateFriendlyURLForObject(ISObjectBase TranslatedObject, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, string Host, bool RequireFriendlyUrl,
			out string FriendlyURL, bool RequireCanonicalUrl);
		/// <summary>
		/// Actions and scripts are identified by a numeric rule ID, and both always take
		/// RequireFriendlyUrl.
		/// </summary>
		bool CreateFriendlyURLForAction(int ActionRuleID, bool AbsoluteURL, Hashtable QueryStringParams, int? LanguageID,
			object Infrastructure, bool URLEncodeResult, bool RequireFriendlyUrl, out string FriendlyURL);
		bool CreateFriendlyURLForScript(int ScriptRuleID, bool AbsoluteURL,
			Hashtable QueryStringParams, int? LanguageID, object Infrastructure, bool URLEncodeResult, bool RequireFriendlyUrl,
			out string FriendlyURL);
		bool FriendlyURLToNativeURL(string FriendlyURL, out string NativeURL);
		/// <summary>
		/// Takes an existing friendly or old URL and returns a replacement through NewFriendlyURL.
		/// </summary>
		bool ContinuityURLToFriendlyURL(string FriendlyURL, object Infrastructure, out string NewFriendlyURL);
		bool OldURLToFriendlyURL(string FriendlyURL, object Infrastructure, out string NewFriendlyURL);
		/// <summary>
		/// Runs either on the whole core with a Force flag, optionally giving an out
		/// ClearCacheNeccessary flag, or on single levels, products, their collections or their
		/// language attributes.
		/// </summary>
		void GenerateAutoFriendlyNames(BusinessCore Core, bool Force);
		void GenerateAutoFriendlyNames(BusinessCore Core, bool Force, out bool ClearCacheNeccessary);
		void GenerateAutoFriendlyNames(LevelCollection Levels);
		void GenerateAutoFriendlyNames(Level Level);
		void GenerateAutoFriendlyNames(LevelLangAttrs Attrs);
		void GenerateAutoFriendlyNames(ProductCollection Products);
		void GenerateAutoFriendlyNames(Product Product);
		void GenerateAutoFriendlyNames(ProductBaseLangAttrs Attrs);
		bool NativeURLToFriendlyURL(string NativeURL, object Infrastructure, bool URLEncodeResult, out string FriendlyURL);
		[Obsolete]
		bool ReloadDataFromDatabase(string LogFileName);
		[Obsolete]
		bool ReloadDataFromDatabase();
		bool ReloadDomainSettingsFromDatabase(DBEngine DBEngine);
		bool ReloadSettingsForFriendlyNameGenerating();
		/// <summary>
		/// AbsoluteURL is a string here, not a bool; each lookup has a friendly and a native
		/// variant.
		/// </summary>
		bool GetProductURL(int IDProduct, int IDLanguage, string AbsoluteURL, out string ProductURL);
		bool GetProductNativeURL(int IDProduct, int IDLanguage, string AbsoluteURL, out string ProductURL);
		bool GetLevelURL(int IDLevel, int IDLanguage, string AbsoluteURL, out string LevelURL);
		bool GetLevelNativeURL(int IDLevel, int IDLanguage, string AbsoluteURL, out string LevelURL);
		void DeinitTranslationByID();
		void InitTranslationByID(object Infrastructure);
		string GetTargetDomain();
		void WriteToLog(string Message);
		bool IsRequiredHTTPS(string domain);
	}
}
