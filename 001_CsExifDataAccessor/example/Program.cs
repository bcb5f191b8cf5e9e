/*
 * Reads the photo named by the first argument through CsExifDataAccessor, prints its GPS position,
 * its altitude and five text tags, and with a second argument writes that text as the user comment
 * and saves it. Initialize must succeed before any getter runs. Once it has succeeded, every
 * return calls Deinitialize first. A getter that returns false makes its line print "none". The
 * exit code is 0 on success and 1 on a usage, open or write failure.
 */
using System;

namespace ExifExample
{
    // Prints a JPEG's GPS position and text tags; with a second argument, sets its user comment.
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: ExifExample.exe photo.jpg [\"new user comment\"]");
                return 1;
            }
            var accessor = new CsExifDataAccessor.CsExifDataAccessor();
            try
            {
                accessor.Initialize(args[0]);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }

            string latitudeRef = "", longitudeRef = "";
            double latitude = 0, longitude = 0, altitude = 0;
            byte altitudeRef = 0;
            // The position is printed only when both latitude and longitude are present, and
            // altitude is read only then.
            if (accessor.getGPSLatitude(ref latitude) && accessor.getGPSLongitude(ref longitude))
            {
                accessor.getGPSLatitudeRef(ref latitudeRef);
                accessor.getGPSLongitudeRef(ref longitudeRef);
                Console.WriteLine("GPS position:      {0:F6} {1}, {2:F6} {3}", latitude, latitudeRef, longitude, longitudeRef);
                if (accessor.getGPSAltitude(ref altitude))
                {
                    accessor.getGPSAltitudeRef(ref altitudeRef);
                    // Under the EXIF standard an altitude reference of 1 means below sea level, so
                    // the value is negated: 120.5 with reference 1 prints -120.5 m.
                    Console.WriteLine("GPS altitude:      {0:F1} m", altitudeRef == 1 ? -altitude : altitude);
                }
            }
            else
            {
                Console.WriteLine("GPS position:      none");
            }

            // The same string is reused for every tag, but a line prints it only when its own
            // getter returned true, so a value left over from an earlier tag is never shown.
            string text = "";
            Console.WriteLine("Image description: {0}", accessor.getImageDescription(ref text) ? text : "none");
            Console.WriteLine("User comment:      {0}", accessor.getUserComment(ref text) ? text : "none");
            Console.WriteLine("Make:              {0}", accessor.getMake(ref text) ? text : "none");
            Console.WriteLine("Model:             {0}", accessor.getModel(ref text) ? text : "none");
            Console.WriteLine("Software:          {0}", accessor.getSoftware(ref text) ? text : "none");

            if (args.Length > 1)
            {
                // Because || short-circuits, the file is saved only after setUserComment succeeds,
                // and a failure of either step exits with 1.
                if (!accessor.setUserComment(args[1]) || !accessor.saveExifData())
                {
                    Console.WriteLine("User comment could not be written to {0}", args[0]);
                    accessor.Deinitialize();
                    return 1;
                }
                Console.WriteLine("User comment set:  {0}", args[1]);
            }
            accessor.Deinitialize();
            return 0;
        }
    }
}
