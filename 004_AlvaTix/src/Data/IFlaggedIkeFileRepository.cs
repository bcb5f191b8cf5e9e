/*
 * Saves and loads whether the user flagged an ike file, looked up either by path or by feature id.
 */
using AlvaTix.DomainObjects.Identifiers;

namespace AlvaTix.Data
{
    public interface IFlaggedIkeFileRepository
    {
        void WriteIsUserFlaggedToXEle(string ikeFilepath, bool isUserFlagged);
        bool LoadIsUserFlagged(string ikeFilePath);
        bool LoadIsUserFlagged(IFeatureId feature);
    }
}
