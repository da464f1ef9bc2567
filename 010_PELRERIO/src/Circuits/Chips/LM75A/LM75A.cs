/*
 * Reads temperature from an I2C sensor and sets its overtemperature limit, its hysteresis limit
 * and one polarity bit in its configuration register. Each access writes a register pointer byte
 * and then either reads two bytes, high byte first, or writes the value bytes after the pointer.
 * TemperatureConverter turns the 16-bit registers into °C: 11 bits at 0.125 °C for the
 * temperature, and 9 bits at 0.5 °C for the two limits. It also encodes limits the other way. The
 * setters read the other limit before writing, and that read is what selects the chip's slave
 * address for the writes that follow.
 */
using PELRERIO.Cards.Modules.Interfaces;
using System;
using System.ComponentModel;

namespace PELRERIO.Circuits.Chips.LM75A
{
    public class LM75A
    {
        public byte I2CAddress { get; private set; }
        private II2CModule I2CModule { get; set; }
        readonly string chipName = "LM75A";
        /// <summary>
        /// Maps to bit 0x04 of the configuration register: set for High, clear for Low.
        /// </summary>
        public enum PolarityOvertemperatureShutdown
        {
            [Description("Low")] Low = 0x00,
            [Description("High")] High = 0x01
        }

        #region Commands
        /// <summary>
        /// Register pointer values, written ahead of every read or write.
        /// </summary>
        private const byte commandTemp = 0x00;
        private const byte commandConf = 0x01;
        private const byte commandThyst = 0x02;
        private const byte commandTos = 0x03;
        #endregion

        /// <summary>
        /// The address is stored without a range check. Only a null module is rejected.
        /// </summary>
        public LM75A(II2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }

