/*
 * One clocked digital output module (DO or DIO) for buffered output: the output settings with
 * their range checks, the frequency set on the driver as soon as it is entered, and the steps of
 * one output run (configure, write the buffer, poll the status, stop). Driver errors are written
 * to ModuleInfoText, whose PropertyChanged is how they reach the log.
 */
using System.ComponentModel;
using PELRERIO.Devices.Boards;
using WriteBufferDO.Utility;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace WriteBufferDO.Models
{
    public class DigitalModule : INotifyPropertyChanged
    {
        private const uint ModuleTypeDigitalInOut = 0x30002;
        private const uint DirectionAllOutput = 0x40001;

        private readonly uint _moduleType;
        private readonly double _maxFrequencyHz;
        private readonly uint _bufferSizeValues;
        private double _desiredOutputFrequency = 1000;
        private double _actualOutputFrequency;
        private uint _numberOfValues = 8;
        private uint _repeatBufferCount = 1;
        private string _moduleInfoText = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public DigitalModule(string boardName, uint boardIndex, uint moduleIndex, ref ADQGeneralModuleInfo moduleInfo, uint portWidthBits)
        {
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            PortWidthBits = portWidthBits;
            _moduleType = moduleInfo.ModuleType;
            _maxFrequencyHz = moduleInfo.ClockBaseFrequencyHz / moduleInfo.ClockMinimumDivider;
            _bufferSizeValues = moduleInfo.InternalDataBufferSizeValues;
            _actualOutputFrequency = _desiredOutputFrequency;
            ModuleName = $"{AdqCommon.GetModelName(boardName)}, Board {BoardIndex}, Module {ModuleIndex}, "
                         + $"Type {AdqCommon.GetModuleTypeName(_moduleType)}, {PortWidthBits} Bit, "
                         + $"max. {AdqCommon.FormatFrequency(_maxFrequencyHz)}";
        }

        public uint BoardIndex { get; }

        public uint ModuleIndex { get; }

        public uint PortWidthBits { get; }

        public string ModuleName { get; }

        public uint AdqError { get; private set; }

        public uint NumberOfValuesWritten { get; private set; }

        public uint[] Values { private get; set; }

        public double DesiredOutputFrequency
        {
            get => _desiredOutputFrequency;
            set
            {
                _desiredOutputFrequency = value;
                NotifyPropertyChanged(nameof(DesiredOutputFrequency));
                SetOutputFrequency();
            }
        }

        public double ActualOutputFrequency
        {
            get => _actualOutputFrequency;
            private set
            {
                _actualOutputFrequency = value;
                NotifyPropertyChanged(nameof(ActualOutputFrequency));
            }
        }

        public uint NumberOfValues
        {
            get => _numberOfValues;
            set
            {
                _numberOfValues = value;
                NotifyPropertyChanged(nameof(NumberOfValues));
            }
        }

        public uint RepeatBufferCount
        {
            get => _repeatBufferCount;
            set
            {
                _repeatBufferCount = value;
                NotifyPropertyChanged(nameof(RepeatBufferCount));
            }
        }

        public string ModuleInfoText
        {
            get => _moduleInfoText;
            private set
            {
                _moduleInfoText = value;
                NotifyPropertyChanged(nameof(ModuleInfoText));
            }
        }

        public string ValidateDesiredOutputFrequency(double frequency)
        {
            if (frequency <= 0 || frequency > _maxFrequencyHz)
            {
                return $"The frequency must be greater than 0 and at most {AdqCommon.FormatFrequency(_maxFrequencyHz)}";
            }

            return string.Empty;
        }

        public string ValidateNumberOfValues(uint numberOfValues)
        {
            if (numberOfValues == 0 || numberOfValues > _bufferSizeValues)
            {
                return $"The number of values must be between 1 and {_bufferSizeValues}";
            }

            return string.Empty;
        }

        public string ValidateRepeatBufferCount(uint repeatBufferCount)
        {
            if (repeatBufferCount == 0)
            {
                return "The repeat count must be at least 1";
            }

            return string.Empty;
        }

        /// <summary>
        /// Seconds one pass through the buffer takes at the actual frequency, e.g. 8 values at
        /// 1 kHz take 0.008 s.
        /// </summary>
        public double GetSecondsToWait()
        {
            return ActualOutputFrequency <= 0 ? 0 : NumberOfValues / ActualOutputFrequency;
        }

        /// <summary>
        /// Switches a DIO port to output and sets the frequency again; false after a driver error.
        /// </summary>
        public bool ConfigureModule()
        {
            if (_moduleType == ModuleTypeDigitalInOut)
            {
                uint adqError = AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, DirectionAllOutput);
                if (adqError != 0)
                {
                    SetFunctionErrorInfo("adqDIOSetDirection", adqError);
                    return false;
                }
            }

            return SetOutputFrequency() == 0;
        }

        private uint SetOutputFrequency()
        {
            uint adqError = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, _desiredOutputFrequency, out double actualFrequency);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqSetFrequency", adqError);
                actualFrequency = 0;
            }

            ActualOutputFrequency = actualFrequency;
            return adqError;
        }

        /// <summary>
        /// Hands the values to the module, which outputs them RepeatBufferCount times at the actual
        /// frequency; returns once they are in the module's buffer. The result is in AdqError.
        /// </summary>
        public void WriteBuffer()
        {
            AdqError = AdqDriver.adqWriteBuffer(BoardIndex, ModuleIndex, NumberOfValues, Values, RepeatBufferCount, out uint numberOfValuesWritten);
            NumberOfValuesWritten = numberOfValuesWritten;
        }

        /// <summary>
        /// True while output runs; false when it has ended or the status can't be read.
        /// </summary>
        public bool GetModuleStatus()
        {
            uint adqError = AdqDriver.adqWriteContinuousStatus(BoardIndex, ModuleIndex, false, out _, out bool running);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqWriteContinuousStatus", adqError);
                return false;
            }

            return running;
        }

        public void StopOutput()
        {
            uint adqError = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqStop", adqError);
            }
        }

        public void ResetModule()
        {
            uint adqError = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqResetModule", adqError);
            }
            else
            {
                ModuleInfoText = AdqCommon.FormatOutputText($"Reset Board {BoardIndex}, Module {ModuleIndex}");
            }
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            ModuleInfoText = AdqCommon.FormatOutputText($"API-function {functionName} returned Error number: 0x{adqError:X}");
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
