/*
 * Opens the vendor driver, walks every board and every module on it, and gathers the counter
 * modules of the wanted type whose counter type is 8254. Each one becomes a CounterModule, and
 * consecutive ones are grouped, three at most, into a Counter8254Modules that is added to the
 * caller's collection. Every driver failure or unsupported module is sent as text through the
 * OnInfoTextChanged event rather than thrown. InitModuleLocator has to run first. It stores the
 * open result, and CloseAdqDriver reads that result so the driver is closed only if it was opened,
 * and only once.
 */
using System.Collections.Generic;
using PELRERIO.Devices.Boards;
using System;
using System.Runtime.InteropServices;
using Counter8254.Utility;

namespace Counter8254.CYNOTEC
{
  /// <summary>
  /// A class that find 8254 counter modules.
  /// </summary>
  public class ModuleLocator
  {
    /// <summary>
    /// Event that is raised when text in information window is changed.
    /// </summary>
    public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;
    /// <summary>
    /// A group is closed as soon as it reaches this many counters.
    /// </summary>
    private const int _maxCounters = 3; // We should find three counters in an 8254 module.
    /// <summary>
    /// The version values are passed to the info structs' constructors before the driver fills
    /// them.
    /// </summary>
    private const uint _boardInfoVersion = 0x20001;
    private const uint _generalModuleInfoVersion = 0x30001;

    /// <summary>
    /// The collection is owned by the caller and is only added to here.
    /// </summary>
    private readonly ICollection<Counter8254Modules> _counter8254Modules;
    private readonly uint _moduleType;

    // Fields/Properties
    private uint adqOpenError = AdqCommon.NotOpen;

    /// <summary>
    /// Creates a new instance of the 'ModuleLocator'-class.
    /// </summary>
    /// <param name="counter8254Modules"> The Counter 8254 modules on this computer.</param>
    /// <param name="moduleType">Counter module type (0x30003).</param>
    /// <param name="infoTextChangedHandler"> Event handler for notification for text to information window.</param>
    public ModuleLocator(ICollection<Counter8254Modules> counter8254Modules, uint moduleType, EventHandler<InfoTextChangedEventArgs> infoTextChangedHandler)
    {
      _counter8254Modules = counter8254Modules;
      _moduleType = moduleType;
      // The handler is attached before InitModuleLocator runs, so errors found during the scan
      // reach it.
      OnInfoTextChanged += infoTextChangedHandler;
    }

    /// <summary>
    /// Initiates the ADQ driver and search for modules of the selected type and also gathers important
    /// information for the selection boxes in the GUI.
    /// </summary>
    public void InitModuleLocator()
    {
      adqOpenError = OpenAdqDriver();

      if (adqOpenError != AdqErrors.ADQ_ERROR_NONE)
      {
        return;
      }

      // A failed board count gives 0, so the loop is skipped.
      uint numberOfADQBoards = GetNumberOfBoards();

      // go through all ADQ boards connected to the system
      for (uint board = 0; board < numberOfADQBoards; board++)
      {
        uint adqResult = AdqDriver.adqGetNumberOfModules(board, out uint numberOfModules);
        if (adqResult != AdqErrors.ADQ_ERROR_NONE)
        {
          // A failure on one board skips only that board.
          SetFunctionErrorInfo("adqGetNumberOfModules", adqResult);
          continue;
        }

        // Check if digitizer board has CNT module.
        adqResult = GetModuleTypes(board, numberOfModules);
      }
    }

    private uint OpenAdqDriver()
    {
      // Open the driver
      uint adqOpen = AdqDriver.adqOpen();
      if (adqOpen != AdqErrors.ADQ_ERROR_NONE)
      {
        SetFunctionErrorInfo("adqOpen", adqOpen);
      }
      return adqOpen;
    }

    // It is important to close the driver OK when the program stops
    public void CloseAdqDriver()
    {
      if (adqOpenError == AdqErrors.ADQ_ERROR_NONE)
      {
        AdqDriver.adqClose();
        // Setting the status back to NotOpen makes a second call do nothing.
        adqOpenError = AdqCommon.NotOpen;
      }
    }

    private string GetBoardName(uint boardIndex)
    {
      AdqDriver.ADQBoardInfo boardInfo = new AdqDriver.ADQBoardInfo(_boardInfoVersion);

      uint result = AdqDriver.adqGetBoardInfo(boardIndex, ref boardInfo);
      if (result != AdqErrors.ADQ_ERROR_NONE)
      {
        SetFunctionErrorInfo("adqGetBoardInfo", result);
        // An empty name makes GetModuleTypes ask again for the next counter module on the same
        // board.
        return "";
      }
      return boardInfo.BoardName;
    }

    // Find out number of ADQ boards
    private uint GetNumberOfBoards()
    {
      // Get number of ADQ boards
      uint error = AdqDriver.adqGetNumberOfBoards(out uint numberOfBoards);
      if (error != AdqErrors.ADQ_ERROR_NONE)
      {
        SetFunctionErrorInfo("adqGetNumberOfBoards", error);
        return 0;
      }

      return numberOfBoards;
    }

