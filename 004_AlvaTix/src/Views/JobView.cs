/*
 * Singleton form for typing a new job name with the on-screen keyboard. The OK button is enabled
 * only while the trimmed text is non-empty, and this is checked again on every text change.
 * Pressing OK or Enter stores the trimmed name in ResultJobName. Line breaks are swallowed, so the
 * multiline box holds a single line. The text is cleared whenever the form is deactivated, so each
 * opening starts blank. AskConfirmAddToJob separately asks whether to add new forms to an existing
 * job.
 */
using System;
using System.Windows.Forms;
using AlvaTix.Controllers;
using Resco.UIElements;
using Resco.Controls.CommonControls;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

namespace AlvaTix.Views
{
	public partial class JobView : BaseViewWithKeyboard, IJobView
	{
	    private readonly IViewHelper _viewHelper = new ViewHelper();

        private JobView()
        {
            InitializeComponent();

            _keyboardPro.Layout = "Layout_Job";
            UseKeyboard();
            // Clearing on Deactivate also disables OK, because empty text fails CheckValidJobName.
            Deactivate += OnDeactivate;
            // Starts empty, so OK stays disabled until a name is typed.
            SetTextBox(string.Empty);
            SetRightButton("OK");
            SetLeftButton("Cancel");
            SetTitle("Create Job");
        }

        private void OnDeactivate(object sender, EventArgs eventArgs)
        {
            SetTextBox(string.Empty);
        }

        private static JobView _instance;

        public static JobView Instance
        {
            get { return _instance ?? (_instance = new JobView()); }
        }

        public string ResultJobName { get; private set; }

        public static void Deinitialize()
        {
            if (_instance != null)
            {
                _instance._keyboardPro.Dispose();
            }
        }

        private void SetTextBox(string text)
        {
            // The text is trimmed before it is shown, e.g. "  A1 " appears as "A1".
            textBox1.Text = text.Trim();
            CheckTextAndSetOkButton();
        }

        protected override void mainBar_Click(Object sender, EventArgs e)
        {
            switch ((sender as ToolbarControl).SelectedIndex)
            {
                case (int)MainBarButtons.Right:
                     UpdateResult();
                    break;
                case (int)MainBarButtons.Left:
                    // Cancel asks for confirmation only when a valid name is present (OK enabled).
                    // If the user declines, the method returns early and the base handler is
                    // skipped.
                    if (_itemRight.Enabled && !_viewHelper.ShowConfirmCancel())
                        return;
                    break;
            }
            base.mainBar_Click(sender, e);
        }


        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != GardeNoController.Instance.LastKey &&
                e.KeyCode == Keys.Enter)
            {
                // On Enter, a valid name is stored; otherwise ResultJobName is reset to empty. For
                // example, text that is only whitespace gives "".
                if (_itemRight.Enabled && CheckValidJobName())
                {
                    UpdateResult();
                }
                else
                {
                    ResultJobName = string.Empty;
                }
            }
            base.BaseView_KeyDown(sender, e);
        }

        private void UpdateResult()
        {
            // Trimmed again because typed text is not trimmed in the box, e.g. " Job7 " becomes
            // "Job7".
            ResultJobName = textBox1.Text.Trim();
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            CheckTextAndSetOkButton();
        }

        private void CheckTextAndSetOkButton()
        {
            _itemRight.Enabled = CheckValidJobName();
        }
        
        private bool CheckValidJobName()
        {
            // Whitespace-only text counts as empty.
            return !string.IsNullOrEmpty(textBox1.Text.Trim());
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // CR and LF are marked handled so they never enter the multiline box, keeping the name
            // on one line.
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                e.Handled = true;
            }
        }

        public bool AskConfirmAddToJob()
        {
            return _viewHelper.ShowOkCancelMessageBox("This job already exists. Add new forms to it?", "Continue");
        }
    }
}
