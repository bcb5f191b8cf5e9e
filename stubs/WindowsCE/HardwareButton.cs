// Stand-in for Microsoft.WindowsCE.Forms (HardwareButton, HardwareKeys): the Pocket PC's programmable
// hardware buttons. This machine has none, so a button only keeps its key and the control it is
// associated with; the keys the machine's keyboard sends reach the active form as ordinary KeyDown
// and KeyUp events, which is how an associated button's key arrives on the device too.
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    /// <summary>
    /// The hardware keys the program claims. Each value is the key code the key sends, so a key
    /// can be compared with (Keys)HardwareKeys.X.
    /// </summary>
    public enum HardwareKeys
    {
        ApplicationKey1 = 0xC1,
        ApplicationKey4 = 0xC4
    }

    /// <summary>
    /// One hardware button, routed to the control it is associated with while it is associated.
    /// </summary>
    public class HardwareButton : Component
    {
        public HardwareKeys HardwareKey { get; set; }

        /// <summary>
        /// The control that receives the button's key; null releases the button.
        /// </summary>
        public Control AssociatedControl { get; set; }
    }
}
