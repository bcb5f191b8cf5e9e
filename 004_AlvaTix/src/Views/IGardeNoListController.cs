namespace AlvaTix.Views
{
    /// <summary>
    /// Controller of the list view of one feature.
    /// </summary>
    public interface IGardeNoListController
    {
    }
}
