/*
 * Reads and configures an INA228 monitor over I2C through an II2CModule. Each register access
 * writes the register number, then either reads two or three big-endian bytes or writes the number
 * followed by two new bytes. Configuration changes are read-modify-write, so bit fields that are
 * not touched keep their values. The measurement methods set the mode nibble via
 * SetMeasurementMode and poll WaitOnConversionReady before each read. They return raw signed
 * counts for voltages and degrees Celsius for temperature, and driver faults caught in try blocks
 * are rethrown as ChipException with the chip, address and operation.
 */
using System;
using System.ComponentModel;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Utilities;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Cards.Exceptions;

namespace PELRERIO.Circuits.Chips.INA228
{
    public class INA228
    {
        /// <summary>
        /// Written to the module at the start of each public operation; the private Read helpers
        /// rely on the caller having already done so.
        /// </summary>
        public byte I2CAddress { get; private set; }
        private II2CModule Module { get; set; }

        private readonly String chipName = "INA228";
        public INA228(II2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            this.Module = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }
     
        //Konfigurationsregister	
        private const byte REG_CONFIG = 0;
        //ADC Konfigurationsregister	
        private const byte REG_ADC_CONFIG = 1;
        //Kalibrierungsregister	
        private const byte REG_SHUNT_CAL = 2;
        //Register zur Temperaturkompensation	
        private const byte REG_SHUNT_TEMPCO = 3;
        //Shunt-Spannungsregister	
        private const byte REG_VSHUNT = 4;
        //Bus‑Spannungsregister	
        private const byte REG_VBUS = 5;
        //Temperaturregister	
        private const byte REG_DIETEMP = 6;
        //Stromregister	
        private const byte REG_CURRENT = 7;
        //Leistungsregister	
        private const byte REG_POWER = 8;
        //Energieregister	
        private const byte REG_ENERGY = 9;
        //Ladungsregister	
        private const byte REG_CHARGE = 10;
        //Diagnose alarm register	
        private const byte REG_DIAG_ALERT = 11;
        //Schwellenregister für Shunt-Überspannung	
        private const byte REG_SHUNT_OVERV_THRESHOLD = 12;
        //Schwellenregister für Shunt-Unterspannung	
        private const byte REG_SHUNT_UNDERV_THRESHOLD = 13;
        //Schwellenregister für Bus-Überspannung	
        private const byte REG_BUS_OVERV_THRESHOLD = 14;
        //Schwellenregister für Bus-Unterspannung	
        private const byte REG_BUS_UNDERV_THRESHOLD = 15;
        //Temperatur hat ein Limit überschritten	
        private const byte REG_TEMP_LIMIT = 16;
        //Leistung hat ein Limit überschritten	
        private const byte REG_PWR_LIMIT = 17;
        //Hersteller ID	
        private const byte REG_MANUFACTURER_ID = 62;
        //Gerätekennung	
        private const byte REG_DEVICE_ID = 63;

        /// <summary>
        /// Shunt full scale for each range, equal to the matching LSB times 2^19, the largest
        /// magnitude of the 20-bit signed count: 0.0000003125 × 524288 = 0.16384 and 0.000000078125
        /// × 524288 = 0.04096.
        /// </summary>
        public const double RANGE_MAX_VSHUNT_R0 = 0.16384;
        public const double RANGE_MAX_VSHUNT_R1 = 0.040960;

        /// <summary>
        /// Volts per count for the raw shunt, bus and temperature values. The two shunt values pair
        /// with the R0/R1 full-scale values above; for example, 51200 bus counts × LSB_VBUS = 10 V.
        /// </summary>
        public const double LSB_VSHUNT_R0 = 0.0000003125; //3.125 µV/LSB
        public const double LSB_VSHUNT_R1 = 0.000000078125; //78.125 nV/LSB
        public const double LSB_VBUS = 0.0001953125; //195.3125 µV/LSB
        public const double LSB_TEMP = 0.0078125; //7.8125 m°C/LSB

