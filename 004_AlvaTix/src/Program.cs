/*
 * Starts the application under a single-instance lock, with a splash screen shown during startup.
 * A second instance only brings the running one to the foreground. Otherwise, message box settings
 * are applied and the license is checked; if the check passes, the repositories, views and
 * controllers are wired into one object graph and its initial view becomes the main form. The
 * splash closes before Application.Run starts the message loop. FinishTime is fixed once per run
 * when the type is first initialised.
 */
using System;
using System.Windows.Forms;
using AlvaTix.Controllers;
using AlvaTix.Data;
using AlvaTix.Views;
using CsEmbLicenseKeyManager;

namespace AlvaTix
{
    /// <summary>
    /// Application Entry point class
    /// </summary>
    static class Program
    {
        // Default folders.
        const string CUSTOM_FORMS_FOLDER_PATH = "\\My Documents\\BribeVo\\Forms\\";
        const string DEFAULT_FORMS_FOLDER_PATH = "\\Program Files\\gardeNo\\Defaults\\";

        /// <summary>
        /// This constant defines the number of hours we expect to be offline before processing, in addition to the restart
        /// </summary>
        /// <remarks>I picked 26 hours to be 24 hours (1 day) plus 2 hours based on midnight being prefered for uploading at 02:00. Obviously, it doesn't matter how
        /// late we are after midnight, just that we're online so ...</remarks>
        private const int RECOMMENDED_RESTART_PLUS_GET_INTO_WORK_TIMESPAN = 26;

        /// <summary>
        /// Local time 26 hours after the Program type is initialised; for example, a start at 09:00
        /// gives 11:00 the next day.
        /// </summary>
        public static readonly DateTime FinishTime;

        /// <summary>
        /// Static constructor to ensure the FinishTime is calculated once per run of the application ...
        /// </summary>
        static Program()
        {
            var now = DateTime.Now;
            FinishTime = now + new TimeSpan(RECOMMENDED_RESTART_PLUS_GET_INTO_WORK_TIMESPAN, 0, 0);
        }

        /// <summary>
        /// Application Entry point.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Stays null when another instance exists, when the license check fails or when setup
            // throws; in each case Application.Run is skipped.
            BaseView view = null;
            using (var applicationLock = new SingleApplicationInstanceLock())
            {
                // The splash screen is disposed at the end of this block, before the main view
                // runs.
                using (new SplashScreenForm())
                {
                    if (applicationLock.AlreadyExists)
                    {
                        // Another instance of this application 
                        applicationLock.SetExistingAsForeground();
                    }
                    else
                    {

                        // Any exception during setup is logged and shown, and Main then falls
                        // through with no view.
                        try
                        {
                            Common.SetMessageBoxSettings();

                            var licenseKeyManager = new CsEmbLicenseKeyManager.CsEmbLicenseKeyManager();
                            var viewHelper = new ViewHelper();
                            if (IsLicensed(licenseKeyManager, viewHelper))
                            {
                                view = InitialiseApplication(licenseKeyManager, viewHelper);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("Main crash", ex);
                            MessageBox.Show(ex.Message, "Fatal Application Error");
                        }
                    }
                }
                if (view != null)
                {
                    try
                    {
                        // Blocks until the view closes; the instance lock stays held until the
                        // outer using block ends.
                        Application.Run(view);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Fatal Application Error");
                    }
                }
            }
        }

        /// <summary>
        /// The same repository, view service, user settings and current-form controller instances
        /// are handed to several controllers, so those controllers share this state.
        /// </summary>
        private static BaseView InitialiseApplication(CsEmbLicenseKeyManager.CsEmbLicenseKeyManager licenseKeyManager, IViewHelper viewHelper)
        {
            FlaggedIkeFileRepository flaggedIkeFileRepository = new FlaggedIkeFileRepository();
            IIkeFormFactory ikeFormFactory = new IkeFormFactory();
            var ikeDataRepository = new IkeDataRepository(licenseKeyManager, CUSTOM_FORMS_FOLDER_PATH, DEFAULT_FORMS_FOLDER_PATH, ikeFormFactory, flaggedIkeFileRepository);
            GardeNoListView gardeNoListView = new GardeNoListView();
            var viewService = new ViewService(new FormSelectListView(ikeDataRepository), gardeNoListView, new HomeView(ikeDataRepository, viewHelper, flaggedIkeFileRepository));

            var userSettings = new UserSettings();
            var jobView = JobView.Instance;
            var jobController = new JobController(jobView, ikeDataRepository, userSettings, viewService);
            var currentFormController = new CurrentFormController();

            var gardeNoListController = new GardeNoListController(gardeNoListView, currentFormController);

            // Instance is assigned before GetInitialView runs on it.
            GardeNoController.Instance = new GardeNoController(ikeDataRepository, viewService, userSettings, viewHelper, new SystemPowerCallbacks(), new FileBasedLogger(),
                                                jobController, currentFormController, gardeNoListController);
            return GardeNoController.Instance.GetInitialView().CurrentView;
        }

        /// <summary>
        /// This method checks for license information and verifies an unused copy of the program has not expired.
        /// </summary>
        /// <returns>Boolean whether the program is licensed and may run</returns>
        private static bool IsLicensed(ILicenseKeyManager licenseKeyManager, IViewHelper viewHelper)
        {
            string result = "";
            // Starts true, so only the two denying branches stop the run; if an exception is
            // caught below, the value reached so far is returned, which is true unless a denying
            // branch had already set it to false.
            bool returnVal = true;

            try
            {
                // If no MaintenanceEnds key can be read, the user sees a soft-reset message and
                // the run is denied.
                if (licenseKeyManager.GetKey("MaintenanceEnds", ref result))
                {
                    if (licenseKeyManager.IsMaintainancePeriodExpired(result))
                    {
                        int runsLeft = licenseKeyManager.GetDemoRunsLeft(10);

                        // The count is decremented and stored before it is tested: a stored 3
                        // becomes 2 and the message reports 2 runs left, while a stored 1 becomes
                        // 0, is written back, and ends the run.
                        runsLeft--;
                        licenseKeyManager.SetDemoRunsLeft(runsLeft);

                        if (runsLeft > 0)
                        {
                            viewHelper.ShowSupportInfoMessage("Evaluation version.\n You have " + runsLeft.ToString()
                                                                + " runs left before this expires.\n");
                        }
                        else
                        {
                            viewHelper.ShowSupportInfoMessage("Evaluation version expired. Now closing " + Common.ProductName + ".\n");
                            returnVal = false;
                        }
                    }
                    else
                    {
                        // While maintenance is current, the run count is reset to 10, so a later
                        // expiry starts a fresh countdown.
                        licenseKeyManager.SetDemoRunsLeft(10);
                    }
                }
                else
                {
                    viewHelper.ShowSoftResetAndSupportMessage("Failed to retrieve license details.");
                    returnVal = false;
                }
            }
            catch
            {
            }

            return returnVal;
        }
    }
}
