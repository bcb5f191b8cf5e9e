/*
 * Declares the location kinds (local, target and two points) and a contract for attributes that
 * offer a list of values.
 */
using System.Collections.Generic;

namespace AlvaTix.DomainObjects.Attributes
{
    public enum LocationType
    {
        Local,
        Target,
        PointA,
        PointB
    }
    public interface IListAttribute
    {
        List<ListValue> List { get; }
    }
}
