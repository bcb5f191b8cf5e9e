using AlvaTix.DomainObjects;

namespace AlvaTix.Controllers
{
    /// <summary>
    /// Controller which holds reference to the element which the user is currently interacting with.
    /// </summary>
    public sealed class CurrentElementController : ICurrentElementController
    {
        readonly ICurrentFormController _formController;

        public CurrentElementController(Element currentElement, ICurrentFormController formController)
        {
            CurrentElement = currentElement;
            _formController = formController;
        }

        #region Implementation of ICurrentElementController

        public Element CurrentElement { get; set; }

        public void ResetCurrentElementToForm()
        {
            // The form controller's current form is read at the moment of the call, not when this
            // controller was constructed.
            CurrentElement = _formController.CurrentForm;
        }

        #endregion
    }
}
