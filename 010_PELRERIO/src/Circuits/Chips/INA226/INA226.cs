/*
 * Drives an INA226 current and voltage monitor over a shared I2C module. Each 16-bit register is
 * handled as two bytes, high byte first: a read writes the register pointer and then reads two
 * bytes, and a write sends the pointer followed by the high and low bytes. Configuration changes
 * are read-modify-write, so bits outside the edited field keep their values. Triggered readings
 * select the chip, switch it to single-shot mode, poll the ready flag in the alert register and
 * then read the value. Continuous bus readings instead need StartContinuousBusVoltage once and
 * then only read. Every I2C driver failure is rethrown as a ChipException naming the chip, the
 * address and the operation.
 */
using System;
using System.ComponentModel;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Utilities;

namespace PELRERIO.Circuits.Chips.INA226
{
    /// <summary>
    /// This class represents the INA226 I2C current-shunt monitor.
    /// </summary>
    public class INA226
    {
        #region Enum AveragingMode
        /// <summary>
        /// Enum for averaging mode.
        /// </summary>
        public enum AveragingMode : uint
        {
            /// <summary>
            /// Averaging per 1 measurement.
            /// </summary>
            [Description("1")] A1 = 0b000,
            /// <summary>
            /// Averaging per 4 measurements.
            /// </summary>
            [Description("4")] A4 = 0b001,
            /// <summary>
            /// Averaging per 16 measurements.
            /// </summary>
            [Description("16")] A16 = 0b010,
            /// <summary>
            /// Averaging per 64 measurements.
            /// </summary>
            [Description("64")] A64 = 0b011,
            /// <summary>
            /// Averaging per 128 measurements.
            /// </summary>
            [Description("128")] A128 = 0b100,
            /// <summary>
            /// Averaging per 256 measurements.
            /// </summary>
            [Description("256")] A256 = 0b101,
            /// <summary>
            /// Averaging per 512 measurements.
            /// </summary>
            [Description("512")] A512 = 0b110,
            /// <summary>
            /// Averaging per 1024 measurements.
            /// </summary>
            [Description("1024")] A1024 = 0b111
        }
        #endregion

        #region Enum ConversionTime
        /// <summary>
        /// Enum for conversion time mode.
        /// </summary>
        public enum ConversionTime : uint
        {
            /// <summary>
            /// Conversion time: 140µs.
            /// </summary>
            [Description("140µs")] CT140MicroSec = 0b000,
            /// <summary>
            /// Conversion time: 204µs.
            /// </summary>
            [Description("204µs")] CT204MicroSec = 0b001,
            /// <summary>
            /// Conversion time: 332µs.
            /// </summary>
            [Description("332µs")] CT332MicroSec = 0b010,
            /// <summary>
            /// Conversion time: 588µs.
            /// </summary>
            [Description("588µs")] CT588MicroSec = 0b011,
            /// <summary>
            /// Conversion time: 1.1ms.
            /// </summary>
            [Description("1.1ms")] CT1Dot1MilliSec = 0b100,
            /// <summary>
            /// Conversion time: 2.116ms.
            /// </summary>
            [Description("2.116ms")] CT2Dot116MilliSec = 0b101,
            /// <summary>
            /// Conversion time: 4.156ms.
            /// </summary>
            [Description("4.156ms")] CT4Dot156MilliSec = 0b110,
            /// <summary>
            /// Conversion time: 8.244ms.
            /// </summary>
            [Description("8.244ms")] CT8Dot244MilliSec = 0b111
        }
        #endregion

        #region Enum AlertFunctin
        /// <summary>
        /// Enum for Alert function.
        /// </summary>
        public enum AlertFunction
        {
            /// <summary>
            /// Shunt over voltage limit
            /// </summary>
            [Description("SOL")] SOL = 0,
            /// <summary>
            /// Shunt under voltage limit
            /// </summary>
            [Description("SUL")] SUL,
            /// <summary>
            /// Bus over voltage limit
            /// </summary>
            [Description("BOL")] BOL,
            /// <summary>
            /// Bus under voltage limit
            /// </summary>
            [Description("BUL")] BUL,
            /// <summary>
            /// Power limit
            /// </summary>
            [Description("POL")] POL,
            /// <summary>
            /// Disable Alert function
            /// </summary>
            [Description("None")] None
        }
        #endregion

