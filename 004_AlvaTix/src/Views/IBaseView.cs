/*
 * Views raise an event naming which main bar button was clicked; the menu bar buttons are listed
 * separately.
 */
using System;

namespace AlvaTix.Views
{
    public interface IBaseView
    {
        event Action<MainBarButtons> MainBarClick;
    }

    public enum MainBarButtons
    {
        Left,
        Middle,
        Right
    }

    public enum MenuBarButtons
    {
        AutoProceed,
        GpsInfo,
        Settings,
        Quit
    }
}
