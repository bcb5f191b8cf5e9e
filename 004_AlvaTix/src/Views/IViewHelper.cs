/*
 * Shared dialogs and cursor control for views: confirmations for exit, discard and cancel, message
 * and support boxes, and a wait cursor that is either toggled or held as a disposable object.
 */
namespace AlvaTix.Views
{
    using Views.Internal;

    public interface IViewHelper
    {
        bool ShowConfirmExitProduct();
        bool ShowDiscardAndExit();
        bool ShowConfirmCancel();
        void ShowMessageBox(string msg);
        void ShowSoftResetAndSupportMessage(string msg);
        void ShowSupportInfoMessage(string text);
        void ShowWaitCursor(bool show);
        IWaitCursor GetWaitCursor();
        bool ShowOkCancelMessageBox(string msg, string okLabel);
    }
}
