/*
 * Writes the temperature model's configuration and all four alert settings to the thermocouple
 * chip on the board, the reverse of the get command. The configuration is sent first, then Alert0
 * to Alert3 in order, each with the factory calibration. The command runs only while Idle. An
 * exception stops the sequence and is logged, so alerts after the failing call are not written.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;
using System;
using PELRERIO.WPF_Components.Models.Elements;
using PELRERIO.Circuits.Chips.MCP960X;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_Temp_MCP960XSetCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly CDI_Temp_MCP960XModel cDI_Temp_MCP960XModel;

        public CDI_Rev2_Temp_MCP960XSetCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, CDI_Temp_MCP960XModel cDI_Temp_MCP960XModel)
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
                // Each selected list element carries its enum as EnumValue, which is cast back to
                // the chip enums. A missing selection throws here, before anything is sent to the
                // board.
                aDQ_CDI_BB_Rev2.SetTemperatureConfig((MCP960X.ThermoCoupleType)cDI_Temp_MCP960XModel.SelectedThermoCoupleType.EnumValue, (MCP960X.FilterCoefficient)cDI_Temp_MCP960XModel.SelectedFilterCoefficient.EnumValue, (MCP960X.ADCMeasurementResolution)cDI_Temp_MCP960XModel.SelectedADCMeasurementResolution.EnumValue);

                // Each alert call passes enable, limit temperature, hysteresis, direction and
                // active-high polarity from the model's numbered properties. All four calls follow
                // the same pattern, so any new alert field has to be added to each of them.
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert0, cDI_Temp_MCP960XModel.Alert0Enable, cDI_Temp_MCP960XModel.Alert0Temp, cDI_Temp_MCP960XModel.Alert0Hys, (MCP960X.TemperatureDirection)cDI_Temp_MCP960XModel.Alert0Dir.EnumValue, cDI_Temp_MCP960XModel.Alert0ActiveHi, GlobalEnums.CalibrationId.FACTORY);
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert1, cDI_Temp_MCP960XModel.Alert1Enable, cDI_Temp_MCP960XModel.Alert1Temp, cDI_Temp_MCP960XModel.Alert1Hys, (MCP960X.TemperatureDirection)cDI_Temp_MCP960XModel.Alert1Dir.EnumValue, cDI_Temp_MCP960XModel.Alert1ActiveHi, GlobalEnums.CalibrationId.FACTORY);
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert2, cDI_Temp_MCP960XModel.Alert2Enable, cDI_Temp_MCP960XModel.Alert2Temp, cDI_Temp_MCP960XModel.Alert2Hys, (MCP960X.TemperatureDirection)cDI_Temp_MCP960XModel.Alert2Dir.EnumValue, cDI_Temp_MCP960XModel.Alert2ActiveHi, GlobalEnums.CalibrationId.FACTORY);
                aDQ_CDI_BB_Rev2.SetTemperatureAlert(MCP960X.Alerts.Alert3, cDI_Temp_MCP960XModel.Alert3Enable, cDI_Temp_MCP960XModel.Alert3Temp, cDI_Temp_MCP960XModel.Alert3Hys, (MCP960X.TemperatureDirection)cDI_Temp_MCP960XModel.Alert3Dir.EnumValue, cDI_Temp_MCP960XModel.Alert3ActiveHi, GlobalEnums.CalibrationId.FACTORY);
            }
            catch (Exception exep)
            {
                // Writes that already succeeded are not undone when a later one fails, so the
                // board can end up holding a mix of old and new settings.
                mainModel.AddInfo(ExceptionToString.Message(exep));
            }
        }
    }
}
