/*
 * Exposes the accounts agenda's images as Bitmap properties. Each getter looks up its own key
 * through the class's shared ResourceManager in resourceCulture and casts the result to Bitmap.
 */
namespace Quaretix.InShop.Designer.Modules.Properties {
    /// <summary>
    ///   The images of the accounts agenda in the shared resource class.
    /// </summary>
    internal partial class Resources {
        
        /// <summary>
        /// The key string must match the stored resource name exactly, because ResourceManager
        /// compares names case-sensitively by default. A key that is not found yields null.
        /// </summary>
        internal static System.Drawing.Bitmap clubcard_gift_16x16 {
            get {
                object obj = ResourceManager.GetObject("clubcard_gift_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap house {
            get {
                object obj = ResourceManager.GetObject("house", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap kostka {
            get {
                object obj = ResourceManager.GetObject("kostka", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap user_red {
            get {
                object obj = ResourceManager.GetObject("user_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
