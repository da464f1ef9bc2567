/*
 * Reads shunt and bus voltage values from a chip reached through an I2C module, and sets its
 * averaging, conversion-time and alert fields. Each operation selects the chip by slave address,
 * writes a register pointer byte and reads two bytes, high byte first. Setters change only the
 * bits of one field and write the pointer plus both bytes back, so other fields keep their values.
 * Voltage reads first trigger a single measurement, then poll the alert register until its
 * conversion-ready bit is set, and only then read the result. Driver failures are rethrown as
 * ChipException carrying the chip name, address and a call description.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Utilities;
using System;
using System.ComponentModel;

namespace PELRERIO.Circuits.Chips.INA226
{
    public class INA226
    {
        /// <summary>
        /// Chip name placed in the text of every ChipException this class throws.
        /// </summary>
        private readonly string chipName = "INA226";
        /***********************************************************************************
         * Fields
         */
        private const byte configurationRegister = 0x00;
        /// <summary>
        /// A pointer byte selects the 16-bit register that the next two-byte read or write touches.
        /// alertConfigurationRegister is also polled for the conversion-ready flag.
        /// </summary>
        private const byte shuntVoltageRegister = 0x01;
        private const byte busVoltageRegister = 0x02;
        private const byte alertConfigurationRegister = 0x06;
        private const byte alertLimitRegister = 0x07;
        /***********************************************************************************
         * Properties
         */
        public byte I2CAddress { get; private set; }
        /// <summary>
        /// Every public method sets the slave address on this module before a transfer.
        /// waitOnConversionReady does not, and relies on its caller having done so.
        /// </summary>
        private Interface_I2CModule I2CModule { get; set; }

        /// <summary>
        /// Values 0 to 7 fill the three-bit averaging field at register bits 11 to 9. The
        /// Description text appears in exception messages.
        /// </summary>
        public enum AveragingMode : uint
        {
            [Description("1")]
            A1 = 0x00,
            [Description("4")]
            A4 = 0x01,
            [Description("16")]
            A16 = 0x02,
            [Description("64")]
            A64 = 0x03,
            [Description("128")]
            A128 = 0x04,
            [Description("256")]
            A256 = 0x05,
            [Description("512")]
            A512 = 0x06,
            [Description("1024")]
            A1024 = 0x07
        }

        /// <summary>
        /// Values 0 to 7 fill a three-bit conversion-time field. The same enum serves the shunt
        /// field at bits 5 to 3 and the bus field at bits 8 to 6.
        /// </summary>
        public enum ConversionTime : uint
        {
            [Description("140µs")]
            CT140MicroSec = 0x00,
            [Description("204µs")]
            CT204MicroSec = 0x01,
            [Description("332µs")]
            CT332MicroSec = 0x02,
            [Description("588µs")]
            CT588MicroSec = 0x03,
            [Description("1.1ms")]
            CT1Dot1MilliSec = 0x04,
            [Description("2.116ms")]
            CT2Dot116MilliSec = 0x05,
            [Description("4.156ms")]
            CT4Dot156MilliSec = 0x06,
            [Description("8.244ms")]
            CT8Dot244MilliSec = 0x07
        }

        /// <summary>
        /// Members carry no register values. SetConfig and GetConfig map each one by switch to one
        /// bit of the alert register's high byte, and None means no bit set.
        /// </summary>
        public enum AlertFunction
        {
            [Description("SOL")]
            SOL,
            [Description("SUL")]
            SUL,
            [Description("BOL")]
            BOL,
            [Description("BUL")]
            BUL,
            [Description("POL")]
            POL,
            [Description("None")]
            None
        }
        /***********************************************************************************
         * Constructors
         */
        public INA226(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            // A null module is rejected here, so later methods call it without checks. The address
            // is stored as given.
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }
        /// <summary>
        /// Read-modify-write of the configuration register. Only the averaging field and both
        /// conversion-time fields change, so the mode bits and all other bits read from the chip
        /// are written back unchanged.
        /// </summary>
        public void SetConfig(AveragingMode averagingMode, ConversionTime shuntVoltageConversionTime, ConversionTime busVoltageConversionTime)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Get data from configuration register
                //
                I2CModule.Write(new byte[] { configurationRegister });
                // The two bytes arrive big-endian: configurationData[0] holds register bits 15 to
                // 8 and configurationData[1] holds bits 7 to 0. Register bit numbers are therefore
                // reduced by 8 when addressing index 0.
                I2CModule.Read(2, out byte[] configurationData);
                //
                // Set averaging mode
                //
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 3));
                // Bits 3 to 1 of the high byte (register bits 11 to 9) are cleared first, so the
                // OR below cannot leave stale ones set.
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 2));
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 1));
                // The cast binds before the shift, so averagingMode shifted left by one is ORed
                // in. For example, A64 (3) adds 0x06.
                configurationData[0] = (byte)(configurationData[0] | (byte)averagingMode << 1);
                //
                // Set shunt voltage conversion time
                //
                configurationData[1] = (byte)(configurationData[1] & ~(1 << 5));
                configurationData[1] = (byte)(configurationData[1] & ~(1 << 4));
                configurationData[1] = (byte)(configurationData[1] & ~(1 << 3));
                // For example, CT1Dot1MilliSec (4) shifted by 3 sets 0x20, which is register bit
                // 5.
                configurationData[1] = (byte)(configurationData[1] | (byte)shuntVoltageConversionTime << 3);
                //
                // Set bus voltage conversion time
                //
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 0));  // bit 8
                // The bus field straddles both bytes. Its top bit is register bit 8 (bit 0 of the
                // high byte), and its lower two bits are register bits 7 and 6.
                configurationData[1] = (byte)(configurationData[1] & ~(1 << 6));  // bit 6
                configurationData[1] = (byte)(configurationData[1] & ~(1 << 7));  // bit 7
                // Shifting right by 2 keeps only the field's top bit for the high byte. For
                // example, CT8Dot244MilliSec (7) gives 1.
                configurationData[0] = (byte)(configurationData[0] | (byte)busVoltageConversionTime >> 2);
                // Shifting left by 6 places the lower two bits at bits 7 and 6. Higher bits land
                // above bit 7 and drop out in the byte cast, so 7 gives 0x1C0, stored as 0xC0.
                configurationData[1] = (byte)(configurationData[1] | (byte)busVoltageConversionTime << 6);
                //
                // Write configuration data to the configuration register
                //
                I2CModule.Write(new byte[] { configurationRegister, configurationData[0], configurationData[1] });
            }
            catch (AdqDriverException ex)
            {
                // Only AdqDriverException is wrapped. The call text lists the Description of each
                // argument, so the message shows the requested setting.
                throw new ChipException(this.chipName, this.I2CAddress, $"SetConfig({EnumDescription.GetDescription(averagingMode)},{EnumDescription.GetDescription(shuntVoltageConversionTime)},{EnumDescription.GetDescription(busVoltageConversionTime)})", ex);
            }
        }
        /// <summary>
        /// Sets one alert source in the alert register's high byte, then writes the signed limit to
        /// the limit register. These are two separate writes, so if the second fails the first has
        /// already taken effect.
        /// </summary>
        public void SetConfig(AlertFunction alertFunktion, short alertLimit)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Get data from configuration register
                //
                I2CModule.Write(new byte[] { alertConfigurationRegister });
                // Reading first preserves the low byte, which is written back unchanged.
                I2CModule.Read(2, out byte[] configurationData);
                //
                // Set alert function
                //
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 7));
                // Bits 7 to 2 of the high byte (register bits 15 to 10) are all cleared, so at
                // most one alert source is set afterwards.
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 6));
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 5));
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 4));
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 3));
                configurationData[0] = (byte)(configurationData[0] & ~(1 << 2));
                // Each source maps to one bit from 7 down to 3. None, and any value outside the
                // enum, leave all cleared bits at zero, since ORing 0 changes nothing.
                switch (alertFunktion)
                {
                    case AlertFunction.SOL:
                        configurationData[0] = (byte)(configurationData[0] | (1 << 7));
                        break;
                    case AlertFunction.SUL:
                        configurationData[0] = (byte)(configurationData[0] | (1 << 6));
                        break;
                    case AlertFunction.BOL:
                        configurationData[0] = (byte)(configurationData[0] | (1 << 5));
                        break;
                    case AlertFunction.BUL:
                        configurationData[0] = (byte)(configurationData[0] | (1 << 4));
                        break;
                    case AlertFunction.POL:
                        configurationData[0] = (byte)(configurationData[0] | (1 << 3));
                        break;
                    case AlertFunction.None:
                        configurationData[0] = (byte)(configurationData[0] | (0 << 0));
                        break;
                    default:
                        configurationData[0] = (byte)(configurationData[0] | (0 << 0));
                        break;
                }
                I2CModule.Write(new byte[] { alertConfigurationRegister, configurationData[0], configurationData[1] });
                //
                // Write alert limit to chip
                //
                // split over two registers
                byte lowByte = (byte)(alertLimit & 0xff);
                // Masking the int-promoted value with 0xff00 keeps bits 15 to 8. For example, -2
                // (0xFFFE) gives highByte 0xFF and lowByte 0xFE.
                byte highByte = (byte)((alertLimit & 0xff00) >> 8);
                // The limit goes out high byte first, the same order GetConfig uses to rebuild it.
                I2CModule.Write(new byte[] { alertLimitRegister, highByte, lowByte });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"SetConfig({EnumDescription.GetDescription(alertFunktion)},{alertLimit})", ex);
            }
        }
        /// <summary>
        /// Decodes the three fields written by the first SetConfig from one read of the
        /// configuration register. Every three-bit value is a defined member of the target enum.
        /// </summary>
        public void GetConfig(out AveragingMode averagingMode, out ConversionTime shuntConversionTime, out ConversionTime busConversionTime)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Get data from configuration register
                //
                I2CModule.Write(new byte[] { configurationRegister });
                I2CModule.Read(2, out byte[] configurationData);
                //
                // Get averaging mode, shunt voltage conversion time and bus voltage conversion time
                //
                averagingMode = (AveragingMode)((configurationData[0] & (byte)((1 << 3) | (1 << 2) | (1 << 1))) >> 1);
                shuntConversionTime = (ConversionTime)((configurationData[1] & (byte)((1 << 5) | (1 << 4) | (1 << 3))) >> 3);
                // Reassembles the split bus field. Bit 0 of the high byte becomes field bit 2, and
                // bits 7 and 6 of the low byte become bits 1 and 0. For example, bytes 0x01 and
                // 0xC0 give 4 | 3 = 7.
                busConversionTime = (ConversionTime)(((configurationData[0] & (byte)((1 << 0))) << 2) | ((configurationData[1] & (byte)((1 << 7) | (1 << 6))) >> 6));
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"GetConfig", ex);
            }
        }
        /// <summary>
        /// Reads back the alert source and limit with two register reads. An alert bit pattern that
        /// matches no case throws ChipException directly, and the catch below does not wrap it
        /// because it only handles AdqDriverException.
        /// </summary>
        public void GetConfig(out AlertFunction alertFunktion, out short alertLimit)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Get data from configuration register
                //
                I2CModule.Write(new byte[] { alertConfigurationRegister });
                I2CModule.Read(2, out byte[] configurationData);
                // Only bits 7 to 3 are kept, so bit 2, which SetConfig also clears, does not
                // affect the decoded source.
                configurationData[0] = (byte)(configurationData[0] & (byte)((1 << 7) | (1 << 6) | (1 << 5) | (1 << 4) | (1 << 3)));
                switch (configurationData[0])
                {
                    case (1 << 7):
                        alertFunktion = AlertFunction.SOL;
                        break;
                    case (1 << 6):
                        alertFunktion = AlertFunction.SUL;
                        break;
                    case (1 << 5):
                        alertFunktion = AlertFunction.BOL;
                        break;
                    case (1 << 4):
                        alertFunktion = AlertFunction.BUL;
                        break;
                    case (1 << 3):
                        alertFunktion = AlertFunction.POL;
                        break;
                    // Zero and the pattern with both bits 7 and 6 set are both reported as None.
                    // Any other combination of two or more bits falls to the default case.
                    case (0 << 0):
                    case ((1 << 7) | (1 << 6)):
                        alertFunktion = AlertFunction.None;
                        break;
                    default:
                        throw new ChipException(this.chipName, this.I2CAddress, $"GetConfig", $"Unknown alert function <{configurationData[0]}>");
                }
                //
                // Get alert limit
                //
                I2CModule.Write(new byte[] { alertLimitRegister });
                I2CModule.Read(2, out byte[] readData);
                // Rebuilds the limit high byte first, reversing the write order. For example,
                // bytes 0x01 and 0x2C give 0x012C, which is 300.
                alertLimit = (short)readData[1];
                byte test = readData[0];
                alertLimit |= (short)(test << 8);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"GetConfig", ex);
            }
        }
        public void GetShuntVoltageRegister(out short shuntValue)
        {
            // The polling count is received and discarded.
            GetShuntVoltageRegister(out shuntValue, out int ms);
        }
        /// <summary>
        /// Starts a single measurement, waits for the conversion-ready flag, then reads the signed
        /// 16-bit shunt register. ms receives the count accumulated while polling.
        /// </summary>
        public void GetShuntVoltageRegister(out short shuntValue, out int ms)
        {
            try
            {
                shuntValue = 0;
                I2CModule.SetSlaveAddress(I2CAddress);
                // triggerMeasurement sets the slave address again and rewrites the configuration
                // register before the wait loop polls the flag.
                triggerMeasurement();
                ms = waitOnConversionReady();
                I2CModule.Write(new byte[] { shuntVoltageRegister });
                I2CModule.Read(2, out byte[] readBytes);
                // readBytes[0] is the high byte. Shifting it by 8 within a short and ORing in the
                // low byte rebuilds the two's complement value; for example, 0xFF and 0x38 give
                // -200.
                shuntValue = (short)readBytes[1];
                short test = readBytes[0];
                test <<= 8;
                shuntValue |= test;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"GetShuntVoltageRegister", ex);
            }
        }
        public void GetBusVoltageRegister(out short busValue)
        {
            GetBusVoltageRegister(out busValue, out int ms);
        }
        /// <summary>
        /// Same trigger, wait and read sequence as the shunt read, against the bus voltage
        /// register.
        /// </summary>
        public void GetBusVoltageRegister(out short busValue, out int ms)
        {
            try
            {
                busValue = 0;
                I2CModule.SetSlaveAddress(I2CAddress);
                triggerMeasurement();
                ms = waitOnConversionReady();
                I2CModule.Write(new byte[] { busVoltageRegister });
                I2CModule.Read(2, out byte[] readBytes);
                busValue = (short)readBytes[1];
                short test = readBytes[0];
                test <<= 8;
                busValue |= test;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"GetBusVoltageRegister", ex);
            }
        }
        /// <summary>
        /// Polls the conversion-ready flag, bit 3 of the alert register's low byte, and returns a
        /// count. The loop ends only when the flag reads as 1 or a transfer throws.
        /// </summary>
        private int waitOnConversionReady()
        {
            int ms = 0;
            try
            {
                bool ready = false;
                do
                {
                    I2CModule.Write(new byte[] { alertConfigurationRegister });
                    I2CModule.Read(2, out byte[] readBytes);
                    ready = ((readBytes[1] & (1 << 3)) == (1 << 3));
                    Tools.WaitAccurate(10);
                    // Each pass adds 15 to the returned count, so a flag first seen on the third
                    // read returns 45.
                    ms += 15;
                } while (ready == false);
            }
            catch (AdqDriverException ex)
            {
                // Wrapped here as ChipException, which the public callers' AdqDriverException
                // handlers let pass unchanged.
                throw new ChipException(this.chipName, this.I2CAddress, $"WaitOnConversionReady", ex);
            }
            return ms;
        }
        /// <summary>
        /// Rewrites the configuration register with its low three bits set to 011 and every other
        /// bit kept as read, so the averaging and conversion times chosen by SetConfig still apply.
        /// </summary>
        private void triggerMeasurement()
        {
            try
            {
                // Sets the slave address itself, so it can run on its own. The public read methods
                // also set it beforehand.
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Get data from configuration register
                //
                I2CModule.Write(new byte[] { configurationRegister });
                I2CModule.Read(2, out byte[] configurationData);
                //
                // clear bit 2
                //
                configurationData[1] = (byte)(configurationData[1] & ~(1 << 2));
                //
                // set bit 0 and 1 to trigger measurement
                //
                configurationData[1] = (byte)(configurationData[1] | (1 << 0));
                configurationData[1] = (byte)(configurationData[1] | (1 << 1));
                I2CModule.Write(new byte[] { configurationRegister, configurationData[0], configurationData[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"TriggerMeasurement", ex);
            }
        }
    }
}
