/*
 * Contract for handling the job view's next button.
 */
namespace AlvaTix.Views
{
    public interface IJobController
  {
    void JobViewNextButton();
  }
}
