using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Configuration;

namespace Quaretix.InShop.Modules.FriendlyURL.Configuration {
	/// <summary>
	/// Class letting you read data from the FriendlyUrl
	/// section of the web.config file.
	/// </summary>
	/// <remarks>
	/// To allow to change the settings in runtime without restarting the application,
	/// make sure that "requirePermiession" attribute of the configSections
	/// element in the root web.config is NOT set to "true". It is false by default, so
	/// this modul leaves it untouched.
	/// 
	/// Also remeber that the load of the value of config parameter takes place under
	/// impersonated context of I*Shop application pool by default so it has no right
	/// to configure its own config parameters. You can change Anonymous Identity for
	/// application pool with choice for e.g network administration etc.
	/// </remarks>
	internal class FriendlyUrlSection: ConfigurationSection {
		/// <summary>
		/// The single instance is loaded once in the static constructor, so later edits to the
		/// section are only seen after the type is loaded again.
		/// </summary>
		static FriendlyUrlSection _Section;

		static FriendlyUrlSection() {
			_Section=WebConfigurationManager.GetSection("FriendlyUrl") as FriendlyUrlSection;
			// With no FriendlyUrl section in the configuration, a fresh instance is used and every
			// property falls back to its DefaultValue.
			if (_Section==null) _Section=new FriendlyUrlSection();
		}

		private const string AttrName_DisableFriendlyUrl="DisableFriendlyUrl";
		/// <summary>
		/// Attribute disables the FriendlyUrl module. If set to 1, no redirections
		/// takes place.
		/// </summary>
		[IntegerValidator(MinValue=0, MaxValue=1)]
		[ConfigurationProperty(AttrName_DisableFriendlyUrl, DefaultValue=0)]
		int _DisableFriendlyUrlInt { get {
				// The validator limits the stored value to 0 or 1, so the public property only
				// needs to compare with 1.
				return (int)base[AttrName_DisableFriendlyUrl];
			}
		}
		/// <summary>
		/// Attribute disables the FriendlyUrl module. If set to 1, no redirections
		/// takes place.
		/// </summary>
		public bool DisableFriendlyUrl { get {
				return _DisableFriendlyUrlInt==1;
			}
		}


		private const string AttrName_DisableDomainRedirection="DisableDomainRedirection";
		/// <summary>
		/// Attribute to disable redirecting from application pool domains (e.g. http://1.pool.example/app.aspx)
		/// to main domain of the web application (e.g. http://product.example/app.aspx).
		/// </summary>
		[ConfigurationProperty(AttrName_DisableDomainRedirection, DefaultValue=0)]
		[IntegerValidator(MinValue=0, MaxValue=1)]
		int DisableDomainRedirectionInt { get {
				return (int)base[AttrName_DisableDomainRedirection];
			}
		}
		/// <summary>
		/// Attribute to disable redirecting from application pool domains (e.g. http://1.pool.example/app.aspx)
		/// to main domain of the web application (e.g. http://product.example/app.aspx).
		/// </summary>
		public bool DisableDomainRedirection {
			get {
				return DisableDomainRedirectionInt==1;
			}
		}



		private const string AttrName_DisableProtocolRedirection="DisableProtocolRedirection";
		/// <summary>
		/// Attribute to disable protocol url redirection. If disabled, the user can
		/// enter the web page http://my.domain.example/app.aspx thought the URL is found under
		/// https://my.domain.example/app.aspx. Defaultly disabled.
		/// </summary>
		[IntegerValidator(MinValue=0, MaxValue=1)]
		[ConfigurationProperty(AttrName_DisableProtocolRedirection, DefaultValue=0)]
		int DisableProtocolRedirectionInt { get {
				return (int)base[AttrName_DisableProtocolRedirection];
			}
		}
		/// <summary>
		/// Attribute to disable protocol url redirection. If disabled, the user can
		/// enter the web page http://my.domain.example/app.aspx thought the URL is found under
		/// https://my.domain.example/app.aspx. Defaultly disabled.
		/// </summary>
		public bool DisableProtocolRedirection {
			get {
				return DisableProtocolRedirectionInt==1;
			}
		}



