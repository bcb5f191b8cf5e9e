using System;

namespace AlvaTix.Views.Internal
{
  /// <summary>
  /// A wait-cursor scope: the cursor shows until Dispose.
  /// </summary>
  public interface IWaitCursor : IDisposable
  {
  }
}
