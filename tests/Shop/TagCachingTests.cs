/*
 * Checks the caching mode each tag derives from its CachingEnabled text. The mode getter is not
 * public, so modeOf looks it up by reflection on the tag's runtime type and calls it with no
 * arguments.
 */
using System.Reflection;
using Quaretix.InShop.Modules;
using Xunit;

namespace Tests.Shop
{
    public class TagCachingTests
    {
        private static EnumTagCachingMode modeOf(object tag)
        {
            return (EnumTagCachingMode)tag.GetType().GetMethod("getTagCachingMode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tag, null);
        }

        // A user selection or level list tag with CachingEnabled "true" is cached, with "false" never.
        [Fact]
        public void CachingEnabledTrueCachesAndFalseNeverCaches()
        {
            Assert.Equal(EnumTagCachingMode.tcmCache, modeOf(new UserSelection { CachingEnabled = "true" }));
            Assert.Equal(EnumTagCachingMode.tcmNeverCache, modeOf(new UserSelection { CachingEnabled = "false" }));
            // LevelList is checked with numeric text: "1" gives the cached mode and "0" the
            // never-cache mode, as "true" and "false" do above.
            Assert.Equal(EnumTagCachingMode.tcmCache, modeOf(new LevelList { CachingEnabled = "1" }));
            Assert.Equal(EnumTagCachingMode.tcmNeverCache, modeOf(new LevelList { CachingEnabled = "0" }));
        }
    }
}
