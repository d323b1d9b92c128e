/*
 * Exposes the texts agenda's images as Bitmap properties, each looked up by its own name through
 * the shared ResourceManager in resourceCulture and cast to Bitmap.
 */
namespace Quaretix.InShop.Designer.Modules.Properties {
    /// <summary>
    ///   The images of the texts agenda in the shared resource class.
    /// </summary>
    internal partial class Resources {
        
        internal static System.Drawing.Bitmap drive_ask {
            get {
                // A key absent from the resources gives null, so the caller has to cope with a
                // null image.
                object obj = ResourceManager.GetObject("drive_ask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap drive_error {
            get {
                object obj = ResourceManager.GetObject("drive_error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap drive_go {
            get {
                object obj = ResourceManager.GetObject("drive_go", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
