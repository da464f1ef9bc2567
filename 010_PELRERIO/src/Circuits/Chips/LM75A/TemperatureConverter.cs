using System;

namespace PELRERIO.Circuits.Chips.LM75A
{
    static class TemperatureConverter
    {
        /***********************************************************************************
         * Fields
         */
        // Number of bits for temperature resolution is 11, so the register has 16 bit,
        // but the first 5 are always zero.
        private const int resolutionBits = 11;
        private const double oneLsb = 0.125;  // 0.125 = 2^-3
        private const uint msbit = 0x400;     // 0x400 = 2^(10)

        // conversion for over temperature shutdown and hysteresis
        private const double osOrHystTempOneLsb = 0.5;   // 0.5 = 2^-1

        // Bit size
        private const int osOrHystTempResolutionBits = 9;
        private const uint msbitOsOrHystTemp = 0x100;     // 0x100 = 2^(8)


        /***********************************************************************************
         * Methods public
         */
        public static double ConvertToCelsius(uint rawValue)
        {
            if (rawValue > UInt16.MaxValue)
            {
                return double.NaN;
            }

            // shift right by 5 because if we have 11 relevant bits, the rest 5 bits are always zero
            uint value = rawValue >> (sizeof(ushort) * 8 - resolutionBits);
            if ((value & msbit) == 0)
            {
                // temperatur is above or equal 0°C
                return value * oneLsb;
            }
            else
            {
                // temperature is below 0°C
                return ((msbit - (value ^ msbit)) * -1) * oneLsb;
            }
        }
        public static double ConvertToOsOrHystTemperature(uint rawValue)
        {
            if (rawValue > UInt16.MaxValue)
            {
                return double.NaN;
            }

            // shift right by 7 because we need only 9  relevant bits
            uint value = rawValue >> (sizeof(ushort) * 8 - osOrHystTempResolutionBits);
            if ((value & msbitOsOrHystTemp) == 0)
            {
                // temperatur is above or equal 0°C
                return value * osOrHystTempOneLsb;
            }
            else
            {
                // temperature is below 0°C
                return ((msbitOsOrHystTemp - (value ^ msbitOsOrHystTemp)) * -1) * osOrHystTempOneLsb;
            }
        }
        public static byte[] CalculateOsOrHystTemperature(double desiredTemperature, out double realTemperature)
        {
            //
            // round to 0.5
            //
            desiredTemperature = Math.Round(desiredTemperature * 2, MidpointRounding.AwayFromZero) / 2;
            //
            // limit to chip specifications
            //
            if (desiredTemperature > 127.5)
            {
                desiredTemperature = 127.5;
            }
            else if (desiredTemperature < -128)
            {
                desiredTemperature = -128;
            }
            //
            // return realTemperature
            //
            realTemperature = desiredTemperature;
            //
            // calculate temperature 
            //
            bool positivTemperature = (desiredTemperature >= 0);
            desiredTemperature = Math.Abs(desiredTemperature);
            byte temperatureValue = 0;
            while (desiredTemperature > 0)
            {
                desiredTemperature -= osOrHystTempOneLsb;
                ++temperatureValue;
            }
            if (positivTemperature == false)
            {
                // negate temperature value, if it is negatively
                // ~<value> + 1
                temperatureValue = (byte)~(temperatureValue);
                ++temperatureValue;
            }
            byte[] data = new byte[2];
            data[1] = temperatureValue;
            data[0] = temperatureValue;
            //
            // convert stacked data to be written to register
            //
            data[1] = (byte)(data[1] << 7);
            data[0] = (byte)(data[0] >> 1);
            if (positivTemperature == false)
            {
                data[0] = (byte)(data[0] | (1 << 7)); // set negative temperature, sign bit is 1
            }
            return data;
        }
    }
}
