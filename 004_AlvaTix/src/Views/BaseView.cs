/*
 * BaseView is the shared base form for the app's screens: a borderless, maximized window with a
 * title bar of status icons, a bottom bar of Left/Middle/Right buttons and a hidden menu bar that
 * the Middle button toggles. Clicks on both bars are first raised as MainBarClick or MenuBarClick,
 * then handled here by calling into GardeNoController.Instance (PreviousButton, NextButton, Close,
 * UserSettings). Activation hides the input panel, reads battery state from SystemState, asks the
 * controller to push GPS status, binds the hardware buttons and turns on KeyPreview; deactivation
 * undoes the binding and the key preview. Key handling shares the controller's LastKey: KeyDown
 * acts only when the key differs from LastKey, and KeyUp resets it, so a held key fires once.
 */
using System;
using System.Windows.Forms;
using AlvaTix.Controllers;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsCE.Forms;
using AlvaTix.Properties;
using Resco.Controls.CommonControls;

namespace AlvaTix.Views
{
    public partial class BaseView : Form
    {
        protected const int RESCO_INVALID_INDEX = -1;
        /// <summary>
        /// Upper bounds for the hago bands in UpdateHagoIndicators. A larger hago shows a
        /// lower-numbered status item, for example 2.0 lies in (1.8, 2.6] and shows
        /// _itemHagoStatus3.
        /// </summary>
        private const double HAGO_ONE_BAR = 1.0;
        private const double HAGO_TWO_BARS = 1.8;
        private const double HAGO_THREE_BARS = 2.6;
        private const double HAGO_FOUR_BARS = 3.4;
        private const double HAGO_FIVE_BARS = 4.2;
        /// <summary>
        /// Created in the constructor, but they stay null if that creation throws, which is why the
        /// activation handlers check for null.
        /// </summary>
        private readonly HardwareButton _appsButton;
        private readonly HardwareButton _previousButton;
        /// <summary>
        /// The auto-proceed state last applied to the images. It starts false, so a first call with
        /// false leaves the designer images in place.
        /// </summary>
        private bool _currentProceeedStatus;

        /// <summary>
        /// Raised with the bar's SelectedIndex cast to the enum, before the base class does its own
        /// handling.
        /// </summary>
        public event Action<MainBarButtons> MainBarClick;
        public event Action<MenuBarButtons> MenuBarClick;

        private bool _showMenuBar;

        protected BaseView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Subscribed only after InitializeComponent, because the bars are created there.
            _menuBar.Click += menuBar_Click;
            _mainBar.Click += mainBar_Click;

            // Any exception is swallowed. If the first button fails, both fields stay null; if
            // only the second fails, only _appsButton stays null.
            try
            {
                _previousButton = new HardwareButton();
                _appsButton = new HardwareButton();
                // ApplicationKey1 is also the key that BaseView_KeyDown maps to PreviousButton.
                _previousButton.HardwareKey = HardwareKeys.ApplicationKey1;
                _appsButton.HardwareKey = HardwareKeys.ApplicationKey4;
            }
            catch (Exception)
            {
            }
        }

        #region HELPER PROPERTIES

        /// <summary>
        /// The setter keeps Visible and Enabled in step and brings the bar to the front when
        /// showing it, so it draws over the view's other controls.
        /// </summary>
        private bool ShowMenuBar
        {
            get { return _showMenuBar; }
            set
            {
                _showMenuBar = value;

                _menuBar.Visible = value;
                _menuBar.Enabled = value;

                if (value)
                {
                    _menuBar.BringToFront();
                }
            }
        }

        #endregion

        #region EVENT HANDLERS

        #region VIEW


