/*
 * Keeps the selected sub-form name, where an empty string means none is selected, and uses it to
 * decide which header row a list view gets.
 */
using System;
using AlvaTix.DomainObjects;

namespace AlvaTix.Controllers
{
    public sealed class SubFormController : ISubFormController
    {
        string _selectedSubForm = String.Empty;

        public string SelectedSubForm
        {
            get { return _selectedSubForm; }
            set { _selectedSubForm = value; }
        }

        public void ResetSubformSelection()
        {
            SelectedSubForm = String.Empty;
        }

        public bool IsSubFormSelected()
        {
            return SelectedSubForm != String.Empty;
        }

        public int AddFeatureIndexUiRow(Views.GardeNoListView gardeNoListView, IkeForm currentForm)
        {
            // With no sub-form selected, the row is the feature header for the current form;
            // otherwise it is a header named after the sub-form. The list view's returned value is
            // passed straight back.
            if (!IsSubFormSelected())
            {
                return gardeNoListView.AddFeatureHeaderRow(currentForm);
            }
            return gardeNoListView.AddSubformHeaderRow(SelectedSubForm);
        }

    }
}
