/*
 * Hands out the editor's bitmaps by name, creating each one on its first request and returning
 * that same instance on every later request.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties
{
    /// <summary>
    /// Images of the tag values editor. The original art is not available: each image is a blank
    /// transparent bitmap of the size the module uses, made once on first use.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Cache of the created images keyed by name. It is also the lock object, so concurrent
        /// first requests for one name still create a single bitmap.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        /// <summary>
        /// The size counts only on the first call for a name; later calls return the cached bitmap
        /// whatever size they pass. The bitmap is shared, so disposing it would leave every other
        /// user of that name with a disposed image.
        /// </summary>
        private static Bitmap blank(string name, int width, int height)
        {
            lock (images)
            {
                Bitmap image;
                if (!images.TryGetValue(name, out image))
                {
                    image = new Bitmap(width, height);
                    images.Add(name, image);
                }
                return image;
            }
        }

        internal static Bitmap asteriks_violet { get { return blank("asteriks_violet", 16, 16); } }
        internal static Bitmap no { get { return blank("no", 16, 16); } }
        internal static Bitmap ok { get { return blank("ok", 16, 16); } }
        internal static Bitmap Search { get { return blank("Search", 16, 16); } }
        internal static Bitmap Warning { get { return blank("Warning", 16, 16); } }
        internal static Bitmap btnProperties { get { return blank("btnProperties", 16, 16); } }
        internal static Bitmap btnProperties_gray { get { return blank("btnProperties_gray", 16, 16); } }
        /// <summary>
        /// Each property uses its own name as the key, so no two properties share a bitmap. This
        /// one is 20×20 and close_red_8x8 is 8×8; the rest are 16×16.
        /// </summary>
        internal static Bitmap btnQuestionMark_ArrowDown_20x20 { get { return blank("btnQuestionMark_ArrowDown_20x20", 20, 20); } }
        internal static Bitmap close_red_8x8 { get { return blank("close_red_8x8", 8, 8); } }
        internal static Bitmap page_edit { get { return blank("page_edit", 16, 16); } }
        internal static Bitmap page_new { get { return blank("page_new", 16, 16); } }
        internal static Bitmap page_open { get { return blank("page_open", 16, 16); } }
        internal static Bitmap page_white_gear { get { return blank("page_white_gear", 16, 16); } }
    }
}
