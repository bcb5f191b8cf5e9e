using System.IO;
using System.Text.RegularExpressions;

namespace AlvaTix.DomainObjects.Identifiers
{
    public class FeatureId : IFeatureId
    {
        public IkeFormLocation Location { get { return default(IkeFormLocation); } }
        public string Filename { get { return Name + Extension; } }
        public string Name { get; private set; }
        public string Extension { get { return ".ike"; } }
        /// <summary>
        /// The file sits directly inside the job form folder, named Name plus ".ike".
        /// </summary>
        public string Path { get { return System.IO.Path.Combine(JobForm.Path, Filename); } }
        public IIkeFormIdentifier ReferenceForm { get; private set; }
        public IIkeFormIdentifier CachedForm { get { return null; } }
        public IJobFormId JobForm { get; private set; }
        public string ShortName
        {
            get
            {
                // Takes the part of Name after the job form name, an underscore, the shortest run
                // of text and the next underscore, e.g. "J1_x_pole" gives "pole" when the job form
                // is "J1". With no match the result is empty. The job form name is matched
                // literally.
                Regex r = new Regex("^" + Regex.Escape(JobForm.Name) + "_.*?_(?<shortName>.*$)");
                Match m = r.Match(Name);
                return m.Groups["shortName"].Value;
            }
        }
        public string LongName { get { return null; } }

        public FeatureId(IJobFormId id, string name)
        {
            Name = name;
            JobForm = id;
        }

        /// <summary>
        /// Ordinal order by Name only.
        /// </summary>
        public int CompareTo(IFeatureId other)
        {
            return string.CompareOrdinal(Name, other.Name);
        }
    }
}
