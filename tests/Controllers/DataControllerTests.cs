/*
 * Drives the running program through ProgramHarness on a new feature of the Gates form in the Farm
 * job, then checks which view is shown, what the fields hold and which .ike files are on disk.
 * Main-bar button 2 acts as Next and button 0 as Previous, both on editors and on the feature
 * list. Each test owns its harness in a using block, and the static helpers reach the program
 * through ProgramHarness's static members.
 */
using System.IO;
using System.Linq;
using System.Threading;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.DomainObjects.Tools;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using AlvaTix.Views.AttributeViews;
using Xunit;

namespace AlvaTix.Tests.Controllers
{
    /// <summary>Next and Previous on the screens of a feature, and &lt;&lt; &gt;&gt; between saved features.</summary>
    public class DataControllerTests
    {
        /// <summary>
        /// Open is a yes/no field that defaults to true; Hinge sits on the Hardware subform, which
        /// appears as its own row in the feature list and lists Hinge once entered.
        /// </summary>
        const string Form = @"<WorkflowElement>
  <Property name=""title"">Gates</Property>
  <TaskElement type=""TargetPositionTask"">
    <Property name=""title"">Gate</Property>
  </TaskElement>
  <Attribute type=""BooleanAttribute"">
    <Property name=""title"">Open</Property>
    <Property name=""defaultvalue"">true</Property>
  </Attribute>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Hinge</Property>
    <Property name=""subform"">Hardware</Property>
  </Attribute>
</WorkflowElement>";

        /// <summary>
        /// Returns a harness already showing a fresh feature's list; the caller disposes it.
        /// </summary>
        static ProgramHarness StartOnNewFeature()
        {
            var harness = new ProgramHarness();
            harness.StartNewFeature("Farm", "Gates", Form);
            return harness;
        }

        /// <summary>
        /// Single throws unless the current form holds exactly one BooleanAttribute, which for this
        /// form is Open.
        /// </summary>
        static BooleanAttribute OpenField()
        {
            return ProgramHarness.CurrentForm().Elements.OfType<BooleanAttribute>().Single();
        }

        /// <summary>
        /// The ike folder must exist or GetFiles throws; sorting by path keeps the order stable
        /// between calls.
        /// </summary>
        static string[] SavedFeatures(ProgramHarness harness)
        {
            return Directory.GetFiles(Path.Combine(harness.DataFolder, "Farm", "Gates", "ike"), "*.ike").OrderBy(f => f).ToArray();
        }

        [Fact]
        public void NextOnAnEditorStoresItsResultAndShowsTheFeatureList()
        {
            using (StartOnNewFeature())
            {
                ProgramHarness.TapFeatureRow("Open");
                Assert.IsType<BooleanListView>(ProgramHarness.CurrentView());

                // Next without tapping a row stores the default, true, as the result.
                ProgramHarness.TapMainBar(2);

                Assert.True(OpenField().Result);
                Assert.IsType<GardeNoListView>(ProgramHarness.CurrentView());
                // Reads the controller's private _currentElementController on the UI thread; its
                // element being the form itself shows the list is back at the top level, not
                // inside a subform.
                Assert.Same(ProgramHarness.CurrentForm(),
                            ProgramHarness.Ui(() => ProgramHarness.Field<CurrentElementController>(GardeNoController.Instance, "_currentElementController")).CurrentElement);
            }
        }

        [Fact]
        public void PreviousOnAnEditorOrTheCaptureScreenDropsTheEdit()
        {
            using (StartOnNewFeature())
            {
                ProgramHarness.TapFeatureRow("Open");
                // Previous drops the edit: the result stays null although the field defaults to
                // true.
                ProgramHarness.TapMainBar(0);
                Assert.Null(OpenField().Result);
                Assert.IsType<GardeNoListView>(ProgramHarness.CurrentView());

                // Clears Unlicensed on the form's only Tool, so that tapping Gate opens
                // CaptureView.
                ProgramHarness.CurrentForm().Elements.OfType<Tool>().Single().Unlicensed = false;
                ProgramHarness.TapFeatureRow("Gate");
                Assert.IsType<CaptureView>(ProgramHarness.CurrentView());
                ProgramHarness.TapMainBar(0);
                Assert.IsType<GardeNoListView>(ProgramHarness.CurrentView());
                // Leaving the capture screen with Previous leaves the task not completed.
                Assert.False(ProgramHarness.CurrentForm().Elements.OfType<Tool>().Single().Completed);
            }
        }