        /// <summary>
        /// Bus voltage LSB corresponds to 1.25mV
        /// </summary>
        public const double LSB_BUS = 0.00125;

        /// <summary>
        /// Configuration register address.
        /// </summary>
        private const byte configurationRegister = 0x00;

        /// <summary>
        /// Shunt voltage register address.
        /// </summary>
        private const byte shuntVoltageRegister = 0x01;

        /// <summary>
        /// Bus voltage register address.
        /// </summary>
        private const byte busVoltageRegister = 0x02;

        /// <summary>
        /// Alert configuration register address.
        /// </summary>
        private const byte alertConfigurationRegister = 0x06;

        /// <summary>
        /// Alert limit register address.
        /// </summary>
        private const byte alertLimitRegister = 0x07;

        /// <summary>
        /// maximal waiting time on conversion ready in milliseconds
        /// </summary>
        private const int MAX_WAIT_CONVERSION_READY_MS = 30000;

        /// <summary>
        /// Gets the I2C address of the chip.
        /// </summary>
        /// <value>The I2C address of the chip.</value>
        public byte I2CAddress { get; private set; }

        /// <summary>
        /// Gets the I2C module of the chip.
        /// </summary>
        /// <value>II2C object.</value>
        private II2CModule I2CModule { get; set; }

        /// <summary>
        /// Chip name to use in logging and exception handling
        /// </summary>
        private readonly string chipName = "INA226";

        /// <summary>
        /// Initializes a new instance of the <see cref="INA226"/> class.
        /// </summary>
        /// <param name="i2CModule">I2CModule object.</param>
        /// <param name="i2CAddress">Chip I2C address, depends on I_A0, I_A1 state.</param>
        public INA226(II2CModule i2CModule, byte i2CAddress)
        {
            // The address is stored as given and selected on the module at the start of each
            // public register operation. Only the module is checked, so a null module fails here
            // rather than at the first bus access.
            this.I2CAddress = i2CAddress;
            this.I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }

        /// <summary>
        /// Sets averaging mode and conversion time for bus and shunt voltage.
        /// </summary>
        /// <param name="averagingMode">see details for <see cref="AveragingMode"></see></param>
        /// <param name="shuntVoltageConversionTime">see details for <see cref="shuntVoltageConversionTime"></see></param>
        /// <param name="busVoltageConversionTime">see details for <see cref="busVoltageConversionTime"></see></param>
        /// <exception cref="ChipException">Thrown if I2CModule not available for writing.</exception>
        public void SetConfig(GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA226ConversionTime shuntVoltageConversionTime, GlobalEnums.INA226ConversionTime busVoltageConversionTime) => SetConfig((AveragingMode)averagingMode, (ConversionTime)shuntVoltageConversionTime, (ConversionTime)busVoltageConversionTime);

