/*
 * Wraps an 8254-style counter module. The constructor lists the clock sources whose flags are set
 * in the driver info, presets the start value to the largest count the counter width allows, and
 * builds a display name. ConfigureModule maps list indexes to a clock-source value and a counter
 * mode and sends them to the driver. It keeps the new selection only if the driver call succeeds.
 */
using System.Collections.Generic;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using ReadBuffer.Utility;

namespace ReadBuffer.CYNOTEC
{
    public class CounterModule : InputModule
    {
        private const uint FirstClockSource = 0x50001;
        private const uint SecondClockSource = 0x50002;

        public List<ClockSourceItem> ClockSourceItems { get; } = new List<ClockSourceItem>();

        public CounterModule(string boardName, uint boardIndex, uint moduleIndex,
            ref ADQGeneralModuleInfo moduleInfo, ref ADQCNTRModuleInfo cntrModuleInfo)
            : base(boardName, boardIndex, moduleIndex, ref moduleInfo)
        {
            SetClockSourceValues(cntrModuleInfo.ClockSources);
            // Sets all WidthBits low bits: a 16-bit counter gives (1 << 16) - 1 = 65535.
            SelectedStartValue = (uint)((1 << (int)cntrModuleInfo.WidthBits) - 1);
            BuildModuleName();
        }

        private void BuildModuleName()
        {
            _moduleName = $"{_modelName}, Board {_boardIndex}, Module {_moduleIndex}, "
                          + $"Type {AdqCommon.GetModuleTypeName(_moduleType)}, "
                          + $"{AdqCommon.GetClockType(_clockType)} clock, "
                          + $"max. {AdqCommon.FormatFrequency(MaxfrequencyHz)}";
        }

        private void SetClockSourceValues(uint clockSources)
        {
            ClockSourceItems.Clear();
            // An item is added only when every bit of the constant is present in clockSources; the
            // fixed order, first then second, decides the indexes ConfigureModule later receives.
            if ((clockSources & FirstClockSource) == FirstClockSource)
            {
                ClockSourceItems.Add(new ClockSourceItem(FirstClockSource,
                    AdqCommon.GetCounterClockSourceName(FirstClockSource)));
            }

            if ((clockSources & SecondClockSource) == SecondClockSource)
            {
                ClockSourceItems.Add(new ClockSourceItem(SecondClockSource,
                    AdqCommon.GetCounterClockSourceName(SecondClockSource)));
            }
        }

        public int SelectedClockSourceIndex { get; private set; }

        public int SelectedCounterModeIndex { get; private set; }

        public uint SelectedStartValue { get; private set; }

        internal uint ConfigureModule(int clockSourceIndex, int counterModeIndex, uint startValue)
        {
            // An index outside ClockSourceItems throws before the driver is called.
            uint clockSource = ClockSourceItems[clockSourceIndex].ClockSourceValue;
            uint counterMode = AdqCommon.Counter8254Modes[counterModeIndex];
            uint adqError = AdqDriver.adqCNTRConfig(_boardIndex, _moduleIndex, clockSource, counterMode, startValue);
            if (adqError != 0)
            {
                ErrorTextChanged("adqCNTRConfig", adqError);
            }
            else
            {
                SelectedClockSourceIndex = clockSourceIndex;
                SelectedCounterModeIndex = counterModeIndex;
                // On failure the previous selection stays, so these properties still describe the
                // last accepted setting.
                SelectedStartValue = startValue;
            }

            return adqError;
        }
    }
}
