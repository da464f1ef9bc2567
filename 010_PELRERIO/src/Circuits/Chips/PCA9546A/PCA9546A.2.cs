using PELRERIO.Cards;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Utilities;
using System;

namespace PELRERIO.Circuits.Chips.PCA9546A
{
    /// <summary>
    /// The PCA9546A class encapsulates all methods form the 
    /// PCA9546A device.
    /// </summary>
    public class PCA9546A
    {
        /// <summary>
        /// Designates o I2C address of the PCA9546A instance.
        /// Setted on instanciation.
        /// </summary>
        public byte I2CAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the chipname, that is accessing the Module. Used 
        /// to provide better user feedback.
        /// </summary>
        private readonly string chipName = "PCA9546A";

        /// <summary>
        /// Represents the I2C instance where the device will be connected on.
        /// </summary>
        private Interface_I2CModule i2CModule;

        /// <summary>
        /// Gets the waiting time before writing a channel 
        /// selection on the pca chip.
        /// </summary>
        private static int threadSleepTimePCA9546ABefore = Properties.Settings.Default.threadSleepTimePCA9546ABefore;
        /// <summary>
        /// Gets the waiting time after writing a channel 
        /// selection on the pca chip.
        /// </summary>
        private static int threadSleepTimePCA9546AAfter = Properties.Settings.Default.threadSleepTimePCA9546AAfter;

        /// <summary>
        /// Creates a new new instance of the PCA9546A chip type.
        /// </summary>
        /// <param name="i2CModule">The Module where the PCA9546A will communicate.</param>
        /// <param name="i2CAddress">The address where the chip is connected.
        /// If the address is not between 112 and 119 an ArgumentException will be thrown.</param>
        public PCA9546A(Interface_I2CModule i2CModule, byte i2CAddress) 
        {
            if (i2CAddress < 112 || i2CAddress > 119)
            {
                throw new ArgumentException(string.Format("Invalid address for the chip <{0}> with address <{1:X2}>.", chipName, i2CAddress));
            }
            I2CAddress = i2CAddress;
            this.i2CModule = i2CModule ?? throw new System.ArgumentNullException("i2CModule");
        }

        /// <summary>
        /// Sets the data at the PCA9546A the I2C expander device.
        /// </summary>
        /// <param name="data">The data to write on PCA9546A.</param>
        public void Set(byte data)
        {
            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);
                Tools.WaitAccurate(threadSleepTimePCA9546ABefore);
                i2CModule.Write(new byte[] { data });
                Tools.WaitAccurate(threadSleepTimePCA9546AAfter);
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("Set(0x{0:X2})", data), e);
            }
        }

        /// <summary>
        /// Sets the data at the PCA9546A the I2C expander device.
        /// </summary>
        /// <param name="data">The data to write on PCA9546A.</param>
        /// <returns>True if the command was succeed otherwise false.</returns>
        internal bool TrySet(byte data)
        {
            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);
                Tools.WaitAccurate(threadSleepTimePCA9546ABefore);
                bool isSet = i2CModule.TryWrite(new byte[] { data });
                Tools.WaitAccurate(threadSleepTimePCA9546AAfter);
                return isSet;
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("Set(0x{0:X2})", data), e);
            }
        }

        /// <summary> 
        /// Gets the data act at the pca chip connections.
        /// </summary>
        /// <param name="data">The data of the chip. </param>
        public void Get( out byte data)
        {
            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);
                i2CModule.Read(1, out byte[] outData);
                data = outData[0];
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, "Get(out 0xXX)", e);
            }
        }

        /// <summary>
        /// Gets the data act at the pca chip connections.
        /// </summary>
        /// <param name="data">The data of the chip. </param>
        /// <returns>True if the command was succeed otherwise false.</returns>
        internal bool TryGet(out byte data)
        {
            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);
                bool isGet = i2CModule.TryRead(1, out byte[] outData);
                data = outData[0];
                return isGet;
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, "Get(out 0xXX)", e);
            }
        }
    }
}
