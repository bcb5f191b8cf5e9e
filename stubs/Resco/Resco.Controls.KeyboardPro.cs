// Stand-in for the vendor toolkit's Resco.Controls.KeyboardPro namespace: the on-screen keyboard of a
// form. Here the machine's own keyboard does the typing, so this keyboard draws nothing; it keeps
// its settings and whether it is shown.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.KeyboardPro
{
    public enum GestureModeType
    {
        DoubleClick
    }

    public enum PanelPlacementType
    {
        Bottom
    }

    public class KeyboardPro : Component
    {
        public KeyboardPro(Form owner)
        {
            Owner = owner;
        }

        internal Form Owner { get; private set; }

        public bool Visible { get; set; }

        /// <summary>
        /// The name of the key layout to show.
        /// </summary>
        public string Layout { get; set; }

        public string Language { get; set; }

        public string Skin { get; set; }

        public Rectangle Bounds { get; set; }

        public GestureModeType GestureMode { get; set; }

        public PanelPlacementType PanelPlacement { get; set; }

        /// <summary>
        /// Each row pairs a key's symbol with the alternate symbol the key gives.
        /// </summary>
        internal string[,] OverriddenSymbols { get; private set; }

        public void OverrideSymbols(string[,] symbols)
        {
            OverriddenSymbols = symbols;
        }

        public void Show(bool visible)
        {
            Visible = visible;
        }
    }
}
