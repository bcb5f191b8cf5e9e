// Stand-in for Microsoft.WindowsCE.Forms (HardwareButton, HardwareKeys): the Pocket PC's programmable
// hardware buttons. This machine has none, so each button is one key of the machine's keyboard
// (F1 for ApplicationKey1, F4 for ApplicationKey4). While a button is associated with a control,
// that key pressed in the control's form reaches the control as KeyDown and KeyUp with the
// button's key code, which is how an associated button's key arrives on the device; every other
// key reaches the active form as an ordinary key event.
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
    public class HardwareButton : Component, IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private Control _associatedControl;

        public HardwareKeys HardwareKey { get; set; }

        /// <summary>
        /// The control that receives the button's key; null releases the button.
        /// </summary>
        public Control AssociatedControl
        {
            get { return _associatedControl; }
            set
            {
                if (_associatedControl == null && value != null)
                    Application.AddMessageFilter(this);
                else if (_associatedControl != null && value == null)
                    Application.RemoveMessageFilter(this);
                _associatedControl = value;
            }
        }

        /// <summary>The keyboard key that stands for the button here.</summary>
        private Keys KeyboardKey
        {
            get { return HardwareKey == HardwareKeys.ApplicationKey1 ? Keys.F1 : Keys.F4; }
        }

        /// <summary>
        /// Takes the button's keyboard key when it is pressed in the associated control's form and
        /// hands the control the button's key code instead.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if ((m.Msg != WM_KEYDOWN && m.Msg != WM_KEYUP) || (Keys)(int)m.WParam != KeyboardKey)
                return false;
            var target = Control.FromChildHandle(m.HWnd);
            if (target == null || target.FindForm() != _associatedControl.FindForm())
                return false;
            var key = Message.Create(_associatedControl.Handle, m.Msg, (System.IntPtr)HardwareKey, m.LParam);
            _associatedControl.WindowTarget.OnMessage(ref key);
            return true;
        }
    }
}
