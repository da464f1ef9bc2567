/*
 * Drives the MCP960X thermocouple chip through the CdiModule base. The constructor gives the chip
 * driver the shared I2C module and address 0x67. Each public method brackets its chip calls with
 * EnterCDI and a LeaveCDI in finally, so the CDI is left even when a transfer throws. Raw shorts
 * from the chip become degrees through the static MCP960X conversions, and alert limits are
 * converted the other way. Disabling an alert, and both overrides, park the alert at −200 °C
 * falling with enable false.
 */
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;

namespace PELRERIO.Cards.ADQ_CDI_Rev2_Components
{
    class CdiTemperature : CdiModule
    {
        #region Members

        /// <summary>
        /// Chip driver built once in the constructor and shared by every method.
        /// </summary>
        private MCP960X mCP960X;

        #endregion Members

        #region Constructor

        public CdiTemperature(II2CModule i2cModule, I2CPath i2cPath)
                : base(i2cModule, i2cPath)
        {
            this.mCP960X = new MCP960X(i2cModule, (byte)0x67);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Reads all raw values and flags from the chip first, then converts the three
        /// temperatures, each with its own TemperatureType; each alertSetN comes from IsAlertSharp
        /// for its channel.
        /// </summary>
        public void GetMeasurement(out double tempHot, out double tempCold, out double tempDelta, out bool openCircuit, out bool shortCircuit, out bool alert0, out bool alert1, out bool alert2, out bool alert3, out bool alertSet0, out bool alertSet1, out bool alertSet2, out bool alertSet3)
        {
            // Preset because out arguments alias the caller's variables: a caller that catches an
            // exception from the steps below sees zero temperatures and every flag true, except
            // values already overwritten.
            tempHot = tempCold = tempDelta = 0;
            openCircuit = shortCircuit = alert0 = alert1 = alert2 = alert3 = alertSet0 = alertSet1 = alertSet2 = alertSet3 = true;

            short hotDigi, coldDigi, deltaDigi;

            try
            {
                EnterCDI();

                mCP960X.GetTemperature(out hotDigi, MCP960X.TemperatureType.Hot);
                mCP960X.GetTemperature(out coldDigi, MCP960X.TemperatureType.Cold);
                mCP960X.GetTemperature(out deltaDigi, MCP960X.TemperatureType.Delta);
                mCP960X.GetStatus(out openCircuit, out shortCircuit, out alert0, out alert1, out alert2, out alert3);

                alertSet0 = mCP960X.IsAlertSharp(MCP960X.Alerts.Alert0);
                alertSet1 = mCP960X.IsAlertSharp(MCP960X.Alerts.Alert1);
                alertSet2 = mCP960X.IsAlertSharp(MCP960X.Alerts.Alert2);
                alertSet3 = mCP960X.IsAlertSharp(MCP960X.Alerts.Alert3);

                MCP960X.ConvertDigitalToAnalog(hotDigi, out tempHot, MCP960X.TemperatureType.Hot);
                MCP960X.ConvertDigitalToAnalog(coldDigi, out tempCold, MCP960X.TemperatureType.Cold);
                MCP960X.ConvertDigitalToAnalog(deltaDigi, out tempDelta, MCP960X.TemperatureType.Delta);
            }
            finally
            {
                LeaveCDI();
            }
        }

        /// <summary>
        /// With enableAlert true, converts and writes the caller's values; with false, the
        /// temperature, hysteresis and tempDir arguments are ignored and only activeHi is used.
        /// </summary>
        public void SetTemperatureAlert(MCP960X.Alerts alertChannel, bool enableAlert, double temperature, double hysteresis, MCP960X.TemperatureDirection tempDir, bool activeHi)
        {
            try
            {
                EnterCDI();

                if (enableAlert)
                {
                    short temperatureDigital, hysterDigital;
                    // The limit and the hysteresis use different second arguments, 0.0625 and 1;
                    // getTemperatureAlert matches this by returning hysteresis unconverted.
                    MCP960X.ConvertAnalogToDigital(temperature, 0.0625, out temperatureDigital);
                    MCP960X.ConvertAnalogToDigital(hysteresis, 1, out hysterDigital);
                    mCP960X.SetAlertConfig(alertChannel, temperatureDigital, hysterDigital, tempDir, activeHi, enableAlert);
                }
                else
                {
                    short temperatureDigital, hysterDigital, maxTemp;
                    double temperatureTmp, hystereTmp;
                    bool activeHiTmp, enableAlertTmp;

                    // Overwrites the tempDir parameter with the channel's stored direction, which
                    // the write-back below reuses.
                    mCP960X.GetAlertConfig(alertChannel, out temperatureDigital, out hysterDigital, out tempDir, out activeHiTmp, out enableAlertTmp);
                    MCP960X.ConvertDigitalToAnalog(temperatureDigital, out temperatureTmp, MCP960X.TemperatureType.Hot);
                    MCP960X.ConvertDigitalToAnalog(hysterDigital, out hystereTmp, MCP960X.TemperatureType.Hot);

                    // write last config
                    mCP960X.SetAlertConfig(alertChannel, (short)temperatureTmp, (short)hystereTmp, tempDir, false, false);

                    // Disable Alert setting it to -200 °C and looking into falling direction
                    MCP960X.ConvertAnalogToDigital(-200.0, 0.0625, out maxTemp);
                    // Must follow the write-back, or the write-back would replace the parked
                    // limit; leaves the channel disabled with zero hysteresis and the caller's
                    // activeHi.
                    mCP960X.SetAlertConfig(alertChannel, maxTemp, 0x00, MCP960X.TemperatureDirection.Falling, activeHi, false);
                }
            }
            finally
            {
                LeaveCDI();
            }
        }

        /// <summary>
        /// The limit is converted back as TemperatureType.Hot; hysteresis is the raw short widened
        /// to double.
        /// </summary>
        public void getTemperatureAlert(MCP960X.Alerts alertChannel, out bool enableAlert, out double temperature, out double hysteresis, out MCP960X.TemperatureDirection tempDir, out bool activeHi)
        {
            try
            {
                EnterCDI();

                short temperatureDigital, hysterDigital;
                mCP960X.GetAlertConfig(alertChannel, out temperatureDigital, out hysterDigital, out tempDir, out activeHi, out enableAlert);
                MCP960X.ConvertDigitalToAnalog(temperatureDigital, out temperature, MCP960X.TemperatureType.Hot);
                hysteresis = hysterDigital;
            }
            finally
            {
                LeaveCDI();
            }
        }

        /// <summary>
        /// Hands the three settings straight to the chip inside the EnterCDI/LeaveCDI bracket;
        /// GetConfig reads them back the same way.
        /// </summary>
        public void SetConfig(MCP960X.ThermoCoupleType thermoCoupleType, MCP960X.FilterCoefficient filterCoefficient, MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            try
            {
                EnterCDI();
                mCP960X.SetConfig(thermoCoupleType, filterCoefficient, aDCMeasurementResolution);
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
                mCP960X.GetConfig(out thermoCoupleType, out filterCoefficient, out aDCMeasurementResolution);
            }
            finally
            {
                LeaveCDI();
            }
        }

        /// <summary>
        /// Parks Alert1 and Alert3 with activeHi true; Alert0 and Alert2 are untouched, and no
        /// EnterCDI/LeaveCDI bracket is taken here.
        /// </summary>
        internal override void ResetCdiModule()
        {
            // Disable Alert for alert 1 & 3 setting it to -200 °C and looking into falling direction
            short maxTemp;
            MCP960X.ConvertAnalogToDigital(-200, 0.0625, out maxTemp);
            mCP960X.SetAlertConfig(MCP960X.Alerts.Alert1, maxTemp, 0x00, MCP960X.TemperatureDirection.Falling, true, false);
            mCP960X.SetAlertConfig(MCP960X.Alerts.Alert3, maxTemp, 0x00, MCP960X.TemperatureDirection.Falling, true, false);
        }

        /// <summary>
        /// Makes the same two writes as ResetCdiModule, so both overrides leave Alert1 and Alert3
        /// in one state.
        /// </summary>
        internal override void SetConfiguration()
        {
            // Disable Alert for alert 1 & 3
            short maxTemp;
            MCP960X.ConvertAnalogToDigital(-200, 0.0625, out maxTemp);
            mCP960X.SetAlertConfig(MCP960X.Alerts.Alert1, maxTemp, 0x00, MCP960X.TemperatureDirection.Falling, true, false);
            mCP960X.SetAlertConfig(MCP960X.Alerts.Alert3, maxTemp, 0x00, MCP960X.TemperatureDirection.Falling, true, false);
        }

        #endregion Methods
    }
}
