/*
 * Writes a KML file around one location. The header defines three line styles and a placemark at
 * the location whose description carries a text summary of every line. Each line then adds a
 * placemark with its segment and the point at its ratio, plus a green connector from the location
 * to that point. A circle of the given radius follows before the closing tags. The static
 * CreateFile overloads run write, then close, and return the same text summary. The instance owns
 * its StreamWriter, and Write must happen before Close.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;

namespace AlvaTix.LinearReference
{
 
  public class KmlWriter
    {
        /// <summary>
        /// The stream is opened by File.Create in the constructor. Close sets it to null, so any
        /// write after Close throws NullReferenceException.
        /// </summary>
        protected StreamWriter _writer;
        protected double _lat;
        protected double _lon;
        /// <summary>
        /// Divided by GeoMath.EARTH_RADIUS, so it must be in the same distance unit.
        /// </summary>
        protected int _radius;
        protected List<Line> _lines;

        public KmlWriter(string fileName, double lat, double lon, int radius, List<Line> lines)
        {
            _writer = new StreamWriter(File.Create(fileName));
            _lat = lat;
            _lon = lon;
            _radius = radius;
            _lines = lines;
        }
        /// <summary>
        /// Fallback for when Close was not called. Close does nothing more once the writer is null.
        /// </summary>
        ~KmlWriter()
        {
            Close();
        }
        public void Close()
        {
            if (_writer != null)
                _writer.Close();
            _writer = null;
        }

        public static string CreateFile(string fileName, double lat, double lon, int radius)
        {
            // Lat and lon are passed to the generator as strings made with the current culture.
            var lines = LinearReferenceGenerator.GenerateLinearReference(lat.ToString(), lon.ToString(), radius);
            return CreateFile(fileName, lat, lon, radius, lines);
        }

        public static string CreateFile(string fileName, double lat, double lon, int radius, List<Line> lines)
        {
            var writer = new KmlWriter(fileName, lat, lon, radius, lines);
            writer.Write();
            writer.Close();
            // The text summary reads only _lines, so it still works after the writer is closed.
            return writer.GenerateTextResult();
        }

        /// <summary>
        /// The header opens the kml and Document elements and the footer closes them, so lines and
        /// the radius must be written between the two.
        /// </summary>
        public void Write()
        {
            WriteHeader();
            foreach (var line in _lines)
                WriteLine(line);
            WriteRadius(); 
            WriteFooter();
        }

        private void WriteHeader()
        {
            _writer.WriteLine("<kml xmlns:gx=\"http://www.google.com/kml/ext/2.2\">");
            _writer.WriteLine("<Document>");
            // KML colours are aabbggrr, so ff0000ff is opaque red, ff00ff00 green and ffff0000
            // blue.
            _writer.WriteLine("<Style id=\"redLine\">");
            _writer.WriteLine("<LineStyle>");
            _writer.WriteLine("<color>ff0000ff</color>");
            _writer.WriteLine("<width>2</width>");
            _writer.WriteLine("</LineStyle>");
            _writer.WriteLine("</Style>");
            _writer.WriteLine("<Style id=\"greenLine\">");
            _writer.WriteLine("<LineStyle>");
            _writer.WriteLine("<color>ff00ff00</color>");
            _writer.WriteLine("<width>2</width>");
            _writer.WriteLine("</LineStyle>");
            _writer.WriteLine("</Style>");
            _writer.WriteLine("<Style id=\"blueLine\">");
            _writer.WriteLine("<LineStyle>");
            _writer.WriteLine("<color>ffff0000</color>");
            _writer.WriteLine("<width>2</width>");
            _writer.WriteLine("</LineStyle>");
            _writer.WriteLine("</Style>");
            _writer.WriteLine("<Placemark>");
            _writer.WriteLine("<name>Location</name>");
            // The summary sits in CDATA, so it is not escaped. Lat and lon here use
            // current-culture formatting, unlike the coordinates below.
            _writer.WriteLine("<description><![CDATA[<pre> " + _lat + "," + _lon + System.Environment.NewLine);
            _writer.WriteLine(GenerateTextResult());
            _writer.WriteLine("</pre> ]]></description><MultiGeometry>");
            _writer.WriteLine("<Point>");
            _writer.WriteLine("<coordinates>" + Number(_lon) + "," + Number(_lat) + ",0</coordinates>");
            _writer.WriteLine("</Point>");
            _writer.WriteLine("</MultiGeometry>");
            _writer.WriteLine("</Placemark>");
        }

        private void WriteFooter()
        {
            _writer.WriteLine("</Document>");
            _writer.WriteLine("</kml>");
        }

        private void WriteLine(Line line)
        {
            _writer.WriteLine("<Placemark>");
            // The name is the linear reference at the ratio, which is the same as
            // Line.LinearReference. For example, StartSlk 1, EndSlk 2 and Ratio 0.25 give "1.250".
            _writer.WriteLine("<name>" + (line.StartSlk + line.Ratio * (line.EndSlk - line.StartSlk)).ToString("F3") + "</name>");
            _writer.WriteLine("<description>");
            _writer.WriteLine("<p>");
            _writer.WriteLine("SegmentId: " + line.SegmentId + "<br />");
            foreach (Field field in line.Fields)
                _writer.WriteLine(SecurityElement.Escape(field.Display) + ": " + SecurityElement.Escape(field.Value) + "<br />");
            _writer.WriteLine("</p>");
            _writer.WriteLine("</description>");
            _writer.WriteLine("<styleUrl>#redLine</styleUrl>");
            _writer.WriteLine("<MultiGeometry>");
            _writer.WriteLine("<LineString><extrude>1</extrude><altitudeMode>clampToGround</altitudeMode>");
            _writer.WriteLine("<gx:drawOrder>1</gx:drawOrder>");
            // KML coordinates go longitude first, then latitude, then altitude, with a dot as the
            // decimal mark whatever the culture.
            _writer.WriteLine("<coordinates>" + Number(line.Lon1) + "," + Number(line.Lat1) + ",0," + Number(line.Lon2) + "," + Number(line.Lat2) + ",0</coordinates>");
            _writer.WriteLine("</LineString>");
            // Linear interpolation in degrees along the segment. For example, Lon1 115, Lon2 116
            // and Ratio 0.5 give 115.5.
            var rlon = line.Lon1 + (line.Ratio * (line.Lon2 - line.Lon1));
            var rlat = line.Lat1 + (line.Ratio * (line.Lat2 - line.Lat1));
            _writer.WriteLine("<Point>");
            _writer.WriteLine("<coordinates>" + Number(rlon) + "," + Number(rlat) + ",0</coordinates>");
            _writer.WriteLine("</Point>");
            _writer.WriteLine("</MultiGeometry>");
            _writer.WriteLine("</Placemark>");
            // A second placemark draws the green connector from the query location to the
            // interpolated point.
            _writer.WriteLine("<Placemark>");
            _writer.WriteLine("<styleUrl>#greenLine</styleUrl>");
            _writer.WriteLine("<LineString>");
            _writer.WriteLine("<gx:drawOrder>1</gx:drawOrder>");
            _writer.WriteLine("<coordinates>" + Number(_lon) + "," + Number(_lat) + ",0," + Number(rlon) + "," + Number(rlat) + ",0</coordinates>");
            _writer.WriteLine("</LineString>");
            _writer.WriteLine("</Placemark>");
        }

        private void WriteRadius()
        {
            _writer.WriteLine("<Placemark>");
            _writer.WriteLine("<styleUrl>#redLine</styleUrl>");
            _writer.WriteLine("<MultiGeometry>");
            _writer.WriteLine("<LineString>");
            _writer.WriteLine("<coordinates>");
            // Draws the circle with the spherical destination-point formula, working in radians.
            var lat = GeoMath.Radians(_lat);
            var lon = GeoMath.Radians(_lon);
            var angularDistance = _radius / GeoMath.EARTH_RADIUS;
            // Bearings run from 0 to 360 inclusive, which gives 361 points, so the last point
            // repeats the first and closes the ring.
            for (var a = 0; a <= 360; a++)
            {
                var bearing = System.Math.PI * a / 180;
                var latEnd = System.Math.Asin(System.Math.Sin(lat) *
                                    System.Math.Cos(angularDistance) + System.Math.Cos(lat) * System.Math.Sin(angularDistance) * System.Math.Cos(bearing));
                var longEnd = System.Math.Atan2(System.Math.Sin(bearing) * System.Math.Sin(angularDistance) * System.Math.Cos(lat),
                               System.Math.Cos(angularDistance) - System.Math.Sin(lat) * System.Math.Sin(latEnd));
                // Wraps the longitude sum by 2π around the -π..π range before converting it back
                // to degrees.
                var longEnd2 = (lon + longEnd + System.Math.PI) % (2 * System.Math.PI) - System.Math.PI;
                _writer.WriteLine(Number(GeoMath.Degrees(longEnd2)) + "," + Number(GeoMath.Degrees(latEnd)) + ",0 ");
            }
            _writer.WriteLine("</coordinates>");
            _writer.WriteLine("</LineString>");
            _writer.WriteLine("</MultiGeometry>");
            _writer.WriteLine("</Placemark>");
        }

        /// <summary>
        /// Used for every value written inside a coordinates element.
        /// </summary>
        private static string Number(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Concatenates the per-line summaries in list order. An empty list gives "".
        /// </summary>
        private string GenerateTextResult()
        {
            string text = "";
            foreach (Line l in _lines)
            {
                text += GenerateTextResult(l);
            }
            return text;
        }

        private string GenerateTextResult(Line line)
        {
            string text = "";

            // N0 rounds to whole metres with current-culture grouping, so 1234.5 becomes "1,235m"
            // in en-US.
            text = text + "Distance " + line.Distance.ToString("N0") + "m" + System.Environment.NewLine;
            text = text + "LinRef   " + line.GetLinearReferenceResult() + "km" + System.Environment.NewLine;
            foreach (Field field in line.Fields)
                text = text + field.Name + ": " + field.Value + System.Environment.NewLine;
            text = text + "------" + System.Environment.NewLine;

            return text;
        }
    }
}
