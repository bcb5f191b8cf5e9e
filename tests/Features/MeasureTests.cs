/*
 * Exercises measuring through the capture view with every tool type, dropping a shot with hardware
 * keys, and the GPS and battery status shown in the title bar. FeatureSteps holds the shared
 * steps: StartFeature installs a form and starts a feature of it, and Readings writes a readings
 * file and points an environment variable at it. Measure combines Readings with the taps that open
 * the first tool, take a shot and save it. Each test writes its readings before tapping the tool
 * row.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlvaTix.DomainObjects.Tools;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using Resco.Controls.CommonControls;
using Xunit;

namespace AlvaTix.Tests.Features
{
    public class MeasureTests
    {
        /// <summary>
        /// These are type names as they appear in the form XML. The tool's class name, with Tool
        /// replaced by Task, must equal them, as asserted below.
        /// </summary>
        static readonly string[] ToolTypes = { "TargetPositionTask", "PhotoOnlyTask", "SpanHeightTask", "ThreeShotHeightTask",
            "TrueSizePolesTask", "TrueSizePlsTask", "TrueSize3DTask", "TreeDiameterTask", "MissingLineTask", "LocalPointTask" };

        [Fact]
        public void EveryToolTypeMeasuresFromItsRowAndShowsComplete()
        {
            foreach (var type in ToolTypes)
            {
                // A fresh harness per type keeps each run's form folder and program state apart.
                using (var harness = new ProgramHarness())
                {
                    FeatureSteps.StartFeature(harness, "Measure " + type, "<TaskElement type=\"" + type + "\">\n    <Property name=\"title\">Shot</Property>\n  </TaskElement>\n");
                    FeatureSteps.Readings(harness);

                    // Row 1, cell 1 is the tool's row, and tapping it shows the capture view.
                    ProgramHarness.TapFeatureRow(1, 1);
                    var capture = ProgramHarness.Ui(() => CaptureView.Instance);
                    Assert.True(ProgramHarness.Ui(() => capture.Visible), type);
                    // Every type but LocalPointTask takes a photo. Next (2) takes it and the left
                    // button turns to Redo, Redo (0) discards it and shows Cancel again, and Next
                    // takes it once more.
                    if (type != "LocalPointTask")
                    {
                        ProgramHarness.Press(capture, 2);
                        Assert.Equal("Redo", ProgramHarness.Ui(() => ProgramHarness.Field<ToolbarControl>(capture, "_mainBar").Items[0].Text));
                        ProgramHarness.Press(capture, 0);
                        Assert.Equal("Cancel", ProgramHarness.Ui(() => ProgramHarness.Field<ToolbarControl>(capture, "_mainBar").Items[0].Text));
                        ProgramHarness.Press(capture, 2);
                    }
                    // The last Next saves; for LocalPointTask it is the only press.
                    ProgramHarness.Press(capture, 2);

                    Assert.Empty(harness.Messages);
                    var tool = (Tool)ProgramHarness.CurrentForm().Elements[0];
                    Assert.Equal(type, tool.GetType().Name.Replace("Tool", "Task"));
                    // 12.3 is the Distance line of FeatureSteps.DefaultReadings.
                    Assert.Equal("12.3", tool.Measurement.GetMeasurement("Distance"));
                    Assert.Equal("1", ProgramHarness.Ui(() => GardeNoListView.Instance.List.DataRows[1].StringData[2]));
                    Assert.True(ProgramHarness.Ui(() => GardeNoListView.Instance.Visible));
                    var images = Directory.GetFiles(Path.Combine(harness.DataFolder, "Site", "Measure " + type, "Images"), "*.jpg");
                    // One photo is expected for each photo-taking type and none for
                    // LocalPointTask.
                    Assert.Equal(type == "LocalPointTask" ? 0 : 1, images.Length);
                }
            }
        }

        [Fact]
        public void TheAppsButtonsKeyDropsAShotTakenWithReturnAndNothingIsSaved()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Apps Drop", "<TaskElement type=\"TargetPositionTask\">\n    <Property name=\"title\">Shot</Property>\n  </TaskElement>\n");
                FeatureSteps.Readings(harness);
                ProgramHarness.TapFeatureRow(1, 1);
                var capture = ProgramHarness.Ui(() => CaptureView.Instance);
                ProgramHarness.Activate(capture);
                var images = Path.Combine(harness.DataFolder, "Site", "Apps Drop", "Images");
                // Reads the left button's caption on the UI thread each time it is called.
                Func<string> left = () => ProgramHarness.Ui(() => ProgramHarness.Field<ToolbarControl>(capture, "_mainBar").Items[0].Text);

                // Return takes the shot like Next, leaving one image on disk.
                TypeKey(capture, Keys.Return);
                Assert.Equal("Redo", left());
                Assert.Single(Directory.GetFiles(images, "*.jpg"));
                // F4 drops the shot: the image is deleted, the capture view stays up and the tool
                // is not completed.
                TypeKey(capture, Keys.F4);

                Assert.Equal("Cancel", left());
                Assert.Empty(Directory.GetFiles(images, "*.jpg"));
                Assert.True(ProgramHarness.Ui(() => capture.Visible));
                Assert.False(((Tool)ProgramHarness.CurrentForm().Elements[0]).Completed);
                Assert.Empty(harness.Messages);
            }
        }

        /// <summary>A key of the machine's keyboard, pressed and let go in the view as the display's driver posts it.</summary>
        static void TypeKey(Control view, Keys key)
        {
            // PostMessage of the WinForms implementation's internal XplatUI class is reached by
            // reflection. The four-parameter overload takes the window handle, the message, wParam
            // and lParam.
            var post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
                .Single(method => method.Name == "PostMessage" && method.GetParameters().Length == 4);
            // 0x0100 and 0x0101 are the Win32 WM_KEYDOWN and WM_KEYUP messages. Enum.ToObject
            // turns each int into the method's own message type, which is not public, and the key
            // code goes in wParam.
            foreach (var message in new[] { 0x0100, 0x0101 })
                ProgramHarness.Ui(() => post.Invoke(null, new object[] { view.Handle, Enum.ToObject(post.GetParameters()[1].ParameterType, message), (IntPtr)key, IntPtr.Zero }));
        }

        [Fact]
        public void TheEnginesGpsStatusAndTheBatteryShowInTheTitleBar()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Gps Status", "<TaskElement type=\"TargetPositionTask\">\n    <Property name=\"title\">Shot</Property>\n  </TaskElement>\n");
                // The extra readings line gives the engine a GPS status to report alongside the
                // default readings.
                FeatureSteps.Measure(harness, "GpsStatus=RTK+,1.2,0.6\n");
                ProgramHarness.Activate(GardeNoListView.Instance);

                // Collects the names of the visible items of the private _titleBar toolbar.
                var shown = ProgramHarness.Ui(() => ProgramHarness.Field<ToolbarControl>(GardeNoListView.Instance, "_titleBar").Items.Where(item => item.Visible).Select(item => item.Name).ToList());
                Assert.Contains("itemGpsStatusRtk", shown);
                Assert.Contains("itemHagoStatus5", shown);
                // Only the prefix of the battery item is checked, so any level passes.
                Assert.Contains(shown, name => name.StartsWith("itemBatStatus"));
            }
        }
    }

    /// <summary>What the feature tests share: a new feature of a form as a user starts it, and a measurement.</summary>
    static class FeatureSteps
    {
        /// <summary>
        /// These are key=value lines, one per reading. Distance=12.3 is the value the measure and
        /// review tests expect back.
        /// </summary>
        public const string DefaultReadings = "IegUnits=Meters\nLocalLatitude=-31.95\nLocalLongitude=115.86\nLocalAltitude=10\n" +
            "IegGpsFix=3D Fix\nPdop=1.8\nIegGpsQuality=0.5\nDistance=12.3\nIegTrueBearing=45\nIegMeasuredHeight=7.5\n" +
            "TargetLatitude=-31.9501\nTargetLongitude=115.8601\nTargetAltitude=11\n";

        /// <summary>Installs a default form of the given elements in the job Site and starts a new feature of it, its tools unlocked.</summary>
        public static void StartFeature(ProgramHarness harness, string form, string elements)
        {
            // The form name is passed to the harness and also used as the WorkflowElement's title,
            // and the given elements go inside that element.
            harness.StartNewFeature("Site", form, "<WorkflowElement>\n  <Property name=\"title\">" + form + "</Property>\n  " + elements + "</WorkflowElement>");
            // Tools are unlocked after the feature starts, on the elements of the current form.
            foreach (var tool in ProgramHarness.CurrentForm().Elements.OfType<Tool>())
                tool.Unlicensed = false;
        }

        /// <summary>Points the engine stand-in at a readings file of the default readings and the given lines.</summary>
        public static void Readings(ProgramHarness harness, string more = "")
        {
            var path = Path.Combine(harness.Root, "readings.txt");
            File.WriteAllText(path, DefaultReadings + more);
            // The variable is process-wide and is not cleared here. It keeps pointing at this file
            // after the harness is gone, until Readings runs again.
            System.Environment.SetEnvironmentVariable("ALVATIX_ENGINE_READINGS", path);
        }

        /// <summary>Measures with the tool of the list's first row: its row, then Next to take the shot and Next to save it.</summary>
        public static void Measure(ProgramHarness harness, string moreReadings = "")
        {
            Readings(harness, moreReadings);
            // Row 1, cell 1 opens the tool in the capture view; the first Next takes the shot and
            // the second saves it.
            ProgramHarness.TapFeatureRow(1, 1);
            ProgramHarness.Press(CaptureView.Instance, 2);
            ProgramHarness.Press(CaptureView.Instance, 2);
        }
    }
}
