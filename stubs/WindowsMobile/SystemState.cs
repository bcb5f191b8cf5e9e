// Stand-in for Microsoft.WindowsMobile.Status (SystemState and its battery types): the device's
// power state. Here it reports this machine's battery as Linux shows it under
// /sys/class/power_supply; a machine without a battery runs on mains and reports a full battery
// that is not present.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Microsoft.WindowsMobile.Status
{
    /// <summary>
    /// The battery charge in five steps.
    /// </summary>
    public enum BatteryLevel
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh
    }

    /// <summary>
    /// The battery's state; the flags combine.
    /// </summary>
    [Flags]
    public enum BatteryState
    {
        Normal = 0,
        NotPresent = 1,
        Charging = 2
    }

    /// <summary>
    /// The system properties a SystemState instance watches.
    /// </summary>
    public enum SystemProperty
    {
        PowerBatteryStrength,
        PowerBatteryState
    }

    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    /// <summary>
    /// Reads the power state, and an instance raises Changed when its property changes.
    /// </summary>
    public sealed class SystemState : IDisposable
    {
        private const string PowerSupplyFolder = "/sys/class/power_supply";
        private const int PollMilliseconds = 5000;

        private readonly SystemProperty _property;
        private readonly SynchronizationContext _context;
        private readonly Timer _timer;
        private object _value;

        /// <summary>
        /// Watches one property; Changed is raised on the creating thread's context when it has one.
        /// </summary>
        public SystemState(SystemProperty property)
        {
            _property = property;
            _context = SynchronizationContext.Current;
            _value = Read(property);
            _timer = new Timer(Poll, null, PollMilliseconds, PollMilliseconds);
        }

        public event ChangeEventHandler Changed;

        public static BatteryLevel PowerBatteryStrength
        {
            get
            {
                var battery = FindBattery();
                var percent = battery == null ? 100 : ReadPercent(battery);
                if (percent <= 20) return BatteryLevel.VeryLow;
                if (percent <= 40) return BatteryLevel.Low;
                if (percent <= 60) return BatteryLevel.Medium;
                if (percent <= 80) return BatteryLevel.High;
                return BatteryLevel.VeryHigh;
            }
        }

        public static BatteryState PowerBatteryState
        {
            get
            {
                var battery = FindBattery();
                if (battery == null)
                {
                    return BatteryState.NotPresent;
                }
                return ReadText(battery, "status") == "Charging" ? BatteryState.Charging : BatteryState.Normal;
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        private void Poll(object state)
        {
            var value = Read(_property);
            if (Equals(value, _value))
            {
                return;
            }
            _value = value;
            SendOrPostCallback raise = delegate
            {
                var handler = Changed;
                if (handler != null)
                {
                    handler(this, new ChangeEventArgs(value));
                }
            };
            if (_context != null)
            {
                _context.Post(raise, null);
            }
            else
            {
                raise(null);
            }
        }

        private static object Read(SystemProperty property)
        {
            return property == SystemProperty.PowerBatteryStrength ? PowerBatteryStrength : PowerBatteryState;
        }

        private static string FindBattery()
        {
            if (!Directory.Exists(PowerSupplyFolder))
            {
                return null;
            }
            return Directory.GetDirectories(PowerSupplyFolder)
                .OrderBy(folder => folder, StringComparer.Ordinal)
                .FirstOrDefault(folder => ReadText(folder, "type") == "Battery" && ReadText(folder, "present") != "0");
        }

        private static int ReadPercent(string battery)
        {
            int percent;
            return int.TryParse(ReadText(battery, "capacity"), out percent) ? percent : 100;
        }

        private static string ReadText(string folder, string name)
        {
            try
            {
                return File.ReadAllText(Path.Combine(folder, name)).Trim();
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
