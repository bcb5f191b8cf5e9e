/*
 * Reads and writes EXIF tags of one image file through a native library called by P/Invoke.
 * CsExifDataAccessor is the public entry point: Initialize opens the file on the native side, and
 * its typed getters and two string setters pass an ExifTag number to WindowAPIs. WindowAPIs calls
 * the matching native export and turns selected native last-error codes into exceptions, while
 * other failures come back as false. The open image lives behind the native calls, and the C# side
 * keeps only a cached flag. Initialize must run before any getter, setter or saveExifData, and
 * Deinitialize ends the session.
 */
using System;

namespace CsExifDataAccessor
{
    /// <summary>
    /// Every getter fills its ref or array argument and returns the native success flag. A false
    /// result means the tag could not be read, unless the native side reported "not initialized",
    /// which throws instead.
    /// </summary>
    public class CsExifDataAccessor
    {
        /// <summary>
        /// Copy of the native Initialized() result, refreshed only by Initialize and Deinitialize
        /// and exposed through the Initialized property. The getters and setters never read it and
        /// rely on the native error code instead.
        /// </summary>
        private bool Initialized_ = false;

        /// <summary>
        /// Two failure paths throw here. WindowAPIs.Initialize throws when the native side reports
        /// the control-not-initialized error code, and this method throws when the native flag is
        /// false for any other reason. So whenever it returns normally, the result is true.
        /// </summary>
        public bool Initialize(string imageFilename)
        {
            WindowAPIs.Initialize(imageFilename);
            // The flag is queried after the open call, so it reflects whether that call actually
            // succeeded.
            Initialized_ = WindowAPIs.Initialized();
            if (!Initialized_)
            {
                throw new System.Exception("Could not initialize Exif Data Accessor Control because specified image file could not be opened.");
            }
            return Initialized_;
        }

        public void Deinitialize()
        {
            WindowAPIs.Deinitialize();
            // The native flag is re-read here rather than the field being set to false, so the
            // field always reports what the native side says after teardown.
            Initialized_ = WindowAPIs.Initialized();
        }

        public bool Initialized
        {
            get
            {
                return Initialized_;
            }
        }

        /// <summary>
        /// The caller allocates and sizes the array, and it is handed to the native export as is.
        /// The ExifTag comments describe the version ID as 4 bytes.
        /// </summary>
        public bool getGPSVersionID(byte[] version)
        {
            return WindowAPIs.getGPSVersionID(version);
        }
        public bool getGPSLatitudeRef(ref string latitudeRef)
        {
            // A 2-slot buffer holds one reference letter plus room for a terminator. For example,
            // a native write of 'N' leaves "N\0", which getAsciiField trims to "N".
            return getAsciiField(ref latitudeRef, ExifTag.EXIF_TAG_GPS_LATITUDE_REF, 2);
        }

        public bool getGPSLatitude(ref double latitude)
        {
            // All double-valued tags go through the same native export, distinguished only by the
            // tag number. Whatever unit or rational-to-double conversion applies is decided
            // natively.
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_LATITUDE, ref latitude);
        }
        public bool getGPSLongitudeRef(ref string longitudeRef)
        {
            return getAsciiField(ref longitudeRef, ExifTag.EXIF_TAG_GPS_LONGITUDE_REF, 2);
        }

