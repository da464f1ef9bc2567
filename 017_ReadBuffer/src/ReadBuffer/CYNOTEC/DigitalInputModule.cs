/*
 * Wraps a digital input module or a digital in/out module and keeps the port width for its display
 * name. ConfigureModule calls the driver only for in/out modules, where it sets the port
 * direction; for every other type it returns 0 without a driver call.
 */
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using ReadBuffer.Utility;

namespace ReadBuffer.CYNOTEC
{
    public class DigitalInputModule : InputModule
    {
        private const uint ModuleTypeDigitalInOut = 0x30002;
        private const uint DirectionAllOutput = 0x40000;

        public DigitalInputModule(string boardName, uint boardIndex, uint moduleIndex,
            ref ADQGeneralModuleInfo moduleInfo, uint portWidthBits) :
            base(boardName, boardIndex, moduleIndex, ref moduleInfo)
        {
            // Set before BuildModuleName because the name includes the bit width.
            PortWidthBits = portWidthBits;
            BuildModuleName();
        }

        public uint PortWidthBits { get; }

        private void BuildModuleName()
        {
            _moduleName = $"{_modelName}, Board {_boardIndex}, Module {_moduleIndex}, "
                          + $"Type {AdqCommon.GetModuleTypeName(_moduleType)}, "
                          + $"{PortWidthBits} Bit, "
                          + $"{AdqCommon.GetClockType(_clockType)} clock, "
                          + $"max. {AdqCommon.FormatFrequency(MaxfrequencyHz)}";
        }

        internal uint ConfigureModule()
        {
            if (_moduleType == ModuleTypeDigitalInOut) // Digital IO set direction to output
            {
                uint adqError = AdqDriver.adqDIOSetDirection(_boardIndex, _moduleIndex,
                    DirectionAllOutput);

                // A failed call is reported through the info event and its nonzero code is
                // returned; otherwise the method falls through to return 0.
                if (adqError != 0)
                {
                    ErrorTextChanged("adqDIOSetDirection", adqError);
                    return adqError;
                }
            }

            return 0;
        }
    }
}
