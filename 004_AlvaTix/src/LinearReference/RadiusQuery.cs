using System;
using System.Collections.Generic;

namespace AlvaTix.LinearReference
{
    static class RadiusQuery
    {
        /// <summary>
        /// Returns a list of line records within a circumfrance of the query
        /// </summary>
        /// <param name="database">the sql database</param>
        /// <param name="lat">the latitude of the query</param>
        /// <param name="lon">the longitude of the query</param>
        /// <param name="radius">the radius, in meters of the query</param>
        public static List<Line> QueryByRadius(Database database, double lat, double lon, double radius)
        {
            List<Line> result = new List<Line>();

            //lookup how many degrees are in the search radius plus overlap
            double latdegrees = GetLatRadius(lat, lon, radius);
            double londegrees = GetLonRadius(lat, lon, radius);

            //gather results from the rectangular box
            result = database.QueryRectangle(lat - latdegrees, lon - londegrees, lat + latdegrees, lon + londegrees);

            //cull out the corners of the box to make it a circle
            result = DoCircularCull(result, lat, lon, radius);

            // Fields are attached after culling so that only the lines kept are loaded.
            database.AttachFields(result);            

            //sort results
            Sort(result);

            return result;
        }

        /// <summary>
        /// Computes each line's distance and position ratio on the segment, and keeps those within
        /// radius, one per segment.
        /// </summary>
        private static List<Line> DoCircularCull(List<Line> lines, double lat, double lon, double radius)
        {
            List<Line> result = new List<Line>();
            foreach (Line line in lines)
            {
                double ratio = 0;                
                // The line must be projected around the query point before distance can be
                // measured in meters.
                GeoMath.ToCartesian(lat, lon, line);                
                
                line.Distance = GeoMath.DistanceFromLineSegment(line, out ratio);
                line.Ratio = ratio;

                if (line.Distance <= radius)
                {
                    line.Radius = (int)radius;
                    AddLineToResultSet(line, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Ensures only one result per segment, and keeps the result with the smallest distance
        /// </summary>
        private static void AddLineToResultSet(Line line, List<Line> result)
        {
            //remove matched segments with greater distances
            result.RemoveAll(delegate(Line oldLine) { return oldLine.SegmentId == line.SegmentId && oldLine.Distance >= line.Distance; });

            //if we dont already have a result for this segment, add it
            if (!result.Exists(delegate(Line oldLine) { return oldLine.SegmentId == line.SegmentId; }))
            {
                result.Add(line);
            }
        }

        /// <summary>
        /// Ascending distance, so the nearest segment comes first.
        /// </summary>
        private static void Sort(List<Line> result)
        {
            result.Sort(delegate(Line l1, Line l2) { return l1.Distance.CompareTo(l2.Distance); });
        }

        /// <summary>
        /// Get's the number of latitude degres for the given radius
        /// </summary>
        private static double GetLatRadius(double lat, double lon, double meters)
        {
            double radius = 0;
            double olat = 0.1;  //the compare latitude
            double fudge = 0.3; //the amount in meters to fudge the value


            //get the meters of the distance
            double d = GeoMath.Haversine(lat, lon, lat + olat, lon);
            //get the ratio of meters
            radius = (olat / d) * (meters + fudge);
            return radius;
        }

        /// <summary>
        /// Get's the number of longitude degres for the given radius
        /// </summary>
        private static double GetLonRadius(double lat, double lon, double meters)
        {
            double radius = 0;
            const double olon = 0.1;  //the compare longitude
            const double fudge = 0.3; //the amount in meters to fudge the value



            //get the meters of the distance
            double d = GeoMath.Haversine(lat, lon, lat, lon + olon);
            //get the ratio of meters
            radius = (olon / d) * (meters + fudge);
            return radius;
        }
    }
}
