/*
 * Shows the wait cursor from construction until Dispose, so it fits a using block.
 */
using System;

namespace AlvaTix.Views.Internal
{
  class WaitCursor : IWaitCursor, IDisposable
  {
    private readonly IViewHelper _viewHelper;

    public WaitCursor(IViewHelper viewHelper)
    {
      _viewHelper = viewHelper;
      _viewHelper.ShowWaitCursor(true);
    }

    public void Dispose()
    {
      _viewHelper.ShowWaitCursor(false);
    }
  }
}
