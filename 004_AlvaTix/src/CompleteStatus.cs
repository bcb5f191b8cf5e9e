/*
 * Lists the completion states an item can report, from complete to partial.
 */
namespace AlvaTix
{
    public enum CompleteStatus
    {
        Complete,
        Incomplete,
        Mandatory,
        Locked,
        Inactive,
        Partial
    }
}
