/*
 * Contract for the row indexes and offsets that track the active and top rows on the form and
 * sub-form screens, plus the list index last clicked.
 */
namespace AlvaTix.Controllers
{
    public interface IIndexController
    {
        int FormScreenActiveRowIndex { get; set; }
        int FormScreenTopRowIndex { get; set; }
        int FormScreenTopRowOffset { get; set; }
        int SubFormScreenActiveRowIndex { get; set; }
        int SubFormScreenTopRowIndex { get; set; }
        int UiListIndexClicked { get; set; }
        void EnsureListScrollsToTop();
    }
}
