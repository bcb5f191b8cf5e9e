/*
 * Common shape for items stored on disk: location, file name, name, extension and path. Job
 * identifiers add equality.
 */
using System;
using System.IO;

namespace AlvaTix.DomainObjects.Identifiers
{
    public interface IFileSystemConstruct
    {
        IkeFormLocation Location { get; }
        string Filename { get; }
        string Name { get; }
        string Extension { get; }
        string Path { get; }
    }

    public interface IJobId : IFileSystemConstruct, IEquatable<IJobId>
    {
    }
}
