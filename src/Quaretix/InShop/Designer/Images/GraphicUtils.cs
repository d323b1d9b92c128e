using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quaretix.InShop.Designer.Images
{
    /// <summary>
    /// Drawing helpers of the Designer's image lists.
    /// </summary>
    public static class GraphicUtils
    {
        /// <summary>
        /// Fills a rectangle with rounded corners (radius in pixels) and draws its outline.
        /// </summary>
        public static void DrawRoundRectangle(Graphics graphics, Pen pen, Brush brush, int x, int y, int width, int height, int radius)
        {
            int diameter = 2 * radius;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(x, y, diameter, diameter, 180, 90);
                path.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
                path.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
                path.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
                path.CloseFigure();
                SmoothingMode smoothing = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPath(brush, path);
                graphics.DrawPath(pen, path);
                graphics.SmoothingMode = smoothing;
            }
        }
    }
}
