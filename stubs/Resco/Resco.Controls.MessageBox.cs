// Stand-in for the vendor toolkit's Resco.Controls.MessageBox namespace (MessageBoxEx): modal message
// boxes with the given text and buttons that return the user's choice. Each is a real modal form
// whose buttons are ordinary Buttons, found through Application.OpenForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Resco.Controls.MessageBox
{
    /// <summary>
    /// How every message box shows its text and title.
    /// </summary>
    public class MessageBoxSettings
    {
        public Font TextFont { get; set; }

        public HorizontalAlignment TextAlign { get; set; }

        public Font TitleFont { get; set; }

        public HorizontalAlignment TitleAlign { get; set; }
    }

    public static class MessageBoxEx
    {
        private static readonly MessageBoxSettings SharedSettings = new MessageBoxSettings();

        public static MessageBoxSettings Settings
        {
            get { return SharedSettings; }
        }

        /// <summary>
        /// Shows the text with an OK button and waits until it is closed.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            var choices = Choices(buttons);
            var defaultIndex = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            using (var form = new MessageBoxForm(text, caption, IconFor(icon), choices, Math.Min(defaultIndex, choices.Count - 1)))
            {
                return form.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the text with one button per label and returns true when the first one is chosen;
        /// any other button, or closing the box, returns false.
        /// </summary>
        /// <param name="firstIsDefault">The first button is the default one, chosen by the Enter key.</param>
        public static bool ShowYesCancel(string text, bool firstIsDefault, params string[] buttonLabels)
        {
            var labels = buttonLabels == null || buttonLabels.Length == 0 ? new[] { "OK", "Cancel" } : buttonLabels;
            var choices = labels.Select((label, index) => new KeyValuePair<string, DialogResult>(label, index == 0 ? DialogResult.OK : DialogResult.Cancel)).ToList();
            using (var form = new MessageBoxForm(text, string.Empty, null, choices, firstIsDefault ? 0 : -1))
            {
                return form.ShowDialog() == DialogResult.OK;
            }
        }

        private static List<KeyValuePair<string, DialogResult>> Choices(MessageBoxButtons buttons)
        {
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    results = new[] { DialogResult.OK, DialogResult.Cancel };
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                    break;
                case MessageBoxButtons.YesNoCancel:
                    results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                    break;
                case MessageBoxButtons.YesNo:
                    results = new[] { DialogResult.Yes, DialogResult.No };
                    break;
                case MessageBoxButtons.RetryCancel:
                    results = new[] { DialogResult.Retry, DialogResult.Cancel };
                    break;
                default:
                    results = new[] { DialogResult.OK };
                    break;
            }
            return results.Select(result => new KeyValuePair<string, DialogResult>(result.ToString(), result)).ToList();
        }

        private static Icon IconFor(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    return SystemIcons.Hand;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Exclamation;
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Asterisk;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The dialog: title, icon and text above a row of buttons, each closing it with its result.
        /// </summary>
        private sealed class MessageBoxForm : Form
        {
            private const int Spacing = 8;
            private const int ButtonHeight = 30;
            private const int DialogWidth = 228;

            public MessageBoxForm(string text, string caption, Icon icon, IList<KeyValuePair<string, DialogResult>> choices, int defaultIndex)
            {
                Text = caption;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                ControlBox = false;
                MinimizeBox = false;
                MaximizeBox = false;
                ShowInTaskbar = false;
                BackColor = SystemColors.Window;

                var top = Spacing;
                var innerWidth = DialogWidth - 2 * Spacing;
                if (!string.IsNullOrEmpty(caption))
                {
                    var title = NewLabel(caption, Settings.TitleFont ?? new Font(Font, FontStyle.Bold), Settings.TitleAlign, innerWidth);
                    title.Location = new Point(Spacing, top);
                    Controls.Add(title);
                    top = title.Bottom + Spacing;
                }
                var textLeft = Spacing;
                if (icon != null)
                {
                    var picture = new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(Spacing, top) };
                    Controls.Add(picture);
                    textLeft = picture.Right + Spacing;
                }
                var message = NewLabel(text, Settings.TextFont ?? Font, Settings.TextAlign, DialogWidth - Spacing - textLeft);
                message.Name = "message";
                message.Location = new Point(textLeft, top);
                Controls.Add(message);
                top = message.Bottom + Spacing;

                var buttonWidth = (innerWidth - (choices.Count - 1) * Spacing) / Math.Max(1, choices.Count);
                for (var index = 0; index < choices.Count; index++)
                {
                    var button = new Button
                    {
                        Text = choices[index].Key,
                        DialogResult = choices[index].Value,
                        Bounds = new Rectangle(Spacing + index * (buttonWidth + Spacing), top, buttonWidth, ButtonHeight),
                        UseVisualStyleBackColor = true
                    };
                    Controls.Add(button);
                    if (index == defaultIndex)
                    {
                        AcceptButton = button;
                        ActiveControl = button;
                    }
                    if (choices[index].Value == DialogResult.Cancel)
                    {
                        CancelButton = button;
                    }
                }
                ClientSize = new Size(DialogWidth, top + ButtonHeight + Spacing);
            }

            private static Label NewLabel(string text, Font font, HorizontalAlignment alignment, int width)
            {
                var label = new Label { Text = text ?? string.Empty, Font = font, AutoSize = false };
                var height = TextRenderer.MeasureText(label.Text, font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak).Height;
                label.Size = new Size(width, Math.Max(height, font.Height) + 4);
                label.TextAlign = alignment == HorizontalAlignment.Center ? ContentAlignment.TopCenter
                    : alignment == HorizontalAlignment.Right ? ContentAlignment.TopRight : ContentAlignment.TopLeft;
                return label;
            }
        }
    }
}
