/*
 * Describes each configured micromodule and decides whether it runs in this application domain or
 * in another one. CreateFromConfig copies the name, enabled flag and preconditions from a
 * configuration element. It then either creates the module directly or wraps it in a proxy when
 * the element names a different application. In the other domain, a remotable target object
 * creates the real module and forwards Init and ProcessRequest to it, passing the request context
 * as a serialized string in both directions. The target's lease is extended on each call and held
 * by a shared sponsor until Dispose unregisters it.
 */
using System;
using System.Web;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;
using System.Configuration;
using System.Web.Hosting;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline {
	internal sealed class MicromoduleInfo {
		public Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules.IMicromodule Instance;
		public string Name;
		public bool Enabled;
		public bool UrlProcessingDisabled;
		public PreconditionsInfo Preconditions;

		public bool RunInAnotherAppDomain;

		public bool IsShared;

		/// <summary>
		/// Původní konfigurační data, z kterého byla tato struktura vytvořena
		/// </summary>
		public MicromoduleConfigurationElement Configuration;

		public MicromoduleInfo() {
			//Nothing to do
		}

		public static MicromoduleInfo CreateFromConfig(MicromoduleConfigurationElement MicromoduleConfig) {
			MicromoduleInfo Result = new MicromoduleInfo();
			
			Result.Name = MicromoduleConfig.Name;
			Result.Configuration = MicromoduleConfig;

			Result.Enabled = MicromoduleConfig.Enabled;
			Result.Preconditions = new PreconditionsInfo(MicromoduleConfig.PreConditions);

			// A null or empty Application, or one equal to this application's virtual path after
			// normalization, means the module is created here. Any other value gets a proxy bound
			// to that application.
			if (IsCurrentApplication(MicromoduleConfig.Application)) {
				Result.RunInAnotherAppDomain = false;
				Result.Instance = MicromoduleInstantiator.CreateMicromoduleInstance(MicromoduleConfig.Assembly, MicromoduleConfig.Type, MicromoduleConfig.ConfigurationProperties);
			} else {
				Result.RunInAnotherAppDomain = true;
				Result.Instance = new Micromodules.MicromoduleAppDomainProxy(MicromoduleConfig.Application, MicromoduleConfig.Assembly, MicromoduleConfig.Type, MicromoduleConfig.ConfigurationProperties);
			}

			return Result;
		}

		private static bool IsCurrentApplication(string Application) {
			if (string.IsNullOrEmpty(Application))
				return true;

			return VirtualPathNormalizer.Normalize(Application) == VirtualPathNormalizer.Normalize(HttpRuntime.AppDomainAppVirtualPath);
		}
	}

	/// <summary>
	/// Připojenou AppDomain hostující instanci modulu
	/// </summary>
	internal class MicromoduleAppDomainProxyTarget: MarshalByRefObject, IDisposable {

		private static readonly TimeSpan RENEW_ON_CALL_TIME = TimeSpan.FromMinutes(10);
		private static readonly TimeSpan INITIAL_LEASE_TIME = TimeSpan.FromMinutes(30);
		
		private Micromodules.IMicromodule _TargetMicromodule;

		/// <summary>
		/// Pomocné proměnné pro detekci, zda byl již tento objekt zlikvidován
		/// </summary>
		private bool disposed = false;

		public MicromoduleAppDomainProxyTarget(string AssemblyName, string TypeName, ConfigurationParametersConfig ConfigurationProperties) {
			_TargetMicromodule = MicromoduleInstantiator.CreateMicromoduleInstance(AssemblyName, TypeName, ConfigurationProperties);
		}

		/// <summary>
		/// Remoting calls this when the object is marshaled. Each call pushes expiry out to at
		/// least ten minutes, the first lease lasts thirty, and the registered sponsor is asked
		/// before the lease ends.
		/// </summary>
		public override object InitializeLifetimeService() {
			ILease lease = (ILease)base.InitializeLifetimeService();
			lease.RenewOnCallTime = RENEW_ON_CALL_TIME;
			lease.InitialLeaseTime = INITIAL_LEASE_TIME;
			lease.Register(MicromoduleAppDomainProxyTargetSponsor.Instance);
			return lease;
		}
	
		#region Vlastní sponzor objektu MicromoduleAppDomainProxyTarget

		private class MicromoduleAppDomainProxyTargetSponsor : ISponsor {
			private MicromoduleAppDomainProxyTargetSponsor() {
			}

			static readonly TimeSpan SPONSORSHIP_RENEWVAL_TIME = TimeSpan.FromMinutes(10);

			/// <summary>
			/// Each time the lease is about to expire, the sponsor extends it by ten minutes, so
			/// the target stays alive while registered, until Dispose unregisters it.
			/// </summary>
			public TimeSpan Renewal(ILease lease) {
				return SPONSORSHIP_RENEWVAL_TIME;
			}

			public static readonly ISponsor Instance = new MicromoduleAppDomainProxyTargetSponsor();   
		}

		#endregion

		#region Invokovatelné metody ve 2. AppDomain

		public bool IsThreadSafe {
			get {
				return _TargetMicromodule.IsThreadSafe;
			}
		}

		/// <summary>
		/// Zavolá Init cílového modulu.
		/// </summary>
		/// <param name="AppVirtualPath">Jako výchozí hodnota je použita DefaultAppId
		/// (virtuální cesta aplikací, ve které je modul spuštěn)</param>
		/// <returns></returns>
		public bool Init(string AppVirtualPath) {
			return _TargetMicromodule.Init(AppVirtualPath);
		}

		/// <summary>
		/// Zavolá ProcessRequest cílového modulu.
		/// </summary>
		/// <param name="ContextData">Serializovaný MicroContext</param>
		/// <returns>Serializovaný MicroContext po zpracování modulem</returns>
		public string ProcessRequest(string ContextData) {
			// The context crosses the domain boundary only as the SerializeToString string. Fields
			// it leaves out, such as accept types, HTTPSRequired and parsed query items, arrive
			// empty here, and only serialized fields return.
			MicroContext Context = new MicroContext();
			Context.DeserializeFromString(ContextData);
			_TargetMicromodule.ProcessRequest(Context);
			return Context.SerializeToString();
		}
		#endregion
		/// <summary>
		/// Metoda pro uvolnění zdrojů.
		/// </summary>
		/// <param name="disposing">True pokud se volá z kódu.</param>
		public void Dispose(bool disposing) {

			// The flag makes a repeated Dispose do nothing, so the sponsor is unregistered and the
			// module disposed at most once.
			if (!disposed) {

				//Odregistrujeme sponzora
				ILease lease = (ILease)RemotingServices.GetLifetimeService(this);
				lease.Unregister(MicromoduleAppDomainProxyTargetSponsor.Instance);

				IDisposable DisposableMicromodule = _TargetMicromodule as IDisposable;
				if(DisposableMicromodule != null) 
					DisposableMicromodule.Dispose();
				
				disposed = true;
			}
		}

		public void Dispose() {
			Dispose(true);
		}
	}
}
