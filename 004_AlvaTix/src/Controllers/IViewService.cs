/*
 * Switches the application's current view among home, list, capture, attribute entry, audio, date,
 * linear reference, job and form selection screens. It can also cache the current view, return to
 * the previous one or clear it. Callers choose a view with a SetCurViewAs method and then show it.
 */
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Views;

namespace AlvaTix.Controllers
{
    public interface IViewService
    {
        BaseView CurrentView { get; }
        void SetCurViewAsHomeView();
        void ShowCurrentView();
        void CacheCurView();
        void SetCurViewAsPreviousView();
        void SetCurViewAsGardeNoListView();
        void SetCurViewAsCaptureView();
        void SetCurViewAsTextView();
        void SetCurViewAsNumericView();
        void SetCurViewAsBooleanListView();
        void SetCurViewAsListyListView(ListAttribute listAttribute);
        void SetCurViewAsAudioView();
        void SetCurViewAsDateTimeView();
        void SetCurViewAsLinearReferenceView();
        void SetCurViewAsNull();
        void SetCurViewAsFormSelectListView();
        void SetCurViewAsJobView();
    }
}
