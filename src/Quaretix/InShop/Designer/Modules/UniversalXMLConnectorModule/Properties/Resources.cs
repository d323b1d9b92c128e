using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule.Properties
{
    /// <summary>
    /// Images of the universal XML connector module. The original art is not available: each image
    /// is a blank transparent bitmap of the size the controls use, made once on first use.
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

        internal static Bitmap Convert32x32 { get { return blank("Convert32x32", 32, 32); } }
        internal static Bitmap save { get { return blank("save", 16, 16); } }
        internal static Bitmap universal_xml_16 { get { return blank("universal_xml_16", 16, 16); } }
    }
}
