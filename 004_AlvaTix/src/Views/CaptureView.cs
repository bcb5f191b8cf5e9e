/*
 * Hosts the engine control as a single full-screen form and turns engine events and user input
 * into controller calls and button changes. The constructor subscribes to five engine events.
 * Measurement results and GPS data go to GardeNoController, and the capturing event switches the
 * menu bar, main bar, button visibility and wait cursor for each capture state. Soft buttons and
 * hardware keys are turned into Windows virtual-key codes and passed to HandleHardwareKey.
 * ImagePath should be set before ShowCaptureView, because setMode reads the template. The static
 * Deinitialize closes the form and clears the instance, so the next Instance access builds a new
 * one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CsEmbIkeEngineGui;
using Microsoft.WindowsCE.Forms;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Tools;

namespace AlvaTix.Views
{
    /// <summary>
    /// This single form hosts the engine control, forwards its events to GardeNoController, and
    /// changes the buttons as the capture state changes.
    /// </summary>
    public class CaptureView : BaseView
    {
        #region Constants
        /// <summary>
        /// These are the standard Windows virtual-key codes, so the engine gets the same values a
        /// physical key press would send.
        /// </summary>
        private const ushort LEFT_KEY_VALUE     = 0x25;
        private const ushort RIGHT_KEY_VALUE    = 0x27;
        private const ushort UP_KEY_VALUE       = 0x26;
        private const ushort DOWN_KEY_VALUE     = 0x28;
        private const ushort RETURN_KEY_VALUE   = 0x0D;
        private const ushort APPS_KEY_VALUE     = 0x5D;
        #endregion

        #region Members
        private System.ComponentModel.IContainer components;
        private MainMenu _mainMenu;
        private CsEmbIkeEngineGui.CsEmbIkeEngineGui _csEmbIkeEngineGui;
        private string _imageTemplate;
        /// <summary>
        /// Set only by the capturing event, and true only in the REVIEWING state; it decides
        /// whether the Left button and ApplicationKey1 send the Apps key or step back.
        /// </summary>
        private bool _reviewing;
        #endregion

        #region State
        /// <summary>
        /// These are compared with e.IsCapturing; any other value takes the default branch, which
        /// restores the viewfinder layout.
        /// </summary>
        private const short NOT_CAPTURING = 0;    // Looking thru viewfinder
        private const short REVIEWING     = 1;     // Looking at the pic since we've already taken 1
        private const short SAVING        = 2;        // Saving data to .jpg and .txt
        #endregion

        protected override void Dispose( bool disposing )
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            _mainMenu                   = new System.Windows.Forms.MainMenu();
            _csEmbIkeEngineGui          = new CsEmbIkeEngineGui.CsEmbIkeEngineGui();
            SuspendLayout();
            // 
            // _csEmbIkeEngineGui
            // 
            _csEmbIkeEngineGui.Location = new System.Drawing.Point(0, 25);
            _csEmbIkeEngineGui.Name     = "csEmbIkeEngineGui1";
            _csEmbIkeEngineGui.Size     = new System.Drawing.Size(240, 270);
            _csEmbIkeEngineGui.TabIndex = 2;
            _csEmbIkeEngineGui.TabStop  = false;
            // 
            // CaptureView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode       = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll          = true;
            ClientSize          = new System.Drawing.Size(240, 320);
            ControlBox          = false;
            Controls.Add(_csEmbIkeEngineGui);
            FormBorderStyle     = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview          = false;
            Location            = new System.Drawing.Point(0, 0);
            MinimizeBox         = false;
            Name                = "CaptureView";
            Text                = "Capture";
            WindowState         = System.Windows.Forms.FormWindowState.Maximized;
            ResumeLayout(false);
        }
        #endregion
        
        #region Singleton
        private static CaptureView _instance;
        
        /// <summary>
        /// The order matters: the engine control exists only after InitializeComponent, so the
        /// handlers are attached after it, and Initialize runs last with every handler already in
        /// place.
        /// </summary>
        private CaptureView()
        {
            _imageTemplate = null;
            InitializeComponent();
            // Next stays disabled until ShowCaptureView or an averaged GPS result enables it.
            _itemRight.Enabled = false;     // Next Button
            _csEmbIkeEngineGui.measurementCompleteEvent_ += new CsEmbIkeEngineGui.CsEmbIkeEngineGui.MeasurementCompleteEventHandler (this.csEmbIkeEngineGui1_measurementCompleteEvent_);
            _csEmbIkeEngineGui.errorEvent_               += new CsEmbIkeEngineGui.CsEmbIkeEngineGui.ErrorEventHandler            (this.csEmbIkeEngineGui1_errorEvent_);
            _csEmbIkeEngineGui.capturingEvent_           += new CsEmbIkeEngineGui.CsEmbIkeEngineGui.CapturingEventHandler        (this.csEmbIkeEngineGui1_capturingEvent_);
            _csEmbIkeEngineGui.GpsDataEvent_             += new CsEmbIkeEngineGui.CsEmbIkeEngineGui.GpsDataEventHandler          (this.csEmbIkeEngineGui1_GpsDataEvent_);
            _csEmbIkeEngineGui.GpsAveDataEvent_          += new CsEmbIkeEngineGui.CsEmbIkeEngineGui.GpsAveDataEventHandler       (this.csEmbIkeEngineGui1_GpsAveDataEvent_);
            Initialize();
        }

        /// <summary>
        /// The form is created lazily on first access with no locking, and that first access also
        /// initializes the engine.
        /// </summary>
        public static CaptureView Instance
        {
            get
            {
                if(_instance == null)
                    _instance = new CaptureView();

                return _instance;
            }
        }
        #endregion

        #region Image template name properties
        /// <summary>
        /// This property is write-only and appends the JPG extension; until it is set the template
        /// stays null, and setMode receives null.
        /// </summary>
        public string ImagePath { set {_imageTemplate = value + AlvaTix.Common.JpgFileExt; } }
        #endregion

        /// <summary>
        /// This uses a zero delay and the destroy flag, and it does nothing if the view was never
        /// created or was already deinitialized.
        /// </summary>
        public static void Deinitialize()
        {
            if(_instance != null)
            {
                // The engine is shut down with no delay and the destroy flag before the form
                // closes; clearing the field lets a later Instance access create a fresh view.
                _instance.Deinitialize(0, true);
                _instance.Close();
                _instance = null;
            }
        }

        /// <summary>
        /// An averaged GPS result enables Next and goes to the same controller MeasurementComplete
        /// method as a capture, passing the message text instead of the captured data.
        /// </summary>
        private void csEmbIkeEngineGui1_GpsAveDataEvent_(object sender, CsEmbIkeEngineGui.GpsAveEventArgs e)
        {
            _itemRight.Enabled = true;
            AlvaTix.Controllers.GardeNoController.Instance.MeasurementComplete(e.Message);
        }

        private void csEmbIkeEngineGui1_GpsDataEvent_(object sender, CsEmbIkeEngineGui.GpsEventArgs e)
        {
            AlvaTix.Controllers.GardeNoController.Instance.UpdateGpsInfo(e.Message);
        }
		
		#region Initalize/Deinitialize/...
        // Make the capture view go back to the capture mode
        private void Initialize()
        {
            // The engine is put into low-power mode straight after initialize, so it idles until a
            // tool sets its mode.
            _csEmbIkeEngineGui.initialize();
            _csEmbIkeEngineGui.EnterLowPowerMode();
        }

        /// <summary>
        /// The engine mode comes from the element's type string plus the current image template,
        /// and local point tools also get their Recordings. Next is then enabled and relabeled,
        /// whatever the earlier state was.
        /// </summary>
        public void ShowCaptureView(Tool element, string title)
        {
            string toolType = element.GetElementType();
            _csEmbIkeEngineGui.setMode(toolType, _imageTemplate);

            if(element is LocalPointTool)
            {
                LocalPointTool tool = element as LocalPointTool;
                _csEmbIkeEngineGui.setLocalPointOptions(tool.Recordings);
            }

            _itemTitle.Text     = title;
            _itemRight.Enabled  = true;
            _itemRight.Text     = "Next";
        }

        private void Deinitialize(ulong delay, bool isDestroy)
        {
            // A false result only shows a message and is not retried, so the static Deinitialize
            // still closes the form and drops the instance.
            if(!_csEmbIkeEngineGui.deinitialize(delay, isDestroy))
            {
                Common.ShowSoftResetAndSupportMessage("Failed to Deinitialize Instruments Correctly.");
            }
        }

        public void EnterLowPowerMode()
        {
            _csEmbIkeEngineGui.EnterLowPowerMode();
        }
		#endregion

        /// <summary>
        /// The engine enters low power before the data goes to the controller, and the main bar
        /// that SAVING disabled is turned back on.
        /// </summary>
        private void csEmbIkeEngineGui1_measurementCompleteEvent_(object sender, CsEmbIkeEngineGui.MeasurementCompleteEventArgs e)
        {
            _csEmbIkeEngineGui.EnterLowPowerMode();

            AlvaTix.Controllers.GardeNoController.Instance.MeasurementComplete(e.CapturedData);
            _mainBar.Enabled = true;                    // Reenable controls
        }

        private void csEmbIkeEngineGui1_errorEvent_(object sender, CsEmbIkeEngineGui.ErrorEventArgs e)
        {
            // The description is shown for every error, and only a nonzero IsFatal also powers the
            // engine down and steps back through the controller.
            Common.ShowMessageBox(e.Description);
            if( e.IsFatal != 0)
            {
                _csEmbIkeEngineGui.EnterLowPowerMode();
                AlvaTix.Controllers.GardeNoController.Instance.PreviousButton();
            }
            // This runs for fatal and non-fatal errors alike, so a SAVING state that ends in an
            // error does not leave the main bar locked.
            _mainBar.Enabled = true;                    // Reenable controls
        }

        private void csEmbIkeEngineGui1_capturingEvent_(object sender, CsEmbIkeEngineGui.CapturingEventArgs e)
        {
            switch(e.IsCapturing)
            {
                // The viewfinder layout enables both bars, shows all three buttons and hides
                // Redo/Save.
                case NOT_CAPTURING: // Looking thru viewfinder
                    _mainBar.Enabled    = true;
                    _menuBar.Enabled    = true;
                    _reviewing      = false;
                    SetMainBarButtonVisibility(true,   //Left
                                               true,   //Right
                                               true);  //Yellow
                    ShowRedoSaveButton(false);

                    Common.ShowWaitCursor(false);
                    break;
                // Reviewing hides Next and keeps Left as Modify. Setting _reviewing makes Left and
                // ApplicationKey1 send the Apps key to the engine.
                case REVIEWING:     // Looking at the pic since we've already taken 1
                    // Disable the user from changing mode
                    _menuBar.Enabled       = false;
                    _mainBar.Enabled       = true;

                    // Hide the top bar
                    _menuBar.Visible       = false;
                    _reviewing         = true;
                    SetMainBarButtonVisibility(true,    //Left - Modify
                                               false,   //Right - No Next
                                               true);   //Yellow | Redo
                    ShowRedoSaveButton(true);

                    Common.ShowWaitCursor(false);
                    break;
                // While saving, both bars are disabled and every button is hidden, with a wait
                // cursor. The main bar is re-enabled by the measurement-complete or error handler.
                case SAVING:        // Saving data to .jpg and .txt
                    // Disable the user from changing mode
                    _menuBar.Enabled = false;
                    _mainBar.Enabled = false;

                    // Hide the top bar
                    _menuBar.Visible   = false;
                    _reviewing     = false;
                    SetMainBarButtonVisibility(false, 
                                               false, 
                                               false); // All False
                    ShowRedoSaveButton(false);

                    Common.ShowWaitCursor(true);
                    break;
                default:
                    _mainBar.Enabled = true;
                    _menuBar.Enabled = true;
                    _reviewing   = false;
                    SetMainBarButtonVisibility(true, 
                                               true, 
                                               true);       // All True
                    ShowRedoSaveButton(false);

                    Common.ShowWaitCursor(false);
                    break;
            }
        }

        protected override void mainBar_Click(object sender, EventArgs e)
        {
            int index = _mainBar.SelectedIndex;
            // Next acts as a Return press in any state; Left acts as the Apps key only while
            // reviewing, and every other case goes to the base handler.
            if(index == (int)MainBarButtons.Right)
            {
                _csEmbIkeEngineGui.HandleHardwareKey(RETURN_KEY_VALUE);     // Same as pressing return
            }
            else if(index == (int)MainBarButtons.Left && _reviewing)
            {
                _csEmbIkeEngineGui.HandleHardwareKey(APPS_KEY_VALUE);       // Same as pressing the app launcher key
            }
            else
            {
                base.mainBar_Click(sender, e);
            }
        }

        protected override void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys pass through as their virtual-key codes. Keys not listed here send
            // nothing to the engine, but they still update LastKey below.
            switch(e.KeyCode)
            {
                case Keys.Up:
                    _csEmbIkeEngineGui.HandleHardwareKey(UP_KEY_VALUE);
                    break;
                case Keys.Down:
                    _csEmbIkeEngineGui.HandleHardwareKey(DOWN_KEY_VALUE);
                    break;
                case Keys.Left:
                    _csEmbIkeEngineGui.HandleHardwareKey(LEFT_KEY_VALUE);
                    break;
                case Keys.Right:
                    _csEmbIkeEngineGui.HandleHardwareKey(RIGHT_KEY_VALUE);
                    break;
                case Keys.Return:
                    // A Return that follows another Return, such as auto-repeat from a held key,
                    // is dropped, so one physical press reaches the engine once.
                    if(GardeNoController.Instance.LastKey != Keys.Return)
                        _csEmbIkeEngineGui.HandleHardwareKey(RETURN_KEY_VALUE);

                    break;
                case (Keys)HardwareKeys.ApplicationKey1:
                    // The key does nothing while the left soft button is disabled. Otherwise it
                    // matches that button: the Apps key while reviewing, a step back at any other
                    // time.
                    if(_itemLeft.Enabled)
                    {
                        if(_reviewing)
                            _csEmbIkeEngineGui.HandleHardwareKey(APPS_KEY_VALUE);
                        else// Default View Update
                            GardeNoController.Instance.PreviousButton();
                    }
                    break;
                // Unlike ApplicationKey1, this key sends Apps in every state, even when the left
                // button is disabled or no review is shown.
                case (Keys)HardwareKeys.ApplicationKey4:
                    _csEmbIkeEngineGui.HandleHardwareKey(APPS_KEY_VALUE);
                    break;
            }
            // LastKey is kept on the controller and written after every key, handled or not; the
            // Return check above compares against it.
            GardeNoController.Instance.LastKey = e.KeyCode; 
        }
    }
}
