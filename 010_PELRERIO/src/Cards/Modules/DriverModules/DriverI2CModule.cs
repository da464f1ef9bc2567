/*
 * Drives an I2C module on an ADQ board through AdqDriver, adding pacing and bookkeeping around
 * each driver call. Before a transfer, Write, TryWrite, Read and TryRead each wait the global
 * delay from the application settings, then the module's own i2CWaitTime, then call the helper
 * object held in i2CModuleLTC4331Fix. After the driver transfer, each calls CheckI2CExecutionTime
 * on that helper. A transfer succeeds only when the driver returns ADQ_ERROR_NONE and the byte
 * count matches the buffer length; otherwise the plain methods throw AdqDriverException and the
 * Try variants log and return false. WriteThenRead always throws.
 */
using System;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;
using PELRERIO.Properties;

namespace PELRERIO.Cards.Modules.DriverModules
{
    internal sealed class DriverI2CModule : I2CModule
    {
        /// <summary>
        /// The field is public and used by all four transfer methods, so any state the helper keeps
        /// carries from one transfer to the next on this module.
        /// </summary>
        public I2CModuleLTC4331Fix i2CModuleLTC4331Fix = new I2CModuleLTC4331Fix();

        /// <summary>
        /// Extra per-module delay handed to Tools.WaitAccurate before each transfer and logged as
        /// milliseconds. It stays 0 unless the three-argument constructor sets it.
        /// </summary>
        internal int i2CWaitTime = 0;

        internal DriverI2CModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex)
        {
        }

        internal DriverI2CModule(ADQBoard board, uint moduleIndex, int i2cWaitTime)
            : base(board, moduleIndex)
        {
            this.i2CWaitTime = i2cWaitTime;
        }

        /// <summary>
        /// Module.GetModuleInfo fills the I2C-specific struct by ref. Bus speed and 7-bit and
        /// 10-bit address support are copied into base properties before the general info is
        /// returned.
        /// </summary>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQI2CModuleInfo info = ADQI2CModuleInfo.Default;
            ADQGeneralModuleInfo basicInfo = Module.GetModuleInfo(BoardIndex, ModuleIndex, ref info);

            SpeedBitsPerSecond = info.SpeedBitsPerSecond;
            Supports7bitAddresses = info.Supports7BitAddresses;
            Supports10bitAddresses = info.Supports10BitAddresses;

