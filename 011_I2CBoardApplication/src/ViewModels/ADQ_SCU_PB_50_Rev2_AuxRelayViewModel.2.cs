/*
 * Builds the view state for the auxiliary relay of an ADQ_SCU_PB_50_Rev2 board. It turns the
 * board's version into a rating label for the relay model and creates five commands that share
 * that model. At the end it runs the get command and then the set command, each only when its
 * CanExecute(null) allows. The multi-read command receives the whole ADQ_SCU_PB_50_Rev2_Model,
 * while the other four receive only the board that model wraps.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_Rev2_AuxRelayViewModel
    {
        private MainModel mainModel;
        private ADQ_SCU_PB_50_Rev2_Model model;
        public ADQ_SCU_PB_50_Rev2_AuxRelayModel ADQ_SCU_PB_50_Rev2_AuxRelayModel { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_SingleReadCommand { get; }
        public ICommand ADQ_SCU_PB_50_Rev2_MultiReadCommand { get; }

        public ADQ_SCU_PB_50_Rev2_AuxRelayViewModel(MainModel mainModel, ADQ_SCU_PB_50_Rev2_Model model, ADQ_SCU_PB_50_Rev2.RelayPB relay)
        {
            this.mainModel = mainModel;
            this.model = model;
            // Stays empty for any board version not matched below, and in that case the relay
            // model is created with an empty label.
            string version = "";
            // Rev1 and Rev2 map to the same 20.48 VDC text and Rev4 to 40.96 VDC; the current
            // figure is identical in all three.
            switch (model.ADQ_SCU_PB_50_Rev2.Version)
            {
                case ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.ADQ_SCU_PB50_Rev2:
                    version = "Max 20.48 VDC / 6,38 A";
                    break;
                case ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.ADQ_SCU_PB50_Rev4:
                    version = "Max 40.96 VDC / 6,38 A";
                    break;
                case ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.ADQ_SCU_PB50_Rev1:
                    version = "Max 20.48 VDC / 6,38 A";
                    break;
            }
                
            ADQ_SCU_PB_50_Rev2_AuxRelayModel = new ADQ_SCU_PB_50_Rev2_AuxRelayModel(relay, version);
            ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand = new ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);
            ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand = new ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);
            ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand = new ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);
            ADQ_SCU_PB_50_Rev2_SingleReadCommand = new ADQ_SCU_PB_50_Rev2_SingleReadCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);
            // This command gets the whole model rather than model.ADQ_SCU_PB_50_Rev2, so it has
            // access to the model and not only to the board.
            ADQ_SCU_PB_50_Rev2_MultiReadCommand = new ADQ_SCU_PB_50_Rev2_MultiReadCommand(mainModel, model, ADQ_SCU_PB_50_Rev2_AuxRelayModel);

            if (ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand.CanExecute(null))
            {
                ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand.Execute(null);
            }

            // Runs after the get command, so the set command finds whatever the get command leaves
            // in the shared aux relay model.
            if (ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand.CanExecute(null))
            {
                ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand.Execute(null);
            }
        }
    }
}
