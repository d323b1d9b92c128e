namespace Quaretix.InShop.Designer.ImageViewer
{
    /// <summary>
    /// Keys of the image viewer's texts in the language packs (GetString(key)).
    /// </summary>
    internal static class StringId
    {
        public const string label_loading = "ImageViewer.label_loading";
    }
}
