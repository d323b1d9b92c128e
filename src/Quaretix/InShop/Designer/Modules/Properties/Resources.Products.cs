/*
 * Exposes the products agenda's images as Bitmap properties, each read through the shared
 * ResourceManager in resourceCulture. A getter keeps nothing between calls: every access repeats
 * the lookup, so code that draws the same image often can hold on to the returned object itself.
 */
namespace Quaretix.InShop.Designer.Modules.Properties {
    /// <summary>
    ///   The images of the products agenda in the shared resource class.
    /// </summary>
    internal partial class Resources {
        
        internal static System.Drawing.Bitmap category_root {
            get {
                // The key must equal the stored resource name character for character. A name that
                // is not found in the resources gives null, which the cast passes through
                // unchanged.
                object obj = ResourceManager.GetObject("category_root", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap shadow_cube_red {
            get {
                object obj = ResourceManager.GetObject("shadow_cube_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap shadow_cube_orange {
            get {
                object obj = ResourceManager.GetObject("shadow_cube_orange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// folder is looked up in resourceCulture like every other key here, so a culture-specific
        /// resource file can supply a different image under the same name.
        /// </summary>
        internal static System.Drawing.Bitmap folder {
            get {
                object obj = ResourceManager.GetObject("folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cube_bw {
            get {
                object obj = ResourceManager.GetObject("cube_bw", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap folder_bw {
            get {
                object obj = ResourceManager.GetObject("folder_bw", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Each name in the folder family (folder, folder_bw, folder_red, folder_blue) is a
        /// separate key, so replacing one image leaves the others untouched.
        /// </summary>
        internal static System.Drawing.Bitmap folder_red {
            get {
                object obj = ResourceManager.GetObject("folder_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap folder_blue {
            get {
                object obj = ResourceManager.GetObject("folder_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The square getters differ only in their key. A resource of another type stored under one
        /// of these names fails at the cast.
        /// </summary>
        internal static System.Drawing.Bitmap square_bw {
            get {
                object obj = ResourceManager.GetObject("square_bw", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap square_red {
            get {
                object obj = ResourceManager.GetObject("square_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap square_yellow {
            get {
                object obj = ResourceManager.GetObject("square_yellow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap square_green {
            get {
                object obj = ResourceManager.GetObject("square_green", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// square_yellow1 and square_yellow are distinct keys. Renaming either getter's key without
        /// renaming its resource makes the lookup return null.
        /// </summary>
        internal static System.Drawing.Bitmap square_yellow1 {
            get {
                object obj = ResourceManager.GetObject("square_yellow1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Each getter returns the stored image as it is, so the down arrow is not produced by
        /// turning the up arrow around.
        /// </summary>
        internal static System.Drawing.Bitmap arrow_up_8x8 {
            get {
                object obj = ResourceManager.GetObject("arrow_up_8x8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_down_8x8 {
            get {
                object obj = ResourceManager.GetObject("arrow_down_8x8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// editovat_detail_10 and editovat_detail_11 are looked up independently, each under its
        /// own key.
        /// </summary>
        internal static System.Drawing.Bitmap editovat_detail_10 {
            get {
                object obj = ResourceManager.GetObject("editovat_detail_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap editovat_detail_11 {
            get {
                object obj = ResourceManager.GetObject("editovat_detail_11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The key begins with a capital U and must keep that case, because ResourceManager matches
        /// names case-sensitively unless IgnoreCase is set.
        /// </summary>
        internal static System.Drawing.Bitmap Undo_16x16 {
            get {
                object obj = ResourceManager.GetObject("Undo_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Undo_grey_16x16 {
            get {
                // If the stored object is not a Bitmap, this cast throws InvalidCastException
                // rather than returning null.
                object obj = ResourceManager.GetObject("Undo_grey_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
