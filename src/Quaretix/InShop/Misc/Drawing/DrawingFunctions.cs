using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quaretix.InShop.Misc.Drawing
{
    public static class DrawingFunctions
    {
        private const int C_MarkingColumns = 5;
        private const int C_MarkingRows = 3;

        /// <summary>
        /// Body mrizky (5x3, vcetne okraju) v obdelniku objektu o velikosti objectSize na pozici
        /// position; null pro prazdny objekt.
        /// </summary>
        public static PointF[] GetMarkingPoints(Size imageSize, Size objectSize, Point position)
        {
            if (objectSize.Width <= 0 || objectSize.Height <= 0) return null;
            PointF[] points = new PointF[C_MarkingColumns * C_MarkingRows];
            for (int row = 0; row < C_MarkingRows; row++)
                for (int col = 0; col < C_MarkingColumns; col++)
                {
                    points[row * C_MarkingColumns + col] = new PointF(
                        position.X + objectSize.Width * col / (float)(C_MarkingColumns - 1),
                        position.Y + objectSize.Height * row / (float)(C_MarkingRows - 1));
                }
            return points;
        }

        /// <summary>
        /// Totez, body jsou otoceny o angle stupnu kolem rotationCenter (jako Graphics.RotateTransform).
        /// </summary>
        public static PointF[] GetMarkingPoints(Size imageSize, Size objectSize, Point position, Point rotationCenter, float angle)
        {
            PointF[] points = GetMarkingPoints(imageSize, objectSize, position);
            if (points == null) return null;
            using (Matrix m = new Matrix())
            {
                m.RotateAt(angle, rotationCenter);
                m.TransformPoints(points);
            }
            return points;
        }
    }
}
