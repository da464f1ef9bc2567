/*
 * Reads the audio port of the BB card and shows in the digital ports model which DUT, if any, is
 * routed to it.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_BB_GetAudioSelectionCommand : Command
    {
        #region Initialization

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB aDQ_CDI_BB;
        private readonly ADQ_CDI_BB_DigitalPortsModel aDQ_CDI_BB_DigitalPortsModel;

        public ADQ_CDI_BB_GetAudioSelectionCommand(
            MainModel mainModel,
            ADQ_CDI_BB aDQ_CDI_BB,
            ADQ_CDI_BB_DigitalPortsModel aDQ_CDI_BB_DigitalPortsModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB = aDQ_CDI_BB;
            this.aDQ_CDI_BB_DigitalPortsModel = aDQ_CDI_BB_DigitalPortsModel;
        }

        #endregion



        #region Command stuff

        public override bool CanExecute(object parameter)
        {
            // Only while MainModel is Idle, so the read cannot start while a sweep has set Busy.
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            bool enabled = false;
            uint select = 0;

            // The card reports an enable flag and a separate selection index.
            aDQ_CDI_BB.ReadAudioPort(out enabled, out select);

            // A disabled port shows OFF whatever the index says, and the index is not examined.
            if (!enabled)
            {
                aDQ_CDI_BB_DigitalPortsModel.SelectedAudioPort = ADQ_CDI_BB_DigitalPortsModel.AudioPort.OFF;
                return;
            }


            // Indices 0 to 3 map to DuT0 to DuT3; any other index leaves SelectedAudioPort at its
            // previous value.
            switch (select)
            {
                case 0:
                    aDQ_CDI_BB_DigitalPortsModel.SelectedAudioPort = ADQ_CDI_BB_DigitalPortsModel.AudioPort.DuT0;
                    break;

                case 1:
                    aDQ_CDI_BB_DigitalPortsModel.SelectedAudioPort = ADQ_CDI_BB_DigitalPortsModel.AudioPort.DuT1;
                    break;

                case 2:
                    aDQ_CDI_BB_DigitalPortsModel.SelectedAudioPort = ADQ_CDI_BB_DigitalPortsModel.AudioPort.DuT2;
                    break;

                case 3:
                    aDQ_CDI_BB_DigitalPortsModel.SelectedAudioPort = ADQ_CDI_BB_DigitalPortsModel.AudioPort.DuT3;
                    break;
            }
        }

        #endregion


    }
}
