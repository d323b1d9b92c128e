using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.Properties
{
    /// <summary>
    /// Images of the Money Sx connector module. The original art is not available: each image is a
    /// blank transparent bitmap of the size the module uses, made once on first use.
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

        internal static Bitmap money_16 { get { return blank("money_16", 16, 16); } }
        internal static Bitmap Convert32x32 { get { return blank("Convert32x32", 32, 32); } }
    }
}
