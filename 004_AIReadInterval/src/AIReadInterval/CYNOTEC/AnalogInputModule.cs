using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using AIReadInterval.Utility;
using System.Runtime.InteropServices;

namespace AIReadInterval.CYNOTEC
{
    /// <summary>
    /// Gathers analog input data read from an analog input module.
    /// </summary>
    public class AnalogInputModule
    {
        #region private data ***********************************************************************

        public ADQAIChannel[] _channelList;
        public bool[] _channelsSwitchedRangeUp;
        private uint _numberOfFramesRead;
        private double _actualSampleFrequency;

        #endregion

        #region events *****************************************************************************

        /// <summary>
        /// Occurs when information text is available.
        /// </summary>
        public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;

        #endregion

        #region properties *************************************************************************

        /// <summary>
        /// Gets the model name.
        /// </summary>
        public string ModelName { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public uint SerialNumber { get; }

        /// <summary>
        /// Gets the board index.
        /// </summary>
        public uint BoardIndex { get; }

        /// <summary>
        /// Gets the module index.
        /// </summary>
        public uint ModuleIndex { get; }

        /// <summary>
        /// Gets the module name.
        /// </summary>
        public string ModuleName { get; private set; }

        /// <summary>
        /// Gets the number of data channels.
        /// </summary>
        public uint NumberOfChannels { get; }

        /// <summary>
        /// Gets the number of analog ranges.
        /// </summary>
        public uint NumberOfRanges { get; }

        /// <summary>
        /// Gets the maximum sample frequency.
        /// </summary>
        public double MaxfrequencyHz { get; }

        /// <summary>
        /// Gets the settings of the selected channels.
        /// </summary>
        public List<ChannelSetting> ChannelSettings { get; } = new List<ChannelSetting>();

        /// <summary>
        /// Gets a list of analog ranges.
        /// </summary>
        public List<AnalogRange> Ranges { get; } = new List<AnalogRange>();

        /// <summary>
        /// Gets the length of a data frame per channel.
        /// </summary>
        public uint FrameLength { get; set; }

        /// <summary>
        /// Gets the number of data frames to read.
        /// </summary>
        public uint NumberOfFrames { get; set; }

        /// <summary>
        /// Gets the number of frames read.
        /// </summary>
        public uint NumberOfFramesRead => _numberOfFramesRead;

        /// <summary>
        /// Gets the total number of values read.
        /// </summary>
        public uint TotalNumberOfValuesRead { get; private set; }

        /// <summary>
        /// Gets the digital frames.
        /// </summary>
        public uint[] Frames { get; private set; }

        /// <summary>
        /// Gets the date time of the first data frame.
        /// </summary>
        public DateTime DateTimeFirstFrame { get; private set; }

        /// <summary>
        /// Gets the analog frames of values.
        /// </summary>
        public double[] PhysicalFrames { get; private set; }

        /// <summary>
        /// Gets the minimum resolution of all selected channels.
        /// </summary>
        public double MinResolution { get; private set; }

        /// <summary>
        /// Gets the actual sample frequency.
        /// Will be set after ConfigureModule().
        /// </summary>
        public double ActualSampleFrequency => _actualSampleFrequency;

        /// <summary>
        /// Gets the sample time per channel.
        /// Will be set after ConfigureModule().
        /// </summary>
        public double SampleTime { get; private set; }

        /// <summary>
        /// Gets the desired sample frequency. Default: smaller value of MaxFrequency and 100000
        /// </summary>
        public double DesiredSampleFrequency { get; set; }

        /// <summary>
        /// Gets the range on start of continous acquisition.
        /// </summary>
        public AnalogRange DefaultRange { get; }

        /// <summary>
        /// Gets the return code of the last API - function executed.
        /// </summary>
        public uint AdqError { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the module is starting. Will be set true at start
        /// of a new acquisition.
        /// </summary>
        public bool Starting { get; set; }

        #endregion

        #region methods ****************************************************************************

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogInputModule"/> class.
        /// </summary>
        /// <param name="boardIndex">Index of the board.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        /// <param name="boardInfo">The board info returned from API function adqGetBoardInfo().</param>
        /// <param name="generalModuleInfo">The general module info returned from API function adqGetModuleInfo().</param>
        /// <param name="aiModuleInfo">The AI module info returned from API function adqGetModuleInfo().</param>
        public AnalogInputModule(uint boardIndex, uint moduleIndex, ref ADQBoardInfo boardInfo,
            ref ADQGeneralModuleInfo generalModuleInfo, ref ADQAIModuleInfo aiModuleInfo)
        {
            NumberOfFrames = AdqCommon.DefaultNumberOfFrames;
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            ModelName = AdqCommon.GetModelName(boardInfo.BoardName);
            SerialNumber = boardInfo.SerialNumber;
            NumberOfChannels = aiModuleInfo.NumberOfChannels;
            NumberOfRanges = aiModuleInfo.NumberOfRanges;
            MaxfrequencyHz = generalModuleInfo.ClockBaseFrequencyHz / generalModuleInfo.ClockMinimumDivider;
            DesiredSampleFrequency = Math.Min(100_000, MaxfrequencyHz);

            _channelList = new ADQAIChannel[NumberOfChannels];

            BuildModuleName();
            AddRanges(ref aiModuleInfo);
            DefaultRange = Ranges[0];

            _channelsSwitchedRangeUp = new bool[_channelList.Length];
            for (int i = 0; i < _channelList.Length; i++)
            {
                _channelsSwitchedRangeUp[i] = false;
            }
        }

        /// <summary>
        /// Adds the ranges.
        /// </summary>
        /// <param name="aiModuleInfo">The ai module information.</param>
        private void AddRanges(ref ADQAIModuleInfo aiModuleInfo)
        {
            for (uint i = 0; i < aiModuleInfo.NumberOfRanges; i++)
            {
                ADQAIRange range = aiModuleInfo.Ranges[i];
                AnalogRange r = new AnalogRange(i, range.PhysicalUnit, range.DigitalMin, range.DigitalMax, range.PhysicalMin, range.PhysicalMax);
                Ranges.Add(r);
            }
        }

        /// <summary>
        /// Sets Acquisition stop flag.
        /// </summary>
        /// <returns>The success of stopping the acquisition.</returns>
        public uint Stop()
        {
            return AdqDriver.adqStop(BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Builds the module name.
        /// </summary>
        private void BuildModuleName()
        {
            ModuleName = $"{ModelName}, Board {BoardIndex}, Module {ModuleIndex}, " +
                $"{NumberOfChannels} {(NumberOfChannels == 1 ? "Channel" : "Channels")}, {NumberOfRanges} {(NumberOfRanges == 1 ? "Range" : "Ranges")}, " +
                $"max. {AdqCommon.FormatFrequency(MaxfrequencyHz)}";
        }

        /// <summary>
        /// Configures the module.
        /// </summary>
        /// <exception cref="System.ApplicationException">
        /// Thrown when Number of frames, Frame length, Desired Sample Frequency
        /// or the ChannelList are invalid.
        /// </exception>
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
            if (DesiredSampleFrequency <= 0)
            {
                throw new ApplicationException("Please enter a valid sample frequency.");
            }
            SetChannelListAndFrequency();
            SampleTime = 1.0 / _actualSampleFrequency;
            AdqError = AdqErrors.ADQ_ERROR_NONE;

            uint totalNumberOfValues = NumberOfFrames * FrameLength;
            if (Frames == null || Frames.Length != totalNumberOfValues)
            {
                Frames = new uint[totalNumberOfValues];
                PhysicalFrames = new double[totalNumberOfValues];
            }
            _numberOfFramesRead = 0;
        }

        /// <summary>
        /// Updates the channel list.
        /// </summary>
        public void UpdateChannelList()
        {
            for (int i = 0; i < _channelList.Length; i++)
            {
                _channelList[i].AcquireChannel = false;
                _channelList[i].RangeIndex = 0;
            }
            MinResolution = 1;
            foreach (ChannelSetting channelSetting in ChannelSettings)
            {
                _channelList[channelSetting.ChannelIndex].AcquireChannel = true;
                _channelList[channelSetting.ChannelIndex].RangeIndex = channelSetting.Range.RangeIndex;
                if (MinResolution > channelSetting.Range.PhysicalResolution)
                {
                    MinResolution = channelSetting.Range.PhysicalResolution;
                }
            }
            FrameLength = (uint)ChannelSettings.Count;
        }

        /// <summary>
        /// Sets the channel list and frequency.
        /// </summary>
        /// <exception cref="System.ApplicationException">Occurs when there is an API - error.</exception>
        private void SetChannelListAndFrequency()
        {
            uint adqError = AdqDriver.adqAISetChannelListAndFrequency(BoardIndex, ModuleIndex, _channelList, NumberOfChannels,
                DesiredSampleFrequency, out _actualSampleFrequency);
            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqAISetChannelListAndFrequency", adqError);
                throw new ApplicationException("An error occured on calling adqAISetChannelListAndFrequency.");
            }
        }

        /// <summary>
        /// Calculates the seconds to wait.
        /// </summary>
        /// <returns>The number seconds to wait for reading all the data frames.</returns>
        public double GetSecondsToWait()
        {
            if (_actualSampleFrequency == 0)
            {
                return 0;
            }
            return (NumberOfFrames) / _actualSampleFrequency;
        }

        /// <summary>
        /// Reads the values from analog input module.
        /// </summary>
        /// <param name="NoSwitchBackAfterAutoRangeChange">if true than and 'Starting' is false there is no switch back to a range with less gain after a switch to a higher range with corresponding lower gain.</param>
        /// <exception cref="System.ApplicationException">Occurs when there is an API - error.</exception>
        public void ReadValuesFromModule(bool NoSwitchBackAfterAutoRangeChange, double scuGain, double[] filterCoefficients = null)
        {
            TotalNumberOfValuesRead = 0;
            GCHandle gcHandle = GCHandle.Alloc(Frames, GCHandleType.Pinned);
            DateTimeFirstFrame = DateTime.Now;

            if (NoSwitchBackAfterAutoRangeChange && !Starting)
            {
                bool rangeChangedUp = false;

                for (int i = 0; i < _channelList.Length; i++)
                {
                    uint adqError = AdqDriver.adqAIGetChannelHardwareRange(BoardIndex, ModuleIndex, (uint)i, out uint hwRangeIndex);

                    if (adqError != AdqErrors.ADQ_ERROR_NONE)
                    {
                        AdqError = adqError;
                        gcHandle.Free();
                        return;
                    }

                    // check for range change to a higher range
                    if (hwRangeIndex != _channelList[i].RangeIndex)
                    {
                        _channelList[i].RangeIndex = hwRangeIndex;
                        _channelsSwitchedRangeUp[i] = true;
                        rangeChangedUp = true;
                    }
                }

                if (rangeChangedUp)
                {
                    SetChannelListAndFrequency();
                }
            }

            // on 'Starting' set 'RangeIndex' back to the index with the smaller gain, if there has
            // been a change back to a higher range before stopping the acquisition.
            if (Starting)
            {
                for (int i = 0; i < _channelList.Length; i++)
                {
                    _channelList[i].RangeIndex = _channelsSwitchedRangeUp[i] ? 0 : _channelList[i].RangeIndex;
                }
                for (int i = 0; i < _channelList.Length; i++)
                {
                    _channelsSwitchedRangeUp[i] = false;
                }
                Starting = false;
            }
            AdqError = AdqDriver.adqAIReadBuffer(BoardIndex, ModuleIndex, FrameLength, NumberOfFrames, Frames , out _numberOfFramesRead);
            TotalNumberOfValuesRead = FrameLength * _numberOfFramesRead;
            gcHandle.Free();


            CalculatePhysicalFrames(scuGain);
        }

        /// <summary>
        /// Calculates the analog frames.
        /// </summary>
        /// <param name="scuGain">The gain of one of the channels, defaults to 1</param>
        private void CalculatePhysicalFrames(double scuGain = 1.0)
        {
            Parallel.For(0, FrameLength, idx =>
            {
                ChannelSetting channelSetting = ChannelSettings[(int)idx];
                AnalogRange range = channelSetting.Range;
                uint channelIndex = channelSetting.ChannelIndex;
                for (uint sample = (uint)idx; sample < TotalNumberOfValuesRead; sample += FrameLength)
                {
                    PhysicalFrames[sample] = range.DigitalToPhysical(Frames[sample])/scuGain;
                }
            });
        }

        /// <summary>
        /// Calculates the digital frames.
        /// </summary>
        private void CalculateDigitalFrames()
        {
            Parallel.For(0, FrameLength, idx =>
            {
                ChannelSetting channelSetting = ChannelSettings[(int)idx];
                AnalogRange range = channelSetting.Range;
                uint channelIndex = channelSetting.ChannelIndex;
                for (uint sample = (uint)idx; sample < TotalNumberOfValuesRead; sample += FrameLength)
                {
                    Frames[sample] = range.PhysicalToDigital(PhysicalFrames[sample]);
                }
            });
        }

        /// <summary>
        /// Clears the data resources.
        /// </summary>
        public void ClearResources()
        {
            _numberOfFramesRead = 0;
            TotalNumberOfValuesRead = 0;
            Frames = null;
            PhysicalFrames = null;
        }

        /// <summary>
        /// Resets the module.
        /// </summary>
        /// <returns>The success of resetting the module.</returns>
        public uint Reset()
        {
            uint adqError = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetFunctionErrorInfo("adqResetModule", adqError);
            }
            else
            {
                RaiseInfoTextChanged(string.Format("Reset board {0} module {1}", BoardIndex, ModuleIndex));
            }
            return adqError;
        }

        #endregion

        #region event handling *********************************************************************

        /// <summary>
        /// Sets the function error info.
        /// </summary>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="adqError">The ADQ - return code.</param>
        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            RaiseInfoTextChanged(string.Format("API-function {0} returned Error number: 0x{1:X}", functionName, adqError));
        }

        #endregion

        #region event invoking *********************************************************************

        /// <summary>
        /// Raises the information text changed event.
        /// </summary>
        /// <param name="infoText">The information text.</param>
        protected virtual void RaiseInfoTextChanged(string infoText)
        {
            ModuleInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs { InfoText = infoText });
        }

        #endregion
    }
}
