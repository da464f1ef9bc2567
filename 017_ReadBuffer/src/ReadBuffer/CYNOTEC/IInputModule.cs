/*
 * Describes an input module placed by BoardIndex and ModuleIndex, with UInt32 type and clock
 * codes, a requested and an achieved sample frequency, and a UInt32 Values buffer with counts of
 * values wanted and read. Operations cover configuring, polling, reading, stopping and resetting
 * the module, and listeners get text updates through ModuleInfoTextChanged.
 */
using ReadBuffer.Utility;
using System;

namespace ReadBuffer.CYNOTEC
{
    public interface IInputModule
    {
        string ModelName
        {
            get;
        }

        UInt32 BoardIndex
        {
            get;
        }

        UInt32 ModuleIndex
        {
            get;
        }

        UInt32 ModuleType
        {
            get;
        }

        UInt32 ClockType
        {
            get;
        }

        double MaxfrequencyHz
        {
            get;
        }

        /// <summary>
        /// Only the desired rate is settable; ActualSampleFrequency is read-only, so the achieved
        /// rate can differ from the request.
        /// </summary>
        double DesiredSampleFrequency
        {
            get;
            set;
        }

        double ActualSampleFrequency
        {
            get;
        }

        double SampleTime
        {
            get;
        }

        string ModuleName
        {
            get;
        }

        UInt32 AdqError
        {
            get;
            set;
        }

        UInt32 NumberOfValues
        {
            get;
            set;
        }

        UInt32 NumberOfValuesRead
        {
            get;
        }

        UInt32[] Values
        {
            get;
        }

        event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;

        void ValidateConfigurationValues();

        double GetSecondsToWait();

        /// <summary>
        /// Gives the running state through isRunning, separate from the UInt32 it returns.
        /// </summary>
        UInt32 GetModuleStatus(out bool isRunning);

        UInt32 StopAcquisition();

        UInt32 Reset();

        void InitValueBuffer();

        UInt32 SetSampleFrequency();

        void ReadValuesFromModule();

        void ClearValueBuffer();

    }
}
