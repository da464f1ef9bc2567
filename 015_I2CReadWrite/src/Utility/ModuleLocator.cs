/*
 * Opens the driver and collects every I2C module of every board into I2cModules. A failing driver
 * call is reported through InfoText (PropertyChanged "InfoText") and only skips that board or
 * module.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using I2CReadWrite.Models;
using PELRERIO.Devices.Boards;

namespace I2CReadWrite.Utility
{
    public class ModuleLocator : INotifyPropertyChanged
    {
        private const uint ModuleTypeI2c = 0x30007;
        private const uint ParameterIdBoardInfo = 0x20001;
        private const uint ParameterIdGeneralInfo = 0x30001;
        private const uint ParameterIdI2cInfo = 0xE0000;

        private string _infoText = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public ModuleLocator(PropertyChangedEventHandler propertyChangedHandler)
        {
            PropertyChanged += propertyChangedHandler;
        }

        public List<I2cModule> I2cModules { get; } = new List<I2cModule>();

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

                    if (moduleType == ModuleTypeI2c)
                    {
                        AddI2cModule(boardInfo.BoardName, boardIndex, moduleIndex);
                    }
                }
            }
        }

        private void AddI2cModule(string boardName, uint boardIndex, uint moduleIndex)
        {
            var generalInfo = new AdqDriver.ADQGeneralModuleInfo(ParameterIdGeneralInfo);
            var i2cInfo = new AdqDriver.ADQI2CModuleInfo(ParameterIdI2cInfo);

            var infoPtr = Marshal.AllocHGlobal((int)i2cInfo.Size);
            Marshal.StructureToPtr(i2cInfo, infoPtr, false);
            uint adqError = AdqDriver.adqGetModuleInfo(boardIndex, moduleIndex, ref generalInfo, i2cInfo.Size, infoPtr, out _);
            i2cInfo = (AdqDriver.ADQI2CModuleInfo)Marshal.PtrToStructure(infoPtr, typeof(AdqDriver.ADQI2CModuleInfo));
            Marshal.FreeHGlobal(infoPtr);

            if (adqError != 0)
            {
                SetFunctionErrorInfo("adqGetModuleInfo", adqError);
                return;
            }

            I2cModules.Add(new I2cModule(boardName, boardIndex, moduleIndex, ref generalInfo, ref i2cInfo));
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            InfoText = string.Format("API-function {0} returned Error number: 0x{1:X}", functionName, adqError);
        }
    }
}
