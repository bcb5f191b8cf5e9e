/*
 * A reused two-row list view lets the user answer a boolean attribute with Yes or No. Assigning
 * the attribute fills the list and preselects a row from the stored result, falling back to the
 * default value, and otherwise selects none. Row changes are turned back into Result through
 * SynchroniseResult, and IsDirty compares Result with the attribute's stored state.
 */
namespace AlvaTix.Views.AttributeViews
{
    using System;

    using AlvaTix.DomainObjects.Attributes;

    using Resco.Controls.AdvancedList;

    /// <summary>
    /// The boolean list view.
    /// </summary>
    public class BooleanListView : ListView
    {
        /// <summary>
        /// Created on first access to Instance and reused afterwards, so each new attribute must be
        /// assigned through the setter to reset the view.
        /// </summary>
        private static BooleanListView _instance;
        private BooleanAttribute _attribute;

        /// <summary>
        /// Gets Instance.
        /// </summary>
        public static BooleanListView Instance
        {
            get { return _instance ?? (_instance = new BooleanListView()); }
        }

        /// <summary>
        /// Gets Result.
        /// </summary>
        public bool? Result { get; private set; }

        /// <summary>
        /// Sets BooleanAttribute.
        /// </summary>
        public BooleanAttribute BooleanAttribute
        {
            set
            {
                // Any exception while populating is caught and ignored, so the setter itself never
                // throws.
                try
                {
                    _attribute = value;
                    _itemTitle.Text = _attribute.Title;

                    // Clearing first keeps repeated assignments from adding extra rows; the add
                    // order fixes Yes at index 0 and No at index 1, which the select helpers and
                    // SynchroniseResult depend on.
                    AttributeListClear();
                    advancedList1.DataRows.Add(new Row(1, 2, new[] { "Yes" }));
                    advancedList1.DataRows.Add(new Row(1, 2, new[] { "No" }));

                    if (value.Result == true)
                    {
                        SelectTrueRow();
                    }
                    else if (value.Result == false)
                    {
                        SelectFalseRow();
                    }
                    else
                    {
                        // Reached only when Result is null; for example, Result null with
                        // DefaultValue false selects row 1.
                        if (!value.DefaultValue.HasValue)
                        {
                            DeselectRow();
                        }
                        else
                        {
                            if (value.DefaultValue == true)
                            {
                                SelectTrueRow();
                            }
                            else if (value.DefaultValue == false)
                            {
                                SelectFalseRow();
                            }
                        }
                    }

                    SetOkEnabled();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>form is dirty if the responders answer does not equal the attribute stored value.</summary>
        /// <returns>True if dirty.</returns>
        protected override bool IsDirty()
        {
            // Stays dirty while the attribute is not Completed, even when Result matches the
            // stored value.
            return Result != _attribute.Result || !_attribute.Completed;
        }

        private void SelectFalseRow()
        {
            advancedList1.ActiveRowIndex = 1;
        }

        private void SelectTrueRow()
        {
            advancedList1.ActiveRowIndex = 0;
        }

        /// <summary>Updates the result with the data from the active row.</summary>
        /// <param name="activeRowIndex">The active row index.</param>
        protected override void SynchroniseResult(int activeRowIndex)
        {
            if (activeRowIndex == 0)
            {
                Result = true;
            }
            else if (activeRowIndex == 1)
            {
                Result = false;
            }
            else
            {
                // Any index other than 0 or 1 gives null.
                Result = null;
            }
        }
    }
}
