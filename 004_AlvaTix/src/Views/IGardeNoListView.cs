/*
 * The list view surface a controller needs: right-button clicks, activation and deactivation
 * events, and a way to show the user flag state.
 */
using System;
using Resco.Controls.AdvancedList;
using Resco.Controls.AdvancedTree;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views
{
    public interface IGardeNoListView
    {
        event Action OnRightButtonClick;
        void OnIsUserFlagged(bool isUserFlagged);
        event EventHandler Activated;
        event EventHandler Deactivate;
    }
}
