/*
 * Singleton form for editing one text attribute with the on-screen keyboard. Setting Attribute
 * fills the box and opens the keyboard. The text is copied to Result only when the right toolbar
 * button or Enter is pressed. Each toolbar button then passes on to the base handler, but the left
 * one does so only after the user confirms.
 */
using System;
using System.Windows.Forms;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Attributes;
using Resco.Controls.CommonControls;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

namespace AlvaTix.Views.AttributeViews
{
    public partial class TextView : AAttributeView
    {
        private TextView()
        {
            InitializeComponent();

            _keyboardPro.Layout = "Layout_Text";
            textBox1.MaxLength = 3500;

            UseKeyboard();
        }

        private static TextView _instance;

        public static TextView Instance
        {
            // Created on first access and reused afterwards, so the text box contents and Result
            // carry over from one use to the next.
            get { return _instance ?? (_instance = new TextView()); }
        }

        public AlvaTix.DomainObjects.Attributes.TextAttribute Attribute
        {
            set
            {
                _attribute = value;
                // If the attribute allows its default, the box shows DefaultValue; otherwise it
                // starts from the attribute's current Result.
                if (_attribute.AllowDefaultValue())
                {
                    textBox1.Text = _attribute.DefaultValue;
                }
                else
                {
                    textBox1.Text = value.Result;
                }
                _itemTitle.Text = value.Title;
                _mainBar.BringToFront();
                // Focusing and then selecting all makes the first keystroke replace the whole
                // prefilled text.
                textBox1.Focus();
                textBox1.SelectAll();
                // OK is enabled here with no check on the text, so empty text can be accepted as a
                // result.
                _itemRight.Text = "OK";
                _itemRight.Enabled = true;
                _keyboardPro.Show(true);
            }
        }

        private TextAttribute _attribute;

        public string Result { get; private set; }

        public static void Deinitialize()
        {
            // Does nothing if Instance was never read.
            if (_instance != null)
            {
                _instance._keyboardPro.Dispose();
            }
        }

        protected override void mainBar_Click(Object sender, EventArgs e)
        {
            switch ((sender as ToolbarControl).SelectedIndex)
            {
                case (int)MainBarButtons.Left:
                    // Cancel reaches the base handler only if the user answers OK in the
                    // confirmation. Cancel and Middle never touch Result.
                    if (Common.ShowYesCancelMessageBox("Are you sure you want to cancel?", new[]{"OK", "Cancel"})) 
                    {
                        base.mainBar_Click(sender, e);
                    }
                    break;
                case (int)MainBarButtons.Middle:
                    base.mainBar_Click(sender, e);
                    break;
                case (int)MainBarButtons.Right:
                    Result = textBox1.Text;
                    base.mainBar_Click(sender, e);
                    break;
            }
        }

        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter captures the text only when GardeNoController's LastKey is not Enter. The base
            // handler runs for every key either way.
            if (e.KeyCode != GardeNoController.Instance.LastKey &&
                e.KeyCode == Keys.Enter)
            {
                Result = textBox1.Text;
            }
            base.BaseView_KeyDown(sender, e);
        }
    }
}