        /// <summary>
        /// Sets averaging mode and conversion time for bus and shunt voltage.
        /// </summary>
        /// <param name="averagingMode">see details for <see cref="AveragingMode"></see></param>
        /// <param name="shuntVoltageConversionTime">see details for <see cref="shuntVoltageConversionTime"></see></param>
        /// <param name="busVoltageConversionTime">see details for <see cref="busVoltageConversionTime"></see></param>
        /// <exception cref="ChipException">Thrown if I2CModule not available for writing.</exception>
        public void SetConfig(AveragingMode averagingMode, ConversionTime shuntVoltageConversionTime, ConversionTime busVoltageConversionTime)
        {
            try
            {
                // The slave address is selected first because the module is shared with other
                // chips. The register read that follows is a pointer write and then a two-byte
                // read, with the high byte in result[0].
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { configurationRegister });
                I2CModule.Read(2, out byte[] result);
                //
                result[0] = (byte)(result[0] & 0xF1);                                       // clear averaging
                // Averaging sits in bits 3..1 of the high byte. For A64 (0b011) the shift gives
                // 0b0110, so 0x06 is ORed in.
                result[0] = (byte)(result[0] | (byte)((uint)averagingMode << 1));           // add averaging
                result[1] = (byte)(result[1] & 0xC7);                                       // clear shunt conversion time
                // Shunt conversion time sits in bits 5..3 of the low byte, so CT1Dot1MilliSec
                // (0b100) becomes 0x20.
                result[1] = (byte)(result[1] | (byte)((uint)shuntVoltageConversionTime << 3));       // add shunt conversion time
                // The bus conversion time is split across the byte boundary: its top bit goes to
                // bit 0 of the high byte and its two low bits to bits 7..6 of the low byte. Both
                // places are therefore cleared before either is set.
                result[0] &= 0b11111110;                                                    // clear first bit of result[0] for bus conversion time
                result[1] &= 0b00111111;                                                    // clear first two bits of result[1] for bus conversion time
                result[0] = (byte)(result[0] | ((uint)busVoltageConversionTime >> 2));        // add bus conversion time
                // The byte cast drops the shifted top bit and keeps only the two low bits. For
                // CT2Dot116MilliSec (0b101) the high byte gains 0x01 and the low byte gains 0x40.
                // For 0b100 the low byte gains nothing.
                result[1] = (byte)(result[1] | ((uint)busVoltageConversionTime << 6));        // add bus conversion time
                // The whole register is written back as pointer, high byte, low byte. The mode
                // bits 2..0 and every other untouched bit therefore keep the values just read.
                I2CModule.Write(new byte[] { configurationRegister, result[0], result[1] });
            }
            catch (AdqDriverException ex)
            {
                // Only driver exceptions are wrapped, and the operation text records the three
                // requested settings through their descriptions.
                throw new ChipException(chipName, I2CAddress, $"SetConfig({EnumDescription.GetDescription(averagingMode)},{EnumDescription.GetDescription(shuntVoltageConversionTime)},{EnumDescription.GetDescription(busVoltageConversionTime)})", ex);
            }
        }

        /// <summary>
        /// Sets the alert function and alert trigger limit.
        /// </summary>
        /// <param name="alertFunction">Alert function <see cref="GlobalEnums.INA226AlertFunction"/>.</param>
        /// <param name="alertLimit">Alert trigger limit between 0 and 0xFFFE.</param>
        public void SetConfig(GlobalEnums.INA226AlertFunction alertFunction, short alertLimit) => SetConfig((AlertFunction)alertFunction, alertLimit);

