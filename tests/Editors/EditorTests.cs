/*
 * Runs each field editor through the program: StartFeature builds a form in the Site job from the
 * given field XML, OpenEditor taps the field's feature-list row and finds a control of the open
 * editor, and the test drives that control on the UI thread through Ui. Press with 2 is Next and
 * with 0 Previous or Cancel. FeatureListRows gives each row as its texts joined by '|', with row 0
 * above the fields, so field n is row n. SaveAndReadField goes home, which saves the feature, and
 * reads the stored value from the .ike XML; ReadField reads further fields from that same file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using AlvaTix.Tests.Program;
using AlvaTix.Views;
using AlvaTix.Views.AttributeViews;
using Resco.Controls.AdvancedList;
using Resco.UIElements;
using Xunit;
using static AlvaTix.Tests.Program.ProgramHarness;

namespace AlvaTix.Tests.Editors
{
    /// <summary>
    /// Each field editor as a user runs it: tap the field's row in a new feature, use the editor,
    /// Next (or Cancel), then go home from the feature list, which saves the feature.
    /// </summary>
    public class EditorTests
    {
        [Fact]
        public void YesNoShowsTheDefaultThenTheStoredAnswerAndAMandatoryFieldShowsUntilAnswered()
        {
            using (var harness = StartFeature("Editors YesNo", @"<Attribute type=""BooleanAttribute"">
    <Property name=""title"">Fenced</Property>
    <Property name=""mandatory"">true</Property>
    <Property name=""defaultvalue"">true</Property>
  </Attribute>"))
            {
                // The default does not show in the row until the field is answered.
                Assert.Equal("Fenced|2|0", FeatureListRows()[1]);

                var list = OpenEditor<BooleanListView>(1, "advancedList1") as AdvancedList;
                Assert.Equal(new[] { "Yes", "No" }, Ui(() => list.DataRows.Cast<Row>().Select(row => row.StringData[0]).ToArray()));
                // The default, Yes, is the active row when the editor opens.
                Assert.Equal(0, Ui(() => list.ActiveRowIndex));
                // Taps row 1, No, which Next then stores.
                Ui(() => list.PerformTap(1, 0));
                Press(BooleanListView.Instance, 2);
                Assert.Equal("Fenced|No|1|0", FeatureListRows()[1]);

                OpenEditor<BooleanListView>(1, "advancedList1");
                // Reads the list captured at the first opening, which holds only if the editor
                // reuses the same control; the stored No is now the active row.
                Assert.Equal(1, Ui(() => list.ActiveRowIndex));
                // Previous here leaves the stored No unchanged.
                Press(BooleanListView.Instance, 0);

                Assert.Equal("No", SaveAndReadField(harness, "Fenced"));
            }
        }

        [Fact]
        public void TextIsTypedUpToItsLengthCancelAsksAndLineBreaksAreDropped()
        {
            using (var harness = StartFeature("Editors Text", @"<Attribute type=""TextAttribute"">
    <Property name=""title"">Note</Property>
    <Property name=""defaultvalue"">Upright</Property>
  </Attribute>"))
            {
                var box = (TextBox)OpenEditor<TextView>(1, "textBox1");
                Assert.Equal("Upright", Ui(() => box.Text));
                // The typed text replaces the default, so the default is selected when the editor
                // opens.
                Type(box, "Leaning");
                // A line break comes in pasted: the Enter key is the view's OK.
                Ui(() => box.Paste("\r\nnorth "));
                // Typing 3600 more characters ends in a length between 3000 and 3500, so the box
                // stops taking text at a limit in that range.
                Type(box, new string('x', 3600));
                var typed = Ui(() => box.Text);
                Assert.InRange(typed.Length, 3000, 3500);
                Assert.StartsWith("Leaning\n", typed.Replace("\r", ""));

                // Answers the confirmation with Cancel, which keeps the editor open; the question
                // lands in Messages.
                harness.Answers.Enqueue("Cancel");
                Press(TextView.Instance, 0);
                Assert.Equal("Are you sure you want to cancel?", harness.Messages.Single());
                Assert.True(Ui(() => TextView.Instance.Visible));
                // Next stores the text with every line break removed.
                Press(TextView.Instance, 2);

                Assert.Equal(typed.Replace("\r", "").Replace("\n", ""), SaveAndReadField(harness, "Note"));
            }
        }

        [Fact]
        public void ANumberIsStoredAndTextThatIsNoNumberIsRefused()
        {
            using (var harness = StartFeature("Editors Number", @"<Attribute type=""NumericAttribute"">
    <Property name=""title"">Height</Property>
  </Attribute>"))
            {
                var box = (TextBox)OpenEditor<NumericView>(1, "textBox1");
                Assert.Equal("", Ui(() => box.Text));
                // 12a fails as a number on Next: a message is shown and the row keeps no value.
                Type(box, "12a");
                Press(NumericView.Instance, 2);
                Assert.Equal("Invalid number entered, please try again", harness.Messages.Single());
                Assert.Equal("Height|0|0", FeatureListRows()[1]);

                Ui(() => box.Clear());
                Type(box, "12.5");
                Press(NumericView.Instance, 2);
                // 12.5 is stored and shown as typed.
                Assert.Equal("Height|12.5|1|0", FeatureListRows()[1]);

                Assert.Equal("12.5", SaveAndReadField(harness, "Height"));
            }
        }

        [Fact]
        public void ListsShowTheChildrenOfAChosenItemAndStoreThePath()
        {
            using (var harness = StartFeature("Editors List", @"<Attribute type=""ListAttribute"">
    <Property name=""title"">Material</Property>
    <ListProperty/>
    <item>Wood</item>
    <item>Steel__Galvanised</item>
    <item>Steel__Painted</item>
  </Attribute>
  <Attribute type=""ListAttribute"">
    <Property name=""title"">Base</Property>
    <ListProperty/>
    <item>IKESTRUCTUREDLIST|Concrete|\|Precast|Cast|/|Rock</item>
  </Attribute>
  <Attribute type=""ListAttribute"">
    <Property name=""title"">Cap</Property>
    <ListRef>Material</ListRef>
  </Attribute>"))
            {
                // Material's items joined by a double underscore become parent and child: Steel
                // shows once, tapping it lists Galvanised and Painted, and the stored value is the
                // path joined by a comma.
                Assert.Equal("Steel,Galvanised", ChooseFromList(1, new[] { "Wood", "Steel" }, "Steel", new[] { "Galvanised", "Painted" }, "Galvanised"));
                // Base's structured item yields Concrete and Rock, with Precast and Cast under
                // Concrete, as the expected lists show.
                Assert.Equal("Concrete,Precast", ChooseFromList(2, new[] { "Concrete", "Rock" }, "Concrete", new[] { "Precast", "Cast" }, "Precast"));
                // Cap takes Material's items through ListRef; Wood has no children, and Enter
                // closes the list in place of Next.
                Assert.Equal("Wood", ChooseFromList(3, new[] { "Wood", "Steel" }, "Wood", null, null, Keys.Enter));

                Assert.Equal("Steel,Galvanised", SaveAndReadField(harness, "Material"));
                Assert.Equal("Concrete,Precast", ReadField(harness, "Base"));
                Assert.Equal("Wood", ReadField(harness, "Cap"));
            }
        }

        [Fact]
        public void TheDateIsRolledWithTheKeysAndStoredAsYearMonthDay()
        {
            using (var harness = StartFeature("Editors Date", @"<Attribute type=""DateTimeAttribute"">
    <Property name=""title"">Inspected</Property>
  </Attribute>"))
            {
                var roller = (DateTimePicker)OpenEditor<DateTimeView>(1, "uiDateTimeRoller1");
                var shown = Ui(() => roller.Value).Date;
                // The roller opens on today's date.
                Assert.Equal(DateTime.Today, shown);
                foreach (var key in new[] { Keys.Right, Keys.Down, Keys.Right, Keys.Up, Keys.Left, Keys.Left, Keys.Down })
                    PressKey(DateTimeView.Instance, key);
                // The expected date is the shown one a month later, a year earlier and a day
                // later, in that order; near a month's end the order counts, since AddMonths keeps
                // the day within a shorter month.
                var expected = shown.AddMonths(1).AddYears(-1).AddDays(1).ToString("yyyy-MM-dd");
                PressKey(DateTimeView.Instance, Keys.Enter);
                // Enter closes the editor, and both the row and the saved field hold the date as
                // yyyy-MM-dd.
                Assert.Equal("Inspected|" + expected + "|1|0", FeatureListRows()[1]);

                Assert.Equal(expected, SaveAndReadField(harness, "Inspected"));
            }
        }

        [Fact]
        public void AnAudioNoteIsRecordedPlayedDeletedAndRecordedAgainAndCancelKeepsIt()
        {
            using (var harness = StartFeature("Editors Audio", @"<Attribute type=""AudioAttribute"">
    <Property name=""title"">Voice</Property>
  </Attribute>
  <Attribute type=""AudioAttribute"">
    <Property name=""title"">Wind</Property>
  </Attribute>"))
            {
                var audioFolder = Path.Combine(harness.DataFolder, "Site", "Editors Audio", "Audio");
                OpenEditor<AudioView>(1, "_uiElementPanelControl");
                // Deleting the empty Audio folder makes the first recording fail to start: the
                // message is shown, Record stays enabled and Stop stays disabled.
                Directory.Delete(audioFolder);
                AudioButton("_btnRecord");
                Assert.Equal("Failed to start audio recording.", harness.Messages.Single());
                Assert.True(Ui(() => AudioButtonEnabled("_btnRecord") && !AudioButtonEnabled("_btnStop")));
                Directory.CreateDirectory(audioFolder);
                Record();
                // Playing the take enables Stop.
                AudioButton("_btnPlay");
                Assert.True(Ui(() => AudioButtonEnabled("_btnStop")));
                AudioButton("_btnStop");
                // With a take present, pressing Record leaves the folder empty; Record() then
                // makes a new take.
                AudioButton("_btnRecord");
                Assert.Empty(Directory.GetFiles(audioFolder));
                Record();
                Press(AudioView.Instance, 2);
                // Next stores the take under the field title, eight digits, six digits and .wav,
                // and the row shows that name.
                var recording = Path.GetFileName(Directory.GetFiles(audioFolder).Single());
                Assert.Matches(@"^Voice_\d{8}_\d{6}\.wav$", recording);
                Assert.Equal("Voice|" + recording + "|1|0", FeatureListRows()[1]);
                OpenEditor<AudioView>(2, "_uiElementPanelControl");
                Press(AudioView.Instance, 2);
                // Next on Wind without a recording leaves no value in its row.
                Assert.Equal("Wind|0|1", FeatureListRows()[2]);
                OpenEditor<AudioView>(1, "_uiElementPanelControl");
                // Previous on the reopened Voice editor keeps the stored file.
                Press(AudioView.Instance, 0);
                Assert.True(File.Exists(Path.Combine(audioFolder, recording)));

                OpenEditor<AudioView>(1, "_uiElementPanelControl");
                AudioButton("_btnRecord");
                Record();
                Press(AudioView.Instance, 0);
                // A new take followed by Previous is dropped: only the stored recording is left in
                // the folder.
                Assert.Equal(new[] { recording }, Directory.GetFiles(audioFolder).Select(Path.GetFileName));

                Assert.Equal(recording, SaveAndReadField(harness, "Voice"));
            }
        }

        /// <summary>
        /// Wraps the fields in a WorkflowElement titled with the form name and starts a new feature
        /// of it in the Site job; the caller disposes the harness.
        /// </summary>
        static ProgramHarness StartFeature(string form, string fields)
        {
            var harness = new ProgramHarness();
            harness.StartNewFeature("Site", form, "<WorkflowElement>\n  <Property name=\"title\">" + form + "</Property>\n  " + fields + "\n</WorkflowElement>");
            return harness;
        }

        /// <summary>Taps the field's row in the feature list and returns the editor's named control.</summary>
        static Control OpenEditor<TView>(int row, string control) where TView : BaseView
        {
            TapFeatureRow(row, 0);
            return Ui(() =>
            {
                // The last visible open form of the view type is the editor just opened; Find
                // searches all child controls, and Single throws unless exactly one has the name.
                var view = Application.OpenForms.OfType<TView>().Last(form => form.Visible);
                return view.Controls.Find(control, true).Single();
            });
        }

        /// <summary>
        /// Opens a list field, taps an item, and if it has children checks them and taps one; then
        /// Next on the main bar, or the given key.
        /// </summary>
        static string ChooseFromList(int row, string[] items, string item, string[] children, string child, Keys next = Keys.None)
        {
            var list = (AdvancedList)OpenEditor<ListyListView>(row, "advancedList1");
            var view = Ui(() => (ListyListView)list.FindForm());
            // Re-reads the first text of every row on each call, so after tapping an item with
            // children it shows the children in the same list.
            Func<string[]> shown = () => Ui(() => list.DataRows.Cast<Row>().Select(each => each.StringData[0]).ToArray());
            Assert.Equal(items, shown());
            Ui(() => list.PerformTap(Array.IndexOf(items, item), 0));
            if (children != null)
            {
                Assert.Equal(children, shown());
                Ui(() => list.PerformTap(Array.IndexOf(children, child), 0));
            }
            if (next == Keys.None)
                Press(view, 2);
            else
                PressKey(view, next);
            // Returns the value part of the field's row, the text after the first '|'.
            return FeatureListRows()[row].Split('|')[1];
        }

        static void Record()
        {
            AudioButton("_btnRecord");
            // Lets the recording run for 200 ms before Stop.
            Thread.Sleep(200);
            AudioButton("_btnStop");
        }

        static bool AudioButtonEnabled(string name)
        {
            // Reads Enabled without switching threads; callers wrap the call in Ui.
            return Field<UIButton>(AudioView.Instance, name).Enabled;
        }

        static void AudioButton(string name)
        {
            Ui(() => Field<UIButton>(AudioView.Instance, name).PerformClick());
        }

        /// <summary>Types text into a text box key by key, as its keyboard does.</summary>
        static void Type(TextBox box, string text)
        {
            Ui(() =>
            {
                foreach (var character in text)
                {
                    // Sends key down, char and key up straight to the box's protected WndProc,
                    // using the upper-cased character as the key code, since a letter's virtual
                    // key code is its upper-case character code.
                    var key = (IntPtr)char.ToUpperInvariant(character);
                    CallProtected(box, "WndProc", Message.Create(box.Handle, 0x0100, key, IntPtr.Zero));
                    CallProtected(box, "WndProc", Message.Create(box.Handle, 0x0102, (IntPtr)character, IntPtr.Zero));
                    CallProtected(box, "WndProc", Message.Create(box.Handle, 0x0101, key, IntPtr.Zero));
                }
            });
        }

        /// <summary>Goes home from the feature list (main bar Left), which saves the feature, and reads the field.</summary>
        static string SaveAndReadField(ProgramHarness harness, string field)
        {
            Press(GardeNoListView.Instance, 0);
            // The feature list is hidden once the program has gone home and saved.
            Assert.False(Ui(() => GardeNoListView.Instance.Visible));
            return ReadField(harness, field);
        }

        static string ReadField(ProgramHarness harness, string field)
        {
            // Expects one form folder under Site and one .ike file in its ike folder; Single
            // throws otherwise.
            var form = Directory.GetDirectories(Path.Combine(harness.DataFolder, "Site")).Single();
            var feature = XElement.Load(Directory.GetFiles(Path.Combine(form, "ike"), "*.ike").Single());
            // Returns the text of the one Field element whose Name attribute is the field's title.
            return feature.Elements("Field").Single(element => (string)element.Attribute("Name") == field).Value;
        }
    }
}
