using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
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

        [Theory]
        [InlineData("Programs/Designer/Config")]
        [InlineData("Site/inshop/bin/config")]
        public void ShippedConfigurationHoldsWhatTheLoginReadsAndStores(string configFolder)
        {
            // Without a server the login stops at the account read; what follows it is looked up as the
            // objects do: the account's ISObject (its nest) is read by key, the session is inserted with
            // its mapped columns taken from the session's attribute fields by name.
            BusinessLayerConfig config = new BusinessLayerConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", configFolder));
            BusinessObjectConfig isObject = (BusinessObjectConfig)config.BusinessObjects["ISOBJECT"];
            Assert.NotNull(isObject.FindProcedureByType("READOBJECT"));
            BusinessObjectConfig session = (BusinessObjectConfig)config.BusinessObjects["SESSION"];
            Assert.NotNull(session.FindProcedureByType("INSERTOBJECT"));
            Assert.NotEmpty(session.MappedColumns);
            foreach (MappedColumn column in session.MappedColumns)
                Assert.NotNull(typeof(SessionAttributes).GetField(column.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public));
        }
    }
}
