/*
 * Exposes the content panel's images as Bitmap properties. Every getter does the same lookup: it
 * asks the shared ResourceManager for the object stored under a key equal to the property's name,
 * in resourceCulture, and casts it. Adding an image therefore means adding the resource and a
 * getter with the identical key.
 */
namespace Quaretix.InShop.Designer.Modules.Properties {
    /// <summary>
    ///   The images of the content panel in the shared resource class.
    /// </summary>
    internal partial class Resources {
        
        internal static System.Drawing.Bitmap arrow_left {
            get {
                // When resourceCulture is null, ResourceManager resolves the key for the current
                // UI culture and falls back to the neutral resources.
                object obj = ResourceManager.GetObject("arrow_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_right {
            get {
                object obj = ResourceManager.GetObject("arrow_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap asterisk_red {
            get {
                object obj = ResourceManager.GetObject("asterisk_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_red_8x8 {
            get {
                object obj = ResourceManager.GetObject("close_red_8x8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap home_16x16 {
            get {
                object obj = ResourceManager.GetObject("home_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Search {
            get {
                // Unlike its neighbours, this key starts with a capital letter, and it has to stay
                // that way because the lookup is case-sensitive.
                object obj = ResourceManager.GetObject("Search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap zobacek_down {
            get {
                object obj = ResourceManager.GetObject("zobacek_down", resourceCulture);
                // If the object stored under this key is of another type, this cast throws
                // InvalidCastException instead of returning null.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap zobacek_right {
            get {
                object obj = ResourceManager.GetObject("zobacek_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
