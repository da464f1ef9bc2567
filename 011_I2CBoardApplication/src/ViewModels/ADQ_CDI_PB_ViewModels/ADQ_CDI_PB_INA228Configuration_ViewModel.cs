/*
 * Gives the view an editable INA228 configuration model for one power channel together with set
 * and get commands that share that model. The model is filled from the board as part of
 * construction, so a freshly opened view shows the values the board currently holds rather than
 * the model's defaults.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_PB_Commands;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    class ADQ_CDI_PB_INA228Configuration_ViewModel
    {
        public ICommand SetINA228Configuration { get; set; }
        public ICommand GetINA228Configuration { get; set; }
        public ADQ_CDI_PB_INA228Configuration_Model Model { get; set; }

        public ADQ_CDI_PB_INA228Configuration_ViewModel(ADQ_CDI_PB.PowerChannel channel, 
                                                        MainModel mainModel, 
                                                        PELRERIO.Cards.ADQ_CDI_PB board)
        {
            Model = new ADQ_CDI_PB_INA228Configuration_Model();

            SetINA228Configuration = new ADQ_CDI_PB_INA228SetConfigCommand(channel, board, mainModel, Model);
            GetINA228Configuration = new ADQ_CDI_PB_INA228GetConfigCommand(channel, board, mainModel, Model);

            // The read runs only when the command reports it can execute; otherwise the model
            // keeps its default values and no board access happens.
            if (GetINA228Configuration.CanExecute(null))
                GetINA228Configuration.Execute(null);
        }
    }
}
