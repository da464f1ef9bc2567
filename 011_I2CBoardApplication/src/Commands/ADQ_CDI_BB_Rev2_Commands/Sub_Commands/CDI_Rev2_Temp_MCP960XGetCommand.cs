/*
 * Reads the thermocouple chip's configuration, its current temperatures and fault flags, and all
 * four alert settings from the board, then loads them into the temperature model for display. The
 * configuration is read first, then the temperatures and status, then one GetTemperatureAlert call
 * per alert, all with the factory calibration. Enum values from the board are mapped back to
 * elements of the model's option lists with EnumElement.GetElementFromList. The command runs only
 * while Idle. Any exception stops the sequence and is logged, and properties that come later stay
 * unchanged.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;
using System;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_Temp_MCP960XGetCommand : Command
    {

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly CDI_Temp_MCP960XModel cDI_Temp_MCP960XModel;

        public CDI_Rev2_Temp_MCP960XGetCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, CDI_Temp_MCP960XModel cDI_Temp_MCP960XModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.cDI_Temp_MCP960XModel = cDI_Temp_MCP960XModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The configuration is read first. If this call throws, nothing in the model has
                // been touched.
                aDQ_CDI_BB_Rev2.GetTemperatureConfig(out MCP960X.ThermoCoupleType thermoCoupleType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution aDCMeasurementResolution);

                // This call also returns threshold and alert polarity flags, but only the
                // temperatures and the open and short circuit flags are copied to the model. The
                // polarity shown comes from the per-alert reads below.
                aDQ_CDI_BB_Rev2.GetTempAndAlertValues(out double tempHot, out double tempCold, out double tempDelta, out bool OpenIsSet, out bool ShortIsSet,
                    out bool TH0IsSet, out bool TH1IsSet, out bool TH2IsSet, out bool TH3IsSet, out bool Alert0ActiveHi, out bool Alert1ActiveHi, out bool Alert2ActiveHi, out bool Alert3ActiveHi, GlobalEnums.CalibrationId.FACTORY);

                // Temperatures are written before the alert reads. If a later call throws, the
                // model holds new temperatures alongside old alert settings.
                cDI_Temp_MCP960XModel.TemperatureHot = tempHot;
                cDI_Temp_MCP960XModel.TemperatureCold = tempCold;
                cDI_Temp_MCP960XModel.TemperatureDelta = tempDelta;
                cDI_Temp_MCP960XModel.ShortCircuit = ShortIsSet;
                cDI_Temp_MCP960XModel.OpenCircuit = OpenIsSet;

                // Each board value is turned back into an element of the model's matching option
                // list, the form the Selected properties hold.
                cDI_Temp_MCP960XModel.SelectedThermoCoupleType = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.ThermoCoupleTypes, thermoCoupleType);
                cDI_Temp_MCP960XModel.SelectedFilterCoefficient = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.FilterCoefficients, filterCoefficient);
                cDI_Temp_MCP960XModel.SelectedADCMeasurementResolution = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.ADCMeasurementResolutions, aDCMeasurementResolution);

                // Each of the four alerts has the same five values: enable, limit temperature,
                // hysteresis, active direction and active-high polarity.
                bool T0IsEnabled = false, T1IsEnabled = false, T2IsEnabled = false, T3IsEnabled = false;
                double T0LimitTemperature = 0, T1LimitTemperature = 0, T2LimitTemperature = 0, T3LimitTemperature = 0;
                double T0Hysteresis = 0, T1Hysteresis = 0, T2Hysteresis = 0, T3Hysteresis = 0;
                MCP960X.TemperatureDirection T0ActiveDirection = default, T1ActiveDirection = default, T2ActiveDirection = default, T3ActiveDirection = default;
                bool T0IsActiveHigh = false, T1IsActiveHigh = false, T2IsActiveHigh = false, T3IsActiveHigh = false;

                // Alert Zero
                aDQ_CDI_BB_Rev2.GetTemperatureAlert(MCP960X.Alerts.Alert0, out T0IsEnabled, out T0LimitTemperature, out T0Hysteresis, out T0ActiveDirection, out T0IsActiveHigh, GlobalEnums.CalibrationId.FACTORY);

                // Alert One         
                aDQ_CDI_BB_Rev2.GetTemperatureAlert(MCP960X.Alerts.Alert1, out T1IsEnabled, out T1LimitTemperature, out T1Hysteresis, out T1ActiveDirection, out T1IsActiveHigh, GlobalEnums.CalibrationId.FACTORY);

                // Alert Two
                aDQ_CDI_BB_Rev2.GetTemperatureAlert(MCP960X.Alerts.Alert2, out T2IsEnabled, out T2LimitTemperature, out T2Hysteresis, out T2ActiveDirection, out T2IsActiveHigh, GlobalEnums.CalibrationId.FACTORY);

                // Alert Three
                aDQ_CDI_BB_Rev2.GetTemperatureAlert(MCP960X.Alerts.Alert3, out T3IsEnabled, out T3LimitTemperature, out T3Hysteresis, out T3ActiveDirection, out T3IsActiveHigh, GlobalEnums.CalibrationId.FACTORY);

                // The values are copied only after all four alert reads have succeeded. A failure
                // in any of those reads leaves every alert field in the model at its previous
                // value.
                cDI_Temp_MCP960XModel.Alert0ActiveHi = T0IsActiveHigh;
                cDI_Temp_MCP960XModel.Alert1ActiveHi = T1IsActiveHigh;
                cDI_Temp_MCP960XModel.Alert2ActiveHi = T2IsActiveHigh;
                cDI_Temp_MCP960XModel.Alert3ActiveHi = T3IsActiveHigh;

                cDI_Temp_MCP960XModel.Alert0Enable = T0IsEnabled;
                cDI_Temp_MCP960XModel.Alert1Enable = T1IsEnabled;
                cDI_Temp_MCP960XModel.Alert2Enable = T2IsEnabled;
                cDI_Temp_MCP960XModel.Alert3Enable = T3IsEnabled;

                cDI_Temp_MCP960XModel.Alert0Temp = T0LimitTemperature;
                cDI_Temp_MCP960XModel.Alert1Temp = T1LimitTemperature;
                cDI_Temp_MCP960XModel.Alert2Temp = T2LimitTemperature;
                cDI_Temp_MCP960XModel.Alert3Temp = T3LimitTemperature;

                cDI_Temp_MCP960XModel.Alert0Hys = T0Hysteresis;
                cDI_Temp_MCP960XModel.Alert1Hys = T1Hysteresis;
                cDI_Temp_MCP960XModel.Alert2Hys = T2Hysteresis;
                cDI_Temp_MCP960XModel.Alert3Hys = T3Hysteresis;

                // Directions are mapped through the TempDirections list in the same way as the
                // configuration enums above.
                cDI_Temp_MCP960XModel.Alert0Dir = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.TempDirections, T0ActiveDirection);
                cDI_Temp_MCP960XModel.Alert1Dir = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.TempDirections, T1ActiveDirection);
                cDI_Temp_MCP960XModel.Alert2Dir = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.TempDirections, T2ActiveDirection);
                cDI_Temp_MCP960XModel.Alert3Dir = EnumElement.GetElementFromList(cDI_Temp_MCP960XModel.TempDirections, T3ActiveDirection);
            }
            catch (Exception exep)
            {
                // The exception is formatted for the info log and never rethrown, so the command
                // stays usable after a failed read.
                mainModel.AddInfo(ExceptionToString.Message(exep));
            }
        }
    }
}
