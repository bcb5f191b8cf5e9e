/*
 * Identifiers for a feature and a job form as file system items. A feature links its reference
 * form, cached form, job form, and short and long names, and it sorts against other features.
 */
using System;

namespace AlvaTix.DomainObjects.Identifiers
{
    public interface IFeatureId : IFileSystemConstruct, IComparable<IFeatureId>
    {
        IIkeFormIdentifier ReferenceForm { get; }
        IIkeFormIdentifier CachedForm { get; }
        IJobFormId JobForm { get; }
        String ShortName { get; }
        String LongName { get; }
    }

    public interface IJobFormId : IFileSystemConstruct, IEquatable<IJobFormId>
    {
        IJobId Job { get; }
    }
}
