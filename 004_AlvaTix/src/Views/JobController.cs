/*
 * Handles the job view's next button: it stores the entered job name in the user settings and
 * switches to the form selection list.
 */
using System;
using AlvaTix.Controllers;
using AlvaTix.Data;

namespace AlvaTix.Views
{
    public class JobController : IJobController
    {
        private readonly IIkeDataRepository _ikeDataRepository;
        private readonly IJobView _jobView;
        private readonly IUserSettings _userSettings;
        private readonly IViewService _viewService;

        public JobController(IJobView jobView, IIkeDataRepository ikeDataRepository, IUserSettings userSettings, IViewService viewService)
        {
            _jobView = jobView;
            _ikeDataRepository = ikeDataRepository;
            _userSettings = userSettings;
            _viewService = viewService;
        }
        public void JobViewNextButton()
        {
            // A new job name proceeds at once; a name the repository already lists proceeds only
            // if the user confirms adding to that job, otherwise nothing changes.
            if (!_ikeDataRepository.GetJobs().Contains(_jobView.ResultJobName) || _jobView.AskConfirmAddToJob())
            {
                _userSettings.JobName = _jobView.ResultJobName;
                _viewService.SetCurViewAsFormSelectListView();
            }
        }
    }
}
