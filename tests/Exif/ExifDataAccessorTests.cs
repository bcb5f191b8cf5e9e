/*
 * Checks an EXIF reader and writer against small JPEG files built on disk. Each test makes an 8×8
 * image, sometimes splices in a hand-made APP1 segment, then opens the file with the accessor,
 * reads or writes tags and checks both the values and the bytes left on disk. Exif lays out a
 * little-endian TIFF block with one pointer entry that leads to a second IFD, and GpsExif fills
 * that IFD with GPS tags. Accessors are used in the order Initialize, get or set calls, an
 * optional saveExifData, then Deinitialize. One test also runs the example program in-process and
 * checks that a failed write leaves the photo untouched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace AlvaTix.Tests.Exif
{
    public class ExifDataAccessorTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs the class anew for every test, so each test gets its own folder; the
        /// "N" format gives 32 hex digits with no dashes.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "exif-tests-" + Guid.NewGuid().ToString("N"));

        public ExifDataAccessorTests() {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose() {
            // The recursive delete removes every photo a test made. It cannot remove a file that
            // is still immutable, which is why the chattr test clears that flag in its finally
            // block.
            Directory.Delete(_folder, true);
        }

        // A small JPEG image, with the given EXIF (APP1) payload right after its start marker.
        string Photo(byte[] exif) {
            var image = new MemoryStream();
            using (var bitmap = new Bitmap(8, 8)) bitmap.Save(image, ImageFormat.Jpeg);
            byte[] plain = image.ToArray();
            var jpeg = new MemoryStream();
            // The first two bytes are the JPEG start-of-image marker, so the APP1 segment lands
            // directly after it, where readers look for EXIF.
            jpeg.Write(plain, 0, 2);
            if (exif != null) {
                // The segment length is big-endian and counts its own two bytes but not the FF E1
                // marker: a 100-byte payload gives 102, written as 0x00, 0x66. The byte casts keep
                // only the low 8 bits of each half.
                jpeg.Write(new byte[] { 0xFF, 0xE1, (byte)((exif.Length + 2) >> 8), (byte)(exif.Length + 2) }, 0, 4);
                jpeg.Write(exif, 0, exif.Length);
            }
            // The rest of the encoded bitmap follows unchanged, so the file still decodes as the
            // 8×8 image.
            jpeg.Write(plain, 2, plain.Length - 2);
            // A fresh name per call keeps several photos in one test folder apart.
            string path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(path, jpeg.ToArray());
            return path;
        }

        /// <summary>
        /// Each number becomes 4 bytes in the machine's byte order, which matches the II
        /// (little-endian) header only on little-endian machines. The numbers pair up as numerator
        /// and denominator, so (47, 1, 22, 1, 3075, 100) reads as 47/1, 22/1 and 30.75.
        /// </summary>
        static byte[] Rationals(params uint[] numbersAndDenominators) {
            return numbersAndDenominators.SelectMany(BitConverter.GetBytes).ToArray();
        }

        // EXIF data (little-endian TIFF) whose IFD0 holds only the pointer to a GPS IFD.
        static byte[] GpsExif() {
            // 0x8825 is the standard GPS IFD pointer. Latitude 47 + 22/60 + 30.75/3600 gives
            // 47.375208, and longitude 8 + 32/60 + 2/3600 gives 8.533889; these are the values the
            // GPS test expects. Altitude 4085/10 is 408.5, and the timestamp is 13:45:12.5.
            return Exif(0x8825, new List<Tuple<ushort, ushort, byte[]>> {
                Tuple.Create((ushort)0x00, (ushort)1, new byte[] { 2, 3, 0, 0 }),
                Tuple.Create((ushort)0x01, (ushort)2, Encoding.ASCII.GetBytes("N\0")),
                Tuple.Create((ushort)0x02, (ushort)5, Rationals(47, 1, 22, 1, 3075, 100)),
                Tuple.Create((ushort)0x03, (ushort)2, Encoding.ASCII.GetBytes("E\0")),
                Tuple.Create((ushort)0x04, (ushort)5, Rationals(8, 1, 32, 1, 2, 1)),
                Tuple.Create((ushort)0x05, (ushort)1, new byte[] { 0 }),
                Tuple.Create((ushort)0x06, (ushort)5, Rationals(4085, 10)),
                Tuple.Create((ushort)0x07, (ushort)5, Rationals(13, 1, 45, 1, 1250, 100)),
                Tuple.Create((ushort)0x12, (ushort)2, Encoding.ASCII.GetBytes("WGS-84\0")),
                Tuple.Create((ushort)0x1E, (ushort)3, BitConverter.GetBytes((ushort)1)),
            });
        }

        // EXIF data (little-endian TIFF) whose IFD0 holds only the pointer (tag) to an IFD of the entries (tag, type, value).
        static byte[] Exif(ushort pointer, List<Tuple<ushort, ushort, byte[]>> entries) {
            var exif = new BinaryWriter(new MemoryStream());
            // Six bytes of Exif header come first, then II, which starts the TIFF header. Every
            // offset written below counts from that II byte, not from the start of the array.
            exif.Write(Encoding.ASCII.GetBytes("Exif\0\0II"));
            // Magic number 42, then IFD0 at offset 8, right after the 8-byte TIFF header.
            exif.Write((ushort)42); exif.Write(8u);
            // IFD0 holds one entry of type 4 (LONG), count 1, whose value 26 is the offset of the
            // second IFD, followed by a zero next-IFD link. Since 8 + 2 + 12 + 4 = 26, the second
            // IFD starts exactly where IFD0 ends.
            exif.Write((ushort)1); exif.Write(pointer); exif.Write((ushort)4); exif.Write(1u); exif.Write(26u); exif.Write(0u);
            // Values too big for an entry go after the second IFD, past its 2-byte count, 12 bytes
            // per entry and 4-byte link. With the ten GPS entries this is 26 + 2 + 120 + 4 = 152.
            uint valuesAt = 26 + 2 + 12 * (uint)entries.Count + 4;
            var values = new MemoryStream();
            exif.Write((ushort)entries.Count);
            foreach (var entry in entries) {
                exif.Write(entry.Item1); exif.Write(entry.Item2);
                // The count is the byte length divided by the size of one unit of the type,
                // indexed by type number 1 to 7. A 24-byte RATIONAL value (type 5, 8 bytes each)
                // counts 3, and seven ASCII bytes count 7.
                exif.Write((uint)(entry.Item3.Length / new[] { 0, 1, 1, 2, 4, 8, 1, 1 }[entry.Item2]));
                // Values of four bytes or fewer sit in the entry itself, zero-padded on the right,
                // so a SHORT 1 becomes 01 00 00 00.
                if (entry.Item3.Length <= 4) {
                    exif.Write(entry.Item3.Concat(new byte[4 - entry.Item3.Length]).ToArray());
                } else {
                    // Larger values get the offset of their slot in the trailing block, which
                    // fills in entry order. The second large value therefore sits at valuesAt plus
                    // the first one's length.
                    exif.Write(valuesAt + (uint)values.Length);
                    values.Write(entry.Item3, 0, entry.Item3.Length);
                }
            }
            // The zero link means no IFD follows the second one.
            exif.Write(0u);
            // The larger values are appended last, at the offsets worked out from valuesAt.
            exif.Write(values.ToArray());
            return ((MemoryStream)exif.BaseStream).ToArray();
        }

        [Fact]
        public void LabelAndCommentAreSavedIntoThePhoto() {
            // As IkeForm.Save stamps a feature's Label and Comment into a tool's photo.
            string photo = Photo(null);
            var accessor = new CsExifDataAccessor.CsExifDataAccessor();
            // Photo(null) carries no spliced-in APP1 segment, so the accessor must open the file
            // and add both tags to it.
            Assert.True(accessor.Initialize(photo));
            Assert.True(accessor.setImageDescription("Pole 12"));
            Assert.True(accessor.setUserComment("Crack at the base – south side"));
            Assert.True(accessor.saveExifData());
            // Deinitialize ends the session, and Initialized must read false afterwards.
            accessor.Deinitialize();
            Assert.False(accessor.Initialized);

            // A second accessor reads the file back, so the values come from disk rather than from
            // the first session.
            var reopened = new CsExifDataAccessor.CsExifDataAccessor();
            reopened.Initialize(photo);
            string description = null, comment = null;
            Assert.True(reopened.getImageDescription(ref description));
            Assert.True(reopened.getUserComment(ref comment));
            reopened.Deinitialize();
            Assert.Equal("Pole 12", description);
            // The en dash makes the round trip cover a character outside ASCII.
            Assert.Equal("Crack at the base – south side", comment);
            // Loading the rewritten file checks that saving left the image decodable at its
            // original 8-pixel width.
            using (var image = Image.FromFile(photo)) Assert.Equal(8, image.Width);
        }

        [Fact]
        public void GpsTagsAreReadAsNumbersAndText() {
            var accessor = new CsExifDataAccessor.CsExifDataAccessor();
            accessor.Initialize(Photo(GpsExif()));
            var version = new byte[4];
            string latitudeRef = null, longitudeRef = null, datum = null;
            double latitude = 0, longitude = 0, altitude = 0, seconds = 0, speed = 0;
            // This starts at 9 so that the expected 0 can only come from the accessor writing it.
            byte altitudeRef = 9;
            uint hours = 0, minutes = 0;
            ushort differential = 0;
            Assert.True(accessor.getGPSVersionID(version));
            Assert.True(accessor.getGPSLatitudeRef(ref latitudeRef) && accessor.getGPSLatitude(ref latitude));
            Assert.True(accessor.getGPSLongitudeRef(ref longitudeRef) && accessor.getGPSLongitude(ref longitude));
            Assert.True(accessor.getGPSAltitudeRef(ref altitudeRef) && accessor.getGPSAltitude(ref altitude));
            Assert.True(accessor.getGPSTimeStamp(ref hours, ref minutes, ref seconds));
            Assert.True(accessor.getGPSMapDatum(ref datum) && accessor.getGPSDifferential(ref differential));
            // A tag the photo lacks is a plain false.
            Assert.False(accessor.getGPSSpeed(ref speed));
            accessor.Deinitialize();

            Assert.Equal(new byte[] { 2, 3, 0, 0 }, version);
            Assert.Equal("N", latitudeRef);
            // Degrees, minutes and seconds are folded into one decimal number and compared to six
            // places.
            Assert.Equal(47.375208, latitude, 6);
            Assert.Equal("E", longitudeRef);
            Assert.Equal(8.533889, longitude, 6);
            Assert.Equal(0, altitudeRef);
            Assert.Equal(408.5, altitude, 6);
            // Hours and minutes come back as whole numbers and seconds as a fraction: 1250/100 is
            // 12.5.
            Assert.Equal(new[] { 13u, 45u }, new[] { hours, minutes });
            Assert.Equal(12.5, seconds, 6);
            // The stored trailing NUL is not part of the returned text, as with the two Ref tags.
            Assert.Equal("WGS-84", datum);
            Assert.Equal(1, differential);
        }

        [Fact]
        public void AMakerNoteStoredAsCamerasStoreItIsRead() {
            // These are eleven bytes, with a NUL after the text and two more bytes behind it; the
            // assertion expects only the text before the NUL.
            var note = Encoding.ASCII.GetBytes("Soldebex\0\x01\x02");
            var accessor = new CsExifDataAccessor.CsExifDataAccessor();
            // 0x8769 is the standard Exif IFD pointer and 0x927C the MakerNote tag, stored as type
            // 7 (UNDEFINED) with count 11. Being over four bytes, the note lands at offset 26 + 2
            // + 12 + 4 = 44.
            accessor.Initialize(Photo(Exif(0x8769, new List<Tuple<ushort, ushort, byte[]>> { Tuple.Create((ushort)0x927C, (ushort)7, note) })));
            string makerNote = null;
            Assert.True(accessor.getMakerNote(ref makerNote));
            accessor.Deinitialize();
            Assert.Equal("Soldebex", makerNote);
        }

        [Fact]
        public void TheExampleSaysAPhotoThatMayNotBeWrittenIsLeftAsItWas() {
            string photo = Photo(null);
            // The bytes are taken before locking so the final assertion can prove nothing changed.
            byte[] before = File.ReadAllBytes(photo);
            File.SetAttributes(photo, FileAttributes.ReadOnly);
            // Root writes past a file's mode, so the photo is also made immutable.
            Process.Start("chattr", "+i " + photo).WaitForExit();
            var output = new StringWriter();
            // Console output is captured so the example's message can be checked. The original
            // writer is put back in finally, even if loading or invoking throws.
            var console = Console.Out;
            object status;
            try {
                Console.SetOut(output);
                // The example is loaded from the test output folder, and its non-public static
                // Main is invoked with the photo path and a text. Its int result comes back boxed
                // in status.
                var example = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExifExample.exe"));
                status = example.GetType("ExifExample.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { photo, "Pole 12" } });
            } finally {
                Console.SetOut(console);
                // Clearing the immutable flag here lets Dispose delete the folder whatever the
                // outcome of the test.
                Process.Start("chattr", "-i " + photo).WaitForExit();
            }
            // Exit code 1 and the message at the very end of the output mark the failed write.
            Assert.Equal(1, status);
            Assert.EndsWith("User comment could not be written to " + photo + Environment.NewLine, output.ToString());
            Assert.Equal(before, File.ReadAllBytes(photo));
        }

        [Fact]
        public void InitializeFailsOnAFileThatIsNoJpegOrIsMissing() {
            // A text file given a .jpg name covers content that is not a JPEG, and the second path
            // names a file that does not exist.
            string notes = Path.Combine(_folder, "notes.jpg");
            File.WriteAllText(notes, "not an image");
            foreach (var file in new[] { notes, Path.Combine(_folder, "missing.jpg") }) {
                var accessor = new CsExifDataAccessor.CsExifDataAccessor();
                // Assert.Throws matches the exact type, so the accessor must throw
                // System.Exception itself, not a subclass, with this exact message in both cases.
                var error = Assert.Throws<Exception>(() => accessor.Initialize(file));
                Assert.Equal("Could not initialize Exif Data Accessor Control because specified image file could not be opened.", error.Message);
                Assert.False(accessor.Initialized);
            }
        }

        [Fact]
        public void CallsAfterDeinitializeThrow() {
            var accessor = new CsExifDataAccessor.CsExifDataAccessor();
            accessor.Initialize(Photo(null));
            accessor.Deinitialize();
            string comment = null;
            // Reading, writing and saving each throw with a message containing "not initialized"
            // once the session has ended.
            Assert.Contains("not initialized", Assert.Throws<Exception>(() => accessor.getUserComment(ref comment)).Message);
            Assert.Contains("not initialized", Assert.Throws<Exception>(() => accessor.setUserComment("x")).Message);
            Assert.Contains("not initialized", Assert.Throws<Exception>(() => accessor.saveExifData()).Message);
        }

        [Fact]
        public void TooMuchExifDataIsNotSaved() {
            string photo = Photo(null);
            byte[] before = File.ReadAllBytes(photo);
            var accessor = new CsExifDataAccessor.CsExifDataAccessor();
            accessor.Initialize(photo);
            // 70000 characters take at least 70000 bytes, more than the 65535 bytes a JPEG
            // segment's 16-bit length can describe.
            accessor.setUserComment(new string('x', 70000));
            // The setter returns without throwing; the failure only shows at save time.
            var error = Assert.Throws<Exception>(() => accessor.saveExifData());
            accessor.Deinitialize();
            Assert.Contains("too large", error.Message);
            // A failed save leaves the file byte for byte as it was.
            Assert.Equal(before, File.ReadAllBytes(photo));
        }
    }
}
