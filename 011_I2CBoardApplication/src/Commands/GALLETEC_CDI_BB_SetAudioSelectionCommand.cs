/*
 * Routes one of four audio ports, or none, to the card's built-in speaker according to a string
 * parameter, and runs only while the main model is idle. The SelectedAudioPort of the digital
 * ports model is checked last and overrides the parameter when it is OFF.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System.Windows.Controls;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Selects an audio port to listen to with the buildin speaker on the respecive card.
    /// </summary>
    public class GALLETEC_CDI_BB_SetAudioSelectionCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB galleTec_CDI_BB;
        private readonly ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel;

        public GALLETEC_CDI_BB_SetAudioSelectionCommand(MainModel mainModel, ADQ_CDI_BB galleTec_CDI_BB, ADQ_CDI_BB_DigitalPortsModel galleTec_CDI_BB_DigitalPortsModel)
        {
            this.mainModel = mainModel;
            this.galleTec_CDI_BB = galleTec_CDI_BB;
            this.galleTec_CDI_BB_DigitalPortsModel = galleTec_CDI_BB_DigitalPortsModel;
        }

        /// <inheritdoc/>
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }

        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            // The number string becomes the port index, so "2" calls SelectAudioPort(true, 2). A
            // null or non-string parameter, or any other string, matches no case and sends nothing
            // here.
            switch (parameter as string)
            {
                case "OFF":
                    this.galleTec_CDI_BB.SelectAudioPort(false, 0);
                    break;

                case "0":
                    this.galleTec_CDI_BB.SelectAudioPort(true, 0);
                    break;

                case "1":
                    this.galleTec_CDI_BB.SelectAudioPort(true, 1);
                    break;

                case "2":
                    this.galleTec_CDI_BB.SelectAudioPort(true, 2);
                    break;

                case "3":
                    this.galleTec_CDI_BB.SelectAudioPort(true, 3);
                    break;
            }

            // Set Audio deactivate if port OFF.
            if (this.galleTec_CDI_BB_DigitalPortsModel.SelectedAudioPort == ADQ_CDI_BB_DigitalPortsModel.AudioPort.OFF)
            {
                // This runs after the switch, so the model's OFF wins. For example, with parameter
                // "2" and the model on OFF, port 2 is selected and then disabled again.
                this.galleTec_CDI_BB.SelectAudioPort(false, 0);
            }
        }
    }
}
