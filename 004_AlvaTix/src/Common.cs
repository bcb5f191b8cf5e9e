using System;
using System.Windows.Forms;
using Microsoft.Win32;
using AlvaTix.DomainObjects.Tools;
using Resco.Controls.MessageBox;
using System.Drawing;
using System.Threading;
using System.IO;
using AlvaTix.DomainObjects;
using System.Diagnostics;
using System.Runtime.InteropServices;
using CsEmbLicenseKeyManager;

namespace AlvaTix
{
    public static class Common
    {
        static bool _showWaitCursor = false;
        static bool _suppressWaitCursor = false;

        /// <summary>
        /// Appended to the folder read from the registry. For example, "\Storage\" gives
        /// "\Storage\Data\".
        /// </summary>
        private const string DATA_FOLDER_NAME = "Data\\";

        #region SIP
        /// <summary>
        /// Flag values passed to SipShowIM to hide or show the input panel.
        /// </summary>
        const uint SIPF_OFF = 0;
        const uint SIPF_ON = 1;

        [DllImport("coredll.dll", SetLastError = true)]
        static extern void SipShowIM(uint dwFlag);
        #endregion

        #region Determine active application
        [DllImport("coredll.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("coredll.dll")]
        static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        #endregion

        #region File types

        public static string IkeFormExt { get { return ".iwf"; } }
        public static string JpgFileExt { get { return ".jpg"; } }
        public static string PngFileExt { get { return ".png"; } }
        public static string XmlFileExt { get { return ".xml"; } }
        public static string IkeFileExt { get { return ".ike"; } }

        #endregion

        #region Used in neutral file naming scheme
        public static string DateFormat { get { return "yyyyMMdd"; } }
        public static string TimeFormat { get { return "HHmmss"; } }
        public static string DateTimeFormat { get { return DateFormat + "_" + TimeFormat; } }
        #endregion

        /// <summary>
        /// Flag to show or not show the SIP
        /// </summary>
        /// <param name="show">true: to show, false: to not show</param>
        public static void ShowHideSip(bool show)
        {
            SipShowIM(show ? SIPF_ON : SIPF_OFF);
        }

        public static void ShowWaitCursor(bool show)
        {
            _showWaitCursor = show;
            UpdateWaitCursor();
        }

        /// <summary>
        /// While a message box is open, the wait cursor is hidden without clearing the requested
        /// state. The cursor comes back once suppression ends.
        /// </summary>
        private static void SuppressWaitCursor(bool suppress)
        {
            _suppressWaitCursor = suppress;
            UpdateWaitCursor();
        }

        private static void UpdateWaitCursor()
        {
            // The wait cursor shows only when it is requested and not suppressed.
            if (_showWaitCursor && !_suppressWaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// This is needed to fix buggy rendering of text buttons.
        /// </summary>
        public static void SetMessageBoxSettings()
        {
            MessageBoxEx.Settings.TextFont = new Font("Arial", 13.0f, FontStyle.Bold);
            MessageBoxEx.Settings.TextAlign = HorizontalAlignment.Center;
            MessageBoxEx.Settings.TitleFont = new Font("Arial", 12.0f, FontStyle.Bold); //Use default if we ever change our theme
            MessageBoxEx.Settings.TitleAlign = HorizontalAlignment.Center;
        }

        /// <summary>
        /// Return the product name shown in a message box
        /// </summary>
        public static string ProductName
        {
            get { return "IKE Tools"; }
        }

        /// <summary>
        /// Show the given message suggesting soft resetting and contacting support
        /// </summary>
        /// <param name="text"></param>
        public static void ShowSoftResetAndSupportMessage(string text)
        {
            ShowSupportProblemMessage(text + " Please Soft Reset " + ProductName + ".");
        }

        /// <summary>
        /// Show the given message suggesting soft resetting and contacting support
        /// </summary>
        /// <param name="text"></param>
        private static void ShowSupportProblemMessage(string text)
        {
            ShowMessageBox(text + " If the problem persists please go to " + ProductSupportUrl);
        }

        /// <summary>
        /// Return the product support url used in a message box instructions
        /// </summary>
        public static string ProductSupportUrl 
        {
            get { return "support.example"; }
        }

        /// <summary>
        /// Show message to Contact Support
        /// </summary>
        /// <param name="text"></param>
        public static void ShowSupportInfoMessage(string text)
        {
            ShowMessageBox(text + " Please go to " + ProductSupportUrl);
        }

        /// <summary>
        /// Show an OK message on the screen
        /// </summary>
        /// <param name="text">Message to show</param>
        public static void ShowMessageBox(string text)
        {
            SuppressWaitCursor(true);
            Resco.Controls.MessageBox.MessageBoxEx.Show(text);
            SuppressWaitCursor(false);
        }

        /// <summary>
        /// Overload to wrap Resco versioned messagebox.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        private static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            SuppressWaitCursor(true);
            DialogResult result = Resco.Controls.MessageBox.MessageBoxEx.Show(text, caption, buttons, icon, defaultButton);
            SuppressWaitCursor(false);
            return result;
        }

        /// <summary>
        /// Shows an OK/Cancel message box with the given taitle and the given button labels.
        /// The first argument of items is the OkLabel.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public static bool ShowYesCancelMessageBox(string title, params string[] items)
        {
            SuppressWaitCursor(true);
            bool result = MessageBoxEx.ShowYesCancel(title, true, items);
            SuppressWaitCursor(false);
            return result;
        }

        /// <summary>
        /// Used to determine when the app is waking up. Or when the app resumes from sleep.
        /// </summary>
        private static bool ApplicationIsActive()
        {
            // A zero handle means there is no foreground window, which counts as not active.
            bool outputValue = false;
            IntPtr handle = GetForegroundWindow();
            if (handle != IntPtr.Zero)
            {
                int processId;
                GetWindowThreadProcessId(handle, out processId);
                // The app is active only when the foreground window belongs to this process.
                if (processId == Process.GetCurrentProcess().Id)
                {
                    outputValue = true;
                }
            }
            return outputValue;
        }

        /// <summary>
        /// Retrieve the current datetime and format it to be stored in a neutral timestamp
        /// format (not an XML specification). This returned value can then be parsed 
        /// back to a DateTiem with DateTime.ParseExact()
        /// </summary>
        public static string FormatCurrentTime()
        {
            // Produces a 15-character "yyyyMMdd_HHmmss" string. DateTime.ParseExact with
            // DateTimeFormat reads it back.
            return DateTime.Now.ToString(DateTimeFormat);
        }

        /// <summary>
        /// Get the actual data from the registry
        /// </summary>
        /// <returns></returns>
        private static string GetDataFolderFromRegistry()
        {
            string dataFolder;
            try
            {
                RegistryKey dataFolderKey = Registry.LocalMachine;
                // Opened writable. A null result means the key is missing.
                dataFolderKey = dataFolderKey.OpenSubKey("Software\\Soldebex\\Settings\\DataFolder", true);
                if (dataFolderKey != null)
                {
                    try
                    {
                        // A missing value makes ToString throw, which falls back to \Storage\ below
                        // once the key is closed.
                        dataFolder = dataFolderKey.GetValue("data folder").ToString();
                        // Ensures a trailing separator so DATA_FOLDER_NAME can be appended directly.
                        if (!dataFolder.EndsWith("\\"))
                        {
                            dataFolder += "\\";
                        }
                    }
                    finally
                    {
                        dataFolderKey.Close();
                    }
                }
                else
                {
                    throw new Exception("Failed to open data folder sub key");
                }
            }
            catch (Exception)
            {
                ShowMessageBox("Failed to retrieve data folder setting. Defaulting to \\Storage.");
                dataFolder = "\\Storage\\";
            }
            return dataFolder;
        }

        /// <summary>
        /// This method returns the data folder. However the method also waits for the SD-card to exist if it is the
        /// selected storage device. This is to avoid gathering data and throwing an IOException at the worst possible 
        /// moment - when trying to save.
        /// </summary>
        /// <returns></returns>
        public static string GetDataFolder()
        {
            string dataFolder;
            try
            {
                dataFolder = GetDataFolderFromRegistry();
                // The prefix check ignores case. The loop repeats until the card exists or the
                // setting points elsewhere.
                while (dataFolder.ToLower().StartsWith("\\sd card\\") && !Directory.Exists("\\SD Card\\"))
                {
                    if (ShowMessageBox("SD Card not found. Please insert SD Card and tap Retry or tap cancel to change the Data Folder Setting (go to the Data tab in settings).",
                         "Save Warning", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1) != DialogResult.Retry)
                    {
                        // Opens the settings panel, then polls once a second until this app is in
                        // the foreground again before re-reading the setting.
                        Process.Start("ctlpnl.exe", "CppEmbIkeSettingsGui.cpl");
                        do
                        {
                            Thread.Sleep(1000);
                        } while (!ApplicationIsActive());
                        dataFolder = GetDataFolderFromRegistry();
                    }
                }
            }
            catch (Exception)
            {
                ShowMessageBox("Failed to retrieve data folder setting. Defaulting to \\Storage.");
                dataFolder = "\\Storage\\";
            }
            // For example, "\SD Card\" gives "\SD Card\Data\".
            return dataFolder + DATA_FOLDER_NAME;
        } 

        /// <summary>
        /// Determines the saving directory
        /// gardeNo\DATA\job\formName\formName(date).xml
        /// </summary>
        public static string GetSavePath(IkeForm ikeForm, string job)
        {
            // For example, job "J1" and title "Form" give "<data folder>Data\J1\Form\".
            return GetDataFolder() + job + Path.DirectorySeparatorChar + ikeForm.Title + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Returns the serial number of the device, or unknown in the case where the serial number could not be
        /// retrieved
        /// </summary>
        /// <returns></returns>
        public static string GetSerialNumber()
        {
            // This initial value is returned unless GetSerialNumber overwrites it.
            string serialNumber = "UNKNOWN";
            CsEmbLicenseKeyManager.CsEmbLicenseKeyManager mgr = new CsEmbLicenseKeyManager.CsEmbLicenseKeyManager();
            mgr.GetSerialNumber(ref serialNumber);
            return serialNumber;
        }

        /// <summary>
        /// Return the IKE OS version number OR the value of "UNKNOWN" if this number could not be 
        /// retrieved.
        /// </summary>
        /// <returns></returns>
        public static string GetIkeOsVersion()
        {
            string ikeOsVersion = "UNKNOWN";
            // "UNKNOWN" is returned when the value is missing. Null comes back when the key itself
            // is missing, which the check below handles.
            object value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\ikeOsVersion", "version",ikeOsVersion);
            if (value != null)
            {
                ikeOsVersion = value.ToString();
            }
            return ikeOsVersion;
        }
    }
}
