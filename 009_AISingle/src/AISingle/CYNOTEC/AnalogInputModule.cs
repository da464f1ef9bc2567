using System;
using System.Collections.Generic;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using AISingle.Utility;

namespace AISingle.CYNOTEC
{
    /// <summary>
    /// An analog input module found by the ModuleLocator: its channels and ranges, and a single
    /// read of one channel in one range (adqAISetChannelAndRange, then adqReadSingle).
    /// </summary>
    public class AnalogInputModule
    {
        private readonly List<AnalogRange> _ranges = new List<AnalogRange>();

        public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;

        public AnalogInputModule(string boardName, uint boardIndex, uint moduleIndex,
            ref ADQGeneralModuleInfo moduleInfo, ref ADQAIModuleInfo adqAiModuleInfo)
        {
            ModelName = AdqCommon.GetModelName(boardName);
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            NumberOfChannels = adqAiModuleInfo.NumberOfChannels;
            AddRanges(ref adqAiModuleInfo);
            SelectedRange = _ranges[0];
            ModuleName = $"{ModelName}, Board {BoardIndex}, Module {ModuleIndex}, "
                         + $"{NumberOfChannels} {(NumberOfChannels == 1 ? "Channel" : "Channels")}, "
                         + $"{NumberOfRanges} {(NumberOfRanges == 1 ? "Range" : "Ranges")}";
        }

        private void AddRanges(ref ADQAIModuleInfo adqAiModuleInfo)
        {
            for (uint i = 0; i < adqAiModuleInfo.NumberOfRanges; i++)
            {
                ADQAIRange adqAiRange = adqAiModuleInfo.Ranges[i];
                _ranges.Add(new AnalogRange(adqAiRange.PhysicalUnit, adqAiRange.DigitalMin,
                    adqAiRange.DigitalMax, adqAiRange.PhysicalMin, adqAiRange.PhysicalMax));
            }
        }

        public string ModuleName { get; }

        public string ModelName { get; }

        public uint BoardIndex { get; }

        public uint ModuleIndex { get; }

        public uint NumberOfChannels { get; }

        public int NumberOfRanges => _ranges.Count;

        public AnalogRange GetRange(int index)
        {
            return _ranges[index];
        }

        public AnalogRange SelectedRange { get; private set; }

        /// <summary>
        /// Selects the channel and range, then reads one raw value from them.
        /// </summary>
        public uint ReadSingleValue(uint channelIndex, uint rangeIndex, out uint value)
        {
            value = 0;
            uint adqError = AdqDriver.adqAISetChannelAndRange(BoardIndex, ModuleIndex, channelIndex, rangeIndex);
            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                ErrorTextChanged("adqAISetChannelAndRange", adqError);
                return adqError;
            }
            SelectedRange = _ranges[(int)rangeIndex];

            adqError = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);
            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                ErrorTextChanged("adqReadSingle", adqError);
            }
            return adqError;
        }

        private void ErrorTextChanged(string functionName, uint adqError)
        {
            ModuleInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs
            {
                InfoText = $"API-function {functionName} returned Error number: 0x{adqError:X}"
            });
        }
    }
}
