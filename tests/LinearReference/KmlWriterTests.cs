/*
 * Checks KmlWriter.CreateFile against the test database, which the constructor builds and Dispose
 * removes together with the KML file. The test reads the written KML back with LINQ to XML and
 * checks the named placemarks, their descriptions and the returned text. It then writes the file
 * again under a comma-decimal culture and checks the coordinates and the points of the radius
 * circle.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using AlvaTix.LinearReference;
using Xunit;

namespace AlvaTix.Tests.LinearReference
{
    public class KmlWriterTests : IDisposable
    {
        /// <summary>
        /// A fresh name for each test instance, so runs never share a file; Dispose deletes it.
        /// </summary>
        readonly string _kml = Path.Combine(Path.GetTempPath(), "search-" + Guid.NewGuid().ToString("N") + ".kml");

        public KmlWriterTests()
        {
            TestDatabase.Create("1.0");
        }

        public void Dispose()
        {
            TestDatabase.Remove();
            File.Delete(_kml);
        }

        [Fact]
        public void TheKmlOfASearchHoldsTheSegmentsNearestFirstWithChainagesAndTheRadius()
        {
            string text = KmlWriter.CreateFile(_kml, TestDatabase.TargetLatitude, TestDatabase.TargetLongitude, 50);

            var document = XElement.Load(_kml).Element("Document");
            var named = document.Elements("Placemark").Where(p => p.Element("name") != null).ToList();
            // Segment 10 lies 9 m from the target and segment 20 lies 33 m away, so 2.200 comes
            // before 7.500. M001 lies about 76 m away and is not listed at a 50 m radius.
            Assert.Equal(new[] { "Location", "2.200", "7.500" }, named.Select(p => (string)p.Element("name")));
            Assert.Contains("SegmentId: 10", (string)named[1].Element("description"));
            // XElement.Load rejects a raw ampersand, so this also shows the description text was
            // escaped.
            Assert.Contains("Owner: MRWA & PTA", (string)named[1].Element("description"));
            Assert.Contains("Road name: H005", (string)named[1].Element("description"));
            Assert.Contains("Road name: H010", (string)named[2].Element("description"));
            // The pattern runs only from the first entry into the second entry's chainage, so the
            // lines after that are not checked.
            Assert.Matches("Distance 9m\\s+LinRef   2.200km\\s+Owner: MRWA & PTA\\s+Road: H005\\s+------\\s+Distance 33m\\s+LinRef   7.500km", text);

            // The coordinates keep the dot where the decimal mark is a comma, as on a device set to
            // such a language.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                KmlWriter.CreateFile(_kml, TestDatabase.TargetLatitude, TestDatabase.TargetLongitude, 50);
            }
            finally
            {
                // The culture is restored in finally, so a failure here leaves no later code
                // running under de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            document = XElement.Load(_kml).Element("Document");
            // The second placemark is segment 10, written longitude first and followed by an
            // altitude of 0, with the same values as its row in the lines table.
            Assert.Equal("115.8611,-31.9512,0,115.8611,-31.9502,0", document.Elements("Placemark").ElementAt(1).Descendants("coordinates").First().Value);
            var circle = document.Elements("Placemark").Last().Descendants("coordinates").Single().Value
                .Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(361, circle.Length);
            foreach (var point in circle)
            {
                // KML puts longitude first, so lonLat[1] is the latitude given to Haversine; the
                // culture has been restored, so the dot parses.
                var lonLat = point.Split(',').Select(double.Parse).ToArray();
                Assert.InRange(GeoMath.Haversine(TestDatabase.TargetLatitude, TestDatabase.TargetLongitude, lonLat[1], lonLat[0]), 49.9, 50.1);
            }
        }
    }
}
