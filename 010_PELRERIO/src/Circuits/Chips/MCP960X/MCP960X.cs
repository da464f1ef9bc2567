/*
 * Drives one thermocouple-to-digital converter through an I2C module. Every public call sets the
 * module's slave address, writes a register pointer, then reads or writes register bytes. Any
 * AdqDriverException is wrapped in a ChipException that names the chip, the address and the
 * operation. Configuration spans two registers: the sensor register is updated read-modify-write
 * so bits outside type and filter survive, while the device register is written whole.
 * Temperatures and alert limits travel as raw signed 16-bit counts, and the static converters
 * translate them to and from degrees at a 0.0625 step. Every alert method first resolves its
 * channel to config, limit and hysteresis registers through one private helper.
 */
using System;
using System.ComponentModel;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Utilities;

namespace PELRERIO.Circuits.Chips.MCP960X
{
    public class MCP960X
    {
        /// <summary>
        /// Values 1 to 3 are selectors only: GetTemperature maps them to register addresses, where
        /// Delta is 0x01 and Cold is 0x02, so an enum value must not be sent to the bus as an
        /// address.
        /// </summary>
        public enum TemperatureType : uint
        {
            [Description("Hot")]
            Hot = 0x01,
            [Description("Cold")]
            Cold = 0x02,
            [Description("Delta")]
            Delta = 0x03,
        }

        /// <summary>
        /// Each value fits in three bits; SetSensorConfiguration shifts it into bits 4–6 of the
        /// sensor register, so Type_J (1) becomes 0x10, and GetSensorConfiguration undoes the
        /// shift.
        /// </summary>
        public enum ThermoCoupleType : uint
        {
            [Description("Type K")]
            Type_K = 0x00,
            [Description("Type J")]
            Type_J = 0x01,
            [Description("Type T")]
            Type_T = 0x02,
            [Description("Type N")]
            Type_N = 0x03,
            [Description("Type S")]
            Type_S = 0x04,
            [Description("Type E")]
            Type_E = 0x05,
            [Description("Type B")]
            Type_B = 0x06,
            [Description("Type R")]
            Type_R = 0x07,
        }

        /// <summary>
        /// Written unshifted into bits 0–2 of the sensor register; since all eight 3-bit patterns
        /// are defined here, any value read back maps to a named member.
        /// </summary>
        public enum FilterCoefficient : uint
        {
            [Description("0 - Filter off")]
            N_0 = 0x00,
            [Description("1 - Minimum filter")]
            N_1 = 0x01,
            [Description("2")]
            N_2 = 0x02,
            [Description("3")]
            N_3 = 0x03,
            [Description("4 - Mid filter")]
            N_4 = 0x04,
            [Description("5")]
            N_5 = 0x05,
            [Description("6")]
            N_6 = 0x06,
            [Description("7 - Maximum filter")]
            N_7 = 0x07,
        }

        /// <summary>
        /// A two-bit code placed in bits 5–6 of the device register; a smaller code means more bits
        /// and, per WaitTimeMillisecondsBetweenMeasurements, a longer wait.
        /// </summary>
        public enum ADCMeasurementResolution : uint
        {
            [Description("18 bit resolution")]
            Bits18 = 0x00,
            [Description("16 bit resolution")]
            Bits16 = 0x01,
            [Description("14 bit resolution")]
            Bits14 = 0x02,
            [Description("12 bit resolution")]
            Bits12 = 0x03,
        }

        /// <summary>
        /// These numbers are never written as they stand: SetAlertConfig sets bit 3 (0x08) for
        /// Rising and clears it for Falling.
        /// </summary>
        public enum TemperatureDirection : uint
        {
            [Description("Rising")]
            Rising = 0x01,
            [Description("Falling")]
            Falling = 0x00,
        }

        /// <summary>
        /// Zero-based channel numbers; getAlertConfigRegisterByChannel maps Alert0 to the registers
        /// named ALERT_1, and so on up to Alert3 and ALERT_4.
        /// </summary>
        public enum Alerts : uint
        {
            [Description("Alert 0")]
            Alert0 = 0x00,
            [Description("Alert 1")]
            Alert1 = 0x01,
            [Description("Alert 2")]
            Alert2 = 0x02,
            [Description("Alert 3")]
            Alert3 = 0x03,
        }
        #region Constants
        /// <summary>
        /// Divided by the 0.0625 step these give raw 28800 and -3200, both inside short range, so
        /// ConvertAnalogToDigital can encode either limit.
        /// </summary>
        public const double MAX_TEMP_CELSIUS = 1800.0;
        public const double MIN_TEMP_CELSIUS = -200.0;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the I2C address.
        /// </summary>
        /// <value>The I2C address.</value>
        public byte I2CAddress { get; private set; }

