/*
 * Identifies a form by its title and by whether it sits in the root or default location.
 */
namespace AlvaTix.DomainObjects
{
    public interface IIkeFormIdentifier
    {
        string Title { get; }
        IkeFormLocation Location { get; }
    }
    public enum IkeFormLocation
    {
        Root,
        Default
    }
}
