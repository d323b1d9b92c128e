/*
 * Bundles the shop services a module processor is given into one object and forwards module errors
 * to the shop manager. Every value is set once in a constructor and exposed through getters only.
 * The six-argument constructor leaves the statistics logger null; the seven-argument one chains to
 * it and then stores the logger.
 */
using System;
using System.Web.SessionState;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// What the shop hands to a module processor: database, log, cache, business core, session
	/// and the shop manager.
	/// </summary>
	public class InShopModuleInfrastructure
	{
		private DBEngine dbEngine;
		private LogObject logObject;
		private CacheManager cacheManager;
		private BusinessCore businessCore;
		private HttpSessionState frontEndSession;
		private IBaseShopManager baseShopManager;
		/// <summary>
		/// Null unless the seven-argument constructor was used, so readers of StatLogger must allow
		/// for null.
		/// </summary>
		private Quaretix.InShop.Modules.StatLog.Logger statLogger;

		public InShopModuleInfrastructure(DBEngine dbEngine, LogObject logObject, CacheManager cacheManager,
			BusinessCore businessCore, HttpSessionState frontEndSession, IBaseShopManager baseShopManager)
		{
			this.dbEngine = dbEngine;
			this.logObject = logObject;
			this.cacheManager = cacheManager;
			this.businessCore = businessCore;
			this.frontEndSession = frontEndSession;
			this.baseShopManager = baseShopManager;
		}

		public InShopModuleInfrastructure(DBEngine dbEngine, LogObject logObject, CacheManager cacheManager,
			BusinessCore businessCore, HttpSessionState frontEndSession, IBaseShopManager baseShopManager,
			Quaretix.InShop.Modules.StatLog.Logger statLogger)
			: this(dbEngine, logObject, cacheManager, businessCore, frontEndSession, baseShopManager)
		{
			// Runs after the chained constructor has set the other six services.
			this.statLogger = statLogger;
		}

		public DBEngine DBEngine
		{
			get { return dbEngine; }
		}

		public LogObject LogObject
		{
			get { return logObject; }
		}

		public CacheManager CacheManager
		{
			get { return cacheManager; }
		}

		public BusinessCore BusinessCore
		{
			get { return businessCore; }
		}

		public HttpSessionState FrontEndSession
		{
			get { return frontEndSession; }
		}

		public IBaseShopManager BaseShopManager
		{
			get { return baseShopManager; }
		}

		public Quaretix.InShop.Modules.StatLog.Logger StatLogger
		{
			get { return statLogger; }
		}

		/// <summary>
		/// Errors go to the shop manager's error list; without a shop manager they are dropped.
		/// </summary>
		public void SetLastError(Exception e)
		{
			if (baseShopManager != null)
				baseShopManager.SetLastError(e);
		}

		/// <summary>
		/// The exception is wrapped together with the user message in an Error before being passed
		/// on; as with the other overload, nothing happens when there is no shop manager.
		/// </summary>
		public void SetLastError(Exception e, string userMessage)
		{
			if (baseShopManager != null)
				baseShopManager.SetLastError(new Error(e, userMessage));
		}
	}
}
