namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// Placement value of a tag property; the Designer shows it by localized name.
    /// </summary>
    public enum Position
    {
        None,
        Top,
        Left,
        Right,
        Bottom
    }
}