        /// <summary>
        /// The two bytes are joined high byte first. For example, 0x19 0x00 gives 0x1900, which
        /// decodes to 25 °C.
        /// </summary>
        public void GetTemperature(out double temperature)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandTemp });
                byte[] tempValue;
                I2CModule.Read(2, out tempValue);
                UInt32 rawValue = ((UInt32)tempValue[0] << 8) | tempValue[1];
                temperature = TemperatureConverter.ConvertToCelsius(rawValue);
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "GetTemperature", e);
            }
        }

        /// <summary>
        /// The request is rounded to 0.5 °C and clamped before the comparison, and
        /// realOverTemperature returns the value actually written. A limit equal to the current
        /// hysteresis passes, and only a smaller one throws. That ArgumentException is not caught
        /// below, so it reaches the caller unwrapped and nothing has been written.
        /// </summary>
        public void SetOverTemperatureShutdown(double desiredOverTemperature, out double realOverTemperature)
        {
            try
            {
                var rawValue = TemperatureConverter.CalculateOsOrHystTemperature(desiredOverTemperature, out realOverTemperature);
                // Check if the given hysteresis temperature < given T_os
                double currentHysteresis = 0;
                // Besides feeding the check, this read selects the chip's slave address. The write
                // below depends on that, because it does not select the address itself.
                GetHysteresisTemperature(out currentHysteresis);
                if (currentHysteresis > realOverTemperature)
                    throw new ArgumentException(string.Format("T over temperature <{0}°C> is smaller or equal to T hysteresis temperature <{1}°C>, but it has to be greater.", realOverTemperature, currentHysteresis));

                I2CModule.Write(new byte[] { commandTos, rawValue[0], rawValue[1] });
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetOverTemperatureShutdown", e);
            }
            catch (Chips.Exceptions.ChipException e)
            {
                // Rewraps a ChipException from the hysteresis read so that the outer exception
                // names this method.
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetOverTemperatureShutdown", e);
            }
        }

        /// <summary>
        /// Mirror of SetOverTemperatureShutdown. The hysteresis here is an absolute temperature,
        /// rounded and clamped first, and only a value above the current overtemperature limit is
        /// refused, before anything is written.
        /// </summary>
        public void SetHysteresisTemperature(double desiredAbsoluteHysteresisTemperature, out double realAbsoluteHysteresisTemperature)
        {
            try
            {
                var rawValue = TemperatureConverter.CalculateOsOrHystTemperature(desiredAbsoluteHysteresisTemperature, out realAbsoluteHysteresisTemperature);
                double currentTos = 0;
                // Also selects the slave address for the write below.
                GetOverTemperatureShutdown(out currentTos);
                if (realAbsoluteHysteresisTemperature > currentTos)
                    throw new ArgumentException(string.Format("T hysteresis temperature <{0}°C> is greater or equal to T over temperature <{1}°C>, but it has to be smaller.", realAbsoluteHysteresisTemperature, currentTos));

                I2CModule.Write(new byte[] { commandThyst, rawValue[0], rawValue[1] });
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetHysteresisTemperature", e);
            }
            catch (Chips.Exceptions.ChipException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetHysteresisTemperature", e);
            }
        }

        /// <summary>
        /// Here desiredHysteresisTemperature is a distance below the overtemperature limit, not an
        /// absolute value. The limit is written first, then limit minus distance is encoded and
        /// written, and realHysteresisTemperature is turned back into a distance. For 80.3 °C and
        /// 5, the limit becomes 80.5, the absolute hysteresis 75.5, and 5 is returned.
        /// </summary>
        public void SetOverTemperatureAndHysteresis(double desiredOverTemperature, double desiredHysteresisTemperature,
            out double realOverTemperature, out double realHysteresisTemperature)
        {
            try
            {
                // A negative distance would place the hysteresis above the limit. This
                // ArgumentException is not wrapped.
                if (desiredHysteresisTemperature < 0)
                    throw new ArgumentException("A negative hysteresis is not allowed !");

                var rawValueTos = TemperatureConverter.CalculateOsOrHystTemperature(desiredOverTemperature, out realOverTemperature);
                double currentHysteresis = 0;
                double currentTos = 0;

                // This read selects the slave address before the first write.
                GetHysteresisTemperature(out currentHysteresis);
                // set the overtemperature
                I2CModule.Write(new byte[] { commandTos, rawValueTos[0], rawValueTos[1] });

                var absoluteHystTemperatureReal = realOverTemperature - desiredHysteresisTemperature;
                var rawHystValue = TemperatureConverter.CalculateOsOrHystTemperature(absoluteHystTemperatureReal, out realHysteresisTemperature);
                GetOverTemperatureShutdown(out currentTos);

                // set the hysteresis temperature
                I2CModule.Write(new byte[] { commandThyst, rawHystValue[0], rawHystValue[1] });
                // Turns the written absolute value back into a distance below the limit, matching
                // the meaning of the argument.
                realHysteresisTemperature = realOverTemperature - realHysteresisTemperature;
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetOverTemperatureAndHysteresis", e);
            }
            catch (Chips.Exceptions.ChipException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetOverTemperatureAndHysteresis", e);
            }
        }

        /// <summary>
        /// Read-modify-write of the configuration register, so only bit 0x04 changes. Masking with
        /// 0xFB clears it and OR with 0x04 sets it. Any other enum value writes the byte back
        /// unchanged.
        /// </summary>
        public void SetPolarityOverTemperatureShutdown(PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandConf });
                byte[] result;
                I2CModule.Read(1, out result);
                switch (polarity)
                {
                    case PolarityOvertemperatureShutdown.Low:
                        result[0] &= 0xFB;
                        break;
                    case PolarityOvertemperatureShutdown.High:
                        result[0] |= 0x04;
                        break;
                    default:
                        break;
                }
                I2CModule.Write(new byte[] { commandConf, result[0] });
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetPolarityOverTemperatureShutdown", e);
            }
        }

        /// <summary>
        /// For example, 0x50 0x00 becomes 0x5000, whose top nine bits are 160, giving 80 °C.
        /// </summary>
        public void GetOverTemperatureShutdown(out double overTemperature)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandTos });
                byte[] tempValue;
                I2CModule.Read(2, out tempValue);
                UInt32 rawValue = ((UInt32)tempValue[0] << 8) | tempValue[1];
                overTemperature = TemperatureConverter.ConvertToOsOrHystTemperature(rawValue);
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "GetOverTemperatureShutdown", e);
            }
        }

        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandThyst });
                byte[] tempValue;
                I2CModule.Read(2, out tempValue);
                UInt32 rawValue = ((UInt32)tempValue[0] << 8) | tempValue[1];
                hysteresisTemperature = TemperatureConverter.ConvertToOsOrHystTemperature(rawValue);
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "GetHysteresisTemperature", e);
            }
        }

        /// <summary>
        /// Only bit 0x04 of the configuration byte is looked at.
        /// </summary>
        public void GetPolarityOverTemperatureShutdown(out PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandConf });
                byte[] result;
                I2CModule.Read(1, out result);
                if ((result[0] & 0x04) == 0x04)
                {
                    polarity = PolarityOvertemperatureShutdown.High;
                }
                else
                {
                    polarity = PolarityOvertemperatureShutdown.Low;
                }
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "GetPolarityOverTemperatureShutdown", e);
            }
        }
    }

    /// <summary>
    /// Converts between register words and °C. Signed values are two's complement in the top bits
    /// of a 16-bit word. The decoders rebuild a negative magnitude as msbit minus the lower bits.
    /// </summary>
    static internal class TemperatureConverter
    {
        private const int resolutionBits = 11;
        /// <summary>
        /// Shift binds looser than subtraction, so this is 1 / (1 &lt;&lt; 3) = 0.125 °C, and msbit
        /// is 1 &lt;&lt; 10, the sign bit of the 11-bit value.
        /// </summary>
        private const double oneLsb = (1.0 / (1 << resolutionBits - 8));
        private const uint msbit = (1U << resolutionBits - 1);

        private const double osOrHystTempOneLsb = 0.5;
        private const int osOrHystTempResolutionBits = 9;
        private const uint msbitOsOrHystTemp = (1U << (osOrHystTempResolutionBits - 1));

        /// <summary>
        /// Inputs above 0xFFFF give NaN. The word is shifted right by 5 to keep 11 bits. For
        /// example, 0x1900 gives 200, so 25 °C. For a negative value, 0xFFE0 gives 0x7FF, and 0x400
        /// - 0x3FF = 1 gives -0.125 °C.
        /// </summary>
        public static double ConvertToCelsius(uint rawValue)
        {
            if (rawValue > UInt16.MaxValue)
            {
                return double.NaN;
            }

            uint shiftedRawValue = rawValue >> (16 - resolutionBits);

            if ((shiftedRawValue & msbit) == 0)
            {
                // pos 11 bit is zero (...)
                return shiftedRawValue * oneLsb;
            }
            else
            {
                return ((msbit - (shiftedRawValue ^ msbit)) * (-oneLsb));
            }
        }

        /// <summary>
        /// Same scheme with nine bits in 0.5 °C steps. For example, 0xFF80 shifts to 0x1FF, and
        /// 0x100 - 0xFF = 1 gives -0.5 °C.
        /// </summary>
        public static double ConvertToOsOrHystTemperature(uint rawValue)
        {
            if (rawValue > UInt16.MaxValue)
            {
                return double.NaN;
            }

            uint shiftedRawValue = rawValue >> (16 - osOrHystTempResolutionBits);

            if ((shiftedRawValue & msbitOsOrHystTemp) == 0)
            {
                return shiftedRawValue * osOrHystTempOneLsb;
            }
            else
            {
                return ((msbitOsOrHystTemp - (shiftedRawValue ^ msbitOsOrHystTemp)) * (-osOrHystTempOneLsb));
            }
        }

        /// <summary>
        /// Encodes a limit in the layout that ConvertToOsOrHystTemperature reads. realTemperature
        /// returns the value after rounding and clamping, which is what the chip will report back.
        /// </summary>
        public static byte[] CalculateOsOrHystTemperature(double desiredTemperature, out double realTemperature)
        {
            // Resolution is 0.5°C, must round to this resolution
            desiredTemperature = Math.Round(desiredTemperature * 2, MidpointRounding.AwayFromZero) / 2;

            // Range check
            if (desiredTemperature > 127.5)
            {
                // Clamps to the nine-bit range, -128 to 127.5 °C.
                desiredTemperature = 127.5;
            }
            else if (desiredTemperature < -128)
            {
                desiredTemperature = -128;
            }

            realTemperature = desiredTemperature;

            var signIsPositiv = desiredTemperature >= 0;
            desiredTemperature = Math.Abs(desiredTemperature);
            byte rawValue = 0;
            // The value is now a multiple of 0.5, so each subtraction is exact and the loop counts
            // half-degrees: 80.5 °C gives 161.
            while (desiredTemperature > 0)
            {
                desiredTemperature -= osOrHystTempOneLsb;
                rawValue++;
            }
            // A negative value takes the two's complement of the half-degree count within the
            // byte.
            if (!signIsPositiv)
            {
                rawValue = (byte)~rawValue;
                rawValue++;
            }

            byte[] finalValue = new byte[2];

            // The count's lowest bit goes to bit 7 of the second byte and the rest to the first
            // byte, and 0x80 is added for negatives as the ninth, sign bit. For example, 161
            // becomes 0x50 0x80, and -0.5 °C (count 1, negated to 0xFF) becomes 0xFF 0x80.
            finalValue[1] = rawValue;
            finalValue[0] = rawValue;
            finalValue[1] = (byte)(finalValue[1] << 7);
            finalValue[0] = (byte)(finalValue[0] >> 1);

            if (!signIsPositiv)
            {
                finalValue[0] |= 0x80;
            }
            return finalValue;
        }
    }
}
