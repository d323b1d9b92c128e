/*
 * Implements IBaseShopManager as a RealProxy, so each call on the interface returned by Manager
 * reaches Invoke as a message and is answered according to the method name. A test fills Tags,
 * DataCache or Page before the code under test runs, and afterwards inspects Calls, DataCache or
 * Logged, which Invoke fills as it handles ProcessTag, the cache calls and LogToDB.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Web.UI;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Modules;

namespace Tests.Shop
{
    // The shop manager as the parser and the loaders see it, without a database: tags answer from
    // Tags, the data cache is a table, the object cache a real CacheManager; other members give defaults.
    public class FakeShopManager : RealProxy
    {
        /// <summary>
        /// Every ProcessTag call in order, with the tag name and its parameters, recorded whether
        /// or not a handler answered it.
        /// </summary>
        public readonly List<KeyValuePair<string, InShopModuleParametersTable>> Calls = new List<KeyValuePair<string, InShopModuleParametersTable>>();
        /// <summary>
        /// Lookup ignores case, and a tag with no handler returns null.
        /// </summary>
        public readonly Dictionary<string, Func<InShopModuleParametersTable, object>> Tags = new Dictionary<string, Func<InShopModuleParametersTable, object>>(StringComparer.OrdinalIgnoreCase);
        public readonly Hashtable DataCache = new Hashtable();
        public readonly List<object> Logged = new List<object>();
        public Page Page;
        private readonly CacheManager _cache;
        private readonly Hashtable _pageCache = new Hashtable();
        private bool _json;

        /// <summary>
        /// The proxy presents the IBaseShopManager interface, and each instance's cache manager
        /// gets its own fresh temp directory.
        /// </summary>
        public FakeShopManager() : base(typeof(IBaseShopManager))
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            _cache = new CacheManager("CacheInDiskStrip", "CacheInMemoryBase", dir);
        }

        public IBaseShopManager Manager
        {
            // Every call made through the returned interface lands in Invoke on this instance, so
            // all callers share its recorded state.
            get { return (IBaseShopManager)GetTransparentProxy(); }
        }

        public override IMessage Invoke(IMessage msg)
        {
            // Property accessors arrive as get_ and set_ method names, so they are matched in the
            // same switch as methods.
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            object result = null;
            switch (call.MethodName)
            {
                case "get_CacheManager": result = _cache; break;
                case "get_PageCache": result = _pageCache; break;
                case "get_Page": result = Page; break;
                case "get_JSONResult": result = _json; break;
                case "set_JSONResult": _json = (bool)args[0]; break;
                case "GetCollectionIdentity": result = string.Empty; break;
                case "GetTagDefaultParameter": result = "parameter"; break;
                case "GetTagParameterParsingType": result = ParseType.Other; break;
                // The cache key is the second argument when loading but the first when saving.
                case "LoadDataFromCache": result = DataCache[args[1]]; break;
                case "SaveDataToCache": DataCache[args[0]] = args[1]; break;
                case "LogToDB": Logged.Add(args[0]); break;
                case "ProcessTag":
                    // Name and parameters are read from the last two arguments, so any ProcessTag
                    // overload that ends with those two is handled the same way.
                    string name = (string)args[args.Length - 2];
                    InShopModuleParametersTable parameters = (InShopModuleParametersTable)args[args.Length - 1];
                    Calls.Add(new KeyValuePair<string, InShopModuleParametersTable>(name, parameters));
                    Func<InShopModuleParametersTable, object> tag;
                    result = Tags.TryGetValue(name, out tag) ? tag(parameters) : null;
                    break;
                default:
                    // Calls not listed above return null for reference types and a default value
                    // (zero or false) for value types, because null cannot be given back where a
                    // value type is expected.
                    Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                    if (returnType.IsValueType && returnType != typeof(void))
                        result = Activator.CreateInstance(returnType);
                    break;
            }
            // No out arguments are returned, only the result.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
