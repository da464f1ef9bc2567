/*
 * Drives one of eight channels of an ADQ-4X card over I2C. An LTC2606 DAC sets the channel's
 * current, and two INA226 converters read its voltage and current from their shunt-voltage
 * registers. The constructor picks the three chip addresses from tables indexed by channel number.
 * Relay, bridge-path and alert state are never read from the bus here: callers pass in port bytes
 * they hold, in which each channel owns the bit 0x80 >> ChannelIndex. The Set methods change only
 * that bit through ref parameters and leave writing the bytes out to the caller.
 */
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.Interfaces;
using INA226 = PELRERIO.Circuits.Chips.INA226;
using System;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.ADQ_4X_Components
{
    internal class Adq40Channel
    {
        /// <summary>
        /// Indexed by channel number; channel n and channel n + 4 get the same DAC address, and the
        /// two ADC tables below repeat the same way.
        /// </summary>
        private static readonly byte[] i2CAddressDac =
        {
            0x10,
            0x11,
            0x12,
            0x13,
            0x10,
            0x11,
            0x12,
            0x13
        };

        private static readonly byte[] i2CAddressAdcVoltage =
        {
            0x43,
            0x45,
            0x47,
            0x49,
            0x43,
            0x45,
            0x47,
            0x49
        };

        /// <summary>
        /// Each current converter sits one address below the voltage converter of the same channel,
        /// for example 0x42 and 0x43 for channels 0 and 4.
        /// </summary>
        private static readonly byte[] i2CAddressAdcCurrent =
        {
            0x42,
            0x44,
            0x46,
            0x48,
            0x42,
            0x44,
            0x46,
            0x48
        };

        private readonly INA226.INA226 adcVoltage;
        private readonly INA226.INA226 adcCurrent;

        private readonly Circuits.Chips.LTC2606.LTC2606 adq40Dac;

        /// <summary>
        /// Divisor applied after scaling the voltage converter's raw reading. With the default
        /// 0.004, a raw count of 1600 (4 mV at 2.5 µV per count) reads as 1.0.
        /// </summary>
        private readonly double voltageFactor;
        private double corrFactor_CurrentIntercept;
        private double corrFactor_CurrentSlope = 1;
        private double corrFactor_VoltageIntercept;
        private double corrFactor_VoltageSlope = 1;

        public Adq40Channel(uint channelIndex, II2CModule i2CModule, double voltageFactor = 0.004)
        {
            this.voltageFactor = voltageFactor;
            I2CModule = i2CModule;
            // Rejects indexes above 7 before the eight-entry address tables are indexed, so a bad
            // index raises ArgumentException rather than an index error.
            if (channelIndex > 7 || channelIndex < 0)
            {
                throw new ArgumentException("adq40BoardChannel invalid, only 0-7");
            }

            ChannelIndex = channelIndex;
            adq40Dac = new Circuits.Chips.LTC2606.LTC2606(I2CModule, i2CAddressDac[ChannelIndex]);
            adcVoltage = new INA226.INA226(I2CModule, i2CAddressAdcVoltage[ChannelIndex]);
            adcCurrent = new INA226.INA226(I2CModule, i2CAddressAdcCurrent[ChannelIndex]);
        }

        public uint ChannelIndex { get; private set; }
        private II2CModule I2CModule { get; }

        public GlobalEnums.RelayValue GetMainRelay(byte portByte)
        {
            // Channel 0 owns bit 7 (0x80) and channel 7 owns bit 0; for channel 2 the mask is
            // 0x20, and a set bit reads as On.
            if ((0x80 >> (int)ChannelIndex & portByte) > 0)
            {
                return GlobalEnums.RelayValue.On;
            }

            return GlobalEnums.RelayValue.Off;
        }

        public void SetMainRelay(ref byte portByte, GlobalEnums.RelayValue mainRelay)
        {
            switch (mainRelay)
            {
                case GlobalEnums.RelayValue.On:
                    portByte |= (byte)(0x80 >> (int)ChannelIndex);
                    break;

                // Any value other than On clears the channel's bit. Complementing, setting and
                // complementing back equals portByte &= ~mask, so 0xFF for channel 1 becomes 0xBF.
                default:
                    portByte = (byte)~portByte;
                    portByte |= (byte)(0x80 >> (int)ChannelIndex);
                    portByte = (byte)~portByte;
                    break;
            }
        }

        public void SetPath(ref byte portByteSelect, ref byte portByteEnable, ADQ_4X.Bridge bridge)
        {
            // Per channel bit, None clears select and enable, One clears select and sets enable,
            // and Two sets both. Other Bridge values leave both bytes unchanged.
            switch (bridge)
            {
                case ADQ_4X.Bridge.None:
                    portByteSelect = (byte)~portByteSelect;
                    portByteSelect |= (byte)(0x80 >> (int)ChannelIndex);
                    portByteSelect = (byte)~portByteSelect;

                    portByteEnable = (byte)~portByteEnable;
                    portByteEnable |= (byte)(0x80 >> (int)ChannelIndex);
                    portByteEnable = (byte)~portByteEnable;
                    break;

                case ADQ_4X.Bridge.One:
                    portByteSelect = (byte)~portByteSelect;
                    portByteSelect |= (byte)(0x80 >> (int)ChannelIndex);
                    portByteSelect = (byte)~portByteSelect;

                    portByteEnable |= (byte)(0x80 >> (int)ChannelIndex);
                    break;

                case ADQ_4X.Bridge.Two:
                    portByteSelect |= (byte)(0x80 >> (int)ChannelIndex);
                    portByteEnable |= (byte)(0x80 >> (int)ChannelIndex);
                    break;
            }
        }

        public ADQ_4X.Bridge GetPath(byte portByteSelect, byte portByteEnable)
        {
            // Inverse of SetPath; the combination of select set with enable clear, which SetPath
            // never produces, falls through to None.
            if ((0x80 >> (int)ChannelIndex & portByteSelect) == 0 && (0x80 >> (int)ChannelIndex & portByteEnable) > 0)
            {
                return ADQ_4X.Bridge.One;
            }

            if ((0x80 >> (int)ChannelIndex & portByteSelect) > 0 && (0x80 >> (int)ChannelIndex & portByteEnable) > 0)
            {
                return ADQ_4X.Bridge.Two;
            }

            return ADQ_4X.Bridge.None;
        }

        public void SetDac(uint current)
        {
            adq40Dac.Set(current);
        }

        public void SetDac(double current)
        {
            adq40Dac.Set(current);
        }

        public void GetVoltage(out double voltage)
        {
            adcVoltage.GetShuntVoltageRegister(out short rawData);
            voltage = rawData * 2.5e-6 / voltageFactor;
        }

        public void GetCurrent(out double current)
        {
            adcCurrent.GetShuntVoltageRegister(out short rawData);
            // Fixed scale of 2.5e-3 / 20e-3 = 0.125 per count, independent of voltageFactor; a raw
            // value of 80 gives 10.
            current = rawData * 2.5e-3 / 20e-3;
        }

        public void SetAdcCurrentConfig(INA226.INA226.AveragingMode averagingMode,
            INA226.INA226.ConversionTime conversionTime, INA226.INA226.AlertFunction alertFunktion, double limit)
        {
            // The third conversion time is always CT140MicroSec whatever the arguments are, and
            // GetAdcCurrentConfig discards it on read-back.
            adcCurrent.SetConfig(averagingMode, conversionTime, INA226.INA226.ConversionTime.CT140MicroSec);
            // Maps limit to a 16-bit code that is 32768 at zero: limit 1000 gives (2.048 + 0.38) /
            // 4.096 * 65536 = 38848. The double is truncated to ushort and reinterpreted as short,
            // so codes above 32767 are stored as negative numbers with the same bits.
            short rawData = unchecked((short)(ushort)((2.048 + 380e-6 * limit) / 4.096 * 65536));
            adcCurrent.SetConfig(alertFunktion, rawData);
        }

        public void GetAdcCurrentConfig(out INA226.INA226.AveragingMode averagingMode,
            out INA226.INA226.ConversionTime conversionTime, out INA226.INA226.AlertFunction alertFunktion,
            out double limit)
        {
            adcCurrent.GetConfig(out averagingMode, out conversionTime,
                out INA226.INA226.ConversionTime dummy);
            adcCurrent.GetConfig(out alertFunktion, out short rawData);
            // Reverses the SetAdcCurrentConfig mapping. The ushort cast restores the unsigned
            // code, so 38848 turns back into 1000.
            limit = (4.096 * (ushort)rawData / 65536 - 2.048) / 380e-6;
        }

        public void SetAdcVoltageConfig(INA226.INA226.AveragingMode averagingMode,
            INA226.INA226.ConversionTime conversionTime, INA226.INA226.AlertFunction alertFunktion, double limit)
        {
            adcVoltage.SetConfig(averagingMode, conversionTime, INA226.INA226.ConversionTime.CT140MicroSec);
            // Inverse of GetVoltage: limit 1.0 with the default factor gives 1.0 * 0.004 / 2.5e-6
            // = 1600, and the cast drops any fraction toward zero.
            var rawData = (short)(limit * voltageFactor / 2.5e-6);
            adcVoltage.SetConfig(alertFunktion, rawData);
        }

        public void GetAdcVoltageConfig(out INA226.INA226.AveragingMode averagingMode,
            out INA226.INA226.ConversionTime conversionTime, out INA226.INA226.AlertFunction alertFunktion,
            out double limit)
        {
            adcVoltage.GetConfig(out averagingMode, out conversionTime,
                out INA226.INA226.ConversionTime dummy);
            adcVoltage.GetConfig(out alertFunktion, out short rawData);
            limit = rawData * 2.5e-6 / voltageFactor;
        }

        public ADQ_4X.Alert GetAdcAlert(byte portByte)
        {
            // Alert bits are active low: a set bit means no alert, and a clear bit reports
            // Alert.On.
            if ((0x80 >> (int)ChannelIndex & portByte) > 0)
            {
                return ADQ_4X.Alert.Off;
            }

            return ADQ_4X.Alert.On;
        }
    }
}
