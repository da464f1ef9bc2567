/*
 * Analog module that can read and change which calibration the driver applies. It builds a display
 * name once when it is created. Each driver call reports a nonzero code through the inherited
 * event and returns whether the call succeeded.
 */
using System;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;

namespace CommonSettings.CYNOTEC
{
    public class AnalogModule : AdqModule
    {
        public string ModuleName { get; private set; }

        public AnalogModule(string boardName, uint boardIndex, uint moduleIndex, uint moduleType)
            : base(boardIndex, moduleIndex)
        {
            BuildModuleName(boardName, moduleType);
        }

        private void BuildModuleName(string boardName, uint moduleType)
        {
            // Produces names such as "ADQ-22, Board 0, Module 1, Type AI". An unknown type shows
            // as its hex code.
            ModuleName = string.Format("{0}, Board {1}, Module {2}, Type {3}", 
                AdqCommon.GetModelName(boardName), BoardIndex, ModuleIndex, AdqCommon.GetModuleTypeText(moduleType));
        }

        /// <summary>
        /// calibrationID holds whatever the driver writes there. AdqCommon.GetCalibrationText shows
        /// 0x70000 as "Factory" and 0x70001 as "User", and any other value as hex.
        /// </summary>
        public bool GetSelectedCalibration(out uint calibrationID)
        {
            var adqError = AdqDriver.adqAnalogGetSelectedCalibration(BoardIndex, ModuleIndex, out calibrationID);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqAnalogGetSelectedCalibration", adqError);
            }
            return 0 == adqError;
        }

        /// <summary>
        /// The ID is passed to the driver unchecked. If the driver rejects it, the error is
        /// reported and false is returned.
        /// </summary>
        public bool SetSelectedCalibration(uint calibrationID)
        {
            var adqError = AdqDriver.adqAnalogSelectCalibration(BoardIndex, ModuleIndex, calibrationID);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqAnalogSelectedCalibration", adqError);
            }
            return 0 == adqError;
        }
    }
}