		private const string AttrName_DisableProtocolRedirectionForDomains="DisableProtocolRedirectionForDomains";
		/// <summary>
		/// Attribute to disable, redirecting all a.b.c.d URLs where b comes from this list to
		/// https://, leaving external URLs unchanged. Domain check is case-insensitive.
		/// </summary>
		[RegexStringValidator(@"(\w;*)*$")]
		[ConfigurationProperty(AttrName_DisableProtocolRedirectionForDomains, DefaultValue=null)]
		string DisableProtocolRedirectionForDomainsStr { get {
				// Null unless the attribute is set; the getter below turns both null and empty
				// into a null array.
				return (string)base[AttrName_DisableProtocolRedirectionForDomains];
			}
		}
		/// <summary>
		/// Attribute to disable, redirecting all a.b.c.d URLs where b comes from this list to
		/// https://, leaving external URLs unchanged. Domain check is case-insensitive.
		/// </summary>
		public string[] DisableProtocolRedirectionForDomains {
			get {
				// Callers get null rather than an empty array when no domains are listed, so they
				// must test for null.
				if (string.IsNullOrEmpty(DisableProtocolRedirectionForDomainsStr)) {
					return null; 
				} else {
					// Empty entries are kept: "a;;b" yields three elements, the middle one empty.
					return DisableProtocolRedirectionForDomainsStr.Split(';');
				}
			}
		}



		private const string AttrName_LeaveEqualUnescaped="LeaveEqualUnescaped";
		/// <summary>
		/// Attribute to force the Friendly URL module to leave whole equal signs unescaped
		/// (e.g. value "aaa=bbb" in a query string parameter "ccc" in forwarded URLs)
		/// </summary>
		[IntegerValidator(MinValue=0, MaxValue=1)]
		[ConfigurationProperty(AttrName_LeaveEqualUnescaped, DefaultValue=0)]
		int LeaveEqualUnescapedInt { get {
				return (int)base[AttrName_LeaveEqualUnescaped];
			}
		}
		/// <summary>
		/// Attribute to force the Friendly URL module to leave whole equal signs unescaped
		/// (e.g. value "aaa=bbb" in a query string parameter "ccc" in forwarded URLs)
		/// </summary>
		public bool LeaveEqualUnescaped {
			get {
				return LeaveEqualUnescapedInt==1;
			}
		}



		private const string AttrName_LoggingPriority="LoggingPriority";
		/// <summary>
		/// Attribute to determine the logging threshold. Other log messages has lower priority
		/// and it is filtered.
		/// </summary>
		[RegexStringValidator(@"[ALL|DETAILED_DEBUG|DEBUG|LOW|NORMAL|HIGH|ERROR|NONE]")]
		[ConfigurationProperty(AttrName_LoggingPriority, DefaultValue="NORMAL")]
		string LoggingPriorityStr { get {
				return (string)base[AttrName_LoggingPriority];
			}
		}
		/// <summary>
		/// Attribute to determine the logging threshold. Other log messages has lower priority
		/// and it is filtered.
		/// </summary>
		public LoggingPriority LoggingPriority { get {
				// Enum.Parse is case-sensitive here, so the text must match a LoggingPriority
				// member name exactly or the getter throws ArgumentException.
				return (LoggingPriority)Enum.Parse(typeof(LoggingPriority), LoggingPriorityStr);
			}
		}



		private const string AttrName_ProductsFlatOptionUseDepartmentAndSubdivision = "ProductsFlatOptionUseDepartmentAndSubdivision";
		/// <summary>
		/// Attribute to use department and subdivision for flat products.
		/// Defaultly disabled.
		/// </summary>
		[IntegerValidator(MinValue = 0, MaxValue = 1)]
		[ConfigurationProperty(AttrName_ProductsFlatOptionUseDepartmentAndSubdivision, DefaultValue = 0)]
		int _ProductsFlatOptionUseDepartmentAndSubdivision
		{
			get
			{
				return (int)base[AttrName_ProductsFlatOptionUseDepartmentAndSubdivision];
			}
		}

		/// <summary>
		/// Attribute to use department and subdivision for flat products.
		/// Defaultly disabled.
		/// </summary>
		public bool ProductsFlatOptionUseDepartmentAndSubdivision
		{
			get
			{
				return _ProductsFlatOptionUseDepartmentAndSubdivision == 1;
			}
		}



		
		private const string AttrName_PreferLevelsIdForProductInURL = "PreferLevelsIdForProductInURL";
		/// <summary>
		/// Determine whether to prefer levels id for product in URL.
		/// </summary>
		[RegexStringValidator(@"[DoNotUse|PreferLevels|NonpreferLevels]")]
		[ConfigurationProperty(AttrName_PreferLevelsIdForProductInURL, DefaultValue = "DoNotUse")]
		string PreferLevelsIdForProductInURLStr
		{
			get
			{
				return (string)base[AttrName_PreferLevelsIdForProductInURL];
			}
		}
		/// <summary>
		/// Determine whether to prefer levels id for product in URL.
		/// </summary>
		public PreferLevels PreferLevelsIdForProductInURL
		{
			get
			{
				// Throws ArgumentException when the configured text is not a PreferLevels member
				// name.
				return (PreferLevels)Enum.Parse(typeof(PreferLevels), PreferLevelsIdForProductInURLStr);
			}
		}

