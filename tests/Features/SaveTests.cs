/*
 * Checks that leaving a measured feature for the home screen writes its saved record, form
 * template and icon, and tags its photo. The test starts a feature from an element fragment,
 * measures it and fills two text fields on the UI thread. It then presses home and reads back what
 * landed under the job's data folder: the `.ike` XML, the `.iwf` template named by the saved form
 * hash, the icon, and the EXIF fields of the referenced photo.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using Xunit;

namespace AlvaTix.Tests.Features
{
    public class SaveTests
    {
        /// <summary>
        /// The fragment has several top-level elements, so it is not a document by itself and is
        /// handed to `StartFeature` to sit inside a form. The `OutputElement` mappings become
        /// `ReportName` attributes on the saved Latitude and Label values. The
        /// `LinearReferenceAttribute` names tool `Pole`, which is saved as its `AssociatedTool`.
        /// </summary>
        public const string PoleElements = @"<TaskElement type=""TargetPositionTask"">
    <Property name=""title"">Pole</Property>
  </TaskElement>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Label</Property>
  </Attribute>
  <Attribute type=""TextAttribute"">
    <Property name=""title"">Comment</Property>
  </Attribute>
  <Attribute type=""LinearReferenceAttribute"">
    <Property name=""title"">Chainage</Property>
    <Property name=""tool"">Pole</Property>
    <Property name=""location"">Target</Property>
  </Attribute>
  <OutputElement>
    <Mapping value=""POLE_LAT"">Pole.TargetLatitude</Mapping>
    <Mapping value=""POLE_LABEL"">Label.Result</Mapping>
  </OutputElement>
";

        [Fact]
        public void GoingHomeSavesTheFeatureItsTemplateIconAndPhotoTags()
        {
            using (var harness = new ProgramHarness())
            {
                FeatureSteps.StartFeature(harness, "Poles Save", PoleElements);
                FeatureSteps.Measure(harness);
                // Element indexes follow the fragment order: 0 is the Pole task, 1 is Label and 2
                // is Comment. The casts throw if that order changes.
                ProgramHarness.Ui(() =>
                {
                    ((TextAttribute)ProgramHarness.CurrentForm().Elements[1]).Result = "Pole 12";
                    ((TextAttribute)ProgramHarness.CurrentForm().Elements[2]).Result = "leaning";
                });

                // Button 0 of the list view is the way home, and it triggers the save that every
                // assertion below depends on.
                ProgramHarness.Press(GardeNoListView.Instance, 0);

                var form = Path.Combine(harness.DataFolder, "Site", "Poles Save");
                // Exactly one record must exist. Its name is the form name, a segment without
                // underscores, eight digits and six digits, joined by underscores.
                var ike = Assert.Single(Directory.GetFiles(Path.Combine(form, "ike"), "*.ike"));
                Assert.Matches(@"^Poles Save_[^_]+_\d{8}_\d{6}\.ike$", Path.GetFileName(ike));
                var feature = XElement.Load(ike);
                Assert.Equal("Site", (string)feature.Attribute("Job"));
                var pole = feature.Elements("Tool").Single(tool => (string)tool.Attribute("Name") == "Pole");
                Assert.Equal("TargetPosition", (string)pole.Attribute("Type"));
                // Saved values are compared as the exact strings in the XML, so any change to
                // number formatting breaks these assertions.
                Assert.Equal("12.3", (string)pole.Element("Laser").Element("Distance"));
                var target = pole.Element("Measurements").Element("Point").Element("Location").Element("Latitude");
                Assert.Equal("-31.9501", (string)target);
                Assert.Equal("POLE_LAT", (string)target.Attribute("ReportName"));
                var label = feature.Elements("Field").Single(field => (string)field.Attribute("Name") == "Label");
                Assert.Equal("Pole 12", (string)label);
                Assert.Equal("POLE_LABEL", (string)label.Attribute("ReportName"));
                Assert.Equal("Pole", (string)feature.Element("LinearReferenceField").Attribute("AssociatedTool"));
                // The template file name is built from the saved record's own `FormHash`
                // attribute, which ties the record to the template it was filled from.
                Assert.True(File.Exists(Path.Combine(form, "ike", "Poles Save_" + (string)feature.Attribute("FormHash") + ".iwf")));
                Assert.True(File.Exists(Path.Combine(form, "Images", "TargetIcon.png")));

                // `ImageFilename` is relative to the form folder. Backslashes are turned into
                // forward slashes before the path goes to the EXIF reader.
                var photo = Path.Combine(form, (string)pole.Element("ImageFilename")).Replace('\\', '/');
                string description = null, comment = null;
                // The reader is used in the order Initialize, reads, Deinitialize. The Label value
                // must come back as the image description and the Comment value as the user
                // comment.
                var exif = new CsExifDataAccessor.CsExifDataAccessor();
                exif.Initialize(photo);
                exif.getImageDescription(ref description);
                exif.getUserComment(ref comment);
                exif.Deinitialize();
                Assert.Equal("Pole 12", description);
                Assert.Equal("leaning", comment);
            }
        }
    }
}
