/*
 * Identifiers for a job and for a form within a job, each mapped to a folder. A job's path is the
 * data folder plus its file name. A job form's path nests under its job's path and ends in an ike
 * subfolder. Equality compares names, and for job forms it compares the job too.
 */
using System;
using System.IO;
using AlvaTix.DomainObjects;

namespace AlvaTix.DomainObjects.Identifiers
{
    public class JobId : AFolderBasedFileSystemConstruct, IJobId
    {
        public override IkeFormLocation Location { get; protected set; }
        public sealed override string Name { get; protected set; }
        public override string Path
        {
            get { return System.IO.Path.Combine(Common.GetDataFolder(), Filename); }
        }

        public JobId(string name)
        {
            Name = name;
        }

        public bool Equals(IJobId other)
        {
            // String.Equals compares ordinally and case-sensitively, and a null other throws.
            return Name.Equals(other.Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class JobFormId : AFolderBasedFileSystemConstruct, IJobFormId
    {
        public override IkeFormLocation Location { get; protected set; }
        public sealed override string Name { get; protected set; }
        public override string Path
        {
            get
            {
                // Example: job path P and file name F give P\F\ike.
                var jobPath = System.IO.Path.Combine(Job.Path, Filename);
                return System.IO.Path.Combine(jobPath, "ike");
            }
        }
        public IJobId Job {get;private set;}
        public JobFormId(IJobId job, string name)
        {
            // A null job is rejected here because Path, Equals and ToString all dereference Job.
            if (job == null)
                throw new ArgumentNullException("Job");
            Job = job;
            Name = name;
        }

        public bool Equals(IJobFormId other)
        {
            return Job.Equals(other.Job) && Name.Equals(other.Name);
        }

        public override string ToString()
        {
            return Job + ":" + Name;
        }
    }
}
