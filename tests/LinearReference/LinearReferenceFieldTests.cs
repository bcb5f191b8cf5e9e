/*
 * Drives the whole program through ProgramHarness with RoadsForm, whose two linear-reference
 * fields take their positions from one measurement of the tool Pole. For a measurement,
 * StartMeasuredFeature writes the readings text to a file and names it in ALVATIX_ENGINE_READINGS
 * before it starts the feature and captures Pole. The choice rows are read from the view's
 * non-public AdvancedList, and a finished feature is read back from its single .ike file under the
 * job's form folder. Dispose closes the harness, clears the variable and removes the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlvaTix.DomainObjects.Tools;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using AlvaTix.Views.AttributeViews;
using Microsoft.Win32;
using Resco.Controls.AdvancedList;
using Xunit;

namespace AlvaTix.Tests.LinearReference
{
    /// <summary>
    /// A form whose tool Pole is measured at the test database's target; its field Road looks near
    /// the target, its field Start near the local position.
    /// </summary>
    public class LinearReferenceFieldTests : IDisposable
    {
        const string RoadsForm = @"<WorkflowElement>
  <Property name=""title"">Roads</Property>
  <TaskElement type=""TargetPositionTask"">
    <Property name=""title"">Pole</Property>
  </TaskElement>
  <Attribute type=""LinearReferenceAttribute"">
    <Property name=""title"">Road</Property>
    <Property name=""tool"">Pole</Property>
    <Property name=""location"">Target</Property>
  </Attribute>
  <Attribute type=""LinearReferenceAttribute"">
    <Property name=""title"">Start</Property>
    <Property name=""tool"">Pole</Property>
    <Property name=""location"">Local</Property>
  </Attribute>
</WorkflowElement>";

        /// <summary>
        /// The buffer test seeds this value with 200 and expects it to hold 50 after the first
        /// preset is picked.
        /// </summary>
        const string BufferKey = @"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\PresetBufferSize";
        readonly ProgramHarness _harness = new ProgramHarness();

        public void Dispose()
        {
            _harness.Dispose();
            // Cleared so that later tests in the process do not point at a readings file that the
            // harness's Root deletion has removed.
            Environment.SetEnvironmentVariable("ALVATIX_ENGINE_READINGS", null);
            TestDatabase.Remove();
        }

        [Fact]
        public void AMeasuredToolsSegmentsAreListedNearestFirstAndTheChosenOneIsSaved()
        {
            TestDatabase.Create("1.0");
            StartMeasuredFeature();

            ProgramHarness.TapFeatureRow("Start");
            // Around the local position only M001 lies within the 50 m buffer, at 19 m. The row's
            // cells are joined by "|", so the chainage and road share the first cell.
            Assert.Equal(new[] { "0.500km\nM001\n|19m " }, ChoiceRows());
            // No row is tapped, yet Start is later saved with 0.500, so the first row stands as
            // the choice.
            ProgramHarness.Press(LinearReferenceView.Instance, 2);
            ProgramHarness.TapFeatureRow("Road");
            Assert.Equal(new[] { "2.200km\nH005\n|9m ", "7.500km\nH010\n|33m " }, ChoiceRows());
            // Taps row index 1, which is H010 at 7.5 km; the saved Road field below holds this
            // segment.
            ProgramHarness.Ui(() => ChoiceList().PerformTap(1, 0));
            ProgramHarness.Press(LinearReferenceView.Instance, 2);
            // Button 0 of the feature list finishes the feature, after which its .ike file is
            // read.
            ProgramHarness.Press(GardeNoListView.Instance, 0);

            Assert.Empty(_harness.Messages);
            // Single() requires exactly one feature file in Site/Roads LR/ike.
            var saved = XElement.Load(Directory.GetFiles(Path.Combine(_harness.DataFolder, "Site", "Roads LR", "ike"), "*.ike").Single());
            var road = saved.Elements("LinearReferenceField").Single(field => (string)field.Attribute("Name") == "Road");
            Assert.Equal("Pole", (string)road.Attribute("AssociatedTool"));
            Assert.Equal("Target", (string)road.Attribute("PositionType"));
            // 50 is the radius of the first buffer preset.
            Assert.Equal("50", (string)road.Attribute("Radius"));
            // Owner comes before Road, which matches their priorities of 1 and 2 in the fields
            // table. Owner is stored even though its field is not visible.
            Assert.Equal(new[] { "Owner=MRWA", "Road=H010" }, road.Elements("FieldValue").Select(value => value.Attribute("Name").Value + "=" + value.Value));
            Assert.Equal("Road.Road", (string)road.Elements("FieldValue").Last().Attribute("ReportName"));
            Assert.Equal("7.500", (string)road.Element("Slk"));
            var start = saved.Elements("LinearReferenceField").Single(field => (string)field.Attribute("Name") == "Start");
            Assert.Equal("0.500", (string)start.Element("Slk"));
        }

        [Fact]
        public void ChangingTheBufferSearchesAgainForEveryLinearReferenceField()
        {
            TestDatabase.Create("1.0");
            // With a 200 m buffer, the Road search also reaches M001, giving three rows.
            Registry.SetValue(BufferKey, "value", 200);
            StartMeasuredFeature();

            ProgramHarness.TapFeatureRow("Road");
            Assert.Equal(3, ChoiceRows().Length);
            ProgramHarness.Ui(() =>
            {
                // Opens the buffer drop-down through the view's non-public controls and picks
                // index 0, the 50 m preset. This searches again with two rows and writes 50 back
                // to the registry.
                ProgramHarness.Field<Resco.Controls.OutlookControls.ImageButton>(LinearReferenceView.Instance, "imageButton1").PerformClick();
                ProgramHarness.Field<System.Windows.Forms.ListBox>(LinearReferenceView.Instance, "dropDownList").SelectedIndex = 0;
            });
            Assert.Equal(new[] { "2.200km\nH005\n|9m ", "7.500km\nH010\n|33m " }, ChoiceRows());
            Assert.Equal(50, Registry.GetValue(BufferKey, "value", null));
            ProgramHarness.Press(LinearReferenceView.Instance, 0);

            // Start's row still shows M001 at 0.5 km after the buffer changed.
            Assert.Contains(ProgramHarness.FeatureListRows(), row => row.StartsWith("Start|0.500km M001 "));
            Assert.Empty(_harness.Messages);
        }

        [Theory]
        [InlineData(null, "Linear reference database not found. Linear reference tool will not provide output.")]
        [InlineData("2.1", "Linear reference database has an unsupported version. Linear reference tool will not provide output.")]
        public void AMissingDatabaseOrOneOfAnotherVersionIsToldAndTheFormStillLoads(string version, string message)
        {
            // With a null version no database exists, which gives the not-found message; a version
            // of 2.1 gives the unsupported-version message.
            if (version != null)
                TestDatabase.Create(version);
            _harness.StartNewFeature("Site", "Roads LR", RoadsForm);

            Assert.Equal(new[] { message }, _harness.Messages);
            // Despite the message, the form loads and lists its fields.
            Assert.Contains(ProgramHarness.FeatureListRows(), row => row.StartsWith("Start"));
        }

        [Fact]
        public void ReviewingASavedFeatureSelectsItsSegmentAgain()
        {
            TestDatabase.Create("1.0");
            StartMeasuredFeature();
            ProgramHarness.TapFeatureRow("Road");
            ProgramHarness.Ui(() => ChoiceList().PerformTap(1, 0));
            ProgramHarness.Press(LinearReferenceView.Instance, 2);
            ProgramHarness.Press(GardeNoListView.Instance, 0);

            string saved = Path.GetFileNameWithoutExtension(Directory.GetFiles(Path.Combine(_harness.DataFolder, "Site", "Roads LR", "ike"), "*.ike").Single());
            // ReviewFeature takes the saved file's name without its extension.
            ProgramHarness.OnController(controller => controller.ReviewFeature(saved, "Roads LR", "Site"));

            var rows = ProgramHarness.FeatureListRows();
            Assert.Contains(rows, row => row.StartsWith("Road|7.500km H010 "));
            Assert.Contains(rows, row => row.StartsWith("Start|0.500km M001 "));
            ProgramHarness.TapFeatureRow("Road");
            // The saved segment, H010 at row index 1, is selected again when the list opens.
            Assert.Equal(1, ProgramHarness.Ui(() => ChoiceList().ActiveRowIndex));
            Assert.Empty(_harness.Messages);
        }

        /// <summary>Starts a new Roads feature and measures Pole, unlocked behind the licence check.</summary>
        void StartMeasuredFeature()
        {
            string readings = Path.Combine(_harness.Root, "readings.txt");
            File.WriteAllText(readings, TestDatabase.Readings);
            Environment.SetEnvironmentVariable("ALVATIX_ENGINE_READINGS", readings);
            _harness.StartNewFeature("Site", "Roads LR", RoadsForm);
            // The harness runs behind the licence check, so the form's single Tool is marked
            // licensed by hand.
            ProgramHarness.CurrentForm().Elements.OfType<Tool>().Single().Unlicensed = false;
            ProgramHarness.TapFeatureRow("Pole");
            ProgramHarness.Press(CaptureView.Instance, 2); // takes the shot
            ProgramHarness.Press(CaptureView.Instance, 2); // and saves it
        }

        static AdvancedList ChoiceList()
        {
            return ProgramHarness.Field<AdvancedList>(LinearReferenceView.Instance, "advancedList1");
        }

        static string[] ChoiceRows()
        {
            // Empty cells are kept here, unlike in FeatureListRows, which drops them.
            return ProgramHarness.Ui(() => ChoiceList().DataRows.Select(row => string.Join("|", row.StringData)).ToArray());
        }
    }
}

