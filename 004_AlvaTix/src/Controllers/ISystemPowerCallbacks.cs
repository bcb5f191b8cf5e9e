/*
 * Lets callers register a Windows Mobile status change handler.
 */
namespace AlvaTix.Controllers
{
    public interface ISystemPowerCallbacks
    {
        void RegisterExternalCallbacks(Microsoft.WindowsMobile.Status.ChangeEventHandler callback);
    }
}
