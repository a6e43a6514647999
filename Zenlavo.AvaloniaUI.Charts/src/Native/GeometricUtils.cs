/*
 * Geometry helpers for chart drawing, mostly extension methods on Avalonia's Thickness, Vector,
 * Rect and Point. The angle conversions wrap with the % operator, which keeps the sign, while
 * NormalizeAngleDegrees folds any angle into [0, 360). GeVectorAngle builds a vector with ToVector
 * and measures it with Angle. IntersectCircles also uses ToVector, to get the distance between the
 * centers. The methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public static class GeometricUtils {
        /// <summary>
        /// Largest of the four sides, e.g. Left 1, Top 4, Right 2, Bottom 3 gives 4.
        /// </summary>
        public static double GetMax(this Thickness thickness) {
            return Math.Max(Math.Max(Math.Max(thickness.Left, thickness.Top), thickness.Right), thickness.Bottom);
        }

        /// <summary>
        /// The remainder keeps the sign, so 450 gives π/2 and -450 gives -π/2.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double ToRadians(double angle) { return Math.PI * (angle % 360.0) / 180.0; }
        /// <summary>
        /// Wraps by 2π before converting, so 3π gives 180, and the sign is kept as in ToRadians.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double ToDegrees(double angle) { return angle % (2 * Math.PI) / Math.PI * 180.0; }
        /// <summary>
        /// Dividing by 360 and removing the floor leaves the fraction of a turn: 450 becomes 1.25,
        /// then 0.25, then 90.
        /// </summary>
        public static double NormalizeAngleDegrees(double angle) {
            angle /= 360.0;
            // Maps any angle into [0, 360). For example, -90 becomes 270.
            angle = (angle - Math.Floor(angle)) * 360.0;
            return angle < 0 ? 360 + angle : angle;
        }
        /// <summary>
        /// The result points from p2 to p1.
        /// </summary>
        public static Vector ToVector(Point p1, Point p2) { return new Vector(p1.X - p2.X, p1.Y - p2.Y); }
        /// <summary>
        /// The angle of p1 seen from p2, in radians, from -π to π.
        /// </summary>
        public static double GeVectorAngle(Point p1, Point p2) { return ToVector(p1, p2).Angle(); }
        /// <summary>
        /// Atan2 takes Y first and measures from the positive X axis.
        /// </summary>
        public static double Angle(this Vector vector) { return Math.Atan2(vector.Y, vector.X); }

        /// <summary>
        /// For example, Left 0.5 and Right 10.4 round to 1 and 10, giving width 9.
        /// </summary>
        public static Rect Round(this Rect rect) {
            double left = Math.Round(rect.Left, MidpointRounding.AwayFromZero);
            double right = Math.Round(rect.Right, MidpointRounding.AwayFromZero);
            double top = Math.Round(rect.Top, MidpointRounding.AwayFromZero);
            double bottom = Math.Round(rect.Bottom, MidpointRounding.AwayFromZero);
            // The edges are rounded, not the size, so adjacent rects keep sharing edges.
            return new Rect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Snaps each coordinate to the nearest multiple of scale, e.g. scale 0.5 turns 1.3 into
        /// 1.5 because 2.6 rounds to 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point Round(this Point p, double scale) {
            return new Point(Math.Round(p.X / scale, MidpointRounding.AwayFromZero) * scale, Math.Round(p.Y / scale, MidpointRounding.AwayFromZero) * scale);
        }
        /// <summary>
        /// Snaps as above, then shifts both coordinates by offset, e.g. scale 1 and offset 0.5 turn
        /// 2.4 into 2.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point Round(this Point p, double scale, double offset) {
            return new Point(Math.Round(p.X / scale, MidpointRounding.AwayFromZero) * scale + offset, Math.Round(p.Y / scale, MidpointRounding.AwayFromZero) * scale + offset);
        }

        /// <summary>
        /// Returns an empty list, one point, or two points. Example: centers (0,0) and (8,0), both
        /// radius 5: d is 8, a and a2 are 4, p2 is (4,0), h is 3, giving (4,-3) then (4,3).
        /// </summary>
        public static List<Point> IntersectCircles(Point center1, double radius1, Point center2, double radius2) {
            List<Point> intersections = new List<Point>();
            double d = ToVector(center2, center1).Length;
            // Tangent or disjoint circles are rejected, as are contained ones, so concentric
            // circles never reach the division by d.
            if(d <= radius1 + radius2 && d > Math.Abs(radius1 - radius2)) {
                // a is the distance from center2 to the chord's midpoint along the line of
                // centers, so a2 measures it from center1.
                double a = (radius2 * radius2 - radius1 * radius1 + d * d) / (2 * d);
                double a2 = d - a;
                Point p2 = new Point(center1.X + (a2 / d) * (center2.X - center1.X), center1.Y + (a2 / d) * (center2.Y - center1.Y));
                double h = Math.Sqrt(radius1 * radius1 - a2 * a2);
                // A zero or NaN height means one touching point.
                if(h == 0 || !double.IsFinite(h))
                    intersections.Add(p2);
                else {
                    // The two points sit h from p2 along the perpendicular to the line of centers,
                    // on opposite sides.
                    double x = p2.X + (center2.Y - center1.Y) / d * h;
                    double y = p2.Y - (center2.X - center1.X) / d * h;
                    intersections.Add(new Point(x, y));
                    double x1 = p2.X - (center2.Y - center1.Y) / d * h;
                    double y1 = p2.Y + (center2.X - center1.X) / d * h;
                    intersections.Add(new Point(x1, y1));
                }
            }
            return intersections;
        }
    }
}
