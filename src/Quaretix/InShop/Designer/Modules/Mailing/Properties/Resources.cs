using System.Collections.Generic;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Mailing.Properties
{
    /// <summary>
    /// Images of the mailing module. The original art is not available: each image is a blank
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

        internal static Bitmap email_edit { get { return blank("email_edit", 16, 16); } }
        internal static Bitmap zpravy_edit_nadpis { get { return blank("zpravy_edit_nadpis", 32, 32); } }
    }
}
