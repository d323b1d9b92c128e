/*
 * Draws a watermark over in-memory bitmaps and reads stored colour settings, with no site or
 * database involved. One test counts the pixels the default text changes, one checks that a
 * watermark used over a dark picture keeps its colours, and one parses colour strings.
 */
using System.Drawing;
using Quaretix.InShop.Modules.Watermarking;
using Xunit;

namespace Tests.Shop
{
    public class WatermarkTests
    {
        // As GetProductPicture.ashx does: the default setting writes the shop's domain over the picture.
        [Fact]
        public void DefaultSettingWritesTheDomainOverThePicture()
        {
            Watermark watermark = new Watermark();
            watermark.SetOptions(WatermarkSetting.getDefaults(), "shop.example.test");
            using (Bitmap picture = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(picture))
                    g.Clear(Color.SteelBlue);
                using (Bitmap result = watermark.GetImage(picture))
                {
                    Assert.Equal(picture.Size, result.Size);
                    int changed = 0;
                    // Every second pixel in each direction is sampled, 200 x 150 = 30000 of the
                    // 400 x 300 pixels; any that differs from the cleared SteelBlue was changed by
                    // the watermark.
                    for (int x = 0; x < result.Width; x += 2)
                        for (int y = 0; y < result.Height; y += 2)
                            if (result.GetPixel(x, y).ToArgb() != Color.SteelBlue.ToArgb())
                                changed++;
                    Assert.True(changed > 50, "the watermark text changed " + changed + " sampled pixels");
                }
            }
        }

        // One watermark serves every picture: the colours it brightens over a dark photo are its own again afterwards.
        [Fact]
        public void ColoursAdjustedToADarkPictureAreSetBackAfterIt()
        {
            Watermark watermark = new Watermark();
            watermark.SetOptions(WatermarkSetting.getDefaults(), "shop.example.test");
            // The colours are read before any picture is drawn, so the final asserts compare
            // against the setting's own values.
            Color text = watermark.TextColor, shadow = watermark.ShadowColor;
            using (Bitmap picture = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(picture))
                    g.Clear(Color.Black);
                watermark.GetImage(picture).Dispose();
                watermark.GetImage(picture).Dispose();
            }
            Assert.Equal(text.ToArgb(), watermark.TextColor.ToArgb());
            Assert.Equal(shadow.ToArgb(), watermark.ShadowColor.ToArgb());
        }

        // Stored colours in the short hex form and as rgba with spaces after the commas.
        [Fact]
        public void ShortHexAndSpacedRgbaColoursAreRead()
        {
            WatermarkSetting setting = WatermarkSetting.getDefaults();
            setting.SetAttribute("TextColor", "#fff");
            // "#fff" expands each digit to two, giving white at full alpha 255.
            Assert.Equal(Color.FromArgb(255, 255, 255, 255).ToArgb(), setting.TextColor.ToArgb());
            setting.SetAttribute("TextColor", "rgba(255, 0, 0, 0.5)");
            // The alpha fraction 0.5 is scaled to 255, giving 127.5, which the test expects as
            // 128.
            Assert.Equal(Color.FromArgb(128, 255, 0, 0).ToArgb(), setting.TextColor.ToArgb());
        }
    }
}
