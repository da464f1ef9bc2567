/*
 * Opens the driver and collects the clocked digital output modules (DO and DIO) of every board into
 * DigitalModules. A failing driver call is reported through InfoText (PropertyChanged "InfoText")
 * and only skips that board or module.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PELRERIO.Devices.Boards;
using WriteBufferDO.Models;

namespace WriteBufferDO.Utility
{
    public class ModuleLocator : INotifyPropertyChanged
    {
        private const uint ModuleTypeDigitalOut = 0x30001;
        private const uint ModuleTypeDigitalInOut = 0x30002;
        private const uint ParameterIdBoardInfo = 0x20001;
        private const uint ParameterIdGeneralInfo = 0x30001;
        private const uint ParameterIdDigitalOutInfo = 0x40000;

        private string _infoText = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public ModuleLocator(PropertyChangedEventHandler propertyChangedHandler)
        {
            PropertyChanged += propertyChangedHandler;
        }

        public List<DigitalModule> DigitalModules { get; } = new List<DigitalModule>();

        public string InfoText
        {
            get { return _infoText; }
            private set
            {
                _infoText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InfoText"));
            }
        }

        public void InitModuleLocator()
        {
            uint adqError = AdqDriver.adqOpen();
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqOpen", adqError);
                return;
            }

            adqError = AdqDriver.adqGetNumberOfBoards(out uint numberOfBoards);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetNumberOfBoards", adqError);
                return;
            }

            for (uint boardIndex = 0; boardIndex < numberOfBoards; ++boardIndex)
            {
                var boardInfo = new AdqDriver.ADQBoardInfo(ParameterIdBoardInfo);
                adqError = AdqDriver.adqGetBoardInfo(boardIndex, ref boardInfo);
                if (adqError != 0)
                {
                    SetFunctionErrorInfo("adqGetBoardInfo", adqError);
                    continue;
                }

                adqError = AdqDriver.adqGetNumberOfModules(boardIndex, out uint numberOfModules);
                if (adqError != 0)
                {
                    SetFunctionErrorInfo("adqGetNumberOfModules", adqError);
                    continue;
                }

                for (uint moduleIndex = 0; moduleIndex < numberOfModules; ++moduleIndex)
                {
                    adqError = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out uint moduleType);
                    if (adqError != 0)
                    {
                        SetFunctionErrorInfo("adqGetModuleType", adqError);
                        continue;
                    }

                    if (moduleType == ModuleTypeDigitalOut || moduleType == ModuleTypeDigitalInOut)
                    {
                        AddDigitalModule(boardInfo.BoardName, boardIndex, moduleIndex);
                    }
                }
            }
        }

        private void AddDigitalModule(string boardName, uint boardIndex, uint moduleIndex)
        {
            // DO and DIO module info have the same layout and ID.
            var generalInfo = new AdqDriver.ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            var doInfo = new AdqDriver.ADQDOModuleInfo(ParameterIdDigitalOutInfo);

            IntPtr infoPtr = Marshal.AllocHGlobal((int)doInfo.Size);
            Marshal.StructureToPtr(doInfo, infoPtr, false);
            uint adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, doInfo.Size, infoPtr, out _);
            doInfo = (AdqDriver.ADQDOModuleInfo)Marshal.PtrToStructure(infoPtr, typeof(AdqDriver.ADQDOModuleInfo));
            Marshal.FreeHGlobal(infoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return;
            }

            // Buffered output needs a clock (hardware 0x80002 or software 0x80001) and a data buffer.
            if ((generalInfo.ClockType == 0x80002 || generalInfo.ClockType == 0x80001) && generalInfo.InternalDataBufferSizeValues > 0)
            {
                DigitalModules.Add(new DigitalModule(boardName, boardIndex, moduleIndex, ref generalInfo, doInfo.PortWidthBits));
            }
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            InfoText = AdqCommon.FormatOutputText(string.Format("API-function {0} returned Error number: 0x{1:X}", functionName, adqError));
        }
    }
}
