/*
 * A named buffer radius in meters whose equality and hash both come from its "Name: MeterRadius"
 * text, so two presets are equal exactly when that text matches.
 */
namespace AlvaTix.LinearReference
{
    public class BufferPresetSize
    {
        public BufferPresetSize(string name, int meterRadius)
        {
            Name = name;
            MeterRadius = meterRadius;
        }

        public BufferPresetSize()
        {
            Name = "";
            MeterRadius = 0;
        }

        public string Name { get; set; }
        public int MeterRadius { get; set; }

        public override int GetHashCode()
        {
            // The hash uses the same text as Equals, and it changes if Name or MeterRadius
            // changes. A preset held as a dictionary key or set member must therefore not be
            // modified.
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var equals = false;
            var target = obj as BufferPresetSize;
            if (target != null)
            {
                equals = ToString() == target.ToString();
            }
            else
            {
                equals = false;
            }
            return equals;
        }

        public override string ToString()
        {
            // For example, ("Small", 50) gives "Small: 50".
            return Name + @": " + MeterRadius;
        }
    }
}
