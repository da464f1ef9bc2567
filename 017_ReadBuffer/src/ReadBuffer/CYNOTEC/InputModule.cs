/*
 * Base class for one acquisition module on a board: it holds the indexes used in every driver call
 * and the settings shared by all module kinds. A typical run sets DesiredSampleFrequency, which
 * asks the driver at once, then calls ValidateConfigurationValues and InitValueBuffer.
 * ReadValuesFromModule then fills the buffer through the driver and records the result in AdqError
 * and NumberOfValuesRead. Most driver failures are turned into text and sent through
 * ModuleInfoTextChanged instead of being thrown; StopAcquisition and ReadValuesFromModule only
 * return or store the code.
 */
using System;
using System.Runtime.InteropServices;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using ReadBuffer.Utility;

namespace ReadBuffer.CYNOTEC
{
    public class InputModule : IInputModule
    {
        protected string _moduleName;
        protected string _modelName;
        protected uint _boardIndex;
        protected uint _moduleIndex;
        protected uint _moduleType;
        protected uint _clockType;
        protected double _maxFrequencyHz;
        private double _desiredSampleFrequency;
        protected uint _numberOfValues;
        protected uint[] _values;
        protected uint _numberOfValuesRead;

        public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;

        public uint AdqError { get; set; }

        public InputModule(string boardName, uint boardIndex, uint moduleIndex, ref ADQGeneralModuleInfo moduleInfo)
        {
            _numberOfValues = AdqCommon.DefaultNumberOfValues;
            _modelName = AdqCommon.GetModelName(boardName);
            _boardIndex = boardIndex;
            _moduleIndex = moduleIndex;
            _moduleType = moduleInfo.ModuleType;
            _clockType = moduleInfo.ClockType;
            // The fastest rate is the base clock divided by the smallest divider; for example,
            // 1,000,000 Hz / 4 gives 250,000 Hz. Both the desired and the actual frequency start
            // there before the driver is asked.
            _maxFrequencyHz = moduleInfo.ClockBaseFrequencyHz / moduleInfo.ClockMinimumDivider;
            _desiredSampleFrequency = _maxFrequencyHz;
            ActualSampleFrequency = _maxFrequencyHz;
        }

        public string ModuleName => _moduleName;

        public string ModelName => _modelName;

        public uint BoardIndex => _boardIndex;

        public uint ModuleIndex => _moduleIndex;

        public uint ModuleType => _moduleType;

        public uint ClockType => _clockType;

        public double MaxfrequencyHz => _maxFrequencyHz;

        public double DesiredSampleFrequency
        {
            get => _desiredSampleFrequency;

            set
            {
                _desiredSampleFrequency = value;
                // Each assignment goes straight to the driver, so ActualSampleFrequency and
                // SampleTime change as a side effect.
                SetSampleFrequency();
            }
        }

        public double ActualSampleFrequency { get; private set; }
        public double SampleTime { get; private set; }

        public uint SetSampleFrequency()
        {
            var adqError = AdqDriver.adqSetFrequency(_boardIndex,
                _moduleIndex, _desiredSampleFrequency, out var actualFrequency);
            if (adqError != 0)
            {
                ErrorTextChanged("adqSetFrequency", adqError);
                // A zero actual frequency makes ValidateConfigurationValues throw and
                // GetSecondsToWait return 0; SampleTime keeps its previous value.
                actualFrequency = 0;
            }
            else
            {
                SampleTime = 1 / actualFrequency;
            }

            ActualSampleFrequency = actualFrequency;
            return adqError;
        }

        public uint NumberOfValues
        {
            get => _numberOfValues;
            set => _numberOfValues = value;
        }

        public uint[] Values => _values;

        public uint NumberOfValuesRead => _numberOfValuesRead;

        public double GetSecondsToWait()
        {
            // Gives the expected acquisition time: 1000 values at 500 Hz give 2 seconds. A zero or
            // negative frequency yields 0 instead of a division.
            return ActualSampleFrequency <= 0 ? 0 : _numberOfValues / ActualSampleFrequency;
        }

        public void ValidateConfigurationValues()
        {
            if (_numberOfValues == 0)
            {
                throw new ApplicationException("Please enter a valid number of values.");
            }
            if (ActualSampleFrequency == 0)
            {
                throw new ApplicationException("Please enter a valid sample frequency.");
            }
        }

        public void InitValueBuffer()
        {
            // Keeps the existing array when its length already matches, so repeated runs with the
            // same count reuse it; the read count is reset either way.
            if (_values == null || _values.Length != _numberOfValues)
            {
                _values = new uint[_numberOfValues];
            }

            _numberOfValuesRead = 0;
        }

        public void ReadValuesFromModule()
        {
            // Pinning holds the array at a fixed address while the driver writes into it; the
            // buffer must come from InitValueBuffer so that it holds NumberOfValues elements.
            GCHandle pinnedMemory = GCHandle.Alloc(_values, GCHandleType.Pinned);
            AdqError = AdqDriver.adqReadBuffer(_boardIndex, _moduleIndex, _numberOfValues, _values, out _numberOfValuesRead);
            pinnedMemory.Free();
        }

        public uint Reset()
        {
            uint adqError = AdqDriver.adqResetModule(_boardIndex, _moduleIndex);
            if (adqError == 0)
            {
                InfoTextChanged($"Reset Board {_boardIndex}, Module {_moduleIndex}");
            }
            else
            {
                ErrorTextChanged("adqResetModule", adqError);
            }

            return adqError;
        }

        public uint StopAcquisition()
        {
            return AdqDriver.adqStop(_boardIndex, _moduleIndex);
        }

        public uint GetModuleStatus(out bool isRunning)
        {
            // The false argument and the discarded out value go to the driver unused here; only
            // the running flag is passed back.
            uint adqError = AdqDriver.adqReadContinuousStatus(_boardIndex, _moduleIndex, false,
                out uint _, out isRunning);
            if (adqError != 0)
            {
                ErrorTextChanged("adqReadContinuousStatus", adqError);
            }

            return adqError;
        }

        public void ClearValueBuffer()
        {
            // After this, the next InitValueBuffer allocates a new array.
            _values = null;
        }

        protected void InfoTextChanged(string infoText)
        {
            var e = new InfoTextChangedEventArgs {InfoText = infoText};
            OnModuleInfoTextChanged(e);
        }

        protected void ErrorTextChanged(string functionName, uint adqError)
        {
            // The error code is shown in hex; for example, 11 becomes 0xB.
            var e = new InfoTextChangedEventArgs {InfoText = $"Function {functionName} returned Error number: 0x{adqError:X}" };
            OnModuleInfoTextChanged(e);
        }

        protected virtual void OnModuleInfoTextChanged(InfoTextChangedEventArgs e)
        {
            ModuleInfoTextChanged?.Invoke(this, e);
        }
    }
}
