/*
 * Wraps one I2C module, identified by board and module index, and forwards each operation to the
 * matching AdqDriver function. Every driver call returns a status where 0 means success; any other
 * value makes the method return false and set ModuleInfoText, whose PropertyChanged event is how
 * errors reach a listener. Reads land in the BytesRead buffer, which Read and WriteThenRead share
 * and which the caller reads after a true result. Name and description text are built once in the
 * constructor from the driver's module info.
 */
using I2CReadWrite.Utility;
using PELRERIO.Devices.Boards;
using System;
using System.ComponentModel;


namespace I2CReadWrite.Models
{
    public class I2cModule : INotifyPropertyChanged
    {
        private string _moduleInfoText;

        public event PropertyChangedEventHandler PropertyChanged;

        public I2cModule(string boardName, uint boardIndex, uint moduleIndex,
                            ref AdqDriver.ADQGeneralModuleInfo generalInfo, ref AdqDriver.ADQI2CModuleInfo i2cModuleInfo)
        {
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            SetModuleName(boardName);
            SetModuleDescription(generalInfo.ModuleDescription, ref i2cModuleInfo);
        }

        public uint BoardIndex { get; }

        public uint ModuleIndex { get; }

        public string ModuleName { get; private set; }

        public string Description { get; private set; }

        public bool SetSlaveAddress(uint address)
        {
            uint status = AdqDriver.adqI2CSetSlaveAddress(BoardIndex, ModuleIndex, address);

            if (status != 0)
            {
                SetFunctionErrorInfo("adqI2CSetSlaveAddress", status);
                return false;
            }

            return true;
        }

        public bool Read(uint numberOfBytesToRead)
        {
            // The buffer is reused when the requested length matches, so an array taken from an
            // earlier read of the same length is overwritten; a different length gets a new array,
            // e.g. reading 4 bytes after 2.
            if (BytesRead == null || BytesRead.Length != numberOfBytesToRead)
                BytesRead = new byte[numberOfBytesToRead];

            uint status = AdqDriver.adqI2CRead(BoardIndex, ModuleIndex, numberOfBytesToRead, BytesRead, out uint actuallyRead);

            if (status != 0)
            {
                // The count the driver reports is logged with the status so a short transfer shows
                // in the log; callers display BytesRead only after true.
                ModuleInfoText = string.Format("API-function adqI2CRead returned Error number: 0x{0:X}, " +
                                                "number of bytes returned: {1}", status, actuallyRead);
                return false;
            }

            return true;
        }

        public byte[] BytesRead { get; private set; }

        public bool Write(byte[] bytes)
        {
            // The length comes from the array, so the whole array is sent; the view model caps it
            // at AdqCommon.MaxBytesReadWrite beforehand.
            uint status = AdqDriver.adqI2CWrite(BoardIndex, ModuleIndex, (uint)bytes.Length, bytes, out uint actuallyWritten);

            if (status != 0)
            {
                ModuleInfoText = string.Format("API-function adqI2CWrite returned Error number: 0x{0:X}, " +
                                                "number of bytes written: {1}", status, actuallyWritten);
                return false;
            }

            return true;
        }

        public bool WriteThenRead(byte[] bytes, uint numberOfBytesToRead)
        {
            if (BytesRead == null || BytesRead.Length != numberOfBytesToRead)
                BytesRead = new byte[numberOfBytesToRead];

            // Write and read happen in one driver call, and both reported counts go into the log
            // text on failure.
            uint status = AdqDriver.adqI2CWriteThenRead(BoardIndex, ModuleIndex, (uint)bytes.Length, bytes, out uint actuallyWritten,
                                                            numberOfBytesToRead, BytesRead, out uint actuallyRead);

            if (status != 0)
            {
                ModuleInfoText = string.Format("API-function adqI2CWriteThenRead returned Error number: 0x{0:X}, " +
                                                "number of bytes written: {1}, number of bytes returned: {2}",
                                                status, actuallyWritten, actuallyRead);
                return false;
            }

            return true;
        }

        public bool ResetModule()
        {
            uint status = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);

            if (status != 0)
            {
                SetFunctionErrorInfo("adqResetModule", status);
                return false;
            }

            return true;
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            ModuleInfoText = string.Format("API-function {0} returned Error number: 0x{1:X}", functionName, adqError);
        }

        public string ModuleInfoText
        {
            get { return _moduleInfoText; }

            // The setter raises the event even for unchanged text, so a repeated identical error
            // is logged each time; being private, only a failing driver call changes it.
            private set
            {
                _moduleInfoText = value;
                NotifyPropertyChanged("ModuleInfoText");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetModuleName(string boardName)
        {
            // Model name from AdqCommon followed by the indexes, e.g. board 0, module 2 gives the
            // model name then ', Board 0, Module 2'.
            ModuleName = AdqCommon.GetModelName(boardName) + string.Format(", Board {0}, Module {1}", BoardIndex, ModuleIndex);
        }

        private void SetModuleDescription(string moduleDescription, ref AdqDriver.ADQI2CModuleInfo i2cModuleInfo)
        {
            // Multi-line text: the driver's description, then speed and 7-bit and 10-bit address
            // support, each on its own line with no trailing newline.
            Description = moduleDescription + Environment.NewLine;
            Description += "- Speed bits per second: " + i2cModuleInfo.SpeedBitsPerSecond + Environment.NewLine;
            Description += "- Supports 7-Bit addresses: " + i2cModuleInfo.Supports7BitAddresses + Environment.NewLine;
            Description += "- Supports 10-Bit addresses: " + i2cModuleInfo.Supports10BitAddresses;
        }
    }
}
