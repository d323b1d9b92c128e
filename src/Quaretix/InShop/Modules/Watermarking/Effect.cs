
/*
 * Declares the fixed choices for watermark effect, placement, shadow strength, outline strength
 * and outline transparency.
 */
namespace Quaretix.InShop.Modules.Watermarking
{
    /// <summary>
    /// Members get implicit values from zero in declared order, so reordering any of these enums
    /// changes their numeric values.
    /// </summary>
    public enum Effect { transparency, emboss }
    public enum PositionEnum { center, lefttop, righttop, leftbottom, rightbottom, leftbottomrighttop }
    public enum ShadowStrength { weak, middle, strong, custom }
    public enum OutlineStrength { thin, thinner, normal, bold, bolder, custom }
    public enum OutlineTransparency { bytext, verytransparent, weaktransparent, opaque, custom }
}
