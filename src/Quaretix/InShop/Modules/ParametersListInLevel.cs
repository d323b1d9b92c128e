/*
 * Property list for one level, identified by the expression-parsed LevelID, that chooses its own
 * tag caching mode and always asks for the full query to be part of the cache key. A
 * CachingEnabled value set on the tag wins. When that value is null, a default read from
 * application settings is used instead. That default is kept in a static field.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;

using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
    [ToolboxData("<{0}:ParametersListInLevel runat=server></{0}:ParametersList>")]
    public class ParametersListInLevel : PropertiesList
    {
        [Bindable(true)]
        [ParsingType(ParseType.Expression)]
        [Category("Appearance")]
        public string LevelID { get; set; }

        private string cachingEnabled;

        public string CachingEnabled {
            get { return cachingEnabled; }
            set { cachingEnabled = value; }
        }

        /// <summary>
        /// Static, so it is shared by every instance and later tags reuse the settings lookup
        /// instead of repeating it.
        /// </summary>
        static EnumTagCachingMode? _defaultTagCachingMode = null;

        /// <summary>
        /// Comparison ignores case: "1" or "true" gives AllTime and "auto" gives Auto. Any other
        /// value, including an empty string, gives None. Only a null CachingEnabled falls back to
        /// the default.
        /// </summary>
        protected override EnumTagCachingMode getTagCachingMode()
        {
            var textCachingEnanbled = CachingEnabled;
            if (textCachingEnanbled == null) {
                if (!_defaultTagCachingMode.HasValue) _defaultTagCachingMode = evalDefaultTagCachingMode();
                return _defaultTagCachingMode.Value;
            }
            if (CachingEnabled == "1" || CachingEnabled.ToLower() == "true") return EnumTagCachingMode.AllTime;
            if (CachingEnabled.ToLower() == "auto") return EnumTagCachingMode.Auto;
            return EnumTagCachingMode.None;
        }

        protected override Boolean isFullQueryInCacheKeyRequired()
        {
            return true;
        }

        /// <summary>
        /// Reads the ParametersListInLevel key first and the CollectionTag key only if the first is
        /// empty. "auto" matches in any case. Other text goes to Enum.TryParse with exact case, so
        /// "AllTime" works but "alltime" gives None.
        /// </summary>
        private EnumTagCachingMode evalDefaultTagCachingMode()
        {
            var text = WebConfigurationManager.AppSettings["ParametersListInLevel.DefaultCachingMode"];
            if (string.IsNullOrEmpty(text)) text = WebConfigurationManager.AppSettings["CollectionTag.DefaultCachingMode"];
            if (!string.IsNullOrEmpty(text))
            {
                if (text.ToLower() == "auto") return EnumTagCachingMode.Auto;
                var mode=EnumTagCachingMode.None;
                if (Enum.TryParse(text, out mode)) {
                    return mode;
                }
            }
            return EnumTagCachingMode.None;
        }
    }
}
