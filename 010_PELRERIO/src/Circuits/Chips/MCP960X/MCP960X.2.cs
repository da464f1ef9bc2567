/*
 * Configures and reads a thermocouple-to-digital converter through an I2C module. It sets the
 * thermocouple type and filter, the ADC resolution and four alert channels. It reads hot, cold or
 * delta temperature words and a status byte, and converts raw words using a 0.0625 step. Each bus
 * method sets the slave address, writes a register number, then writes data after it or reads
 * bytes back. The sensor register is read-modify-written, while the device and alert registers are
 * overwritten outright. A single private lookup maps each alert channel to its config, limit and
 * hysteresis registers. Driver errors become ChipException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Utilities;
using System;
using System.ComponentModel;

namespace PELRERIO.Circuits.Chips.MCP960X
{
    public class MCP960X
    {
        #region XML
        /*
        <module name="MCP9600_HOT" id="U1" class="MCP960X">
            <i2cModule>I2C_Module_HotPlate_1.2</i2cModule>
            <i2cAddress>1000111</i2cAddress>
            <thermoCoupleType>Type_K</thermoCoupleType>
        </module>
        */
        #endregion

        private enum Registers : byte
        {
            /// <summary>
            /// Register addresses. The methods below use the same numbers as literals, for example
            /// 0x04 for status, 0x05 for sensor configuration and 0x06 for device configuration.
            /// </summary>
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
            ALERT_4_LIMIT = 0x13
        }

        public byte I2CAddress { get; private set; }

        public const double MIN_TEMP_CELSIUS = -200.0;
        public const double MAX_TEMP_CELSIUS = 1800.0;

        Interface_I2CModule i2cModule { get; set; }

        readonly string chipName = "MCP960X";

        public MCP960X(Interface_I2CModule i2cModule, byte i2cAddress)
        {
            this.I2CAddress = i2cAddress;
            this.i2cModule = i2cModule ?? throw new ArgumentNullException("i2cModule");
        }

        /// <summary>
        /// Order: sensor register, then device register, then alerts. Each alert is disabled,
        /// active low and falling, with a raw limit of -200. SetAlertConfig does not scale the
        /// limit, so the register receives 0xFF 0x38.
        /// </summary>
        public void SetDefaultConfig()
        {
            // Configurar tipo de termopar y valor de filtro
            SetSensorConfiguration(ThermoCoupleType.Type_K, FilterCoefficient.N_4);

            // Configurar la resolución en el convertor
            SetDeviceConfiguration(ADCMeasurementResolution.Bits16);

            // Configurar valores máximos y mínimos, histéresis, señal de alerta y estado de los pines de alerta
            SetAlertConfig(Alerts.Alert0, -200, 0, TemperatureDirection.Falling, false, false);
            SetAlertConfig(Alerts.Alert1, -200, 0, TemperatureDirection.Falling, false, false);
            SetAlertConfig(Alerts.Alert2, -200, 0, TemperatureDirection.Falling, false, false);
            SetAlertConfig(Alerts.Alert3, -200, 0, TemperatureDirection.Falling, false, false);
        }

        /// <summary>
        /// Touches only the sensor and device registers; existing alert settings stay as they are.
        /// </summary>
        public void SetConfig(ThermoCoupleType thermoCoupleType, FilterCoefficient filterCoefficient, ADCMeasurementResolution adcMeasurementResolution)
        {
            // Configurar tipo de termopar y valor de filtro
            SetSensorConfiguration(thermoCoupleType, filterCoefficient);
            // Configurar la resolución en el convertor
            SetDeviceConfiguration(adcMeasurementResolution);
        }

        /// <summary>
        /// Two separate bus reads with no lock between them. Each helper throws its own
        /// ChipException if its read fails.
        /// </summary>
        public void GetConfig(out ThermoCoupleType thermoCoupleType, out FilterCoefficient filterCoefficient, out ADCMeasurementResolution adcMeasurementResolution)
        {
            // Configurar tipo de termopar y valor de filtro
            GetSensorConfiguration(out thermoCoupleType, out filterCoefficient);
            // Configurar la resolución en el convertor
            GetDeviceConfiguration(out adcMeasurementResolution);
        }

        public bool IsAlertSharp(Alerts alertChannel)
        {
            try
            {
                // For an unknown channel the lookup returns 0 for all three registers, so this
                // reads register 0x00.
                this.getAlertConfigRegisterByChannel(alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis);

                i2cModule.SetSlaveAddress(I2CAddress);
                
                i2cModule.Write(new byte[] { regConfig });

                byte[] buffer;
                i2cModule.Read(1, out buffer);

                // Tests bit 0x01, the same bit SetAlertConfig sets from enableAlert. The method
                // returns true after SetAlertConfig(..., enableAlert: true).
                return (buffer[0] & 0x01) == 0x01;
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "GetConfig(" + EnumDescription.GetDescription(alertChannel) + ")", exception);
            }
        }

        public void SetAlertConfig(Alerts alertChannel, short alertLimit, short alertHysteresis, TemperatureDirection temperatureDirection, bool activeHigh, bool enableAlert)
        {
            try
            {
                this.getAlertConfigRegisterByChannel(alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis);

                i2cModule.SetSlaveAddress(I2CAddress);
                
                // The limit is sent high byte first. For example, -200 (0xFF38) writes 0xFF then
                // 0x38.
                i2cModule.Write(new byte[] { regLimit, (byte)((alertLimit & 0xFF00) >> 8), (byte)(alertLimit & 0xFF) });
                
                // Only the low 8 bits of the hysteresis are sent. For example, 300 (0x12C) writes
                // 0x2C.
                i2cModule.Write(new byte[] { regHysteresis, (byte)(alertHysteresis & 0xFF) });


                // The config byte is built from zero, so only bits 0x08 (rising), 0x04 (active
                // high) and 0x01 (enabled) can end up set, and the "& ~" branches leave 0. Rising,
                // active low and enabled gives 0x09.
                byte config = 0x00;
                config = (temperatureDirection == TemperatureDirection.Rising) ? (byte)(config | 0x08) : (byte)(config & ~0x08);
                config = activeHigh ? (byte)(config | 0x04) : (byte)(config & ~0x04);
                config = enableAlert ? (byte)(config | 0x01) : (byte)(config & ~0x01);
                
                i2cModule.Write(new byte[] { regConfig, config });
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "SetAlertConfig(" + EnumDescription.GetDescription(alertChannel) + "," + "alert limit:" + alertLimit.ToString() + "," + "alert hysteresis:" + alertHysteresis.ToString() + ")", exception);
            }
        }

        public void GetAlertConfig(Alerts alertChannel, out short alertLimit, out short alertHysteresis, out TemperatureDirection temperatureDirection, out bool activeHigh, out bool enableAlert)
        {
            // Set first to satisfy definite assignment. activeHigh and enableAlert are assigned
            // only at the end of the try, which is allowed because the catch always throws.
            alertLimit = 0;
            alertHysteresis = 0;
            temperatureDirection = TemperatureDirection.Falling;

            try
            {
                this.getAlertConfigRegisterByChannel(alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis);

                i2cModule.SetSlaveAddress(I2CAddress);
                i2cModule.Write(new byte[] { regLimit});
                
                // Buffer para lectura del registro
                byte[] buffer;
                i2cModule.Read(2, out buffer);
                // Reassembled high byte first, and the short cast restores the sign. For example,
                // 0xFF 0x38 gives -200.
                alertLimit = (short)((buffer[0] << 8) | (buffer[1]));


                i2cModule.Write(new byte[] { regHysteresis });
                
                i2cModule.Read(1, out buffer);
                // The hysteresis comes back as an unsigned byte in the range 0-255, never
                // negative.
                alertHysteresis = (short)(buffer[0]);


                i2cModule.Write(new byte[] { regConfig });
                
                i2cModule.Read(1, out byte[] buffer2);
                // Decodes the same three bits that SetAlertConfig encodes.
                temperatureDirection = ((buffer2[0] & 0x08) == 0x08) ? TemperatureDirection.Rising : TemperatureDirection.Falling;
                activeHigh = (buffer2[0] & 0x04) == 0x04;
                enableAlert = (buffer2[0] & 0x01) == 0x01;
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "GetAlertConfig(" + EnumDescription.GetDescription(alertChannel) + ")", exception);
            }
        }

        public void GetTemperature(out short temperatureValue, TemperatureType temperatureType = TemperatureType.Hot)
        {
            // The TemperatureType values (1, 2, 3) are not register numbers, so this switch maps
            // Hot to 0x00, Delta to 0x01 and Cold to 0x02. Any other value keeps 0x00.
            byte registerTemp = 0x00;
            switch (temperatureType)
            {
                case TemperatureType.Hot:
                    registerTemp = 0x00;
                    break;
                case TemperatureType.Cold:
                    registerTemp = 0x02;
                    break;
                case TemperatureType.Delta:
                    registerTemp = 0x01;
                    break;
                default:
                    break;
            }

            try
            {
                temperatureValue = 0;
                i2cModule.SetSlaveAddress(I2CAddress);
                
                i2cModule.Write(new byte[] { registerTemp });
                
                i2cModule.Read(2, out byte[] buffer);
                uint temperature = 0;
                // The two bytes are combined high byte first, and the short cast makes words of
                // 0x8000 and above negative. For example, 0x01 0x90 gives 400, which
                // ConvertDigitalToAnalog turns into 25.0.
                temperature = ((uint)buffer[0] << 8) | (temperature | buffer[1]);
                temperatureValue = (short)(temperature);
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "GetShuntVoltageRegister", exception);
            }
        }

        public void GetStatus(out bool openCircuit,  out bool shortCircuit, out bool alert1, out bool alert2, out bool alert3, out bool alert4)
        {
            // All flags default to false. Each one becomes true only when its bit is set in the
            // status byte.
            openCircuit = false;
            shortCircuit = false;
            alert1 = false;
            alert2 = false;
            alert3 = false;
            alert4 = false;
            
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                
                i2cModule.Write(new byte[] { 0x04 });
                
                i2cModule.Read(1, out byte[] buffer);
                byte status = buffer[0];

                // Bits 0-3 map to alert1-alert4, bit 4 to openCircuit and bit 5 to shortCircuit.
                // Bits 6 and 7 are ignored. A status of 0x11 sets alert1 and openCircuit.
                if ((status & 0x01) == 0x01) { alert1 = true; }
                if ((status & 0x02) == 0x02) { alert2 = true; }
                if ((status & 0x04) == 0x04) { alert3 = true; }
                if ((status & 0x08) == 0x08) { alert4 = true; }
                if ((status & 0x10) == 0x10) { openCircuit = true; }
                if ((status & 0x20) == 0x20) { shortCircuit = true; }
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "GetShuntVoltageRegister", exception);
            }
        }

        public void old_ConvertDigitalToAnalog(short digitalValue, out double analogValue, TemperatureType type)
        {
            double lsb = 0.0625;

            switch (type)
            {
                case TemperatureType.Hot:
                case TemperatureType.Delta:
                    // Hot and Delta are left unchanged by the 0xFFFF mask. Every other type is cut
                    // to 12 bits, so a Cold word of -16 (0xFFF0) becomes 4080 and converts to
                    // 255.0.
                    digitalValue = (short)(digitalValue & 0xFFFF);
                    break;
                default:
                    digitalValue = (short)(digitalValue & 0x0FFF);
                    break;
            }

            int sign = (byte)((digitalValue & 0x8000) >> 15);
            if (sign > 0)
            {
                analogValue = (double)(digitalValue * lsb);
            }
            else
            {
                analogValue = (double)(digitalValue * lsb);
            }
        }

        /// <summary>
        /// Every type uses the same 0.0625 scale. For example, 400 gives 25.0 and -200 gives -12.5.
        /// </summary>
        public void ConvertDigitalToAnalog(short digitalValue, out double analogValue, TemperatureType type = TemperatureType.Hot)
        {
            double lsb = 0.0625;

            switch (type)
            {
                case TemperatureType.Hot:
                    
                    analogValue = (double)(digitalValue * lsb);
                    break;
                case TemperatureType.Cold:

                    analogValue = (double)(digitalValue * lsb);
                    break;
                case TemperatureType.Delta:
                default:

                    analogValue = (double)(digitalValue * lsb);
                    break;
            }

            
        }

        public void ConvertAnalogToDigital(double analogValue, double lsb, out short digitalValue)
        {
            // The cast truncates toward zero. With lsb 0.0625, an input of 25.03 gives 400.48 and
            // then 400.
            digitalValue = (short)(analogValue / lsb);
        }

        /// <summary>
        /// Returns a wait in milliseconds for each resolution. Any value outside the four defined
        /// ones falls to the 800 ms default.
        /// </summary>
        public int WaitTimeMillisecondsBetweenMeasurements(ADCMeasurementResolution resolution)
        {
            switch (resolution)
            {
                case ADCMeasurementResolution.Bits18:
                    return 800;
                case ADCMeasurementResolution.Bits16:
                    return 700;
                case ADCMeasurementResolution.Bits14:
                case ADCMeasurementResolution.Bits12:
                    return 600;
                default:
                    return 800; // 18-Bit resolution
            }
        }

        /// <summary>
        /// Only points the module at this chip; nothing is sent on the bus.
        /// </summary>
        public void Enter()
        {
            i2cModule.SetSlaveAddress(I2CAddress);
        }

        private void SetSensorConfiguration(ThermoCoupleType thermoCoupleType, FilterCoefficient filterCoefficient)
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                
                i2cModule.Write(new byte[] { 0x05 });

                i2cModule.Read(1, out byte[] buffer);
                // Mask 0x8F clears bits 4-6 for the type, and mask 0xF8 clears bits 0-2 for the
                // filter. Bits 7 and 3 keep what was read. For example, a read of 0x83 with Type_J
                // and N_4 becomes 0x94.
                buffer[0] = (byte)(buffer[0] & 0x8F); // Reset Thermocouple Bits
                buffer[0] = (byte)(buffer[0] | (((int)thermoCoupleType) << 4));

                buffer[0] = (byte)(buffer[0] & 0xF8); // Reset Filter Bits
                buffer[0] = (byte)(buffer[0] | (int)filterCoefficient);

                i2cModule.Write(new byte[] { 0x05, buffer[0] });
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "SetSensorConfiguration(" + EnumDescription.GetDescription(thermoCoupleType) + "," + EnumDescription.GetDescription(filterCoefficient) + ")", exception);
            }
        }

        private void GetSensorConfiguration(out ThermoCoupleType thermoCoupleType, out FilterCoefficient filterCoefficient)
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                
                i2cModule.Write(new byte[] { 0x05 });
                
                i2cModule.Read(1, out byte[] buffer);
                // The inverse of SetSensorConfiguration: the type is taken from bits 4-6 and the
                // filter from bits 0-2.
                byte read = (byte)(buffer[0] & 0x70);
                thermoCoupleType = (ThermoCoupleType)(uint)(read >> 4);
                read = (byte)(buffer[0] & 0x07);
                filterCoefficient = (FilterCoefficient)read;
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "GetSensorConfiguration(" + EnumDescription.GetDescription(ThermoCoupleType.Type_K) + "," + EnumDescription.GetDescription(FilterCoefficient.N_0) + ")", exception);
            }
        }

        private void SetDeviceConfiguration(ADCMeasurementResolution adcMeasurementResolution)
        {
            // Starts at 0x80, so bit 7 is always written as 1. The resolution goes into bits 5-6
            // and bits 0-4 are written as 0. Bits16 gives 0xA0 and Bits12 gives 0xE0.
            byte data = 0x80;

            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                
                data = (byte)(data | (((uint)adcMeasurementResolution) << 5));
                
                i2cModule.Write(new byte[] { 0x06, data });
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "SetConfig(" + EnumDescription.GetDescription(adcMeasurementResolution) + ")", exception);
            }
        }

        private void GetDeviceConfiguration(out ADCMeasurementResolution adcMeasurementResolution)
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);

                i2cModule.Write(new byte[] { 0x06 });

                i2cModule.Read(1, out byte[] buffer);
                // Only bits 5-6 are decoded; bit 7 and the low bits are ignored.
                byte read = (byte)(buffer[0] & 0x60);
                adcMeasurementResolution = (ADCMeasurementResolution)(uint)(read >> 5);
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "SetConfig(" + EnumDescription.GetDescription(ADCMeasurementResolution.Bits18) + ")", exception);
            }
        }

        /// <summary>
        /// For channel n from 0 to 3, the config register is 0x08+n, the hysteresis register 0x0C+n
        /// and the limit register 0x10+n. Any other value leaves all three registers at 0.
        /// </summary>
        private void getAlertConfigRegisterByChannel(Alerts alertChannel, out byte regConfig, out byte regLimit, out byte regHysteresis)
        {
            regConfig = 0;
            regLimit = 0;
            regHysteresis = 0;
            switch (alertChannel)
            {
                case Alerts.Alert0:
                    regConfig = 0x08;
                    regLimit = 0x10;
                    regHysteresis = 0x0C;
                    break;
                case Alerts.Alert1:
                    regConfig = 0x09;
                    regLimit = 0x11;
                    regHysteresis = 0x0D;
                    break;
                case Alerts.Alert2:
                    regConfig = 0x0A;
                    regLimit = 0x12;
                    regHysteresis = 0x0E;
                    break;
                case Alerts.Alert3:
                    regConfig = 0x0B;
                    regLimit = 0x13;
                    regHysteresis = 0x0F;
                    break;
                default:
                    break;
            }
        }

        #region Enum
        /// <summary>
        /// These values are selectors that GetTemperature translates; they are not the register
        /// addresses.
        /// </summary>
        public enum TemperatureType : uint
        {
            [Description("Hot")]
            Hot = 0x01,
            [Description("Cold")]
            Cold = 0x02,
            [Description("Delta")]
            Delta = 0x03
        }

        /// <summary>
        /// Three-bit codes that SetSensorConfiguration shifts into bits 4-6 of register 0x05.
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
        /// Three-bit codes written into bits 0-2 of register 0x05.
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
            N_7 = 0x07
        }

        /// <summary>
        /// Two-bit codes shifted into bits 5-6 of register 0x06. They are also the keys for
        /// WaitTimeMillisecondsBetweenMeasurements.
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
        /// Rising corresponds to bit 0x08 in an alert config register; Falling leaves that bit
        /// clear.
        /// </summary>
        public enum TemperatureDirection : uint
        {
            [Description("Rising")]
            Rising = 0x01,
            [Description("Falling")]
            Falling = 0x00,
        }

        /// <summary>
        /// Channel numbers that getAlertConfigRegisterByChannel maps to register triplets.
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
        #endregion
    }
}
