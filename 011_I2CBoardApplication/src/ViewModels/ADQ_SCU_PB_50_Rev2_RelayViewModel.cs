/*
 * View model for one relay of an ADQ_SCU_PB_50_Rev2 board. It builds a relay model for the given
 * relay and a set and a get command that share the board object and that model. Sync runs the get
 * command so the model matches the board.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_Rev2_RelayViewModel
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2_Model model;

        public ADQ_SCU_PB_50_Rev2_RelayModel ADQ_SCU_PB_50_Rev2_RelayModel { get; }

        public ICommand ADQ_SCU_PB_50_Rev2_SetRelayCommand { get; }

        public ICommand ADQ_SCU_PB_50_Rev2_GetRelayCommand { get; }
        
        public ADQ_SCU_PB_50_Rev2_RelayViewModel(MainModel mainModel, ADQ_SCU_PB_50_Rev2_Model model, ADQ_SCU_PB_50_Rev2.RelayPB relay)
        {
            this.mainModel = mainModel;
            this.model = model;

            // One model per relay, which both commands below read and write.
            ADQ_SCU_PB_50_Rev2_RelayModel = new ADQ_SCU_PB_50_Rev2_RelayModel(relay);

            ADQ_SCU_PB_50_Rev2_SetRelayCommand = new ADQ_SCU_PB_50_Rev2_SetRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel);

            ADQ_SCU_PB_50_Rev2_GetRelayCommand = new ADQ_SCU_PB_50_Rev2_GetRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel);
        }
        
        /// <summary>
        /// Refreshes by executing the get command through the library's Command type. Other
        /// ICommand implementations would fail the cast.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_SCU_PB_50_Rev2_GetRelayCommand).Execute();
        }
    }
}
