namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Path and size of a layout image; int.MinValue marks an unknown size.
    /// </summary>
    public struct ImageInfo
    {
        public string Path;
        public int Height;
        public int Width;

        public ImageInfo(string path, int height, int width)
        {
            Path = path;
            Height = height;
            Width = width;
        }

        /// <summary>
        /// True when no image path is known.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Path); }
        }
    }
}
