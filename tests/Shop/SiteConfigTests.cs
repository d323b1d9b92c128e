/*
 * Checks the site files in the repository against what the shop code reads from them. The
 * config.xml values must convert as the shop manager converts them, its cache names must create
 * the expected cache implementations, and web.config must declare the sections, HTTP modules and
 * tag prefix. The site folder is found relative to the test assembly's output directory, so the
 * tests depend on that build layout.
 */
using System;
using System.IO;
using System.Xml;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Xunit;

namespace Tests.Shop
{
    public class SiteConfigTests
    {
        // tests/bin/Release/net48 -> the repository's Site/inshop
        private static readonly string SiteDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Site", "inshop"));

        private static ConfigManager LoadSiteConfig()
        {
            ConfigManager config = new ConfigManager();
            config.LoadConfig(Path.Combine(SiteDir, "bin", "config", "config.xml"));
            return config;
        }

        // The values ShopManager's constructor reads from bin\config\config.xml, converted as it converts them.
        [Fact]
        public void SiteConfigHoldsWhatTheShopManagerReads()
        {
            ConfigManager config = LoadSiteConfig();
            Assert.Contains("Data Source=127.0.0.1", config.ReadValue("Shop.DatabaseLayer", "SqlConnectionString"));
            foreach (string key in new string[] { "MemoryCacheCapacity", "DiskCacheCapacity", "MemoryCacheRemoveFactor", "DiskCacheRemoveFactor", "CacheUsageWeight", "CachePriorityWeight" })
                Convert.ToInt32(config.ReadValue("Shop.Cache", key));
            foreach (string key in new string[] { "MinimalMessagePriority", "MinimalSQLMessagePriority", "MinimalWMIMessagePriority" })
                Convert.ToInt32(config.ReadValue("Shop.Monitoring", key));
            Assert.NotEqual(string.Empty, config.ReadValue("Shop.Info", "ShopName"));
            // ConfigPath is stored with backslashes. Replacing them with the platform separator
            // lets the folder be found where the separator is a forward slash.
            Assert.True(Directory.Exists(Path.Combine(SiteDir, config.ReadValue("Shop.Modules", "ConfigPath").Replace('\\', Path.DirectorySeparatorChar))));
            Assert.True(Directory.Exists(Path.Combine(SiteDir, config.ReadValue("Shop.Modules", "ModulesFolder"))));
        }

        [Fact]
        public void SiteCacheSettingsCreateTheConfiguredCaches()
        {
            ConfigManager config = LoadSiteConfig();
            // The cache directory goes into a fresh random temp folder so the test writes nothing
            // into the repository. Only the folder name comes from config.xml.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The fourth argument is null, and the using block disposes the manager once the types
            // are read.
            using (CacheManager cache = new CacheManager(
                config.ReadValue("Shop.Cache", "DiskImplementationName"),
                config.ReadValue("Shop.Cache", "MemoryImplementationName"),
                Path.Combine(dir, config.ReadValue("Shop.Cache", "CacheDirectory")),
                null))
            {
                // The configured implementation names must select a strip disk cache and a base
                // memory cache, which the manager reports by type name.
                Assert.Equal("CacheManagerDiskStrip", cache.GetDiskCacheType());
                Assert.Equal("CacheManagerMemoryBase", cache.GetMemoryCacheType());
            }
        }

        [Fact]
        public void SiteWebConfigDeclaresTheSectionsModulesAndTagPrefixTheCodeReads()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(SiteDir, "web.config"));
            // Each XPath matches only when the name and the full type string, assembly included,
            // are exactly as written. Any other value makes SelectSingleNode return null and fails
            // the check.
            Assert.NotNull(doc.SelectSingleNode("/configuration/configSections/section[@name='urlRewriteMicropipeline' and @type='Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration.UrlRewriteMicropipelineSection, Quaretix.InShop']"));
            Assert.NotNull(doc.SelectSingleNode("/configuration/configSections/section[@name='FriendlyUrl' and @type='Quaretix.InShop.Modules.FriendlyURL.Configuration.FriendlyUrlSection, Quaretix.InShop']"));
            Assert.NotNull(doc.SelectSingleNode("/configuration/system.web/httpModules/add[@type='Quaretix.InShop.Modules.UrlRewriteMicropipeline.MicropipelineHttpModule, Quaretix.InShop']"));
            Assert.NotNull(doc.SelectSingleNode("/configuration/system.web/httpModules/add[@type='Quaretix.InShop.Modules.FriendlyURL.FriendlyURLHTTPModule, Quaretix.InShop']"));
            // The shop tag prefix must map to the modules namespace and assembly, which lets pages
            // and templates use the shop controls.
            Assert.NotNull(doc.SelectSingleNode("/configuration/system.web/pages/controls/add[@tagPrefix='shop' and @namespace='Quaretix.InShop.Modules' and @assembly='Quaretix.InShop']"));
            // The shop page and the default template layout must exist as files in the site
            // folder.
            Assert.True(File.Exists(Path.Combine(SiteDir, "scripts", "shop.aspx")));
            Assert.True(File.Exists(Path.Combine(SiteDir, "layout", "templates", "Default", "layout.ascx")));
        }
    }
}
