/*
 * Tests how a new feature gets opened and filled: from a form node or the list's plus cell, or at
 * start-up from the job and form last stored in the registry. The tests cover missing, broken and
 * custom forms, a form written on one line, what each row type opens, automatic field values and
 * auto-proceed. Most tests set up job and form folders through the harness, start the program,
 * then check the feature list rows and any messages shown. Two tests replace licence answers, one
 * by a stub repository put into the controller singleton by reflection, the other by clearing a
 * tool's flag.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaTix.Controllers;
using AlvaTix.Data;
using AlvaTix.DomainObjects.Tools;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using AlvaTix.Views.AttributeViews;
using CsEmbLicenseKeyManager;
using Microsoft.Win32;
using Resco.UIElements;
using Xunit;

namespace AlvaTix.Tests.Jobs
{
    public class NewFeatureTests
    {
        /// <summary>
        /// Each element yields one list row after the "Feature n/m" header. The Boolean attribute
        /// with a subform shows as a row titled with the subform name, as 271 and 417 expect.
        /// </summary>
        const string PoleForm = @"<WorkflowElement>
  <Property name=""title"">Poles</Property>
  <TaskElement type=""TargetPositionTask"">
    <Property name=""title"">Pole</Property>
    <Property name=""description"">Aim at the pole</Property>
    <Property name=""mandatory"">true</Property>
  </TaskElement>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Label</Property>
  </Attribute>
  <Attribute type=""BooleanAttribute"">
    <Property name=""title"">Leaning</Property>
    <Property name=""subform"">Condition</Property>
  </Attribute>
</WorkflowElement>";

        /// <summary>
        /// Crew is copied from the latest saved feature. No is numbered from template P and
        /// starting value 5, giving "P5" when nothing is saved. Note has no automatic value.
        /// </summary>
        const string AutomaticForm = @"<WorkflowElement>
  <Property name=""title"">Counts</Property>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Crew</Property>
    <Property name=""sameaslasttime"">true</Property>
  </Attribute>
  <Attribute type=""AutonumberAttribute"">
    <Property name=""title"">No</Property>
    <Property name=""template"">P</Property>
    <Property name=""startingvalue"">5</Property>
  </Attribute>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Note</Property>
  </Attribute>
</WorkflowElement>";

        [Fact]
        public void ANewFeatureStartsFromTheFormNodeAndFromThePlusCell()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Poles Test", PoleForm);
                harness.AddJobForm("Site", "Poles Test");
                harness.Start();

                ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(ProgramHarness.Tree().Nodes[0].Nodes[0], 1));

                Assert.Equal(new[] { "Feature 1/1", "Pole|Aim at the pole|3|0", "Label|0|1", "Condition|4|2" }, ProgramHarness.FeatureListRows());
                var first = ProgramHarness.CurrentForm();
                // Cell 3 of the header row is the plus cell. It opens a different form object, yet
                // the header stays 1/1 because nothing has been saved.
                ProgramHarness.TapFeatureRow(0, 3);
                Assert.NotSame(first, ProgramHarness.CurrentForm());
                Assert.Equal("Feature 1/1", ProgramHarness.FeatureListRows()[0]);
                Assert.Empty(harness.Messages);
            }
        }

        [Fact]
        public void AtStartANewFeatureOfTheLastJobAndFormOpens()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Poles Test", PoleForm);
                harness.AddJobForm("Site", "Poles Test");
                // With both remembered values present and the form available, start-up skips the
                // home screen and opens a new feature list.
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\Job", "value", "Site");
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\Form", "value", "Poles Test");

                Assert.IsType<GardeNoListView>(harness.Start());
                Assert.Equal("Feature 1/1", ProgramHarness.FeatureListRows()[0]);
            }
        }

        [Fact]
        public void AtStartSettingsKeysWithoutAValueOpenTheDefaultJobAndForm()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddJobForm("Default", "Target Position");
                // The keys exist but carry no "value", so start-up falls back to the "Default" job
                // and "Target Position" form. The job folder for those was created at 300.
                Registry.LocalMachine.CreateSubKey(@"Software\Soldebex\Settings\Job").Close();
                Registry.LocalMachine.CreateSubKey(@"Software\Soldebex\Settings\Form").Close();

                Assert.IsType<GardeNoListView>(harness.Start());
                Assert.Equal("Default", GardeNoController.Instance.UserSettings.JobName);
            }
        }

        [Fact]
        public void AtStartALastFormNoLongerOnTheDeviceQuietlyShowsTheHomeScreen()
        {
            using (var harness = new ProgramHarness())
            {
                // The job and form folders exist, but no form template named "Gone" was added.
                // Start-up then shows the home screen without a message, unlike tapping the node
                // at 360.
                harness.AddJobForm("Site", "Gone");
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\Job", "value", "Site");
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\Form", "value", "Gone");

                Assert.IsType<HomeView>(harness.Start());
                Assert.Empty(harness.Messages);
            }
        }

        [Fact]
        public void ACustomFormIsListedAndStartedWhenTheLicenceAllowsCustomForms()
        {
            // The rooted path resolves against the current drive. The `finally` block removes only
            // the written form file; the directory stays.
            const string folder = "/My Documents/BribeVo/Forms";
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Custom Poles.iwf"), PoleForm);
            try
            {
                using (var harness = new ProgramHarness())
                {
                    harness.AddJobForm("Site", "Custom Poles");
                    harness.Start();
                    // Behind the licence check: the repository gets a licence answer that allows custom forms.
                    var repository = new IkeDataRepository(new CustomFormsLicence(), "\\My Documents\\BribeVo\\Forms\\", "\\Program Files\\gardeNo\\Defaults\\", new IkeFormFactory(), new FlaggedIkeFileRepository());
                    Assert.Contains("Custom Poles", repository.GetCustomFormNames());
                    // The private controller field is replaced by name, so the tap at 340 loads
                    // the form through the stub repository.
                    typeof(GardeNoController).GetField("_ikeDataRepository", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(GardeNoController.Instance, repository);

                    ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(ProgramHarness.Tree().Nodes[0].Nodes[0], 1));

                    Assert.Empty(harness.Messages);
                    // Four rows are the header plus the three elements of `PoleForm`.
                    Assert.Equal(4, ProgramHarness.FeatureListRows().Count);
                }
            }
            finally
            {
                File.Delete(Path.Combine(folder, "Custom Poles.iwf"));
            }
        }

        [Fact]
        public void AFormNoLongerOnTheDeviceSaysSo()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddJobForm("Site", "Gone");
                harness.Start();

                ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(ProgramHarness.Tree().Nodes[0].Nodes[0], 1));

                Assert.Equal("Form (Gone) is no longer on the device. Please re-deploy again from " + Common.ProductName, Assert.Single(harness.Messages));
                Assert.True(ProgramHarness.Ui(() => ProgramHarness.HomeView().Visible));
            }
        }

        [Fact]
        public void AFormThatFailsToLoadSaysSo()
        {
            using (var harness = new ProgramHarness())
            {
                // The unknown child element makes the load fail. The first message must name the
                // `.iwf` file, and the program returns to the home screen.
                harness.AddDefaultForm("Broken Test", "<WorkflowElement><Unknown /></WorkflowElement>");
                harness.AddJobForm("Site", "Broken Test");
                harness.Start();

                ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(ProgramHarness.Tree().Nodes[0].Nodes[0], 1));

                Assert.Equal("Failed to load form Broken Test.iwf", harness.Messages[0]);
                Assert.True(ProgramHarness.Ui(() => ProgramHarness.HomeView().Visible));
            }
        }

        [Fact]
        public void AFormWrittenOnOneLineLoadsEveryElementPropertyImageAndItem()
        {
            var png = new MemoryStream();
            // A 2 by 3 PNG is embedded in base64 with its byte length. Height 3 is checked at 401
            // to prove the image was decoded.
            using (var bitmap = new System.Drawing.Bitmap(2, 3)) bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            using (var harness = new ProgramHarness())
            {
                // The whole form sits on one line, with no whitespace between elements, and the
                // ImageProperty sits between two Property elements.
                harness.StartNewFeature("Site", "Compact Test", "<WorkflowElement><Property name=\"title\">Compact</Property>" +
                    "<TaskElement type=\"TargetPositionTask\"><Property name=\"title\">Pole</Property><Property name=\"mandatory\">true</Property>" +
                    "<ImageProperty length=\"" + png.Length + "\">" + System.Convert.ToBase64String(png.ToArray()) + "</ImageProperty>" +
                    "<Property name=\"description\">Aim</Property></TaskElement>" +
                    "<Attribute type=\"ListAttribute\"><Property name=\"title\">Material</Property><ListProperty/><item>Wood</item><item>Steel</item><item>Stone</item></Attribute></WorkflowElement>");

                var form = ProgramHarness.CurrentForm();
                Assert.Empty(harness.Messages);
                var tool = (Tool)form.Elements[0];
                Assert.Equal(new[] { "Pole", "Aim" }, new[] { tool.Title, tool.Text });
                Assert.True(tool.Mandatory);
                Assert.Equal(3, tool.Icon.Height);
                var list = Assert.IsType<AlvaTix.DomainObjects.Attributes.ListAttribute>(form.Elements[1]);
                Assert.Equal(new[] { "Wood", "Steel", "Stone" }, list.List.Select(item => item.Value));
            }
        }

        [Fact]
        public void EachRowOpensItsToolItsEditorOrItsSubform()
        {
            using (var harness = new ProgramHarness())
            {
                harness.StartNewFeature("Site", "Poles Test", PoleForm);

                // Row 1 is the Pole tool, which is unlicensed here and only shows the licence
                // message.
                ProgramHarness.TapFeatureRow(1, 1);
                Assert.StartsWith("This feature has not been licensed on your ", Assert.Single(harness.Messages));
                // Tapping the subform row replaces the list with the subform's own title and its
                // Leaning row; button 0 returns.
                ProgramHarness.TapFeatureRow(3, 1);
                Assert.Equal(new[] { "Condition", "Leaning|0|0" }, ProgramHarness.FeatureListRows());
                ProgramHarness.Press(GardeNoListView.Instance, 0);
                ProgramHarness.TapFeatureRow(2, 1);
                Assert.True(ProgramHarness.Ui(() => TextView.Instance.Visible));
                // The answer is queued first so it is ready when button 0 of the text view is
                // pressed.
                harness.Answers.Enqueue("OK");
                ProgramHarness.Press(TextView.Instance, 0);
                // Behind the licence check: the tool is unlocked on the loaded form.
                ((Tool)ProgramHarness.CurrentForm().Elements[0]).Unlicensed = false;
                ProgramHarness.TapFeatureRow(1, 1);
                Assert.True(ProgramHarness.Ui(() => CaptureView.Instance.Visible));
                ProgramHarness.Press(CaptureView.Instance, 0);
            }
        }

        [Fact]
        public void AutomaticFieldsFollowOnFromTheLatestSavedFeature()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Counts Test", AutomaticForm);
                harness.AddJobForm("Site", "Counts Test");
                var ike = Path.Combine(harness.DataFolder, "Site", "Counts Test", "ike");
                // Of two saved features, the later timestamp in the file name wins. Crew takes
                // "Bob", and No goes from P7 to P8. The header reads 3/3: two saved plus the new
                // one.
                File.WriteAllText(Path.Combine(ike, "Counts Test_UNKNOWN_20240101_090000.ike"), "<Feature><Field Name=\"Crew\">Ann</Field><Field Name=\"No\">P1</Field></Feature>");
                File.WriteAllText(Path.Combine(ike, "Counts Test_UNKNOWN_20240102_090000.ike"), "<Feature><Field Name=\"Crew\">Bob</Field><Field Name=\"No\">P7</Field></Feature>");
                harness.Start();

                ProgramHarness.OnController(controller => controller.StartNewFeature("Counts Test", "Site", true));

                Assert.Equal(new[] { "Feature 3/3", "Crew|Bob|1|0", "No|P8|1|1", "Note|0|2" }, ProgramHarness.FeatureListRows());
            }
        }

        [Fact]
        public void AnAutomaticListFieldFollowsOnOnlyWithAValueItsListHolds()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Kinds Test", @"<WorkflowElement>
  <Property name=""title"">Kinds Test</Property>
  <Attribute type=""ListAttribute"">
    <Property name=""title"">Kind</Property>
    <Property name=""sameaslasttime"">true</Property>
    <ListProperty/>
    <item>Oak</item>
    <item>Elm__Wych</item>
  </Attribute>
</WorkflowElement>");
                harness.AddJobForm("Site", "Kinds Test");
                var ike = Path.Combine(harness.DataFolder, "Site", "Kinds Test", "ike");
                // The form item written `Elm__Wych` matches the saved value "Elm,Wych", so that
                // value is carried over.
                File.WriteAllText(Path.Combine(ike, "Kinds Test_UNKNOWN_20240101_090000.ike"), "<Feature><Field Name=\"Kind\">Elm,Wych</Field></Feature>");
                harness.Start();

                ProgramHarness.OnController(controller => controller.StartNewFeature("Kinds Test", "Site", true));
                Assert.Equal("Kind|Elm,Wych|1|0", ProgramHarness.FeatureListRows()[1]);

                // A newer save holding "Pine", which is not in the list, leaves Kind empty. The
                // older valid value is not used instead.
                File.WriteAllText(Path.Combine(ike, "Kinds Test_UNKNOWN_20240102_090000.ike"), "<Feature><Field Name=\"Kind\">Pine</Field></Feature>");
                ProgramHarness.OnController(controller => controller.StartNewFeature("Kinds Test", "Site", true));
                Assert.Equal("Kind|0|0", ProgramHarness.FeatureListRows()[1]);
            }
        }

        [Fact]
        public void AutomaticFieldsTakeTheirFirstValueWithNoSavedFeature()
        {
            using (var harness = new ProgramHarness())
            {
                harness.StartNewFeature("Site", "Counts Test", AutomaticForm);

                // With no saved feature, Crew is empty and No starts at its starting value: P5.
                Assert.Equal(new[] { "Feature 1/1", "Crew|0|0", "No|P5|1|1", "Note|0|2" }, ProgramHarness.FeatureListRows());
            }
        }

        [Fact]
        public void AutoProceedIsKeptInTheRegistryAndOpensTheNextRowAfterEachIsDone()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Counts Test", AutomaticForm);
                harness.AddJobForm("Site", "Counts Test");
                var home = (HomeView)harness.Start();

                // Button 1 of the home view has to be pressed before the menu bar's AutoProceed
                // item is tapped. The setting is then written as the string "True".
                ProgramHarness.Press(home, 1);
                ProgramHarness.Ui(() => ProgramHarness.Field<Resco.Controls.CommonControls.ToolbarControl>(home, "_menuBar").PerformTap((int)MenuBarButtons.AutoProceed));
                Assert.Equal("True", Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\AutoProceed", "value", null));

                // With auto-proceed on, tapping the form node opens the first row's editor
                // straight away.
                ProgramHarness.Ui(() => ProgramHarness.Tree().PerformTap(ProgramHarness.Tree().Nodes[0].Nodes[0], 1));
                Assert.True(ProgramHarness.Ui(() => TextView.Instance.Visible));
                Assert.Equal("Crew", ProgramHarness.Ui(() => ProgramHarness.Field<Resco.Controls.CommonControls.ToolbarItem>(TextView.Instance, "_itemTitle").Text));
                ProgramHarness.Ui(() => ProgramHarness.Field<UITextBox>(TextView.Instance, "textBox1").Text = "Cy");
                // OK on Crew moves straight to Note, passing the autonumber row No, which already
                // holds P5.
                ProgramHarness.Press(TextView.Instance, 2);

                Assert.True(ProgramHarness.Ui(() => TextView.Instance.Visible));
                Assert.Equal("Note", ProgramHarness.Ui(() => ProgramHarness.Field<Resco.Controls.CommonControls.ToolbarItem>(TextView.Instance, "_itemTitle").Text));
                ProgramHarness.Ui(() => ProgramHarness.Field<UITextBox>(TextView.Instance, "textBox1").Text = "Dry");
                ProgramHarness.Press(TextView.Instance, 2);

                // After the last row the list returns, holding both typed values.
                Assert.True(ProgramHarness.Ui(() => GardeNoListView.Instance.Visible));
                Assert.Equal(new[] { "Feature 1/1", "Crew|Cy|1|0", "No|P5|1|1", "Note|Dry|1|2" }, ProgramHarness.FeatureListRows());
            }
        }

        [Fact]
        public void AutoProceedPassesAnUnlicensedToolAndAnAutoNumberAndStopsAfterTheLastRowWhenASubformHidesElements()
        {
            using (var harness = new ProgramHarness())
            {
                harness.AddDefaultForm("Last Test", @"<WorkflowElement>
  <Property name=""title"">Last</Property>
  <Attribute type=""BooleanAttribute"">
    <Property name=""title"">Leaning</Property>
    <Property name=""subform"">Condition</Property>
  </Attribute>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Note</Property>
  </Attribute>
  <TaskElement type=""TargetPositionTask"">
    <Property name=""title"">Pole</Property>
  </TaskElement>
  <Attribute type=""AutonumberAttribute"">
    <Property name=""title"">No</Property>
  </Attribute>
</WorkflowElement>");
                harness.AddJobForm("Site", "Last Test");
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\AutoProceed", "value", "True");
                harness.Start();
                ProgramHarness.OnController(controller => controller.StartNewFeature("Last Test", "Site", true));
                ProgramHarness.Press(GardeNoListView.Instance, 0);

                // The form's element order is Leaning (subform), Note, Pole, No. Editing Note
                // starts auto-proceed from row 2.
                ProgramHarness.TapFeatureRow(2, 1);
                ProgramHarness.Ui(() => ProgramHarness.Field<UITextBox>(TextView.Instance, "textBox1").Text = "Dry");
                ProgramHarness.Press(TextView.Instance, 2);

                // Auto-proceed reaches the unlicensed Pole, shows one licence message and goes on.
                // It passes No and stops after the last row, so no editor stays open.
                Assert.StartsWith("This feature has not been licensed on your ", Assert.Single(harness.Messages));
                Assert.False(ProgramHarness.Ui(() => TextView.Instance.Visible));
                Assert.Equal(new[] { "Feature 1/1", "Condition|4|0", "Note|Dry|1|1", "Pole|3|2", "No|0|1|3" }, ProgramHarness.FeatureListRows());
            }
        }

        /// <summary>A licence answer that allows custom forms and nothing else.</summary>
        sealed class CustomFormsLicence : ILicenseKeyManager
        {
            /// <summary>
            /// Every member refuses except the list overload of `IsLicensed`. That overload returns
            /// true only when the names match `IkeFormFactory.LicenseKeyNames` in the same order.
            /// </summary>
            public bool GetKey(string keyName, ref string keyValue) { return false; }
            public bool GetSerialNumber(ref string serialNumber) { return false; }
            public bool IsLicensed(string keyName) { return false; }
            public bool IsLicensed(IEnumerable<string> keyNames) { return keyNames.SequenceEqual(IkeFormFactory.LicenseKeyNames); }
            public bool IsMaintainancePeriodExpired(string keyValue) { return true; }
            public int GetDemoRunsLeft(int initialDemoRunQty) { return 0; }
            public void SetDemoRunsLeft(int runsLeft) { }
        }
    }
}
