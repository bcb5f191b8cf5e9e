/*
 * Base for folder-like file-system items: the filename is just the name and the extension is
 * empty, while subclasses supply location, name and path.
 */
namespace AlvaTix.DomainObjects.Identifiers
{
    public abstract class AFolderBasedFileSystemConstruct : IFileSystemConstruct
    {
        public abstract IkeFormLocation Location { get; protected set; }
        public abstract string Name { get; protected set; }
        public abstract string Path { get; }
        public string Filename { get { return Name; } }
        public string Extension { get { return string.Empty; } }
    }
}
