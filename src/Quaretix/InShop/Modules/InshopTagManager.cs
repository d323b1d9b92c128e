/*
 * Loads a tag assembly from disk and records it in the module tables inside one database
 * transaction. The rows for that file name are deleted, a module row and a single tag processor
 * row are inserted, and then one tag row is added for each public, concrete InShopBaseTagProvider
 * subclass. The tag name is the type's short name, and precompilability depends on
 * IInShopPrecompilableTag. An exception inside the transaction rolls it back and is then reported
 * to the shop manager together with any load failure, and the method returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Registers the tag controls (InShopBaseTagProvider descendants) of an assembly in the module
	/// tables, so the shop finds them by tag name.
	/// </summary>
	public class InshopTagManager
	{
		private readonly DBEngine dbEngine;
		private readonly CacheManager cacheManager;
		private readonly LogObject logObject;
		private readonly ConfigManager configManager;
		private readonly BusinessCore businessCore;
		private readonly InshopSessionState frontEndSession;
		private readonly IBaseShopManager shopManager;

		public InshopTagManager(DBEngine dbEngine, CacheManager cacheManager, LogObject logObject, ConfigManager configManager,
			BusinessCore businessCore, InshopSessionState frontEndSession, IBaseShopManager shopManager)
		{
			this.dbEngine = dbEngine;
			this.cacheManager = cacheManager;
			this.logObject = logObject;
			this.configManager = configManager;
			this.businessCore = businessCore;
			this.frontEndSession = frontEndSession;
			this.shopManager = shopManager;
		}

		/// <summary>
		/// The assembly is registered as a module with one tag processor; an earlier registration
		/// of the same file is replaced. Errors go to the shop manager and give false.
		/// </summary>
		public bool RegisterTag(string tagAssemblyFileName)
		{
			try
			{
				Assembly assembly = Assembly.LoadFrom(tagAssemblyFileName);
				AssemblyName name = assembly.GetName();
				// Only the bare file name reaches the database, so the delete matches an earlier
				// registration of the same file even when it was loaded from another folder.
				string fileName = Path.GetFileName(tagAssemblyFileName);

				// The assembly is loaded before the transaction starts, so a file that cannot be
				// loaded fails without any database call.
				dbEngine.BeginTransaction();
				try
				{
					dbEngine.ExecuteSP("SMA_InShopModule_Delete", fileName);
					int moduleId = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModule_Insert",
						new SqlParameter("@strModuleName", name.Name),
						new SqlParameter("@strModuleFileName", fileName),
						new SqlParameter("@strModuleDescription", string.Empty),
						new SqlParameter("@intModuleMajorVersion", name.Version.Major),
						new SqlParameter("@intModuleMinorVersion", name.Version.Minor),
						new SqlParameter("@strAuthor", string.Empty),
						new SqlParameter("@strCompany", string.Empty),
						new SqlParameter("@strCopyright", string.Empty),
						new SqlParameter("@strActivationKey", string.Empty)));
					// The class name stored is the base provider's full name, not a concrete type,
					// so this one processor row stands for all tags of the assembly.
					int tagProcessorId = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTagProcessor_Insert",
						new SqlParameter("@intModuleID", moduleId),
						new SqlParameter("@strClassName", typeof(InShopBaseTagProvider).FullName)));

					foreach (Type type in assembly.GetTypes())
					{
						// IsSubclassOf accepts indirect descendants too, while IsPublic is false
						// for nested types, so a nested tag provider is skipped even when it is
						// declared public.
						if (!type.IsPublic || type.IsAbstract || !type.IsSubclassOf(typeof(InShopBaseTagProvider)))
							continue;
						// A provider implementing IInShopPrecompilableTag is stored with 1
						// (PreCompilablePage); any other provider is stored with 0.
						InShopModulePrecompilableType precompilable = typeof(IInShopPrecompilableTag).IsAssignableFrom(type)
							? InShopModulePrecompilableType.PreCompilablePage : InShopModulePrecompilableType.PreCompilableNone;
						// The scalar result is not used, and every tag is stored with type 0,
						// meaning it is processed through ProcessTag.
						dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTag_Insert",
							new SqlParameter("@intTagProcessorID", tagProcessorId),
							new SqlParameter("@strTagName", type.Name),
							new SqlParameter("@strTagDescription", string.Empty),
							new SqlParameter("@intTagType", (int)InShopModuleTagType.NotSpecified),
							new SqlParameter("@intPrecompilableType", (int)precompilable));
					}
					dbEngine.CommitTransaction();
				}
				catch
				{
					// A failure from GetTypes or any insert undoes the delete as well, so the
					// previous registration survives; rethrowing lets the outer handler report the
					// error.
					dbEngine.RollbackTransaction();
					throw;
				}
				// An assembly with no matching provider types still commits its module and
				// processor rows, with no tag rows.
				return true;
			}
			catch (Exception e)
			{
				shopManager.SetLastError(e);
				return false;
			}
		}
	}
}
