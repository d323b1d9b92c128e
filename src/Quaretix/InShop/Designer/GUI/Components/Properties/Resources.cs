/*
 * Hands out the bitmaps the components draw on buttons and menus, each by a fixed name and size:
 * 8x8 for close_black_8x8 and 16x16 for every other one. Each bitmap is made on first request as a
 * new, empty Bitmap of that size and then cached by name, so every later call returns the same
 * instance, shared by all callers.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components.Properties
{
    /// <summary>
    /// Images of the GUI components. The original art is not available: each image is a blank
    /// transparent bitmap of the size the controls use, made once on first use.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Cache keyed by image name; it holds each bitmap for the life of the process and is never
        /// cleared.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        private static Bitmap blank(string name, int width, int height)
        {
            // The lock makes lookup and insert one step, so two threads asking for the same name
            // at once get one bitmap and Add never throws on a duplicate key.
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

        internal static Bitmap close_black_8x8 { get { return blank("close_black_8x8", 8, 8); } }
        internal static Bitmap FilterOn { get { return blank("FilterOn", 16, 16); } }
        internal static Bitmap FilterOff { get { return blank("FilterOff", 16, 16); } }
        internal static Bitmap Filter2HS { get { return blank("Filter2HS", 16, 16); } }
        internal static Bitmap kostka { get { return blank("kostka", 16, 16); } }
        internal static Bitmap kostka_red { get { return blank("kostka_red", 16, 16); } }
        internal static Bitmap kostka_small_orange { get { return blank("kostka_small_orange", 16, 16); } }
        internal static Bitmap kostka_change { get { return blank("kostka_change", 16, 16); } }
        internal static Bitmap kostka_half_gray { get { return blank("kostka_half_gray", 16, 16); } }
        internal static Bitmap btnDeleteFilter { get { return blank("btnDeleteFilter", 16, 16); } }
        internal static Bitmap btnMassReplace { get { return blank("btnMassReplace", 16, 16); } }
        internal static Bitmap nezarazeny_vyrobek011 { get { return blank("nezarazeny_vyrobek011", 16, 16); } }
        internal static Bitmap search_glyph { get { return blank("search_glyph", 16, 16); } }
        internal static Bitmap tsChangeCurrency { get { return blank("tsChangeCurrency", 16, 16); } }
        internal static Bitmap tsRate { get { return blank("tsRate", 16, 16); } }
        internal static Bitmap tsbAddFilter { get { return blank("tsbAddFilter", 16, 16); } }
        internal static Bitmap tsbEditFilter { get { return blank("tsbEditFilter", 16, 16); } }
        internal static Bitmap tsbEditGrid { get { return blank("tsbEditGrid", 16, 16); } }
        internal static Bitmap tsbRefresh { get { return blank("tsbRefresh", 16, 16); } }
    }
}
