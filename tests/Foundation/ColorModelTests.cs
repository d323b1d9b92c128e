/*
 * Checks the HSL and HSB color models: round trips from RGB, lightening in HSL, and clamped
 * brightness changes in HSB.
 */
using System.Drawing;
using Quaretix.InShop.Misc.Drawing;
using Quaretix.InShop.Utils.CSSParser;
using Xunit;

namespace Tests.Foundation
{
    public class ColorModelTests
    {
        /// <summary>
        /// There is one color in each of the six hue sectors plus a gray, so the round trips cover
        /// every part of the hue circle and the zero-saturation case.
        /// </summary>
        private static readonly Color[] OneColorPerHueSector =
        {
            Color.FromArgb(200, 80, 40), Color.FromArgb(150, 200, 30), Color.FromArgb(30, 200, 90),
            Color.FromArgb(30, 120, 200), Color.FromArgb(120, 30, 200), Color.FromArgb(200, 30, 150),
            Color.FromArgb(128, 128, 128)
        };

        [Fact]
        public void HslAndHsbGiveBackTheColorTheyWereMadeFrom()
        {
            foreach (Color color in OneColorPerHueSector)
            {
                // ToArgb compares the packed value, so being off by one in any channel fails the
                // round trip.
                Assert.Equal(color.ToArgb(), new HSLColor(color).RGB.ToArgb());
                Assert.Equal(color.ToArgb(), new HSBColor(color).RGB.ToArgb());
            }
        }

        [Fact]
        public void LighteningInHslKeepsTheHue()
        {
            HSLColor red = new HSLColor(Color.FromArgb(255, 0, 0));
            // Pure red has lightness 50. Raising it to 75 mixes halfway toward white, so 255 × 0.5
            // = 127.5 rounds to 128 in green and blue.
            Assert.Equal(50, red.Lightness);
            red.Lightness = 75;
            Assert.Equal(Color.FromArgb(255, 128, 128).ToArgb(), red.RGB.ToArgb());
        }

        [Fact]
        public void AdjustBrightnessClampsAndKeepsAlpha()
        {
            // Brightening by 100 caps red at 255 and darkening by 100 floors it at 0. The alpha
            // values 128 and 10 pass through unchanged.
            Assert.Equal(Color.FromArgb(128, 255, 0, 0).ToArgb(), HSBColor.adjustBrightness(Color.FromArgb(128, 100, 0, 0), 100).ToArgb());
            Assert.Equal(Color.FromArgb(10, 0, 0, 0).ToArgb(), HSBColor.adjustBrightness(Color.FromArgb(10, 100, 0, 0), -100).ToArgb());
        }
    }
}
