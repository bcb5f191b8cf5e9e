/*
 * Builds an IkeForm from a file path, a location, a job and a form name.
 */
using AlvaTix.DomainObjects;

namespace AlvaTix.Data
{
    public interface IIkeFormFactory
    {
        IkeForm Build(string filePath, IkeFormLocation location, string job, string formName);
    }
}