            return basicInfo;
        }

        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint ret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency,
                out actualFrequency);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// The address is logged in hex only after the driver accepts it, so a failing call leaves
        /// no log line. For example, 0x50 is logged as "Set Slave Address: 0x50".
        /// </summary>
        public override void SetSlaveAddress(byte slaveAddress)
        {
            uint ret = AdqDriver.adqI2CSetSlaveAddress(BoardIndex, ModuleIndex, slaveAddress);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, "adqI2CSetSlaveAddress", BoardIndex, ModuleIndex);

            DebugManager.Debug.InfoWriteLine(String.Format("Set Slave Address: 0x{0:X2}", slaveAddress), "I2C");
        }

        /// <summary>
        /// Null data is rejected before any delay. The global settings delay and then i2CWaitTime
        /// are waited, in that order, ahead of the transfer.
        /// </summary>
        public override void Write(byte[] data)
        {
            if (data == null) throw new ArgumentNullException("data");

            DebugManager.Debug.VerboseWriteLine(String.Format(" - global i2c sleep: {0}ms", Properties.Settings.Default.threadSleepI2CCommands), "Sleep");
            Tools.WaitAccurate(Properties.Settings.Default.threadSleepI2CCommands);

            DebugManager.Debug.VerboseWriteLine(String.Format(" - module I2C sleep: {0}ms", i2CWaitTime), "Sleep");
            Tools.WaitAccurate(i2CWaitTime);

            i2CModuleLTC4331Fix.LTC4331Fix();

            uint ret, numWritten;
            // numWritten must equal data.Length. Sending 4 bytes and getting numWritten 3 throws
            // even when ret is ADQ_ERROR_NONE.
            ret = AdqDriver.adqI2CWrite(BoardIndex, ModuleIndex, (uint)data.Length, data, out numWritten);
            
            i2CModuleLTC4331Fix.CheckI2CExecutionTime();

            // The data is logged before the success check, so failed writes are logged too.
            DebugManager.Debug.InfoWriteLine("Write: " + BitOperations.ByteArrayToString(data), "I2C");
            
            if ((ret != AdqErrors.ADQ_ERROR_NONE) || (data.Length != numWritten))
                throw new AdqDriverException(ret, "adqI2CWrite", BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Follows the same sequence as Write, but a failed transfer returns false instead of
        /// throwing. Null data still throws ArgumentNullException.
        /// </summary>
        public override bool TryWrite(byte[] data)
        {
            if (data == null) throw new ArgumentNullException("data");

            DebugManager.Debug.VerboseWriteLine(String.Format(" - global i2c sleep: {0}ms", Properties.Settings.Default.threadSleepI2CCommands), "Sleep");
            Tools.WaitAccurate(Properties.Settings.Default.threadSleepI2CCommands);

            DebugManager.Debug.VerboseWriteLine(String.Format(" - module I2C sleep: {0}ms", i2CWaitTime), "Sleep");
            Tools.WaitAccurate(i2CWaitTime);

            i2CModuleLTC4331Fix.LTC4331Fix();

            uint ret, numWritten;
            ret = AdqDriver.adqI2CWrite(BoardIndex, ModuleIndex, (uint)data.Length, data, out numWritten);

            i2CModuleLTC4331Fix.CheckI2CExecutionTime();

            // This is logged before the check, so a failed attempt appears twice: once here and
            // once with the FAILED prefix.
            DebugManager.Debug.InfoWriteLine("TryWrite: " + BitOperations.ByteArrayToString(data), "I2C");
            if ((ret != AdqErrors.ADQ_ERROR_NONE) || (data.Length != numWritten))
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryWrite: " + BitOperations.ByteArrayToString(data), "I2C");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// The output array is allocated at the requested length before the delays, and that length
        /// is what the driver is asked for. Requesting 0 bytes asks the driver for 0 and needs a
        /// count of 0 back.
        /// </summary>
        public override void Read(uint nummberOfBytesToRead, out byte[] data)
        {
            data = new byte[nummberOfBytesToRead];

            DebugManager.Debug.VerboseWriteLine(String.Format(" - global i2c sleep: {0}ms", Properties.Settings.Default.threadSleepI2CCommands), "Sleep");
            Tools.WaitAccurate(Properties.Settings.Default.threadSleepI2CCommands);

            DebugManager.Debug.VerboseWriteLine(String.Format(" - module I2C sleep: {0}ms", i2CWaitTime), "Sleep");
            Tools.WaitAccurate(i2CWaitTime);

            i2CModuleLTC4331Fix.LTC4331Fix();

            uint ret, numRead;
            ret = AdqDriver.adqI2CRead(BoardIndex, ModuleIndex, (uint)data.Length, data, out numRead);

            i2CModuleLTC4331Fix.CheckI2CExecutionTime();

            if ((ret != AdqErrors.ADQ_ERROR_NONE) || (data.Length != numRead))
                throw new AdqDriverException(ret, "adqI2CRead", BoardIndex, ModuleIndex);

            // Only successful reads reach this log line, since a failure has already thrown above.
            DebugManager.Debug.InfoWriteLine("Read: " + BitOperations.ByteArrayToString(data), "I2C");
        }

        /// <summary>
        /// On false, data is still the array of the requested length, holding whatever the driver
        /// left in it. The failure log shows its contents together with the returned count.
        /// </summary>
        public override bool TryRead(uint nummberOfBytesToRead, out byte[] data)
        {
            data = new byte[nummberOfBytesToRead];

            DebugManager.Debug.VerboseWriteLine(String.Format(" - global i2c sleep: {0}ms", Properties.Settings.Default.threadSleepI2CCommands), "Sleep");
            Tools.WaitAccurate(Properties.Settings.Default.threadSleepI2CCommands);

            DebugManager.Debug.VerboseWriteLine(String.Format(" - module I2C sleep: {0}ms", i2CWaitTime), "Sleep");
            Tools.WaitAccurate(i2CWaitTime);

            i2CModuleLTC4331Fix.LTC4331Fix();

            uint ret, numRead;
            ret = AdqDriver.adqI2CRead(BoardIndex, ModuleIndex, (uint)data.Length, data, out numRead);

            i2CModuleLTC4331Fix.CheckI2CExecutionTime();

            if ((ret != AdqErrors.ADQ_ERROR_NONE) || (data.Length != numRead))
            {
                DebugManager.Debug.InfoWriteLine("FAILED TryRead: " + BitOperations.ByteArrayToString(data) + "NumReturned: " + numRead.ToString(), "I2C");
                return false;
            }
                
            DebugManager.Debug.InfoWriteLine("TryRead: " + BitOperations.ByteArrayToString(data), "I2C");
            return true;
        }

        /// <summary>
        /// Throws NotSupportedException without touching the bus. In this class a combined transfer
        /// is done as separate Write and Read calls.
        /// </summary>
        public override void WriteThenRead(
            byte[] writeData,
            uint nummberOfBytesToRead,
            out byte[] readData)
        {
            throw new NotSupportedException("Write then read is not supported in this version.");
        }

        /// <summary>
        /// The name is logged before the driver call, so a failed reset still leaves the line.
        /// </summary>
        public override void Reset()
        {
            DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
            uint ret = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, "adq3Module", BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Unlike Reset, this writes no log line before calling the driver.
        /// </summary>
        public override void Stop()
        {
            uint ret = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
