/*
 * Reads the INA configuration of one power channel from the board and copies it into the
 * configuration model. The four values are averaging mode, shunt and bus conversion times, and
 * software averaging mode. It is the read side of ADQ_CDI_PB_INA228SetConfigCommand, which writes
 * the same four fields back. It is enabled only while the main model is Idle.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_INA228GetConfigCommand : Command
    {
        private readonly ADQ_CDI_PB.PowerChannel channel;
        private readonly ADQ_CDI_PB board;
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_PB_INA228Configuration_Model model;

        public ADQ_CDI_PB_INA228GetConfigCommand(
            ADQ_CDI_PB.PowerChannel channel, 
            ADQ_CDI_PB board, 
            MainModel mainModel, 
            ADQ_CDI_PB_INA228Configuration_Model model)
        {
            this.channel = channel;
            this.board = board;
            this.mainModel = mainModel;
            this.model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The channel is fixed at construction, so each instance serves one power channel.
                // If this call throws, none of the assignments below run and the model keeps its
                // earlier selections.
                board.GetINAConfiguration(
                    channel,
                    out GlobalEnums.INAAveragingMode mode, 
                    out GlobalEnums.INA228ConversionTime shuntConversion,
                    out GlobalEnums.INA228ConversionTime busConversion, 
                    out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode);

                model.SelectedShuntConversion = shuntConversion;
                model.SelectedBusConversion = busConversion;
                model.SelectedAvgMode = mode;
                model.SelectedSoftwareAvgMode = softwareAveragingMode;
            }
            catch(Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
