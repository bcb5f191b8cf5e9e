// Stand-in for the vendor toolkit's Resco.Drawing namespace (Alignment).
using System.Drawing;

namespace Resco.Drawing
{
    /// <summary>
    /// Where an element places its text; the values are those of ContentAlignment.
    /// </summary>
    public enum Alignment
    {
        MiddleLeft = ContentAlignment.MiddleLeft,
        MiddleCenter = ContentAlignment.MiddleCenter
    }
}
