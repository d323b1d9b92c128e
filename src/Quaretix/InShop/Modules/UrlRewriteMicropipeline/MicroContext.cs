using System;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline {
	/// <summary>
	/// Kontext přenášený v cyklu mikromodulu.
	/// </summary>
	public sealed class MicroContext {

		private Uri _OriginalUrl;
		private Uri _Url;
		private string _PhysicalFile;

		public RedirectionType Redirection;
		public bool EndMicroPipeline;
		public bool EndRequest;
		public bool ForbidRequestModification;
		
		public bool BypassMicropipelineAfterRedirection;
		public bool HTTPSRequired;

		//Copy of request values
		private string _HttpMethod;
		private string[] _AcceptTypes;

		//Lazy load properties
		private QueryStringItemsCollection _QueryStringItems = null;

		public MicroContext(HttpRequest Request) {
			_OriginalUrl = Request.Url;
			_Url = _OriginalUrl;

			_HttpMethod = Request.HttpMethod;
			_AcceptTypes = Request.AcceptTypes;
		}

		/// <summary>
		/// Zajistí vytvoření Context pro nejjednodušší operaci v Mikropipeline
		/// </summary>
		/// <param name="Url"></param>
		/// <returns></returns>
		public static MicroContext CreateSimpleMicroContext(string Url) {
			MicroContext Result = new MicroContext();
			Result._OriginalUrl = new Uri(Url, UriKind.RelativeOrAbsolute);
			Result._Url = Result._OriginalUrl;
			return Result;
		}

		/// <summary>
		/// Zakážeme vytvoření samo. instance. Instance je možné vytvořit pouze na serveru nebo pomocí CreateSimpleMicroContext.
		/// </summary>
		internal MicroContext() {
			//Nothing to do
		}

		public Uri OriginalUrl {
			get {
				return _OriginalUrl;
			}
		}

		public Uri Url {
			get { return _Url; }
			// Setting the URL drops the cached physical file and query items, so they are rebuilt
			// from the new URL. Changes made to QueryStringItems are lost unless
			// AssignQueryStringItemsToUrl is called first.
			set {
				//Invalidate fields
				_PhysicalFile = null;
				_QueryStringItems = null;

				//Assign the new value
				_Url = value;
			}
		}

		public string PhysicalFile {
			get {
				if (_PhysicalFile == null) {
					string RelativePath = (Url.IsAbsoluteUri ? Url.AbsolutePath : SplitRelativeUrl(Url, false)) ?? string.Empty;

					//Must remove all after asmx/ to be able to identify ASMX files correctly
					int AsmxPos = RelativePath.ToLower().LastIndexOf(".asmx/");
					// Cuts the path after ".asmx", so "/svc/a.asmx/Method" maps the file
					// "/svc/a.asmx".
					if (AsmxPos >= 0)
						RelativePath = RelativePath.Substring(0, AsmxPos + 5);

					_PhysicalFile = HostingEnvironment.MapPath(RelativePath);
				}
				return _PhysicalFile;
			}
		}

		public string HttpMethod {
			get {
				return _HttpMethod;
			}
		}

		public string[] AcceptTypes {
			get {
				return _AcceptTypes;
			}
		}

		/// <summary>
		/// Získá / vrátí hodnoty query stringu
		/// </summary>
		public QueryStringItemsCollection QueryStringItems {
			get {
				if (_QueryStringItems == null) {
					if (_Url == null)
						return null;

					_QueryStringItems = new QueryStringItemsCollection(_Url.IsAbsoluteUri ? _Url.Query : SplitRelativeUrl(_Url, true));
				}
				return _QueryStringItems;
			}
		}

		/// <summary>
		/// Returns the path or the query (with its leading '?') of a relative URI.
		/// </summary>
		private static string SplitRelativeUrl(Uri U, bool Query) {
			string S = U.OriginalString;
			int Hash = S.IndexOf('#');
			if (Hash >= 0)
				S = S.Substring(0, Hash);
			int Q = S.IndexOf('?');
			if (Query)
				return Q >= 0 ? S.Substring(Q) : string.Empty;
			return Q >= 0 ? S.Substring(0, Q) : S;
		}

		/// <summary>
		/// If there is field modifed in QueryStringArguments and produced Url, transfers this changes to URL field
		/// </summary>
		public void AssignQueryStringItemsToUrl() {
			if (_Url == null || _QueryStringItems == null)
				return ;

			UriBuilder ub = new UriBuilder(_Url);
			ub.Query = _QueryStringItems.ToString();

			Url = ub.Uri;
		}

		/// <summary>
		/// Joins ten fields with '\0' in a fixed order that DeserializeFromString reads back by
		/// index. A null URL is written as "True" followed by an empty string. AcceptTypes is not
		/// transferred.
		/// </summary>
		internal string SerializeToString() {
			string[] strings = new string[] { 
				BypassMicropipelineAfterRedirection.ToString(),			//Can't be null
				EndMicroPipeline.ToString(),							//Can't be null
				EndRequest.ToString(),									//Can't be null
				ForbidRequestModification.ToString(),					//Can't be null
				Redirection.ToString(),									//Can't be null
				StringEncode(_HttpMethod),								//Can be null
				_OriginalUrl == null ? bool.TrueString : _OriginalUrl.IsAbsoluteUri.ToString(),
				_OriginalUrl == null ? string.Empty : StringEncode(_OriginalUrl.GetComponents(UriComponents.SerializationInfoString, UriFormat.UriEscaped)),
				_Url == null ? bool.TrueString : _Url.IsAbsoluteUri.ToString(),
				_Url == null ? string.Empty : StringEncode(_Url.GetComponents(UriComponents.SerializationInfoString, UriFormat.UriEscaped))
			};

			return string.Join("\0", strings);
		}

		internal void DeserializeFromString(string Data) {
			string[] Strings = Data.Split(new char[] { (char)0 });
			// Requires exactly ten fields. An empty field becomes a null URL, and a missing
			// HttpMethod comes back as the empty string rather than null.
			if (Strings.Length != 10)
				throw new Exception("Invalid input for MicroContext deserialization: '" + Data + "'");

			BypassMicropipelineAfterRedirection = bool.Parse(Strings[0]);
			EndMicroPipeline = bool.Parse(Strings[1]);
			EndRequest = bool.Parse(Strings[2]);
			ForbidRequestModification = bool.Parse(Strings[3]);
			Redirection = (RedirectionType) Enum.Parse(typeof(RedirectionType), Strings[4]);

			_HttpMethod = StringDecode(Strings[5]);

			if (string.IsNullOrEmpty(Strings[7]))
				_OriginalUrl = null;
			else
				_OriginalUrl = new Uri(StringDecode(Strings[7]), bool.Parse(Strings[6]) ? UriKind.Absolute : UriKind.Relative);

			if (string.IsNullOrEmpty(Strings[9]))
				_Url = null;
			else
				_Url = new Uri(StringDecode(Strings[9]), bool.Parse(Strings[8]) ? UriKind.Absolute : UriKind.Relative);
		}

		/// <summary>
		/// Encode vyhodné pro bezpečný posun řetězců jako string hlavičky
		/// </summary>
		private string StringEncode(string S) {
			if (S == null)
				return null;

			// '#' is escaped before '\0' is turned into "#0", so no '#' from the input can be read
			// as an escape. For example "a#0" becomes "a#10" and decodes back to "a#0".
			return S.Replace("#", "#1").Replace("\0", "#0"); //Must be called exactly in this sequence
		}

		/// <summary>
		/// Decode vyhodné pro bezpečný posun řetězců jako string hlavičky
		/// </summary>
		private string StringDecode(string S) {
			if (S == null)
				return null;
			
			// "#0" is decoded before "#1". In the reverse order "#10" would become "#0" and then
			// the NUL character.
			return S.Replace("#0", "\0").Replace("#1", "#"); //Must be called exactly in this sequence
		}
	}

	public sealed class MicroContextExtendData {
		private string _UserAgent = string.Empty;
		private byte[] _PostData = null;
		public MicroContextExtendData(HttpRequest Request) {
			_UserAgent = Request.UserAgent;
			// Reads the whole body into memory and rewinds the stream when it can seek, so later
			// readers still see the body from the start.
			if (Request.InputStream != null) {
				_PostData = new byte[Request.InputStream.Length];
				Request.InputStream.Read(_PostData, 0, (int)Request.InputStream.Length);
				if (Request.InputStream.CanSeek)
					Request.InputStream.Seek(0, System.IO.SeekOrigin.Begin);
			} //if (Input != null) {
		}

		public string UserAgent {
			get {
				return _UserAgent;
			}
		}

		public string PostData {
			get {
				if (_PostData != null && _PostData.Length > 0) {
					// The body is always decoded as UTF-8, whatever the request's encoding.
					return System.Text.Encoding.UTF8.GetString(_PostData);
				}
				else
					return string.Empty;
			}
		}
	}
}
