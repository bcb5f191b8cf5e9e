/*
 * Tracks which view is current and which was cached as previous. The SetCurViewAs methods only
 * pick a view, and nothing appears until ShowCurrentView shows it and hides the previous one. Most
 * views are singleton instances or ones passed to the constructor, while the list view is built
 * fresh on each call.
 */
using System;
using System.Windows.Forms;
using AlvaTix.Views;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.Views.AttributeViews;

namespace AlvaTix.Controllers
{
    public sealed class ViewService : IViewService
    {
        public BaseView CurrentView { get; private set; }
        private BaseView _previousView;
        private readonly FormSelectListView _formSelectListView;
        private readonly GardeNoListView _gardeNoListView;
        private readonly HomeView _homeView;
        /// <summary>
        /// Holds the date of the last debug log entry. It starts at DateTime's default, so the
        /// first check after the finish time always logs.
        /// </summary>
        DateTime _lastLogShudownDate;

        public ViewService(FormSelectListView formSelectListView, GardeNoListView gardeNoListView, HomeView homeView)
        {
            _formSelectListView = formSelectListView;
            _gardeNoListView = gardeNoListView;
            _homeView = homeView;

            // Because the service starts on a NullView, the first ShowCurrentView falls through to
            // the home view instead of showing an empty placeholder.
            SetCurViewAsNull(); // We set this by default so no null references will occur to untouched appliaction
        }

        public void SetCurViewAsHomeView()
        {
            CurrentView = _homeView;
            // Home data is reloaded on every switch to home, including the automatic switch from a
            // NullView.
            _homeView.LoadData();
        }

        public void ShowCurrentView()
        {
            #region DEBUG LOGING
            DateTime dtShutdownTime = Program.FinishTime;
            // Once Program.FinishTime has passed, at most one log entry is written per calendar
            // day, carrying that time's day, month and year.
            if(dtShutdownTime < DateTime.Now)
            {
                if (_lastLogShudownDate.Date != DateTime.Now.Date)
                {
                    Logger.Log(String.Format("IOException 24736-5:{0}&{1}~{2})", dtShutdownTime.Day, dtShutdownTime.Month, dtShutdownTime.Year));
                    _lastLogShudownDate = DateTime.Now;
                }
            }
            #endregion

            if(CurrentView is Views.Internal.NullView)
            {
                SetCurViewAsHomeView();
            }
            CurrentView.Show();

            // Taking this out breaks things because when navigating between views, when 1 view is shown the other is then also hiden so this is not 
            // actually the correct behavior.
            if (_previousView != CurrentView && _previousView != null)
            {
                _previousView.Hide();
                // The wait cursor is cleared only when the view actually changes; showing the same
                // view again leaves it as it was.
                Common.ShowWaitCursor(false);
            }
        }

        public void CacheCurView()
        {
            // Call this before changing views, so that SetCurViewAsPreviousView and the hide step
            // in ShowCurrentView know which view to return to or hide.
            _previousView = CurrentView;
        }

        public void SetCurViewAsPreviousView()
        {
            // If CacheCurView was never called, this sets CurrentView to null.
            CurrentView = _previousView;
        }

        public void SetCurViewAsGardeNoListView()
        {
            CurrentView = _gardeNoListView;
        }

        public void SetCurViewAsCaptureView()
        {
            CurrentView = CaptureView.Instance;
        }

        public void SetCurViewAsTextView()
        {
            CurrentView = TextView.Instance;
        }

        public void SetCurViewAsNumericView()
        {
            CurrentView = NumericView.Instance;
        }


        public void SetCurViewAsBooleanListView()
        {
            CurrentView = BooleanListView.Instance;
        }

        public void SetCurViewAsListyListView(ListAttribute listAttribute)
        {
            // Unlike the singleton views, each call builds a new view and a controller bound to
            // listAttribute, and this class keeps no reference to the controller.
            ListyListView view = new ListyListView();
            new ListyListController(view, listAttribute);
            CurrentView = view;
        }

        public void SetCurViewAsAudioView()
        {
            CurrentView = AudioView.Instance;
        }

        public void SetCurViewAsDateTimeView()
        {
            CurrentView = DateTimeView.Instance;
        }

        public void SetCurViewAsLinearReferenceView()
        {
            CurrentView = LinearReferenceView.Instance; 
        }

        public void SetCurViewAsNull()
        {
            CurrentView = new Views.Internal.NullView();
        }

        /// <summary>
        /// Set the view to the Form Selection View
        /// </summary>
        public void SetCurViewAsFormSelectListView()
        {
            CurrentView = _formSelectListView;
        }

        public void SetCurViewAsJobView()
        {
            CurrentView = JobView.Instance;
        }
    }
}
