using System;

namespace Valvobex.Atlas.DocXEngine.Events
{
  /// <summary>
  /// Carries no data; only signals that progress was made.
  /// </summary>
  public class ProgressedEventArgs : EventArgs
  {
    public ProgressedEventArgs()
    {
    }
  }
}
