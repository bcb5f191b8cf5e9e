/*
 * A job view that gives the entered job name and asks to confirm adding to a job.
 */
using System;

namespace AlvaTix.Views
{
    public interface IJobView
    {
        string ResultJobName { get; }
        Boolean AskConfirmAddToJob();
    }
}
