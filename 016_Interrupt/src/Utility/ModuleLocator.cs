/*
 * Opens the driver and collects every module that is an interrupt source into IrqModules, with its
 * IRQ capabilities and, for digital ports, the port width. A failing driver call is reported
 * through InfoText (PropertyChanged "InfoText") and only skips that board or module.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Interrupt.Models;
using PELRERIO.Devices.Boards;

namespace Interrupt.Utility
{
    public class ModuleLocator : INotifyPropertyChanged
    {
        private const uint ModuleTypeDigitalIn = 0x30000;
        private const uint ModuleTypeDigitalOut = 0x30001;
        private const uint ModuleTypeDigitalInOut = 0x30002;
        private const uint ParameterIdBoardInfo = 0x20001;
        private const uint ParameterIdGeneralInfo = 0x30001;
        private const uint ParameterIdDigitalInInfo = 0x40001;
        private const uint ParameterIdDigitalOutInfo = 0x40000;
        private const uint ParameterIdIrqInfo = 0x70001;

        private string _infoText = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public ModuleLocator(PropertyChangedEventHandler propertyChangedHandler)
        {
            PropertyChanged += propertyChangedHandler;
        }

        public List<IrqModule> IrqModules { get; } = new List<IrqModule>();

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
                    AddIrqModule(boardInfo.BoardName, boardIndex, moduleIndex);
                }
            }
        }

        private void AddIrqModule(string boardName, uint boardIndex, uint moduleIndex)
        {
            uint adqError = AdqDriver.adqGetModuleType(boardIndex, moduleIndex, out uint moduleType);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleType", adqError);
                return;
            }

            // DI, DO and DIO modules also report their port width; the DO and DIO info share one
            // layout and ID. Other modules have no port and are read with the general info only.
            var generalInfo = new AdqDriver.ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            uint portWidthBits = 0;
            if (moduleType == ModuleTypeDigitalIn)
            {
                var diInfo = new AdqDriver.ADQDIModuleInfo(ParameterIdDigitalInInfo);
                IntPtr infoPtr = Marshal.AllocHGlobal((int)diInfo.Size);
                Marshal.StructureToPtr(diInfo, infoPtr, false);
                adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, diInfo.Size, infoPtr, out _);
                diInfo = (AdqDriver.ADQDIModuleInfo)Marshal.PtrToStructure(infoPtr, typeof(AdqDriver.ADQDIModuleInfo));
                Marshal.FreeHGlobal(infoPtr);
                portWidthBits = diInfo.PortWidthBits;
            }
            else if (moduleType == ModuleTypeDigitalOut || moduleType == ModuleTypeDigitalInOut)
            {
                var doInfo = new AdqDriver.ADQDOModuleInfo(ParameterIdDigitalOutInfo);
                IntPtr infoPtr = Marshal.AllocHGlobal((int)doInfo.Size);
                Marshal.StructureToPtr(doInfo, infoPtr, false);
                adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, doInfo.Size, infoPtr, out _);
                doInfo = (AdqDriver.ADQDOModuleInfo)Marshal.PtrToStructure(infoPtr, typeof(AdqDriver.ADQDOModuleInfo));
                Marshal.FreeHGlobal(infoPtr);
                portWidthBits = doInfo.PortWidthBits;
            }
            else
            {
                adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, 0, IntPtr.Zero, out _);
            }

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return;
            }

            if (!generalInfo.IsIRQSource)
            {
                return;
            }

            var irqInfo = new AdqDriver.ADQIRQInfo(ParameterIdIrqInfo);
            adqError = AdqDriver.adqGetIRQInfo(boardIndex, moduleIndex, ref irqInfo);
            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetIRQInfo", adqError);
                return;
            }

            IrqModules.Add(new IrqModule(boardName, boardIndex, moduleIndex, ref generalInfo, ref irqInfo, portWidthBits));
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            InfoText = string.Format("API-function {0} returned Error number: 0x{1:X}", functionName, adqError);
        }
    }
}
