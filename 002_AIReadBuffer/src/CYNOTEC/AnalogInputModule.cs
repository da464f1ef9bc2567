/*
 * Represents one analog input module on a board and drives its acquisition cycle. The constructor
 * copies the channel count, range count, clock limit and the driver's range table into the object.
 * Callers then fill ChannelSettings and call UpdateChannelList, which builds the per-channel
 * driver array and sets FrameLength. ConfigureModule then validates the settings, sends the
 * channel list and frequency, and sizes the buffers, after which ReadFramesFromModule fills Frames
 * and PhysicalFrames. Driver failures are kept in AdqError or returned, and reported as text
 * through InfoText, which raises OnInfoTextChanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AIReadBuffer.Utility;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using static AIReadBuffer.Utility.AdqCommon;

namespace AIReadBuffer.CYNOTEC
{
    public class AnalogInputModule
    {
        /// <summary>
        /// Selected channels in frame order; slot i of every frame is later converted with the
        /// range of entry i.
        /// </summary>
        public List<ChannelSetting> ChannelSettings { get; } = new List<ChannelSetting>();
        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;
        /// <summary>
        /// Last driver result from configuring or reading; zero means success, and ConfigureModule
        /// stops early on any other value.
        /// </summary>
        public uint AdqError { get; set; }

        #region Private

        /// <summary>
        /// One entry per hardware channel, passed whole to the driver; entries not named in
        /// ChannelSettings are marked as not acquired.
        /// </summary>
        private readonly AdqDriver.ADQAIChannel[] _channelList;
        private string _infoText = string.Empty;
        /// <summary>
        /// Frames actually delivered by the last read, which can be fewer than NumberOfFrames.
        /// </summary>
        private uint _numberOfFramesRead = 0;
        /// <summary>
        /// Rate the driver reports after the channel list is applied; zero until configuration
        /// succeeds, which GetSecondsToWait relies on.
        /// </summary>
        private double _actualSampleFrequency = 0.0;

        public List<AnalogRange> Ranges { get; } = new List<AnalogRange>();

        public AnalogInputModule(string boardName, uint boardIndex, uint moduleIndex, ref AdqDriver.ADQGeneralModuleInfo generalInfo,
            ref AdqDriver.ADQAIModuleInfo aiModuleInfo)
        {
            ModelName = GetModelName(boardName);
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            NumberOfChannels = aiModuleInfo.NumberOfChannels;
            NumberOfRanges = aiModuleInfo.NumberOfRanges;
            // The highest rate is the base clock over the smallest divider, e.g. 1,000,000 Hz / 10
            // = 100,000 Hz, and the module starts out requesting that rate.
            MaxFrequencyHz = generalInfo.ClockBaseFrequencyHz / generalInfo.ClockMinimumDivider;
            DesiredSampleFrequency = MaxFrequencyHz;
            BuildModuleName();
            _channelList = new ADQAIChannel[NumberOfChannels];
            NumberOfFrames = DefaultNumberOfFrames;
            AddRanges(ref aiModuleInfo);
            // The first driver range becomes the default; a module reporting zero ranges makes
            // this index throw.
            DefaultRange = Ranges[0];
        }

        /// <summary>
        /// Builds one AnalogRange per driver range entry, with RangeIndex equal to its position so
        /// it can be sent back to the driver unchanged.
        /// </summary>
        private void AddRanges(ref AdqDriver.ADQAIModuleInfo adqAiModuleInfo)
        {
            for (uint rangeIndex = 0; rangeIndex < adqAiModuleInfo.NumberOfRanges; rangeIndex++)
            {
                var adqRange = adqAiModuleInfo.Ranges[rangeIndex];
                var aiRange = new AnalogRange(rangeIndex, adqRange.PhysicalUnit, adqRange.DigitalMin, adqRange.DigitalMax, adqRange.PhysicalMin,
                    adqRange.PhysicalMax);
                Ranges.Add(aiRange);
            }
        }

        public string ModelName { get; }

        public uint BoardIndex { get; }

        public uint ModuleIndex { get; }

        public string ModuleName { get; private set; }

        public uint NumberOfChannels { get; }

        public uint NumberOfRanges { get; }

        public double MaxFrequencyHz { get; }

        private void BuildModuleName()
        {
            // Plural words switch to singular only when a count is exactly one, e.g. "4 Channels,
            // 1 Range, max. 100kHz".
            ModuleName = $@"{ModelName}, Board {BoardIndex}, Module {ModuleIndex}, {NumberOfChannels} {(NumberOfChannels == 1 ? "Channel" : "Channels")}, {NumberOfRanges} {(NumberOfRanges == 1 ? "Range" : "Ranges")}, max. {FormatFrequency(MaxFrequencyHz)}";
        }

        #endregion

        public void AddChannelSetting(uint channelIndex, AnalogRange range)
        {
            ChannelSettings.Add(new ChannelSetting(channelIndex, range));
        }

        /// <summary>
        /// Must follow UpdateChannelList, since FrameLength comes from it; the three checks throw
        /// with user-facing text before any driver call is made.
        /// </summary>
        public void ConfigureModule()
        {
            if (NumberOfFrames == 0)
            {
                throw new ApplicationException("Please enter a valid number of frames.");
            }

            if (FrameLength == 0)
            {
                throw new ApplicationException("Please select channels in the channel list.");
            }

            if (DesiredSampleFrequency <= 0.0)
            {
                throw new ApplicationException("Please enter a valid sample frequency.");
            }

            SetChannelListAndFrequency();

            // On a driver error the sample time and buffers stay as they were and the code remains
            // in AdqError.
            if (AdqError != 0)
            {
                return;
            }

            SampleTime = 1.0 / _actualSampleFrequency;

            AdqError = 0;
            // The buffer holds all frames back to back, e.g. 50 frames of 4 channels gives 200
            // values.
            uint frameBufferLength = NumberOfFrames * FrameLength;

            // Buffers are reused when the size is unchanged, so old values remain until
            // overwritten; ClearFrameBuffers forces new ones.
            if (Frames == null || Frames.Length != frameBufferLength)
            {
                Frames = new uint[frameBufferLength];
                PhysicalFrames = new double[frameBufferLength];
            }

            _numberOfFramesRead = 0;
        }

        /// <summary>
        /// Rebuilds the driver channel array from ChannelSettings. A repeated channel index
        /// overwrites its entry with the later range but is counted twice in FrameLength, and an
        /// index at or above NumberOfChannels throws.
        /// </summary>
        public void UpdateChannelList()
        {
            // Initialize ADQChannelList
            for (int channelIndex = 0; channelIndex < _channelList.Length; channelIndex++)
            {
                _channelList[channelIndex].AcquireChannel = false;
                _channelList[channelIndex].RangeIndex = 0;
            }

            // Tracks the finest physical step among the selected channels; it stays
            // double.MaxValue when none are selected.
            MinResolution = double.MaxValue;

            foreach (ChannelSetting settings in ChannelSettings)
            {
                _channelList[settings.ChannelIndex].AcquireChannel = true;
                _channelList[settings.ChannelIndex].RangeIndex = settings.Range.RangeIndex;

                if (MinResolution > settings.Range.PhysicalResolution)
                {
                    MinResolution = settings.Range.PhysicalResolution;
                }
            }

            FrameLength = (uint)ChannelSettings.Count;
        }

        private void SetChannelListAndFrequency()
        {
            // We need to set the channel list and the frequency at the same time
            // to make sure that we get the correct "actual sampling frequency"
            uint result = adqAISetChannelListAndFrequency(BoardIndex, ModuleIndex, _channelList, NumberOfChannels, DesiredSampleFrequency,
                out _actualSampleFrequency);

            // Any nonzero result is both stored in AdqError and reported as InfoText.
            AdqError = result;

            if (result != 0)
            {
                SetFunctionErrorInfo(nameof(adqAISetChannelListAndFrequency), result);
            }
        }

        /// <summary>
        /// Requires ConfigureModule to have allocated Frames. The driver writes raw values straight
        /// into the pinned array and reports how many frames it delivered; only those values are
        /// converted afterwards.
        /// </summary>
        public void ReadFramesFromModule()
        {
            TotalNumberOfValuesRead = 0;

            // Convert the managed buffer to a pointer to an unmanaged buffer and "lock it down" so the garbage collector can't move it
            GCHandle gch = GCHandle.Alloc(Frames, GCHandleType.Pinned);

            AdqError = adqAIReadBuffer(BoardIndex, ModuleIndex, FrameLength, NumberOfFrames, Frames, out _numberOfFramesRead);

            // e.g. 4 channels and 30 delivered frames give 120 valid values; the rest of both
            // buffers keeps older data.
            TotalNumberOfValuesRead = FrameLength * _numberOfFramesRead;

            // Free the "locked down" memory location once we're done writing to it    
            gch.Free();
            CalculatePhysicalFrames();
        }

        /// <summary>
        /// Values are interleaved by channel slot, so slot s sits at s, s+FrameLength,
        /// s+2*FrameLength and so on; with 3 slots, slot 1 is at 1, 4, 7. Each slot is converted
        /// with its own range.
        /// </summary>
        private void CalculatePhysicalFrames()
        {
            for (uint channelListIndex = 0; channelListIndex < FrameLength; channelListIndex++)
            {
                AnalogRange range = ChannelSettings[(int)channelListIndex].Range;

                for (uint frameIndex = channelListIndex; frameIndex < TotalNumberOfValuesRead; frameIndex += FrameLength)
                {
                    PhysicalFrames[frameIndex] = range.DigitalToPhysical(Frames[frameIndex]);
                }
            }
        }

        /// <summary>
        /// Returns the driver result without touching AdqError; a failure is reported only as
        /// InfoText.
        /// </summary>
        public uint StopAcquisition()
        {
            uint result = adqStop(BoardIndex, ModuleIndex);

            if (result != 0)
            {
                SetFunctionErrorInfo(nameof(adqStop), result);
            }

            return result;
        }

        /// <summary>
        /// Same reporting as StopAcquisition, for a reset of the module.
        /// </summary>
        public uint Reset()
        {
            uint result = adqResetModule(BoardIndex, ModuleIndex);

            if (result != 0)
            {
                SetFunctionErrorInfo(nameof(adqResetModule), result);
            }

            return result;
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            // The code is printed in uppercase hex, e.g. 31 becomes 0x1F.
            InfoText = $"API-function {functionName} returned Error number: 0x{adqError:X}";
        }

        protected virtual void RaiseModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            OnInfoTextChanged?.Invoke(this, e);
        }

        public string InfoText
        {
            get { return _infoText; }

            set
            {
                // The event fires only on a real change, so the same message twice in a row is
                // reported once.
                if (_infoText != value)
                {
                    _infoText = value;
                    var args = new InfoTextChangedEventArgs { InfoText = _infoText };
                    RaiseModuleInfoTextChanged(args);
                }
            }
        }

        public uint NumberOfFrames { get; set; }
        public uint FrameLength { get; set; }

        public uint NumberOfFramesRead => _numberOfFramesRead;

        public uint TotalNumberOfValuesRead { get; private set; } = 0;

        public uint[] Frames { get; private set; } = null;

        public double[] PhysicalFrames { get; private set; } = null;

        public double MinResolution { get; private set; }

        public double ActualSampleFrequency => _actualSampleFrequency;

        public double SampleTime { get; private set; }

        public double DesiredSampleFrequency { get; set; }

        /// <summary>
        /// Dropping both buffers makes the next ConfigureModule allocate new ones.
        /// </summary>
        public void ClearFrameBuffers()
        {
            Frames = null;
            PhysicalFrames = null;
        }

        /// <summary>
        /// Time one full read should take, e.g. 50 frames at 1,000 Hz is 0.05 s; before a rate is
        /// known it returns zero instead of dividing by zero.
        /// </summary>
        public double GetSecondsToWait()
        {
            return _actualSampleFrequency == 0.0 ? 0.0 : NumberOfFrames / _actualSampleFrequency;
        }

        public AnalogRange DefaultRange { get; }
    }
}
