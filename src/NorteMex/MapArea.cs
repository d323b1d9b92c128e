/*
 * Builds up a comma-separated list of integer x,y pairs in coords, describing one outline made of
 * rectangles and pie-slice polygons. addPie and addPoint shift each point by the offset stored via
 * setBase at the time of the call, so setBase has to come first; addRect uses the rectangle's own
 * coordinates unshifted. Angles are fractions of a full turn, not degrees or radians.
 */
using System;
using System.Drawing;

namespace NorteMex
{
    internal class MapArea
    {
        public string coords = "";
        public string link;
        public string title;
        private int _baseX = 0;
        private int _baseY = 0;

        private float getPieAngleRel(double Yfaktor, double circleAngle)
        {
            double tmpAngleRad = circleAngle * 2 * Math.PI;
            float tmpAngle = (float)circleAngle * 360;
            double x = tmpAngleRad;
            double cosx = Math.Cos(x);
            double sinx = Math.Sin(x);
            double cydouble = Yfaktor;
            double cy2 = cydouble * cydouble;

            // Asin only returns values within a quarter turn either way, so the branches below
            // move the result into the right quadrant; for example, circleAngle 0.25 with Yfaktor
            // 0.5 gives asin(1)/2π = 0.25.
            float relAngle = (float)(Math.Asin(cydouble * sinx / Math.Sqrt(cosx * cosx + cy2 * sinx * sinx)) / Math.PI / 2);
            if (circleAngle >= -0.5 && circleAngle < -0.25)
                relAngle = (float)(-0.5 + Math.Abs(relAngle));
            if (circleAngle > 0.25 && circleAngle <= 0.5)
                relAngle = (float)(0.5 - relAngle);
            if (circleAngle > 0.5 && circleAngle <= 0.75)
                relAngle = (float)(0.5 + Math.Abs(relAngle));
            if (circleAngle > 0.75 && circleAngle <= 1.0)
                relAngle = (float)(1.0 - Math.Abs(relAngle));
            if (circleAngle > 1)
                relAngle = (float)(Math.Abs(relAngle) + 1);
            double t = relAngle * 360;

            return relAngle;
        }

        private Point getPieValuePoint(Rectangle elRect, double relValue)
        {
            // Width / 2 is integer division, so a width of 101 gives a radius of 50.
            int x = (int)Math.Round((elRect.Width / 2) * Math.Cos(relValue * 2 * Math.PI));
            int y = (int)Math.Round((elRect.Height / 2) * Math.Sin(relValue * 2 * Math.PI));
            return new Point(x, y);
        }

        internal void addRect(Rectangle mapRect)
        {
            if (mapRect != Rectangle.Empty)
            {
                if (coords != "")
                {
                    coords = ", " + coords;
                }
                // Corners go in the order Left-Bottom, Left-Top, Right-Top, Right-Bottom, and are
                // placed before any coordinates already held.
                coords = mapRect.Left.ToString() + "," + mapRect.Bottom.ToString() +
                ", " + mapRect.Left.ToString() + "," + mapRect.Top.ToString() +
                ", " + mapRect.Right.ToString() + "," + mapRect.Top.ToString() +
                ", " + mapRect.Right.ToString() + "," + mapRect.Bottom.ToString() + coords;

            }
            else
            {
                throw new Exception("cannot add empty rectangle to MapArea");
            }
        }

        internal void addPie(Rectangle elRect, double Yfaktor, float firstAngle, float changeAngle)
        {
            // The origin, after the base shift, is the apex of the slice.
            Point p1 = new Point(0, 0);
            addPoint(p1);
            Point p2 = getPieValuePoint(elRect, firstAngle);
            addPoint(p2);
            float a = firstAngle;
            int delTo3 = 5;
            // Slices wider than 0.3 of a turn get 11 arc steps instead of 5, so a 0.5 slice
            // advances about 0.045 per point.
            if (changeAngle > 0.3) delTo3 = 11;

            for (int i = 0; i < delTo3; i++)
            {
                a = a + changeAngle / delTo3;
                Point p4 = getPieValuePoint(elRect, a);
                addPoint(p4);
            }
        }

        private void addPoint(Point p)
        {
            if (coords != "")
            {
                coords += ", ";
            }
            coords += (this._baseX + p.X).ToString() + "," + (this._baseY + p.Y).ToString();
        }

        internal void setBase(int baseShiftX, int baseShiftY)
        {
            this._baseX = baseShiftX;
            this._baseY = baseShiftY;
        }
    }

}
