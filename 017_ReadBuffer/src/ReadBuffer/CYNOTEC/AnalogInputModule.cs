/*
 * Wraps an analog input module found by the driver. The constructor turns the driver's range table
 * into AnalogRange objects, picks the first range and builds a display name from the base-class
 * fields. ConfigureModule sends a channel index and a range index to the driver, and it updates
 * the selected channel, range index and AnalogRange only when the call returns 0. That keeps the
 * selection equal to the last setting the hardware accepted. ClockSourceItem pairs a raw counter
 * clock-source value with its display name for CounterModule.
 */
using System.Collections.Generic;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using ReadBuffer.Utility;

namespace ReadBuffer.CYNOTEC
{
    public class AnalogInputModule : InputModule
    {
        public AnalogInputModule(string boardName, uint boardIndex, uint moduleIndex,
            ref ADQGeneralModuleInfo moduleInfo, ref ADQAIModuleInfo adqAiModuleInfo)
            : base(boardName, boardIndex, moduleIndex, ref moduleInfo)
        {
            AddRanges(ref adqAiModuleInfo);
            // Indexing _ranges[0] needs AddRanges to have produced at least one range; with none,
            // the List indexer throws ArgumentOutOfRangeException.
            SelectedRange = _ranges[0];
            NumberOfChannels = adqAiModuleInfo.NumberOfChannels;
            // Runs last because the name includes NumberOfChannels, which must already be set.
            BuildModuleName();
        }

        private void AddRanges(ref ADQAIModuleInfo adqAiModuleInfo)
        {
            // Copies only the first NumberOfRanges entries of Ranges, so list indexes match the
            // driver's range indexes that are later passed to ConfigureModule.
            for (uint i = 0; i < adqAiModuleInfo.NumberOfRanges; i++)
            {
                ADQAIRange adqAiRange = adqAiModuleInfo.Ranges[i];
                AnalogRange range = new AnalogRange(adqAiRange.PhysicalUnit, adqAiRange.DigitalMin,
                    adqAiRange.DigitalMax, adqAiRange.PhysicalMin, adqAiRange.PhysicalMax);
                _ranges.Add(range);
            }
        }

        public uint NumberOfChannels { get; }

        public int NumberOfRanges => _ranges.Count;

        private void BuildModuleName()
        {
            _moduleName = $"{_modelName}, Board {_boardIndex}, Module {_moduleIndex}, "
                          + $"Type {AdqCommon.GetModuleTypeName(_moduleType)}, "
                          + $"{NumberOfChannels} {(NumberOfChannels == 1 ? "Channel" : "Channels")}, "
                          + $"{AdqCommon.GetClockType(_clockType)} clock, "
                          + $"max. {AdqCommon.FormatFrequency(MaxfrequencyHz)}";
        }

        public uint SelectedChannelIndex { get; private set; }

        private List<AnalogRange> _ranges = new List<AnalogRange>();

        public AnalogRange GetRange(int index)
        {
            return _ranges[index];
        }

        public AnalogRange SelectedRange { get; private set; }

        public uint SelectedRangeIndex { get; private set; }

        internal uint ConfigureModule(uint channelIndex, uint rangeIndex)
        {
            uint adqError = AdqDriver.adqAISetChannelAndRange(_boardIndex, _moduleIndex, channelIndex, rangeIndex);
            if (adqError != 0)
            {
                ErrorTextChanged("adqAISetChannelAndRange", adqError);
            }
            else
            {
                SelectedChannelIndex = channelIndex;
                SelectedRangeIndex = rangeIndex;
                SelectedRange = _ranges[(int)rangeIndex];
            }

            return adqError;
        }
    }

    public class ClockSourceItem
    {
        public ClockSourceItem(uint clockSourceValue, string clockSourceName)
        {
            ClockSourceValue = clockSourceValue;
            ClockSourceName = clockSourceName;
        }

        public uint ClockSourceValue { get; private set; }
        public string ClockSourceName { get; private set; }
    }
}
