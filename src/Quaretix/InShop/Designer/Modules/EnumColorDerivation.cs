namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// How a ColorDerivation changes its base colour (LESS functions in brackets).
    /// </summary>
    public enum EnumColorDerivation
    {
        none,
        lighten,            // lighten / darken
        saturate,           // saturate / desaturate
        shifthue,           // spin
        setTransparency,    // fade
        shiftTransparency   // fadein / fadeout
    }
}
