/*
 * Base for controllers that link a view to an attribute. The constructor subscribes to the view's
 * main bar clicks. When the Right button is pressed, the Result that a subclass has set is copied
 * into the attribute. Any other button leaves the attribute unchanged.
 */
using System.Windows.Forms;
using AlvaTix.Data;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views.AttributeViews
{
    public abstract class AAttributeController<TAttribute, TAttributeView, TResult>
        where TAttribute : UpdatableAttribute<TResult>
        where TAttributeView : class, IAAttributeView
    {
        protected AAttributeController(TAttributeView view, TAttribute attribute)
        {
            View = view;
            Attribute = attribute;
            View.MainBarClick += OnMainBarClick;
        }

        void OnMainBarClick(MainBarButtons button)
        {
            switch (button)
            {
                case MainBarButtons.Right:
                    Attribute.Result = Result;
                    break;
            }
        }

        /// <summary>
        /// A value set by a subclass is written to Attribute only when Right is clicked, not when
        /// it is assigned.
        /// </summary>
        public TResult Result { get; protected set; }

        protected readonly TAttributeView View;
        protected readonly TAttribute Attribute;
    }
}
