/*
 * Wraps one counter of a board by its board and module index, and passes configure, read and reset
 * calls to the driver, which returns a status code for each. At construction it works out the
 * largest count value from the counter width and keeps the clock sources the module reports in its
 * bitmask.
 */
using System.Collections.Generic;
using PELRERIO.Devices.Boards;

namespace Counter8254.CYNOTEC
{
  /// <summary>
  /// Each counter module.
  /// </summary>
  public class CounterModule
  {
    private readonly uint _boardIndex;
    public List<uint> ClockSourceValues { get; } = new List<uint>(); // Content of the clock source radiobuttons.

    public CounterModule(uint boardIndex, uint moduleIndex, uint widthBits, uint clockSources)
    {
      _boardIndex = boardIndex;
      ModuleIndex = moduleIndex;

      // The shift is done in long so a width of 32 gives 4294967295 without overflow; width 16
      // gives 65535.
      CounterMaxValue = (uint)((1L << (int)widthBits) - 1L);

      SetClockSourceValues(clockSources);
    }

    public uint ModuleIndex { get; }

    public uint CounterMaxValue { get; }

    public uint Config(uint clockSource, uint counterMode, uint counterStartValue)
    {
      return AdqDriver.adqCNTRConfig(_boardIndex, ModuleIndex, clockSource, counterMode, counterStartValue);
    }

    public uint ReadSingle(out uint value)
    {
      return AdqDriver.adqReadSingle(_boardIndex, ModuleIndex, out value);
    }

    public uint Reset()
    {
      return AdqDriver.adqResetModule(_boardIndex, ModuleIndex);
    }

    #region private methods
    /// <summary>
    /// Only the external and the internal 10 MHz sources are checked, in that order, so the list
    /// follows that order.
    /// </summary>
    private void SetClockSourceValues(uint clockSources)
    {
      AddClockSourceValue(clockSources, AdqConstants.ADQ_CNTR_CLOCK_SOURCE_EXTERNAL);
      AddClockSourceValue(clockSources, AdqConstants.ADQ_CNTR_CLOCK_SOURCE_INTERNAL_10_MHZ);
    }

    private void AddClockSourceValue(uint clockSources, uint clockSourceConstant)
    {
      // A source is kept only when all of its bits are set in the module's mask.
      if ((clockSources & clockSourceConstant) == clockSourceConstant)
      {
        ClockSourceValues.Add(clockSourceConstant);
      }
    }
    #endregion
  }
}
