using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views.AttributeViews
{
    /// <summary>
    /// The Presenter of the MVP View for a ListyAttribute: shows the attribute's list, drills into
    /// the children of a chosen value, and takes a value without children as the result.
    /// </summary>
    public class ListyListController : AAttributeController<ListAttribute, IListyListView, string>
    {
        /// <summary>
        /// The view's NewSelection event keeps this controller alive as long as the view.
        /// </summary>
        public ListyListController(IListyListView view, ListAttribute attribute)
            : base(view, attribute)
        {
            View.Title = attribute.Title;
            View.CanSave = false;
            View.NewSelection += OnNewSelection;
            View.SetList(attribute.List);
        }

        private void OnNewSelection(ListValue value)
        {
            if (value != null && value.HasChildren())
            {
                // The list is replaced by the children; the selection it clears comes back here
                // as null.
                View.SetList(value.Children);
                return;
            }

            Result = value != null ? value.GetPath() : null;
            View.Result = Result;
            View.CanSave = value != null;
        }
    }
}