        /// <summary>
        /// Kept for the object's lifetime; every transaction re-sends I2CAddress through it,
        /// because the slave address is set on the module rather than passed with each transfer.
        /// </summary>
        private II2CModule i2cModule { get; set; }

        // Chip Name
        private readonly string chipName = "MCP960X";
        #endregion

        public MCP960X(II2CModule i2cModule, byte i2cAddress)
        {
            I2CAddress = i2cAddress;
            // A null module is rejected here, so no later method has to check it; nothing is sent
            // to the chip until a configuration or read method runs.
            this.i2cModule = i2cModule ?? throw new ArgumentNullException("i2cModule");
        }

        public void Enter()
        {
            i2cModule.SetSlaveAddress(I2CAddress);
        }

        /// <summary>
        /// Puts the chip in a known state: Type K, filter 4 and 16-bit resolution, then all four
        /// alert channels disabled with a limit of -3200 raw (-200 / 0.0625), zero hysteresis,
        /// falling direction and active-low output.
        /// </summary>
        public void SetDefaultConfig()
        {
            // Set Sensor Config
            SetSensorConfiguration(ThermoCoupleType.Type_K, FilterCoefficient.N_4);

            // Set Device Config
            SetDeviceConfiguration(ADCMeasurementResolution.Bits16);

            // Set Alerts
            ConvertAnalogToDigital(MCP960X.MIN_TEMP_CELSIUS, 0.0625, out short alertTemperature);
            // -3200 is sent as bytes 0xF3, 0x80; each call also writes config byte 0x00, since
            // Falling leaves bit 3 clear.
            SetAlertConfig(Alerts.Alert0, alertTemperature, 0, TemperatureDirection.Falling, false, false);
            SetAlertConfig(Alerts.Alert1, alertTemperature, 0, TemperatureDirection.Falling, false, false);
            SetAlertConfig(Alerts.Alert2, alertTemperature, 0, TemperatureDirection.Falling, false, false);
            SetAlertConfig(Alerts.Alert3, alertTemperature, 0, TemperatureDirection.Falling, false, false);
        }

        /// <summary>
        /// Sensor register first (read-modify-write), then device register (whole write); alert
        /// settings are left untouched.
        /// </summary>
        public void SetConfig(ThermoCoupleType thermoCoupleType, FilterCoefficient filterCoefficient, ADCMeasurementResolution adcMeasurementResolution)
        {
            // Set Sensor Config
            SetSensorConfiguration(thermoCoupleType, filterCoefficient);

            // Set Device Config
            SetDeviceConfiguration(adcMeasurementResolution);
        }

        /// <summary>
        /// Takes two separate register reads, so the three values do not come from one bus
        /// transaction.
        /// </summary>
        public void GetConfig(out ThermoCoupleType thermoCoupleType, out FilterCoefficient filterCoefficient, out ADCMeasurementResolution adcMeasurementResolution)
        {
            // Get Sensor Config
            GetSensorConfiguration(out thermoCoupleType, out filterCoefficient);

            // Get Device Config
            GetDeviceConfiguration(out adcMeasurementResolution);
        }

        /// <summary>
        /// Determines whether [is alert sharp] [the specified alert channel].
        /// </summary>
        /// <param name="alertChannel">The alert channel.</param>
        /// <returns><c>true</c> if [is alert sharp] [the specified alert channel]; otherwise, <c>false</c>.</returns>
        /// <exception cref="ChipException">GetConfig({0})</exception>
        public bool IsAlertSharp(Alerts alertChannel)
        {
            getAlertConfigRegisterByChannel(alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis);
            // Only AdqDriverException is wrapped; any other exception type passes through
            // unchanged.
            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Writing a lone register byte sets the chip's register pointer, so the one-byte
                // read that follows returns that register.
                i2cModule.Write(new byte[] { regConfig });

                i2cModule.Read(1, out byte[] data);

                // Bit 0 of the alert config register is the bit SetAlertConfig drives from
                // enableAlert; the other bits are ignored here.
                return (data[0] & 0x01) == 0x01;
            }
            catch (AdqDriverException ex)
            {
                // Labelled GetConfig together with the channel's Description text, such as "Alert
                // 2".
                throw new ChipException(chipName, I2CAddress, string.Format("GetConfig({0})", alertChannel.GetDescription()), ex);
            }
        }

