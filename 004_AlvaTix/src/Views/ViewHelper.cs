using AlvaTix.Views.Internal;

namespace AlvaTix.Views
{
    /// <summary>
    /// Helper that lets different views control aspects
    /// of the views that may be common to more than the view itself.
    /// </summary>
    public sealed class ViewHelper : IViewHelper
    {

        /// <summary>
        /// Show a confirm exit product message and return whether or not the user selected OK.
        /// </summary>
        /// <returns></returns>
        public bool ShowConfirmExitProduct()
        {
            // Returns true only when OK is chosen.
            return Common.ShowYesCancelMessageBox("Exit " + Common.ProductName + "?", "OK", "Cancel");
        }

        /// <summary>
        /// Show a discard and exit message and return whether or not the user selected OK.
        /// </summary>
        /// <returns></returns>
        public bool ShowDiscardAndExit()
        {
            // Returns true only for "Discard and Exit". The warning text tells the user the form
            // data is lost.
            return Common.ShowYesCancelMessageBox("Exit " + Common.ProductName + "?\nAll data from this form will be discarded.", "Discard and Exit", "Cancel");
        }
        /// <summary>
        /// Show a confirm cancellation message and return whether or not the user selected OK.
        /// </summary>
        /// <returns></returns>
        public bool ShowConfirmCancel()
        {
            return ShowOkCancelMessageBox("Are you sure you want to cancel?", "OK");
        }

        /// <summary>
        /// Get a wait cursor
        /// </summary>
        /// <returns>WaitCursor</returns>
        public IWaitCursor GetWaitCursor()
        {
            // Each call returns a new cursor object bound to this helper.
            return new WaitCursor(this);
        }

        /// <summary>
        /// Show an OK/Cancel dialog on the screen and return whether or not the user
        /// selected OK.
        /// </summary>
        /// <param name="msg"></param>
        public bool ShowOkCancelMessageBox(string msg, string okLabel)
        {
            // The first label becomes the OK button, matching the order
            // Common.ShowYesCancelMessageBox expects.
            return Common.ShowYesCancelMessageBox(msg, new string[]{okLabel, "Cancel"});
        }

        /// <summary>
        /// Show an OK dialog on the screen with a given message
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMessageBox(string msg)
        {
            Common.ShowMessageBox(msg);
        }

        /// <summary>
        /// Show the given message along with instruction to soft reset and contact support
        /// </summary>
        /// <param name="msg"></param>
        public void ShowSoftResetAndSupportMessage(string msg)
        {
            Common.ShowSoftResetAndSupportMessage(msg);
        }

        /// <summary>
        /// Show message to Contact Support
        /// </summary>
        /// <param name="text"></param>
        public void ShowSupportInfoMessage(string text)
        {
            Common.ShowSupportInfoMessage(text);
        }

        /// <summary>
        /// Shows or hides the system wait cursor.
        /// </summary>
        /// <param name="show">Show or hide</param>
        public void ShowWaitCursor(bool show)
        {
            // Goes through Common so that an open message box can still suppress the cursor
            // without losing the requested state.
            Common.ShowWaitCursor(show);
        }
    }
}
