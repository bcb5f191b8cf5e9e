/*
 * Holds the current form and raises events when a form becomes current or loses focus.
 */
using System;
using AlvaTix.DomainObjects;

namespace AlvaTix.Controllers
{
    public interface ICurrentFormController
    {
        IkeForm CurrentForm { get; set; }
        event Action<IkeForm> OnNewCurrentForm;
        event Action<IkeForm> OnCurrentFormOutOfFocus;
    }
}