        /// <summary>
        /// SelectedIndex is compared against MainBarButtons values, so those values must match the
        /// item order in _mainBar (Left, Middle, Right). Derived views can override this, and the
        /// event still fires before the default actions.
        /// </summary>
        protected virtual void mainBar_Click(object sender, EventArgs e)
        {
            var selectedIndex = _mainBar.SelectedIndex;
            if (MainBarClick != null)
            {
                MainBarClick((MainBarButtons)selectedIndex);
            }

            if (selectedIndex == (int)MainBarButtons.Left)
            {

                GardeNoController.Instance.PreviousButton();
            }
            else if (selectedIndex == (int)MainBarButtons.Middle)
            {
                // The toggle is decided by _menuBar.Visible. Before the bar is shown, the
                // auto-proceed image is synced with the current user setting.
                if (_menuBar.Visible)
                {
                    ShowMenuBar = false;
                }
                else
                {
                    SetAutoProceedImage(GardeNoController.Instance.UserSettings.AutoProceed);
                    ShowMenuBar = true;
                }
            }
            else if (selectedIndex == (int)MainBarButtons.Right)
            {
                GardeNoController.Instance.NextButton();
            }
        }


        /// <summary>
        /// The index is read from the sender, which is the bar that raised Click. MenuBarButtons
        /// values must match the item order in _menuBar.
        /// </summary>
        protected virtual void menuBar_Click(object sender, EventArgs e)
        {
            var selectedIndex = ((ToolbarControl)sender).SelectedIndex;

            if (MenuBarClick != null)
            {
                MenuBarClick((MenuBarButtons)selectedIndex);
            }

            switch (selectedIndex)
            {
                case (int)MenuBarButtons.AutoProceed:
                    GardeNoController.Instance.UserSettings.ToggleAutoProceed();
                    SetAutoProceedImage(GardeNoController.Instance.UserSettings.AutoProceed);
                    break;
                case (int)MenuBarButtons.Settings:
                    // Starts external processes and does not wait for them. The view stays open
                    // behind them.
                    System.Diagnostics.Process.Start("ctlpnl.exe", "CppEmbIkeSettingsGui.cpl");
                    break;
                case (int)MenuBarButtons.Quit:
                    GardeNoController.Instance.Close();
                    break;
                case (int)MenuBarButtons.GpsInfo:
                    System.Diagnostics.Process.Start("\\Program Files\\Soldebex\\CppEmbGpsInfo.exe", null);
                    break;
            }

            // Only Visible is cleared here, so the next Middle press sees the bar as hidden and
            // shows it again.
            _menuBar.Visible = false;
        }

        /// <summary>
        /// Swaps the default and pressed images so that the pressed image previews the opposite
        /// state. Nothing changes when the requested state equals _currentProceeedStatus.
        /// </summary>
        private void SetAutoProceedImage(bool isAutoProceeedOn)
        {
            if (isAutoProceeedOn != _currentProceeedStatus)
            {
                if (isAutoProceeedOn)
                {
                    _itemAutoProceed.ImageDefault = Resources.Autoproceed_selected;
                    _itemAutoProceed.ImagePressed = Resources.Autoproceed_deselected;
                }
                else
                {
                    _itemAutoProceed.ImageDefault = Resources.Autoproceed_deselected;
                    _itemAutoProceed.ImagePressed = Resources.Autoproceed_selected;
                }
                _currentProceeedStatus = isAutoProceeedOn;
            }

        }

