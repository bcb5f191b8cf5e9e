/*
 * One candidate road segment: its end coordinates, segment id, attribute fields, SLK range and the
 * ratio of the nearest point along it, from which the linear reference is derived.
 */
using System.Collections.Generic;

namespace AlvaTix.LinearReference
{
    public class Line
    {
        public double Lat1 { get; set; }
        public double Lon1 { get; set; }
        public double Lat2 { get; set; }
        public double Lon2 { get; set; }
        public long SegmentId { get; set; }
        public List<Field> Fields { get; set; }
        public double StartSlk { get; set; }
        public double EndSlk { get; set; }
        public double LinearReference
        {
            // Interpolates within the SLK range. For example, StartSlk 10, EndSlk 12 and Ratio 0.4
            // give 10.8.
            get { return StartSlk + (Ratio * (EndSlk - StartSlk)); }
        }
        public int Radius { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public double Distance { get; set; }
        public double Ratio { get; set; }

        public string GetLinearReferenceResult()
        {
            return LinearReference.ToString("F3");
        }

        /// <summary>
        /// Lists only visible fields, and the text keeps a trailing delimiter.
        /// </summary>
        public string GetDisplayText(bool singleLine)
        {
            var delimiter = singleLine ? " " : "\n";
            var text = GetLinearReferenceResult() + "km" + delimiter;
            for (int i = 0; i < Fields.Count; i++)
                if (Fields[i].Visible)
                    text += Fields[i].Value + delimiter;
            return text;
        }

        /// <summary>
        /// True when every given field equals some field of this line. Extra fields on this line
        /// are ignored. An empty argument gives true, while a non-empty argument against an empty
        /// Fields gives false.
        /// </summary>
        public bool AreFieldsSame(List<Field> fields)
        {
            bool same = true;
            for (int j = 0; j < fields.Count; j++)
            {
                same = false;
                for (int i = 0; i < Fields.Count; i++)
                {
                    same = fields[j].Equals(Fields[i]);
                    if (same)
                        break;
                }
                if (!same)
                    break;
            }
            return same;
        }
    }
}
