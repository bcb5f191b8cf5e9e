/*
 * Tests the engine control without a form: the constructor writes a readings file into a temporary
 * folder, points ALVATIX_ENGINE_READINGS at it, records every capturing state and every
 * measurement, and initializes the engine. Each test sets a mode, presses hardware keys through
 * HandleHardwareKey and checks the events raised. Dispose deinitializes the engine, clears the
 * variable and deletes the folder. xUnit builds a new instance for every test, so each starts with
 * fresh lists and a fresh engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace AlvaTix.Tests.Engine
{
    /// <summary>
    /// The engine control as CaptureView drives it, over the engine stand-in, which reads its
    /// readings from the file named by ALVATIX_ENGINE_READINGS.
    /// </summary>
    public class EngineGuiTests : IDisposable
    {
        /// <summary>
        /// Windows virtual key codes for Enter and the Apps key.
        /// </summary>
        const ushort Return = 0x0D, Apps = 0x5D;
        readonly string _folder = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        readonly CsEmbIkeEngineGui.CsEmbIkeEngineGui _engine;
        readonly List<short> _capturing = new List<short>();
        readonly List<string> _measurements = new List<string>();

        public EngineGuiTests() {
            Directory.CreateDirectory(_folder);
            string readings = Path.Combine(_folder, "readings.txt");
            // One reading per line as name=value, with a leading # marking a comment line.
            File.WriteAllText(readings, "# one shot\nGpsStatus=3D Fix+,1.8,0.5\nLocalLatitude=-31.95\nLocalLongitude=115.86\nDistance=12.3\nIegTrueBearing=45\n");
            Environment.SetEnvironmentVariable("ALVATIX_ENGINE_READINGS", readings);
            _engine = new CsEmbIkeEngineGui.CsEmbIkeEngineGui();
            // Keeps every capturing state in the order raised, so tests can check the whole
            // sequence.
            _engine.capturingEvent_ += (sender, e) => _capturing.Add(e.IsCapturing);
            _engine.measurementCompleteEvent_ += (sender, e) => _measurements.Add(e.CapturedData);
            _engine.initialize();
            _engine.EnterLowPowerMode();
        }

        public void Dispose() {
            _engine.deinitialize(0, true);
            _engine.Dispose();
            Environment.SetEnvironmentVariable("ALVATIX_ENGINE_READINGS", null);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AShotAndItsSaveCarryTheReadingsAndTheImage() {
            string gps = null;
            _engine.GpsDataEvent_ += (sender, e) => gps = e.Message;
            // The engine replaces ,DATE, and ,TIME, in the pattern with the shot's yyyyMMdd and
            // HHmmss; ImageFilename holds only the file name, which is found in the folder.
            _engine.setMode("TargetPosition", _folder + "\\Pole_X_,DATE,_,TIME,.jpg");
            // The first Return raises capturing state 1; the second raises 2 then 0 and delivers
            // one measurement.
            _engine.HandleHardwareKey(Return);
            _engine.HandleHardwareKey(Return);

            Assert.Equal(new short[] { 1, 2, 0 }, _capturing);
            XElement data = XElement.Parse(Assert.Single(_measurements));
            Assert.Equal("-31.95", (string)data.Element("LocalLatitude"));
            Assert.Equal("115.86", (string)data.Element("LocalLongitude"));
            Assert.Equal("12.3", (string)data.Element("Distance"));
            Assert.Equal("45", (string)data.Element("IegTrueBearing"));
            Assert.Equal("3D Fix+,1.8,0.5", gps);
            // The expected name is built from the shot time the measurement itself reports.
            var shot = new DateTime((int)data.Element("Year"), (int)data.Element("Month"), (int)data.Element("Day"),
                                    (int)data.Element("Hour"), (int)data.Element("Minute"), (int)data.Element("Second"));
            string image = (string)data.Element("ImageFilename");
            Assert.Equal("Pole_X_" + shot.ToString("yyyyMMdd_HHmmss") + ".jpg", image);
            Assert.True(File.Exists(Path.Combine(_folder, image)));
        }

        [Fact]
        public void AppsWhileReviewingGoesBackToTheViewfinder() {
            _engine.setMode("TargetPosition", _folder + "\\Pole_X_,DATE,_,TIME,.jpg");
            _engine.HandleHardwareKey(Return);
            // Apps while reviewing ends the capture without a measurement.
            _engine.HandleHardwareKey(Apps);

            Assert.Equal(new short[] { 1, 0 }, _capturing);
            Assert.Empty(_measurements);
        }

        [Fact]
        public void AMissingReadingsFileReachesTheErrorEvent() {
            CsEmbIkeEngineGui.ErrorEventArgs error = null;
            _engine.errorEvent_ += (sender, e) => error = e;
            // The variable changes after initialize, yet the error still comes on Return, so the
            // file is read at the shot; the error names the file, is not fatal and raises no
            // capturing state.
            Environment.SetEnvironmentVariable("ALVATIX_ENGINE_READINGS", Path.Combine(_folder, "none.txt"));
            _engine.setMode("TargetPosition", _folder + "\\Pole_X_,DATE,_,TIME,.jpg");
            _engine.HandleHardwareKey(Return);

            Assert.NotNull(error);
            Assert.Contains("none.txt", error.Description);
            Assert.Equal(0, error.IsFatal);
            Assert.Empty(_capturing);
        }

        [Fact]
        public void ALocalPointComesAsAveragedGpsData() {
            string averaged = null;
            _engine.GpsAveDataEvent_ += (sender, e) => averaged = e.Message;
            _engine.setMode("LocalPoint", null);
            // One Return in LocalPoint mode goes straight to capturing state 2 then 0 and sends
            // its data as averaged GPS data, without an image name.
            _engine.setLocalPointOptions(3);
            _engine.HandleHardwareKey(Return);

            Assert.Equal(new short[] { 2, 0 }, _capturing);
            XElement data = XElement.Parse(averaged);
            Assert.Equal("-31.95", (string)data.Element("LocalLatitude"));
            Assert.Null(data.Element("ImageFilename"));
        }
    }
}
