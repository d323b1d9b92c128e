using System;
using System.Drawing;

namespace Quaretix.InShop.Misc.Drawing
{
    /// <summary>
    /// Primka danym bodem pod uhlem ve stupnich.
    /// </summary>
    public class Line
    {
        private PointF _point;
        private double _angle;

        public Line(PointF point, float angle)
        {
            _point = point;
            _angle = angle * Math.PI / 180;
        }

        /// <summary>
        /// Vrati dva body primky ve vzdalenosti |distance| od bodu: prvni ve smeru uhlu, druhy
        /// proti nemu.
        /// </summary>
        public PointF[] getPointsOnLine(PointF point, float distance)
        {
            float dx = (float)(Math.Cos(_angle) * Math.Abs(distance));
            float dy = (float)(Math.Sin(_angle) * Math.Abs(distance));
            return new PointF[] { new PointF(point.X + dx, point.Y + dy), new PointF(point.X - dx, point.Y - dy) };
        }
    }
}
