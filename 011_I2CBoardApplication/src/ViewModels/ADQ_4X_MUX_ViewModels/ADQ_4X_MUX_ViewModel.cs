/*
 * Mirrors the state of a four-rail multiplexer board in a model of two rails with five input
 * channels each, plus one auxiliary line per rail, a group ID and a link-out flag. Every channel
 * and auxiliary entry is built with the main model, this view model and the board, so its command
 * can act on the hardware and reach back to this object. Sync reads the board's full current state
 * in one call and copies it into the model, then asks the group ID command to refresh itself. The
 * fields that Sync uses are assigned only at the end of the constructor, so Sync relies on
 * construction having finished.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_4X_MUX_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_4X_MUX_Models;

namespace I2CBoardApplication.ViewModels.ADQ_4X_MUX_ViewModels
{
    public class ADQ_4X_MUX_ViewModel : ISync
    {

        private readonly MainModel mainModel;
        private readonly ADQ_4X_MUX mux;

        public ADQ_4X_MUX_Model Model { get; set; }

        public SyncCommand SyncCommand { get; set; }

        public ADQ_4X_MUX_OpenSignatureCommand ADQ_4X_MUX_OpenSignatureCommand { get; set; }
        public ADQ_4X_MUX_SetGroupIDCommand SetGroupIDCommand { get; set; }
        public ADQ_4X_MUX_ToggleLinkOutCommand ToggleLinkOutCommand { get; set; }


        public ADQ_4X_MUX_ViewModel(MainModel mainModel, ADQ_4X_MUX mux)
        {
            #region Commands
            ADQ_4X_MUX_OpenSignatureCommand = new ADQ_4X_MUX_OpenSignatureCommand(mainModel, mux);
            #endregion

            #region Models
            // Channel_1 to Channel_5 are placed in that order, so array index i corresponds to
            // channel i+1 on each rail; Sync relies on that order.
            Model = new ADQ_4X_MUX_Model
            {
                RailA = new ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>[] {
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.A, ADQ_4X_MUX.InputChannel.IN1),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.A, ADQ_4X_MUX.InputChannel.IN2),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.A, ADQ_4X_MUX.InputChannel.IN3),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.A, ADQ_4X_MUX.InputChannel.IN4),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.A, ADQ_4X_MUX.InputChannel.IN5)
                    },
                RailB = new ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>[] {
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.B, ADQ_4X_MUX.InputChannel.IN1),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.B, ADQ_4X_MUX.InputChannel.IN2),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.B, ADQ_4X_MUX.InputChannel.IN3),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.B, ADQ_4X_MUX.InputChannel.IN4),
                        ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.B, ADQ_4X_MUX.InputChannel.IN5)
                    },
                AUX_A = ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetRailAUXCommand>.AUXChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.A),
                AUX_B = ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetRailAUXCommand>.AUXChannel(mainModel, this, mux, ADQ_4X_MUX.Rail.B)
            };

            // Both commands get the finished Model, which is why they are created only after the
            // initializer above has run.
            SetGroupIDCommand = new ADQ_4X_MUX_SetGroupIDCommand(mainModel, Model, mux);
            ToggleLinkOutCommand = new ADQ_4X_MUX_ToggleLinkOutCommand(mainModel, Model, mux);
            #endregion

            // The sync command receives this object, so executing it leads back to Sync below.
            SyncCommand = new SyncCommand(mainModel, this);
            this.mainModel = mainModel;
            this.mux = mux;
}

        public void Sync()
        {
            try
            {
                // One call returns every switch state: a bool array per rail for the input
                // channels, one bool per rail for the auxiliary lines and the link-out flag.
                mux.GetCurrentState(out System.Collections.Generic.Dictionary<ADQ_4X_MUX.Rail, bool[]> CurrentValues,
                                    out System.Collections.Generic.Dictionary<ADQ_4X_MUX.Rail, bool> AUXValues,
                                    out bool LinkOut);

                // The bound of five matches the five channel entries per rail; if the board
                // returns a shorter array or no entry for a rail, the resulting exception is
                // caught below after the earlier channels have already been updated.
                for (int i = 0; i < 5; i++)
                {
                    Model.RailA[i].IsOn = CurrentValues[ADQ_4X_MUX.Rail.A][i];
                    Model.RailB[i].IsOn = CurrentValues[ADQ_4X_MUX.Rail.B][i];
                }

                Model.AUX_A.IsOn = AUXValues[ADQ_4X_MUX.Rail.A];
                Model.AUX_B.IsOn = AUXValues[ADQ_4X_MUX.Rail.B];
                Model.LinkOutEnabled = LinkOut;

                // The group ID is refreshed last, so a failure while reading or copying the switch
                // states above skips it.
                SetGroupIDCommand.Sync();
            }
            catch (System.Exception ex)
            {
                // Any failure is reported as full exception text to the main model's info output,
                // and the model keeps whatever values were set before the failure.
                mainModel.AddInfo(ex.ToString());
            }
        }    
    }
}
