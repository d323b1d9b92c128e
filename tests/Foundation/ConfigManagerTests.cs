/*
 * Checks ConfigManager on an XML file of named sections holding key and value entries. It covers
 * reading, writing, saving and reloading, copying one section into another key by key, and loading
 * a missing file. WriteConfig puts the sample CONFIG into a fresh temporary Config folder on each
 * call, so changes saved by one test never reach another.
 */
using System.Collections;
using System.IO;
using Quaretix.InShop.Misc.Configuration;
using Xunit;

namespace Tests.Foundation
{
    public class ConfigManagerTests
    {
        /// <summary>
        /// The sample has three sections. Shop.Monitoring is not among them, so the writes to it
        /// below must create that section.
        /// </summary>
        private const string CONFIG =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<configuration>\n" +
            "  <section name=\"Shop.Directories\">\n" +
            "    <add key=\"Bin\" value=\"bin\" />\n" +
            "    <add key=\"Cache\" value=\"InShopCache\" />\n" +
            "  </section>\n" +
            "  <section name=\"Shop.Cache\">\n" +
            "    <add key=\"DiskImplementationName\" value=\"CacheInDiskStrip\" />\n" +
            "    <add key=\"MemoryCacheCapacity\" value=\"5000\" />\n" +
            "  </section>\n" +
            "  <section name=\"Shop.DatabaseLayer.ConnectionString.0\">\n" +
            "    <add key=\"CS\" value=\"Data Source=.;Initial Catalog=Shop\" />\n" +
            "    <add key=\"Agenda\" value=\"1\" />\n" +
            "  </section>\n" +
            "</configuration>\n";

        private static string WriteConfig()
        {
            // A random folder with a Config subfolder keeps each call's file separate.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Config");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "config.xml");
            File.WriteAllText(file, CONFIG);
            return file;
        }

        [Fact]
        public void LoadsConfigFileAndSavesWrittenValues()
        {
            string file = WriteConfig();
            ConfigManager config = new ConfigManager();
            config.LoadConfig(file);
            Assert.Equal("CacheInDiskStrip", config.ReadValue("Shop.Cache", "DiskImplementationName"));
            Assert.Equal("5000", config.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
            // A missing key in an existing section and any key in a missing section both read as
            // an empty string rather than null.
            Assert.Equal(string.Empty, config.ReadValue("Shop.Cache", "MemoryImplementationName"));
            Assert.Equal(string.Empty, config.ReadValue("Shop.Monitoring", "EnableWMIEvents"));

            config.WriteValue("Shop.Cache", "MemoryCacheCapacity", "800");
            // Shop.Monitoring is absent from the file, so this write creates it; the reload below
            // confirms the new section was saved.
            config.WriteValue("Shop.Monitoring", "MinimalMessagePriority", "3");
            config.SaveConfig(file);

            ConfigManager reloaded = new ConfigManager();
            reloaded.LoadConfig(file);
            Assert.Equal("800", reloaded.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
            Assert.Equal("3", reloaded.ReadValue("Shop.Monitoring", "MinimalMessagePriority"));
            // The untouched Bin entry shows that saving keeps values that were never rewritten.
            Assert.Equal("bin", reloaded.ReadValue("Shop.Directories", "Bin"));
        }

        [Fact]
        public void CopyingConnectionSectionLikeTheSchedulerSkipsKeysNotCreatedNew()
        {
            // SchedulerService.CreateInfrastructure copies ConnectionString.0 into .Default with
            // createNew false for CS, so CS must not appear in the new section.
            ConfigManager config = new ConfigManager();
            config.LoadConfig(WriteConfig());
            // The target section is confirmed absent first, so the section that exists afterwards
            // must have been created by the Agenda write.
            Assert.False(config.SectionExists("Shop.DatabaseLayer.ConnectionString.Default"));
            Hashtable cs0 = config.ReadValues("Shop.DatabaseLayer.ConnectionString.0");
            Assert.Equal(2, cs0.Count);
            // Hashtable enumeration has no set order, so the assertions depend only on which keys
            // end up present, not on the order of the writes.
            foreach (string key in cs0.Keys)
                config.WriteValue("Shop.DatabaseLayer.ConnectionString.Default", key, cs0[key].ToString(), key != "CS");

            Assert.True(config.SectionExists("Shop.DatabaseLayer.ConnectionString.Default"));
            Assert.Equal("1", config.ReadValue("Shop.DatabaseLayer.ConnectionString.Default", "Agenda"));
            Assert.False(config.ValueExists("Shop.DatabaseLayer.ConnectionString.Default", "CS"));
            // The source section keeps its CS entry; only the copied section lacks it.
            Assert.True(config.ValueExists("Shop.DatabaseLayer.ConnectionString.0", "CS"));
        }

        [Fact]
        public void MissingFileFailsUnlessCreationIsAllowed()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "settings.xml");
            // The folder does not exist either, so ThrowsAny accepts any subclass of IOException,
            // such as DirectoryNotFoundException.
            Assert.ThrowsAny<IOException>(() => new ConfigManager().LoadConfig(file));

            // A manager constructed with true accepts the missing file. The successful reload
            // below shows that SaveConfig then wrote the file even though its folder did not
            // exist.
            ConfigManager settings = new ConfigManager(true);
            settings.LoadConfig(file);
            settings.WriteValue("frmLogin", "UserName", "admin");
            settings.SaveConfig(file);

            ConfigManager reloaded = new ConfigManager();
            reloaded.LoadConfig(file);
            Assert.Equal("admin", reloaded.ReadValue("frmLogin", "UserName"));
        }
    }
}
