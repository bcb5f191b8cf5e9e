/*
 * Contract for holding the current element and resetting it back to the form.
 */
using AlvaTix.DomainObjects;

namespace AlvaTix.Controllers
{
    public interface ICurrentElementController
    {
        Element CurrentElement { get; set; }
        void ResetCurrentElementToForm();
    }
}
