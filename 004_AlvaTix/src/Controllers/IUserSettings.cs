/*
 * Holds the job and form names and an auto-proceed flag that callers can only toggle.
 */
using System;

namespace AlvaTix.Controllers
{
    public interface IUserSettings
    {
        bool AutoProceed { get; }
        String JobName { get; set; }
        String FormName { get; set; }
        void ToggleAutoProceed();
    }
}
