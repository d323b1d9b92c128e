/*
 * Copies a bitmap's pixels, locked as 32bpp ARGB, into a managed byte array when constructed, so
 * GetPixel, SetPixel and getBrightnessAtPoint all work on that copy. UnlockBits writes the array
 * back and releases the lock; until then, edits do not reach the Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Quaretix.InShop.Misc.Drawing
{
    /// <summary>
    /// Rychly pristup k pixelum bitmapy: bity se zamknou v konstruktoru (32bpp ARGB) a zmeny se
    /// zapisou zpet az v UnlockBits.
    /// </summary>
    public class FastBitmap
    {
        private Bitmap _bitmap;
        private BitmapData _data;
        private byte[] _pixels;
        private int _stride;

        public FastBitmap(Bitmap bitmap)
        {
            _bitmap = bitmap;
            _data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // The absolute stride is used as the row length in bytes, padding included, so the
            // copy holds stride times height bytes.
            _stride = Math.Abs(_data.Stride);
            _pixels = new byte[_stride * bitmap.Height];
            Marshal.Copy(_data.Scan0, _pixels, 0, _pixels.Length);
        }

        public int Width
        {
            get { return _bitmap.Width; }
        }

        public int Height
        {
            get { return _bitmap.Height; }
        }

        public Color GetPixel(int x, int y)
        {
            // Offset is y times stride plus 4 bytes per pixel, in B, G, R, A order; e.g. stride
            // 40, x 3 and y 2 give 92.
            int i = y * _stride + x * 4;
            return Color.FromArgb(_pixels[i + 3], _pixels[i + 2], _pixels[i + 1], _pixels[i]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            int i = y * _stride + x * 4;
            _pixels[i] = color.B;
            _pixels[i + 1] = color.G;
            _pixels[i + 2] = color.R;
            _pixels[i + 3] = color.A;
        }

        /// <summary>
        /// Prumerny jas (0..1) pixelu ve ctverci o polomeru radius kolem bodu; -1 kdyz ve ctverci
        /// neni zadny viditelny pixel.
        /// </summary>
        public float getBrightnessAtPoint(Point point, int radius)
        {
            float sum = 0;
            int count = 0;
            // The square is clipped to the image, so radius 2 at (0,0) scans x and y from 0 to 2,
            // which is 9 pixels; pixels with alpha 0 are skipped and not counted.
            for (int y = Math.Max(0, point.Y - radius); y <= Math.Min(Height - 1, point.Y + radius); y++)
                for (int x = Math.Max(0, point.X - radius); x <= Math.Min(Width - 1, point.X + radius); x++)
                {
                    Color c = GetPixel(x, y);
                    if (c.A == 0) continue;
                    sum += c.GetBrightness();
                    count++;
                }
            if (count == 0) return -1;
            return sum / count;
        }

        public void UnlockBits()
        {
            // A second call does nothing; after unlocking, GetPixel and SetPixel still work only
            // on the array, not on the bitmap.
            if (_data == null) return;
            Marshal.Copy(_pixels, 0, _data.Scan0, _pixels.Length);
            _bitmap.UnlockBits(_data);
            _data = null;
        }
    }
}