        /// <summary>
        /// Budget for WaitOnConversionReady, counted only in 2 ms sleep steps, so time spent on the
        /// I2C transfers adds to the real wait.
        /// </summary>
        private const int MAX_WAIT_CONVERSION_READY_MS = 30000;

        /// <summary>
        /// Values fill the upper nibble of the ADC configuration high byte: 0x1 bus, 0x2 shunt and
        /// 0x4 temperature, with 0x8 added for continuous. Flags can therefore be ORed, e.g. 0xA0 |
        /// 0x90 | 0xC0 = 0xF0.
        /// </summary>
        private enum Mode : byte
        {
            TRIGGERED_BUS_VOLTAGE = 0x10,
            TRIGGERED_SHUNT_VOLTAGE = 0x20,
            TRIGGERED_TEMPERATURE = 0x40,
            SHUTDOWN = 0x80,
            CONTINUOUS_BUS_VOLTAGE = 0x90,
            CONTINUOUS_SHUNT_VOLTAGE = 0xA0,
            CONTINUOUS_TEMPERATURE = 0xC0,
        };

        /// <summary>
        /// Values 0–7 go straight into the 3-bit averaging field, which is bits 2..0 of the
        /// register's low byte; Description holds the sample count used in messages.
        /// </summary>
        public enum AveragingMode : uint
        {
            [Description("1")]
            A1 = 0,
            [Description("4")]
            A4 = 1,
            [Description("16")]
            A16 = 2,
            [Description("64")]
            A64 = 3,
            [Description("128")]
            A128 = 4,
            [Description("256")]
            A256 = 5,
            [Description("512")]
            A512 = 6,
            [Description("1024")]
            A1024 = 7,
        };

        /// <summary>
        /// Values 0–7 fill a 3-bit field; the same enum serves both the shunt field and the bus
        /// field.
        /// </summary>
        public enum ConversionTime : uint
        {
            [Description("50µs")]
            CT50MicroSec = 0,
            [Description("84µs")]
            CT84MicroSec = 1,
            [Description("150µs")]
            CT150MicroSec = 2,
            [Description("280µs")]
            CT280MicroSec = 3,
            [Description("540µs")]
            CT540MicroSec = 4,
            [Description("1052µs")]
            CT1052MicroSec = 5,
            [Description("2074µs")]
            CT2074MicroSec = 6,
            [Description("4120µs")]
            CT4120MicroSec = 7,
        };

        public enum AlertFunction
        {
            [Description("SOL")]
            SOL = 0,
            [Description("SUL")]
            SUL = 1,
            [Description("BOL")]
            BOL = 2,
            [Description("BUL")]
            BUL = 3,
            [Description("POL")]
            POL = 4,
            [Description("None")]
            None = 5,
        };

        /// <summary>
        /// Converts by underlying number, so the GlobalEnums members must carry the same values 0–7
        /// as AveragingMode and ConversionTime.
        /// </summary>
        public void SetConfig(GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA228ConversionTime shuntVoltageConversionTime, GlobalEnums.INA228ConversionTime busVoltageConversionTime)
        {
            SetConfig((AveragingMode)averagingMode, (ConversionTime)shuntVoltageConversionTime, (ConversionTime)busVoltageConversionTime);
        }

        public void GetConfig(out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA228ConversionTime shuntConversionTime, out GlobalEnums.INA228ConversionTime busConversionTime)
        {
            GetConfig(out AveragingMode  aMode, out var sConv, out var bConv);
            averagingMode = (GlobalEnums.INAAveragingMode)aMode;
            shuntConversionTime = (GlobalEnums.INA228ConversionTime) sConv;
            busConversionTime = (GlobalEnums.INA228ConversionTime) bConv;
        }

