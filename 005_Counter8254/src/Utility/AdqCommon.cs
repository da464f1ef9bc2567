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
      AdqDriver.ADQCNTR_COUNTERMODE_INITONTERMINALCOUNT,
      AdqDriver.ADQCNTR_COUNTERMODE_ONESHOT,
      AdqDriver.ADQCNTR_COUNTERMODE_RATEGENERATOR,
      AdqDriver.ADQCNTR_COUNTERMODE_SQUAREWAVE,
      AdqDriver.ADQCNTR_COUNTERMODE_SOFTTRANSPULSE,
      AdqDriver.ADQCNTR_COUNTERMODE_HARDTRANSPULSE
      };

    private static readonly Dictionary<uint, string> _counterClockSourceNames = new Dictionary<uint, string>{
      {AdqDriver.ADQCNTR_CLOCKSOURCE_NONE,           "Default"},
      {AdqDriver.ADQCNTR_CLOCKSOURCE_EXTERNAL,        "External"},
      {AdqDriver.ADQCNTR_CLOCKSOURCE_INTERNAL_10MHZ,  "Internal 10 MHz"},
      {AdqDriver.ADQCNTR_CLOCKSOURCE_INTERNAL_66MHZ,  "Internal 66 MHz"}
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
