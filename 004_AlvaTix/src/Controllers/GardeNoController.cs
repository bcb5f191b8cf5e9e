/*
 * Coordinates the screens of a form-filling app with the data repository, user settings and helper
 * controllers, moving between home, job, form-select, list and editor views. List rows lead to
 * tools, attributes and subforms through a row-to-element map that is rebuilt each time the list
 * is redrawn. The map, the current element and the subform and index controllers are shared state,
 * so a click must follow a list redraw to be resolved. Under auto-proceed, finishing one row
 * clicks the next row, until the list's last row or a subform is reached. GPS and battery readings
 * refresh the indicators on the current view.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CsEmbIkeEngineGui;
using AlvaTix.DomainObjects;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.DomainObjects.Identifiers;
using AlvaTix.DomainObjects.Tools;
using AlvaTix.Views;
using AlvaTix.Views.AttributeViews;
using Microsoft.WindowsMobile.Status;
using DateTimeAttribute = AlvaTix.DomainObjects.Attributes.DateTimeAttribute;
using IIkeDataRepository = AlvaTix.Data.IIkeDataRepository;
using FormNotFoundException = AlvaTix.Data.FormNotFoundException;

namespace AlvaTix.Controllers
{
    public sealed class GardeNoController
    {
        /// <summary>
        /// Static backing field for Instance; no code here assigns it, so whoever creates the
        /// controller must set it.
        /// </summary>
        private static GardeNoController _instance;
        private readonly IViewHelper _viewHelper;
        private readonly IIkeDataRepository _ikeDataRepository;
        private readonly ISystemPowerCallbacks _systemPowerCallbacks;
        private readonly ILogger _logger;
        private readonly IJobController _jobController;
        private readonly CurrentFormController _currentFormController;
        private readonly IGardeNoListController _gardeNoListController;

        private readonly CurrentElementController _currentElementController;
        private readonly ISubFormController _subFormController;
        private readonly IndexController _indexController;

        /// <summary>
        /// Last GPS readings sent to the views; a reading is passed on only when one of the three
        /// values differs from these, and the start values make a first differing reading update
        /// the indicator.
        /// </summary>
        private string _prevFix = string.Empty;    
        private double _prevHagoQual = 5;
        private double _prevPdop = 100;

        /// <summary>
        /// Maps list row numbers to form elements; static, so it is shared by every instance, and
        /// DisplayIkeListView replaces it on every redraw, so it always describes the rows shown
        /// last.
        /// </summary>
        private static UiListToDataModelDictionary _uiToElementMap = new UiListToDataModelDictionary();

        public GardeNoController(IIkeDataRepository ikeDataRepository, IViewService viewService, IUserSettings userSettings,
                                IViewHelper viewHelper, ISystemPowerCallbacks systemPowerCallbacks, ILogger logger,
                                IJobController jobController, CurrentFormController currentFormController,
                                IGardeNoListController gardeNoListController)
        {
            _ikeDataRepository = ikeDataRepository;
            _currentElementController = new CurrentElementController(null, currentFormController);
            LastKey = Keys.None;
            UserSettings = userSettings;
            ViewService = viewService;
            _subFormController = new SubFormController();
            _indexController = new IndexController();
            // DataController receives this controller before _viewHelper, _jobController and the
            // remaining fields are assigned, so they are still null while its constructor runs.
            DataController = new DataController(this, ViewService, UserSettings, _ikeDataRepository, 
                                                _currentElementController, _subFormController, _indexController);
            _viewHelper = viewHelper;
            _systemPowerCallbacks = systemPowerCallbacks;
            _logger = logger;
            // From here on, battery changes push new levels to whatever view is current.
            _systemPowerCallbacks.RegisterExternalCallbacks(BatteryStateChanged);
            // Files left in the internal folder by an earlier run are cleared at start-up and
            // again in Deinitialize.
            DeleteInternalFiles();
            _jobController = jobController;
            _currentFormController = currentFormController;
            _gardeNoListController = gardeNoListController;
        }

        public Keys LastKey { get; set; }

        public DataController DataController { get; private set; }
        public IUserSettings UserSettings { get; private set; }

        private IViewService ViewService { get; set; }

        public static GardeNoController Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        public CurrentFormController CurrentFormController
        {
            get { return _currentFormController; }
        }

        /// <summary>
        /// Clears the internal files and releases the shared static views; Close calls this just
        /// before Application.Exit.
        /// </summary>
        public void Deinitialize()
        {
            DeleteInternalFiles();
            CaptureView.Deinitialize();
            TextView.Deinitialize();
            NumericView.Deinitialize();
            JobView.Deinitialize();
        }

        private void BatteryStateChanged(object sender, ChangeEventArgs args)
        {
            ViewService.CurrentView.SetViewsBatteryLevel(SystemState.PowerBatteryStrength, SystemState.PowerBatteryState);
        }

        /// <summary>
        /// Caches the current view and then routes Next by view type; both the normal path and the
        /// error path end in ShowCurrentView.
        /// </summary>
        public void NextButton()
        {
            ViewService.CacheCurView();
            try
            {
                if (ViewService.CurrentView is JobView)
                    _jobController.JobViewNextButton();
                else if (ViewService.CurrentView is FormSelectListView)
                {
                    // Each selected row's first string column is taken as a form name; the folders
                    // are created under the job in UserSettings, and then the home view is shown.
                    var selectedRows = FormSelectListView.Instance.List.SelectedRows;
                    var forms = new List<string>();
                    for (var i = 0; i < selectedRows.Count(); i++)
                    {
                        forms.Add(selectedRows[i].StringData[0]);
                    }

                    FormSelectListView.Instance.List.DataRows.Clear();
                    _ikeDataRepository.CreateJobAndFormFolders(UserSettings.JobName, forms);
                    DisplayHomeView();
                }
                else if (!(ViewService.CurrentView is GardeNoListView))
                    if (ViewService.CurrentView is ListyListView)
                        DataController.OnDataControllerNext(true);
                    else
                        DataController.OnDataControllerNext();
                _viewHelper.ShowWaitCursor(false);
            }
            catch (Exception)
            {
                // On any failure the previous view is restored and the list is rebuilt from the
                // current element.
                _viewHelper.ShowMessageBox("Action could not be performed.");
                ViewService.SetCurViewAsPreviousView();
                DisplayIkeListView();
            }
            ViewService.ShowCurrentView();
        }

        /// <summary>
        /// Expects at least three comma-separated fields: fix text, PDOP and the value held as
        /// hagoQual, with numbers parsed in the invariant culture. Too few fields or a bad number
        /// throws, and the catch below drops the reading.
        /// </summary>
        public void UpdateGpsInfo(string data)
        {
            try
            {
                var splitData = data.Split(',');
                var fix = splitData[0];

                var pdop = double.Parse(splitData[1], CultureInfo.InvariantCulture);
                var hagoQual = double.Parse(splitData[2], CultureInfo.InvariantCulture);

                const char plus = '+';
                // A fix without '+' has its hagoQual forced to -1, so "x,1.5,2.0" is stored with
                // -1 while "x+,1.5,2.0" keeps 2.0.
                if (!fix.Contains(plus))
                    hagoQual = -1;
                
                // The indicator refreshes only on change: a second "x+,1.5,2.0" in a row does
                // nothing.
                if (fix != _prevFix || pdop != _prevPdop || hagoQual != _prevHagoQual)
                {
                    _prevFix = fix;
                    _prevPdop = pdop;
                    _prevHagoQual = hagoQual;
                    SetViewsGpsStatusIndicator();

                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts a new feature of the open form's title in the current job, with errors reported.
        /// </summary>
        public void StartNewFeature()
        {
            StartNewFeature(CurrentFormController.CurrentForm.Title,UserSettings.JobName, true);
        }

        /// <summary>
        /// The new job and form are written to UserSettings first, so they are saved as last used
        /// even when the form later turns out to be missing.
        /// </summary>
        public void StartNewFeature(string formName, string job, bool displayErrorIfFormNotFound)
        {
            var prevJob = UserSettings.JobName;
            var prevForm = UserSettings.FormName;
            RecordLastUsedJobFormNames(formName, job);
            try
            {

                // The feature that is open is saved under the job it belonged to, not the job
                // being opened. If that fails, it stays open, with its own job and form recorded.
                if (!TrySaveFormWithErrorMessageAndLog(prevJob))
                {
                    RecordLastUsedJobFormNames(prevForm, prevJob);
                    return;
                }


                // A return in the try block still runs the finally, so the wait cursor is always
                // cleared.
                _viewHelper.ShowWaitCursor(true);
                CurrentFormController.CurrentForm = _ikeDataRepository.CreateNewFeature(formName, job);
                _currentElementController.CurrentElement = CurrentFormController.CurrentForm;
                if (CurrentFormController.CurrentForm != null)
                {
                    // A new feature is numbered after the saved ones: with 4 saved, FeatureCount
                    // and FeaturePos both become 5.
                    CurrentFormController.CurrentForm.FeatureCount = _ikeDataRepository.GetSavedFeatureCount(job, CurrentFormController.CurrentForm.Title) + 1;
                    CurrentFormController.CurrentForm.FeaturePos = CurrentFormController.CurrentForm.FeatureCount;
                    // UserSettings.JobName equals job here, because RecordLastUsedJobFormNames set
                    // it above.
                    CurrentFormController.CurrentForm.SetAutomaticFields(_ikeDataRepository.GetLatestXmlForFeature(CurrentFormController.CurrentForm, UserSettings.JobName));
                }
                
                _indexController.EnsureListScrollsToTop();
                DisplayIkeListView();
                ViewService.ShowCurrentView();
                // Auto-proceed opens list row 1 straight away; row 0 is taken by the feature
                // header row that DisplayIkeListView adds first.
                if (UserSettings.AutoProceed)
                    ClickOnList(1);
            }
            catch (FormNotFoundException exception)
            {
                // GetInitialView passes false, so a missing form at start-up leads silently to the
                // home view.
                if (displayErrorIfFormNotFound)
                {
                    _viewHelper.ShowMessageBox(exception.Message);
                    _logger.Log("Form not found", exception);
                }
                ViewService.SetCurViewAsHomeView();
                
            }
            catch(Exception exception)
            {
                _viewHelper.ShowMessageBox("Error loading form.");
                _logger.Log("Error loading form",exception);
                ViewService.SetCurViewAsHomeView();
            }
            finally
            {
                _viewHelper.ShowWaitCursor(false);
            }
        }

        /// <summary>
        /// Opens a saved feature file in the list view; there is no catch here, so a load failure
        /// reaches the caller.
        /// </summary>
        public void ReviewFeature(string featureName, string form, string job)
        {

            _viewHelper.ShowWaitCursor(true);
            RecordLastUsedJobFormNames(form, job);
            // The path is built as the data folder, then job, then form, then "ike", with the file
            // named featureName plus the feature file extension.
            var startDir = Path.Combine(Common.GetDataFolder(), Path.Combine(job, Path.Combine(form, "ike")));
            var fileName = string.Concat(featureName, Common.IkeFileExt);
            var fileToFind = Path.Combine(startDir, fileName);

            CurrentFormController.CurrentForm = _ikeDataRepository.LoadFeature(fileToFind, job);
            // Unlike a new feature, there is no +1, because the reviewed feature is already
            // counted among the saved ones.
            CurrentFormController.CurrentForm.FeatureCount = _ikeDataRepository.GetSavedFeatureCount(job, CurrentFormController.CurrentForm.Title);
            CurrentFormController.CurrentForm.FeaturePos = _ikeDataRepository.GetFeaturePos(fileToFind);      
            _currentElementController.CurrentElement = CurrentFormController.CurrentForm;

            ViewService.CacheCurView();
            ViewService.SetCurViewAsGardeNoListView();
            // Review always starts at the top level of the form, not inside a subform.
            _subFormController.ResetSubformSelection();
            _indexController.EnsureListScrollsToTop();
            DisplayIkeListView();
            ViewService.ShowCurrentView();
            _viewHelper.ShowWaitCursor(false);
        }

        private void RecordLastUsedJobFormNames(string form, string job)
        {
            UserSettings.JobName = job;
            UserSettings.FormName = form;
        }

        /// <summary>
        /// Records the job before the form-select view opens, because NextButton later creates the
        /// selected forms' folders under UserSettings.JobName.
        /// </summary>
        public void AddNewFormToJob(string job)
        {
            UserSettings.JobName = job;
            ViewService.CacheCurView();
            ViewService.SetCurViewAsFormSelectListView();
            ViewService.ShowCurrentView();
            ViewService.SetCurViewAsFormSelectListView();

        }

        internal void DisplayHomeView()
        {
            ViewService.CacheCurView();
            ViewService.SetCurViewAsHomeView();
            ViewService.ShowCurrentView();

        }

        private void ClickOnList(int uiIndexClicked)
        {
            ClickOnList(uiIndexClicked, false);
        }

        /// <summary>
        /// Resolves a list row through the map built by the last DisplayIkeListView and opens the
        /// matching tool, attribute or subform. Rows mapped as form rows, such as the header,
        /// change nothing beyond the stored index.
        /// </summary>
        public void ClickOnList(int uiIndexClicked, bool displayClick)
        {
            ViewService.CacheCurView();

            // The clicked index is stored before any dispatch, because auto-proceed later clicks
            // UiListIndexClicked + 1.
            _indexController.UiListIndexClicked = uiIndexClicked;
            var uiList = GardeNoListView.Instance.List;
            uiList.ActiveRowIndex = _indexController.UiListIndexClicked;

            try
            {
                if (displayClick)
                    uiList.Refresh();
                if (_currentElementController.CurrentElement is IkeForm)
                {
                    // The index update is chosen by whether a subform is selected, so the scroll
                    // and active row saved match the screen being left.
                    if (!_subFormController.IsSubFormSelected())
                        _indexController.UpdateIndexesForSubformSelection(uiList);
                    else
                        _indexController.UpdateIndexesForFormSelection(uiList);

                    var indexClickedIsForm = _uiToElementMap.GetIndexIsForm(uiIndexClicked);
                    if (!indexClickedIsForm)
                    {
                        var index = _uiToElementMap.GetDataModelIndexForToolOrField(uiIndexClicked);
                        // An element of none of the three types is ignored, and the list stays as
                        // it is.
                        if (CurrentFormController.CurrentForm.Elements[index] is Tool)
                            InitTask(index);
                        else if (CurrentFormController.CurrentForm.Elements[index] is AttributeElement)
                            InitAttribute(index);
                        else if (CurrentFormController.CurrentForm.Elements[index] is SubformElement)
                            InitSubForm(index);
                    }
                }
            }
            catch (Exception)
            {
                _viewHelper.ShowMessageBox("Action could not be performed.");
                ViewService.SetCurViewAsPreviousView();
                DisplayIkeListView();
            }
            ViewService.ShowCurrentView();
        }

        private void InitSubForm(int index)
        {
            // Selecting the subform by title and redrawing makes AddUiElements list only that
            // subform's rows.
            var subForm = CurrentFormController.CurrentForm.Elements[index] as SubformElement;
            SetSubformVisibility(subForm.Title);
        }

        private void SetSubformVisibility(string subForm)
        {
            _subFormController.SelectedSubForm = subForm;
            DisplayIkeListView();

        }

        private void InitAttribute(int index)
        {
            var attribute = CurrentFormController.CurrentForm.Elements[index] as AttributeElement;
            // The attribute becomes the current element, and SetViewAttribute picks its editor
            // view.
            _currentElementController.CurrentElement = attribute;
            SetViewAttribute(attribute);
        }



        /// <summary>
        /// For an unlicensed tool under auto-proceed, the first element sends the user home; any
        /// later one proceeds as after a capture.
        /// </summary>
        private void InitTask(int index)
        {
            var tool = CurrentFormController.CurrentForm.Elements[index] as Tool;
            if (tool.Unlicensed)
            {
                _viewHelper.ShowMessageBox("This feature has not been licensed on your " + Common.ProductName + ". Please goto " + Common.ProductSupportUrl + " to obtain a license.");
                if (UserSettings.AutoProceed && index == 0)
                {
                    ViewService.SetCurViewAsHomeView();
                    return;
                }
                if (UserSettings.AutoProceed && index > 0)
                {
                    ProceedAfterCollection();
                    return;
                }
                
                // Without auto-proceed the form is again the current element and the view stays as
                // it was.
                _currentElementController.CurrentElement = CurrentFormController.CurrentForm;
                return;
            }
            // The tool becomes the current element, so MeasurementComplete and Close can find it.
            _currentElementController.CurrentElement = tool;

            ViewService.SetCurViewAsCaptureView();
            // The measurement name is built from the form's save path, an Images folder, the tool
            // title and the serial number, with the literal ",DATE,_,TIME," text kept as it is;
            // the tool and the capture view get the same string.
            var imagePath = Common.GetSavePath(CurrentFormController.CurrentForm, UserSettings.JobName) + "Images\\" + tool.Title + "_" + Common.GetSerialNumber() + "_,DATE,_,TIME,";
            (_currentElementController.CurrentElement as Tool).MeasurementFileName = imagePath;
            (ViewService.CurrentView as CaptureView).ImagePath = imagePath;
            (ViewService.CurrentView as CaptureView).ShowCaptureView(tool, tool.Title);
        }

        /// <summary>
        /// Chooses an editor view by the attribute's runtime type, testing the types in the order
        /// written; a type matching no branch shows an error and leaves no current view.
        /// </summary>
        private void SetViewAttribute(AttributeElement attribute)
        {
            if (attribute is BooleanAttribute)
            {
                ViewService.SetCurViewAsBooleanListView();
                (ViewService.CurrentView as BooleanListView).BooleanAttribute = attribute as BooleanAttribute;
                return;
            }

            if (attribute is TextAttribute)
            {
                ViewService.SetCurViewAsTextView();
                (ViewService.CurrentView as TextView).Attribute = attribute as TextAttribute;
                return;
            }
            
            if (attribute is NumericAttribute)
            {
                ViewService.SetCurViewAsNumericView();
                (ViewService.CurrentView as NumericView).Attribute = attribute as NumericAttribute;
                return;
            }
            if (attribute is ListAttribute)
            {
                ViewService.SetCurViewAsListyListView(attribute as ListAttribute);
                return;
            }
            if (attribute is AudioAttribute)
            {
                // The Audio folder under the form's save path is created on first use, before the
                // view can record into it.
                var audioSaveLocation = Common.GetSavePath(CurrentFormController.CurrentForm, UserSettings.JobName) + "Audio\\";
                if (!Directory.Exists(audioSaveLocation))
                    Directory.CreateDirectory(audioSaveLocation);
                (attribute as AudioAttribute).SaveLocation = audioSaveLocation;
                ViewService.SetCurViewAsAudioView();
                (ViewService.CurrentView as AudioView).Attribute = attribute as AudioAttribute;
                return;
            }
            // Auto numbers have no editor; under auto-proceed the next row is opened until the
            // last row is reached.
            if (attribute is AutoNumberAttribute)
            {
                // The form becomes the current element again, so a redraw lists the form and not
                // the attribute.
                _currentElementController.CurrentElement = CurrentFormController.CurrentForm;
                if (UserSettings.AutoProceed)
                {
                    // If row 3 was clicked and the map has row 4, row 4 is clicked next. A run of
                    // auto-number rows is passed over by one recursive click each.
                    if (_uiToElementMap.ContainsKey(_indexController.UiListIndexClicked + 1))
                    {
                        ClickOnList(_indexController.UiListIndexClicked + 1);
                        return;
                    }
                    DisplayIkeListView();
                }
                return;
            }
            if (attribute is DateTimeAttribute)
            {
                ViewService.SetCurViewAsDateTimeView();
                (ViewService.CurrentView as DateTimeView).Attribute = attribute as DateTimeAttribute;
                return;
            }
            if (attribute is LinearReferenceAttribute)
            {
                var linearReferenceAttribute = attribute as LinearReferenceAttribute;
                ViewService.SetCurViewAsLinearReferenceView();
                // Choices are regenerated every time the view opens, before the attribute is
                // handed to it.
                linearReferenceAttribute.RegenerateChoices();
                (ViewService.CurrentView as LinearReferenceView).LinearReferenceAttribute = linearReferenceAttribute;
                return;
            }

            _viewHelper.ShowMessageBox("Unknown attribute type.");
            ViewService.SetCurViewAsNull();

        }




        /// <summary>
        /// Sends the stored fix and hagoQual to the current view, except to a capture view, which
        /// does not get this update.
        /// </summary>
        public void SetViewsGpsStatusIndicator()
        {
            if (!(ViewService.CurrentView is CaptureView))
            {
                ViewService.CurrentView.UpdateGpsInfo(GpsFixHelper.GpsFixFromString(_prevFix), _prevHagoQual);
            }
        }



        private void DeleteInternalFiles()
        {
            try
            {
                // Only files directly in the folder are deleted. A failing delete ends the
                // ForEach, the files after it stay, and the exception is swallowed.
                if (Directory.Exists("\\Program Files\\gardeNo\\Internal"))
                {
                    var fileArray = Directory.GetFiles("\\Program Files\\gardeNo\\Internal");
                    fileArray.ToList().ForEach(File.Delete);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Assumes the current element is the Tool set by InitTask; the measurement data is stored
        /// with the current form and job.
        /// </summary>
        internal void MeasurementComplete(string data)
        {
            ViewService.CacheCurView();
            (_currentElementController.CurrentElement as Tool).MeasurementComplete(data, CurrentFormController.CurrentForm, UserSettings.JobName);
            ViewService.SetCurViewAsGardeNoListView();
            ViewService.CurrentView.WindowState = FormWindowState.Maximized;
            // The form must be the current element again before the list is redrawn, so the title
            // and UpdateIndexes use the form.
            _currentElementController.CurrentElement = CurrentFormController.CurrentForm;
            ProceedAfterCollection();
            ViewService.ShowCurrentView();
        }


        public void ProceedAfterCollection()
        {
            // Auto-proceed never leaves a subform on its own; it also stops once the clicked index
            // is the list's last row.
            if (UserSettings.AutoProceed && (_uiToElementMap.ContainsKey(_indexController.UiListIndexClicked + 1) && !_subFormController.IsSubFormSelected()))
            {
                // For example, after row 2, if the map holds row 3 and no subform is open, row 3
                // is opened; otherwise the list is shown.
                ClickOnList(_indexController.UiListIndexClicked + 1);
                return;
            }
            DisplayIkeListView();
        }

        /// <summary>
        /// Rebuilds the list for the current element, which must not be null, since its title heads
        /// the view. The map is recreated first and then filled as rows are added, so old row
        /// numbers never survive a redraw.
        /// </summary>
        internal void DisplayIkeListView()
        {
            var gardeNoListView = GardeNoListView.Instance;
            ViewService.SetCurViewAsGardeNoListView();
            gardeNoListView.List.BeginUpdate();

            gardeNoListView.InitialiseGardeNoListView(_currentElementController.CurrentElement.Title);
            _uiToElementMap = new UiListToDataModelDictionary();
            
            // The feature header row is mapped as a form row, so clicking it opens nothing.
            int headerRowIndex = _subFormController.AddFeatureIndexUiRow(gardeNoListView, CurrentFormController.CurrentForm);
            _uiToElementMap.AddMappingForFeatureElementToUiListRow(headerRowIndex);

            AddUiElements(CurrentFormController.CurrentForm, gardeNoListView);

            
            gardeNoListView.List.EndUpdate();
            // Scroll and active row are restored after EndUpdate and before redraw resumes, so the
            // list appears already at its saved place.
            UpdateIndexes(gardeNoListView);
            gardeNoListView.List.ResumeRedraw();

        }

        private void UpdateIndexes(GardeNoListView gardeNoListView)
        {
            if (_currentElementController.CurrentElement is IkeForm)
            {
                if (_subFormController.IsSubFormSelected())
                {
                    // An unset active row (-1) inside a subform becomes the first row.
                    if (_indexController.SubFormScreenActiveRowIndex == -1)
                        _indexController.SubFormScreenActiveRowIndex = 0;

                    gardeNoListView.List.SetScrollPos(_indexController.SubFormScreenTopRowIndex, 0, _indexController.FormScreenTopRowOffset);
                    gardeNoListView.List.ActiveRowIndex = _indexController.SubFormScreenActiveRowIndex;

                }
                else
                {
                    gardeNoListView.List.SetScrollPos(_indexController.FormScreenTopRowIndex, 0, _indexController.FormScreenTopRowOffset);
                    gardeNoListView.List.ActiveRowIndex = _indexController.FormScreenActiveRowIndex;
                }
            }
            else
            {
                // When the current element is not a form, every saved position is reset to the top
                // with no active row, ready for the next form.
                _indexController.FormScreenTopRowIndex = 0;
                _indexController.FormScreenTopRowOffset = 0;
                _indexController.FormScreenActiveRowIndex = -1;
                _indexController.SubFormScreenTopRowIndex = 0;
                _indexController.SubFormScreenActiveRowIndex = -1;
            }
        }

        private void AddUiElements(IkeForm curIkeForm, GardeNoListView gardeNoListView)
        {
            // The map is filled by the view while it adds rows, so the row numbers match only what
            // is shown now.
            if (_subFormController.IsSubFormSelected())
            {
                gardeNoListView.AddUiElementsForSubform(curIkeForm, _subFormController.SelectedSubForm, _uiToElementMap);
            }
            else
            {
                gardeNoListView.AddUiElementsForTopLevel(curIkeForm, _uiToElementMap);
            }
        }

        public void PreviousButton()
        {
            ViewService.CacheCurView();
            // On the home view Previous opens the job view; on the job view it goes home; other
            // views are handled by DataController.
            if (ViewService.CurrentView is HomeView)
                AddJob();
            else if (ViewService.CurrentView is JobView)
                DisplayHomeView();
            else
                DataController.OnDataControllerPrevious();
            ViewService.ShowCurrentView();
        }

        /// <summary>
        /// Returns true without saving when the current element is not a form, so callers treat
        /// "nothing to save" as success.
        /// </summary>
        public bool TrySaveFormWithErrorMessageAndLog(string jobName)
        {
            var success = true;
            if (_currentElementController.CurrentElement is IkeForm)
            {
                success = CurrentFormController.CurrentForm.TrySaveUpdates(jobName);
            }
            if (!success)
            {
                _viewHelper.ShowMessageBox("Failed to save Feature.");
                _logger.Log("Failed to save Feature data");
            }

            return success;
        }


        public void Close()
        {
            bool confirmed = false;
            // An open tool only asks whether to discard and exit; nothing is saved.
            if (_currentElementController.CurrentElement is Tool)
            {
                confirmed = _viewHelper.ShowDiscardAndExit();
            } 
            else if (_currentElementController.CurrentElement is IkeForm && CurrentFormController.CurrentForm != null)
            {
                // Through short-circuiting, the save runs only after exit is confirmed, and a
                // failed save keeps the app open.
                if ( _viewHelper.ShowConfirmExitProduct() && TrySaveFormWithErrorMessageAndLog(UserSettings.JobName) )
                    confirmed = true;
            }
            else
            {
                confirmed = _viewHelper.ShowConfirmExitProduct();
            }
            if (confirmed)
            {
                Deinitialize();
                Application.Exit();
            }
        }

        public void AddJob()
        {
            ViewService.CacheCurView();
            ViewService.SetCurViewAsJobView();
            ViewService.ShowCurrentView();
        }

        /// <summary>
        /// The save result is ignored: the current element is cleared and home is shown even if
        /// saving failed.
        /// </summary>
        public void SaveCurFormAndReturnToHomeView()
        {
            TrySaveFormWithErrorMessageAndLog(UserSettings.JobName);
            _currentElementController.CurrentElement = null;
            DisplayHomeView();
        }

        public void DisplayMainFormFromSubform()
        {
            // Resets the subform positions, so the next subform opened starts at its top row.
            _indexController.SubFormScreenActiveRowIndex = -1;
            _indexController.SubFormScreenTopRowIndex = 0;
            _subFormController.ResetSubformSelection();
            DisplayIkeListView();
        }

        /// <summary>
        /// Reopens the last job and form with a new feature when both still exist in the
        /// repository; otherwise the home view is set. In both cases the view service is returned
        /// for the caller to show.
        /// </summary>
        public IViewService GetInitialView()
        {
            var lastFormName = UserSettings.FormName;
            var initialJobName = UserSettings.JobName;
            var initialJobForm = new JobFormId(new JobId(initialJobName), lastFormName);
            var nameOfJobs = _ikeDataRepository.GetJobs();

            // The form check compares a JobFormId built from the stored job and form names with
            // the repository's forms for that job.
            if (nameOfJobs.Contains(initialJobName) && _ikeDataRepository.GetFormsForJob(initialJobName).Contains(initialJobForm))
                StartNewFeature(lastFormName, initialJobName, false);
            else
                ViewService.SetCurViewAsHomeView();
            return ViewService;
        }
    }
}
