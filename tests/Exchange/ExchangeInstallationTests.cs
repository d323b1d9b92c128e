/*
 * Checks that the exchange parts of an installation work from the built output: each test resolves
 * paths from the sources root shared in Sources, uses ProgramRoot to find a built program and
 * fails early when its exe is absent, then reads the configuration shipped there. The tests cover
 * the business configuration, the exchange configuration's sections, reading an export schema from
 * a file, and deploying every data connector.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.ExternalShopConnectors;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.MoneyConnectors;
using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.PohodaConnectors;
using Quaretix.InShop.UniversalXMLConnectors;
using Xunit;

namespace Tests.Exchange
{
    public class ExchangeInstallationTests
    {
        /// <summary>
        /// Four levels above the test's base directory; every path into Programs starts here.
        /// </summary>
        private static readonly string Sources = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        // The root the exchange resolves its folders against (InshopInstaller.GetRoot: the folder above the exe).
        private static string ProgramRoot(string program, string exe)
        {
            // TrimEnd is needed because BaseDirectory ends with a separator; without it
            // GetDirectoryName would only drop that separator and not step up one folder, so a
            // different folder name would select the program's build folder.
            string bin = Path.Combine(Sources, "Programs", program, "bin", Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar))), "Bin");
            // The exe name is the failure message, so a missing build names the program.
            Assert.True(File.Exists(Path.Combine(bin, exe)), exe);
            // The folder above Bin, left as a ".." path that Path.Combine and the file APIs
            // resolve.
            return Path.Combine(bin, "..");
        }

        // Item 1: the scheduler's exchange tasks read the business configuration through the root above
        // Bin; with it there the account's login goes on to SQL Server.
        [Fact]
        public void SchedulerRootHoldsTheBusinessConfigurationTheExchangeReads()
        {
            string root = ProgramRoot("Scheduler", "InshopSchedulerService.exe");
            // Only asserts that the Designer is built as well; its root is not used.
            ProgramRoot("Designer", "Designer.exe");
            ConfigManager config = new ConfigManager();
            config.LoadConfig(Path.Combine(root, "Config", "config.xml"));
            Hashtable parameters = new Hashtable();
            // The business core gets its configuration folder as the scheduler root joined with
            // the value configured under Shop.Directories.BusinessCore.
            parameters.Add("ConfigPath", Path.Combine(root, config.ReadValue("Shop.Directories.BusinessCore", "Config")));
            // A fresh random folder for the log and the cache, so runs share no files.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            LogObject log = new LogObject(true, folder);
            // The DBEngine points at a server that cannot be reached, so the login can get no
            // further than the connection.
            BusinessCore core = new BusinessCore(new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, log, null), log, new CacheManager("CacheEmpty", "CacheInMemoryBase", folder), parameters);

            Assert.Throws<SqlException>(() => core.Login("shopadmin", ""));
        }

        // Item 2: each exchange type the Designer's agendas and the scheduler's tasks name has its
        // section in the shipped exchange configuration; another type ends in ELoadExchangeCfg.
        [Fact]
        public void ExchangeConfigurationHoldsTheExchangeTypesTheProgramsName()
        {
            string root = ProgramRoot("Scheduler", "InshopSchedulerService.exe");
            ConfigManager config = new ConfigManager();
            config.LoadConfig(Path.Combine(root, "Config", "config.xml"));
            string file = Path.Combine(root, config.ReadValue("Shop.Exchange.Config", "ConfigFile"));

            // Each name must come back as the Name of the section ExchangeConfig picks from the
            // file.
            foreach (string type in new string[] { "CATALOGUE", "CUSTOMERS_ORDERS", "CUSTOMERS", "ORDERS", "SETTINGS", "WEBCONFIG", "MAILING" })
                Assert.Equal(type, new ExchangeConfig(file, type).Configuration.Name);
            Assert.Throws<ELoadExchangeCfg>(() => new ExchangeConfig(file, "NOSUCHTYPE"));
            // The one-argument form reads a whole configuration file of its own rather than a
            // typed section.
            Assert.NotNull(new ExchangeConfig(Path.Combine(root, "ExchangeClient", "orders_pohoda_export.xml")).Configuration);
        }

        // Item 3: the exchange reads an export schema from its file, as the export wizard now hands it;
        // the schema's text in its place ends in ELoadExchangeCfg.
        [Fact]
        public void ExportSchemaIsReadFromTheFileItIsSavedTo()
        {
            XmlDocument schema = new XmlDocument();
            schema.LoadXml("<EXPORT><Products ISOBJECTTYPE=\"Product\" /></EXPORT>");
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            schema.Save(file);

            // The one-argument constructor takes a path, so the XML text itself fails to load.
            Assert.Throws<ELoadExchangeCfg>(() => new ExchangeConfig(schema.OuterXml));
            Assert.Equal("Products", new ExchangeConfig(file).Configuration.FirstChild.Name);
        }

        // Item 5: every connector deploys from the installation data shipped beside the programs.
        [Fact]
        public void ConnectorsDeployFromTheShippedInstallationData()
        {
            string designer = Path.Combine(Sources, "Programs", "Designer");
            // The connectors' shipped configuration files are copied into the test's base
            // directory, where the deployer is then run.
            foreach (string file in Directory.GetFiles(designer, "*Connector*.config.xml"))
                File.Copy(file, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(file)), true);
            // The template folders are created empty; only their presence is needed.
            foreach (string dir in new string[] { "MoneyConnectorTemplates", "MoneyS5ConnectorTemplates", "PohodaConnectorTemplates", "UniversalXMLConnectorTemplates", Path.Combine("ExternalShopConnectorConfigAndTemplates", "EShopRychle", "ConnectorTemplates") })
                Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir));
            File.Copy(Path.Combine(designer, "ExternalShopConnectorConfigAndTemplates", "EShopRychle", "ExternalShopConnector.config.xml"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExternalShopConnectorConfigAndTemplates", "EShopRychle", "ExternalShopConnector.config.xml"), true);

            // Deploy succeeds only if the returned setuper's ConfigurationPath names a file that
            // exists.
            Assert.True(File.Exists(DataConnectorDeployer.Deploy<MoneySetuper>(typeof(MoneyConnector)).ConfigurationPath));
            Assert.True(File.Exists(DataConnectorDeployer.Deploy<MoneyS5Setuper>(typeof(MoneyS5Connector)).ConfigurationPath));
            Assert.True(File.Exists(DataConnectorDeployer.Deploy<UniversalXMLSetuper>(typeof(UniversalXMLConnector), "Default").ConfigurationPath));
            // The external shop connector is deployed per shop through MultiDeploy, here for
            // EShopRychle, whose configuration was copied into its subfolder above.
            Assert.True(File.Exists(DataConnectorDeployer.MultiDeploy<ExternalShopSetuper>(typeof(ExternalShopConnector), "EShopRychle").ConfigurationPath));
            // Pohoda's deployment is checked through the setuper's own validation messages rather
            // than through its file.
            PohodaSetuper pohoda = DataConnectorDeployer.Deploy<PohodaSetuper>(typeof(PohodaConnector));
            // Without the program of Pohoda the setuper's own validation refuses the configuration.
            Assert.Contains("Není nastavena cesta k aplikaci Pohoda.", pohoda.Valid().ToArray());
        }
    }
}
