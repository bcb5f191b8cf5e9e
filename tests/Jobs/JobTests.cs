/*
 * Drives the home screen's job tree through the harness. The tests check how jobs, forms and saved
 * features appear as nested nodes, and how new jobs get forms picked from the defaults. Each test
 * builds folders under the harness data folder, starts the program, and acts on views by button
 * index or by tapping tree nodes. It then checks the folders created and the tree contents.
 * `PickForms` is shared by the three job-creation tests and expects the form selection list to
 * already be showing.
 */
using System.IO;
using System.Linq;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using Resco.Controls.AdvancedTree;
using Resco.Controls.CommonControls;
using Resco.UIElements;
using Xunit;

namespace AlvaTix.Tests.Jobs
{
    public class JobTests
    {
        const string Form = @"<WorkflowElement>
  <Property name=""title"">Form</Property>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Label</Property>
  </Attribute>
</WorkflowElement>";

        [Fact]
        public void TheHomeScreenShowsJobsFormsAndFeaturesWithFlaggedOnesInTheirOwnTemplate()
        {
            using (var harness = new ProgramHarness())
            {
                // This job name contains a dot and this form name contains brackets, so listing
                // must not choke on those characters in folder names.
                harness.AddJobForm("Site 1.2", "Poles (2)");
                var ike = Path.Combine(harness.DataFolder, "Site 1.2", "Poles (2)", "ike");
                // A feature node is labelled with the eight-digit and six-digit part of its file
                // name. A second file with a `.flag` suffix marks its feature as flagged.
                File.WriteAllText(Path.Combine(ike, "Poles (2)_UNKNOWN_20240101_090000.ike"), "<Feature />");
                File.WriteAllText(Path.Combine(ike, "Poles (2)_UNKNOWN_20240102_090000.ike"), "<Feature />");
                File.WriteAllText(Path.Combine(ike, "Poles (2)_UNKNOWN_20240102_090000.ike.flag"), "");
                // A job folder whose form folder has no `ike` or `Images` subfolders must not
                // appear. Only "Site 1.2" is expected at 116.
                Directory.CreateDirectory(Path.Combine(harness.DataFolder, "Empty", "NoForm"));

                Assert.IsType<HomeView>(harness.Start());

                var jobs = ProgramHarness.Ui(() => ProgramHarness.Tree().Nodes.Cast<Node>().ToList());
                Assert.Equal(new[] { "Site 1.2" }, jobs.Select(job => job.StringData[0]));
                var form = jobs[0].Nodes.Cast<Node>().Single();
                Assert.Equal("Poles (2)", form.StringData[0]);
                var features = form.Nodes.Cast<Node>().Select(feature => feature.StringData[0] + ":" + feature.TemplateIndex);
                // The flagged feature uses template index 7 and the plain one uses 2. The order
                // follows the timestamps in the file names.
                Assert.Equal(new[] { "20240101_090000:2", "20240102_090000:7" }, features);
            }
        }

        [Fact]
        public void ANewJobGetsTheFormsPickedForIt()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Jobs Walls", Form);
                harness.AddDefaultForm("Jobs Poles", Form);
                harness.AddDefaultForm("Jobs Trees", Form);
                harness.Start();

                ProgramHarness.Press(ProgramHarness.HomeView(), 0);
                var jobView = JobView.Instance;
                Assert.True(ProgramHarness.Ui(() => jobView.Visible));
                // The OK button stays disabled until the name box has text.
                Assert.False(ProgramHarness.Ui(() => OkButton(jobView).Enabled));
                // The name is typed with surrounding spaces, yet the folders asserted at 144 are
                // under "Site", so the job name is trimmed before use.
                ProgramHarness.Ui(() => ProgramHarness.Field<UITextBox>(jobView, "textBox1").Text = " Site ");
                Assert.True(ProgramHarness.Ui(() => OkButton(jobView).Enabled));
                ProgramHarness.Press(jobView, 2);

