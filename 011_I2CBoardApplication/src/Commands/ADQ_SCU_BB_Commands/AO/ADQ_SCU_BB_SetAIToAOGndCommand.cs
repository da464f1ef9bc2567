/*
 * Reads the analog output enable states from the ADQ SCU BB board and stores them in the AO model.
 * It takes no input from the model, yet it is gated to the Idle state like the write commands.
 * Board errors are logged as text instead of being thrown.
 */
using System;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Utilities = PELRERIO.Utilities;
using PELRERIO_WPF_Models = PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands.ADQ_SCU_BB_Commands.AO
{
    class ADQ_SCU_BB_SetAIToAOGndCommand : PELRERIO_WPF_Commands.Command
    {
        private readonly PELRERIO_WPF_Models.MainModel mainModel;
        private readonly PELRERIO_Cards.ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_SetAIToAOGndCommand(
            PELRERIO_WPF_Models.MainModel mainModel,
            PELRERIO_Cards.ADQ_SCU_BB aDQ_SCU_BB,
            ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_WPF_Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The array returned through the out parameter replaces the model's Enables only
                // if the read completes without throwing, so the model keeps its previous array on
                // failure.
                aDQ_SCU_BB.GetAnalogOutputEnable(out PELRERIO_Cards.ADQ_SCU_BB.Enable[] enables);
                aDQ_SCU_BB_AOModel.Enables = enables;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(ex));
            }
        }

    }
}
