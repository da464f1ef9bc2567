/*
 * Applies the relay and mode chosen in the accessory power supply relay model to the ADQ_SCU_BB
 * board. Execute runs synchronously on the caller's thread and leaves MainModel's state unchanged.
 * CanExecute permits it only while the model is Idle.
 */
using System;

using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand : Command
    {
        private readonly MainModel mainModel;

        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        private readonly ADQ_SCU_BB_AccessoryPowerSupplyRelayModel aDQ_SCU_BB_AccessoryPowerSupplyRelayModel;

        public ADQ_SCU_BB_SetAccessoryPowerSupplyRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AccessoryPowerSupplyRelayModel aDQ_SCU_BB_AccessoryPowerSupplyRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AccessoryPowerSupplyRelayModel = aDQ_SCU_BB_AccessoryPowerSupplyRelayModel;
        }

        #region CanExecute
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        #endregion

        #region Execute
        public override void Execute(object parameter)
        {
            try
            {
                // Relay and Mode are read from the model at the same time and passed together in
                // one call. Any exception from the board is turned into an info log message
                // instead of reaching the UI.
                aDQ_SCU_BB.SetAccessoryPowerSupplyRelay(aDQ_SCU_BB_AccessoryPowerSupplyRelayModel.Relay,
                    aDQ_SCU_BB_AccessoryPowerSupplyRelayModel.Mode);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
            return;
        }
        #endregion
    }
}
