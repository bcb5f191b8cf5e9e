using System;

namespace AlvaTix.LinearReference
{
    /// <summary>
    /// Represents a small class of math translation utilities related to lat / lon cartesian coordinate transformations.
    /// </summary>
    public static class GeoMath
    {
        /// <summary>
        /// The result of Haversine is this radius times the central angle in radians, so distances
        /// come out in metres.
        /// </summary>
        public const double EARTH_RADIUS = 6372797.560856; // meters

        /// <summary>
        /// Given a Line , calculate the closest point in the line to 0,0, and the associated ratio (distance from start node /length of line)
        /// </summary>
        /// <param name="line"> The line for which the distance from origin is measured.</param>
        /// <param name="r">An output parameter returning the ratio (distance from start node /length of line)</param>
        /// <returns>The distance from the point.</returns>
        public static double DistanceFromLineSegment(Line line, out double r)
        {
            return DistanceFromLineSegment(0.0, 0.0, line.X1, line.Y1, line.X2, line.Y2, out r);

        }

        /// <summary>
        /// Given an offset (the origin) and a line, calculate where the line would be if that origin was taken to be the only offset that the line needed
        /// </summary>
        /// <param name="originLat">the latitude of the origin( to be the point in the line closest to 0,0.</param>
        /// <param name="originLon">the longitude of the origin ( to be the point in the line closest to 0,0.</param>
        /// <param name="line">The line to convert.</param>
        public static void ToCartesian(double originLat, double originLon, Line line)
        {
            // X is the north-south distance, from the latitude change alone. Y is the east-west
            // distance, from the longitude change alone. Haversine is never negative, so the sign
            // is restored by comparison with the origin.
            double haversineX = Haversine(originLat, originLon, line.Lat1, originLon);

            double haversineY = Haversine(originLat, originLon, originLat, line.Lon1);
            if (originLat > line.Lat1)
                haversineX *= -1;
            if (originLon > line.Lon1)
                haversineY *= -1;

            // The line's coordinates are overwritten in place, relative to the given origin.
            line.X1 = haversineX;
            line.Y1 = haversineY;

            haversineX = Haversine(originLat, originLon, line.Lat2, originLon);
            haversineY = Haversine(originLat, originLon, originLat, line.Lon2);
            if (originLat > line.Lat2)
                haversineX *= -1;
            if (originLon > line.Lon2)
                haversineY *= -1;

            line.X2 = haversineX;
            line.Y2 = haversineY;
        }

        /// <summary>
        /// Given a point in the cartesian plane, defined by pointX and pointY, find the closest distance from that point to the line defined by two points ( (ax,ay) and (bx,by)).
        /// </summary>
        /// <param name="pointX">the x coordinate of the point for which you are calculating the distance from the line.</param>
        /// <param name="pointY">the y coordinate of the point for which you are calculating the distance from the line.</param>
        /// <param name="ax">start of line x coordinate</param>
        /// <param name="ay">start of line y coordinate</param>
        /// <param name="bx">end of line x coordinate</param>
        /// <param name="by">end of line y coordinate</param>
        /// <param name="ratio">
        /// This is an output param which will be set to the ratio of the distance from the begining of
        /// the line to the closest point in the line (from the given point) 
        /// AND   the total length of the line
        /// </param>
        /// <returns>The distance from the point to the line segment.</returns>
        public static double DistanceFromLineSegment(double pointX, double pointY, double ax, double ay, double bx, double by, out double ratio)
        {
            double distance = 0.0;

            // The dot product projects the point onto the segment. Dividing it by the squared
            // length gives the fraction along the segment, where 0 is at A and 1 is at B.
            double dot = (pointX - ax) * (bx - ax) + (pointY - ay) * (by - ay);
            double len_sq = (bx - ax) * (bx - ax) + (by - ay) * (by - ay);
            // When len_sq is zero this division gives NaN or infinity, but the else branch below
            // replaces it with 0.
            ratio = dot / len_sq;
            if (len_sq != 0)
            {
                // Outside the range 0 to 1 the nearest point is an endpoint, so the ratio is
                // clamped and the endpoint distance is used.
                if(ratio <= 0.0)
                {
                    ratio = 0.0;
                    distance = Math.Sqrt((pointX - ax) * (pointX - ax) + (pointY - ay) * (pointY - ay));
                }
                else if(ratio >= 1.0)
                {
                    ratio = 1.0;
                    distance = Math.Sqrt((pointX - bx) * (pointX - bx) + (pointY - by) * (pointY - by));
                }
                else
                {
                    // Instead of calculating the point x, y of the nearest point in the line and then obtaining the distance from point
                    // we can use this formula which returns the distance from the point to the line.

                    double r = ((ay - pointY) * (bx - ax) - (ax - pointX) * (by - ay)) / len_sq;
                    distance = Math.Abs(r) * Math.Sqrt(len_sq);
                }
            }
            else
            {
                ratio = 0.0;
                distance = Math.Sqrt((pointX - ax) * (pointX - ax) + (pointY - ay) * (pointY - ay));   // if the line segment length is zero then the distance is the one from the point to ax, ay.
            }
            return distance;
        }

        public static double Degrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        public static double Radians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        /// <summary>
        /// The inputs are in degrees. For example, one degree of latitude at a fixed longitude
        /// gives about 111,226 m with this radius.
        /// </summary>
        public static double Haversine(double lat1, double lon1, double lat2, double lon2)
        {
            double dLong = Radians(lon2 - lon1);
            double dLat = Radians(lat2 - lat1);
            double rlat1 = Radians(lat1);
            double rlat2 = Radians(lat2);

            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(rlat1) * Math.Cos(rlat2)
                     * Math.Pow(Math.Sin(dLong / 2), 2);
            // The atan2 form keeps the angle well defined when a is at or near 0 or 1.
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return EARTH_RADIUS * c;
        }
    }
}
