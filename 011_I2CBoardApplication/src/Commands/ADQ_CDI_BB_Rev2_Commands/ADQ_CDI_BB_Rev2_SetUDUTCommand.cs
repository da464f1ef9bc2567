/*
 * Sends the user's UDUTVoltage from the model to the board with the factory calibration. It then
 * stores the voltage the board returns in ExpectedUDUTVoltage. It is enabled only while Idle, and
 * exceptions go to the main model's info log.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands
{
    public class ADQ_CDI_BB_Rev2_SetUDUTCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2_Model aDQ_CDI_BB_Rev2_Model;

        public ADQ_CDI_BB_Rev2_SetUDUTCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_Model aDQ_CDI_BB_Rev2_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.aDQ_CDI_BB_Rev2_Model = aDQ_CDI_BB_Rev2_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {                
                // The requested voltage and the value returned through tmp are kept in separate
                // model properties, so the view can show both side by side.
                aDQ_CDI_BB_Rev2.SetUDut(aDQ_CDI_BB_Rev2_Model.UDUTVoltage, out double tmp, GlobalEnums.CalibrationId.FACTORY);
                // This is skipped if SetUDut throws, which leaves the previous expected value in
                // place.
                aDQ_CDI_BB_Rev2_Model.ExpectedUDUTVoltage = tmp;
            }
            catch (Exception exep)
            {
                mainModel.AddInfo(ExceptionToString.Message(exep));
            }
        }
    }
}
