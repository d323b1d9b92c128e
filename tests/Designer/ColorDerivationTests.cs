using System.Drawing;
using System.Reflection;
using Quaretix.InShop.Designer.Modules;
using Xunit;

namespace Tests.Designer
{
    public class ColorDerivationTests
    {
        private static readonly Color Red = Color.FromArgb(255, 0, 0);
        private static readonly Color DullRed = Color.FromArgb(200, 100, 100);   // HSB saturation 50
        private static readonly Color HalfClear = Color.FromArgb(153, 255, 0, 0); // transparency 40

        // A derived colour of a layout is kept as a LESS function; the derivation read from it gives
        // the colour shown. Expected values follow the code's formulas (HSL lightness, HSB saturation
        // and hue, transparency = 100 - alpha in percent), each held within its range.
        [Theory]
        [InlineData("lighten(@main,20%)", 0, 255, 255, 102, 102)]     // lightness 50 -> 70
        [InlineData("darken(@main, 20%)", 0, 255, 153, 0, 0)]        // lightness 50 -> 30
        [InlineData("LIGHTEN(@main,60%)", 0, 255, 255, 255, 255)]    // 110 held at 100
        [InlineData("desaturate(@main,20%)", 1, 255, 200, 140, 140)] // saturation 50 -> 30
        [InlineData("saturate(@main,20%)", 1, 255, 200, 60, 60)]     // 50 -> 70
        [InlineData("saturate(@main,80%)", 1, 255, 200, 0, 0)]       // 130 held at 100
        [InlineData("spin(@main,120)", 0, 255, 0, 255, 0)]
        [InlineData("spin(@main,-120)", 0, 255, 0, 0, 255)]          // hue -120 is 240
        [InlineData("fade(@main,40%)", 0, 153, 255, 0, 0)]           // transparency set to 40
        [InlineData("fadein(@main,20%)", 2, 102, 255, 0, 0)]         // 40 -> 60
        [InlineData("fadeout(@main,20%)", 2, 204, 255, 0, 0)]        // 40 -> 20
        [InlineData("fadeout(@main,60%)", 2, 255, 255, 0, 0)]        // -20 held at 0
        [InlineData("fadein(@main,20%)", 0, 204, 255, 0, 0)]         // opaque counts as 0 -> 20
        [InlineData("mix(@main,#fff,50%)", 2, 153, 255, 0, 0)]       // not a derivation: unchanged
        [InlineData("#00ff00", 1, 255, 200, 100, 100)]
        public void AppliesTheLessFunctionItWasReadFrom(string css, int baseColor, int a, int r, int g, int b)
        {
            Color source = new[] { Red, DullRed, HalfClear }[baseColor];
            Assert.Equal(Color.FromArgb(a, r, g, b).ToArgb(), new ColorDerivation(css).Apply(source).ToArgb());
        }

        // Written back, a negative amount becomes the opposite function with a positive one; the
        // nested base of a derived colour is handed out to be unwrapped in turn.
        [Fact]
        public void WritesTheDerivationBackAsTheLessFunctionItCameFrom()
        {
            MethodInfo applyCss = typeof(ColorDerivation).GetMethod("ApplyCss", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string css in new[] { "lighten(@a,15%)", "darken(@a,15%)", "saturate(@a,5%)", "desaturate(@a,5%)",
                "spin(@a,-30)", "fade(@a,25%)", "fadein(@a,10%)", "fadeout(@a,10%)" })
                Assert.Equal(css, applyCss.Invoke(new ColorDerivation(css), new object[] { "@a" }));
            Assert.Equal("@a", applyCss.Invoke(new ColorDerivation("mix(@a,@b)"), new object[] { "@a" }));

            ColorDerivation darken = new ColorDerivation("darken(@a, 15%)");
            Assert.Equal(EnumColorDerivation.lighten, darken.Mode);
            Assert.Equal(-15, darken.Amount);

            MethodInfo createFromCss = typeof(ColorDerivation).GetMethod("CreateFromCss", BindingFlags.Static | BindingFlags.NonPublic);
            object[] args = { "fadeout(lighten(@a,10%),30%)", null };
            ColorDerivation outer = (ColorDerivation)createFromCss.Invoke(null, args);
            Assert.Equal(EnumColorDerivation.shiftTransparency, outer.Mode);
            Assert.Equal(-30, outer.Amount);
            Assert.Equal("lighten(@a,10%)", args[1]);
            args = new object[] { "lighten(@a,10%)", null };
            Assert.Equal(10, ((ColorDerivation)createFromCss.Invoke(null, args)).Amount);
            Assert.Null(args[1]);
        }
    }
}