		private const string AttrName_PreferLevelsIdForProductInCanonicalURL = "PreferLevelsIdForProductInCanonicalURL";
		/// <summary>
		/// Determine whether to prefer levels id for product in canonical URL.
		/// </summary>
		[RegexStringValidator(@"[DoNotUse|PreferLevels|NonpreferLevels]")]
		[ConfigurationProperty(AttrName_PreferLevelsIdForProductInCanonicalURL, DefaultValue = "DoNotUse")]
		string PreferLevelsIdForProductInCanonicalURLStr
		{
			get
			{
				return (string)base[AttrName_PreferLevelsIdForProductInCanonicalURL];
			}
		}
		/// <summary>
		/// Determine whether to prefer levels id for product in canonical URL.
		/// </summary>
		public PreferLevels PreferLevelsIdForProductInCanonicalURL
		{
			get
			{
				return (PreferLevels)Enum.Parse(typeof(PreferLevels), PreferLevelsIdForProductInCanonicalURLStr);
			}
		}



		private const string AttrName_NonpreferredLevelIdForProductInURL = "NonpreferredLevelIdForProductInURL";
		/// <summary>
		/// Nonpreferred level id for product in URL.
		/// </summary>
		[ConfigurationProperty(AttrName_NonpreferredLevelIdForProductInURL, DefaultValue = "")]
		[RegexStringValidator(@"(\d;*)*$")]
		string _NonpreferredLevelIdForProductInURL
		{
			get
			{
				return (string)base[AttrName_NonpreferredLevelIdForProductInURL];
			}
		}

		/// <summary>
		/// Nonpreferred level id for product in URL.
		/// </summary>
		public int[] NonpreferredLevelIdForProductInURL
		{
			get
			{
				// The default is the empty string, so an unset attribute gives null, not an empty
				// array.
				if (string.IsNullOrEmpty(_NonpreferredLevelIdForProductInURL))
					return null;
				string[] subStrings = _NonpreferredLevelIdForProductInURL.Split(';');
				List<int> retVal = new List<int>();
				int num;
				foreach (string levelIdStr in subStrings)
				{
					// Entries that do not parse as int, such as the empty ones from "1;;2", are
					// skipped silently; "1;;2" gives {1, 2}.
					if (int.TryParse(levelIdStr, out num))
					{
						retVal.Add(num);
					}
				}
				// A list with no parsable number is reported as null, like an unset attribute.
				if (retVal.Count != 0)
					return retVal.ToArray();
				return null;
			}
		}


		private const string AttrName_PreferredLevelIdForProductInURL = "PreferredLevelIdForProductInURL";
		/// <summary>
		/// Preferred level id for product in URL.
		/// </summary>
		[ConfigurationProperty(AttrName_PreferredLevelIdForProductInURL, DefaultValue = "")]
		[RegexStringValidator(@"(\d;*)*$")]
		string _PreferredLevelIdForProductInURL
		{
			get
			{
				return (string)base[AttrName_PreferredLevelIdForProductInURL];
			}
		}

		/// <summary>
		/// Preferred level id for product in URL.
		/// </summary>
		public int[] PreferredLevelIdForProductInURL
		{
			get
			{
				if (string.IsNullOrEmpty(_PreferredLevelIdForProductInURL))
					return null;
				string[] subStrings = _PreferredLevelIdForProductInURL.Split(';');
				List<int> retVal = new List<int>();
				int num;
				foreach (string levelIdStr in subStrings)
				{
					// Same parsing as the nonpreferred list: unparsable entries are dropped,
					// duplicates kept.
					if (int.TryParse(levelIdStr, out num))
					{
						retVal.Add(num);
					}
				}
				if (retVal.Count != 0)
					return retVal.ToArray();
				return null;
			}
		}




		private const string AttrName_UseContinuityURL = "UseContinuityURL";
		/// <summary>
		/// Attribute to disable or enable user continuity on URL. Defaultly enabled.
		/// </summary>
		[IntegerValidator(MinValue = 0, MaxValue = 1)]
		[ConfigurationProperty(AttrName_UseContinuityURL, DefaultValue = 1)]
		int UseContinuityURLInt
		{
			get
			{
				return (int)base[AttrName_UseContinuityURL];
			}
		}

		/// <summary>
		/// Attribute to disable or enable user continuity on URL. Defaultly enabled.
		/// </summary>
		public bool UseContinuityURL
		{
			get
			{
				// Defaults to 1, so continuity is on unless the attribute is set to 0.
				return UseContinuityURLInt == 1;
			}
		}



		/// <summary>
		/// Hlavní singleton.
		/// </summary>
		public static FriendlyUrlSection Section {
			get {
				// Never null, because the static constructor substitutes a default instance.
				return _Section;
			}
		}
	}
}