        /// <summary>
        /// Sets the alert configuration.
        /// </summary>
        /// <param name="alertChannel">The alert channel.</param>
        /// <param name="alertLimit">The alert limit.</param>
        /// <param name="alertHysteresis">The alert hysteresis.</param>
        /// <param name="temperatureDirection">The temperature direction.</param>
        /// <param name="activeHigh">if set to <c>true</c> [active high].</param>
        /// <param name="enableAlert">if set to <c>true</c> [enable alert].</param>
        /// <exception cref="ChipException">SetAlertConfig({0},{1},{2})</exception>
        public void SetAlertConfig(Alerts alertChannel, short alertLimit, short alertHysteresis, TemperatureDirection temperatureDirection,
                                                        bool activeHigh, bool enableAlert)
        {
            // Resolves the channel before touching the bus; a value outside Alert0–Alert3 leaves
            // all three register addresses at zero.
            getAlertConfigRegisterByChannel(alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis);
            // Three separate writes follow. The limit goes high byte then low byte. Hysteresis
            // goes as its low byte only, so values outside 0–255 lose their upper bits. The config
            // byte goes last. A failure partway leaves the earlier writes applied.
            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Set the alert limit
                i2cModule.Write(new byte[] { regLimit, (byte)((alertLimit & 0xFF00) >> 8), (byte)(alertLimit & 0x00FF) });

                // Set the alert hysteresis
                i2cModule.Write(new byte[] { regHysteresis, (byte)(alertHysteresis & 0x00FF) });

                // Set the temperature alert parameters
                byte configByte = 0x00;
                // configByte starts at zero, so the clearing branches leave bits clear; bit 3
                // marks Rising, bit 2 active-high and bit 0 enable, and all other bits are always
                // written as zero. Example: Rising, active-high, enabled gives 0x0D.
                configByte = (temperatureDirection == TemperatureDirection.Rising) ? (byte)(configByte | 0x08) : (byte)(configByte & ~0x08);
                configByte = activeHigh ? (byte)(configByte | 0x04) : (byte)(configByte & ~0x04);
                configByte = enableAlert ? (byte)(configByte | 0x01) : (byte)(configByte & ~0x01);
                i2cModule.Write(new byte[] { regConfig, configByte });
            }
            catch (AdqDriverException ex)
            {
                // The message carries channel, limit and hysteresis, but not direction or the two
                // flags.
                throw new ChipException(chipName, I2CAddress, string.Format("SetAlertConfig({0},{1},{2})",
                     alertChannel.GetDescription(), "alert limit:" + alertLimit.ToString(), "alert hysteresis:" + alertHysteresis.ToString()), ex);
            }
        }

        /// <summary>
        /// Gets the alert configuration.
        /// </summary>
        /// <param name="alertChannel">The alert channel.</param>
        /// <param name="alertLimit">The alert limit.</param>
        /// <param name="alertHysteresis">The alert hysteresis.</param>
        /// <param name="temperatureDirection">The temperature direction.</param>
        /// <param name="activeHigh">if set to <c>true</c> [active high].</param>
        /// <param name="enableAlert">if set to <c>true</c> [enable alert].</param>
        /// <exception cref="ChipException">GetAlertConfig({0})</exception>
        public void GetAlertConfig(Alerts alertChannel, out short alertLimit, out short alertHysteresis, out TemperatureDirection temperatureDirection,
                                                        out bool activeHigh, out bool enableAlert)
        {
            alertLimit = 0;
            alertHysteresis = 0;
            temperatureDirection = TemperatureDirection.Falling;
            getAlertConfigRegisterByChannel(alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis);
            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Three pointer-then-read pairs in the order limit, hysteresis, config; each Write
                // selects the register that the next Read returns.
                i2cModule.Write(new byte[] { regLimit });

                i2cModule.Read(2, out byte[] data);

                // Big-endian, high byte first; the short cast restores the sign, so 0xF3, 0x80
                // reads back as -3200.
                alertLimit = (short)((data[0] << 8) | (data[1]));

                i2cModule.Write(new byte[] { regHysteresis });

                i2cModule.Read(1, out data);

                // The one-byte register is read unsigned, so hysteresis is always 0–255 here.
                alertHysteresis = (data[0]);

                i2cModule.Write(new byte[] { regConfig });

                i2cModule.Read(1, out data);

                // Decodes the same bits SetAlertConfig writes, so a set-then-get round trip
                // returns the same direction and flags.
                temperatureDirection = ((data[0] & 0x08) == 0x08) ? TemperatureDirection.Rising : TemperatureDirection.Falling;

                activeHigh = (data[0] & 0x04) == 0x04;

                enableAlert = (data[0] & 0x01) == 0x01;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("GetAlertConfig({0})", alertChannel.GetDescription()), ex);
            }
        }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        /// <param name="temperatureValue">The raw temperature value.</param>
        /// <param name="temperatureType">The temperature type.</param>
        /// <exception cref="ChipException">GetShuntVoltageRegister</exception>
        public void GetTemperature(out short temperatureValue, TemperatureType temperatureType = TemperatureType.Hot)
        {
            byte temperatureRegister = 0x00;
            // Maps the selector to a register address; an undefined value falls to default and
            // keeps 0x00, the hot-junction register.
            switch (temperatureType)
            {
                case TemperatureType.Hot:
                    temperatureRegister = 0x00;
                    break;
                case TemperatureType.Cold:
                    temperatureRegister = 0x02;
                    break;
                case TemperatureType.Delta:
                    temperatureRegister = 0x01;
                    break;
                default:
                    break;
            }
            try
            {
                //Set The Slave Address
                temperatureValue = 0;

                i2cModule.SetSlaveAddress(I2CAddress);

                i2cModule.Write(new byte[] { temperatureRegister });

                // Read the Data
                i2cModule.Read(2, out byte[] data);

                uint uintVal = 0;
                // The first byte is the high byte; casting the 16-bit result to short keeps two's
                // complement, so 0xFF38 becomes -200, which ConvertDigitalToAnalog turns into
                // -12.5.
                uintVal |= ((uint)data[0]) << 8;
                // Combine the 2 bytes
                uintVal |= (uint)(data[1]);

                // Calculate the current value
                temperatureValue = (short)uintVal;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetShuntVoltageRegister", ex);
            }
        }

        /// <summary>
        /// Reads the status register once, so every output reflects its bit at that single moment.
        /// </summary>
        public void GetStatus(out bool openCircuit, out bool shortCircuit, out bool alert1, out bool alert2, out bool alert3, out bool alert4)
        {
            uint statusReg = 0;
            openCircuit = false;
            shortCircuit = false;
            alert1 = false;
            alert2 = false;
            alert3 = false;
            alert4 = false;
            try
            {
                // Read Register
                statusReg = 0x0;

                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Assign the read address
                i2cModule.Write(new byte[] { (byte)Registers.STATUS });

                // Read the Data
                i2cModule.Read(1, out byte[] data);

                // Combine the byte
                statusReg = data[0];

                // Bits 0–3 feed alert1–alert4, bit 4 openCircuit and bit 5 shortCircuit; bits 6
                // and 7 are ignored.
                if ((statusReg & 0x01) == 0x01)
                {
                    alert1 = true;
                }
                if ((statusReg & 0x02) == 0x02)
                {
                    alert2 = true;
                }
                if ((statusReg & 0x04) == 0x04)
                {
                    alert3 = true;
                }
                if ((statusReg & 0x08) == 0x08)
                {
                    alert4 = true;
                }
                if ((statusReg & 0x10) == 0x10)
                {
                    openCircuit = true;
                }
                if ((statusReg & 0x20) == 0x20)
                {
                    shortCircuit = true;
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetShuntVoltageRegister", ex);
            }
        }


        /// <summary>
        /// Scales raw counts by 0.0625. For Cold only the low 12 bits count, read as signed, so raw
        /// 0x1190 gives 0x190 = 400, i.e. 25.0. Hot and Delta use the full signed value, so -32
        /// gives -2.0.
        /// </summary>
        public static void ConvertDigitalToAnalog(short digitalValue, out double analogValue, TemperatureType type = TemperatureType.Hot)
        {
            double lsb = 0.0625;
            if (type == TemperatureType.Cold)
            {
                analogValue = (((short)(digitalValue << 4)) >> 4) * lsb;

            }
            else {
                analogValue = (digitalValue * lsb);
            }
        }

        public void old_ConvertDigitalToAnalog(short digitalValue, out double analogValue, TemperatureType type)
        {
            double lsb = 0.0625;
            switch (type)
            {
                case TemperatureType.Hot:
                case TemperatureType.Delta:
                    digitalValue = (short)(digitalValue & 0xFFFF);
                    break;
                default:
                    digitalValue = (short)(digitalValue & 0x0FFF);
                    break;
            }
            byte sign = (byte)((digitalValue & 0x8000) >> 15);
            if (sign > 0)
            {
                analogValue = (((int)digitalValue & 0xFFFF) - 65536) * lsb;
            }
            else
            {
                analogValue = digitalValue * lsb;
            }
        }

        /// <summary>
        /// The cast after division truncates toward zero: 25.03 / 0.0625 = 400.48 gives 400. The
        /// caller chooses the step, and SetDefaultConfig passes 0.0625.
        /// </summary>
        public static void ConvertAnalogToDigital(double analogValue, double lsb, out short digitalValue)
        {
            digitalValue = (short)(analogValue / lsb);
        }

        /// <summary>
        /// Gets the wait time in milliseconds between measurements, based on the resolution
        /// </summary>
        /// <param name="resolution">The resolution.</param>
        /// <returns>System.Int32.</returns>
        public int WaitTimeMillisecondsBetweenMeasurements(ADCMeasurementResolution resolution)
        {
            // Bits18 waits 800 ms, Bits16 700 ms, Bits14 and Bits12 600 ms; any other value gets
            // the longest wait.
            switch (resolution)
            {
                case ADCMeasurementResolution.Bits18:
                    return 8 * 100;
                case ADCMeasurementResolution.Bits16:
                    return 7 * 100;
                case ADCMeasurementResolution.Bits14:
                case ADCMeasurementResolution.Bits12:
                    return 6 * 100;
                default:
                    return 8 * 100;
            }
        }

        #region Private Methods

        /// <summary>
        /// Read-modify-write of the sensor register: 0x8F clears bits 4–6 and 0xF8 clears bits 0–2,
        /// keeping bits 7 and 3 as read. Example: read 0x00, Type_T (2) and N_4 give 0x24.
        /// </summary>
        private void SetSensorConfiguration(ThermoCoupleType thermoCoupleType, FilterCoefficient filterCoefficient)
        {
            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Assign the required register
                i2cModule.Write(new byte[] { (byte)Registers.SENSOR_CONFIG});

                //Read Register Value
                i2cModule.Read(1, out byte[] data);

                //Clear the thermocouple types
                data[0] &= 0x8F;

                //Set the selected thermocouple type
                data[0] |= (byte)((uint)thermoCoupleType << 4);

                //Clear the filter coefficient
                data[0] &= 0xF8;

                //Set the selected filter coefficient
                data[0] |= (byte)filterCoefficient;

                // The register address and new value go in one write, unlike the read path, which
                // needs a separate pointer write first.
                i2cModule.Write(new byte[] { (byte)Registers.SENSOR_CONFIG, data[0] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("SetSensorConfiguration({0},{1})", thermoCoupleType.GetDescription(), filterCoefficient.GetDescription()), ex);
            }
        }

        /// <summary>
        /// Gets the sensor configuration.
        /// </summary>
        /// <param name="thermoCoupleType">Type of the thermo couple.</param>
        /// <param name="filterCoefficient">The filter coefficient.</param>
        /// <exception cref="ChipException">GetSensorConfiguration({0},{1})</exception>
        private void GetSensorConfiguration(out ThermoCoupleType thermoCoupleType, out FilterCoefficient filterCoefficient)
        {
            // Splits one byte: bits 4–6 give the thermocouple type and bits 0–2 the filter, so
            // 0x24 reads back as Type_T and N_4.
            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Assign the required register
                i2cModule.Write(new byte[] { (byte)Registers.SENSOR_CONFIG });

                //Read Register Value
                i2cModule.Read(1, out byte[] data);

                //Mask the thermocouple type bits
                byte thermoCoupleTypeValue = (byte)(data[0] & 0x70);

                //Get the thermocouple type
                thermoCoupleType = (ThermoCoupleType)(uint)(thermoCoupleTypeValue >> 4);

                //Mask the filter coefficient bits
                thermoCoupleTypeValue = (byte)(data[0] & 0x07);

                //Get the filter coefficient
                filterCoefficient = (FilterCoefficient)thermoCoupleTypeValue;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("GetSensorConfiguration({0},{1})", ThermoCoupleType.Type_K.GetDescription(), FilterCoefficient.N_0.GetDescription()), ex);
            }
        }

        /// <summary>
        /// Writes the device register whole without reading it first: bit 7 is always set, bits 5–6
        /// take the resolution and the rest become zero, so Bits16 (1) gives 0xA0.
        /// </summary>
        private void SetDeviceConfiguration(ADCMeasurementResolution adcMeasurementResolution)
        {
            byte val = 0x80;

            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Set the ADC Resolution
                val |= (byte)((uint)adcMeasurementResolution << 5);

                i2cModule.Write(new byte[] { (byte)Registers.DEVICE_CONFIG, val });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("SetConfig({0})", adcMeasurementResolution.GetDescription()), ex);
            }
        }

        private void GetDeviceConfiguration(out ADCMeasurementResolution adcMeasurementResolution)
        {
            // Masks 0x60 and shifts right by 5, so 0xA0 reads back as Bits16; any two-bit result
            // is a defined member.
            try
            {
                //Set The Slave Address
                i2cModule.SetSlaveAddress(I2CAddress);

                // Assign the required register
                i2cModule.Write(new byte[] { (byte)Registers.DEVICE_CONFIG });

                //Read Register Value
                i2cModule.Read(1, out byte[] data);

                //Mask the ADC Resolution Bits
                byte adcMeasurementResolutionValue = (byte)(data[0] & 0x60);

                //Get the ADC Resolution
                adcMeasurementResolution = (ADCMeasurementResolution)(uint)(adcMeasurementResolutionValue >> 5);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("SetConfig({0})", ADCMeasurementResolution.Bits18.GetDescription()), ex);
            }
        }

        /// <summary>
        /// Register addresses. GetTemperature uses its own switch with the same temperature
        /// addresses instead of these members.
        /// </summary>
        private enum Registers : byte
        {
            TEMP_HOT = 0x00,
            TEMP_DELTA = 0x01,
            TEMP_COLD = 0x02,
            SENSOR_CONFIG = 0x05,
            DEVICE_CONFIG = 0x06,
            STATUS = 0x04,
            ALERT_1_CONFIG = 0x08,
            ALERT_2_CONFIG = 0x09,
            ALERT_3_CONFIG = 0x0A,
            ALERT_4_CONFIG = 0x0B,
            ALERT_1_HYST = 0x0C,
            ALERT_2_HYST = 0x0D,
            ALERT_3_HYST = 0x0E,
            ALERT_4_HYST = 0x0F,
            ALERT_1_LIMIT = 0x10,
            ALERT_2_LIMIT = 0x11,
            ALERT_3_LIMIT = 0x12,
            ALERT_4_LIMIT = 0x13,
        }

        /// <summary>
        /// Gets the alert configuration register by channel.
        /// </summary>
        /// <param name="alertChannel">The alert channel.</param>
        /// <param name="regConfig">The reg configuration.</param>
        /// <param name="regLimit">The reg limit.</param>
        /// <param name="regHysteresis">The reg hysteresis.</param>
        private void getAlertConfigRegisterByChannel(Alerts alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis)
        {
            // Zeroing first gives the out parameters a value even when the switch matches no case.
            regConfig = 0;
            regLimit = 0;
            regHysteresis = 0;
            switch (alertChannel)
            {
                case Alerts.Alert0:
                    regConfig = (byte)Registers.ALERT_1_CONFIG;
                    regLimit = (byte)Registers.ALERT_1_LIMIT;
                    regHysteresis = (byte)Registers.ALERT_1_HYST;
                    break;
                case Alerts.Alert1:
                    regConfig = (byte)Registers.ALERT_2_CONFIG;
                    regLimit = (byte)Registers.ALERT_2_LIMIT;
                    regHysteresis = (byte)Registers.ALERT_2_HYST;
                    break;
                case Alerts.Alert2:
                    regConfig = (byte)Registers.ALERT_3_CONFIG;
                    regLimit = (byte)Registers.ALERT_3_LIMIT;
                    regHysteresis = (byte)Registers.ALERT_3_HYST;
                    break;
                case Alerts.Alert3:
                    regConfig = (byte)Registers.ALERT_4_CONFIG;
                    regLimit = (byte)Registers.ALERT_4_LIMIT;
                    regHysteresis = (byte)Registers.ALERT_4_HYST;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