        [Fact]
        public void PreviousOnTheFeatureListLeavesASubformThenSavesAndGoesHome()
        {
            using (var harness = StartOnNewFeature())
            {
                ProgramHarness.TapFeatureRow("Open");
                ProgramHarness.TapMainBar(2);
                ProgramHarness.TapFeatureRow("Hardware");
                Assert.Contains(ProgramHarness.FeatureListRows(), row => row.Contains("Hinge"));

                // The first Previous only leaves the subform; nothing is saved yet.
                ProgramHarness.TapMainBar(0);
                Assert.Contains(ProgramHarness.FeatureListRows(), row => row.Contains("Open"));
                Assert.Empty(SavedFeatures(harness));

                // Previous at the top level saves the feature as one .ike file and shows HomeView.
                ProgramHarness.TapMainBar(0);
                Assert.IsType<HomeView>(ProgramHarness.CurrentView());
                Assert.Single(SavedFeatures(harness));
            }
        }

        [Fact]
        public void PreviousOnTheFormSelectionListGoesHome()
        {
            using (var harness = new ProgramHarness())
            {
                // With a job form but no feature the program starts at home, from where
                // AddNewFormToJob opens the form selection list.
                harness.AddJobForm("Farm", "Gates");
                harness.Start();
                ProgramHarness.OnController(controller => controller.AddNewFormToJob("Farm"));
                Assert.IsType<FormSelectListView>(ProgramHarness.CurrentView());

                ProgramHarness.TapMainBar(0);

                Assert.IsType<HomeView>(ProgramHarness.CurrentView());
            }
        }

        [Fact]
        public void PreviousAndNextFeatureSaveTheCurrentOneAndStepThroughTheSavedOnes()
        {
            using (var harness = StartOnNewFeature())
            {
                ProgramHarness.TapFeatureRow("Open");
                ProgramHarness.TapMainBar(2);
                ProgramHarness.OnController(controller => controller.StartNewFeature());
                ProgramHarness.TapFeatureRow("Open");
                // Taps row 1, No, so the second feature's Open is false while the first's is true.
                ProgramHarness.Ui(() => ProgramHarness.Field<Resco.Controls.AdvancedList.AdvancedList>(BooleanListView.Instance, "advancedList1").PerformTap(1, 0));
                ProgramHarness.TapMainBar(2);
                // Only the first feature is on disk here; the second is not saved yet.
                Assert.Single(SavedFeatures(harness));

                // Sleeps past a whole second, so the next save falls in a later second than the
                // earlier one.
                Thread.Sleep(1100);
                // Loading the previous feature saves the current one first, giving two files, and
                // shows the first feature, whose Open is true.
                ProgramHarness.OnController(controller => controller.DataController.LoadPreviousFeature(controller));
                Assert.Equal(2, SavedFeatures(harness).Length);
                Assert.Contains("Feature 1/2", ProgramHarness.FeatureListRows()[0]);
                Assert.True(OpenField().Result);

                // Previous on the first feature stays on it.
                ProgramHarness.OnController(controller => controller.DataController.LoadPreviousFeature(controller));
                Assert.Contains("Feature 1/2", ProgramHarness.FeatureListRows()[0]);

                ProgramHarness.OnController(controller => controller.DataController.LoadNextFeature(controller));
                Assert.Contains("Feature 2/2", ProgramHarness.FeatureListRows()[0]);
                Assert.False(OpenField().Result);
            }
        }
    }
}
