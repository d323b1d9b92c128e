using System.Collections.Generic;
using System.Drawing;

namespace WizardModule.Properties
{
    /// <summary>
    /// Images of the wizard module. The original art is not available: each image is a blank
    /// transparent bitmap of the size the wizard uses, made once on first use.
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

        internal static Bitmap bullet_ok { get { return blank("bullet_ok", 16, 16); } }
        internal static Bitmap bullet_arrow { get { return blank("bullet_arrow", 16, 16); } }
        internal static Bitmap bullet_gray_arrow { get { return blank("bullet_gray_arrow", 16, 16); } }
        internal static Bitmap bullet_grey { get { return blank("bullet_grey", 16, 16); } }
        internal static Bitmap bullet_error { get { return blank("bullet_error", 16, 16); } }
        internal static Bitmap bullet_empty { get { return blank("bullet_empty", 16, 16); } }
        internal static Bitmap ok { get { return blank("ok", 16, 16); } }
        internal static Bitmap Help_16x16 { get { return blank("Help_16x16", 16, 16); } }
        internal static Bitmap Help_grey_16x16 { get { return blank("Help_grey_16x16", 16, 16); } }
        internal static Bitmap ManagerIconBackground { get { return blank("ManagerIconBackground", 136, 146); } }
    }
}
