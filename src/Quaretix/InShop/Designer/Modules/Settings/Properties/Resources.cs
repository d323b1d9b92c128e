/*
 * Hands out the settings module's images by name, each a bitmap of a fixed size kept in one shared
 * cache, so repeated reads of a property return the same Bitmap object.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Settings.Properties
{
    /// <summary>
    /// Images of the settings module. The original art is not available: each image is a blank
    /// transparent bitmap of the size the controls use, made once on first use.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Keyed by image name; entries are added and never removed for the life of the process.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Under a lock, concurrent first reads of one name create a single bitmap. The size counts
        /// only on the first call for a name; later calls return the cached bitmap whatever size
        /// they pass.
        /// </summary>
        private static Bitmap blank(string name, int width, int height)
        {
            lock (images)
            {
                Bitmap image;
                if (!images.TryGetValue(name, out image))
                {
                    // A new Bitmap with only a width and height has the 32-bit ARGB format.
                    image = new Bitmap(width, height);
                    images.Add(name, image);
                }
                return image;
            }
        }

        /// <summary>
        /// Every caller shares the returned instance, so disposing or drawing on it affects all
        /// later readers of this property.
        /// </summary>
        internal static Bitmap Help_16x16 { get { return blank("Help_16x16", 16, 16); } }
        internal static Bitmap Help_grey_16x16 { get { return blank("Help_grey_16x16", 16, 16); } }
        internal static Bitmap ManagerIconBackground { get { return blank("ManagerIconBackground", 48, 48); } }
        internal static Bitmap add_orderstate { get { return blank("add_orderstate", 16, 16); } }
        internal static Bitmap arrow_down_8x8 { get { return blank("arrow_down_8x8", 8, 8); } }
        internal static Bitmap cislovani_objednavek_nadpis { get { return blank("cislovani_objednavek_nadpis", 32, 32); } }
        internal static Bitmap delete_orderstate { get { return blank("delete_orderstate", 16, 16); } }
        internal static Bitmap friendlyrule_delete { get { return blank("friendlyrule_delete", 16, 16); } }
        internal static Bitmap friendlyrule_delete_grey { get { return blank("friendlyrule_delete_grey", 16, 16); } }
        internal static Bitmap friendlyrule_edit { get { return blank("friendlyrule_edit", 16, 16); } }
        internal static Bitmap friendlyrule_edit_grey { get { return blank("friendlyrule_edit_grey", 16, 16); } }
        internal static Bitmap gdpr_setting_32x32 { get { return blank("gdpr_setting_32x32", 32, 32); } }
        internal static Bitmap kostka { get { return blank("kostka", 16, 16); } }
        internal static Bitmap ok { get { return blank("ok", 16, 16); } }
        internal static Bitmap pravidla_vypoctu_cen_nadpis { get { return blank("pravidla_vypoctu_cen_nadpis", 32, 32); } }
        internal static Bitmap seo_settings_32x32 { get { return blank("seo_settings_32x32", 32, 32); } }
        internal static Bitmap save { get { return blank("save", 16, 16); } }
    }
}
