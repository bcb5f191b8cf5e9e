/*
 * Tests reopening saved features from the home tree and stepping between them on the feature row.
 * Feature finds a node under the Site job's first form, and TapHome taps one of its cells on the
 * UI thread; both are also used by the flag and delete tests. Shown joins the feature row's
 * caption with the Label value, so one string tells which feature is open.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using Resco.Controls.AdvancedTree;
using Xunit;

namespace AlvaTix.Tests.Features
{
    public class ReviewTests
    {
        [Fact]
        public void ASavedFeatureTappedOnHomeOpensWithItsValuesAndSavesBackIntoItsFile()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Poles Review", SaveTests.PoleElements);
                FeatureSteps.Measure(harness);
                ProgramHarness.Ui(() => ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result = "Pole 12");
                // The left button saves the measured feature, with its Label, into one .ike file.
                ProgramHarness.Press(GardeNoListView.Instance, 0);
                var ike = Directory.GetFiles(Path.Combine(harness.DataFolder, "Site", "Poles Review", "ike"), "*.ike");

                // Cell 0 of the first feature node reopens it.
                TapHome(Feature(0), 0);

                var rows = ProgramHarness.FeatureListRows();
                Assert.Equal("Feature 1/1", rows[0]);
                Assert.StartsWith("Pole|", rows[1]);
                Assert.Equal("1", ProgramHarness.Ui(() => GardeNoListView.Instance.List.DataRows[1].StringData[2]));
                // The Label row's last cell is cut off before comparing, leaving name, value and
                // the third cell.
                Assert.Equal("Label|Pole 12|1", rows[2].Substring(0, rows[2].LastIndexOf('|')));
                // The measurement is restored from the file: 12.3 from the default readings.
                Assert.Equal("12.3", ProgramHarness.CurrentForm().Elements.OfType<AlvaTix.DomainObjects.Tools.Tool>().Single().Measurement.GetMeasurement("Distance"));

                ProgramHarness.Ui(() => ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result = "Pole 13");
                ProgramHarness.Press(GardeNoListView.Instance, 0);

                // Saving again rewrites the same file rather than adding one, and its Label field
                // now holds Pole 13.
                Assert.Equal(ike, Directory.GetFiles(Path.Combine(harness.DataFolder, "Site", "Poles Review", "ike"), "*.ike"));
                var label = XElement.Load(ike[0]).Elements("Field").Single(field => (string)field.Attribute("Name") == "Label");
                Assert.Equal("Pole 13", (string)label);
            }
        }

        [Fact]
        public void PreviousAndNextOnTheFeatureRowStepThroughTheSavedFeaturesInTimeOrder()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Poles Steps", SaveTests.PoleElements);
                foreach (var label in new[] { "A", "B", "C" })
                {
                    ProgramHarness.Ui(() => ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result = label);
                    // Waits over a second before B and C so the three saves get different times,
                    // which is the order the steps follow.
                    if (label != "A")
                        Thread.Sleep(1100);
                    // A and B are stored with cell 3 of the feature row, which leaves a new
                    // feature for the next label. C is saved with the left button, so three
                    // features exist in the end.
                    if (label == "C")
                        ProgramHarness.Press(GardeNoListView.Instance, 0);
                    else
                        ProgramHarness.TapFeatureRow(0, 3);
                }
                // The second node is B, the middle of the three.
                TapHome(Feature(1), 0);
                Assert.Equal("Feature 2/3|B", Shown());

                // Cell 1 steps back a feature and cell 4 steps forward.
                ProgramHarness.TapFeatureRow(0, 1);
                Assert.Equal("Feature 1/3|A", Shown());
                ProgramHarness.TapFeatureRow(0, 4);
                ProgramHarness.TapFeatureRow(0, 4);
                Assert.Equal("Feature 3/3|C", Shown());
                // Next on the last feature stays on it rather than wrapping round.
                ProgramHarness.TapFeatureRow(0, 4);
                Assert.Equal("Feature 3/3|C", Shown());
                Assert.Empty(harness.Messages.Where(message => !message.StartsWith("Linear reference")));
            }
        }

        /// <summary>The feature row's caption and the Label shown.</summary>
        static string Shown()
        {
            return ProgramHarness.FeatureListRows()[0] + "|" + ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result;
        }

        /// <summary>The feature node of the Site job's first form on the home screen.</summary>
        internal static Node Feature(int index)
        {
            // Exactly one top node must be the Site job. Its first child is the form, whose
            // children are the features.
            return ProgramHarness.Ui(() => ProgramHarness.Tree().Nodes.Cast<Node>().Single(job => job.StringData[0] == "Site").Nodes[0].Nodes[index]);
        }

        /// <summary>Taps a cell of a node of the home screen's tree.</summary>
        internal static void TapHome(Node node, int cell)
        {
            ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(node, cell));
        }
    }
}
