/*
 * Holds one current form and tells subscribers when it changes: assigning CurrentForm first raises
 * the out-of-focus event with the old form, then stores the new form and raises the new-current
 * event with it. Subscribing and unsubscribing lock on the instance, so the two handler lists
 * change one caller at a time.
 */
using System;
using System.Runtime.CompilerServices;
using AlvaTix.DomainObjects;

namespace AlvaTix.Controllers
{
  public sealed class CurrentFormController : ICurrentFormController
  {

    private IkeForm _currentForm;
    private Action<IkeForm> _OnNewCurrentForm, _OnCurrentFormOutOfFocus;

    public event Action<IkeForm> OnNewCurrentForm
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        _OnNewCurrentForm += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        _OnNewCurrentForm -= value;
      }
    }
    public event Action<IkeForm> OnCurrentFormOutOfFocus
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        _OnCurrentFormOutOfFocus += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        _OnCurrentFormOutOfFocus -= value;
      }
    }

    public IkeForm CurrentForm
    {
      get
      {
        return _currentForm;
      }
      set
      {
        // On the first assignment _currentForm is still null, so out-of-focus handlers get null.
        // Assigning the same form again still raises both events, since no comparison is made.
        if (_OnCurrentFormOutOfFocus != null)
        {
          _OnCurrentFormOutOfFocus(_currentForm);
        }
        _currentForm = value;
        if (_OnNewCurrentForm != null)
        {
          _OnNewCurrentForm(_currentForm);
        }
      }
    }

  }
}
