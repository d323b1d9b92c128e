namespace Quaretix.InShop.Misc.Drawing
{
    /// <summary>
    /// Pasma jasu od nejtmavsiho po nejsvetlejsi
    /// </summary>
    public enum BrightnessLevel
    {
        dark,
        shadow,
        normal,
        light,
        bright
    }
}