        public bool getGPSLongitude(ref double longitude)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_LONGITUDE, ref longitude);
        }

        public bool getGPSAltitudeRef(ref byte altitudeRef)
        {
            // Read as a single byte. Per the ExifTag comments, 0 means above sea level and 1 means
            // below, so callers negate getGPSAltitude when this is 1.
            return WindowAPIs.getExifTagByte(ExifTag.EXIF_TAG_GPS_ALTITUDE_REF, ref altitudeRef);
        }

        public bool getGPSAltitude(ref double altitude)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_ALTITUDE, ref altitude);
        }
        public bool getGPSTimeStamp(ref uint hours, ref uint minutes, ref double seconds)
        {
            // The timestamp arrives split into three outputs in one native call, hours and minutes
            // as unsigned integers and seconds as a double. On failure, the values left in the
            // refs are whatever the native side wrote, if anything.
            return WindowAPIs.getExifTagGpsTimestamp(ExifTag.EXIF_TAG_GPS_TIME_STAMP, ref hours, ref minutes, ref seconds);
        }
        public bool getGPSSatellites(ref string gpsSatellites)
        {
            // Free-text tags use a 512-character buffer, so a stored value longer than that cannot
            // come back whole through this accessor.
            return getAsciiField(ref gpsSatellites, ExifTag.EXIF_TAG_GPS_SATELLITES, 512);
        }
        public bool getGPSStatus(ref string status)
        {
            return getAsciiField(ref status, ExifTag.EXIF_TAG_GPS_STATUS, 2);
        }
        public bool getGPSMeasureMode(ref string mode)
        {
            return getAsciiField(ref mode, ExifTag.EXIF_TAG_GPS_MEASURE_MODE, 2);
        }
        public bool getGPSDOP(ref double DOP)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_DOP, ref DOP);
        }
        public bool getGPSSpeedRef(ref string GPSSpeedRef)
        {
            return getAsciiField(ref GPSSpeedRef, ExifTag.EXIF_TAG_GPS_SPEED_REF, 2);
        }
        public bool getGPSSpeed(ref double GPSSpeed)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_SPEED, ref GPSSpeed);
        }
        public bool getGPSTrackRef(ref string GPSTrackRef)
        {
            return getAsciiField(ref GPSTrackRef, ExifTag.EXIF_TAG_GPS_TRACK_REF, 2);
        }
        public bool getGPSTrack(ref double GPSTrack)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_TRACK, ref GPSTrack);
        }
        public bool getGPSImgDirectionRef(ref string imgDirectionRef)
        {
            return getAsciiField(ref imgDirectionRef, ExifTag.EXIF_TAG_GPS_IMG_DIRECTION_REF, 2);
        }
        public bool getGPSImgDirection(ref double imgDirection)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_IMG_DIRECTION, ref imgDirection);
        }
        public bool getGPSMapDatum(ref string GPSMapDatum)
        {
            return getAsciiField(ref GPSMapDatum, ExifTag.EXIF_TAG_GPS_MAP_DATUM, 512);
        }
        public bool getGPSDestLatitudeRef(ref string latitudeRef)
        {
            return getAsciiField(ref latitudeRef, ExifTag.EXIF_TAG_GPS_DEST_LATITUDE_REF, 2);
        }

        public bool getGPSDestLatitude(ref double latitude)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_DEST_LATITUDE, ref latitude);
        }
        public bool getGPSDestLongitudeRef(ref string longitudeRef)
        {
            return getAsciiField(ref longitudeRef, ExifTag.EXIF_TAG_GPS_DEST_LONGITUDE_REF, 2);
        }

        public bool getGPSDestLongitude(ref double longitude)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_DEST_LONGITUDE, ref longitude);
        }
        public bool getGPSDestBearingRef(ref string bearingRef)
        {
            return getAsciiField(ref bearingRef, ExifTag.EXIF_TAG_GPS_DEST_BEARING_REF, 2);
        }

        public bool getGPSDestBearing(ref double destBearing)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_DEST_BEARING, ref destBearing);
        }
        public bool getGPSDestDistanceRef(ref string distanceRef)
        {
            return getAsciiField(ref distanceRef, ExifTag.EXIF_TAG_GPS_DEST_DISTANCE_REF, 2);
        }

        public bool getGPSDestDistance(ref double destDistance)
        {
            return WindowAPIs.getExifTagDouble(ExifTag.EXIF_TAG_GPS_DEST_DISTANCE, ref destDistance);
        }
        public bool getGPSDateStamp(ref string dateStamp)
        {
            // 11 characters fit the "YYYY:MM:DD" form described on the tag, which is 10 characters
            // plus one spare slot for a terminator.
            return getAsciiField(ref dateStamp, ExifTag.EXIF_TAG_GPS_DATE_STAMP, 11);
        }
        public bool getGPSDifferential(ref ushort differential)
        {
            // Uses the native short export. Per the ExifTag comments, 0 means no correction and 1
            // means differential correction applied.
            return WindowAPIs.getExifTagGpsShort(ExifTag.EXIF_TAG_GPS_DIFFERENTIAL, ref differential);
        }

        public bool getUserComment(ref string comment)
        {
            // Read through the same ASCII path as the plain string tags, into a 512-character
            // buffer.
            return getAsciiField(ref comment, ExifTag.EXIF_TAG_USER_COMMENT, 512);
        }

        public bool getImageDescription(ref string imageDescription)
        {
            return getAsciiField(ref imageDescription, ExifTag.EXIF_TAG_IMAGE_DESCRIPTION, 512);
        }

        public bool getMakerNote(ref string makerNote)
        {
            return getAsciiField(ref makerNote, ExifTag.EXIF_TAG_MAKER_NOTE, 512);
        }
        
        public bool getMake(ref string make)
        {
            return getAsciiField(ref make, ExifTag.EXIF_TAG_MAKE, 512);
        }

        public bool getModel(ref string model)
        {
            return getAsciiField(ref model, ExifTag.EXIF_TAG_MODEL, 512);
        }
        
        public bool getSoftware(ref string software)
        {
            return getAsciiField(ref software, ExifTag.EXIF_TAG_SOFTWARE, 512);
        }
        
        // Setters 
        public bool setUserComment(string userComment)
        {
            // Setters only hand the value to the native side and do not call saveExifData, so
            // callers invoke it separately after any set calls.
            return setAsciiField(userComment, ExifTag.EXIF_TAG_USER_COMMENT);
        }

        public bool setImageDescription(string imageDescription)
        {
            return setAsciiField(imageDescription, ExifTag.EXIF_TAG_IMAGE_DESCRIPTION);
        }

        public bool saveExifData()
        {
            // Throws on the not-initialized and data-too-large error codes. Any other native
            // failure is returned as false.
            return WindowAPIs.saveExifDataToFile();
        }

        
        // Private Functions
        private bool setAsciiField(string fieldValue, ExifTag tag)
        {
            // ToCharArray yields no terminator, so the size passed is the bare character count,
            // for example 2 for "Hi". A null fieldValue throws NullReferenceException before any
            // native call.
            char[] charFieldValue = fieldValue.ToCharArray();
            return WindowAPIs.setExifTagAscii(tag, charFieldValue, charFieldValue.Length);
        }

        private bool getAsciiField(ref string fieldValue, ExifTag tag, int maxNumChars)
        {
            // The buffer starts all '\0', so any slot the native side does not write stays zero
            // and is removed by the TrimEnd below.
            char[] cfield = new char[maxNumChars];
            for (int i = 0; i < cfield.Length; i++) cfield[i] = '\0';
            bool valueSet = WindowAPIs.getExifTagAscii(tag, cfield, cfield.Length);
            // fieldValue is overwritten even when valueSet is false. A failed read with an
            // untouched buffer therefore yields "" rather than the caller's previous string. Only
            // trailing NULs are trimmed, so a NUL in the middle would stay in the result.
            fieldValue = (new string(cfield)).TrimEnd(new char[]{'\0'});
            return valueSet;
        }
        
    }


    /// <summary>
    /// Static interop layer. Each public method calls one native export and, only when that export
    /// returns false, reads the last Win32 error to choose between throwing and returning false.
    /// </summary>
    class WindowAPIs 
    {
        /// <summary>
        /// Relative path used by every DllImport below, so the library must be found at this
        /// location relative to how the process resolves DLL paths.
        /// </summary>
        public const string exifDataAccessorDllName = @"..\CppEmbExifDataAccessor\Windows Mobile 6 Professional SDK (ARMV4I)\Release\CppEmbExifDataAccessor.dll";

        /// <summary>
        /// These codes have bit 29 set, which Windows reserves for application-defined error codes.
        /// They are compared against Marshal.GetLastWin32Error after a failed native call.
        /// </summary>
        private const int ERROR_EXIF_FIELD_NOT_FOUND = 0x20000001;
        private const int ERROR_EXIF_CONTROL_NOT_INITIALIZED = 0x20000002;
        private const int ERROR_EXIF_FIELD_NOT_SUPPORTED = 0x20000003;
        private const int ERROR_EXIF_DATA_TOO_LARGE = 0x20000004;

        /// <summary>
        /// CharSet.Unicode marshals the filename as UTF-16. SetLastError = true makes the marshaler
        /// capture the native last error so GetLastWin32Error can read it afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "Initialize", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern void InitializeWrapper(String filename);

        /// <summary>
        /// Also declared with SetLastError, so calling this overwrites the captured error from any
        /// earlier native call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "Initialized", SetLastError = true)]
        public static extern bool Initialized();

        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "Deinitialize", SetLastError = true)]
        public static extern void Deinitialize();

        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "getGPSVersionIDCPP", SetLastError = true)]
        private static extern bool getGPSVersionIDWrapper(byte[] version);
        
        /// <summary>
        /// With CharSet.Unicode the char[] is marshaled as 16-bit characters. size is the element
        /// count of that array, not a byte count.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "getExifTagAscii", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool getExifTagAsciiWrapper(ExifTag exifTag, char[] value, int size);
 
        /// <summary>
        /// The export name differs from the wrapper name. Every double-valued tag, GPS or not, is
        /// routed through this one entry point.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "getGPSDoubleTypeTagData", SetLastError = true)]
        private static extern bool getExifTagDoubleWrapper(ExifTag exifTag, ref double value);

        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "getExifTagGpsByte", SetLastError = true)]
        private static extern bool getExifTagByteWrapper(ExifTag exifTag, ref byte value);

        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "getExifTagGpsTimestamp", SetLastError = true)]
        private static extern bool getExifTagGpsTimestampWrapper(ExifTag exifTag, ref uint hours, ref uint minutes, ref double seconds);

        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "getExifTagGpsShort", SetLastError = true)]
        private static extern bool getExifTagGpsShortWrapper(ExifTag exifTag, ref ushort value);

        /// <summary>
        /// Same marshaling as the ASCII getter, with value supplying the characters to store and
        /// size their count.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "setExifTagAscii", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool setExifTagAsciiWrapper(ExifTag exifTag, char[] value, int size);

        [System.Runtime.InteropServices.DllImport(exifDataAccessorDllName, EntryPoint = "saveExifDataToFile", SetLastError = true)]
        private static extern bool saveExifDataToFileWrapper();

        /// <summary>
        /// The last error is read after the Initialized() call, so it is the error that call
        /// captured, not the one from InitializeWrapper. Only the not-initialized code throws here,
        /// and other failures return silently for the caller to detect via Initialized().
        /// </summary>
        public static void Initialize(string filename)
        {
            InitializeWrapper(filename);
            bool bInitialized = WindowAPIs.Initialized();
            int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            if (!bInitialized && lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
            {
                throw new System.Exception("The control was not initialized.");
            }
        }

        public static bool getGPSVersionID(byte[] version)
        {
            // The last error is read only when the call fails, because a successful call's
            // captured error value is not meaningful here.
            bool bSuccess = getGPSVersionIDWrapper(version);
            if (!bSuccess)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not retrieve EXIF information because the control was not initialized.");
                }
            }
            return bSuccess;
        }

        public static bool getExifTagAscii(ExifTag exifTag, char[] value, int size)
        {
            bool bSuccess = getExifTagAsciiWrapper(exifTag, value, size);
            if (!bSuccess)
            {
                // Only the not-initialized code throws. A missing field or any other code falls
                // through and returns false, which the accessor's getters pass straight to their
                // callers.
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not retrieve EXIF information because the control was not initialized.");
                }
            }
            return bSuccess;
       }

        public static bool saveExifDataToFile()
        {
            bool bSuccess = saveExifDataToFileWrapper();
            if (!bSuccess)
            {
                // Saving distinguishes two failure reasons with separate messages. Any other code
                // returns false silently.
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not set EXIF information because the control was not initialized.");
                }
                else if (lastError == ERROR_EXIF_DATA_TOO_LARGE)
                {
                    throw new System.Exception("Could not set EXIF information because the EXIF data was too large.");
                }
            }
            return bSuccess;
        }

        public static bool setExifTagAscii(ExifTag exifTag, char[] value, int size)
        {
            bool bSuccess = setExifTagAsciiWrapper(exifTag, value, size);
            if (!bSuccess)
            {
                // Besides the not-initialized case, the native side can reject a tag it does not
                // support for writing, which throws a separate message.
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not set EXIF information because the control was not initialized.");
                }
                else if (lastError == ERROR_EXIF_FIELD_NOT_SUPPORTED)
                {
                    throw new System.Exception("Could not set EXIF information because the EXIF field was not supported.");
                }
            }
            return bSuccess;
        }

        public static bool getExifTagDouble(ExifTag exifTag, ref double value)
        {
            // Same pattern as the other getters: value is written only by the native side, and
            // only the not-initialized code throws.
            bool bSuccess = getExifTagDoubleWrapper(exifTag, ref value);
            if (!bSuccess)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not retrieve EXIF information because the control was not initialized.");
                }
            }
            return bSuccess;
        }

        public static bool getExifTagByte(ExifTag exifTag, ref byte value)
        {
            // Used for the altitude reference. The byte is passed by reference, so the native side
            // writes it directly into the caller's variable.
            bool bSuccess = getExifTagByteWrapper(exifTag, ref value);
            if (!bSuccess)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not retrieve EXIF information because the control was not initialized.");
                }
            }
            return bSuccess;
        }

        public static bool getExifTagGpsTimestamp(ExifTag exifTag, ref uint hours, ref uint minutes, ref double seconds)
        {
            // All three refs are passed in one call, so a partial native write on failure would
            // leave mixed values in them.
            bool bSuccess = getExifTagGpsTimestampWrapper(exifTag, ref hours, ref minutes, ref seconds);
            if (!bSuccess)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not retrieve EXIF information because the control was not initialized.");
                }
            }
            return bSuccess;
        }

        public static bool getExifTagGpsShort(ExifTag exifTag, ref ushort value)
        {
            // Used for the GPS differential flag. Like the other getters, only the not-initialized
            // error code is turned into an exception.
            bool bSuccess = getExifTagGpsShortWrapper(exifTag, ref value);
            if (!bSuccess)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                if (lastError == ERROR_EXIF_CONTROL_NOT_INITIALIZED)
                {
                    throw new System.Exception("Could not retrieve EXIF information because the control was not initialized.");
                }
            }
            return bSuccess;
        }

    }
   
    /// <summary>
    /// Each value is the numeric tag passed as the first argument to every native export and
    /// marshaled as a 32-bit int. The GPS tags use small numbers 0x0000–0x001e, and the image tags
    /// use 0x010E–0x0131 and 0x927C–0x9286, so none of the values here collide.
    /// </summary>
    public enum ExifTag
    {
        EXIF_TAG_IMAGE_DESCRIPTION              = 0x010E,
        /// <summary>
        /// The accessor reads this through its own native export rather than by passing the tag
        /// number.
        /// </summary>
        EXIF_TAG_GPS_VERSION_ID                 = 0x0000, // 4 bytes of GPS data
        EXIF_TAG_GPS_LATITUDE_REF               = 0x0001, // maximum of 2 chars: 'N' || 'S' 
        EXIF_TAG_GPS_LATITUDE                   = 0x0002, // unsigned rational
        EXIF_TAG_GPS_LONGITUDE_REF              = 0x0003, // maximum of 2 chars: 'E' or 'W'
        EXIF_TAG_GPS_LONGITUDE                  = 0x0004, // unsigned rational
        EXIF_TAG_GPS_ALTITUDE_REF               = 0x0005, // bool: 0 -> above sea level (plus)
                                                          //       1 -> below sea level (minus)
        EXIF_TAG_GPS_ALTITUDE                   = 0x0006, // unsigned rational, meters (if unit is the meter)
        EXIF_TAG_GPS_TIME_STAMP                 = 0x0007, // unsigned rational (hh mm ss)
        EXIF_TAG_GPS_SATELLITES                 = 0x0008, // ascii string for number of satellites used for measure.
        EXIF_TAG_GPS_STATUS                     = 0x0009, // ascii character 'A' || 'V' - measurement is active or measurement is in progress
                                                          //                   'V' - measuring.
        EXIF_TAG_GPS_MEASURE_MODE               = 0x000a, // ascii character '2' || '3' 2 dimensional measurement - Measure mode no. 2
                                                          //                           3 dimensional measurement - Measure mode no. 3
        EXIF_TAG_GPS_DOP                        = 0x000b, // unsigned rational: Degree of accuracy of position information. Range 0.0 - 99.9
        // EXIF_TAG_GPS_SPEED - SPECIFIC DATA INTEPRETATION BASED ON THE REF TYPE 
        EXIF_TAG_GPS_SPEED_REF                  = 0x000c, // ascii character: unit in which the speed of GPS receiver movement is expressed
        EXIF_TAG_GPS_SPEED                      = 0x000d, // unsigned rational: veolcity of GPS receiver moving (in ref units above)
        EXIF_TAG_GPS_TRACK_REF                  = 0x000e, // ascii character - 'T' and 'M' - True and Magnetic Directions
        EXIF_TAG_GPS_TRACK                      = 0x000f, // A number defining the place of implication of the true or magnetic direction
        EXIF_TAG_GPS_IMG_DIRECTION_REF          = 0x0010, // ascii character - 'T' and 'M' - True and Magnetic Directions
        EXIF_TAG_GPS_IMG_DIRECTION              = 0x0011, // unsigned rational - Aimuth of the target of the image expressed in in 'Angular meseaure as set in img_direction_ref
        EXIF_TAG_GPS_MAP_DATUM                  = 0x0012, // ascii string
        EXIF_TAG_GPS_DEST_LATITUDE_REF          = 0x0013, // maximum of 2 chars: 'N' || 'S' 
        EXIF_TAG_GPS_DEST_LATITUDE              = 0x0014, // unsigned rational - destination
        EXIF_TAG_GPS_DEST_LONGITUDE_REF         = 0x0015, // maximum of 2 chars: 'E' or 'W'
        EXIF_TAG_GPS_DEST_LONGITUDE             = 0x0016, // unsigned rational - destination
        EXIF_TAG_GPS_DEST_BEARING_REF           = 0x0017, // ascii character - reference for the bearing to destination
        EXIF_TAG_GPS_DEST_BEARING               = 0x0018, // unsigned rational - Azimuth to destination expressed in the units defined by the reference
        // EXIF_TAG_GPS_DEST_DISTANCE - see EXIF_TAG_GPS_SPEED
        EXIF_TAG_GPS_DEST_DISTANCE_REF          = 0x0019,
        /// <summary>
        /// Read as a double, like EXIF_TAG_GPS_SPEED, with its unit given by the reference tag
        /// above.
        /// </summary>
        EXIF_TAG_GPS_DEST_DISTANCE              = 0x001a,
        EXIF_TAG_GPS_PROCESSING_METHOD          = 0x001b, // Undefined{Policy Dependent} - string name of GPS processing method
        EXIF_TAG_GPS_AREA_INFORMATION           = 0x001c, // Undefine{Policy Dependent} - string name of GPS areal information
        EXIF_TAG_GPS_DATE_STAMP                 = 0x001d, // ascii string - date in format YYYY:MM:DD
        EXIF_TAG_GPS_DIFFERENTIAL               = 0x001e, // unsigned short - '0' - Measurement without correction - '1' - Differential correction
        /// <summary>
        /// Read and written through the ASCII path, like EXIF_TAG_IMAGE_DESCRIPTION.
        /// </summary>
        EXIF_TAG_USER_COMMENT                   = 0x9286,
        EXIF_TAG_MAKER_NOTE                     = 0x927C,
        EXIF_TAG_MAKE                           = 0x010F,
        EXIF_TAG_MODEL                          = 0x0110,
        EXIF_TAG_SOFTWARE                       = 0x0131
        
    }
}
