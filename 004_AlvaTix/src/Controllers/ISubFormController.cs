/*
 * Tracks which sub-form is selected, by name, and adds the matching header row to a list view.
 */
using AlvaTix.DomainObjects;
using AlvaTix.Views;

namespace AlvaTix.Controllers
{
    public interface ISubFormController
    {
        string SelectedSubForm { get; set; }
        void ResetSubformSelection();
        bool IsSubFormSelected();
        int AddFeatureIndexUiRow(GardeNoListView gardeNoListView, IkeForm currentForm);
    }
}
