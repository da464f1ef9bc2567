/*
 * Drives a chip at an I2C address from 0x70 to 0x77 by writing or reading a single control byte.
 * The I2C module holds one slave address for whatever chip it talks to, so every call selects this
 * chip's address again first. Set and Get retry once after any exception and wrap driver failures
 * in ChipException. TrySet and TryGet return the module's Try result instead. Only the write paths
 * pause, before and after the write, for times read from application settings.
 */
using PELRERIO.Utilities;
using System;

namespace PELRERIO.Circuits.Chips.PCA9546A
{
    public class PCA9546A
    {
        /// <summary>
        /// Static fields, so both settings are read once, when the class is first used, and all
        /// instances share them.
        /// </summary>
        private static int threadSleepTimePCA9546ABefore = Properties.Settings.Default.threadSleepTimePCA9546ABefore;
        private static int threadSleepTimePCA9546AAfter = Properties.Settings.Default.threadSleepTimePCA9546AAfter;

        public byte I2CAddress { get; private set; }
        private Cards.Modules.Interfaces.II2CModule i2CModule;
        readonly string chipName = "PCA9546A";

        public PCA9546A(Cards.Modules.Interfaces.II2CModule i2CModule, byte i2CAddress)
        {
            // Only 0x70 to 0x77 is accepted. The address is checked before the module, so a bad
            // address is reported even when the module is also null.
            if (i2CAddress < 0x70 || i2CAddress > 0x77) throw new ArgumentException(string.Format("Invalid address for the chip <{0}> with address <{1:X2}>.", chipName, i2CAddress));
            this.I2CAddress = i2CAddress;
            if (i2CModule == null)
            {
                throw new ArgumentNullException("i2CModule");
            }
            this.i2CModule = i2CModule;
        }

        /// <summary>
        /// Sends data as the chip's one register byte. If the first write fails, the failure is
        /// logged and the write is repeated once. An AdqDriverException from that retry is wrapped
        /// in ChipException by the outer handler, and any other exception type from the retry
        /// passes through unwrapped.
        /// </summary>
        public void Set(byte data)
        {
            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);
                Utilities.DebugManager.Debug.VerboseWriteLine(string.Format("PCA (before): Thread sleep: {0}ms", threadSleepTimePCA9546ABefore), "Sleep");
                Tools.WaitAccurate(threadSleepTimePCA9546ABefore);
                try
                {
                    i2CModule.Write(new byte[] { data });
                }
                catch (Exception) // if there is a transaction error write again
                {
                    Utilities.DebugManager.Debug.WarningWriteLine(string.Format("Failed to write to chip <{0}> likely do to error in ADQ-Link connection", chipName));
                    // Exactly one retry. A second failure leaves this catch and goes to the outer
                    // handler.
                    i2CModule.Write(new byte[] { data });
                }
                Utilities.DebugManager.Debug.VerboseWriteLine(string.Format("PCA (after): Thread sleep: {0}ms", threadSleepTimePCA9546AAfter), "Sleep");
                Tools.WaitAccurate(threadSleepTimePCA9546AAfter);
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, string.Format("Set(0x{0:X2})", data), e);
            }
        }

        /// <summary>
        /// Same sequence and pauses as Set, but without the retry. A failed write gives false from
        /// TryWrite rather than an exception, though a driver exception while selecting the address
        /// is still wrapped.
        /// </summary>
        internal bool TrySet(byte data)
        {
            try
            {
                bool result = false;
                i2CModule.SetSlaveAddress(I2CAddress);
                Utilities.DebugManager.Debug.VerboseWriteLine(string.Format("Thread sleep: {0}ms", threadSleepTimePCA9546ABefore), "Sleep");
                Tools.WaitAccurate(threadSleepTimePCA9546ABefore);
                result = i2CModule.TryWrite(new byte[] { data });
                Utilities.DebugManager.Debug.VerboseWriteLine(string.Format("Thread sleep: {0}ms", threadSleepTimePCA9546AAfter), "Sleep");
                Tools.WaitAccurate(threadSleepTimePCA9546AAfter);
                return result;
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, string.Format("Set(0x{0:X2})", data), e);
            }
        }

        /// <summary>
        /// Reads the single byte back, repeating the read once after any exception. No pauses are
        /// made on this path.
        /// </summary>
        public void Get(out byte data)
        {
            try
            {
                byte[] tempData;
                i2CModule.SetSlaveAddress(I2CAddress);
                try
                {
                    i2CModule.Read(1, out tempData);
                    data = tempData[0];
                }
                catch (Exception)
                {
                    Utilities.DebugManager.Debug.WarningWriteLine(string.Format("Failed to write to chip <{0}> likely do to error in ADQ-Link connection", chipName));
                    i2CModule.Read(1, out tempData);
                    data = tempData[0];
                }
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "Get(out 0xXX)", e);
            }
        }

        /// <summary>
        /// Returns the module's TryRead result next to the byte, with no pause and no retry.
        /// </summary>
        internal bool TryGet(out byte data)
        {
            try
            {
                bool returnState = false;
                byte[] tempData;
                i2CModule.SetSlaveAddress(I2CAddress);
                returnState = i2CModule.TryRead(1, out tempData);
                data = tempData[0];
                return returnState;
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "Get(out 0xXX)", e);
            }
        }
    }
}
