using System;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects;

namespace AlvaTix.Views
{
    /// <summary>
    /// Keeps the list view's flag indicator in step with whichever form is current while the view
    /// is active.
    /// </summary>
    public sealed class GardeNoListController : IGardeNoListController
    {
        private readonly IGardeNoListView _gardeNoListView;
        private readonly ICurrentFormController _gardeNoController;

        public GardeNoListController(IGardeNoListView gardeNoListView, ICurrentFormController gardeNoController)
        {
            _gardeNoListView = gardeNoListView;
            gardeNoListView.OnRightButtonClick += ToggleCurrentFormFlagged;
            gardeNoListView.Activated += OnActivation;
            gardeNoListView.Deactivate += OnFormDeactivate;
            _gardeNoController = gardeNoController;
        }

        private void ToggleCurrentFormFlagged()
        {
            _gardeNoController.CurrentForm.ToggleIsUserFlagged();
        }

        /// <summary>
        /// Shows the current flag state first, then follows later form switches only while the view
        /// is active.
        /// </summary>
        private void OnActivation(object sender, EventArgs e)
        {
            OnFormIsRelevant(_gardeNoController.CurrentForm);
            _gardeNoController.OnNewCurrentForm += OnFormIsRelevant;
            _gardeNoController.OnCurrentFormOutOfFocus += OnCurrentFormNotRelevant;
        }
        
        private void OnFormIsRelevant(IkeForm currentForm)
        {
            currentForm.OnIsUserFlagged += _gardeNoListView.OnIsUserFlagged;
            _gardeNoListView.OnIsUserFlagged(currentForm.IsUserFlagged);
        }

        /// <summary>
        /// Unhooks from the current form and clears the indicator so an inactive view holds no live
        /// subscription.
        /// </summary>
        private void OnFormDeactivate(object sender, EventArgs e)
        {
            _gardeNoController.OnNewCurrentForm -= OnFormIsRelevant;
            OnCurrentFormNotRelevant(_gardeNoController.CurrentForm);
            _gardeNoController.OnCurrentFormOutOfFocus -= OnCurrentFormNotRelevant;
        }

        /// <summary>
        /// Detaches the old form's flag event before the next form attaches, so the view shows one
        /// form's state.
        /// </summary>
        private void OnCurrentFormNotRelevant(IkeForm currentForm)
        {
            currentForm.OnIsUserFlagged -= _gardeNoListView.OnIsUserFlagged;
            _gardeNoListView.OnIsUserFlagged(false);
        }
    }
}
