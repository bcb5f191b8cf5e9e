/*
 * View for a list attribute. SetList fills the advanced list with one row per ListValue and leaves
 * no row active. Each change of active row raises NewSelection with the chosen ListValue, or null.
 * SynchroniseResult stores the chosen value's path in Result, or an empty string when nothing is
 * chosen.
 */
using System;
using System.Collections.Generic;
using AlvaTix.Controllers;
using AlvaTix.DomainObjects;
using AlvaTix.DomainObjects.Attributes;
using Resco.Controls.AdvancedList;

namespace AlvaTix.Views.AttributeViews
{
    /// <summary>
    /// The View portion of the MVP View for a ListyAttribute
    /// </summary>
    public class ListyListView : ListView, IListyListView
    {
        /// <summary>
        /// Raised with null when the active index is at or below UNSELECTED_ROW_INDEX.
        /// </summary>
        public event Action<ListValue> NewSelection;

        public ListyListView()
        {
            advancedList1.ActiveRowChanged += OnNewRowSelection;
        }

        private void OnNewRowSelection( object sender, EventArgs eventArgs )
        {
            var list = (AdvancedList) sender;

            ListValue listValue = GetSelection(list);

            if (null != NewSelection)
            {
                NewSelection( listValue );
            }
        }

        /// <summary>
        /// Takes the index from the given list but reads the row from advancedList1.
        /// </summary>
        private ListValue GetSelection( AdvancedList list )
        {
            return list.ActiveRowIndex <= UNSELECTED_ROW_INDEX
                       ? null
                       : ((ListValueRow) advancedList1.DataRows[list.ActiveRowIndex]).Value;
        }

        public string Result { get; set; }

        public string Title
        {
            set { _itemTitle.Text = value; }
        }

        public void SetList( IEnumerable<ListValue> values )
        {
            advancedList1.DataRows.Clear();

            foreach (ListValue lv in values)
            {
                advancedList1.DataRows.Add( new ListValueRow( lv ) );
            }

            // After a refill no row is active, so the selection reads as null until the user picks
            // one.
            advancedList1.ActiveRowIndex = UNSELECTED_ROW_INDEX;
        }

        public bool CanSave
        {
            set { _itemRight.Enabled = value; }
        }

        /// <summary>
        /// Reports a change unconditionally, whatever the selection.
        /// </summary>
        protected override bool IsDirty()
        {
            return true;
        }

        protected override void SynchroniseResult( int activeRowIndex )
        {
            ListValue selected = GetSelection(advancedList1);
            Result = selected != null
                         ? selected.GetPath()
                         : String.Empty;
        }
    }

    /// <summary>
    /// Row that shows value.Value while keeping the ListValue itself, so GetSelection can return it
    /// from the active row.
    /// </summary>
    internal class ListValueRow : Row
    {
        public readonly ListValue Value;

        public ListValueRow( ListValue value )
            : base( 1, 2, new[] {value.Value} )
        {
            Value = value;
        }
    }
}
