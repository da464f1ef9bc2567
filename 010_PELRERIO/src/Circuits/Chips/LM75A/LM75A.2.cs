using PELRERIO.Cards.Exceptions;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Cards.Modules;
using System;
using System.ComponentModel;

namespace PELRERIO.Circuits.Chips.LM75A
{
    public class LM75A
    {
        private readonly string chipName = "LM75A";
        /***********************************************************************************
         * Fields
         */
        private const byte commandTemp = 0x00;
        private const byte commandConf = 0x01;
        private const byte commandThyst = 0x02;
        private const byte commandTos = 0x03;
        /***********************************************************************************
         * Properties
         */
        public byte I2CAddress { get; private set; }
        private Interface_I2CModule I2CModule { get; set; }
        public enum PolarityOvertemperatureShutdown
        {
            [Description("Low")]
            Low = 0,
            [Description("High")]
            High = 1,
        }
        /***********************************************************************************
         * Constructors
         */
        public LM75A(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
        }
        /***********************************************************************************
         * Methods public
         */
        public void GetTemperature(out double temperature)
        {
            try
            {
                //
                // select the chip which should read temperature (slave address)
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Point to temperature register
                //
                I2CModule.Write(new byte[] { commandTemp });
                //
                // read temperature
                //
                I2CModule.Read(2, out byte[] readBytes);
                //
                // create value from read data
                //
                uint rawData = ((uint)readBytes[0] << 8) | ((uint)readBytes[1] << 0);
                //
                // convert to celsius
                //
                temperature = TemperatureConverter.ConvertToCelsius(rawData);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "GetTemperature", ex);
            }
        }
        public void SetOverTemperatureShutdown(double desiredOverTemperature, out double realOverTemperature)
        {
            try
            {
                //
                // calculate binary representation and real over temperature
                //
                byte[] temperatureBinary = TemperatureConverter.CalculateOsOrHystTemperature(desiredOverTemperature, out realOverTemperature);
                //
                // get hysteresis temperature
                //
                GetHysteresisTemperature(out double hTemperature);
                //
                // test if over temperature is higher than hysteresis temperature
                //
                if (hTemperature > realOverTemperature)
                {
                    throw new ArgumentException($"T over temperature <{realOverTemperature}°C> is smaller or equal to T hysteresis temperature <{hTemperature}°C>, but it has to be greater.");
                }
                else
                {
                    //
                    // write over temperature to chip
                    //
                    I2CModule.Write(new byte[] { commandTos, temperatureBinary[0], temperatureBinary[1] });
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetOverTemperatureShutdown", ex);
            }
            catch (ChipException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetOverTemperatureShutdown", ex);
            }
        }
        public void SetHysteresisTemperature(double desiredAbsoluteHysteresisTemperature, out double realAbsoluteHysteresisTemperature)
        {
            try
            {
                //
                // calculate hysteresis binary representation and real hysteresis temperature
                //
                byte[] hTemperature = TemperatureConverter.CalculateOsOrHystTemperature(desiredAbsoluteHysteresisTemperature, out realAbsoluteHysteresisTemperature);
                //
                // get over temperature shutdown
                //
                GetOverTemperatureShutdown(out double overTemperature);
                //
                // test if over temperature is higher than hysteresis temperature
                //
                if (realAbsoluteHysteresisTemperature > overTemperature)
                {
                    throw new ArgumentException($"T hysteresis temperature <{realAbsoluteHysteresisTemperature}°C> is greater or equal to T over temperature <{overTemperature}°C>, but it has to be smaller.");
                }
                else
                {
                    //
                    // write hysteresis temperature to chip
                    //
                    I2CModule.Write(new byte[] { commandThyst, hTemperature[0], hTemperature[1] });
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetHysteresisTemperature", ex);
            }
            catch (ChipException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetHysteresisTemperature", ex);
            }
        }
        public void SetOverTemperatureAndHysteresis(double desiredOverTemperature, double desiredHysteresisTemperature, out double realOverTemperature, out double realHysteresisTemperature)
        {
            //
            // Calculate over temperature
            // The hysteresis temperature is the over temperature minus the desired hysteresis temperature
            //
            try
            {
                if (desiredHysteresisTemperature < 0)
                {
                    throw new ArgumentException("A negative hysteresis is not allowed !");
                }
                byte[] osTemperature = TemperatureConverter.CalculateOsOrHystTemperature(desiredOverTemperature, out realOverTemperature);
                byte[] hTemperature;
                double tmpTemperature
                       , lowHTemperature;
                //
                // Get current hysteresis temperature to avoid next set overtemperature shutdown ArgumentException while writing to device
                // it will be overwritten latter in this method, we need to get this, because of the case it we already have set over temperature
                // so will the new one be the same or above of the current hysteresis temperature, so we would get an exception in next statement.
                //
                GetHysteresisTemperature(out tmpTemperature);
                //
                // Write over temperature
                //
                I2CModule.Write(new byte[] { commandTos, osTemperature[0], osTemperature[1] });
                //
                // Calculate hysteresis temperature
                //
                hTemperature = TemperatureConverter.CalculateOsOrHystTemperature(realOverTemperature - desiredHysteresisTemperature, out lowHTemperature);
                //
                // Get the current over temperature to avoid next set hysteresis temperature ArgumentException while writing to device
                // it will be overwritten latter in this method, we need to get this, because of the case it we already set the high hysteresis temperature
                // so will the new one be the same or above of the current overtemperature, so we would get an exception in next statement.
                //
                GetOverTemperatureShutdown(out tmpTemperature);
                //
                // Write hysteresis temperature
                //
                I2CModule.Write(new byte[] { commandThyst, hTemperature[0], hTemperature[1] });
                //
                // Calculate back real hysteresis temperature
                //
                realHysteresisTemperature = realOverTemperature - lowHTemperature;
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetOverTemperatureAndHysteresis", ex);
            }
            catch (ChipException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetOverTemperatureAndHysteresis", ex);
            }
        }
        public void SetPolarityOverTemperatureShutdown(PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                //
                //Select pin polarity, command = 0x01 : bit 2 is polarity
                //
                byte[] temperatureBinary;
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandConf });
                I2CModule.Read(1, out temperatureBinary);
                switch (polarity)
                {
                    case PolarityOvertemperatureShutdown.Low:
                        temperatureBinary[0] = (byte)(temperatureBinary[0] & (~(1 << 2)));
                        break;
                    case PolarityOvertemperatureShutdown.High:
                        temperatureBinary[0] = (byte)(temperatureBinary[0] | (1 << 2));
                        break;
                }
                I2CModule.Write(new byte[] { commandConf, temperatureBinary[0] });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "SetPolarityOverTemperatureShutdown", ex);
            }
        }
        /******************/
        /* GET Properties */
        /******************/
        public void GetOverTemperatureShutdown(out double overTemperature)
        {
            try
            {
                //
                // select the chip which should read temperature (slave address)
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Point to over temperature register
                //
                I2CModule.Write(new byte[] { commandTos });
                //
                // read temperature
                //
                I2CModule.Read(2, out byte[] readBytes);
                //
                // create value from read data
                //
                uint rawData = ((uint)readBytes[0] << 8) | ((uint)readBytes[1] << 0);
                //
                // convert to celsius
                //
                overTemperature = TemperatureConverter.ConvertToOsOrHystTemperature(rawData);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "GetOverTemperatureShutdown", ex);
            }
        }
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                //
                // select the chip which should read temperature (slave address)
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                //
                // Point to hysteresis temperature register
                //
                I2CModule.Write(new byte[] { commandThyst });
                //
                // read temperature
                //
                I2CModule.Read(2, out byte[] readBytes);
                //
                // create value from read data
                //
                uint rawData = ((uint)readBytes[0] << 8) | ((uint)readBytes[1] << 0);
                //
                // convert to celsius
                //
                hysteresisTemperature = TemperatureConverter.ConvertToOsOrHystTemperature(rawData);
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "GetHysteresisTemperature", ex);
            }
        }
        public void GetPolarityOverTemperatureShutdown(out PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                //
                //Select pin polarity, command = 0x01 : bit 2 is polarity
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { commandConf });
                I2CModule.Read(1, out byte[] readByte);
                if ((readByte[0] & (1 << 2)) == (1 << 2))
                {
                    polarity = PolarityOvertemperatureShutdown.High;
                }
                else
                {
                    polarity = PolarityOvertemperatureShutdown.Low;
                }
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, "GetPolarityOverTemperatureShutdown", ex);
            }
        }
    }
}
