/*
 * A combo box entry that keeps the clock source value and shows its name. The name is looked up
 * once at construction, and ToString returns it for display.
 */
namespace Counter8254.Utility
{
  /// <summary>
  /// Items for combo boxes containing the Clock Source value names.
  /// </summary>
  public class ClockSourceComboBoxItem
  {
    private readonly string _clockSourceName;
    public uint ClockSourceValue { get; }

    /// <summary>
    /// Items for Clock source combo boxes.
    /// </summary>
    /// <param name="clockSource">Clock source value as uint.</param>
    public ClockSourceComboBoxItem(uint clockSource)
    {
      ClockSourceValue = clockSource;
      _clockSourceName = AdqCommon.GetCounterClockSourceName(clockSource);
    }

    public override string ToString()
    {
      return _clockSourceName;
    }
  }
}