                // Moving the cursor down two rows first, then tapping by name, shows that picking
                // works regardless of the keypad cursor position.
                PickForms(2, "Jobs Poles", "Jobs Walls");

                // Every picked form gets both an `ike` and an `Images` folder; a form that was not
                // picked gets no folder at all.
                Assert.True(Directory.Exists(Path.Combine(harness.DataFolder, "Site", "Jobs Poles", "ike")));
                Assert.True(Directory.Exists(Path.Combine(harness.DataFolder, "Site", "Jobs Walls", "Images")));
                Assert.False(Directory.Exists(Path.Combine(harness.DataFolder, "Site", "Jobs Trees")));
                Assert.True(ProgramHarness.Ui(() => ProgramHarness.HomeView().Visible));
                // The names are sorted before comparing, so the test does not depend on the order
                // of the tree's child nodes.
                Assert.Equal(new[] { "Jobs Poles", "Jobs Walls" }, ProgramHarness.Ui(() => ProgramHarness.Tree().Nodes[0].Nodes.Cast<Node>().Select(node => node.StringData[0]).OrderBy(name => name).ToArray()));
                Assert.Empty(harness.Messages);
            }
        }

        [Fact]
        public void ANewJobWithAnExistingNameAsksBeforeAddingForms()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Jobs Walls", Form);
                harness.AddJobForm("Site", "Jobs Poles");
                harness.Start();

                ProgramHarness.Press(ProgramHarness.HomeView(), 0);
                ProgramHarness.Ui(() => ProgramHarness.Field<UITextBox>(JobView.Instance, "textBox1").Text = "Site");
                // The answer is queued before OK is pressed, because the duplicate-name question
                // is asked during that press. "Continue" lets the form selection follow.
                harness.Answers.Enqueue("Continue");
                ProgramHarness.Press(JobView.Instance, 2);
                PickForms(0, "Jobs Walls");

                Assert.Equal(new[] { "This job already exists. Add new forms to it?" }, harness.Messages);
                Assert.True(Directory.Exists(Path.Combine(harness.DataFolder, "Site", "Jobs Walls", "ike")));
            }
        }

        [Fact]
        public void FormsAreAddedToAnExistingJobFromItsNode()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Jobs Walls", Form);
                harness.AddJobForm("Site", "Jobs Poles");
                harness.Start();

                // Tapping cell 1 of an existing job node opens form selection for that job
                // directly, without the new-job dialog.
                ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(ProgramHarness.Tree().Nodes[0], 1));
                PickForms(0, "Jobs Walls");

                Assert.True(Directory.Exists(Path.Combine(harness.DataFolder, "Site", "Jobs Walls", "ike")));
                // The job now holds its existing form plus the one just picked, giving two child
                // nodes.
                Assert.Equal(2, ProgramHarness.Ui(() => ProgramHarness.Tree().Nodes[0].Nodes.Count));
            }
        }

        /// <summary>Moves the keypad cursor down the given rows, taps the named forms, then OK.</summary>
        static void PickForms(int cursorDown, params string[] names)
        {
            // The selection view must already be visible. This helper only checks for it and does
            // not open it.
            var view = FormSelectListView.Instance;
            Assert.True(ProgramHarness.Ui(() => view.Visible));
            ProgramHarness.Activate(view);
            for (int row = 0; row < cursorDown; row++)
                ProgramHarness.PressKey(view, System.Windows.Forms.Keys.Down);
            // Each name is found by the first string of a data row and tapped at its index, so
            // every name passed in must be in the list.
            foreach (var name in names)
                ProgramHarness.Ui(() => view.List.PerformTap(view.List.DataRows.Cast<Resco.Controls.AdvancedList.Row>().ToList().FindIndex(row => row.StringData[0] == name), 0));
            ProgramHarness.Press(view, 2);
        }

        static ToolbarItem OkButton(BaseView view)
        {
            // The private field is read by its name, so renaming `_itemRight` in the view breaks
            // these tests.
            return ProgramHarness.Field<ToolbarItem>(view, "_itemRight");
        }
    }
}
