/*
 * Builds an INA228 configuration model for one power channel of an ADQ_CDI_PB board. It also
 * creates two commands that share this model: one writes the model's configuration to the board,
 * and the other reads the board's configuration back into the model.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using static PELRERIO.Cards.ADQ_CDI_PB;
using I2CBoardApplication.Commands.ADQ_CDI_PB_Commands;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    internal class ADQ_CDI_PB_INA228Configuration_ViewModel
    {
        public ICommand SetINA228Configuration { get; set; }

        public ICommand GetINA228Configuration { get; set; }

        public ADQ_CDI_PB_INA228Configuration_Model Model { get; set; }

        public ADQ_CDI_PB_INA228Configuration_ViewModel(PowerChannel channel, MainModel mainModel, ADQ_CDI_PB board)
        {
            Model = new ADQ_CDI_PB_INA228Configuration_Model();
            SetINA228Configuration = new ADQ_CDI_PB_INA228SetConfigCommand(channel, board, mainModel, Model);
            GetINA228Configuration = new ADQ_CDI_PB_INA228GetConfigCommand(channel, board, mainModel, Model);

            // Reads the configuration once at construction, so the view opens showing the board's
            // current values. If CanExecute returns false, the model keeps its freshly constructed
            // values.
            if (GetINA228Configuration.CanExecute(null))
            {
                GetINA228Configuration.Execute(null);
            }
        }
    }
}
