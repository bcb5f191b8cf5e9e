/*
 * Remembers scroll and selection positions for a form screen list and a subform screen list so a
 * Resco AdvancedList can be put back where it was; callers set the properties directly, capture a
 * list's position with the update methods, or reset the form screen to the top.
 */
using Resco.Controls.AdvancedList;

namespace AlvaTix.Controllers
{
    public sealed class IndexController : IIndexController
    {
        /// <summary>
        /// -1 means no row is active; only the form screen value is ever reset here, to 0 by
        /// EnsureListScrollsToTop.
        /// </summary>
        private int _formScreenActiveRowIndex = -1;
        private int _subFormScreenActiveRowIndex = -1;

        #region Implementation of IIndexController

        public int FormScreenActiveRowIndex
        {
            get { return _formScreenActiveRowIndex; }
            set { _formScreenActiveRowIndex = value; }
        }

        public int FormScreenTopRowIndex { get; set; }

        public int FormScreenTopRowOffset { get; set; }

        public int SubFormScreenActiveRowIndex
        {
            get { return _subFormScreenActiveRowIndex; }
            set { _subFormScreenActiveRowIndex = value; }
        }

        public int SubFormScreenTopRowIndex { get; set; }
        public int UiListIndexClicked { get; set; }

        public void EnsureListScrollsToTop()
        {
            UiListIndexClicked = 0;
            FormScreenActiveRowIndex = 0;
            FormScreenTopRowIndex = 0;
            FormScreenTopRowOffset = 0;
        }

        /// <summary>
        /// The active and top row go to the subform screen fields, but the offset goes to
        /// FormScreenTopRowOffset, the only offset field kept.
        /// </summary>
        public void UpdateIndexesForFormSelection(AdvancedList advancedList)
        {
            FormScreenTopRowOffset = advancedList.TopRowOffset;
            SubFormScreenActiveRowIndex = advancedList.ActiveRowIndex;
            SubFormScreenTopRowIndex = advancedList.TopRowIndex;
        }

        public void UpdateIndexesForSubformSelection(AdvancedList advancedList)
        {
            FormScreenTopRowOffset = advancedList.TopRowOffset;
            FormScreenActiveRowIndex = advancedList.ActiveRowIndex;
            FormScreenTopRowIndex = advancedList.TopRowIndex;
            FormScreenTopRowOffset = advancedList.TopRowOffset;
        }

        #endregion Implementation of IIndexController
    }
}