        /// <summary>
        /// Changes only the averaging field and the two conversion-time fields; the mode nibble and
        /// bits 5..3 of the low byte keep the values read back.
        /// </summary>
        public void SetConfig(AveragingMode averagingMode, ConversionTime shuntVoltageConversionTime, ConversionTime busVoltageConversionTime)
        {
            try
            {
                Module.SetSlaveAddress(I2CAddress);

                //Default Settings:
                //averagingMode = A_1  
                //shuntVoltageConversionTime = CT_1052 ys
                //busVoltageConversionTime = CT_1052  ys

                Module.Write(new byte[] { REG_ADC_CONFIG });
                // rData[0] is the high byte and rData[1] the low byte, in the same order they are
                // written back below.
                Module.Read(2, out var rData);

                rData[1] = (byte)(rData[1] & 0xF8);
                rData[1] = (byte)(rData[1] | (uint)averagingMode);

                // The shunt conversion time straddles both bytes: its low two bits go to bits 7..6
                // of the low byte and its top bit to bit 0 of the high byte. For CT1052MicroSec =
                // 5 (101b), 5 << 6 = 0x140 truncates to 0x40, and 5 >> 2 = 1 sets high-byte bit 0.
                rData[1] = (byte)(rData[1] & 0x3F);
                rData[0] = (byte)(rData[0] & 0xFE);
                rData[1] = (byte)(rData[1] | (uint)shuntVoltageConversionTime << 6);
                rData[0] = (byte)(rData[0] | ((uint)shuntVoltageConversionTime >> 2));

                // The bus conversion time occupies bits 3..1 of the high byte, e.g. 5 << 1 = 0x0A.
                rData[0] = (byte)(rData[0] & 0xF1);
                rData[0] = (byte)(rData[0] | (uint)busVoltageConversionTime << 1);

                Module.Write(new byte[] { REG_ADC_CONFIG, rData[0], rData[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"SetConfig({averagingMode.GetDescription()},{shuntVoltageConversionTime.GetDescription()},{busVoltageConversionTime.GetDescription()})", ex);
            }
        }

        public void SetConfig(AlertFunction alertFunktion, short alertLimit)
        {
            try
            {
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"SetConfig({alertFunktion.GetDescription()},{alertLimit})", ex);
            }
        }

        /// <summary>
        /// Decodes the same bit positions that SetConfig writes. For a high byte of 0x0B and a low
        /// byte of 0x40 this gives averaging 0, shunt (1 &lt;&lt; 2) | 1 = 5 and bus 0x0A &gt;&gt;
        /// 1 = 5.
        /// </summary>
        public void GetConfig(out AveragingMode averagingMode, out ConversionTime shuntConversionTime, out ConversionTime busConversionTime)
        {
            try
            {
                Module.SetSlaveAddress(I2CAddress);

                Module.Write(new byte[] { REG_ADC_CONFIG });
                Module.Read(2, out var rData);

                averagingMode = (AveragingMode)(uint)(rData[1] & 0b111);
                shuntConversionTime = (ConversionTime)((uint)(((rData[0] & 0b1) << 2) | ((rData[1] & 0b11000000) >> 6)));
                busConversionTime = (ConversionTime)((uint)((rData[0] & 0b1110) >> 1));
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetConfig", ex);
            }
        }

        public void GetConfig(out AlertFunction alertFunktion, out short alertLimit)
        {
            try
            {
                alertLimit = 0;
                alertFunktion = AlertFunction.None;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetConfig", ex);
            }
        }



        /// <summary>
        /// Runs all three channels continuously (nibble 0xF) and sums swAvgCount conversions,
        /// waiting for the ready flag before each set of reads. With swAvgCount 0 the loop is
        /// skipped and each 0/0 becomes NaN. Only SetMeasurementMode and WaitOnConversionReady turn
        /// driver exceptions into ChipException here; exceptions from SetSlaveAddress and from the
        /// reads propagate as thrown.
        /// </summary>
        public void GetMeasurements(out double shuntVoltage, out double busVoltage, out double temperature, uint swAvgCount = 1, bool noRestart = false)
        {
            Module.SetSlaveAddress(I2CAddress);

            //Getting all
            SetMeasurementMode(Mode.CONTINUOUS_SHUNT_VOLTAGE | Mode.CONTINUOUS_BUS_VOLTAGE | Mode.CONTINUOUS_TEMPERATURE, noRestart);

            shuntVoltage = 0;
            busVoltage = 0;
            temperature = 0;

            for (int i = 0; i < swAvgCount; ++i)
            { 
                WaitOnConversionReady();

                shuntVoltage += ReadShuntRegister();
                busVoltage += ReadBusRegister();
                temperature += ReadTemperatureRegister();
            }

            shuntVoltage = shuntVoltage / swAvgCount;
            busVoltage = busVoltage / swAvgCount;
            temperature = temperature / swAvgCount;
        }

        /// <summary>
        /// Same as the overload above but without temperature, using mode nibble 0xA | 0x9 = 0xB.
        /// </summary>
        public void GetMeasurements(out double shuntVoltage, out double busVoltage, uint swAvgCount = 1, bool noRestart = false)
        {
            Module.SetSlaveAddress(I2CAddress);

            //Getting only Vshunt and Vbus
            SetMeasurementMode(Mode.CONTINUOUS_SHUNT_VOLTAGE | Mode.CONTINUOUS_BUS_VOLTAGE, noRestart);

            shuntVoltage = 0;
            busVoltage = 0;

            for (int i = 0; i < swAvgCount; ++i)
            {
                WaitOnConversionReady();

                shuntVoltage += ReadShuntRegister();
                busVoltage += ReadBusRegister();
            }

            shuntVoltage = shuntVoltage / swAvgCount;
            busVoltage = busVoltage / swAvgCount;
        }

        //Shunt Voltage only.
        public void GetShuntVoltageRegister(out int shuntValue)
        {
            try
            {
                shuntValue = 0;
                Module.SetSlaveAddress(I2CAddress);
                // A single triggered conversion; the mode is always rewritten with no noRestart
                // check, and one raw signed count is read back.
                SetMeasurementMode(Mode.TRIGGERED_SHUNT_VOLTAGE);

                WaitOnConversionReady();

                shuntValue = ReadShuntRegister();
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetShuntVoltageRegister", ex);
            }
        }

        // swAvgCnt: perform a software averaging over the conversions
        public void GetShuntVoltageRegisterContinuous(out double shuntValue, uint swAvgCount = 1, bool noRestart = false)
        {
            Module.SetSlaveAddress(I2CAddress);
            // Shunt-only continuous mode (0xA0); noRestart skips the mode write only when the chip
            // already runs exactly this mode.
            SetMeasurementMode(Mode.CONTINUOUS_SHUNT_VOLTAGE, noRestart);

            double measResult = 0;
            for (int i = 0; i < swAvgCount; ++i)
            {
                WaitOnConversionReady();
                measResult += ReadShuntRegister();
            }
            shuntValue = measResult / swAvgCount;
        }

        /// <summary>
        /// Joins the three bytes big-endian into 24 bits, drops the low four bits to leave a 20-bit
        /// two's complement count, then sign-extends from bit 19. Bytes 00 01 00 give 0x100
        /// &gt;&gt; 4 = 16, while FF FF F0 give 0xFFFFF, which becomes -1.
        /// </summary>
        private int ReadShuntRegister()
        {
            Module.Write(new byte[] { REG_VSHUNT });
            Module.Read(3, out var rData);
            int rValueShunt = rData[2];
            rValueShunt |= rData[1] << 8;
            rValueShunt |= rData[0] << 16;
            rValueShunt >>= 4;

            // ORing with 0xFFF00000 fills bits 31..20 so the int holds the negative value.
            if ((rValueShunt & 0b10000000000000000000) > 0)
                rValueShunt = (int)(rValueShunt | 0b111111111111_00000000000000000000);

            return rValueShunt;
        }

        //Bus Voltage only.
        public void GetBusVoltageRegister(out int busValue)
        {
            try
            {
                busValue = 0;
                Module.SetSlaveAddress(I2CAddress);
                // A triggered bus conversion with an unconditional mode write, read back once as
                // raw counts.
                SetMeasurementMode(Mode.TRIGGERED_BUS_VOLTAGE);

                WaitOnConversionReady();

                busValue = ReadBusRegister();
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetBusVoltageRegister", ex);
            }
        }

        // swAvgCnt: perform a software averaging over the conversions
        public void GetBusVoltageRegisterContinuous(out double busValue, uint swAvgCount = 1, bool noRestart = false)
        {
            Module.SetSlaveAddress(I2CAddress);
            // Bus-only continuous mode (0x90), averaged in the same way as the shunt version.
            SetMeasurementMode(Mode.CONTINUOUS_BUS_VOLTAGE, noRestart);
            double measResult = 0;
            for (int i = 0; i < swAvgCount; ++i)
            { 
                WaitOnConversionReady();
                measResult += ReadBusRegister();
            }
            busValue = measResult / swAvgCount;
        }

        /// <summary>
        /// Uses the same 20-bit layout and sign extension as ReadShuntRegister.
        /// </summary>
        private int ReadBusRegister()
        {
            Module.Write(new byte[] { REG_VBUS });
            Module.Read(3, out var rData);
            int rValueBus = rData[2];
            rValueBus |= rData[1] << 8;
            rValueBus |= rData[0] << 16;
            rValueBus >>= 4;

            if ((rValueBus & 0b10000000000000000000) > 0)
                rValueBus = (int)(rValueBus | 0b111111111111_00000000000000000000);

            return rValueBus;
        }

        //Temperature only.
        public double GetTemperature(bool triggered = true)
        {
            // Triggered mode always rewrites the mode. Continuous mode passes noRestart, so the
            // write is skipped only when the nibble is exactly 0xC; a chip running 0xF is switched
            // to temperature only.
            double returnValue;
            try
            {
                Module.SetSlaveAddress(I2CAddress);
                if (triggered)
                    SetMeasurementMode(Mode.TRIGGERED_TEMPERATURE);
                else
                    SetMeasurementMode( Mode.CONTINUOUS_TEMPERATURE, noRestart: true);

                WaitOnConversionReady();

                returnValue = ReadTemperatureRegister();
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "GetTemperature", ex);
            }

            return returnValue;
        }

