using System;
using System.Configuration;
using System.Web;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Reflection;
using System.Web.Configuration;
using System.IO;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
	/// <summary>
	/// Caches micromodule instances by configured name, so thread-safe ones are created and
	/// initialized once and then shared. A reference count decides when a shared instance is
	/// disposed. All access goes through _SyncRoot.
	/// </summary>
	class MicromodulesBag
	{
		private object _SyncRoot = new object();
		private Dictionary<object, MicromoduleInfo> _Bag = new Dictionary<object, MicromoduleInfo>();
		private Dictionary<object, int> _ReferenceCounter = new Dictionary<object, int>();

		public MicromoduleInfo Get(Configuration.MicromoduleConfigurationElement MicromoduleConfig)
		{
			object Key = GetKey(MicromoduleConfig);
			MicromoduleInfo Info;
			bool Initialized;

			lock (_SyncRoot)
			{
				// Only thread-safe, successfully initialized instances are stored, so a hit is a
				// shared instance. Each hit must be matched by one DisposeMicromodule call.
				if ( _Bag.TryGetValue(Key, out Info)  )
				{
					if ( Info.IsShared )
						_ReferenceCounter[Key] = _ReferenceCounter[Key] + 1;
					return Info;
				}

				// Creation and Init run inside the lock, so a slow Init blocks every other Get and
				// dispose until it returns.
				Info = MicromoduleInfo.CreateFromConfig(MicromoduleConfig);

				Initialized = Info.Instance.Init(HttpRuntime.AppDomainAppVirtualPath);
				if ( Initialized )
				{
					// A module that is not thread-safe is never cached. Each Get returns a new
					// instance owned by the caller.
					if ( Info.Instance.IsThreadSafe)
					{
						_Bag.Add(Key, Info);
						_ReferenceCounter.Add(Key, 1);
						Info.IsShared = true;
					}
				}
				else
				{	// Nebudu umísťovat do Bagu

					// A failed Init is disposed at once and never cached, so the next Get with the
					// same name tries again.
					CallMicromoduleDispose(Info);

					// Potlačit volání Init at Process 
					Info.UrlProcessingDisabled = true;
					return Info;
				}
				return Info;
			}
		}

		/// <summary>
		/// Keyed by name only. Two configurations with the same name share one instance, and the
		/// settings of the first one win.
		/// </summary>
		private static object GetKey(Configuration.MicromoduleConfigurationElement MicromoduleConfig)
		{
			return MicromoduleConfig.Name;
		}

		internal void DisposeMicromodule(MicromoduleInfo Info)
		{
			lock (_SyncRoot)
			{
				// Instance is null once this class has disposed a disposable instance, and then
				// nothing more is done.
				if (Info.Instance != null)
				{
					if (Info.IsShared)
					{
						object Key;
						Key = GetKey(Info.Configuration);
						_ReferenceCounter[Key] = _ReferenceCounter[Key] - 1;

						// The last holder disposes the shared instance and removes it, so a later
						// Get creates and initializes a fresh one.
						if (_ReferenceCounter[Key] == 0)
						{
							_Bag.Remove(Key);
							_ReferenceCounter.Remove(Key);
							CallMicromoduleDispose(Info);
						}
					}
					else
					CallMicromoduleDispose(Info);
				}
			}
		}


		private void CallMicromoduleDispose(MicromoduleInfo Info)
		{
			if (Info == null) return;
			// Instance is cleared only for disposable modules; a non-disposable one keeps its
			// reference.
			if (Info.Instance is IDisposable)
			{
				((IDisposable)Info.Instance).Dispose();
				Info.Instance = null;
			}
		}

	}

	class PreconditionsInfo
	{
		bool _OriginalAppDomain;
		bool _HasPrecondition;
		bool _NotForRewrittenUrls;
		bool _HttpMethodGet;
		bool _HttpMethodPost;

		static readonly char[] PreconditionsSeparators = { ',' };

		internal PreconditionsInfo(string Preconditions)
		{
			ParsePreconditions(Preconditions);
		}

		public bool OriginalAppDomain { get { return _OriginalAppDomain; } }


		/// <summary>
		/// Null or empty means no preconditions, and HasPrecondition stays false.
		/// </summary>
		private void ParsePreconditions(string Preconditions)
		{
			if (String.IsNullOrEmpty(Preconditions)) return;

			// Example: "httpMethodGet, notForRewrittenUrls" sets both flags. An empty item, as
			// left by a trailing comma, trims to "" and is rejected as unknown.
			string[] Preconditionss = Preconditions.Split(PreconditionsSeparators);
			foreach (string Precondition in Preconditionss)
			{
				ParsePrecondition(Precondition);
			}
		}

		private void ParsePrecondition(string Precondition)
		{
			Precondition = Precondition.Trim();

			switch (Precondition)
			{
				case "notForRewrittenUrls":
					_NotForRewrittenUrls = true;
					break;
				case "httpMethodGet":
					_HttpMethodGet = true;
					break;
				case "httpMethodPost":
					_HttpMethodPost = true;
					break;
				default:
					// Names are case-sensitive. Anything else stops configuration with this
					// exception.
					throw new Configuration.MicropipelineMisconfigurationException("Unknown preCondition: \"" + Precondition + "\"");
			}

			_HasPrecondition = true;
		}


		public bool HasPrecondition { get { return _HasPrecondition; } }

		public bool NotForRewrittenUrls { get { return _NotForRewrittenUrls; } }
		public bool HttpMethodGet { get { return _HttpMethodGet; } }
		public bool HttpMethodPost { get { return _HttpMethodPost; } }
		
	}
}


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
	/// <summary>
	/// Applies its configured values to every request. A parameter left unset keeps whatever the
	/// context already holds, so single fields set by earlier micromodules can be overridden one by
	/// one.
	/// </summary>
	public class AlwaysRedirect : IMicromodule
	{
		#region Parameters, initalize, cleanup
		[Configuration.MicromoduleConfigurationParameter]
		private Nullable<bool> BypassMicropipelineAfterRedirection = null;

		[Configuration.MicromoduleConfigurationParameter]
		private Nullable<bool> EndMicroPipeline = null;

		[Configuration.MicromoduleConfigurationParameter]
		private Nullable<bool> EndRequest = null;

		[Configuration.MicromoduleConfigurationParameter]
		private Nullable<bool> ForbidRequestModification = null;

		[Configuration.MicromoduleConfigurationParameter]
		private Nullable<RedirectionType> Redirection = null;

		[Configuration.MicromoduleConfigurationParameter]
		private Uri Url = null;


		public bool IsThreadSafe { get { return true; } }

		public bool Init(string AppVirtualPath)
		{
			return true;
		}

		#endregion


		public void ProcessRequest(MicroContext Context)
		{
			Context.BypassMicropipelineAfterRedirection = BypassMicropipelineAfterRedirection ?? Context.BypassMicropipelineAfterRedirection;
			Context.EndMicroPipeline = EndMicroPipeline ?? Context.EndMicroPipeline;
			Context.EndRequest = EndRequest ?? Context.EndRequest;
			Context.ForbidRequestModification = ForbidRequestModification ?? Context.ForbidRequestModification;
			Context.Redirection = Redirection ?? Context.Redirection;
			Context.Url = Url ?? Context.Url;
		}



	}

}




namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration
{
	/// <summary>
	/// Výjimka pro server musconfiguration in web.config files
	/// </summary>
	public class MicropipelineMisconfigurationException : ConfigurationErrorsException
	{
		/// <summary>
		/// Initializes a new instance of the MicropipelineMisconfigurationException class
		/// </summary>
		/// <param name="Message">The external, descriptive message of the exception</param>
		public MicropipelineMisconfigurationException(string Message) : base(Message) 
		{
		}

		/// <summary>
		/// Initializes a new instane of the MicropipelineMisconfigurationException class
		/// </summary>
		/// <param name="Message">The externa, descriptive message of the exception</param>
		/// <param name="InnerException">An inner exception that caused this exception</param>
		public MicropipelineMisconfigurationException(string Message, Exception InnerException) : base(Message,InnerException)
		{
		}
	}
}







namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
	/// <summary>
	/// Class for access HTTP headers as simple as properties of object
	/// </summary>
	public abstract class HeadersHelper
	{
		private NameValueCollection _Headers;
		protected HeadersHelper(NameValueCollection Headers)
		{
			_Headers = Headers;
		}

		/// <summary>
		/// Returns null both for a missing header and for an unrecognised value such as "yes" or
		/// "TRUE".
		/// </summary>
		protected bool? GetBoolValue(string HeaderName)
		{
			string HeaderValue = _Headers[HeaderName];
			return ParseBoolHeader(HeaderValue);
		}

		public void SetBoolValue(string HeaderName, bool Value)
		{
			// Written as "1" or "0", which ParseBoolHeader reads back.
			string HeaderValue = GetBoolHeaderValue(Value);
			_Headers[HeaderName] = HeaderValue;
		}


		protected string GetStringValue(string HeaderName)
		{
			return _Headers[HeaderName];
		}

		public void SetStringValue(string HeaderName, string Value)
		{
			_Headers[HeaderName] = Value;
		}

		/// <summary>
		/// Parse value of type bool (header must contains accepted values: "1","true","True", "0","false","False")
		/// </summary>
		/// <param name="HeaderValue"></param>
		/// <returns>null or value of type bool</returns>
		private static bool? ParseBoolHeader(string HeaderValue)
		{
			switch (HeaderValue)
			{
				case "1":
				case "true":
				case "True":
					return true;
				case "0":
				case "false":
				case "False":
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Transform bool value to string
		/// </summary>
		/// <param name="Value"></param>
		/// <returns></returns>
		private static string GetBoolHeaderValue(bool Value)
		{
			return Value ? "1" : "0";
		}
	}
}


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
	/// <summary>
	/// Snapshot of the three context fields that MicropipelineHttpModule acts on after the pipeline
	/// has run.
	/// </summary>
	class RedirectionContext
	{


		public RedirectionType Redirection;
		public Uri TargetUrl;
		public bool EndRequest;

		internal RedirectionContext()
		{
			this.Redirection = RedirectionType.REDIRECT_NONE;
		}

		public static RedirectionContext CreateFromRequestContext(MicroContext RequestContext)
		{
			RedirectionContext Result = new RedirectionContext();

			Result.Redirection = RequestContext.Redirection;
			Result.TargetUrl = RequestContext.Url;
			Result.EndRequest = RequestContext.EndRequest;

			return Result;
		}
	}
}



namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
	/// <summary>
	/// Mikromodul Proxy je určen k přesměrování veškerých požadavků na předdefinovaný server a souhrnou přidání k odpovědnímu požadavku
	/// </summary>
	public class Proxy : IMicromoduleExtendData, IMicromodule
	{
		/// <summary>
		/// Parametry URL na které se volá server kterému se mají předávat dotazy a jeho endpoint (předdefinovaná mapování)
		/// </summary>
		[Configuration.MicromoduleConfigurationParameter]
		public string routes = string.Empty;

		/// <summary>
		/// Static, so every Proxy instance shares one table, and each Init call replaces it. The
		/// routes of the instance initialized last are the ones in force.
		/// </summary>
		internal static Dictionary<string, string> ProxyURLs;
		
		/// <summary>
		/// Určuje jestli je daný mikromodul Thread safe
		/// </summary>
		public bool IsThreadSafe { get { return true; } }

		/// <summary>
		/// Přednačtení dat pro mikromodul
		/// </summary>
		/// <param name="AppVirtualPath">Adresář aplikace</param>
		/// <returns>Pokud je inicializace úspešná je návratová hodnota true</returns>
		public bool Init(string AppVirtualPath)
		{
			// Cleared first, so an empty routes value turns proxying off instead of keeping an
			// earlier table.
			ProxyURLs = null;

			// pokud není prázdný parametr routes, musíme z něho vyčití mapování pro endpointy
			if (!string.IsNullOrEmpty(routes))
			{
				//inicializace kolekce pro endpointy
				ProxyURLs = new Dictionary<string, string>();

				// z parametru vyčtíme diektivy jak určit zaslání dotazů na daný server
				string[] dataArray = routes.Split(';');
				// předdefinovaný string pro nastavování URL dat
				String rule = string.Empty;

				
				// procházení textu po dvojicích kdy je vždy v jednom kod mikromodul a ve druhém končový server
				for (int i = 0; i < dataArray.Length; i++)
				{
					if (i % 2 == 0)
					{
						// A rule must start with "/" and must not end with "/". Otherwise it is
						// blanked, and the endpoint that follows it is skipped.
						rule = dataArray[i];
						// pokud wtext nezačíná "/" a končí "/"mikromodul nebude připojen k Proxy URLs, a jako rule se nastaví prázdný string
						if (!rule.StartsWith("/") || rule.EndsWith("/")){ rule = string.Empty; }
					}
					else
					{
						// jen pokud tam byl správný rule je dvojice přídána
						if (!string.IsNullOrEmpty(rule))
						{
							// Add throws ArgumentException when the same rule appears twice, which
							// makes Init fail.
							ProxyURLs.Add(rule, dataArray[i]);
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Volá se v případě pokud mikromodul není návázán u na mikromodul rozsíření dat
		/// Metoda obsluhující jednotlivé URL. Pokud je URL cílem Mikromodulu, musí mikromodul provést akci. 
		/// Pokud URL nemá zpracovat, pak musí nechat bez povšimnutí.
		/// </summary>
		/// <param name="Context">Obsahuje informace o aktuálním požadavku na server.</param>
		public void ProcessRequest(MicroContext Context)
		{
			this.ProcessRequest(Context, null);
		}

		/// <summary>
		/// Metoda obsluhující jednotlivé URL. Pokud je URL cílem Mikromodulu, musí mikromodul provést akci. 
		/// Pokud URL nemá zpracovat, pak musí nechat bez povšimnutí.
		/// </summary>
		/// <param name="Context">Obsahuje informace o aktuálním požadavku na server.</param>
		/// <param name="ExtendDataContext">Obsahuje rozšířené informce o aktuálním požadavku na server.</param>
		public void ProcessRequest(MicroContext Context, MicroContextExtendData ExtendDataContext)
		{
			// pokud je kolekce URL pro proxy inicializována
			if (ProxyURLs != null)
			{
				// kontrolujeme zda URL požadavku klienta odpovídá některému definovanému cíli
				foreach (string rule in ProxyURLs.Keys)
				{
					// The path is lowercased before matching, so only rules written in lower case
					// can match. Keys are tried in dictionary order.
					if ((!string.IsNullOrEmpty(Context.Url.AbsolutePath)) && (Context.Url.AbsolutePath.ToLower().StartsWith(rule)))
					{
						// buildování URL pro server na který se předává požadavak klienta
						string tmpRequestURL = Context.Url.AbsolutePath;
						// získání části URL pro proxy
						tmpRequestURL = tmpRequestURL.Remove(0, rule.Length);

						// pokud není URL pro proxy končí "/", nebo nemá délku 0 nemůžeme pokračovat dál, zkusíme další pravidlo
						if(!tmpRequestURL.StartsWith("/") && tmpRequestURL.Length!=0){continue;}

						// URL původního požadavku odklepneme od "/" pokud je na začátku
						if (tmpRequestURL.StartsWith("/")) tmpRequestURL = tmpRequestURL.Remove(0,1);

						// URL pro endpoint
						string endPoint = ProxyURLs[rule];
						// pokud tmp URL není prázdný spojíme URL pro endpoint + tmp URL
						if (!string.IsNullOrEmpty(tmpRequestURL))
						{
							endPoint = endPoint + "/" + tmpRequestURL;
						}

						// základní URL aplikace proxy
						string proxyURL = Context.Url.Scheme + System.Uri.SchemeDelimiter + Context.Url.Host + rule;

						// Nastavení technikou přesměrování na zadranou hodnotu RedirectionType
						Context.Redirection = RedirectionType.REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM;
						// vlastní přesměrování na stranu proxy
						string transferRequestTo = "proxyUrl=" + HttpUtility.UrlEncode(proxyURL) +
							"&proxyPath=" + HttpUtility.UrlEncode(rule) +
							"&endPointDomain=" + HttpUtility.UrlEncode(ProxyURLs[rule]) +
							"&endPointUrl=" + HttpUtility.UrlEncode(endPoint) +
							"&endPointQuery=" + HttpUtility.UrlEncode(Context.Url.Query) +
							"&method=" + HttpUtility.UrlEncode(Context.HttpMethod);

						// doplnění rozšířenýách dat mikromodulu Micromodule API
						if (ExtendDataContext != null) 
						{
							transferRequestTo = transferRequestTo 
								+ "&userAgent=" + HttpUtility.UrlEncode(ExtendDataContext.UserAgent);

							// Post data is forwarded only for POST requests, and only when
							// extended data is supplied.
							if(Context.HttpMethod.ToUpper() == "POST")
							{
								transferRequestTo  = transferRequestTo 
									+ "&postData=" + HttpUtility.UrlEncode(ExtendDataContext.PostData);
							}
						}


						// CompleteRequest nevede přmo na konec cesty odpovědního požadavku, úprava URL cesty
						UriBuilder modified = new UriBuilder(Context.Url);
						// The request is handed to a fixed handler path. All proxy details travel
						// in the query string built above, with the original query passed as
						// endPointQuery.
						modified.Path = "/inshop/scripts/proxy.ashx";
						modified.Query = transferRequestTo;
						Context.Url = modified.Uri;

						// Ukončení mikromodulů
						Context.EndMicroPipeline = true;
						// Returning here stops after the first matching rule.
						return;
					}
				}
			}
		}
	}
}



namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
	/// <summary>
	/// Micromodule for manipulation of "default documents"
	/// </summary>
	public class DefaultDocument : IMicromodule
	{
		private static List<string> PredefindDefaultDocuments;

		static DefaultDocument()
		{
			PredefindDefaultDocuments = new List<string>();
			PredefindDefaultDocuments.Add("default.aspx");
			PredefindDefaultDocuments.Add("default.htm");
			PredefindDefaultDocuments.Add("default.html");
			PredefindDefaultDocuments.Add("default.asp");
			PredefindDefaultDocuments.Add("index.aspx");
			PredefindDefaultDocuments.Add("index.htm");
			PredefindDefaultDocuments.Add("index.html");
			PredefindDefaultDocuments.Add("index.asp");
		}

		/// <summary>
		/// Redirect request URL to the URL with trailing slash, if it doesn't have
		/// </summary>
		[Configuration.MicromoduleConfigurationParameter]
		private bool RedirectToUrlWithTrailingSlash = true;
		/// <summary>
		/// Allow directories to contain some kind of extension (.txt, .foo, .jpeg, etc.)
		/// </summary>
		[Configuration.MicromoduleConfigurationParameter]
		private bool AllowDirectoriesWithExtension = false;
		/// <summary>
		/// Default documents names
		/// </summary>
		[Configuration.MicromoduleConfigurationParameter]
		private List<string> DefaultDocuments = PredefindDefaultDocuments;



		/// <summary>
		/// Returns a value indicating whether this micromodule is thread safe
		/// </summary>
		public bool IsThreadSafe { get { return true; } }



		/// <summary>
		/// Initialize micromodule
		/// </summary>
		/// <param name="AppVirtualPath">Virtual path of web application.</param>
		/// <returns>True if success</returns>
		public bool Init(string AppVirtualPath)
		{

			// The predefined list is not checked; every name in it passes
			// CheckDocumentNameValidity.
			if (DefaultDocuments != PredefindDefaultDocuments)
			{
				for (int i = 0; i < DefaultDocuments.Count; i++)
				{
					if (!CheckDocumentNameValidity(DefaultDocuments[i]))
						throw new Configuration.MicropipelineMisconfigurationException("Invalid DefaultDocument name: \""
							+ DefaultDocuments[i] + "\"");
				}
			}

			return true;
		}


		private bool CheckDocumentNameValidity(string DocumentName)
		{
			// Names are appended to a physical folder path and to the URL. Separators, "..", ";"
			// and "?" would point outside the folder or change the URL.
			if ( String.IsNullOrEmpty(DocumentName) || DocumentName.Contains("/") || DocumentName.Contains("\\") || DocumentName.Contains(";") || DocumentName.Contains("?") || DocumentName.Contains("..") ) 
				return false; 
			else return true;
		}

		

		/// <summary>
		/// Process one request
		/// </summary>
		/// <param name="Context">Encapsulates all HTTP-specific information. </param>
		public void ProcessRequest(MicroContext Context)
		{
			try
			{
				if (!AllowDirectoriesWithExtension)
				{
					// Example: "/img/photo.jpg/" gives ".jpg" once the trailing slash is removed,
					// so the request is left alone. The root "/" is never skipped.
					string Path = Context.Url.AbsolutePath;
					if (Path != null && Path != String.Empty && Path != "/")
					{
						string Exten = VirtualPathUtility.GetExtension(VirtualPathUtility.RemoveTrailingSlash(Path));
						if (!String.IsNullOrEmpty(Exten))
							return;
					}
				}

				string RequestPhysicalPath = Context.PhysicalFile;
				if (Directory.Exists(RequestPhysicalPath))
				{


					// Example: "/shop" becomes "/shop/" with a 301 that ends the request. The
					// browser then asks again with the slashed URL, and relative links resolve
					// inside the folder.
					if (RedirectToUrlWithTrailingSlash) if (!Context.Url.AbsolutePath.EndsWith("/"))
						{
							UriBuilder Modified;

							Modified = new UriBuilder(Context.Url);
							Modified.Path = Modified.Path + "/";

							Context.Url = Modified.Uri;
							Context.Redirection = RedirectionType.REDIRECT_HTTP_301;
							Context.EndMicroPipeline = true;
							Context.EndRequest = true;
							return;
						}

						// Runs for every existing directory, also when the trailing slash redirect
						// is off. Appending a document name then always lands inside the
						// directory.
						if (RequestPhysicalPath[RequestPhysicalPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
						{
							RequestPhysicalPath = RequestPhysicalPath + System.IO.Path.DirectorySeparatorChar;
						}
						

					// List order is priority; the first name that exists as a file wins.
					foreach (string DocumentName in DefaultDocuments)
					{
						string FullPath;
						FullPath = RequestPhysicalPath + DocumentName;

						if ( File.Exists(FullPath) )
						{
							// Example: "/shop/" with an existing default.aspx is rewritten to
							// "/shop/default.aspx".
							Context.Url = new System.Uri(
								VirtualPathUtility.AppendTrailingSlash(Context.Url.AbsolutePath)
								+ DocumentName
								, UriKind.Relative);
							Context.Redirection = RedirectionType.REDIRECT_REWRITE_PATH;
							Context.EndMicroPipeline = true;
							Context.BypassMicropipelineAfterRedirection = true;
							return;
						}
					}

				}
			}
			catch (PathTooLongException)
			{
				// A path that is too long leaves the request unchanged instead of failing it.
				;
			}
		}
	}
}

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration
{
	/// <summary>
	/// Attribute for optional special configuration settings for micromodules
	/// </summary>
	public class MicromoduleConfigurationParameterAttribute : Attribute
	{
		internal static bool FieldHasMCPAttribute(FieldInfo Field)
		{
			foreach (object Atr in Field.GetCustomAttributes(true))
			{
				// Exact type comparison, so an attribute derived from this one does not count.
				if (Atr != null && Atr.GetType() == typeof(MicromoduleConfigurationParameterAttribute))
					return true;
			}

			return false;
		}
	}
}


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
	/// <summary>
	/// Redirection handles redirection from one uri to other uri
	/// </summary>
	public static class Redirector
	{
		/// <summary>
		/// Creates a redirection reply
		/// </summary>
		/// <param name="RedirectionType">Redirection type</param>
		/// <param name="NewUrl">Target URL</param>
		public static void Redirect(RedirectionType RedirectionType, string NewUrl)
		{
			Redirect(RedirectionType, NewUrl, null, null);
		}

		/// <summary>
		/// Overloaded method which allows specify path info and query string in case of RedirectionType is REDIRECT_REWRITE_PATH
		/// </summary>
		/// <param name="RedirectionType">Redirection type</param>
		/// <param name="NewUrl">Target URL</param>
		/// <param name="PathInfo">Path info</param>
		/// <param name="QueryString">Query string</param>
		public static void Redirect(RedirectionType RedirectionType, string NewUrl, string PathInfo, string QueryString)
		{
			// Only REDIRECT_NONE and REDIRECT_HTTP_404 may go without a target URL.
			if (String.IsNullOrEmpty(NewUrl) && (RedirectionType != RedirectionType.REDIRECT_NONE && RedirectionType != RedirectionType.REDIRECT_HTTP_404) )
			{
				throw new ArgumentException("Nepřípustné parametry přesměrování: RedirectionType="
					+RedirectionType.ToString()+", NewUrl="+NewUrl
					);
			}
			// A target equal to the current URL, compared as strings, would repeat the same
			// request. Rewriting the path stays inside this request and is exempt.
			if ( RedirectionType != RedirectionType.REDIRECT_REWRITE_PATH
					&& NewUrl == HttpContext.Current.Request.Url.ToString() )
				throw new CircularRedirectionException(NewUrl);


			// PathInfo and QueryString reach only HttpContext.RewritePath.
			if (RedirectionType != RedirectionType.REDIRECT_REWRITE_PATH
				&& (PathInfo != null || QueryString != null) )
				throw new Exception("Parametry PathInfo a QueryString lze použít pouze při přesměrování REDIRECT_REWRITE_PATH.");

			switch (RedirectionType)
			{
				case RedirectionType.REDIRECT_NONE:
					break;

				case RedirectionType.REDIRECT_REWRITE_PATH:
					if (PathInfo == null && QueryString == null)
						Redirect_RewritePath(NewUrl);
					else
						Redirect_RewritePath(NewUrl, PathInfo, QueryString);
					break;

				case RedirectionType.REDIRECT_SERVER_TRANSFER:
					Redirect_ServerTransfer(NewUrl);
					break;

				case RedirectionType.REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM:
					Redirect_TransferRequestPreserveForm(NewUrl);
					break;

				case RedirectionType.REDIRECT_TRANSFER_REQUEST_REMOVE_FORM:
					Redirect_TransferRequestRemoveForm(NewUrl);
					break;

				case RedirectionType.REDIRECT_RESPONSE_REDIRECT:
					Redirect_ResponseRedirect(NewUrl);
					break;

				case RedirectionType.REDIRECT_HTTP_301:
					Redirect_HTTP301(NewUrl);
					break;

				case RedirectionType.REDIRECT_HTTP_302:
					Redirect_HTTP302(NewUrl);
					break;

				case RedirectionType.REDIRECT_HTTP_307:
					Redirect_HTTP307(NewUrl);
					break;

				case RedirectionType.REDIRECT_HTTP_404:
					// The 404 reply ignores NewUrl.
					Redirect_HTTP404(null);
					break;

				case RedirectionType.REDIRECT_HTML_META:
					Redirect_HTMLMeta(NewUrl);
					break;

				case RedirectionType.REDIRECT_HTML_JAVASCRIPT:
					Redirect_HTMLJavaScript(NewUrl);
					break;

				default:
					throw new Exception("Unknown RedirectionType: " + RedirectionType);
			}
		}

		private static void Redirect_RewritePath(string NewUrl)
		{
			HttpContext.Current.RewritePath(NewUrl);
		}

		private static void Redirect_RewritePath(string NewUrl, string PathInfo, string QueryString)
		{
			HttpContext.Current.RewritePath(NewUrl, PathInfo, QueryString);
		}

		private static void Redirect_ServerTransfer(string NewUrl)
		{
			HttpContext.Current.Server.Transfer(NewUrl);
		}

		private static void Redirect_TransferRequestPreserveForm(string NewUrl)
		{
			HttpContext.Current.Server.TransferRequest(NewUrl, true);
		}

		private static void Redirect_TransferRequestRemoveForm(string NewUrl)
		{
			HttpContext.Current.Server.TransferRequest(NewUrl, false);
		}

		private static void Redirect_ResponseRedirect(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			// Clear discards buffered output, so only the redirect reaches the client. Passing
			// false avoids ending the thread with ThreadAbortException; the rest of the pipeline
			// still runs.
			Context.Response.Clear();
			Context.Response.Redirect(NewUrl, false);
		}

		private static void Redirect_HTTP301(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			Context.Response.Clear();
			Context.Response.RedirectLocation = NewUrl;
			Context.Response.StatusCode = 301;
			Context.Response.StatusDescription = "Moved Permanently";
		}

		private static void Redirect_HTTP302(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			Context.Response.Clear();
			Context.Response.RedirectLocation = NewUrl;
			Context.Response.StatusCode = 302;
			Context.Response.StatusDescription = "Moved Temporarily";
		}

		private static void Redirect_HTTP307(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			Context.Response.Clear();
			Context.Response.RedirectLocation = NewUrl;
			Context.Response.StatusCode = 307;
			Context.Response.StatusDescription = "Temporary Redirect";
		}

		private static void Redirect_HTTP404(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			Context.Response.Clear();
			Context.Response.StatusCode = 404;
			Context.Response.StatusDescription = "Not Found";
			Context.Response.ContentType = "text/html";
			Context.Response.Write("404 Page Not Found.");
		}

		private static void Redirect_HTMLMeta(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			Context.Response.Clear();
			// The URL is attribute-encoded because it sits inside a quoted HTML attribute.
			Context.Response.Write("<HTML><HEAD><META http-equiv=\"REFRESH\" content=\"0;url=" + HttpUtility.HtmlAttributeEncode(NewUrl) + "\"></HEAD><BODY></BODY></HTML>");
		}

		private static void Redirect_HTMLJavaScript(string NewUrl)
		{
			HttpContext Context = HttpContext.Current;

			Context.Response.Clear();
			// Encoded twice, inner context first: as a JavaScript string literal, then for the
			// HTML attribute that holds the script.
			Context.Response.Write("<HTML><HEAD></HEAD><BODY OnLoad=\"window.location='" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(NewUrl)) + "';\"></BODY></HTML>");
		}
	}
}



namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
	/// <summary>
	/// Represents the exception that is thrown when may reach circular redirection
	/// </summary>
	public class CircularRedirectionException : Exception
	{
		/// <summary>
		/// Creates a new instance of CircularRedirectionException class with pattern message: "URL {0} attempts to redirect to itself."
		/// </summary>
		/// <param name="URL">URL for which was attempted the circular redirection</param>
		public CircularRedirectionException(string URL) : base("URL " + URL + " attempts to redirect to itself.")
		{
		}
	}
}


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration
{
	/// <summary>
	/// Configuration section root for UrlRewriteMicropipeline
	/// </summary>
	public class UrlRewriteMicropipelineSection : ConfigurationSection
	{
		private static UrlRewriteMicropipelineSection _Section;
		/// <summary>
		/// Static getter for global section in root Web.config
		/// </summary>
		public static UrlRewriteMicropipelineSection Section 
		{
			get
			{
				// Read once and cached. When the section is missing from configuration, a new
				// instance with default values is used.
				if (_Section == null) 
				{
					_Section = (UrlRewriteMicropipelineSection)WebConfigurationManager.GetSection("urlRewriteMicropipeline");
					if (_Section == null) _Section = new UrlRewriteMicropipelineSection();
				}

				return _Section;
			}
		}


		private const string DEBUGMODE = "DebugMode";
		/// <summary>
		/// Getter for value of DebugMode attribute of root UrlRewriteMicropipeline element (in Web.config)
		/// </summary>
		[ConfigurationProperty(DEBUGMODE, DefaultValue = false, IsRequired= false)]
		public bool Simple { get { return (bool)this[DEBUGMODE]; } }

		private const string MICROMODULES = "micromodules";
		/// <summary>
		/// Collection of MicromoduleConfigurationElement objects with names and settings of micromodules.
		/// </summary>
		[ConfigurationProperty(MICROMODULES, IsDefaultCollection=false)]
		public MicromodulesCollection Micromodules 
		{ 
			get { return (MicromodulesCollection)this[MICROMODULES]; } 
		}

	}
}


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline 
{
	internal class MicropipelineHeadersHelper : HeadersHelper
	{
		internal const string ORIGINAL_URL_HEADER_NAME = "OriginalUrl";
		internal const string BYPASS_MICROPIPELINE_HEADER_NAME = "BypassMicropipeline";
		internal const string APPDOMAIN_ACTIVATION_REQUEST_HEADER_NAME = "AppDomainActivationRequest";

        
		internal MicropipelineHeadersHelper(NameValueCollection Headers) : base(Headers)
		{
		}

        /// <summary>
        /// Value of OriginalURL header. Missing (not-existing) header is indicated by null value.
        /// </summary>
		public string OriginalUrl
		{
			get { return GetStringValue(ORIGINAL_URL_HEADER_NAME); }
			set { SetStringValue(ORIGINAL_URL_HEADER_NAME, value); }
		}

        /// <summary>
        /// Value of BypassMicropipeline header. Missing (not-existing) header is interpreted as false value.
        /// </summary>
		public bool BypassMicropipeline
		{
			get { return GetBoolValue(BYPASS_MICROPIPELINE_HEADER_NAME) ?? false; }
			set { SetBoolValue(BYPASS_MICROPIPELINE_HEADER_NAME, value); }
		}

        /// <summary>
        /// Value of AppDomainActivation header. Missing (not-existing) header is interpreted as false value.
        /// </summary>
		public bool AppDomainActivationRequest
		{
			get { return GetBoolValue(APPDOMAIN_ACTIVATION_REQUEST_HEADER_NAME) ?? false; }
			set { SetBoolValue(APPDOMAIN_ACTIVATION_REQUEST_HEADER_NAME, value); }
		}

	}
}


namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline 
{
/// <summary>
/// Micropipeline – micromodules pipeline for advanced URL rewriting (IIS 6.0 and IIS 7.0)
/// </summary>
	public class MicropipelineHttpModule : IHttpModule
	{
		#region Init

		private bool disposed = false;
		private Micropipeline _Micropipeline = null; // Reference na singleton
		
		/// <summary>
		/// Inicalizuje HTTP module a namapuje ho na události Request
		/// </summary>
		/// <param name="App">Reference na objekt HttpApplication(Core), se kterým má tento modul pracovat</param>
		public void Init(HttpApplication App)
		{
			App.BeginRequest += new EventHandler(this.BeginRequestHandler);
			App.EndRequest += new EventHandler(Application_EndRequest);
		}

		private void Application_EndRequest(object sender, EventArgs e)
		{
		}
		#endregion

		private void BeginRequestHandler(object sender, EventArgs e)
		{
			if (disposed) throw new ObjectDisposedException("MicropipelineHttpModule");
			// Created on the first request handled by this module instance, not in Init.
			if (_Micropipeline == null) _Micropipeline = new Micropipeline();

			RedirectionContext RedirectData = _Micropipeline.ProcessRequest(HttpContext.Current.Request);

			if (RedirectData.Redirection != RedirectionType.REDIRECT_NONE)
			{
				// V případě typu přesměrování REDIRECT_REWRITE_PATH, REDIRECT_SERVER_TRANSFER,
				// REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM a REDIRECT_TRANSFER_REQUEST_REMOVE_FORM,
				// musí být cíl zadán pouze cestou + Query stringem, ale BEZ scheme, name a port.
				switch (RedirectData.Redirection)
				{
					case RedirectionType.REDIRECT_REWRITE_PATH:
					case RedirectionType.REDIRECT_SERVER_TRANSFER:
					case RedirectionType.REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM:
					case RedirectionType.REDIRECT_TRANSFER_REQUEST_REMOVE_FORM:
						if (RedirectData.TargetUrl.IsAbsoluteUri)
						{
							RedirectData.TargetUrl = new Uri(RedirectData.TargetUrl.PathAndQuery, UriKind.Relative);
						}
						break;

					default:
						// Client-facing redirects get an absolute URL. A relative target is
						// resolved against the current request URL and keeps the request's host.
						if (!RedirectData.TargetUrl.IsAbsoluteUri)
						{	// Mapt relativní adresu na aktuální server a nechat doplnit scheme podle webové Core
							UriBuilder AbsoluteTargetUrlBuilder = new UriBuilder(new Uri(HttpContext.Current.Request.Url, RedirectData.TargetUrl));
							AbsoluteTargetUrlBuilder.Host = HttpContext.Current.Request.Url.Host;
							RedirectData.TargetUrl = AbsoluteTargetUrlBuilder.Uri;
						}
						break;
				}

				// Nastal požadavek na přesměrování.
				Redirector.Redirect(RedirectData.Redirection, RedirectData.TargetUrl.ToString());
			}

			if (RedirectData.EndRequest)
			{
				// CompleteRequest skips the remaining pipeline events up to EndRequest. It does
				// not stop the code that is running now.
				HttpContext.Current.ApplicationInstance.CompleteRequest();;
			}
		}

		#region Dispose and Finalize

		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{	// Dipose managed resources
					if (_Micropipeline != null) _Micropipeline.Dispose();
				}
				// "Free unmanaged resources" (none here)
				// "Set large fields to null." (none here)
				disposed = true;
			}
		}

		void  IHttpModule.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer passes false, so the managed pipeline object is not touched during
		/// finalization.
		/// </summary>
		~MicropipelineHttpModule()
		{
			Dispose(false);
		}

		#endregion

	}
}
