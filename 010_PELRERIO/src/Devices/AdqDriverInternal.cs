/*
 * Access to the calibration registers of ADQ-300 boards through the board driver: the board
 * handle of a board index, and per module, gain and channel the two nominal/actual pairs of a
 * channel calibration, which the module then saves to its EEPROM.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using System;
using System.Runtime.InteropServices;

namespace PELRERIO.Devices
{
    public static class AdqDriverInternal
    {
        [DllImport(AdqDriver.ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetBoardHandle(UInt32 boardIndex, out IntPtr boardHandle);
    }

    public class Adjustment
    {
        [DllImport(AdqDriver.ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall, EntryPoint = "AdqGetChannelCalibration")]
        private static extern UInt32 GetChannelCalibration(IntPtr boardHandle, UInt32 moduleIndex, UInt32 gain, UInt32 channel,
            out UInt32 nominal1, out UInt32 actual1, out UInt32 nominal2, out UInt32 actual2);

        [DllImport(AdqDriver.ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall, EntryPoint = "AdqSetChannelCalibration")]
        private static extern UInt32 SetChannelCalibration(IntPtr boardHandle, UInt32 moduleIndex, UInt32 gain, UInt32 channel,
            UInt32 nominal1, UInt32 actual1, UInt32 nominal2, UInt32 actual2);

        [DllImport(AdqDriver.ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall, EntryPoint = "AdqSaveModuleCalibrationsToEEPROM")]
        private static extern UInt32 SaveModuleCalibrationsToEEPROM(IntPtr boardHandle, ref UInt32 moduleIndex);

        public void AdqGetChannelCalibration(IntPtr boardHandle, uint moduleIndex, uint gain, uint channel,
            out uint nominal1, out uint actual1, out uint nominal2, out uint actual2)
        {
            uint ret = GetChannelCalibration(boardHandle, moduleIndex, gain, channel, out nominal1, out actual1, out nominal2, out actual2);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, nameof(AdqGetChannelCalibration));
        }

        public void AdqSetChannelCalibration(IntPtr boardHandle, uint moduleIndex, uint gain, uint channel,
            uint nominal1, uint actual1, uint nominal2, uint actual2)
        {
            uint ret = SetChannelCalibration(boardHandle, moduleIndex, gain, channel, nominal1, actual1, nominal2, actual2);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, nameof(AdqSetChannelCalibration));
        }

        public void AdqSaveModuleCalibrationsToEEPROM(IntPtr boardHandle, ref uint moduleIndex)
        {
            uint ret = SaveModuleCalibrationsToEEPROM(boardHandle, ref moduleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, nameof(AdqSaveModuleCalibrationsToEEPROM));
        }
    }
}