        /// <summary>
        /// Auto-repeat while a key is held sends the same KeyCode again, which matches LastKey and
        /// is ignored. Enter runs NextButton only when the right item is enabled, and
        /// ApplicationKey1 runs PreviousButton only when the left item is enabled. LastKey is
        /// updated for every key, handled or not.
        /// </summary>
        protected virtual void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != GardeNoController.Instance.LastKey)
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        if (_itemRight.Enabled)
                        {
                            GardeNoController.Instance.NextButton();
                        }
                        break;
                    case (Keys)HardwareKeys.ApplicationKey1:
                        if (_itemLeft.Enabled)
                        {
                            GardeNoController.Instance.PreviousButton();
                        }
                        break;
                }
            }

            GardeNoController.Instance.LastKey = e.KeyCode;
        }

        /// <summary>
        /// Clearing LastKey lets the next press of the same key act again.
        /// </summary>
        private void BaseView_KeyUp(object sender, KeyEventArgs e)
        {
            GardeNoController.Instance.LastKey = Keys.None;
        }



        protected void SetTitle(string title)
        {
            _itemTitle.Text = title;
        }

        protected void SetRightButton(string text)
        {
            _itemRight.Text = text;
        }

        #region Battery Level Indicator

        /// <summary>
        /// All six icons are hidden first, so at most one shows. A level not listed in the switch
        /// leaves every battery icon hidden.
        /// </summary>
        private void SetBatteryLevelIndicator(BatteryLevel level)
        {
            ResetBatteryIndicators();

            switch (level)
            {
                case BatteryLevel.VeryLow:
                    _itemBatStatusVLow.Visible = true;
                    break;
                case BatteryLevel.Low:
                    _itemBatStatusLow.Visible = true;
                    break;
                case BatteryLevel.Medium:
                    _itemBatStatusMed.Visible = true;
                    break;
                case BatteryLevel.High:
                    _itemBatStatusHigh.Visible = true;
                    break;
                case BatteryLevel.VeryHigh:
                    _itemBatStatusVHigh.Visible = true;
                    break;
            }
        }

        private void ResetBatteryIndicators()
        {
            _itemBatStatusVLow.Visible = false;
            _itemBatStatusLow.Visible = false;
            _itemBatStatusMed.Visible = false;
            _itemBatStatusHigh.Visible = false;
            _itemBatStatusVHigh.Visible = false;
            _itemBatStatusCharge.Visible = false;
        }

        /// <summary>
        /// The charging icon replaces whatever level icon was shown.
        /// </summary>
        private void SetBatteryIndicatorCharge()
        {
            ResetBatteryIndicators();
            _itemBatStatusCharge.Visible = true;
        }

        #endregion

        #region GPS

        #region Gps Info

        /// <summary>
        /// Updates the fix and hago icons, then calls Invalidate, which only schedules a repaint;
        /// SetViewsBatteryLevel uses Refresh instead.
        /// </summary>
        public void UpdateGpsInfo(GpsFix fix, double hago)
        {
            UpdateThreeDFixIndicators(fix);
            UpdateHagoIndicators(hago);
            Invalidate();
        }

        #endregion

        #region Gps Fix/Mode Indicator

        /// <summary>
        /// A fix value not listed in the switch leaves all five GPS icons hidden.
        /// </summary>
        private void UpdateThreeDFixIndicators(GpsFix fix)
        {
            ResetGpsIndicators();
            switch (fix)
            {
                case GpsFix.NoFix: //BAD FIX
                    _itemGpsStatusNoFix.Visible = true;
                    break;
                case GpsFix.TwoD: //OK FIX
                    _itemGpsStatus2DFix.Visible = true;
                    break;
                case GpsFix.ThreeD: //GOOD FIX
                    _itemGpsStatus3DFix.Visible = true;
                    break;
                case GpsFix.Sbas: //SBAS
                    _itemGpsStatusSbas.Visible = true;
                    break;
                case GpsFix.Rtk: //RTK
                    _itemGpsStatusRtk.Visible = true;
                    break;
            }
        }

        #endregion

        #region Hago Indicator

        /// <summary>
        /// Bands: above 4.2 shows Status0, (3.4, 4.2] shows Status1, down to [0, 1.0] showing
        /// Status5. For example 0.5 shows Status5 and 5.0 shows Status0. A negative value, or NaN,
        /// fails every test and leaves all six icons hidden.
        /// </summary>
        private void UpdateHagoIndicators(double hago)
        {
            ResetHagoIndicators();

            if (hago > HAGO_FIVE_BARS)
            {
                _itemHagoStatus0.Visible = true;
            }
            else if (hago <= HAGO_FIVE_BARS && hago > HAGO_FOUR_BARS)
            {
                _itemHagoStatus1.Visible = true;
            }
            else if (hago <= HAGO_FOUR_BARS && hago > HAGO_THREE_BARS)
            {
                _itemHagoStatus2.Visible = true;
            }
            else if (hago <= HAGO_THREE_BARS && hago > HAGO_TWO_BARS)
            {
                _itemHagoStatus3.Visible = true;
            }
            else if (hago <= HAGO_TWO_BARS && hago > HAGO_ONE_BAR)
            {
                _itemHagoStatus4.Visible = true;
            }
            else if (hago <= HAGO_ONE_BAR && hago >= 0.0)
            {
                _itemHagoStatus5.Visible = true;
            }
        }

        private void ResetHagoIndicators()
        {
            _itemHagoStatus0.Visible = false;
            _itemHagoStatus1.Visible = false;
            _itemHagoStatus2.Visible = false;
            _itemHagoStatus3.Visible = false;
            _itemHagoStatus4.Visible = false;
            _itemHagoStatus5.Visible = false;
        }

        #endregion


        private void ResetGpsIndicators()
        {
            _itemGpsStatusNoFix.Visible = false;
            _itemGpsStatus2DFix.Visible = false;
            _itemGpsStatus3DFix.Visible = false;
            _itemGpsStatusSbas.Visible = false;
            _itemGpsStatusRtk.Visible = false;
        }

        #endregion

        private void BaseView_LostFocus(object sender, EventArgs e)
        {
        }


        protected void SetLeftButton(string text)
        {
            _itemLeft.Text = text;
        }



        /// <summary>
        /// Detaching the hardware buttons stops them routing to this form while another window is
        /// active. The menu bar is also closed.
        /// </summary>
        protected virtual void BaseView_Deactivate(object sender, EventArgs e)
        {
            // The buttons are null on a device where they could not be created.
            if (_previousButton != null)
                _previousButton.AssociatedControl = null;
            if (_appsButton != null)
                _appsButton.AssociatedControl = null;
            KeyPreview = false;
            ShowMenuBar = false;
        }

        protected virtual void BaseView_Activated(object sender, EventArgs e)
        {
            // Battery and GPS indicators are refreshed on each activation, because the view may
            // have been inactive while they changed.
            Common.ShowHideSip(false);


            SetViewsBatteryLevel(SystemState.PowerBatteryStrength, SystemState.PowerBatteryState);
            GardeNoController.Instance.SetViewsGpsStatusIndicator();
            if (_previousButton != null)
                _previousButton.AssociatedControl = this;
            if (_appsButton != null)
                _appsButton.AssociatedControl = this;
            // KeyPreview lets the form's KeyDown and KeyUp see keys before the focused child
            // control does.
            KeyPreview = true;
            ShowMenuBar = false;
        }

        #endregion

        #endregion

        #region GENERAL METHODS

        /// <summary>
        /// Returns true only for a fresh press of expectedKey. For example, with LastKey already
        /// Enter, (Enter, Enter) returns false.
        /// </summary>
        protected bool DebounceAndCompareKeyPress(Keys expectedKey, Keys key)
        {
            return key == expectedKey && key != GardeNoController.Instance.LastKey;
        }

        /// <summary>
        /// Sets Enabled rather than Visible. BaseView_KeyDown also checks these flags, so a
        /// disabled item blocks its hardware key as well.
        /// </summary>
        protected void SetMainBarButtonVisibility(bool enableLeftButton, bool enableMiddleButton, bool enableRightButton)
        {
            _itemLeft.Enabled = enableLeftButton;
            _itemMiddle.Enabled = enableMiddleButton;
            _itemRight.Enabled = enableRightButton;
        }

        /// <summary>
        /// The right text is "Next" in both cases; only the left item switches between "Redo" and
        /// "Cancel".
        /// </summary>
        protected void ShowRedoSaveButton(bool showRedo)
        {
            if (showRedo)
            {
                _itemLeft.Text = "Redo";
                _itemRight.Text = "Next";
            }
            else
            {
                _itemLeft.Text = "Cancel";
                _itemRight.Text = "Next";
            }
        }

        public void SetViewsBatteryLevel(BatteryLevel powerBatteryStrength, BatteryState powerBatteryState)
        {
            SetBatteryLevelIndicator(powerBatteryStrength);
            // PowerBatteryState is a flag set, so Charging is tested by mask. When it is set, the
            // charge icon overrides the level icon just shown.
            if ((powerBatteryState & BatteryState.Charging) == BatteryState.Charging)
            {
                SetBatteryIndicatorCharge();
            }
            // Refresh repaints at once, unlike the Invalidate in UpdateGpsInfo.
            Refresh();
        }

        /// <summary>
        /// Empty by default; derived views override it.
        /// </summary>
        public virtual void AbortUpdate()
        {
            
        }

        #endregion
    }
}
