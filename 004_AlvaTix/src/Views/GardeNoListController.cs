/*
 * Keeps the list view's flag indicator in step with the current form's user flag while the view is
 * active. On activation it shows the current form's flag and follows changes of form. On
 * deactivation it unsubscribes and clears the indicator. The view's right button toggles the
 * current form's flag.
 */
using System;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects;

namespace AlvaTix.Views
{
    public sealed class GardeNoListController : IGardeNoListController
    {
        private readonly IGardeNoListView _gardeNoListView;
        private readonly ICurrentFormController _currentFormController;

        public GardeNoListController(IGardeNoListView gardeNoListView, ICurrentFormController currentFormController)
        {
            _gardeNoListView = gardeNoListView;
            gardeNoListView.OnRightButtonClick += ToggleCurrentFormFlagged;
            gardeNoListView.Activated += OnActivation;
            gardeNoListView.Deactivate += OnFormDeactivate;
            _currentFormController = currentFormController;
        }

        private void ToggleCurrentFormFlagged()
        {
            _currentFormController.CurrentForm.ToggleIsUserFlagged();
        }

        private void OnActivation(object sender, EventArgs e)
        {
            // The current form is handled directly because OnNewCurrentForm fires only for later
            // changes.
            OnFormIsRelevant(_currentFormController.CurrentForm);
            _currentFormController.OnNewCurrentForm += OnFormIsRelevant;
            _currentFormController.OnCurrentFormOutOfFocus += OnCurrentFormNotRelevant;
        }
        
        private void OnFormIsRelevant(IkeForm currentForm)
        {
            // Subscribing before pushing the current value makes the indicator correct at once and
            // keeps it updated afterwards.
            currentForm.OnIsUserFlagged += _gardeNoListView.OnIsUserFlagged;
            _gardeNoListView.OnIsUserFlagged(currentForm.IsUserFlagged);
        }

        private void OnFormDeactivate(object sender, EventArgs e)
        {
            // This reverses activation: stop following new forms, detach from the current form and
            // clear the indicator, then stop listening for focus loss.
            _currentFormController.OnNewCurrentForm -= OnFormIsRelevant;
            OnCurrentFormNotRelevant(_currentFormController.CurrentForm);
            _currentFormController.OnCurrentFormOutOfFocus -= OnCurrentFormNotRelevant;
        }

        private void OnCurrentFormNotRelevant(IkeForm currentForm)
        {
            currentForm.OnIsUserFlagged -= _gardeNoListView.OnIsUserFlagged;
            _gardeNoListView.OnIsUserFlagged(false);
        }
    }
}
