/*
 * Holds the colors and transparency percentages of the light and dark edges of an emboss, starting
 * as white and black at 50 each; AdjustForBrightness picks new percentages from a BrightnessLevel.
 */
using System.Drawing;

namespace Quaretix.InShop.Misc.Drawing
{
    /// <summary>
    /// Barvy a pruhlednosti (v %) svetle a tmave hrany embosu.
    /// </summary>
    public class EmbossColors
    {
        public EmbossColors()
        {
            LightColor = Color.White;
            ShadowColor = Color.Black;
            LightTransparency = 50;
            ShadowTransparency = 50;
        }

        public Color LightColor { get; set; }
        public Color ShadowColor { get; set; }
        public int LightTransparency { get; set; }
        public int ShadowTransparency { get; set; }

        /// <summary>
        /// Na tmavem pozadi zesili svetlou hranu a zeslabi tmavou, na svetlem naopak.
        /// </summary>
        public void AdjustForBrightness(BrightnessLevel level)
        {
            // Only the transparencies change and the colors stay: dark or shadow gives light 30
            // and shadow 70, light or bright the reverse, and normal or any other value gives 50
            // to both.
            switch (level)
            {
                case BrightnessLevel.dark:
                case BrightnessLevel.shadow:
                    LightTransparency = 30;
                    ShadowTransparency = 70;
                    break;
                case BrightnessLevel.light:
                case BrightnessLevel.bright:
                    LightTransparency = 70;
                    ShadowTransparency = 30;
                    break;
                default:
                    LightTransparency = 50;
                    ShadowTransparency = 50;
                    break;
            }
        }
    }
}