    // Find the counter modules on a board and group them
    private uint GetModuleTypes(uint boardIndex, uint numberOfModules)
    {
      uint error = AdqErrors.ADQ_ERROR_NONE;
      // counterIndex counts the counters in the open group, and counter8254Modules is that group.
      int counterIndex = 0;
      Counter8254Modules counter8254Modules = null;
      // The board name is fetched at most once per board, when its first counter module is found.
      string boardName = string.Empty;
      for (uint moduleIndex = 0; moduleIndex < numberOfModules; moduleIndex++)
      {
        error = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out uint moduleType);
        if (error != AdqErrors.ADQ_ERROR_NONE)
        {
          SetFunctionErrorInfo("adqGetModuleType", error);
          // A failed type query stops the scan of this board, and the error is returned.
          break;
        }

        if (moduleType == _moduleType && moduleType == AdqConstants.ADQ_MODULE_TYPE_CNTR)
        {
          if (string.IsNullOrEmpty(boardName))
          {
            boardName = GetBoardName(boardIndex);
          }

          CounterModule counter = GetCounterModule(boardIndex, moduleIndex);

          if (counter == null)
          {
            // A module that cannot be read or is not an 8254 stops the scan of the rest of this
            // board.
            break;
          }

          // A counter that arrives when no group is open starts a new group.
          if (counterIndex == 0)
          {
            counter8254Modules = new Counter8254Modules(boardIndex, boardName);
          }

          counter8254Modules.AddCounter(counter);

          counterIndex++;
        }

        // This check runs for every module, counter or not. Example with modules C,C,C,C,X: the
        // group closes after module 2 at three counters, module 3 opens a new group, and the
        // non-counter module X closes that group with one counter.
        if (IsLastCounterInGroup(moduleIndex, numberOfModules, moduleType, counterIndex))
        {
          _counter8254Modules.Add(counter8254Modules);
          counterIndex = 0;
        }
      }

      // A scan stopped early keeps the group that is already open.
      if (counterIndex > 0)
      {
        _counter8254Modules.Add(counter8254Modules);
      }

      // This is the last driver status seen, or ADQ_OK when the board has no modules.
      return error;
    }

    private bool IsLastCounterInGroup(uint moduleIndex, uint numberOfModules, uint moduleType, int counterIndex)
    {
      if (counterIndex == _maxCounters)
      {
        return true;
      }

      if (counterIndex > 0)
      {
        // An open group also closes when the current module is not of the wanted type or is the
        // board's last module.
        if (moduleType != _moduleType || (moduleIndex == numberOfModules - 1))
        {
          return true;
        }
      }
      return false;
    }

    private CounterModule GetCounterModule(uint boardIndex, uint moduleIndex)
    {
      AdqDriver.ADQGeneralModuleInfo moduleInfo = new AdqDriver.ADQGeneralModuleInfo(_generalModuleInfoVersion);
      AdqDriver.ADQCNTRModuleInfo counterModuleInfo = new AdqDriver.ADQCNTRModuleInfo(AdqDriver.ADQCNTRModuleInfo_ID);
      // The driver fills the counter info through a pointer, so the struct is copied into an
      // unmanaged buffer of its reported size.
      IntPtr counterModuleInfoPointer = Marshal.AllocHGlobal((int)counterModuleInfo.Size);
      Marshal.StructureToPtr(counterModuleInfo, counterModuleInfoPointer, false);

      uint result = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref moduleInfo, counterModuleInfo.Size, counterModuleInfoPointer, out uint relatedTo);

      // The driver's data is read back, and the buffer is freed before the result is checked, so
      // both return paths release it.
      counterModuleInfo = (AdqDriver.ADQCNTRModuleInfo)Marshal.PtrToStructure(counterModuleInfoPointer, typeof(AdqDriver.ADQCNTRModuleInfo));
      Marshal.FreeHGlobal(counterModuleInfoPointer);
      if (result != AdqErrors.ADQ_ERROR_NONE)
      {
        SetFunctionErrorInfo("adqGetModuleInfo", result);
        return null;
      }

      if (counterModuleInfo.CounterType != AdqConstants.ADQ_CNTR_TYPE_8254)
      {
        UpdateInfoText($"Board {boardIndex}, Module {moduleIndex}, counter type is not supported by this program.");
        return null;
      }

      return new CounterModule(boardIndex, moduleIndex, counterModuleInfo.WidthBits, counterModuleInfo.ClockSources);
    }

    private void SetFunctionErrorInfo(string functionName, uint adqError)
    {
      // Example: adqOpen returning 0x1A gives "API-function adqOpen returned Error number: 0x1A",
      // in uppercase hex with no padding.
      UpdateInfoText($"API-function {functionName} returned Error number: 0x{adqError:X}");
    }

    private void UpdateInfoText(string text)
    {
      InfoTextChangedEventArgs eventArgs = new InfoTextChangedEventArgs
      {
        InfoText = text
      };
      RaiseOnModuleInfoTextChanged(eventArgs);
    }

    protected virtual void RaiseOnModuleInfoTextChanged(InfoTextChangedEventArgs e)
    {
      // With no subscriber the message is dropped.
      OnInfoTextChanged?.Invoke(this, e);
    }
  }
}
