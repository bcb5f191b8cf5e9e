using System.IO;
using AlvaTix.Data;
using AlvaTix.Views;
using AlvaTix.Views.AttributeViews;

namespace AlvaTix.Controllers
{
    /// <summary>
    /// Handles Next and Previous on the screens of a feature that GardeNoController does not handle
    /// itself, and steps between the saved features of the current form.
    /// </summary>
    public sealed class DataController
    {
        private readonly GardeNoController _gardeNoController;
        private readonly IViewService _viewService;
        private readonly IUserSettings _userSettings;
        private readonly IIkeDataRepository _ikeDataRepository;
        private readonly ICurrentElementController _currentElementController;
        private readonly ISubFormController _subFormController;
        private readonly IIndexController _indexController;

        public DataController(GardeNoController gardeNoController, IViewService viewService, IUserSettings userSettings,
                              IIkeDataRepository ikeDataRepository, ICurrentElementController currentElementController,
                              ISubFormController subFormController, IIndexController indexController)
        {
            _gardeNoController = gardeNoController;
            _viewService = viewService;
            _userSettings = userSettings;
            _ikeDataRepository = ikeDataRepository;
            _currentElementController = currentElementController;
            _subFormController = subFormController;
            _indexController = indexController;
        }

        public void OnDataControllerNext()
        {
            OnDataControllerNext(true);
        }

        /// <summary>
        /// Stores the editor's result in the attribute being edited, unless the editor already did
        /// (updateElementFromView false), then carries on as after a capture.
        /// </summary>
        public void OnDataControllerNext(bool updateElementFromView)
        {
            var attributeView = _viewService.CurrentView as AAttributeView;
            if (attributeView == null)
                return;

            if (updateElementFromView)
                attributeView.UpdateDomObjForResult(_currentElementController.CurrentElement);
            _currentElementController.ResetCurrentElementToForm();
            _gardeNoController.ProceedAfterCollection();
        }

        /// <summary>
        /// From the feature list: a subform goes back to the main form, the main form is saved and
        /// the home view shown. From the form selection list: home. From an editor or the capture
        /// view: the edit is dropped and the feature list shown again.
        /// </summary>
        public void OnDataControllerPrevious()
        {
            var currentView = _viewService.CurrentView;
            if (currentView is GardeNoListView)
            {
                if (_subFormController.IsSubFormSelected())
                    _gardeNoController.DisplayMainFormFromSubform();
                else
                    _gardeNoController.SaveCurFormAndReturnToHomeView();
                return;
            }
            if (currentView is FormSelectListView)
            {
                _gardeNoController.DisplayHomeView();
                return;
            }

            if (currentView is CaptureView)
                (currentView as CaptureView).EnterLowPowerMode();
            else
                currentView.AbortUpdate();
            _currentElementController.ResetCurrentElementToForm();
            _gardeNoController.DisplayIkeListView();
        }

        public void LoadPreviousFeature(GardeNoController controller)
        {
            LoadFeature(controller, false);
        }

        public void LoadNextFeature(GardeNoController controller)
        {
            LoadFeature(controller, true);
        }

        /// <summary>
        /// Saves the current feature, then opens the saved feature of the same form next to it in
        /// time; at either end the current feature is opened again.
        /// </summary>
        private void LoadFeature(GardeNoController controller, bool next)
        {
            var job = _userSettings.JobName;
            if (!controller.TrySaveFormWithErrorMessageAndLog(job))
                return;

            var form = controller.CurrentFormController.CurrentForm;
            var ikeFile = Path.Combine(Common.GetDataFolder(), Path.Combine(job, Path.Combine(form.Title, Path.Combine("ike", form.FileName()))));
            var featureFile = next ? _ikeDataRepository.GetNextFeature(ikeFile) : _ikeDataRepository.GetPreviousFeature(ikeFile);
            if (string.IsNullOrEmpty(featureFile))
                return;

            controller.ReviewFeature(Path.GetFileNameWithoutExtension(featureFile), form.Title, job);
        }
    }
}
