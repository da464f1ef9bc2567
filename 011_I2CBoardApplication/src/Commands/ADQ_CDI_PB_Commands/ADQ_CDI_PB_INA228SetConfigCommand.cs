/*
 * Writes the four INA settings currently selected in the configuration model to one power channel
 * of the board. Nothing is read back afterwards, so the model shows what was requested until the
 * get-config command reads the board again. Board errors are caught and shown as info text.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_INA228SetConfigCommand : Command
    {
        private readonly ADQ_CDI_PB.PowerChannel channel;
        private readonly ADQ_CDI_PB board;
        private readonly ADQ_CDI_PB_INA228Configuration_Model model;
        private readonly MainModel mainModel;

        public ADQ_CDI_PB_INA228SetConfigCommand(
            ADQ_CDI_PB.PowerChannel channel, 
            ADQ_CDI_PB board, 
            MainModel mainModel, 
            ADQ_CDI_PB_INA228Configuration_Model model)
        {
            this.channel = channel;
            this.board = board;
            this.model = model;
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The model's values are read at execution time, so the selections current at the
                // moment of the command are the ones sent.
                board.SetINAConfiguration(
                    channel,
                    model.SelectedAvgMode, 
                    model.SelectedShuntConversion, 
                    model.SelectedBusConversion, 
                    model.SelectedSoftwareAvgMode);
            }
            catch(Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
