using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Gifts.Properties
{
    /// <summary>
    /// Images of the gifts module. The original art is not available: each image is a blank
    /// transparent bitmap of the size the module uses, made once on first use.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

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

        internal static Bitmap gift { get { return blank("gift", 16, 16); } }
        internal static Bitmap arrow_down_8x8 { get { return blank("arrow_down_8x8", 8, 8); } }
        internal static Bitmap folder_flat { get { return blank("folder_flat", 16, 16); } }
    }
}