        /// <summary>
        /// Sets the alert function and alert trigger limit.
        /// </summary>
        /// <param name="alertFunktion">Alert function <see cref="AlertFunction"/>.</param>
        /// <param name="alertLimit">Alert trigger limit between 0 and 0xFFFE.</param>
        public void SetConfig(AlertFunction alertFunktion, short alertLimit)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { alertConfigurationRegister });
                // The low byte is not edited but is written back unchanged below, so its contents
                // survive the update.
                I2CModule.Read(2, out byte[] confByte);           // 2nd byte dummy read for integrity
                // Masking with 0x03 clears bits 7..2 of the high byte before any function bit is
                // set, so at most one of them is on after the write.
                confByte[0] = (byte)(confByte[0] & 0x03);
                // SOL, SUL, BOL, BUL and POL set 0x80, 0x40, 0x20, 0x10 and 0x08. None leaves bits
                // 7..2 clear.
                switch (alertFunktion)
                {
                    case AlertFunction.SOL:
                        confByte[0] |= 0x80;
                        break;
                    case AlertFunction.SUL:
                        confByte[0] |= 0x40;
                        break;
                    case AlertFunction.BOL:
                        confByte[0] |= 0x20;
                        break;
                    case AlertFunction.BUL:
                        confByte[0] |= 0x10;
                        break;
                    case AlertFunction.POL:
                        confByte[0] |= 0x08;
                        break;
                    case AlertFunction.None:
                        confByte[0] |= 0x00;
                        break;
                    default:
                        confByte[0] |= 0x00;
                        break;
                }
                I2CModule.Write(new byte[] { alertConfigurationRegister, confByte[0], confByte[1] });
                // The limit is sent high byte first, like every register write. For -2 (0xFFFE),
                // the int promotion of the negative short keeps 0xFF under the 0xFF00 mask, so the
                // bytes go out as 0xFF then 0xFE.
                byte limitLSB = (byte)(alertLimit & 0x00FF);
                byte limitMSB = (byte)((alertLimit & 0xFF00) >> 8);
                I2CModule.Write(new byte[] { alertLimitRegister, limitMSB, limitLSB });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"SetConfig({EnumDescription.GetDescription(alertFunktion)},{alertLimit})", ex);
            }
        }

        /// <summary>
        /// Gets the current averaging mode and second conversion time for bus and shunt volatge.
        /// </summary>
        /// <param name="averagingMode">see details for <see cref="AveragingMode"></see></param>
        /// <param name="shuntVoltageConversionTime">see details for <see cref="shuntVoltageConversionTime"></see></param>
        /// <param name="busVoltageConversionTime">see details for <see cref="busVoltageConversionTime"></see></param>
        /// <exception cref="ChipException">Thrown if I2C write/read operation fails</exception>
        public void GetConfig(out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA226ConversionTime shuntVoltageConversionTime, out GlobalEnums.INA226ConversionTime busVoltageConversionTime)
        {
            // Both conversions are plain casts by numeric value, so the GlobalEnums members must
            // carry the same numbers as the local enums.
            GetConfig(out AveragingMode avm, out ConversionTime svct, out ConversionTime bvct);
            averagingMode = (GlobalEnums.INAAveragingMode)avm;
            shuntVoltageConversionTime = (GlobalEnums.INA226ConversionTime)svct;
            busVoltageConversionTime = (GlobalEnums.INA226ConversionTime)bvct;
        }

        /// <summary>
        /// Gets the current averaging mode and second conversion time for bus and shunt volatge.
        /// </summary>
        /// <param name="averagingMode">see details for <see cref="AveragingMode"></see></param>
        /// <param name="shuntConversionTime">see details for <see cref="shuntVoltageConversionTime"></see></param>
        /// <param name="busConversionTime">see details for <see cref="busVoltageConversionTime"></see></param>
        /// <exception cref="ChipException">Thrown if I2C write/read operation fails</exception>
        public void GetConfig(out AveragingMode averagingMode, out ConversionTime shuntConversionTime, out ConversionTime busConversionTime)
        {
            try
            {
                // Decoding mirrors SetConfig. Averaging comes from bits 3..1 of the high byte and
                // shunt time from bits 5..3 of the low byte. Bus time is rebuilt from bit 0 of the
                // high byte and bits 7..6 of the low byte.
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { configurationRegister });
                I2CModule.Read(2, out byte[] result);
                averagingMode = (AveragingMode)((result[0] & 0b00001110) >> 1);
                shuntConversionTime = (ConversionTime)((result[1] & 0b00111000) >> 3);
                // Example: a high byte of 0x41 and a low byte of 0x27 give averaging 0b000 (A1),
                // shunt time 0b100 and bus time 0b100, both CT1Dot1MilliSec.
                busConversionTime = (ConversionTime)(((result[0] & 0b00000001) << 2) | ((result[1] & 0b11000000) >> 6));
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetConfig", ex);
            }
        }

        /// <summary>
        /// Gets alert function and alert limit.
        /// </summary>
        /// <param name="alertFunction">Alert function <see cref="GlobalEnums.INA226AlertFunction"/>.</param>
        /// <param name="alertLimit">Current alert limit for <see cref="alertFunction"/>.</param>
        public void GetConfig(out GlobalEnums.INA226AlertFunction alertFunction, out short alertLimit)
        {
            // The same numeric-cast rule as in the conversion-time overload applies to the alert
            // function.
            GetConfig(out AlertFunction af, out short al);
            alertFunction = (GlobalEnums.INA226AlertFunction)af;
            alertLimit = al;
        }

        /// <summary>
        /// Gets alert function and alert limit.
        /// </summary>
        /// <param name="alertFunktion">Alert function <see cref="AlertFunction"/>.</param>
        /// <param name="alertLimit">Current alert limit for <see cref="alertFunktion"/>.</param>
        public void GetConfig(out AlertFunction alertFunktion, out short alertLimit)
        {

            try
            {
                // Two separate pointer-then-read transactions follow on the one selected address:
                // first the alert configuration register, then the limit register.
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { alertConfigurationRegister });
                I2CModule.Read(2, out byte[] confResult);
                //
                confResult[0] = (byte)(confResult[0] & 0xF8);
                // After the 0xF8 mask only the function bits 7..3 remain. 0x80 reads as SOL, 0x40
                // as SUL, 0x20 as BOL, 0x10 as BUL, 0x08 as POL, and none or SOL with SUL as None.
                switch (confResult[0])
                {
                    case 0x80:
                        alertFunktion = AlertFunction.SOL;
                        break;
                    case 0x40:
                        alertFunktion = AlertFunction.SUL;
                        break;
                    case 0x20:
                        alertFunktion = AlertFunction.BOL;
                        break;
                    case 0x10:
                        alertFunktion = AlertFunction.BUL;
                        break;
                    case 0x08:
                        alertFunktion = AlertFunction.POL;
                        break;
                    case 0x00:
                    case 0xC0:
                        alertFunktion = AlertFunction.None;
                        break;
                    default:
                        throw new ChipException(chipName, I2CAddress, $"GetConfig", $"Unknown alert function <{confResult[0]}>");
                }
                //
                I2CModule.Write(new byte[] { alertLimitRegister });
                I2CModule.Read(2, out byte[] alResult);
                //
                alertLimit = alResult[1];
                // The two bytes are joined high byte first into a signed value. 0x12, 0x34 gives
                // 4660, and 0xFF, 0xFE gives -2, which matches what SetConfig writes for -2.
                short temp = alResult[0];
                alertLimit = (short)(alertLimit | (temp << 8));
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetConfig", ex);
            }
        }

        /// <summary>
        /// Gets the raw shunt voltage register value.
        /// </summary>
        /// <param name="shuntValue">The shunt value.</param>
        /// <exception cref="ChipException">Thrown if I2C write/read operation fails</exception>
        public void GetShuntVoltageRegister(out short shuntValue)
        {
            try
            {
                // Assigned up front because it is an out parameter. The chip is selected once
                // here, and triggerMeasurement and waitOnConversionReady rely on that selection
                // since neither sets the address itself.
                shuntValue = 0;
                I2CModule.SetSlaveAddress(I2CAddress);
                triggerMeasurement();
                // The call blocks until the ready flag is set or waitOnConversionReady throws on
                // timeout, so no stale value is read.
                waitOnConversionReady();
                I2CModule.Write(new byte[] { shuntVoltageRegister });
                I2CModule.Read(2, out byte[] result);
                // The register is read as a signed 16-bit value with the high byte in result[0];
                // bytes 0xFF, 0x9C give -100.
                shuntValue = result[1];
                short temp = result[0];
                temp = (short)(temp << 8);
                shuntValue = (short)(shuntValue | temp);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetShuntVoltageRegister", ex);
            }
        }

        /// <summary>
        /// Gets the raw bus voltage register value (one LSB corresponds to <see cref="LSB_BUS"/> V).
        /// </summary>
        /// <param name="busValue">The bus value.</param>
        /// <exception cref="ChipException">Thrown if I2C write/read operation fails</exception>
        public void GetBusVoltageRegister(out short busValue)
        {
            try
            {
                // Same trigger, wait and read sequence as the shunt reading, but on the bus
                // register. Multiply the result by LSB_BUS to get volts: bytes 0x0F, 0xA0 give
                // 4000, which is 5.0 V.
                busValue = 0;
                I2CModule.SetSlaveAddress(I2CAddress);
                // Triggering rewrites the mode bits to single shot, so a continuous mode started
                // by StartContinuousBusVoltage ends here.
                triggerMeasurement();
                waitOnConversionReady();
                I2CModule.Write(new byte[] { busVoltageRegister });
                I2CModule.Read(2, out byte[] result);
                busValue = result[1];
                short temp = result[0];
                temp = (short)(temp << 8);
                busValue = (short)(busValue | temp);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetBusVoltageRegister", ex);
            }
        }

        /// <summary>
        /// Waits on conversion ready signal in alert register.
        /// Throws ChipException on timeout.
        /// </summary>
        /// <exception cref="ChipException">Thrown if timeout ocurrs.</exception>
        private void waitOnConversionReady()
        {
            try
            {
                // Polls the alert register until bit 3 of its low byte is set, sleeping 2 ms
                // between reads. waitMs counts only the sleeps and not the bus time, so the real
                // wait is longer than the count.
                bool conversionReady = false;
                int waitMs = 0;
                while (true)
                {
                    I2CModule.Write(new byte[] { alertConfigurationRegister });
                    I2CModule.Read(2, out byte[] result);
                    conversionReady = (result[1] & 0x08) == 0x08;
                    if (conversionReady) break;
                    //
                    Tools.WaitAccurate(2);
                    waitMs += 2;
                    // The limit is checked after the increment, so the timeout fires when waitMs
                    // reaches 30002, after 15001 sleeps. This ChipException is not a driver
                    // exception, so it passes the catch below unwrapped.
                    if (waitMs > MAX_WAIT_CONVERSION_READY_MS) throw new ChipException(chipName, I2CAddress, $"WaitOnConversionReady", $"Timeout, waited for: {waitMs}ms, max waiting time is: {MAX_WAIT_CONVERSION_READY_MS}ms");
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"WaitOnConversionReady", ex);
            }
        }

        /// <summary>
        /// Triggers a new measurement in single shot mode.
        /// </summary>
        /// <exception cref="ChipException">Thrown if I2C write/read operation fails</exception>
        private void triggerMeasurement()
        {
            try
            {
                // The caller must already have selected the chip. The read-modify-write keeps the
                // averaging and conversion times and only rewrites the mode bits.
                I2CModule.Write(new byte[] { configurationRegister });
                I2CModule.Read(2, out byte[] result);
                result[1] = (byte)(result[1] & 0xFB);   // clear continuous mode bit B2
                result[1] = (byte)(result[1] | 0x03);   // set bus and shunt to single shot
                // After the two edits, mode bits 2..0 are 0b011 whatever they held before.
                I2CModule.Write(new byte[] { configurationRegister, result[0], result[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"TriggerMeasurement", ex);
            }
        }

        /// <summary>
        /// Selects the chip and sets mode bits 2..0 to 0b110 through the same read-modify-write.
        /// </summary>
        public void StartContinuousBusVoltage()
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { configurationRegister });
                I2CModule.Read(2, out byte[] result);
                result[1] = (byte)(result[1] & 0xFE);   // clear shunt measurement bit B0
                result[1] = (byte)(result[1] | 0x06);   // set bus to continuous mode
                I2CModule.Write(new byte[] { configurationRegister, result[0], result[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetBusVoltageRegister", ex);
            }
        }

        /// <summary>
        /// Reads whatever bus value the chip holds, without triggering or waiting, so
        /// StartContinuousBusVoltage must be called first. Any triggered read in between puts the
        /// chip back into single-shot mode.
        /// </summary>
        public void GetBusVoltageRegisterContinuous(out short value)
        {
            try
            {
                value = 0;
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { busVoltageRegister });
                I2CModule.Read(2, out byte[] result);
                // The bytes combine high byte first as in the triggered read, and the result
                // scales by LSB_BUS in the same way.
                value = result[1];
                short temp = result[0];
                temp = (short)(temp << 8);
                value = (short)(value | temp);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"GetBusVoltageRegister", ex);
            }
        }
    }
}
