/*
 * Reads and configures one MCP960X thermocouple converter at I2C address 0x67. Every method first
 * enters the CDI path and then calls MCP960X.Enter() before any chip access, and all but
 * SetConfiguration leave the CDI path in a finally block. A measurement reads the raw hot, cold
 * and delta values, the status and the alert flags in one access, and converts the values
 * afterwards. Alerts are written as raw values converted from the caller's temperatures, and a
 * disabled alert is parked at -200, hysteresis 0, falling, with enable off.
 */
using PELRERIO.Cards.GALLETEC_CDI_Components;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.GALLETEC_CDI_Rev2_Components
{
    internal class CdiTemperature : CdiModule
    {
        public MCP960X MCP960X { get; private set; }

        Interface_I2CModule i2cModule;
        I2CPath i2cPath;
        public CdiTemperature(Interface_I2CModule i2cModule, I2CPath i2cPath) : base(i2cModule, i2cPath)
        {
            this.i2cModule = i2cModule;
            this.i2cPath = i2cPath;
            MCP960X = new MCP960X(i2cModule, 0x67);
        }
        public void GetMeasurement(out double tempHot, out double tempCold, out double tempDelta,
                                out bool openCircuit, out bool shortCircuit,
                                out bool alert0, out bool alert1, out bool alert2, out bool alert3,
                                out bool alertSet0, out bool alertSet1, out bool alertSet2, out bool alertSet3)
        {
            // Defaults set before any chip access; each is overwritten by the reads below on a
            // normal return.
            tempHot = 0;
            tempCold = 0;
            tempDelta = 0;
            openCircuit = true;
            shortCircuit = true;
            alert0 = true;
            alert1 = true;
            alert2 = true;
            alert3 = true;
            alertSet0 = true;
            alertSet1 = true;
            alertSet2 = true;
            alertSet3 = true;
            try
            {
                EnterCDI();
                MCP960X.Enter();
                short digitalTempValue;
                // The raw hot, cold and delta values are read first and converted only after the
                // status and alert flags, each with the conversion for its own temperature type.
                MCP960X.GetTemperature(out digitalTempValue, MCP960X.TemperatureType.Hot);
                short digitalColdTempValue;
                MCP960X.GetTemperature(out digitalColdTempValue, MCP960X.TemperatureType.Cold);
                short digitalDeltaTempValue;
                MCP960X.GetTemperature(out digitalDeltaTempValue, MCP960X.TemperatureType.Delta);
                MCP960X.GetStatus(out openCircuit, out shortCircuit, out alert0, out alert1, out alert2, out alert3);
                alertSet0 = MCP960X.IsAlertSharp(MCP960X.Alerts.Alert0);
                alertSet1 = MCP960X.IsAlertSharp(MCP960X.Alerts.Alert1);
                alertSet2 = MCP960X.IsAlertSharp(MCP960X.Alerts.Alert2);
                alertSet3 = MCP960X.IsAlertSharp(MCP960X.Alerts.Alert3);
                MCP960X.ConvertDigitalToAnalog(digitalTempValue, out tempHot, MCP960X.TemperatureType.Hot);
                MCP960X.ConvertDigitalToAnalog(digitalColdTempValue, out tempCold, MCP960X.TemperatureType.Cold);
                MCP960X.ConvertDigitalToAnalog(digitalDeltaTempValue, out tempDelta, MCP960X.TemperatureType.Delta);
            }
            finally
            {
                LeaveCDI();
            }
        }
        public void SetTemperatureAlert(MCP960X.Alerts alertChannel, bool enableAlert, double temperature, double hysteresis, MCP960X.TemperatureDirection tempDir, bool activeHi)
        {
            try
            {
                EnterCDI();
                MCP960X.Enter();
                short digitaltemperature;
                short digitalhysteresis;
                // When enabling, the temperature is converted with 0.0625 and the hysteresis with
                // 1 as the second argument, then written with enable on.
                if (enableAlert == true)
                {
                    MCP960X.ConvertAnalogToDigital(temperature, 0.0625, out digitaltemperature);
                    MCP960X.ConvertAnalogToDigital(hysteresis, 1, out digitalhysteresis);
                    MCP960X.SetAlertConfig(alertChannel, digitaltemperature, digitalhysteresis, tempDir, activeHi, true);

                }
                else
                {
                    // When disabling, the temperature and hysteresis arguments are ignored and
                    // tempDir is replaced by the value read back. The old limit and hysteresis are
                    // converted, truncated to short and written with activeHi false, and then the
                    // channel is overwritten with the parked values used by SetConfiguration
                    // (-200, 0, Falling) but with the caller's activeHi.
                    short digitaltemperatureold;
                    short digitalhysteresisold;
                    MCP960X.GetAlertConfig(alertChannel, out digitaltemperatureold, out digitalhysteresisold, out tempDir, out bool iactiveHi, out bool enableRead);
                    MCP960X.ConvertDigitalToAnalog(digitaltemperatureold, out double temperatureold, MCP960X.TemperatureType.Hot);
                    MCP960X.ConvertDigitalToAnalog(digitalhysteresisold, out double hysteresisold, MCP960X.TemperatureType.Hot);
                    MCP960X.SetAlertConfig(alertChannel, (short)temperatureold, (short)hysteresisold, tempDir, false, false);
                    MCP960X.SetAlertConfig(alertChannel, -200, 0, MCP960X.TemperatureDirection.Falling, activeHi, false);
                }
            }
            finally
            {
                LeaveCDI();
            }
        }
        public void getTemperatureAlert(MCP960X.Alerts alertChannel, out bool enableAlert, out short temperature, out short hysteresis, out MCP960X.TemperatureDirection tempDir, out bool activeHi)
        {
            try
            {
                EnterCDI();
                MCP960X.Enter();
                MCP960X.GetAlertConfig(alertChannel, out short digitaltemperature, out short digitalhysteresis, out tempDir, out activeHi, out enableAlert);
                MCP960X.ConvertDigitalToAnalog(digitaltemperature, out double temperaturetmp, MCP960X.TemperatureType.Hot);
                MCP960X.ConvertDigitalToAnalog(digitalhysteresis, out double hysteresistmp, MCP960X.TemperatureType.Hot);
                // The temperature is converted and then truncated toward zero (85.75 becomes 85,
                // -12.5 becomes -12), while hysteresis is returned as the raw value read.
                temperature = (short)temperaturetmp;
                hysteresis = digitalhysteresis;
            }
            finally
            {
                LeaveCDI();
            }
        }
        public void SetConfig(MCP960X.ThermoCoupleType thermoCoupleType, MCP960X.FilterCoefficient filterCoefficient, MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                EnterCDI();
                MCP960X.Enter();
                MCP960X.SetConfig(thermoCoupleType, filterCoefficient, aDCMeasurementResolution);
            }
            finally
            {
                LeaveCDI();
            }
        }
        public void GetConfig(out MCP960X.ThermoCoupleType thermoCoupleType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                EnterCDI();
                MCP960X.Enter();
                MCP960X.GetConfig(out thermoCoupleType, out filterCoefficient, out aDCMeasurementResolution);
            }
            finally
            {
                LeaveCDI();
            }
        }

        internal override void ResetCdiModule()
        {
        }

        /// <summary>
        /// Parks alerts 1 and 3 at -200, hysteresis 0, falling, active-high and disabled; alerts 0
        /// and 2 are left as they are.
        /// </summary>
        internal override void SetConfiguration()
        {
            EnterCDI();
            MCP960X.Enter();
            MCP960X.SetAlertConfig(MCP960X.Alerts.Alert1, -200, 0, MCP960X.TemperatureDirection.Falling, true, false);
            MCP960X.SetAlertConfig(MCP960X.Alerts.Alert3, -200, 0, MCP960X.TemperatureDirection.Falling, true, false);
            LeaveCDI();
        }
    }
}
