using Microsoft.WindowsMobile.Status;

namespace AlvaTix.Controllers
{
    /// <summary>
    /// Raises the callback when the battery strength or the battery state changes. The two
    /// notifiers are kept in fields, so they live as long as this object.
    /// </summary>
    public sealed class SystemPowerCallbacks : ISystemPowerCallbacks
    {
        private readonly SystemState _batteryStrength = new SystemState(SystemProperty.PowerBatteryStrength);
        private readonly SystemState _batteryState = new SystemState(SystemProperty.PowerBatteryState);

        public void RegisterExternalCallbacks(ChangeEventHandler callback)
        {
            _batteryStrength.Changed += callback;
            _batteryState.Changed += callback;
        }
    }
}
