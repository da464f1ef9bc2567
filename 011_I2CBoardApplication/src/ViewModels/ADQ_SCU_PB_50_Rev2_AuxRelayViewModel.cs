/*
 * View model for one auxiliary relay of an ADQ_SCU_PB_50_Rev2 board. The constructor picks a
 * channel 1 maximum-measurement label from the board version and builds an aux relay model from
 * the relay and that label. It then wires commands for INA configuration, relay set and get, and
 * single and multi reads, all sharing that aux relay model. Sync refreshes only the relay state by
 * running the get command.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_PB_50_Rev2_AuxRelayViewModel
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2_Model model;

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

            // If the board version matches none of the cases below, this initial value goes into
            // the model unchanged, because the switch has no default branch.
            var channel1MaxMeasurementStr = "";

            switch (model.ADQ_SCU_PB_50_Rev2.Version)
            {
                // Version1 and Version3 share a label by falling through to the same branch. Only
                // Version2 gets the 40.96 VDC text, and the current part is identical in both
                // texts.
                case ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.Old:
                case ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus40V:
                    channel1MaxMeasurementStr = "Max 20.48 VDC / 6,38 A";
                    break;
                case ADQ_SCU_PB_50_Rev2.AdqSCUPb50Rev2BoardVersion.RangePlusMinus20V:
                    channel1MaxMeasurementStr = "Max 40.96 VDC / 6,38 A";
                    break;
            }

            // The label is fixed at construction. A later change of board version is not reflected
            // unless a new view model is built.
            ADQ_SCU_PB_50_Rev2_AuxRelayModel = new ADQ_SCU_PB_50_Rev2_AuxRelayModel(relay, channel1MaxMeasurementStr);

            ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand = new ADQ_SCU_PB_50_Rev2_OpenINAConfigurationCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);

            ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand = new ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);

            ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand = new ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);

            ADQ_SCU_PB_50_Rev2_SingleReadCommand = new ADQ_SCU_PB_50_Rev2_SingleReadCommand(mainModel, model.ADQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel);

            // Unlike the other commands, multi-read gets the whole page model rather than only the
            // board object taken from it.
            ADQ_SCU_PB_50_Rev2_MultiReadCommand = new ADQ_SCU_PB_50_Rev2_MultiReadCommand(mainModel, model, ADQ_SCU_PB_50_Rev2_AuxRelayModel);
        }

        /// <summary>
        /// Only the relay state is refreshed. Measurement values change only through the read
        /// commands.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand).Execute();
        }
    }
}
