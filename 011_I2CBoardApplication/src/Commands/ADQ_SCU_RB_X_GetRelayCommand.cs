/*
 * Reads the relay state of an ADQ_31_RB_X board and stores the whole returned RelayRB value in the
 * RB_X model. The PB_50 get command, by contrast, maps just one relay to On/Off. This command is
 * enabled only while the main model is Idle, and errors go to the info log.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_GetRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_31_RB_X aDQ_31_RB_X;
        private readonly ADQ_SCU_RB_X_Model aDQ_SCU_RB_X_Model;

        public ADQ_SCU_RB_X_GetRelayCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_SCU_RB_X_Model aDQ_SCU_RB_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
            this.aDQ_SCU_RB_X_Model = aDQ_SCU_RB_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {

            try
            {

                aDQ_31_RB_X.GetRelays(out ADQ_31_RB_X.RelayRB relays);

                // The value is assigned only after GetRelays returns, so a failed read keeps the
                // previous value.
                aDQ_SCU_RB_X_Model.RelayRBs = relays;

            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

    }
}