        /// <summary>
        /// A 16-bit two's complement value in 0.0078125 °C steps: 0x0C80 = 3200 gives 25.0 °C, and
        /// 0xFF80 sign-extends to -128, giving -1.0 °C.
        /// </summary>
        private double ReadTemperatureRegister()
        {
            Module.Write(new byte[] { REG_DIETEMP });
            Module.Read(2, out var rData);
            int rValue = rData[1];
            rValue |= rData[0] << 8;
            if ((rValue & 0x8000) != 0) rValue = (int)(rValue | 0b1111111111111111_0000000000000000);

            return (double)rValue * LSB_TEMP;
        }

        /// <summary>
        /// Sets bit 4 of the configuration register's low byte. Returns true when the bit was
        /// already set and nothing was written, or false after writing it.
        /// </summary>
        public bool SetADCRangeOne()
        {
            try
            {
                Module.SetSlaveAddress(I2CAddress);

                Module.Write(new byte[] { REG_CONFIG });
                Module.Read(2, out var rData);

                bool isRange1 = (rData[1] & 0b00010000) == (0b00010000);

                if (isRange1) return true;

                rData[1] = (byte)(rData[1] | 0b00010000);

                Module.Write(new byte[] { REG_CONFIG, rData[0], rData[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "SetADCRangeOne", ex);
            }
            return false;
        }

        /// <summary>
        /// Clears the same bit; true means it was already clear and nothing was written, false
        /// means it was written.
        /// </summary>
        public bool SetADCRangeZero()
        {
            try
            {
                Module.SetSlaveAddress(I2CAddress);

                Module.Write(new byte[] { REG_CONFIG });
                Module.Read(2, out var rData);

                bool isRange1 = (rData[1] & 0b00010000) == (0b00010000);

                if (!isRange1) return true;

                rData[1] = (byte)(rData[1] & 0b11101111);

                Module.Write(new byte[] { REG_CONFIG, rData[0], rData[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "SetADCRangeZero", ex);
            }
            return false;
        }

        /// <summary>
        /// HIGH clears bit 4 and LOW sets it, matching SetADCRangeZero and SetADCRangeOne; true
        /// means no change was needed. A range that matches neither case writes the bytes back
        /// unchanged and returns false.
        /// </summary>
        public bool SetADCRange(GlobalEnums.INA228DiffRange range)
        {
            try
            {
                Module.SetSlaveAddress(I2CAddress);

                Module.Write(new byte[] { REG_CONFIG });
                Module.Read(2, out var rData);

                switch (range)
                {
                    case GlobalEnums.INA228DiffRange.HIGH:
                        if ((rData[1] & 0b00010000) != (0b00010000))
                        {  
                            return true;
                        }
                        else
                        {
                            rData[1] = (byte)(rData[1] & 0b11101111);
                        }
                        break;
                    case GlobalEnums.INA228DiffRange.LOW:
                        if ((rData[1] & 0b00010000) == (0b00010000))
                        {
                            return true;
                        }
                        else
                        {
                            rData[1] = (byte)(rData[1] | 0b00010000);
                        }
                        break;
                }
                Module.Write(new byte[] { REG_CONFIG, rData[0], rData[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "SetADCRange", ex);
            }
            return false;
        }

        // wait for up to 30 s for conversion to take and end
        private void WaitOnConversionReady() 
        {
            try
            {
                bool rResult = false;
                int waited_ms = 0;
                while (true)
                {
                    Module.Write(new byte[] { REG_DIAG_ALERT });
      
                    Module.Read(2, out var rData);
                    // Ready when bit 1 of the diagnostic/alert register's low byte is set.
                    rResult =((rData[1] & 0b00000010) == 0b00000010);

                    if (rResult == true )
                    {
                        break;
                    }
                    // Each miss sleeps 2 ms. The timeout throws once the count passes 30000, i.e.
                    // at 30002 ms after 15001 sleeps.
                    Tools.WaitAccurate(2);
                    waited_ms += 2;

                    if (waited_ms > MAX_WAIT_CONVERSION_READY_MS)
                    {
                        throw new ChipException(chipName, I2CAddress, "WaitOnConversionReady", "Timeout, waited for: " + waited_ms +"ms, max waiting time is: " + MAX_WAIT_CONVERSION_READY_MS + "ms");
                    }
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "WaitOnConversionReady", ex);
            }
        }

        /// <summary>
        /// Rewrites only the upper nibble of the ADC configuration high byte, keeping bits 3..0 and
        /// the low byte. With noRestart true and the nibble already equal to the mode, nothing is
        /// written. Callers must set the slave address first.
        /// </summary>
        private void SetMeasurementMode(Mode mode, bool noRestart = false)
        {
            try
            {
                // see if to do something at all
                Module.Write(new byte[] { REG_ADC_CONFIG });
                Module.Read(2, out var rData);
                if (noRestart && ((rData[0] & 0xF0) == (byte)mode)) return;

                rData[0] = (byte)(rData[0] & 0x0F);
                rData[0] = (byte)(rData[0] | (byte)mode);

                Module.Write(new byte[] { REG_ADC_CONFIG, rData[0], rData[1] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "SetMeasurementMode", ex);
            }
        }
    }
}
