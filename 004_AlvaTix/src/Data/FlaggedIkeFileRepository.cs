using System.IO;
using AlvaTix.DomainObjects.Identifiers;

namespace AlvaTix.Data
{
    /// <summary>
    /// Keeps the user flag of a feature file on disk as an empty marker file beside it, named as
    /// the feature file plus ".flag". Every instance therefore sees the same state, and the flag
    /// can be written before the feature file itself.
    /// </summary>
    public class FlaggedIkeFileRepository : IFlaggedIkeFileRepository
    {
        private const string FLAG_FILE_EXT = ".flag";

        public void WriteIsUserFlaggedToXEle(string ikeFilepath, bool isUserFlagged)
        {
            var flagFilePath = ikeFilepath + FLAG_FILE_EXT;
            if (isUserFlagged)
            {
                // The feature's folder may not exist yet when a new feature is saved.
                Directory.CreateDirectory(Path.GetDirectoryName(flagFilePath));
                File.WriteAllText(flagFilePath, string.Empty);
            }
            else if (File.Exists(flagFilePath))
            {
                File.Delete(flagFilePath);
            }
        }

        public bool LoadIsUserFlagged(string ikeFilePath)
        {
            return File.Exists(ikeFilePath + FLAG_FILE_EXT);
        }

        public bool LoadIsUserFlagged(IFeatureId feature)
        {
            return LoadIsUserFlagged(feature.Path);
        }
    }
}
