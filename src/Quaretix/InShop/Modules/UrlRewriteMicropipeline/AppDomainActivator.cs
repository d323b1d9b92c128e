using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Security.Permissions;
using System.Net.Security;
using System.Threading;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline {
	/// <summary>
	/// Třída pro zajištění spuštění aplikace v cílové AppDomain a její načtení z této AppDomain
	/// </summary>
	internal class AppDomainActivator: MarshalByRefObject {

		private object _SyncRoot = new object();

		// Seznam AppDomain (aplikačních domén), ve kterých se dříve našla aplikace, která
		// byla navrácena jako výsledek funkce GetAppDomain. Pokud je aplikace uvolněna, je
		// nutné najít jinou AppDomain, která nebude v tomto seznamu obsažena.
		private static List<int> _UnloadedAppDomains = new List<int>();

		// Trvalý seznam všech AppDomain (iniciovaných jako aktivátorů)
		private static List<AppDomainActivator> _ActivatorList = new List<AppDomainActivator>(1);

		private static object _StaticSyncRoot = new object();

		private const string START_URL = "StartApplication.aspx";

		private ApplicationManager _AppManager = ApplicationManager.GetApplicationManager();

		private string _VirtualPath;

		private string _PhysicalPath;

		private AppDomain _TargetAppDomain;

		/// <summary>
		/// Activators are kept for the life of the process, one per normalized virtual path. The
		/// lookup and the insert share one lock, so two callers can never create two activators for
		/// the same path.
		/// </summary>
		public static AppDomainActivator Create(string VirtualPath) {
			lock(_StaticSyncRoot) {
				VirtualPath = VirtualPathNormalizer.Normalize(VirtualPath);
				// Exists such AppDomainActivator?
				for (int i = 0; i < _ActivatorList.Count; i++)
					if (_ActivatorList[i].VirtualPath == VirtualPath)
						return _ActivatorList[i];

				AppDomainActivator Result = new AppDomainActivator(VirtualPath);
				_ActivatorList.Add(Result);
				return Result;
			} //lock
		}

		private AppDomainActivator(string VirtualPath) {

			if (string.IsNullOrEmpty(VirtualPath))
				throw new ArgumentNullException("VirtualPath");

			//Disable if AppDomain == current AppDomain
			if (0 == string.Compare(VirtualPath, HttpRuntime.AppDomainAppVirtualPath, true))
				throw new ArgumentException("AppDomainActivator doesn't support activaton of AppDomain with VirtualPath='" + VirtualPath + "', because it is current AppDomain");

			//Disable if unmapped
			if(!Directory.Exists(HostingEnvironment.MapPath(VirtualPath)))
				throw new ArgumentException("AppDomain's VirtualPath '" + VirtualPath + "' is not mapped to existing directory!");

			_VirtualPath = VirtualPathNormalizer.Normalize(VirtualPath);

			// When this domain unloads, the handler on the target domain must be detached.
			// Otherwise the target would keep calling into an unloaded domain.
			AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
		}

		private void CurrentDomain_DomainUnload(object sender, EventArgs e) {
			try {
				lock (_SyncRoot) {
					if (_TargetAppDomain != null)
						_TargetAppDomain.DomainUnload -= TargetAppDomainUnload;
				}
			}
			catch (AppDomainUnloadedException) {
			}
		}

		public event EventHandler AppDomainUnload;

		public string VirtualPath {
			get {
				return _VirtualPath;
			}
		}

		public string PhysicalPath {
			get {
				lock (_SyncRoot) {
					if (_PhysicalPath == null)
						InitializeTargetAppDomain();

					return _PhysicalPath;
				}
			}
		}

		public AppDomain AppDomain {
			get {
				lock (_SyncRoot) {
					if (_TargetAppDomain == null)
						InitializeTargetAppDomain();
					
					return _TargetAppDomain;
				}
			}
		}

		public void InvalidateAppDomain() {
			lock (_SyncRoot) {
				_TargetAppDomain = null;
			}
		}

		/// <summary>
		/// Makes at most five attempts. An attempt fails if the domain found is already finalizing
		/// for unload or is unloaded while the handler is being attached. After the fifth failure
		/// it throws.
		/// </summary>
		private void InitializeTargetAppDomain() {
			lock (_SyncRoot) {
				if (_TargetAppDomain != null)
					return ;

				// Ok získáme AppDomain
				// Try to get it as long as we don't get correct value
				int Loop = 0;
				do {
					Loop++;
					try {
						_TargetAppDomain = GetAppDomain();

						// The handler is attached before the IsFinalizingForUnload check. A domain
						// that starts unloading after the check is then still reported through
						// TargetAppDomainUnload.
						_TargetAppDomain.DomainUnload += TargetAppDomainUnload;

						// Bezprostřední finalizace AppDomain (protože aplikace spadla či se začala konfigurovat)
						if (_TargetAppDomain.IsFinalizingForUnload()) {
							_TargetAppDomain.DomainUnload -= TargetAppDomainUnload;
							_TargetAppDomain = null;
						}
					}
					catch (AppDomainUnloadedException) {
						//Just wait
						_TargetAppDomain = null;
					}

					if (_TargetAppDomain == null && Loop >= 5)
						throw new Exception("All attempts to get AppDomain failed.");
				}
				while (_TargetAppDomain == null) ;
			}
		}

		/// <summary>
		/// Příjem události unloadu AppDomain
		/// </summary>
		private void TargetAppDomainUnload(object sender, EventArgs e) {
			lock (_SyncRoot) {
				AppDomain UnloadedDomain = (AppDomain) sender;
				UnloadedDomain.DomainUnload -= TargetAppDomainUnload;

				lock (_StaticSyncRoot) {
					// The Id is recorded so that FindExistingAppDomain will not hand back this
					// dying domain while it still shows up in the enumeration.
					_UnloadedAppDomains.Add(UnloadedDomain.Id);
				}

				// Předání události unloadu dál (na UrlRewriteRouteHandler a další)
				OnAppDomainUnload();

				// Vymazání odkazu na dříve uvolněnou AppDomain
				_TargetAppDomain = null;
			}
		}

		/// <summary>
		/// Each subscriber is called separately. A subscriber living in an unloaded domain then
		/// cannot stop the others from being notified.
		/// </summary>
		private void OnAppDomainUnload() {
			if (AppDomainUnload != null) {
				Delegate[] Ds = AppDomainUnload.GetInvocationList();
				foreach (Delegate D in Ds)
					try {
						((EventHandler) D)(this, null);
					}
					catch (AppDomainUnloadedException) {
					}
			}
		}

		/// <summary>
		/// Provede operace k otevření a načtení cílové aplikace v její AppDomain. Vrátí AppDomain.
		/// Zajistí správnou návratovou hodnotu i v případě, že AppDomain spadla nebo právě probíhá její finalizace
		/// </summary>
		private AppDomain GetAppDomain() {
			// Nalezení / spuštění aplikace, nenalezena nebyla spuštena
			AppDomain TargetAppDomain = FindExistingAppDomain(false);
			if (TargetAppDomain == null) {
				// Nebyla nalezena existující AppDomain, stará spadla. Nastartujeme novou 
				StartApplication();
				// Passing true makes a failure throw instead of returning null, so a failed start
				// cannot loop back into another start.
				TargetAppDomain = FindExistingAppDomain(true); //Cyklus již nehrozí, protože pokud nenalezne aplikaci, vyhodí chybu
				if (TargetAppDomain == null)
					throw new Exception("AppDomain for application '" + _VirtualPath + "' not found!");
			}
			return TargetAppDomain;
		}

		/// <summary>
		/// Zajistí nalezení aplikační domény dle .NET 2.0-3.0, která díky bugu nemusela na cílovém serveru spadnout
		/// a není ve funkčním stavu.
		/// </summary>
		private AppDomain FindExistingAppDomain(bool ThrowExceptions) {
			// Provedeme kontrolu, zda cílová aplikace existuje
			string TargetAppVirtualPath = VirtualPathNormalizer.Normalize(VirtualPathNormalizer.Combine(HostingEnvironment.ApplicationID, _VirtualPath));
			// The application's physical path is taken from the manager's list and then matched
			// against BaseDirectory. A domain is picked by its directory, not by its ID.
			ApplicationInfo[] AppInfos = _AppManager.GetRunningApplications();
			bool TargetApplicationNotFound = true;
			for (int i = 0; i < AppInfos.Length; i++)
				if (VirtualPathNormalizer.Normalize(AppInfos[i].ID) == TargetAppVirtualPath) {
					// There is bug in IIS 6, because it does not unregister it when application fails and is uloaded
					// Therefore eauation to physical path is only way how to detect truly running instance
					_PhysicalPath = PathNormalizer.Normalize(AppInfos[i].PhysicalPath);
					TargetApplicationNotFound = false;
					break;
				}

			if (TargetApplicationNotFound) {
				if (ThrowExceptions)
					throw new Exception("Application '" + _VirtualPath + "' is not running!");
				else
					return null;
			}

			// Získáme seznam všech AppDomain a najdeme AppDomain, která ještě není uvolněna
			List<AppDomain> AppDomains = GetAppDomains();

			// Zrušíme ze seznamu UnloadedAppDomains ty domény
			// ID, které již neexistují
			lock (_StaticSyncRoot) {

				List<int> AppDomainIds = new List<int>(AppDomains.Count);
				for (int i = 0; i < AppDomains.Count; i++)
					AppDomainIds.Add(AppDomains[i].Id);

				// Ids of domains that no longer exist are dropped, so the list cannot grow without
				// bound and a reused Id is not blocked.
				for (int i = 0; i < _UnloadedAppDomains.Count; i++)
					if (!AppDomainIds.Contains(_UnloadedAppDomains[i])) {
						_UnloadedAppDomains.RemoveAt(i);
						i--;
					}
			} // lock (_StaticSyncRoot) {

			for (int i = 0; i < AppDomains.Count; i++) {
				if (_PhysicalPath == PathNormalizer.Normalize(AppDomains[i].BaseDirectory)) {
					//Hit, na AppDomain nacházející se v stejné fyzické cestě, tedy v stejné virt. cestě!

					try {
						//Nalezena AppDomain, která ještě neprošla finalizací
						//Ověříme, že právě neprobíhá, ani už jsme nezaznamenali
						lock (_StaticSyncRoot) {
							if (!_UnloadedAppDomains.Contains(AppDomains[i].Id) &&
								!AppDomains[i].IsFinalizingForUnload())
								return AppDomains[i];
						} // lock (_StaticSyncRoot) {
					}
					catch (AppDomainUnloadedException) {
						//Just wait
					}
				}
			} // for (int i = 0; i < AppDomains.Count; i++) {

			if (ThrowExceptions)
				throw new Exception("Cannot find AppDomain");
			else
				return null;
		} // private AppDomain FindExistingAppDomain(bool ThrowExceptions) {

		/// <summary>
		/// Starts the target application by sending an HTTP request for its start page to this
		/// server's own local address. The site is chosen by the original Host header with any port
		/// removed.
		/// </summary>
		private void StartApplication() {

			string Host = HttpContext.Current.Request.Headers["Host"];
			if (Host.IndexOf(":") >= 0)
				Host = Host.Substring(0, Host.IndexOf(":"));

			//Spojení se navazuje vždy na lokální adresu tohoto serveru, název webu se předává v hlavičce Host
			string LocalAddress = HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];

			UriBuilder StartApplicationUrlBuilder = new UriBuilder(
				"http",
				LocalAddress,
				(!HttpContext.Current.Request.IsSecureConnection) ? HttpContext.Current.Request.Url.Port : 80,   //If SSL is used we have to use non-SSL port
				VirtualPathUtility.Combine(VirtualPathUtility.AppendTrailingSlash(_VirtualPath), START_URL)
			);

			HttpWebRequest StartupRequest = (HttpWebRequest)HttpWebRequest.Create(StartApplicationUrlBuilder.Uri);
			StartupRequest.Host = Host;
			StartupRequest.Headers["AppDomainActivationRequest"] = "1"; //Řeknu aplikaci, že jde o požadavek na aktivaci a ona pak nebude provádět přesměrování (301/302/307) (na doménu se www, atd.)
			StartupRequest.Timeout = 5*60*1000; //5 minut

			//Pokud certifikát serveru nesouhlasí s použitým názvem hostitele, nechceme z toho chybu v informaci o AppDomain
			RemoteCertificateValidationCallback StartupCallback = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
				if (sender != StartupRequest)
					return sslPolicyErrors == SslPolicyErrors.None;
				return OnValidateCertificate(sender, certificate, chain, sslPolicyErrors);
			};
			ServicePointManager.ServerCertificateValidationCallback += StartupCallback;

			try {
				try {
					using (HttpWebResponse Response = (HttpWebResponse) StartupRequest.GetResponse()) {
						if (Response.StatusCode != HttpStatusCode.OK) {
							string StartupResult = ResponseToString(Response);
							if (!string.IsNullOrEmpty(StartupResult)) {
								// When the startup page returns a body, that body is sent to the
								// current client and the response is ended instead of throwing.
								HttpContext.Current.Response.Write(StartupResult);
								HttpContext.Current.Response.End();
							}
							else
								throw new Exception("Startup of application '" + _VirtualPath + "' failed. Status code=" + Response.StatusCode);
						}
					}
				}
				catch (WebException WEx) {
					string StartupResult = ResponseToString(WEx.Response);
					if (!string.IsNullOrEmpty(StartupResult)) {
						HttpContext.Current.Response.Write(StartupResult);
						HttpContext.Current.Response.End();
					}
					else
						throw new Exception("Startup of application '" + _VirtualPath + "' failed. Status code=" + WEx.Status + ", Exception=" + WEx.ToString());
				}
				catch (Exception Ex) {
					throw new Exception("Startup of application '" + _VirtualPath + "' failed. Exception=" + Ex.ToString());
				}
			}
			finally {
				ServicePointManager.ServerCertificateValidationCallback -= StartupCallback;
			}
		}


		/// <summary>
		/// Zajistí úspěšné navázání HTTPS komunikace i v případě, že se HTTPS použije na IP adrese modulu namísto 127.0.0.1
		/// (toleruje se pouze nesoulad názvu hostitele v certifikátu)
		/// </summary>
		private static bool OnValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
			// Accepts a certificate whose only problem is a host name mismatch. Any other policy
			// error, alone or together with the mismatch, is rejected.
			return (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.None;
		}

		/// <summary>
		/// Převede odpověď na textový řetězec pokud je to možné nebo vrátí prázdný string
		/// </summary>
		private string ResponseToString( System.Net.WebResponse Response ) {
			// Returns the empty string for a null response or any read failure, so callers only
			// have to check IsNullOrEmpty.
			if (Response == null)
				return string.Empty;

			try {
				using (StreamReader Reader = new StreamReader(Response.GetResponseStream()))
					return Reader.ReadToEnd();
			}
			catch {
				return string.Empty;
			}
		}


		#region AppDomainEnumeration

		/// <summary>
		/// Enumerates AppDomains in the current process.
		/// </summary>
		/// NOTE: Unfortunately we can't currently filter for Win32 specific errors (e.g. unmanaged code).
		/// Therefore any expected error is ignored, and we simply stop looking. If you are debugging
		/// a scenario where extensions don't load correctly, it may be helpful to attach -and- break
		/// on Win32 exceptions in order to see the inner failure.
		/// <returns>All AppDomains currently loaded in our process.</returns>
		internal static List<AppDomain> GetAppDomains() {

			// Fire CLR host interop assembly
			mscoree.CorRuntimeHost host = new mscoree.CorRuntimeHost();
			try {
				// Enumerate all AppDomains
				IntPtr enumHandle = IntPtr.Zero;
				host.EnumDomains(out enumHandle);
				try {
					List<AppDomain> appDomains = new List<AppDomain>();
					object appDomain = null;
					host.NextDomain(enumHandle, out appDomain);
					while (appDomain != null) {
						appDomains.Add((AppDomain) appDomain);
						host.NextDomain(enumHandle, out appDomain);
					}
					return appDomains;	// Success!
				}
				finally {
					host.CloseEnum(enumHandle);
				}
			}
			finally {
				// Release RCW
				Marshal.ReleaseComObject(host);
			}
		}

		#endregion		
	}
}
