using System;

namespace Counter8254.Utility
{
  /// <summary>
  /// Arguments for when text in information window change.
  /// </summary>
  public class InfoTextChangedEventArgs : EventArgs
  {
    // Fields/Properties
    /// <summary>
    /// This changes the text in the information window.
    /// </summary>
    public string InfoText { get; set; }
  }
}
