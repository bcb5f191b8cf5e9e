/*
 * Checks the menu opened with the middle button. Settings and GPS Info start outside programs.
 * Quit asks first, then either saves the feature and closes every view or, with a tool open,
 * discards the feature. Outcomes are read from the harness's messages, a log of started programs
 * and the .ike files on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using Resco.Controls.CommonControls;
using Xunit;

namespace AlvaTix.Tests.Features
{
    public class MenuTests
    {
        [Fact]
        public void SettingsAndGpsInfoStartTheDevicesPrograms()
        {
            using (var harness = new ProgramHarness())
            {
                var log = Path.Combine(harness.Root, "started.txt");
                // The log path is handed over through an environment variable, which is cleared
                // again once the lines are in.
                Environment.SetEnvironmentVariable("ALVATIX_HOST_PROGRAMS_LOG", log);
                FeatureSteps.StartFeature(harness, "Poles Menu", SaveTests.PoleElements);

                Choose(GardeNoListView.Instance, (int)MenuBarButtons.Settings);
                Choose(GardeNoListView.Instance, (int)MenuBarButtons.GpsInfo);

                // Polls every 100 ms, at most 50 times (5 s in all), until the log exists and
                // holds two lines.
                for (var wait = 0; wait < 50 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); wait++)
                    Thread.Sleep(100);
                Environment.SetEnvironmentVariable("ALVATIX_HOST_PROGRAMS_LOG", null);
                // The lines are sorted before comparing, so the order in which the two starts were
                // logged does not matter.
                Assert.Equal(new[] { "CppEmbGpsInfo.exe ", "ctlpnl.exe CppEmbIkeSettingsGui.cpl" }, File.ReadAllLines(log).OrderBy(line => line));
            }
        }

        [Fact]
        public void QuitAsksThenSavesTheFeatureAndEnds()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Poles Quit", SaveTests.PoleElements);
                ProgramHarness.Ui(() => ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result = "Pole 12");
                // Answering Cancel to the first Quit keeps the list view up.
                harness.Answers.Enqueue("Cancel");
                Choose(GardeNoListView.Instance, (int)MenuBarButtons.Quit);
                Assert.True(ProgramHarness.Ui(() => GardeNoListView.Instance.Visible));

                harness.Answers.Enqueue("OK");
                Choose(GardeNoListView.Instance, (int)MenuBarButtons.Quit);

                // Both Quit attempts asked the same question. The confirmed one saved exactly one
                // .ike file and left no view open.
                Assert.Equal(new[] { "Exit IKE Tools?", "Exit IKE Tools?" }, Asked(harness));
                Assert.Single(Directory.GetFiles(Path.Combine(harness.DataFolder, "Site", "Poles Quit", "ike"), "*.ike"));
                Assert.Empty(ProgramHarness.Ui(() => Application.OpenForms.OfType<BaseView>().ToList()));
            }
        }

        [Fact]
        public void QuitWithAToolOpenAsksToDiscardAndEndsWithoutSaving()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Poles Discard", SaveTests.PoleElements);
                ProgramHarness.Ui(() => ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result = "Pole 12");
                // Tapping the tool's row puts up the capture view, so Quit is chosen from there.
                ProgramHarness.TapFeatureRow(1, 1);

                harness.Answers.Enqueue("Discard and Exit");
                Choose(CaptureView.Instance, (int)MenuBarButtons.Quit);

                // With a tool open, the question warns that the form's data will be discarded, and
                // no .ike file is written.
                Assert.Equal(new[] { "Exit IKE Tools?\nAll data from this form will be discarded." }, Asked(harness));
                Assert.Empty(Directory.GetFiles(Path.Combine(harness.DataFolder, "Site", "Poles Discard", "ike"), "*.ike"));
                Assert.Empty(ProgramHarness.Ui(() => Application.OpenForms.OfType<BaseView>().ToList()));
            }
        }

        /// <summary>The messages shown, but for the form's note on the linear-reference database.</summary>
        static string[] Asked(ProgramHarness harness)
        {
            // Filters out those notes so that only the questions asked remain.
            return harness.Messages.Where(message => !message.StartsWith("Linear reference")).ToArray();
        }

        /// <summary>Opens the menu with the middle button and taps one of its items.</summary>
        static void Choose(BaseView view, int item)
        {
            // Button 1 opens the menu. The item index is the MenuBarButtons value, tapped on the
            // private _menuBar on the UI thread.
            ProgramHarness.Press(view, 1);
            ProgramHarness.Ui(() => ProgramHarness.Field<ToolbarControl>(view, "_menuBar").PerformTap(item));
        }
    }
}
