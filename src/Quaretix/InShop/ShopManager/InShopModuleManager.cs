/*
 * Loads plug-in module assemblies on demand and routes template tags, actions and events to the
 * processor classes they export, driven by a database registry of modules, tags, actions,
 * parameters and event interfaces. Tag and action metadata comes from stored procedures and is
 * held in the cache manager for one day, while created processor instances live in containers
 * owned by each manager instance. Before a processor runs, each call checks the enabled flag and
 * tag type, fills missing parameters from stored defaults and reconciles value types; tag results
 * are then escaped for JSON output when the shop asks for it. Events are resolved by interface
 * name, ordered by a priority attribute, invoked through reflection and merged into one total
 * result. RegisterModules rebuilds the registry by scanning the modules folder, reflecting over
 * each DLL and inserting rows inside a transaction, then re-registers modules that depend on the
 * one just written.
 */
#region "Import"

using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.StatLog;

using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.Caching;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

#endregion

namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Each instance owns its own tag and action processor containers, tag-info memo and event
	/// lookup table, so a processor instance is reused only within one manager; the container of
	/// loaded assemblies may be shared across instances through application state.
	/// </summary>
	public class InShopModuleManager
	{
		#region "InShopModuleInfo"
		/// <summary>
		/// Pairs a registry module ID with the path its DLL was loaded from and the loaded
		/// assembly; the path is the application path, the configured modules folder and the
		/// registry file name combined, not the bare registry file name.
		/// </summary>
		internal class InShopModuleInfo
		{
			private int moduleID;
			public int ModuleID
			{
				get
				{
					return moduleID;
				}
				set
				{
					moduleID = value;
				}
			}

			private string moduleName;
			public string ModuleName
			{
				get
				{
					return moduleName;
				}
				set
				{
					moduleName = value;
				}
			}

			private string moduleFileName;
			public string ModuleFileName
			{
				get
				{
					return moduleFileName;
				}
				set
				{
					moduleFileName = value;
				}
			}

			private Assembly assemblyInstance;
			public Assembly AssemblyInstance
			{
				get
				{
					return assemblyInstance;
				}
				set
				{
					assemblyInstance = value;
				}
			}
		}
		#endregion

		#region "InShopModuleContainer"
		/// <summary>
		/// Add and both lookups lock on the container itself, but the Modules property hands out
		/// the list directly and reads through it take no lock.
		/// </summary>
		internal class InShopModuleContainer
		{
			public void Add(InShopModuleInfo mInfo)
			{
				lock (this)
				{
					modules.Add(mInfo);
				}
			}

			/// <summary>
			/// Entries are only ever added here, so an assembly stays in the list for as long as
			/// the container lives.
			/// </summary>
			List<InShopModuleInfo> modules = new List<InShopModuleInfo>();
			public List<InShopModuleInfo> Modules
			{
				get
				{
					return modules;
				}
			}

			/// <summary>
			/// Linear search that skips null entries and returns the first entry with the given ID,
			/// or null when there is none.
			/// </summary>
			public InShopModuleInfo GetModuleByID(int moduleID)
			{
				lock (this)
				{
					InShopModuleInfo mInfo = null;
					for (int i = 0; i < modules.Count; i++)
					{
						InShopModuleInfo tempInfo = modules[i];
						if ((tempInfo != null) && (tempInfo.ModuleID == moduleID))
						{
							mInfo = tempInfo;
							break;
						}
					}
					return mInfo;
				}
			}

			/// <summary>
			/// Matching ignores case and tries, per entry, an exact match, an exact match with
			/// ".dll" appended, and then a suffix match. Example: a stored
			/// "C:\site\Modules\Cart.dll" and the argument "cart" fail both exact tests but match
			/// by suffix on "cart.dll". The argument must not be null because ToLower is called on
			/// it.
			/// </summary>
			public InShopModuleInfo GetModuleByFileName(string moduleFileName)
			{
				lock (this)
				{
					InShopModuleInfo mInfo = null;
					foreach (InShopModuleInfo tmpInfo in modules)
					{
						// Entries with a null or empty file name are skipped, so they can never
						// match.
						if (!string.IsNullOrEmpty(tmpInfo.ModuleFileName))
						{
							// The exact and suffix tests are applied to one entry at a time, so an
							// earlier entry matching only by suffix wins over a later entry that
							// matches exactly.
							if ((tmpInfo.ModuleFileName.ToLower().CompareTo(moduleFileName.ToLower()) == 0) ||
								tmpInfo.ModuleFileName.ToLower().CompareTo(moduleFileName.ToLower() + ".dll") == 0)
							{
								mInfo = tmpInfo;
								break;
							}
							else
							{
								if (tmpInfo.ModuleFileName.ToLower().EndsWith(moduleFileName.ToLower()) ||
									tmpInfo.ModuleFileName.ToLower().EndsWith(moduleFileName.ToLower() + ".dll"))
								{
									mInfo = tmpInfo;
									break;
								}
							}
						}
					}
					return mInfo;
				}
			}
		}
		#endregion

		#region "InShopTagProcessorContainer"
		/// <summary>
		/// Plain list of created tag processors belonging to one manager instance; lookups walk the
		/// list in insertion order.
		/// </summary>
		internal class InShopTagProcessorContainer
		{
			private List<InShopTagProcessorInfo> tagProcessors = new List<InShopTagProcessorInfo>();
			public List<InShopTagProcessorInfo> TagProcessors
			{
				get
				{
					return tagProcessors;
				}
			}

			/// <summary>
			/// Returns the first processor whose ID matches, or null; the caller creates and adds a
			/// processor on null.
			/// </summary>
			public InShopTagProcessorInfo GetTagProcessorByID(int tagProcessorID)
			{
				InShopTagProcessorInfo tagProcInfo = null;
				foreach (InShopTagProcessorInfo tmpInfo in tagProcessors)
				{
					if (tmpInfo.TagProcessorID == tagProcessorID)
					{
						tagProcInfo = tmpInfo;
						break;
					}
				}
				return tagProcInfo;
			}
		}
		#endregion

		#region "InShopTagProcessorInfo"
		/// <summary>
		/// Holds one created processor keyed by its registry tag processor ID, so every tag served
		/// by the same processor class shares one instance per manager.
		/// </summary>
		internal class InShopTagProcessorInfo
		{
			private int tagProcessorID;

			private IInShopModuleTagProcessor tagProcessorInstance;
			public InShopTagProcessorInfo()
			{
			}

			public InShopTagProcessorInfo(int tagProcessorID, IInShopModuleTagProcessor tagProcessorInstance)
			{
				this.tagProcessorID = tagProcessorID;
				this.tagProcessorInstance = tagProcessorInstance;
			}

			public int TagProcessorID
			{
				get
				{
					return tagProcessorID;
				}
				set
				{
					tagProcessorID = value;
				}
			}

			public IInShopModuleTagProcessor TagProcessorInstance
			{
				get
				{
					return tagProcessorInstance;
				}
				set
				{
					tagProcessorInstance = value;
				}
			}
		}
		#endregion

		#region "InShopTagInfo"
		/// <summary>
		/// One registry tag row with its parameter definitions, built by GetTagInfo or
		/// GetTagPreCompilableType. TagType is compared with InShopModuleTagType values and
		/// PreCompilableType is converted to InShopModulePrecompilableType.
		/// </summary>
		internal class InShopTagInfo
		{
			private int tagID;

			private int tagProcessorID;

			private int moduleID;

			private string moduleFileName;

			private string className;

			private string tagName;

			private int tagType;

			private bool enabled;

			private int precompilableType;

			private List<InShopTagParameterInfo> tagParameters;

			/// <summary>
			/// Memo for GetDefaultParameter; null means "not computed yet", so a tag with none of
			/// the known parameter names repeats the search on every call.
			/// </summary>
			private string _defaultParameter = null;

			public int TagID
			{
				get
				{
					return tagID;
				}
				set
				{
					tagID = value;
				}
			}

			public int TagProcessorID
			{
				get
				{
					return tagProcessorID;
				}
				set
				{
					tagProcessorID = value;
				}
			}

			public int ModuleID
			{
				get
				{
					return moduleID;
				}
				set
				{
					moduleID = value;
				}
			}

			public string ModuleFileName
			{
				get
				{
					return moduleFileName;
				}
				set
				{
					moduleFileName = value;
				}
			}

			public string ClassName
			{
				get
				{
					return className;
				}
				set
				{
					className = value;
				}
			}

			public string TagName
			{
				get
				{
					return tagName;
				}
				set
				{
					tagName = value;
				}
			}

			public int TagType
			{
				get
				{
					return tagType;
				}
				set
				{
					tagType = value;
				}
			}

			public bool Enabled
			{
				get
				{
					return enabled;
				}
				set
				{
					enabled = value;
				}
			}

			public int PreCompilableType
			{
				get
				{
					return precompilableType;
				}
				set
				{
					precompilableType = value;
				}
			}

			public List<InShopTagParameterInfo> TagParameters
			{
				get
				{
					return tagParameters;
				}
				set
				{
					tagParameters = value;
				}
			}

			/// <summary>
			/// Case-insensitive lookup by parameter name that returns the first definition found,
			/// or null.
			/// </summary>
			private InShopTagParameterInfo GetTagParameter(string name)
			{
				foreach (InShopTagParameterInfo pinfo in tagParameters)
				{
					if (String.Compare(pinfo.ParamName, name, true) == 0)
						return pinfo;
				}
				return null;
			}

			/// <summary>
			/// The order of the names array decides the winner, not the order of the tag's
			/// parameters. Example: with parameters "Value" and "Name", the names list puts "name"
			/// before "value", so Name is returned.
			/// </summary>
			private InShopTagParameterInfo GetFirstTagParameter(string[] names)
			{
				foreach (string name in names)
				{
					foreach (InShopTagParameterInfo pinfo in tagParameters)
					{
						if (String.Compare(pinfo.ParamName, name, true) == 0)
							return pinfo;
					}
				}
				return null;
			}

			/// <summary>
			/// A tag named "config" in any case always answers "config" whatever its parameters;
			/// any other tag answers the name of its first parameter found from the fixed list,
			/// keeping the registry's casing, or null.
			/// </summary>
			internal string GetDefaultParameter()
			{
				if (_defaultParameter != null)
					return _defaultParameter;

				string paramName = null;
				// condition is able to process static property
				if (tagName.ToLower() == "config")
				{
					_defaultParameter = "config";
					return _defaultParameter;
				}

				// Lookup priority follows this array from left to right; reordering it changes
				// which parameter becomes the default for tags that have several of these names.
				string[] names = new string[] { "property", "name", "key", "textid", "value", "propertyname" };
				InShopTagParameterInfo p = GetFirstTagParameter(names);
				if (p != null)
					paramName = p.ParamName;

				_defaultParameter = paramName;
				return paramName;
			}
		}
		#endregion

		#region "InShopTagParameterInfo"
		/// <summary>
		/// ParamType is resolved from the type name stored in the registry and DefaultValue is
		/// converted to it; the ProcessTag and GetCollection paths compare supplied values against
		/// the runtime type of DefaultValue, not against ParamType.
		/// </summary>
		internal class InShopTagParameterInfo
		{
			private int paramID;

			private string paramName;

			private Type paramType;

			private object defaultValue;

			private bool required;

			public int ParamID
			{
				get
				{
					return paramID;
				}
				set
				{
					paramID = value;
				}
			}

			public string ParamName
			{
				get
				{
					return paramName;
				}
				set
				{
					paramName = value;
				}
			}

			public Type ParamType
			{
				get
				{
					return paramType;
				}
				set
				{
					paramType = value;
				}
			}

			public object DefaultValue
			{
				get
				{
					return defaultValue;
				}
				set
				{
					defaultValue = value;
				}
			}

			public bool Required
			{
				get
				{
					return required;
				}
				set
				{
					required = value;
				}
			}
		}
		#endregion

		#region "InShopActionProcessorContainer"
		/// <summary>
		/// Plain list of created action processors belonging to one manager instance; actions and
		/// event handlers share it, both keyed by action processor ID.
		/// </summary>
		internal class InShopActionProcessorContainer
		{
			private List<InShopActionProcessorInfo> actionProcessors = new List<InShopActionProcessorInfo>();

			public List<InShopActionProcessorInfo> ActionProcessors
			{
				get
				{
					return actionProcessors;
				}
			}

			public InShopActionProcessorInfo GetActionProcessorByID(int actionProcessorID)
			{
				InShopActionProcessorInfo actionProcInfo = null;
				foreach (InShopActionProcessorInfo tmpInfo in actionProcessors)
				{
					if (tmpInfo.ActionProcessorID == actionProcessorID)
					{
						actionProcInfo = tmpInfo;
						break;
					}
				}
				return actionProcInfo;
			}
		}
		#endregion

		#region "InShopActionProcessorInfo"
		/// <summary>
		/// Holds one created action processor keyed by its registry ID, so every action and event
		/// handled by the same class shares one instance per manager.
		/// </summary>
		internal class InShopActionProcessorInfo
		{
			private int actionProcessorID;

			private IInShopModuleActionProcessor actionProcessorInstance;
			public InShopActionProcessorInfo()
			{
			}

			public InShopActionProcessorInfo(int actionProcessorID, IInShopModuleActionProcessor actionProcessorInstance)
			{
				this.actionProcessorID = actionProcessorID;
				this.actionProcessorInstance = actionProcessorInstance;
			}

			public int ActionProcessorID
			{
				get
				{
					return actionProcessorID;
				}
				set
				{
					actionProcessorID = value;
				}
			}

			public IInShopModuleActionProcessor ActionProcessorInstance
			{
				get
				{
					return actionProcessorInstance;
				}
				set
				{
					actionProcessorInstance = value;
				}
			}

		}
		#endregion

		#region "InShopEventInfo"
		/// <summary>
		/// One row of the event-processor lookup: the action processor registered for an event
		/// interface and the module file to load it from.
		/// </summary>
		internal class InShopEventInfo
		{
			private int actionProcessorID;
			private int moduleID;
			private string moduleFileName;
			private string className;

			public int ActionProcessorID
			{
				get
				{
					return actionProcessorID;
				}
				set
				{
					actionProcessorID = value;
				}
			}
			public int ModuleID
			{
				get
				{
					return moduleID;
				}
				set
				{
					moduleID = value;
				}
			}
			public string ModuleFileName
			{
				get
				{
					return moduleFileName;
				}
				set
				{
					moduleFileName = value;
				}
			}
			public string ClassName
			{
				get
				{
					return className;
				}
				set
				{
					className = value;
				}
			}
		}
		#endregion

		#region "InShopActionInfo"
		/// <summary>
		/// One registry action row with its parameter definitions, built by GetActionInfo and
		/// cached under the lower-case action name.
		/// </summary>
		internal class InShopActionInfo
		{
			private int actionID;

			private int actionProcessorID;

			private int moduleID;

			private string moduleFileName;

			private string className;

			private string actionName;

			private bool enabled;

			private List<InShopActionParameterInfo> actionParameters;
			public int ActionID
			{
				get
				{
					return actionID;
				}
				set
				{
					actionID = value;
				}
			}

			public int ActionProcessorID
			{
				get
				{
					return actionProcessorID;
				}
				set
				{
					actionProcessorID = value;
				}
			}

			public int ModuleID
			{
				get
				{
					return moduleID;
				}
				set
				{
					moduleID = value;
				}
			}

			public string ModuleFileName
			{
				get
				{
					return moduleFileName;
				}
				set
				{
					moduleFileName = value;
				}
			}

			public string ClassName
			{
				get
				{
					return className;
				}
				set
				{
					className = value;
				}
			}

			public string ActionName
			{
				get
				{
					return actionName;
				}
				set
				{
					actionName = value;
				}
			}

			public bool Enabled
			{
				get
				{
					return enabled;
				}
				set
				{
					enabled = value;
				}
			}

			public List<InShopActionParameterInfo> ActionParameters
			{
				get
				{
					return actionParameters;
				}
				set
				{
					actionParameters = value;
				}
			}
		}
		#endregion

		#region "InShopActionParameterInfo"
		/// <summary>
		/// ProcessAction converts supplied values to the runtime type of DefaultValue; the stored
		/// ParamType only drives how the default itself was converted.
		/// </summary>
		internal class InShopActionParameterInfo
		{
			private int paramID;

			private string paramName;

			private Type paramType;

			private object defaultValue;

			private bool required;

			public int ParamID
			{
				get
				{
					return paramID;
				}
				set
				{
					paramID = value;
				}
			}

			public string ParamName
			{
				get
				{
					return paramName;
				}
				set
				{
					paramName = value;
				}
			}

			public Type ParamType
			{
				get
				{
					return paramType;
				}
				set
				{
					paramType = value;
				}
			}

			public object DefaultValue
			{
				get
				{
					return defaultValue;
				}
				set
				{
					defaultValue = value;
				}
			}

			public bool Required
			{
				get
				{
					return required;
				}
				set
				{
					required = value;
				}
			}
		}
		#endregion

		private readonly DBEngine dbEngine;

		private readonly CacheManager cacheManager;

		private readonly LogObject logObject;

		private readonly ConfigManager configManager;

		private readonly BusinessCore businessCore;

		/// <summary>
		/// May be the same object for every manager in the application, because the constructor
		/// takes it from application state when an HTTP context exists.
		/// </summary>
		private InShopModuleContainer inshopModuleContainer;

		private InShopTagProcessorContainer inshopTagProcessorContainer;

		private InShopActionProcessorContainer inshopActionProcessorContainer;

		private readonly InshopSessionState frontEndSession;

		private readonly IBaseShopManager shopManager;

		private readonly Modules.StatLog.Logger statLogger;

		/// <summary>
		/// Per-instance memo keyed by lower-case tag name and checked before the cache manager;
		/// nothing removes entries, so a tag already looked up on this instance keeps its metadata
		/// even after SetTagState clears the shared cache.
		/// </summary>
		private Dictionary<string, InShopTagInfo> _tagInfos = new Dictionary<string, InShopTagInfo>();

		/// <summary>
		/// Created on first event lookup and keyed by upper-case interface name; every list read,
		/// empty ones included, stays for the life of the instance.
		/// </summary>
		private Dictionary<string, List<InShopEventInfo>> eventProcessorInfosTable;

		/// <summary>
		/// Lower-case file names of modules whose registration is in progress on this instance,
		/// used to break cycles when dependents are re-registered recursively.
		/// </summary>
		private readonly List<string> registeringModules = new List<string>();

		/// <summary>
		/// jen pocitani casu.
		/// </summary>
		TimeLogTree bo;

		/// <summary>
		/// Optional; TimeLogStart and TimeLogStop do nothing while it is null. ProcessEventList
		/// uses it to time each event processor by class name.
		/// </summary>
		public TimeLogTree TimeLog
		{
			get
			{
				return bo;
			}
			set
			{
				bo = value;
			}
		}

		/// <summary>
		/// With an HTTP context, the module container is taken from application state under
		/// "objectInShopModuleContainer", or created and stored there on first use; without one,
		/// each manager gets a private container. The tag and action processor containers are
		/// always new, so processors are created again for each manager.
		/// </summary>
		public InShopModuleManager(DBEngine dbEngine, CacheManager cacheManager, LogObject logObject,
									ConfigManager configManager, BusinessCore businessCore,
									InshopSessionState frontEndSession, IBaseShopManager shopManager, Modules.StatLog.Logger statLogger)
		{
			this.dbEngine = dbEngine;
			this.cacheManager = cacheManager;
			this.logObject = logObject;
			this.configManager = configManager;
			this.businessCore = businessCore;
			this.frontEndSession = frontEndSession;
			this.shopManager = shopManager;
			this.statLogger = statLogger;

			if (HttpContext.Current != null)
			{
				inshopModuleContainer = (InShopModuleContainer)HttpContext.Current.Application.Get("objectInShopModuleContainer");
				if (inshopModuleContainer == null)
				{
					inshopModuleContainer = new InShopModuleContainer();
					HttpContext.Current.Application["objectInShopModuleContainer"] = inshopModuleContainer;
				}
			}
			else
			{
				inshopModuleContainer = new InShopModuleContainer();
			}

			inshopTagProcessorContainer = new InShopTagProcessorContainer();
			inshopActionProcessorContainer = new InShopActionProcessorContainer();
		}

		#region "Action Processing & Retrieving"


		/// <summary>
		/// Returns either HttpContext.Curent.Session or null
		/// </summary>
		HttpSessionState HttpFrontEndSession
		{
			// Read when a processor is first initialized, so the session handed to that
			// processor's infrastructure is the one current at the moment of creation.
			get
			{
				if (HttpContext.Current != null)
					return HttpContext.Current.Session;
				else
					return null;
			}
		}

		/// <summary>
		/// Looks the lower-cased name up in the cache manager and, on a miss, reads the action row
		/// and then its parameter rows by action ID before caching the result for one day. When no
		/// row exists it throws EInShopModuleActionIsNotExists, so it never returns null.
		/// </summary>
		private InShopActionInfo GetActionInfo(string actionName)
		{
			string uActionName = actionName.ToLower();
			InShopActionInfo actionInfo = (InShopActionInfo)cacheManager.Get(CacheObjectTypes.ActionInfo, uActionName, 0, 0, 0, 0, 0);
			if (actionInfo == null)
			{
				using (SqlDataReader dbReader = dbEngine.ExecuteReader("SMA_InShopModuleAction_GetActionInfo", uActionName))
				{
					if (dbReader.Read())
					{
						actionInfo = new InShopActionInfo();
						actionInfo.ClassName = Convert.ToString(dbReader["strClassName"]);
						actionInfo.Enabled = Convert.ToBoolean(dbReader["bitEnabled"]);
						actionInfo.ModuleFileName = Convert.ToString(dbReader["strModuleFileName"]);
						actionInfo.ModuleID = Convert.ToInt32(dbReader["intModuleID"]);
						actionInfo.ActionID = Convert.ToInt32(dbReader["intActionID"]);
						actionInfo.ActionName = Convert.ToString(dbReader["strActionName"]);
						actionInfo.ActionProcessorID = Convert.ToInt32(dbReader["intActionProcessorID"]);

						// Parameters are appended in the order the stored procedure returns them,
						// and ProcessAction checks them in that order.
						actionInfo.ActionParameters = new List<InShopActionParameterInfo>();
						using (SqlDataReader dbReader2 = dbEngine.ExecuteReader("SMA_InShopModuleActionParameter_GetActionParameters",
							actionInfo.ActionID))
						{
							while (dbReader2.Read())
							{
								InShopActionParameterInfo paramInfo = new InShopActionParameterInfo();
								paramInfo.ParamID = Convert.ToInt32(dbReader2["intParamID"]);
								paramInfo.ParamName = Convert.ToString(dbReader2["strParamName"]);
								paramInfo.Required = Convert.ToBoolean(dbReader2["bitRequired"]);
								// Type.GetType returns null for a stored type name it cannot
								// resolve, and that null is what the default-value conversion
								// receives.
								paramInfo.ParamType = System.Type.GetType(Convert.ToString(dbReader2["strParamType"]));
								paramInfo.DefaultValue = shopManager.ConvertToSystemType(dbReader2["strDefaultValue"], paramInfo.ParamType);

								actionInfo.ActionParameters.Add(paramInfo);
							}
						}

						// Cached under the same lower-case key that SetActionState removes, with
						// expiry one day from now.
						cacheManager.Add(CacheObjectTypes.ActionInfo, uActionName, actionInfo, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
					}
					else
					{
						throw new EInShopModuleActionIsNotExists(actionName);
					}
				}
			}
			return actionInfo;
		}

		/// <summary>
		/// Returns the instance already held for this processor ID, or creates, initializes and
		/// stores one through InitActionProcessor.
		/// </summary>
		private IInShopModuleActionProcessor GetActionProcessorInstance(InShopActionInfo actionInfo)
		{
			InShopActionProcessorInfo actionProcInfo = inshopActionProcessorContainer.GetActionProcessorByID(actionInfo.ActionProcessorID);
			if (actionProcInfo != null)
				return actionProcInfo.ActionProcessorInstance;
			else
			{
				actionProcInfo = InitActionProcessor(actionInfo.ActionProcessorID, actionInfo.ModuleID, actionInfo.ClassName, actionInfo.ModuleFileName);
				return actionProcInfo.ActionProcessorInstance;
			}
		}

		/// <summary>
		/// Same lookup as the action overload, driven by an event row; actions and events resolve
		/// to one shared instance when they name the same processor ID.
		/// </summary>
		private IInShopModuleActionProcessor GetActionProcessorInstance(InShopEventInfo eventInfo)
		{
			InShopActionProcessorInfo actionProcInfo = inshopActionProcessorContainer.GetActionProcessorByID(eventInfo.ActionProcessorID);
			if (actionProcInfo != null)
				return actionProcInfo.ActionProcessorInstance;
			else
			{
				actionProcInfo = InitActionProcessor(eventInfo.ActionProcessorID, eventInfo.ModuleID, eventInfo.ClassName, eventInfo.ModuleFileName);
				return actionProcInfo.ActionProcessorInstance;
			}
		}

		/// <summary>
		/// Loads the module assembly if the module container does not hold it yet, creates
		/// ClassName from it and calls Initialize with a fresh infrastructure object. Only when
		/// Initialize returns true is the instance stored for reuse; false raises
		/// EInShopModuleInitError carrying the module path, and nothing is stored, so the next call
		/// tries again.
		/// </summary>
		private InShopActionProcessorInfo InitActionProcessor(int ActionProcessorID, int ModuleID, string ClassName, string ModuleFileName)
		{
			(shopManager as ShopManager).DebugToDB("InitActionProcessor starting");
			InShopModuleInfo modInfo = inshopModuleContainer.GetModuleByID(ModuleID);
			if (modInfo == null)
			{
				(shopManager as ShopManager).DebugToDB("InitActionProcessor loading");
				modInfo = new InShopModuleInfo();
				string filePath = getPhysicalApplicationPath();
				// Example: physical path "C:\site\", configured folder "Modules" and registry name
				// "Cart.dll" combine into "C:\site\Modules\Cart.dll".
				modInfo.ModuleFileName = System.IO.Path.Combine(System.IO.Path.Combine(filePath, configManager.ReadValue("Shop.Modules", "ModulesFolder")),
					ModuleFileName);
				modInfo.ModuleID = ModuleID;
				// Any load failure propagates to the caller before the module is added to the
				// container.
				modInfo.AssemblyInstance = Assembly.LoadFrom(modInfo.ModuleFileName);
				(shopManager as ShopManager).DebugToDB("InitActionProcessor loaded");
				inshopModuleContainer.Add(modInfo);
			}
			InShopActionProcessorInfo actionProcInfo = new InShopActionProcessorInfo();
			actionProcInfo.ActionProcessorID = ActionProcessorID;
			(shopManager as ShopManager).DebugToDB("InitActionProcessor CreateInstance");
			// GetType with throwOnError true raises an exception when the class name is absent
			// from the assembly, and the cast fails when the class does not implement
			// IInShopModuleActionProcessor.
			actionProcInfo.ActionProcessorInstance = (IInShopModuleActionProcessor)System.Activator.CreateInstance(modInfo.AssemblyInstance.GetType(ClassName, true));
			(shopManager as ShopManager).DebugToDB("InitActionProcessor Initialize");
			if (actionProcInfo.ActionProcessorInstance.Initialize(
				new InShopModuleInfrastructure(this.dbEngine, this.logObject, this.cacheManager, businessCore, this.HttpFrontEndSession, shopManager, statLogger)))
			{
				inshopActionProcessorContainer.ActionProcessors.Add(actionProcInfo);
				(shopManager as ShopManager).DebugToDB("action processor initialized");
				return actionProcInfo;
			}
			else
			{
				throw new EInShopModuleInitError(modInfo.ModuleFileName);
			}
		}

		/// <summary>
		/// Uses the request's physical path when an HTTP context exists, otherwise the shop
		/// manager's Server mapping of "~/", otherwise an empty string, which leaves Path.Combine
		/// building a path relative to the process working directory.
		/// </summary>
		private string getPhysicalApplicationPath()
		{
			string filePath = String.Empty;
			if (HttpContext.Current != null)
				filePath = HttpContext.Current.Request.PhysicalApplicationPath;
			else
			{
				if (shopManager.Server != null)
					filePath = shopManager.Server.MapPath("~/");
			}
			return filePath;
		}

		/// <summary>
		/// Looks in three places in order: the instance memo, the cache manager, then the database,
		/// which is read for the tag row and its parameter rows. An unknown tag throws
		/// EInShopModuleTagIsNotExists, so callers never get null.
		/// </summary>
		private InShopTagInfo GetTagInfo(string tagName)
		{
			string uTagName = tagName.ToLower();
			if (_tagInfos.ContainsKey(uTagName))
				return _tagInfos[uTagName];

			InShopTagInfo tagInfo = (InShopTagInfo)cacheManager.Get(CacheObjectTypes.TagInfo, uTagName, 0, 0, 0, 0, 0);
			if (tagInfo == null)
			{
				using (SqlDataReader dbReader = dbEngine.ExecuteReader("SMA_InShopModuleTag_GetTagInfo", uTagName))
				{
					if (dbReader.Read())
					{
						tagInfo = new InShopTagInfo();
						tagInfo.ClassName = Convert.ToString(dbReader["strClassName"]);
						tagInfo.Enabled = Convert.ToBoolean(dbReader["bitEnabled"]);
						tagInfo.ModuleFileName = Convert.ToString(dbReader["strModuleFileName"]);
						tagInfo.ModuleID = Convert.ToInt32(dbReader["intModuleID"]);
						tagInfo.TagID = Convert.ToInt32(dbReader["intTagID"]);
						tagInfo.TagName = Convert.ToString(dbReader["strTagName"]);
						tagInfo.TagProcessorID = Convert.ToInt32(dbReader["intTagProcessorID"]);
						tagInfo.TagType = Convert.ToInt32(dbReader["intTagType"]);
						tagInfo.PreCompilableType = Convert.ToInt32(dbReader["intPrecompilableType"]);
						// Parameters are appended in stored order, which is the order ProcessTag
						// and GetCollection validate them in.
						tagInfo.TagParameters = new List<InShopTagParameterInfo>() ;

						using (SqlDataReader dbReader2 = dbEngine.ExecuteReader("SMA_InShopModuleTagParameter_GetTagParameters",
							tagInfo.TagID))
						{
							while (dbReader2.Read())
							{
								InShopTagParameterInfo paramInfo = new InShopTagParameterInfo();
								paramInfo.ParamID = Convert.ToInt32(dbReader2["intParamID"]);
								paramInfo.ParamName = Convert.ToString(dbReader2["strParamName"]);
								paramInfo.Required = Convert.ToBoolean(dbReader2["bitRequired"]);
								paramInfo.ParamType = System.Type.GetType(Convert.ToString(dbReader2["strParamType"]));
								// Tag defaults go through the shop manager's converter, the same
								// as action defaults. Stored strings such as "1"/"0" for booleans
								// or ticks for dates are read by the same rules.
								paramInfo.DefaultValue = shopManager.ConvertToSystemType(dbReader2["strDefaultValue"], paramInfo.ParamType);

								tagInfo.TagParameters.Add(paramInfo);
							}
						}

						// Cached under the lower-case name for one day; SetTagState removes the
						// same key.
						cacheManager.Add(CacheObjectTypes.TagInfo, uTagName, tagInfo, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
					}
					else
					{
						throw new EInShopModuleTagIsNotExists(tagName);
					}
				}
			}
			// The memo is filled whether the metadata came from the cache or the database, so
			// later calls on this instance skip the cache manager entirely.
			_tagInfos.Add(uTagName, tagInfo);
			return tagInfo;
		}
		/// <summary>
		/// Provede test zda je tag zpracovatelny modulem
		/// </summary>
		/// <param name="tagName">Jmeno tagu</param>
		/// <returns>Zda je tag zpracovatelny</returns>
        public bool IsProcessableTag(string tagName)
        {
            // True when the cache manager already holds the tag or the stored procedure returns a
            // row; false only when both miss. The Enabled flag and tag type are not consulted.
            bool result = true;
            string uTagName = tagName.ToLower();
            //Kontrola v cache
            InShopTagInfo tagInfo = (InShopTagInfo)cacheManager.Get(CacheObjectTypes.TagInfo, uTagName, 0, 0, 0, 0, 0);
            if (tagInfo == null)
            {
                //Kontrola existence v databazi
                using (SqlDataReader dbReader = dbEngine.ExecuteReader("SMA_InShopModuleTag_GetTagInfo", uTagName))
                {
                    if (dbReader.Read())
                    {
                        cacheManager.Add(CacheObjectTypes.TagInfo, uTagName, tagInfo, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
                    }
                    else result = false;
                }
            }
            return result;
        }

		/// <summary>
		/// Provede test prekompilability tagu
		/// </summary>
		/// <param name="tagName">Jmeno tagu</param>
		/// <returns>Typ prekompilability</returns>
		public InShopModulePrecompilableType GetTagPreCompilableType(string tagName)
		{
			// Starts from TagIsNotPrecompilable and keeps it whenever loading fails, because the
			// catch below swallows every exception, including the not-found one thrown inside.
			InShopModulePrecompilableType result = InShopModulePrecompilableType.TagIsNotPrecompilable;
			InShopTagInfo tagInfo = null;
			string uTagName = tagName.ToLower();
			try
			{
				// Repeats GetTagInfo's cache and database loading but never writes the instance
				// memo, so only the cache manager benefits from this read.
				tagInfo = (InShopTagInfo)cacheManager.Get(CacheObjectTypes.TagInfo, uTagName, 0, 0, 0, 0, 0);
				if (tagInfo == null)
				{
					using (SqlDataReader dbReader = dbEngine.ExecuteReader("SMA_InShopModuleTag_GetTagInfo", uTagName))
					{
						if (dbReader.Read())
						{
							tagInfo = new InShopTagInfo();
							tagInfo.ClassName = Convert.ToString(dbReader["strClassName"]);
							tagInfo.Enabled = Convert.ToBoolean(dbReader["bitEnabled"]);
							tagInfo.ModuleFileName = Convert.ToString(dbReader["strModuleFileName"]);
							tagInfo.ModuleID = Convert.ToInt32(dbReader["intModuleID"]);
							tagInfo.TagID = Convert.ToInt32(dbReader["intTagID"]);
							tagInfo.TagName = Convert.ToString(dbReader["strTagName"]);
							tagInfo.TagProcessorID = Convert.ToInt32(dbReader["intTagProcessorID"]);
							tagInfo.TagType = Convert.ToInt32(dbReader["intTagType"]);
							tagInfo.PreCompilableType = Convert.ToInt32(dbReader["intPrecompilableType"]);
							tagInfo.TagParameters = new List<InShopTagParameterInfo>();

							using (SqlDataReader dbReader2 = dbEngine.ExecuteReader("SMA_InShopModuleTagParameter_GetTagParameters",
								tagInfo.TagID))
							{
								while (dbReader2.Read())
								{
									InShopTagParameterInfo paramInfo = new InShopTagParameterInfo();
									paramInfo.ParamID = Convert.ToInt32(dbReader2["intParamID"]);
									paramInfo.ParamName = Convert.ToString(dbReader2["strParamName"]);
									paramInfo.Required = Convert.ToBoolean(dbReader2["bitRequired"]);
									paramInfo.ParamType = System.Type.GetType(Convert.ToString(dbReader2["strParamType"]));
									paramInfo.DefaultValue = shopManager.ConvertToSystemType(dbReader2["strDefaultValue"], paramInfo.ParamType);

									tagInfo.TagParameters.Add(paramInfo);
								}
							}

							cacheManager.Add(CacheObjectTypes.TagInfo, uTagName, tagInfo, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
						}
						else
						{
							throw new EInShopModuleTagIsNotExists(tagName);
						}
					}
				}
			}
			catch { }

			// Enum.ToObject does not validate, so a stored number with no named member becomes an
			// enum value holding that number.
			if(tagInfo != null )
				result = (InShopModulePrecompilableType) Enum.ToObject(typeof(InShopModulePrecompilableType),tagInfo.PreCompilableType);

			return result;

		}

		/// <summary>
		/// Reuses the instance held for the tag's processor ID or loads the module, creates the
		/// class named in the tag row and initializes it, storing it only when Initialize returns
		/// true and otherwise raising EInShopModuleInitError.
		/// </summary>
		private IInShopModuleTagProcessor GetTagProcessorInstance(InShopTagInfo tagInfo)
		{
			InShopTagProcessorInfo tagProcInfo = inshopTagProcessorContainer.GetTagProcessorByID(tagInfo.TagProcessorID);
			if (tagProcInfo != null)
				return tagProcInfo.TagProcessorInstance;
			else
			{
				InShopModuleInfo modInfo = inshopModuleContainer.GetModuleByID(tagInfo.ModuleID);
				if (modInfo == null)
				{
					(shopManager as ShopManager).DebugToDB("tag processor loading");
					modInfo = new InShopModuleInfo();

					string filePath = getPhysicalApplicationPath();

					modInfo.ModuleFileName = System.IO.Path.Combine(System.IO.Path.Combine(filePath, configManager.ReadValue("Shop.Modules", "ModulesFolder")),
						tagInfo.ModuleFileName);
					modInfo.ModuleID = tagInfo.ModuleID;
					modInfo.AssemblyInstance = System.Reflection.Assembly.LoadFrom(modInfo.ModuleFileName);
					inshopModuleContainer.Add(modInfo);
					(shopManager as ShopManager).DebugToDB("tag processor loaded");
				}
				tagProcInfo = new InShopTagProcessorInfo();
				tagProcInfo.TagProcessorID = tagInfo.TagProcessorID;
				// GetType with throwOnError true raises an exception for a class missing from the
				// assembly; the cast requires the class to implement IInShopModuleTagProcessor.
				tagProcInfo.TagProcessorInstance = (IInShopModuleTagProcessor)System.Activator.CreateInstance(modInfo.AssemblyInstance.GetType(tagInfo.ClassName, true));
				(shopManager as ShopManager).DebugToDB("tag processor initialize start");
				if (tagProcInfo.TagProcessorInstance.Initialize(
					new InShopModuleInfrastructure(this.dbEngine, this.logObject, this.cacheManager, this.businessCore, this.HttpFrontEndSession,
						this.shopManager, statLogger)))
				{
					(shopManager as ShopManager).DebugToDB("tag processor initialize finished");
					inshopTagProcessorContainer.TagProcessors.Add(tagProcInfo);
					return tagProcInfo.TagProcessorInstance;
				}
				else
				{
					throw new EInShopModuleInitError(modInfo.ModuleFileName);
				}
			}
		}

		/// <summary>
		/// The processor is created before the tag type is checked, so calling this with a
		/// collection tag still loads and initializes its module before
		/// EInShopModuleIncorrectTagType is thrown. The caller's parameter table is changed in
		/// place: defaults are added and values replaced.
		/// </summary>
		public object ProcessTag(string tagName, InShopModuleParametersTable parameters)
		{
			string __propertyName = string.Empty;
			// Builds the time-log label from the property parameter. Example: tag "product" with
			// Property "Name" gives "ProcessTag product (Name)"; the same label stops the timer in
			// the finally block.
			if (parameters != null && parameters.IsDefined("property", string.Empty))
				__propertyName = " (" + parameters["Property"].ToString() + ")";
			shopManager.TimeLogStart("ProcessTag " + tagName + __propertyName);
			try
			{

			InShopTagInfo tagInfo = GetTagInfo(tagName);

				if (!tagInfo.Enabled)
					throw new EInShopModuleTagIsDisabled(tagName);
				IInShopModuleTagProcessor tagProcInstance = GetTagProcessorInstance(tagInfo);

				if (tagInfo.TagType != (int)InShopModuleTagType.TagIsProcessor)
					throw new EInShopModuleIncorrectTagType();

				// A null parameter table skips every required and default check and reaches the
				// processor as null.
				if (parameters != null)
				{
					// For each definition: a missing required parameter throws with "tag;param" as
					// its message, a missing optional one gets the default, a null value is
					// replaced by the default, and a value of another runtime type is converted by
					// ChangeParamType. Example: default Int32 10 and supplied "5" becomes 5.
					foreach (InShopTagParameterInfo pinfo in tagInfo.TagParameters)
					{
						if (pinfo.Required && !parameters.ContainsKey(pinfo.ParamName))
							throw new EInShopModuleTagMissingRequiredParameter(tagName + ";" + pinfo.ParamName);
						if (!parameters.ContainsKey(pinfo.ParamName))
							parameters.Add(pinfo.ParamName, pinfo.DefaultValue);
						if (parameters[pinfo.ParamName] == null)
						{
							parameters[pinfo.ParamName] = pinfo.DefaultValue;
						}
						else
						{
							object currentParam = parameters[pinfo.ParamName];
							if (currentParam.GetType() != pinfo.DefaultValue.GetType())
							parameters[pinfo.ParamName] = ChangeParamType(tagName, pinfo.ParamName,
								currentParam, pinfo.DefaultValue);
						}
					}
				}

				// Registers caching for the tag before the processor runs, so whatever the
				// processor does with the caching context sees the entry already present.
				setTagCachingOption(tagName, tagInfo);

				object result = tagProcInstance.ProcessTag(tagName, parameters);

				result = escapeTagResult(result);

				return result;
			}
			finally
			{
				shopManager.TimeLogStop("ProcessTag " + tagName + __propertyName);
			}
		}

		/// <summary>
		/// Doavybalancuje datovy typ vysledku tagu.
		/// Null -> "null" a u retezcu uprava dle nastaveni escapovani JSON
		/// </summary>
		private object escapeTagResult(object result)
		{
			// Only changes results when the shop manager asks for JSON; null becomes the text
			// "null", and types other than string, bool, double and float are returned unchanged.
			if (shopManager.JSONResult)
			{
				if (result == null)
					result = "null";
				else
				{
					if (result is string)
					{
						string r = (string)result;
						// Backslashes are doubled before quotes are escaped so the backslashes
						// added for quotes are not doubled again. Example: a"b\c becomes a\"b\\c.
						r = r.Replace(@"\", @"\\").Replace(@"""", @"\""");
						result = r;
					}
					else if(result is bool)
					{
						// Booleans become lower-case "true" or "false" to match JSON literals.
						string r = result.ToString().ToLower();
						result = r;

					}
					else if (result is double || result is float)
					{
						// Rounds to at most four decimals with no grouping and forces a dot
						// separator whatever the culture. Example: 3.14159 gives "3.1416", and 2.0
						// gives "2".
						string r = Convert.ToDouble(result).ToString("##########0.####").Replace(',','.');
						r = r.Replace(",", "");
						result = r;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Zpracuje custom tag. Kontextem custom tagu je jiny modul.
		/// </summary>
		/// <param name="parentIdentity">Identita elementu v tabulce parent baliku.</param>
		/// <param name="tagName">Jmeno tagu</param>
		/// <param name="parameters">Tag parametry</param>
		/// <returns>Tag hodnota</returns>
		public object ProcessTag(string parentIdentity, string tagName, InShopModuleParametersTable parameters)
		{
			// Same flow as the other overload, but a supplied value whose runtime type differs
			// from the default's throws EInShopModuleTagParameterDataTypeMismatch instead of being
			// converted, and null values are not replaced by defaults.
			string __propertyName = string.Empty;
			if (parameters != null && parameters.IsDefined("property", string.Empty))
				__propertyName = " (" + parameters["Property"].ToString() + ")";
			shopManager.TimeLogStart("ProcessTag " + tagName + __propertyName);
			try
			{
				InShopTagInfo tagInfo = GetTagInfo(tagName);
				if (!tagInfo.Enabled)
					throw new EInShopModuleTagIsDisabled(tagName);
				IInShopModuleTagProcessor tagProcInstance = GetTagProcessorInstance(tagInfo);

				if (tagInfo.TagType != (int)InShopModuleTagType.TagIsProcessor)
					throw new EInShopModuleIncorrectTagType();

				if (parameters != null)
				{
					foreach (InShopTagParameterInfo pinfo in tagInfo.TagParameters)
					{
						if (pinfo.Required && !parameters.ContainsKey(pinfo.ParamName))
							throw new EInShopModuleTagMissingRequiredParameter(tagName + ";" + pinfo.ParamName);
						if (!parameters.ContainsKey(pinfo.ParamName))
							parameters.Add(pinfo.ParamName, pinfo.DefaultValue);
						else if (parameters[pinfo.ParamName].GetType() != pinfo.DefaultValue.GetType())
							throw new EInShopModuleTagParameterDataTypeMismatch(tagName, pinfo.ParamName,
								pinfo.DefaultValue.GetType().FullName,
								parameters[pinfo.ParamName].GetType().FullName);
					}
				}

				setTagCachingOption(tagName, tagInfo);

				object result = tagProcInstance.ProcessTag(parentIdentity, tagName, parameters);
				result = escapeTagResult(result);
				return result;
			}
			finally
			{
				shopManager.TimeLogStop("ProcessTag " + tagName + __propertyName);
			}
		}

		/// <summary>
		/// Whenever the shop manager exposes a caching context, the tag gets a fresh default
		/// TagCachingOption; the tag metadata passed in is not consulted.
		/// </summary>
		private void setTagCachingOption(string tagName, InShopTagInfo tagInfo)
		{
			if (shopManager.TagCachingContext != null)
			{
				shopManager.TagCachingContext.SetTagCachingOption(tagName, new TagCachingOption());
			}
		}

		/// <summary>
		/// Zpracuje udalost dane v parametrech
		/// </summary>
		/// <param name="InterfaceName">Jmeno interface udalosti</param>
		/// <param name="Sender">Volajici objekt</param>
		/// <param name="EventName">Jmeno udalosti</param>
		/// <param name="EventArgs">Parametry udalosti</param>
		/// <returns>Vysledek zpracovani udalosti</returns>
		public InShopModuleTotalEventProcessorResult ProcessEvent(string InterfaceName, object Sender, string EventName, InshopEventArgs EventArgs)
		{
			// Resolves the processors registered for the interface, keeping only those that
			// implement IInshopEventProcessor and report IsEnabled. Load, initialization or
			// IsEnabled failures of one processor are swallowed and that processor is left out.
			try
			{
				List<InShopEventInfo> eventsInfo = getEventProcessorInfos(InterfaceName);

				List<IInShopModuleActionProcessor> processors = new List<IInShopModuleActionProcessor>();
				for (int i = 0; i < eventsInfo.Count; i++)
				{
					try
					{
						IInShopModuleActionProcessor proc = GetActionProcessorInstance(eventsInfo[i]);
						if (proc is Modules.IInshopEventProcessor)
						{
							if (((Modules.IInshopEventProcessor)proc).IsEnabled())
							{
								processors.Add(proc);
							}
						}
					}
					catch (Exception)
					{
					}
				}
				// Failures outside the per-processor loop, such as the database lookup or a null
				// Sender, land in the outer catch and come back as a failed total result carrying
				// the exception.
				return ProcessEventList(processors, Sender, EventArgs, EventName, InterfaceName);

			}
			catch (Exception ex)
			{
				return new InShopModuleTotalEventProcessorResult(InterfaceName) { ActionError = new Error(ex, ex.Message), Result = false };
			}
		}

		/// <summary>
		/// A name containing a dot is looked up as a full interface name, otherwise as a short
		/// name. Example: "Shop.Events.IOrderEvents" uses the full-name procedure, "IOrderEvents"
		/// the short-name one.
		/// </summary>
		private List<InShopEventInfo> getEventProcessorInfos(string InterfaceName)
		{
			if (eventProcessorInfosTable == null)
				eventProcessorInfosTable = new Dictionary<string, List<InShopEventInfo>>();
			List<InShopEventInfo> proc_infos = null;
			// The table key is upper-cased while the database query receives the name as given, so
			// names differing only in case share one cached list.
			if (eventProcessorInfosTable.ContainsKey(InterfaceName.ToUpper()))
			{
				proc_infos = eventProcessorInfosTable[InterfaceName.ToUpper()];
				return proc_infos;
			}
			else
			{
				SqlDataReader dbReader;

				string ssearch = (InterfaceName.Contains(".")) ? "SMA_InshopModuleEvent_GetProcessors_By_FullName" : "SMA_InshopModuleEvent_GetProcessors_By_ShortName";
				dbReader = dbEngine.ExecuteReader(CommandType.StoredProcedure, ssearch, new SqlParameter("@strName", InterfaceName));
				InShopEventInfo eventInfo;
				List<InShopEventInfo> proc_infos2 = new List<InShopEventInfo>();
				try
				{
					// Columns are read by position: processor ID, class name, module file name,
					// module ID; a database null in any of them makes the typed getter throw.
					while (dbReader.Read())
					{
						eventInfo = new InShopEventInfo();
						eventInfo.ActionProcessorID = dbReader.GetInt32(0);
						eventInfo.ClassName = dbReader.GetString(1);
						eventInfo.ModuleFileName = dbReader.GetString(2);
						eventInfo.ModuleID = dbReader.GetInt32(3);
						proc_infos2.Add(eventInfo);
					}
				}
				finally
				{
					// Closed in finally so a failing row read still releases the reader before the
					// exception leaves.
					dbReader.Close();

				}
				// Empty lists are stored too, so an interface with no processors costs one query
				// per manager instance.
				eventProcessorInfosTable.Add(InterfaceName.ToUpper(), proc_infos2);
				return proc_infos2;
			}
		}

		/// <summary>
		/// provolava eventy.
		/// </summary>
		public InShopModuleTotalEventProcessorResult ProcessEventList(List<IInShopModuleActionProcessor> procs, object Sender, InshopEventArgs Args, string Method, string InterfaceName)
		{
			// Invokes the named event method on each processor in priority order, passing Sender
			// and Args and looking the method up by their runtime types, then merges the results:
			// any failure clears Result, the first error and the first redirect win, ActionFailed
			// is ORed, and the first result that uses event templates supplies the page identifier
			// and templates path. Sender and Args must be non-null because their types are read
			// first.
			InShopModuleEventProcessorResult eventResult;
			InShopModuleTotalEventProcessorResult totalResult = new InShopModuleTotalEventProcessorResult(InterfaceName);
			totalResult.Result = true;
			Type[] interfaceTypes = new Type[2];
			object[] objectsArr = new object[2];

			interfaceTypes[0] = Sender.GetType();
			interfaceTypes[1] = Args.GetType();

			objectsArr[0] = Sender;
			objectsArr[1] = Args;
			bool Continue = true;
			// Sorting happens before the loop, so the order of the merged results and the
			// first-wins rules follow priority.
			procs = getSortedEventProcessorsByPriority(procs, Method, InterfaceName, interfaceTypes);// procs with priority are sorted before continuing
			for (int i = 0; i < procs.Count; i++)
			{
				try
				{
					IInShopModuleActionProcessor proc = procs[i];
					// GetInterface ignores case; when a processor does not implement the interface
					// the null result makes the next line throw, and the general catch below turns
					// that into a failed result for that processor.
					Type interface2 = proc.GetType().GetInterface(InterfaceName, true);
					MethodInfo processEvent = interface2.GetMethod(Method, interfaceTypes);
					TimeLogStart(proc.GetType().Name);
					try
					{
						eventResult = (InShopModuleEventProcessorResult)processEvent.Invoke(procs[i], objectsArr);
					}
					finally
					{
						TimeLogStop(proc.GetType().Name);
					}
					// Only invocations that return are added; a processor that throws contributes
					// its failure to the total below without appearing in EventsResults.
					totalResult.EventsResults.Add(eventResult);

					if (eventResult.Redirected)
					{
						// Later redirects are ignored once one is recorded, so the
						// highest-priority redirecting processor decides the target.
						if (!totalResult.Redirected)
						{
							totalResult.Redirected = true;
							totalResult.RedirectReason = eventResult.RedirectReason;
							totalResult.RedirectUrl = eventResult.RedirectUrl;
						}
					}
				}
				catch (TargetInvocationException ex)
				{
					// The exception raised inside the invoked method arrives wrapped by
					// reflection, so the inner exception is reported when present.
					eventResult = new InShopModuleEventProcessorResult(procs[i].GetType().ToString());
					eventResult.Result = false;
					if (ex.InnerException == null)
						eventResult.ActionError = new Error(ex, ex.Message);
					else
						eventResult.ActionError = new Error(ex.InnerException, ex.InnerException.Message);
				}
				catch (Exception ex)
				{
					eventResult = new InShopModuleEventProcessorResult(procs[i].GetType().ToString());
					eventResult.Result = false;
					eventResult.ActionError = new Error(ex, ex.Message);
				}

				// Every processor in the list is still invoked; the three handled values are
				// recorded in totalResult.Continue, with the last one seen overwriting earlier
				// ones, and any other value leaves it unchanged.
				switch (eventResult.Continue)
				{
					case InShopModuleEventProcessorResult.EnumContinue.SkipActiveContinueOthers:
					case InShopModuleEventProcessorResult.EnumContinue.ContinueInactiveSkipOthers:
						totalResult.Continue = eventResult.Continue;
						Continue = false;
						break;
					case InShopModuleEventProcessorResult.EnumContinue.ContinueInactiveContinueOthers:
						totalResult.Continue = eventResult.Continue;
						break;
				}

				if (!eventResult.Result)
				{
					totalResult.Result = false;
					if (eventResult.ActionFailed )
						totalResult.ActionFailed = true;
					// Only the first failing processor's error is kept; later errors still clear
					// Result but are dropped.
					if (totalResult.ActionError == null)
						totalResult.ActionError = eventResult.ActionError;
				}

				//Tags or pages
				if (!totalResult.UseEventTemplates)
				{
					if (eventResult.UseEventTemplates)
					{
						totalResult.PageIdentifier = eventResult.PageIdentifier;
						totalResult.TemplatesPath = eventResult.TemplatesPath;
						totalResult.UseEventTemplates = true;
					}
				}
			}
			return totalResult;
		}

		void TimeLogStart(string name)
		{
			if (TimeLog != null)
				TimeLog.Start(name);
		}

		void TimeLogStop(string name)
		{
			if (TimeLog != null)
				TimeLog.Stop(name);
		}
		/// <summary>
		/// Pairs a processor with the priority read from its event method so the two can be sorted
		/// together.
		/// </summary>
		internal class EventProcessorHolder
		{
			public IInShopModuleActionProcessor processor;
			public int Priority = 0;
		}
		/// <summary>
		/// Negating CompareTo gives descending order. Example: priorities 5, 0 and 10 sort to 10,
		/// 5, 0. List.Sort is not stable, so processors with equal priority may change their
		/// relative order once a sort runs.
		/// </summary>
		static Comparison<EventProcessorHolder> tmpcomparer = delegate(EventProcessorHolder item1, EventProcessorHolder item2)
		{
			return -item1.Priority.CompareTo(item2.Priority);
		};

		/// <summary>
		/// sort event procesor according to priority
		/// </summary>
		static List<IInShopModuleActionProcessor> getSortedEventProcessorsByPriority(List<IInShopModuleActionProcessor> procs, string Method, string InterfaceName, Type[] typeargs)
		{
			if (procs.Count <= 1)
				return procs;
			List<IInShopModuleActionProcessor> outlist = procs;

			List<EventProcessorHolder> list_of_handlers = new List<EventProcessorHolder>();
			bool need_sort = false;
			for (int i = 0; i < procs.Count; i++)
			{
				IInShopModuleActionProcessor proc = procs[i];
				Type interface2 = proc.GetType().GetInterface(InterfaceName, true);
				// A processor lacking the interface makes this throw outside any per-processor
				// catch, so the whole ProcessEventList call fails and ProcessEvent reports it
				// through its outer catch.
				MethodInfo processEvent = interface2.GetMethod(Method, typeargs);
				int priority = 0;
				object[] attrs = processEvent.GetCustomAttributes(typeof(EventPriorityAttribute), false);
				if (attrs != null && attrs.Length > 0)
				{
					priority = ((EventPriorityAttribute)attrs[0]).Priority;
					if (priority != 0)
						need_sort = true;
				}
				EventProcessorHolder h = new EventProcessorHolder();
				h.processor =proc;
				h.Priority = priority;
				list_of_handlers.Add(h);
			}
			if (need_sort)
			{
				list_of_handlers.Sort(tmpcomparer);
				outlist = new List<IInShopModuleActionProcessor>();
				for (int i = 0; i < list_of_handlers.Count; i++)
				{
					outlist.Add(list_of_handlers[i].processor);
				}
			}
			return outlist;
		}

		/// <summary>
		/// Passes the type's full name, which for a namespaced type contains a dot, so the
		/// full-name lookup is used.
		/// </summary>
		public InShopModuleEventProcessorResult ProcessEvent(Type Interface, object Sender, string EventName,
			 InshopEventArgs EventArgs)
		{
			return ProcessEvent(Interface.FullName, Sender, EventName, EventArgs);
		}

		/// <summary>
		/// Returns the shared processor instance without running it; a disabled action throws
		/// EInShopModuleActionIsDisabled and an unknown one EInShopModuleActionIsNotExists from
		/// GetActionInfo.
		/// </summary>
		public IInShopModuleActionProcessor GetActionProcessor(string actionName)
		{
			InShopActionInfo actionInfo = GetActionInfo(actionName);
			if (actionInfo == null)
				throw new EInShopModuleActionIsNotExists(actionName);
			if (!actionInfo.Enabled)
				throw new EInShopModuleActionIsDisabled(actionName);

			IInShopModuleActionProcessor actionProcessorInstance = GetActionProcessorInstance(actionInfo);

			return actionProcessorInstance;
		}

		/// <summary>
		/// Resolves the action, rejects a disabled one, obtains the shared processor and then
		/// validates the caller's table in place before handing it over. A null table skips every
		/// check and reaches the processor as null.
		/// </summary>
		public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters)
		{
            InShopActionInfo actionInfo = GetActionInfo(actionName);
            if (!actionInfo.Enabled)
            {
                throw new EInShopModuleActionIsDisabled(actionName);
            }
            IInShopModuleActionProcessor actionProcessorInstance = GetActionProcessorInstance(actionInfo);
            if (parameters != null)
            {
                foreach (InShopActionParameterInfo pinfo in actionInfo.ActionParameters)
                {
                    if (pinfo.Required && !parameters.ContainsKey(pinfo.ParamName))
                    {
                        throw new EInShopModuleActionMissingRequiredParameter(actionName, pinfo.ParamName);
                    }
                    // A default is added only when it is non-null and not an empty string.
                    // Example: a stored default of "" leaves the key absent, so the processor sees
                    // no value rather than an empty one.
                    if (!parameters.ContainsKey(pinfo.ParamName) && (pinfo.DefaultValue!=null && (!(pinfo.DefaultValue is string) || (string)pinfo.DefaultValue != string.Empty)))
                    {
                        parameters.Add(pinfo.ParamName, pinfo.DefaultValue);
                    }
					// Conversion runs only when both the supplied value and the default are
					// non-null and their runtime types differ; a null supplied value is passed
					// through unchanged.
					if (parameters.ContainsKey(pinfo.ParamName) && pinfo.DefaultValue != null && parameters[pinfo.ParamName] != null && parameters[pinfo.ParamName].GetType() != pinfo.DefaultValue.GetType())
                    {
						try
						{
							// Conversion goes through the shop manager's converter, and any
							// failure there becomes EInShopModuleActionParameterDataTypeMismatch
							// naming the expected and supplied types.
							parameters[pinfo.ParamName] = shopManager.ConvertToSystemType(parameters[pinfo.ParamName], pinfo.DefaultValue.GetType());
						}
						catch
						{
							throw new EInShopModuleActionParameterDataTypeMismatch(actionName, pinfo.ParamName, pinfo.DefaultValue.GetType().FullName, parameters[pinfo.ParamName].GetType().FullName);
						}
                    }
                }
            }
            return actionProcessorInstance.ProcessAction(actionName, parameters);
        }

        /// <summary>
        /// The tag must be registered as a collection. The parameter table is used without a null
        /// check and is changed in place, and a supplied value of another runtime type than the
        /// default throws instead of being converted.
        /// </summary>
        public IInShopCollection GetCollection(string tagName, InShopModuleParametersTable parameters)
        {
            shopManager.TimeLogStart("GetCollection " + tagName);
            try
            {
                InShopTagInfo tagInfo = GetTagInfo(tagName);
                if (!tagInfo.Enabled)
                    throw new EInShopModuleTagIsDisabled(tagName);
                IInShopModuleTagProcessor tagProcInstance = GetTagProcessorInstance(tagInfo);

                if (tagInfo.TagType != (int)InShopModuleTagType.TagIsCollection)
                    throw new EInShopModuleIncorrectTagType();

                foreach (InShopTagParameterInfo pinfo in tagInfo.TagParameters)
                {
                    if (pinfo.Required && !parameters.ContainsKey(pinfo.ParamName))
                        throw new EInShopModuleTagMissingRequiredParameter(tagName + ";" + pinfo.ParamName);
                    if (!parameters.ContainsKey(pinfo.ParamName))
                        parameters.Add(pinfo.ParamName, pinfo.DefaultValue);

                    if (parameters[pinfo.ParamName].GetType() != pinfo.DefaultValue.GetType())
                    {
                        throw new EInShopModuleTagParameterDataTypeMismatch(tagName, pinfo.ParamName,
                            pinfo.DefaultValue.GetType().FullName,
                            parameters[pinfo.ParamName].GetType().FullName);
                    }
                }

                setTagCachingOption(tagName, tagInfo);

                return tagProcInstance.GetCollection(tagName, parameters);
            }
            finally
            {
                shopManager.TimeLogStop("GetCollection " + tagName);
            }
        }

        /// <summary>
        /// Same validation as the overload without Identity, which is only passed through to the
        /// processor.
        /// </summary>
        public IInShopCollection GetCollection(string tagName, string Identity, InShopModuleParametersTable parameters)
        {
            shopManager.TimeLogStart("GetCollection " + tagName );
            try
            {
                InShopTagInfo tagInfo = GetTagInfo(tagName);
                if (!tagInfo.Enabled)
                    throw new EInShopModuleTagIsDisabled(tagName);
                IInShopModuleTagProcessor tagProcInstance = GetTagProcessorInstance(tagInfo);

                if (tagInfo.TagType != (int)InShopModuleTagType.TagIsCollection)
                    throw new EInShopModuleIncorrectTagType();

                foreach (InShopTagParameterInfo pinfo in tagInfo.TagParameters)
                {
                    if (pinfo.Required && !parameters.ContainsKey(pinfo.ParamName))
                        throw new EInShopModuleTagMissingRequiredParameter(tagName + ";" + pinfo.ParamName);
                    if (!parameters.ContainsKey(pinfo.ParamName))
                        parameters.Add(pinfo.ParamName, pinfo.DefaultValue);

                    if (parameters[pinfo.ParamName].GetType() != pinfo.DefaultValue.GetType())
                    {
                        throw new EInShopModuleTagParameterDataTypeMismatch(tagName, pinfo.ParamName,
                            pinfo.DefaultValue.GetType().FullName,
                            parameters[pinfo.ParamName].GetType().FullName);
                    }
                }

                setTagCachingOption(tagName, tagInfo);

                return tagProcInstance.GetCollection(tagName, Identity, parameters);
            }
            finally
            {
                shopManager.TimeLogStop("GetCollection " + tagName );
            }
        }

		/// <summary>
		/// A Unit value becomes its numeric Value truncated to int, whatever the default's type.
		/// Example: 12.7px gives 12. Every other value goes through Convert.ChangeType to the
		/// default's type, so "5" against an Int32 default gives 5, while "abc" fails and is
		/// rethrown as a mismatch with the conversion message appended to the type name.
		/// </summary>
		private object ChangeParamType(string tagName, string currentParamName, object currentParam, object defaultParam)
		{
			try
			{
				Type currentType = currentParam.GetType();
				Type defaultType = defaultParam.GetType();

				if (currentType.Equals(typeof(Unit)))
				{
					Unit cp = (Unit)currentParam;
					return ((int)cp.Value);
				}

				return Convert.ChangeType(currentParam, defaultType);
			}
			catch (Exception ex)
			{
				throw new EInShopModuleTagParameterDataTypeMismatch(tagName, currentParamName,
					defaultParam.GetType().FullName, currentParam.GetType().FullName + ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// Returns false when the modules folder does not exist. Otherwise it clears the whole
		/// registry if at least one DLL is present, then registers the files in the order returned
		/// and stops at the first failure. A folder with no DLLs returns true and leaves the
		/// registry untouched.
		/// </summary>
		public bool RegisterModules()
		{
			bool result = true;

			string filePath = getPhysicalApplicationPath();
			string folderPath = System.IO.Path.Combine(filePath, configManager.ReadValue("Shop.Modules", "ModulesFolder"));
			if (!System.IO.Directory.Exists( folderPath ))
				return false;

			// Only the folder itself is searched, not subfolders.
			string[] moduleFileNames = System.IO.Directory.GetFiles( folderPath, "*.dll" );
            // The registry is cleared before and outside any per-module transaction, so a later
            // failing module leaves the registry holding only the modules registered before it.
            if (moduleFileNames.Length > 0)
                DeleteModules();
            foreach (string moduleFileName in moduleFileNames)
            {
				if (result)
					result = RegisterModule(moduleFileName);
				else
					break;
			}
			return result;
		}

		/// <summary>
		/// A null default is recorded as System.Int32; action parameters use this, while tag
		/// parameters take the type straight from their non-null default.
		/// </summary>
		private string GetTypeFullName(object value)
		{
			string pType = string.Empty;
			if (value != null)
				pType = value.GetType().FullName;
			else
				pType = typeof(int).FullName;
			return pType;
		}

		/// <summary>
		/// Produces the text stored as a parameter default. A null becomes int.MinValue
		/// ("-2147483648"), which with GetTypeFullName records a null action default as that Int32
		/// value. Floats and doubles use en-US formatting, so 1.5 is stored as "1.5"; unsupported
		/// types are stored as an empty string.
		/// </summary>
		private string GetStringRepresentationOfValue(object value)
		{
			if (value == null)
				return int.MinValue.ToString();

			if (value.GetType() == typeof(string) ||
				value.GetType() == typeof(short) ||
				value.GetType() == typeof(int) ||
				value.GetType() == typeof(long))
				return Convert.ToString(value);

			if (value.GetType() == typeof(bool))
				return ((bool)value ? "1" : "0");

			if (value.GetType() == typeof(float))
				return ((float)value).ToString(new CultureInfo("en-US"));

			if (value.GetType() == typeof(double))
				return ((double)value).ToString(new CultureInfo("en-US"));

			if (value.GetType() == typeof(DateTime))
				return ((DateTime)value).Ticks.ToString();

			return string.Empty;
		}

		/// <summary>
		/// Returns the distinct file names of modules whose action processors are registered as
		/// event processors for an event interface declared by the named module, matched with or
		/// without ".dll". A null name is sent as an empty string and matches nothing unless a
		/// module is stored under an empty name.
		/// </summary>
		private List<string> GetEventProcesors(string eventModule)
		{
            List<string> lst = new List<string>();
            string query = @"SELECT distinct SMA_InShopModule.strModuleFileName from
                        SMA_InShopModule
                        inner join
                        SMA_InShopModuleActionProcessor
                        on SMA_InShopModule.intModuleID = SMA_InShopModuleActionProcessor.intModuleID
                        inner join 
                        SMA_InshopModuleEventProcessor
                        on
                        SMA_InShopModuleActionProcessor.intActionProcessorID = SMA_InshopModuleEventProcessor.intIDActionProcessor
                        inner join
                        SMA_InShopModuleEventInterface
                        on 
                        SMA_InshopModuleEventProcessor.intIDEventInterface = SMA_InShopModuleEventInterface.intEventsInterfaceID
						inner join
						SMA_InShopModule as SMA_InShopModule1
						on SMA_InShopModule1.intModuleID = SMA_InShopModuleEventInterface.intModuleID
                        WHERE
                        SMA_InShopModule1.strModuleFileName = @strModuleFileName or SMA_InShopModule1.strModuleFileName = @strModuleFileName + '.dll'";
			using (SqlDataReader dr = dbEngine.ExecuteReader(CommandType.Text, query, new SqlParameter("@strModuleFileName", eventModule ?? string.Empty)))
			{
				while (dr.Read())
				{
					lst.Add(dr.GetString(0));
				}
			}
            return lst;
		}



		/// <summary>
		/// Public entry point in which a missing module file is rethrown instead of being ignored.
		/// </summary>
		public bool RegisterModule(string moduleFileName)
		{
			return RegisterModule(moduleFileName, false);
		}

		/// <summary>
		/// Registers one DLL: skips the core interface library, loads the assembly, finds its
		/// module class and rewrites its registry rows inside a transaction, then re-registers the
		/// modules that handle its event interfaces. Returns false when any step fails, with the
		/// error handed to SetLastError. An assembly without a public, non-abstract IInShopModule
		/// class returns true and leaves the registry untouched.
		/// </summary>
		private bool RegisterModule(string moduleFileName, bool ignoreModuleMissing)
		{
			bool result = true;
            // Case-insensitive comparison on the file name only, so the core library is skipped
            // from any folder.
            if (Path.GetFileName(moduleFileName).ToLower().CompareTo("InShopModuleInterface.dll".ToLower()) == 0)//Is core module
                return result;

            string fPath = System.IO.Path.GetDirectoryName(moduleFileName);
            Assembly assembly;
            try
            {
                assembly = System.Reflection.Assembly.LoadFrom(moduleFileName);
            }
            catch (FileNotFoundException)
            {
                // Set only on recursive calls for dependents, so a dependent whose DLL has
                // disappeared is skipped and counted as success.
                if (ignoreModuleMissing)
                    return result;
                throw;
            }

            // get all types from that assembly
            System.Type[] classes = assembly.GetTypes();

			bool isValid = false;
			Type assemblyClass = null;

			//Module could be only one class
			foreach (Type class1 in classes)
			{
				Type instanceOfInShopModuleClass = class1;
				// Only the first public, non-abstract class implementing IInShopModule is used;
				// further ones in the same assembly are ignored.
				if (instanceOfInShopModuleClass.IsPublic && !instanceOfInShopModuleClass.IsAbstract)
				{
					if (instanceOfInShopModuleClass.GetInterface("Quaretix.InShop.Modules.IInShopModule") != null)
					{
						isValid = true;
						assemblyClass = instanceOfInShopModuleClass;
						break;
					}
				}
			}

			if (isValid && result)
			{
				if (assemblyClass != null)
				{
					// Requires a public parameterless constructor; this instance only supplies the
					// descriptive values written to the module row.
					IInShopModule inShopModuleInstance = (IInShopModule)System.Activator.CreateInstance(assemblyClass);
					bool processTransaction = true;
					// A transaction is started only when none is active; a nested registration
					// joins the caller's transaction and leaves commit or rollback to it.
					if (!dbEngine.IsTransactionActive)
						dbEngine.BeginTransaction();
					else
						processTransaction = false;
					try
					{
						try
						{
							// Dependents are read before the delete so the list comes from the
							// module's existing interface rows.
							List<string> eventprocessors = this.GetEventProcesors(System.IO.Path.GetFileName(moduleFileName));
							this.DeleteModule(System.IO.Path.GetFileName(moduleFileName));
							// Text sizes follow the stored procedure's parameters: 255 characters
							// for each text field and 2048 for the description.
							SqlParameter[] sqlParameters2 = new SqlParameter[9];
							sqlParameters2[0] = new SqlParameter("@strModuleName", SqlDbType.NVarChar, 255);
							sqlParameters2[0].Value = inShopModuleInstance.GetModuleName();
							sqlParameters2[1] = new SqlParameter("@strModuleFileName", SqlDbType.NVarChar, 255);
							sqlParameters2[1].Value = System.IO.Path.GetFileName(moduleFileName);
							sqlParameters2[2] = new SqlParameter("@strModuleDescription", SqlDbType.NVarChar, 2048);
							sqlParameters2[2].Value = inShopModuleInstance.GetModuleDescription();
							sqlParameters2[3] = new SqlParameter("@intModuleMajorVersion", SqlDbType.Int);
							sqlParameters2[3].Value = inShopModuleInstance.GetMajorVersion();
							sqlParameters2[4] = new SqlParameter("@intModuleMinorVersion", SqlDbType.Int);
							sqlParameters2[4].Value = inShopModuleInstance.GetMinorVersion();
							sqlParameters2[5] = new SqlParameter("@strAuthor", SqlDbType.NVarChar, 255);
							sqlParameters2[5].Value = inShopModuleInstance.GetAuthor();
							sqlParameters2[6] = new SqlParameter("@strCompany", SqlDbType.NVarChar, 255);
							sqlParameters2[6].Value = inShopModuleInstance.GetCompany();
							sqlParameters2[7] = new SqlParameter("@strCopyright", SqlDbType.NVarChar, 255);
							sqlParameters2[7].Value = inShopModuleInstance.GetCopyright();
							sqlParameters2[8] = new SqlParameter("@strActivationKey", SqlDbType.NVarChar, 255);
							sqlParameters2[8].Value = inShopModuleInstance.GetActivationKey();
							// The insert returns the new module ID, which every processor,
							// interface and page-identifier row below references.
							int moduleId = Convert.ToInt32(dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModule_Insert", sqlParameters2));
							foreach (Type class1 in classes) // because processing actions - all classes are required
							{
								Type instanceOfInShopModuleClass = class1;
								// GetInterface on an interface type searches the interfaces it
								// extends, so interfaces deriving from IInshopEventProcessor are
								// registered, while IInshopEventProcessor itself would not match.
								if (instanceOfInShopModuleClass.IsPublic && instanceOfInShopModuleClass.IsInterface &&
									instanceOfInShopModuleClass.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null)
								{
									if (instanceOfInShopModuleClass.IsInterface && instanceOfInShopModuleClass.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null)
									{
										List<string> interfaceEventProcessors = this.GetEventProcesors(instanceOfInShopModuleClass.FullName);

										int interfaceId = Convert.ToInt32(this.dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleEventInterface_Insert", new SqlParameter("@intModuleID", moduleId), new SqlParameter("@strClassName", instanceOfInShopModuleClass.FullName)));
									}
								}

								// A class implementing both processor interfaces gets a tag
								// processor row and an action processor row, each created from a
								// separate instance.
								if (instanceOfInShopModuleClass.IsPublic && !instanceOfInShopModuleClass.IsAbstract)
								{
									//TagProcessory
									if (instanceOfInShopModuleClass.GetInterface("Quaretix.InShop.Modules.IInShopModuleTagProcessor") != null)
									{
										int tagprocessorId = Convert.ToInt32(this.dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTagProcessor_Insert", new SqlParameter("@intModuleID", moduleId), new SqlParameter("@strClassName", instanceOfInShopModuleClass.FullName)));
										// Instantiated only to ask for its supported tags;
										// Initialize is not called on it, and runtime processors
										// are created separately.
										IInShopModuleTagProcessor tag_procinstance = (IInShopModuleTagProcessor)System.Activator.CreateInstance(instanceOfInShopModuleClass);
										List<InShopModuleTagInfo> tags_support = tag_procinstance.GetSupportedTags();
										if (tags_support != null)
										{
											foreach (InShopModuleTagInfo tag in tags_support)
											{
												int tagId = Convert.ToInt32(this.dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTag_Insert",
													   new SqlParameter("@intTagProcessorID", tagprocessorId),
													   new SqlParameter("@strTagName", tag.TagName),
													   new SqlParameter("@strTagDescription", tag.TagDescription == null ? String.Empty : tag.TagDescription),
													   new SqlParameter("@intTagType", (int)tag.TagType),
													   new SqlParameter("@intPrecompilableType", (int)tag.PrecompilableType))
													);

												// The parameter type comes from the default's
												// runtime type, so a tag parameter with a null
												// default throws here and the outer catch fails the
												// whole module's registration.
												foreach (InShopModuleTagInfoParam ptag in tag.TagParameters)
												{
													this.dbEngine.ExecuteProcedureNonQuery(
														"SMA_InShopModuleTagParameter_Insert",
														new SqlParameter("@intTagID", tagId),
														new SqlParameter("@strParamName", ptag.ParamName),
														new SqlParameter("@strParamDescription", ptag.ParamDescription == null ? String.Empty : ptag.ParamDescription),
														new SqlParameter("@strParamType", ptag.DefaultValue.GetType().FullName),
														new SqlParameter("@strDefaultValue", this.GetStringRepresentationOfValue(ptag.DefaultValue)),
														new SqlParameter("@bitRequired", ptag.Required));

												}
											}
										}
									}

									if (instanceOfInShopModuleClass.GetInterface("Quaretix.InShop.Modules.IInShopModuleActionProcessor") != null)
									{
										int actionProcessorId = Convert.ToInt32(this.dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleActionProcessor_Insert",
																new SqlParameter("@intModuleID", moduleId), new SqlParameter("@strClassName", instanceOfInShopModuleClass.FullName)));

										// Instantiated only to list its actions, page identifiers
										// and interfaces; Initialize is not called on it.
										IInShopModuleActionProcessor action_procinstance = (IInShopModuleActionProcessor)System.Activator.CreateInstance(instanceOfInShopModuleClass);

										List<InShopModuleActionInfo> actions_support = action_procinstance.GetSupportedActions();
										if (actions_support != null)
										{
											foreach (InShopModuleActionInfo action in actions_support)
											{
												int actionId = Convert.ToInt32(this.dbEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleAction_Insert",
														  new SqlParameter("@intActionProcessorID", actionProcessorId),
														  new SqlParameter("@strActionName", action.ActionName),
														  new SqlParameter("@strActionDescription", action.ActionDescription)));
												foreach (InShopModuleActionInfoParam para in action.ActionParameters)
												{
													this.dbEngine.ExecuteProcedureNonQuery(
														"SMA_InShopModuleActionParameter_Insert",
														new SqlParameter("@intActionID", actionId),
														new SqlParameter("@strParamName", para.ParamName),
														new SqlParameter("@strParamDescription", para.ParamDescription == null ? String.Empty : para.ParamDescription),
														new SqlParameter("@strParamType", GetTypeFullName(para.DefaultValue)),
														new SqlParameter("@strDefaultValue", GetStringRepresentationOfValue(para.DefaultValue)),
														new SqlParameter("@bitRequired", para.Required)
														);

												}
											}
										}

										//Page identificators
										List<InshopModulePageIdentifierInfo> pageIdents = action_procinstance.GetSupportedPageIdentifiers();
										if (pageIdents != null)
										{
											foreach (InshopModulePageIdentifierInfo pageIdent in pageIdents)
											{
												this.dbEngine.ExecuteProcedureNonQuery("SMA_InShopModulePageIdentifier_Insert",
													new SqlParameter("@strPageIdentName", pageIdent.PageIdentName),
													new SqlParameter("@intModuleID", moduleId),
													new SqlParameter("@bitDefault", pageIdent.IsDefault),
													new SqlParameter("@strPageIdentDescription", pageIdent.PageIdentDescription == null? String.Empty : pageIdent.PageIdentDescription),
													new SqlParameter("@strKeyword", pageIdent.Keyword == null ? String.Empty : pageIdent.Keyword)
												);
											}
										}

										// Adds one event-processor row for each implemented
										// interface that extends IInshopEventProcessor, all
										// carrying the priority from ModulePriorityAttribute on
										// the class, or 0 without it.
										Type[] interfaceTypes = instanceOfInShopModuleClass.GetInterfaces();
										foreach (Type interfaceType in interfaceTypes)
										{
											if (interfaceType.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null)
											{
												int priority = 0;
												object[] attrs = instanceOfInShopModuleClass.GetCustomAttributes(typeof(ModulePriorityAttribute), false);
												if (attrs != null && attrs.Length > 0)
												{
													priority = ((ModulePriorityAttribute)attrs[0]).Priority;
												}
												this.dbEngine.ExecuteProcedureNonQuery("SMA_InShopModuleEventProcessor_Insert",
													new SqlParameter("@intIDActionProcessor", actionProcessorId),
													new SqlParameter("@interface", interfaceType.FullName),
													new SqlParameter("@intPriority", priority));
											}
										}
									}
								}
							}
							// The key is added before dependents are processed and removed in
							// finally, so a cycle stops. Example: registering A finds dependent B,
							// registering B finds A, and A is skipped because its key is still
							// present.
							string registeringKey = System.IO.Path.GetFileName(moduleFileName).ToLower();
							registeringModules.Add(registeringKey);
							try
							{
								foreach (string pppath in eventprocessors)
								{
									// Dependent modules are re-registered from the same folder with
									// missing files tolerated. A module whose DLL is gone is then
									// skipped instead of failing this registration. Modules already
									// being registered further up this chain are skipped.
									if (registeringModules.Contains(System.IO.Path.GetFileName(pppath).ToLower()))
										continue;
									// Dependent files are looked for beside the current module. A
									// dependent's failure sets result to false, so this call rolls
									// back everything it started, dependents included.
									if (!this.RegisterModule(System.IO.Path.Combine(fPath, pppath), true))
										result = false;
								}
							}
							finally
							{
								registeringModules.Remove(registeringKey);
							}
						}
						catch (FileNotFoundException )
						{
							if (!ignoreModuleMissing)
							{
								throw;
							}
						}

						// Only the call that began the transaction commits or rolls back; a
						// joining call leaves that decision to its caller.
						if (processTransaction)
						{
							if (result)
								this.dbEngine.CommitTransaction();
							else
								this.dbEngine.RollbackTransaction();
						}
					}
					catch (Exception modRegistration)
					{
						if (processTransaction)
							this.dbEngine.RollbackTransaction();
						result = false;
						this.shopManager.SetLastError(modRegistration);
					}

					inShopModuleInstance = null;
				}
			}
			assembly = null;

			return result;
		}

		/// <summary>
		/// Clears every module from the registry in one stored procedure; failures are recorded
		/// through SetLastError and reported as false.
		/// </summary>
		public bool DeleteModules()
		{
			try
			{
				dbEngine.ExecuteNonQuery(CommandType.StoredProcedure, "SMA_InShopModule_DeleteAllModules");
				return true;
			}
			catch (Exception ex)
			{
				shopManager.SetLastError(ex);
				return false;
			}
		}

		/// <summary>
		/// Deletes by file name only, directory stripped; every exception is swallowed and reported
		/// as false, and RegisterModule does not check the result.
		/// </summary>
		public bool DeleteModule(string moduleFileName)
		{
			try
			{
				dbEngine.ExecuteSP("SMA_InShopModule_Delete", Path.GetFileName(moduleFileName));
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Vyrazeni pouzivani tagu
		/// </summary>
		/// <param name="tagName">Jmeno tagu.</param>
		/// <param name="state">Zda je tag povolen?</param>
		/// <returns>Uspech operace.</returns>
		public bool SetTagState(string tagName, bool state)
		{
			// Updates the flag in the database and drops the lower-case cache entry so new lookups
			// reload it; metadata already held in a manager's instance memo keeps the old flag.
			try
			{
				dbEngine.ExecuteSP("SMA_InShopModuleTag_SetTagState", tagName, state);
				cacheManager.Remove(CacheObjectTypes.TagInfo, tagName.ToLower(), 0, 0, 0, 0, 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Vyrazeni pouzivani akce
		/// </summary>
		/// <param name="actionName">Jmeno akce.</param>
		/// <param name="state">Zda ma akce byt povolena?</param>
		/// <returns>Uspech akce</returns>
		public bool SetActionState(string actionName, bool state)
		{
			// Action metadata has no instance memo, so once the cache entry is dropped the next
			// GetActionInfo rereads the flag from the database.
			try
			{
				dbEngine.ExecuteSP("SMA_InShopModuleAction_SetActionState", actionName, state);
				cacheManager.Remove(CacheObjectTypes.ActionInfo, actionName.ToLower(), 0, 0, 0, 0, 0);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Vraci ID modulu s daným nazvem souboru
		/// </summary>
		/// <param name="moduleFileName">Nazev souboru dll akce. 0 pokud modul neexistuje</param>
		public int GetModuleID(string moduleFileName)
		{
			// Searches only assemblies already loaded into the module container, not the registry,
			// so a registered module that no tag or action has loaded yet returns 0.
			InShopModuleInfo modInfo = inshopModuleContainer.GetModuleByFileName(moduleFileName);
			if (modInfo == null)
			{
				return 0;
			}
			else
				return modInfo.ModuleID;
		}

		/// <summary>
		/// Vraci výchozí parametr pro tag. Vraci NULL pokud se nepodarilo parametr nastavit.
		/// </summary>
		/// <param name="tagName">Název tagu</param>
		/// <returns>Nazev parametru</returns>
		public string GetTagDefaultParameter(string tagName)
		{
			// GetTagInfo throws EInShopModuleTagIsNotExists for an unknown tag, so that case
			// raises an exception instead of returning null; null comes back only when the tag has
			// none of the known parameter names.
			InShopTagInfo tagInfo = GetTagInfo(tagName);
			if (tagInfo != null)
			{
				string parameterName = tagInfo.GetDefaultParameter();
				return parameterName;
			}
			return null;
		}

		/// <summary>
		/// Parameters named expression or eval in any tag, and value1 or value2 of mathoperation,
		/// keep their content unparsed; everything else is parsed for tags. Example:
		/// ("MathOperation", "Value1") forms "mathoperation.value1" and gives IgnoreContent, while
		/// ("MathOperation", "Result") gives Tags.
		/// </summary>
		public ParseType GetTagParameterParsingType(string tagName, string paramName)
		{
			//thats for all concrete modules may not implement this but most occurance will be caught
			//intelligent design naming the parameters
			switch (paramName.ToLower())
			{
				case "expression":
				case "eval":
					return ParseType.IgnoreContent;
			}
			string fourmula = tagName.ToLower() + "." + paramName.ToLower();
			switch (fourmula)
			{
				case "mathoperation.value1":
				case "mathoperation.value2":
					return ParseType.IgnoreContent;
			}
			return ParseType.Tags;
		}

		/// <summary>
		/// Loads the tag's module the same way GetTagProcessorInstance does, then returns the first
		/// type whose simple name equals the tag name, ignoring case, and that derives from the
		/// base type resolved below; returns null when none matches.
		/// </summary>
		private Type getTagObjectType(InShopTagInfo tagInfo)
		{
			InShopModuleInfo modInfo = inshopModuleContainer.GetModuleByID(tagInfo.ModuleID);
			if (modInfo == null)
			{
				(shopManager as ShopManager).DebugToDB("tag processor loading");
				modInfo = new InShopModuleInfo();

				string filePath = getPhysicalApplicationPath();

				modInfo.ModuleFileName = System.IO.Path.Combine(System.IO.Path.Combine(filePath, configManager.ReadValue("Shop.Modules", "ModulesFolder")),
					tagInfo.ModuleFileName);
				modInfo.ModuleID = tagInfo.ModuleID;
				modInfo.AssemblyInstance = System.Reflection.Assembly.LoadFrom(modInfo.ModuleFileName);
				inshopModuleContainer.Add(modInfo);
				(shopManager as ShopManager).DebugToDB("tag processor loaded");
			}


			Type[] configTagTypes = modInfo.AssemblyInstance.GetTypes();

			// IsSubclassOf needs this resolved type to be non-null, so the assembly-qualified name
			// must resolve for the search to run.
			Type instanceOfCustomTagClass =
				System.Type.GetType("Quaretix.InShop.Modules.InShopBaseTagProvider, InShopBaseTagProvider.dll, ");
			foreach (Type type in configTagTypes)
			{
				if (type.Name.ToLower() == tagInfo.TagName.ToLower() && type.IsSubclassOf(instanceOfCustomTagClass))
				{
					return type;
				}

			}
			return null;
		}
	}
}
