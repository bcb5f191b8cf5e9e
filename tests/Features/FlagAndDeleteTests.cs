/*
 * Drives the running program through a harness to check flagging and deleting of features.
 * Features are flagged with the list view's right toolbar button, reopened from the home tree, and
 * deleted from a home tree cell after a confirmation. Outcomes are read from toolbar colours, the
 * home node's TemplateIndex, the confirmation messages and the files left under the form's folder
 * in the harness data folder.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using Resco.Controls.CommonControls;
using Xunit;

namespace AlvaTix.Tests.Features
{
    public class FlagAndDeleteTests
    {
        /// <summary>
        /// These are the TemplateIndex values the home node is expected to have after saving a
        /// flagged feature and an unflagged one.
        /// </summary>
        const int FlaggedTemplate = 7, FeatureTemplate = 2;

        [Fact]
        public void TheRightButtonFlagsAndUnflagsTheFeatureWhichHomeShows()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Poles Flag", SaveTests.PoleElements);
                ProgramHarness.Activate(GardeNoListView.Instance);

                // The right button (index 2) toggles the flag and turns red. The left button
                // (index 0) saves, after which the home tree holds the feature.
                ProgramHarness.Press(GardeNoListView.Instance, 2);
                Assert.Equal(Color.Red, RightButtonColour());
                ProgramHarness.Press(GardeNoListView.Instance, 0);
                Assert.Equal(FlaggedTemplate, ProgramHarness.Ui(() => ReviewTests.Feature(0).TemplateIndex));

                // Cell 0 of the home node reopens the saved feature, and its flag and the red
                // button come back with it.
                ReviewTests.TapHome(ReviewTests.Feature(0), 0);
                Assert.True(ProgramHarness.CurrentForm().IsUserFlagged);
                Assert.Equal(Color.Red, RightButtonColour());
                ProgramHarness.Press(GardeNoListView.Instance, 2);
                Assert.Equal(Color.Black, RightButtonColour());
                // Saving the unflagged feature puts the node back to the plain template.
                ProgramHarness.Press(GardeNoListView.Instance, 0);
                Assert.Equal(FeatureTemplate, ProgramHarness.Ui(() => ReviewTests.Feature(0).TemplateIndex));
            }
        }

        [Fact]
        public void TheDeleteCellRemovesTheFeaturesFilesAndNodeAfterConfirming()
        {
            using (var harness = new ProgramHarness())
            {
                // An audio attribute is added so that deleting must also remove a recording the
                // feature refers to.
                FeatureSteps.StartFeature(harness, "Poles Delete", SaveTests.PoleElements + @"  <Attribute type=""AudioAttribute"">
    <Property name=""title"">Note</Property>
  </Attribute>
");
                FeatureSteps.Measure(harness);
                var form = Path.Combine(harness.DataFolder, "Site", "Poles Delete");
                var audio = Path.Combine(form, "Audio", "Note_20240501_090503.wav");
                Directory.CreateDirectory(Path.GetDirectoryName(audio));
                File.WriteAllText(audio, "");
                // The recording file is made by hand, and its name is set as the attribute's
                // result on the UI thread before saving.
                ProgramHarness.Ui(() => ProgramHarness.CurrentForm().Elements.OfType<AudioAttribute>().Single().Result = Path.GetFileName(audio));
                ProgramHarness.Press(GardeNoListView.Instance, 0);
                var photo = Directory.GetFiles(Path.Combine(form, "Images"), "*.jpg").Single();
                // An .xml file with the same base name as the photo sits beside it and must be
                // deleted along with it.
                File.WriteAllText(Path.ChangeExtension(photo, ".xml"), "<side/>");

                // The first confirmation is answered Cancel, so the .ike file stays.
                harness.Answers.Enqueue("Cancel");
                ReviewTests.TapHome(ReviewTests.Feature(0), 1);
                Assert.Single(Directory.GetFiles(Path.Combine(form, "ike"), "*.ike"));

                // No answer is queued this time, and the assertions below expect all of the
                // feature's files to be gone.
                ReviewTests.TapHome(ReviewTests.Feature(0), 1);

                Assert.Equal(2, harness.Messages.Count(message => message.StartsWith("Delete feature?")));
                Assert.Empty(Directory.GetFiles(Path.Combine(form, "ike"), "*.ike"));
                Assert.Empty(Directory.GetFiles(Path.Combine(form, "Images"), "*.jpg"));
                Assert.Empty(Directory.GetFiles(Path.Combine(form, "Images"), "*.xml"));
                Assert.False(File.Exists(audio));
                // The Site job's first form node has no feature children left.
                Assert.Equal(0, ProgramHarness.Ui(() => ProgramHarness.Tree().Nodes.Cast<Resco.Controls.AdvancedTree.Node>().Single(job => job.StringData[0] == "Site").Nodes[0].Nodes.Count));
            }
        }

        [Fact]
        public void AFeatureWhoseFileCannotBeReadIsDeletedToo()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddJobForm("Site", "Poles Broken");
                var ike = Path.Combine(harness.DataFolder, "Site", "Poles Broken", "ike", "Poles Broken_UNKNOWN_20240101_090000.ike");
                // Truncated XML that cannot be read, plus a .flag file beside it. Both are written
                // before Start so the home tree lists the feature.
                File.WriteAllText(ike, "<Feature");
                File.WriteAllText(ike + ".flag", "");
                harness.Start();

                // Deleting goes ahead even though the feature's file could not be loaded.
                ReviewTests.TapHome(ReviewTests.Feature(0), 1);

                Assert.False(File.Exists(ike));
                Assert.False(File.Exists(ike + ".flag"));
            }
        }

        static Color RightButtonColour()
        {
            // Reads item 2 of the private _mainBar toolbar on the UI thread.
            return ProgramHarness.Ui(() => ProgramHarness.Field<ToolbarControl>(GardeNoListView.Instance, "_mainBar").Items[2].ForeColor);
        }
    }
}
