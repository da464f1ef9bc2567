/*
 * Shared constants and lookups for the driver. They cover the status used for a closed driver, the
 * six 8254 counter modes, display names for clock source values, and pulling the model name out of
 * a board name. Clock source names fall back to hex, so an unknown value still shows.
 */
using System.Collections.Generic;
using PELRERIO.Devices.Boards;

namespace Counter8254.Utility
{
  /// <summary>
  /// Class containing some common static data.
  /// </summary>
  public static class AdqCommon
  {
    /// <summary>
    /// ModuleLocator keeps this as its driver status until the open succeeds.
    /// </summary>
    public const uint NotOpen = 0x80000005;

    // Counter modes ADQ_COUNTER_MODE
    public static readonly uint[] Counter8254Modes = {
      AdqConstants.ADQ_CNTR_8254_MODE_0,
      AdqConstants.ADQ_CNTR_8254_MODE_1,
      AdqConstants.ADQ_CNTR_8254_MODE_2,
      AdqConstants.ADQ_CNTR_8254_MODE_3,
      AdqConstants.ADQ_CNTR_8254_MODE_4,
      AdqConstants.ADQ_CNTR_8254_MODE_5
      };

    private static readonly Dictionary<uint, string> _counterClockSourceNames = new Dictionary<uint, string>{
      {AdqConstants.ADQ_CNTR_CLOCK_SOURCE_DEFAULT,           "Default"},
      {AdqConstants.ADQ_CNTR_CLOCK_SOURCE_EXTERNAL,        "External"},
      {AdqConstants.ADQ_CNTR_CLOCK_SOURCE_INTERNAL_10_MHZ,  "Internal 10 MHz"},
      {AdqConstants.ADQ_CNTR_CLOCK_SOURCE_INTERNAL_66_MHZ,  "Internal 66 MHz"}
    }; // CLOCKSOURCE

    public static string GetCounterClockSourceName(uint counterClockSource)
    {
      return GetDictionaryValue(_counterClockSourceNames, counterClockSource);
    }

    #region private methods
    private static string GetDictionaryValue(IDictionary<uint, string> dictionary, uint key)
    {
      if (!dictionary.TryGetValue(key, out string name))
      {
        // An unknown key is shown as eight hex digits, for example 16 gives "0x00000010".
        name = $"0x{key:X8}";
      }
      return name;
    }
    #endregion

    #region get
    // Find ADQ part number, board name, in different formats
    public static string GetModelName(string boardName)
    {
      //Looking for ADQ part number. In firmwares it is placed after ADQ.
      int nameStartIndex = boardName.IndexOf("ADQ");
      // Without "ADQ" in the name, the model name starts at the beginning.
      if (nameStartIndex < 0)
      {
        nameStartIndex = 0;
      }
      //This is the end of the part number
      int nameStopIndex = boardName.IndexOf(" ", nameStartIndex);
      // Without a following space, the part number runs to the end. Example: "Board ADQ99 rev2"
      // gives "ADQ99", and "Counter Card" gives "Counter".
      if (nameStopIndex < 0)
      {
        nameStopIndex = boardName.Length;
      }

      return boardName.Substring(nameStartIndex, nameStopIndex - nameStartIndex);
    }
    #endregion
  }
}
