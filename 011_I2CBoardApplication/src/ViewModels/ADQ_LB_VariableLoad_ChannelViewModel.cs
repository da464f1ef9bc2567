/*
 * Pairs a variable load channel model with a command that sets the channel's resistor. The command
 * is bound to the board and to this same channel model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_VariableLoad_ChannelViewModel
    {
        public ICommand SetResistorToValueCommand { get; }

        public ADQ_LB_VariableLoad_ChannelModel ChannelModel { get; private set; }

        public ADQ_LB_VariableLoad_ChannelViewModel(
            MainModel mainModel,
            ADQ_LB_BB aDQ_LB_BB,
            ADQ_LB_VariableLoad_ChannelModel variableLoad_ChannelModel
        )
        {
            ChannelModel = variableLoad_ChannelModel;

            SetResistorToValueCommand = new ADQ_LB_BB_SetResistorToValueCommand(
                mainModel,
                aDQ_LB_BB,
                ChannelModel
            );
        }
    }
}
