/*
 * Builds a BusinessCore that never reaches a database, for tests that only build and filter
 * objects in memory. The DBEngine points at an unreachable server, and the core reads its config
 * from the given directory. Once the core exists, reflection puts a Nest and a Session into
 * private fields, with their constructors never run. These objects have only the attribute fields
 * set here, so code that reads anything else from them sees defaults.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

namespace Tests.BusinessLayer
{
    /// <summary>
    /// A BusinessCore over an unreachable DBEngine and the given ConfigDir, set up as a login
    /// leaves it: logged in (account 1, nest 1), cache off, default language 1, so objects and
    /// collections can be built and filtered in memory.
    /// </summary>
    internal static class OfflineBusinessCore
    {
        /// <summary>
        /// The declaring type is passed because GetField with NonPublic does not find private
        /// fields declared on a base class; _SaveState is declared on BaseBusinessObject.
        /// </summary>
        private static void SetField(object target, Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        public static BusinessCore Create(string configDir)
        {
            // A separate temporary folder for the log and the cache.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            LogObject logObject = new LogObject(true, folder);
            DBEngine dbEngine = new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, logObject, null);
            Hashtable config = new Hashtable();
            config.Add("ConfigPath", configDir);
            BusinessCore core = new BusinessCore(dbEngine, logObject, new CacheManager("CacheEmpty", "CacheInMemoryBase", folder), config);

            core.Cache.Enabled = false;
            core.DefaultLangIDForCacheDisabled = 1;
            // GetUninitializedObject skips the constructor, so every field stays at its default
            // until set below.
            Nest nest = (Nest)FormatterServices.GetUninitializedObject(typeof(Nest));
            NestAttributes nestAttributes = new NestAttributes();
            nestAttributes.IDNest = 1;
            SetField(nest, typeof(Nest), "_Attributes", nestAttributes);
            Session session = (Session)FormatterServices.GetUninitializedObject(typeof(Session));
            SessionAttributes sessionAttributes = new SessionAttributes();
            sessionAttributes.IDAccount = 1;
            sessionAttributes.IDNest = 1;
            SetField(session, typeof(Session), "_Attributes", sessionAttributes);
            SetField(session, typeof(Session), "_UserNest", nest);
            SetField(session, typeof(BaseBusinessObject), "_SaveState", EnumSaveState.INSERTED);
            SetField(core, typeof(BusinessCore), "_Session", session);
            return core;
        }
    }
}
