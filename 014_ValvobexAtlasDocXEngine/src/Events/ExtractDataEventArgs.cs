using System;
using System.Collections.Generic;

namespace Valvobex.Atlas.DocXEngine.Events
{
  /// <summary>
  /// Event data for data extraction: current position, image count and the names of extracted
  /// files.
  /// </summary>
  public class ExtractDataEventArgs : EventArgs
  {
    internal ExtractDataEventArgs()
    {
    }

    internal ExtractDataEventArgs(int current, int images, List<string> extractedFileNames)
    {
      this.Current = current;
      this.Images = images;
      this.ExtractedFileNames = extractedFileNames;
    }

    public List<string> ExtractedFileNames { get; internal set; }

    public int Current { get; internal set; }

    public int Images { get; internal set; }

    /// <summary>
    /// No constructor shown sets this list, so it stays null unless assigned internally later.
    /// </summary>
    public List<string> FailedFileNames { get; internal set; }
  }
}
