using System;
using System.Drawing;
using System.IO;

namespace Quaretix.Utils
{
    /// <summary>
    /// Reads resources embedded in an assembly.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// The image embedded under resourceName in the assembly of the given type.
        /// </summary>
        public static Image GetImage(Type type, string resourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
            {
                MemoryStream data = new MemoryStream();
                stream.CopyTo(data);
                data.Position = 0;
                // The image keeps reading its stream, so it gets a copy that stays open.
                return Image.FromStream(data);
            }
        }
    }
}
