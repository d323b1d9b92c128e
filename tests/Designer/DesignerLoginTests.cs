using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Xunit;

namespace Tests.Designer
{
    public class DesignerLoginTests
    {
        [Fact]
        public void LoginWithTheShippedConfigurationReachesTheDatabase()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);

            // As the main window logs in to the first warehouse, with the business configuration shipped beside Designer.exe.
            LogObject logObject = new LogObject(true, folder);
            DBEngine dbEngine = new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, logObject, null);
            Hashtable config = new Hashtable();
            config.Add("ConfigPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config"));
            BusinessCore businessCore = new BusinessCore(dbEngine, logObject, new CacheManager("CacheEmpty", "CacheInMemoryBase", folder), config);

            // The account is read by user name from the database: the unreachable server answers, not a missing config.
            Assert.Throws<SqlException>(() => businessCore.Login("shopadmin", ""));
        }
    }
}
