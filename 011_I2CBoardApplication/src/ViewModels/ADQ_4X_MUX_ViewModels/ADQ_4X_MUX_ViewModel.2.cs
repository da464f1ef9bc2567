/*
 * Presents one ADQ_4X_MUX card to the view. The constructor builds a model with five input
 * channels for each of rails A and B plus one AUX relay per rail, creating each through a factory
 * that is passed this view model. It then wires the signature, group ID, link-out toggle and sync
 * commands. Sync reads the card's whole state in one call and copies it into the model. Any
 * exception during reading or copying is reported to the main model instead of propagating, so a
 * failed sync leaves the values copied before the failure.
 */
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_4X_MUX_Commands;
using I2CBoardApplication.Models.ADQ_4X_MUX_Models;
using static PELRERIO.Cards.ADQ_4X_MUX;
using System;

namespace I2CBoardApplication.ViewModels.ADQ_4X_MUX_ViewModels
{
    public class ADQ_4X_MUX_ViewModel : ISync
    {
        //==========================================================================
        #region Public Properties
        public ADQ_4X_MUX_Model Model { get; set; }
        public SyncCommand SyncCommand { get; set; }
        public ADQ_4X_MUX_OpenSignatureCommand ADQ_4X_MUX_OpenSignatureCommand { get; set; }
        public ADQ_4X_MUX_SetGroupIDCommand SetGroupIDCommand { get; set; }
        public ADQ_4X_MUX_ToggleLinkOutCommand ToggleLinkOutCommand { get; set; }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================

        //==========================================================================
        #region Constructors
        public ADQ_4X_MUX_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_4X_MUX mux)
        {
            ADQ_4X_MUX_OpenSignatureCommand = new ADQ_4X_MUX_OpenSignatureCommand(mainModel, mux);

            // Each array lists Channel_1 to Channel_5 in order, so index i corresponds to channel
            // i+1 (index 0 is Channel_1); Sync relies on that ordering when it copies state by
            // index.
            Model = new ADQ_4X_MUX_Model
            {
                RailA = new ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>[]
                {
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.A, InputChannel.Channel_1),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.A, InputChannel.Channel_2),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.A, InputChannel.Channel_3),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.A, InputChannel.Channel_4),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.A, InputChannel.Channel_5),
                },

                RailB = new ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>[]
                {
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.B, InputChannel.Channel_1),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.B, InputChannel.Channel_2),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.B, InputChannel.Channel_3),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.B, InputChannel.Channel_4),
                    ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand>.FromInputChannel(mainModel, this, mux, Rail.B, InputChannel.Channel_5),
                },

                AUX_A = ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetRailAUXCommand>.AUXChannel(mainModel, this, mux, Rail.A),
                AUX_B = ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetRailAUXCommand>.AUXChannel(mainModel, this, mux, Rail.B),
            };

            // These commands take the finished Model, so they must be created after the object
            // initializer above has filled in the rails and AUX channels.
            SetGroupIDCommand = new ADQ_4X_MUX_SetGroupIDCommand(mainModel, Model, mux);
            ToggleLinkOutCommand = new ADQ_4X_MUX_ToggleLinkOutCommand(mainModel, Model, mux);
            SyncCommand = new SyncCommand(mainModel, this);

            // The fields are assigned last, but Sync reads them. A call to Sync made from inside
            // the constructor before this point would therefore hit null references.
            this.mainModel = mainModel;
            this.mux = mux;
        }
        //----------------------------------------------------------------------
        #endregion
        //==========================================================================


        public void Sync()
        {
            try
            {
                // A single call returns all state: channels is indexed by rail and then by channel
                // position, auxRelays by rail, and linkOut is one value for the whole card.
                mux.GetCurrentState(out var channels, out var auxRelays, out var linkOut);

                // The fixed count of 5 matches the five channels per rail built in the
                // constructor. For example, i = 0 copies channels[Rail.A][0] into RailA[0], which
                // is Channel_1. If either rail's result holds fewer than five entries, indexing
                // throws and the catch below reports it.
                for (int i = 0; i < 5; i++)
                {
                    Model.RailA[i].IsOn = channels[Rail.A][i];
                    Model.RailB[i].IsOn = channels[Rail.B][i];
                }
                Model.AUX_A.IsOn = auxRelays[Rail.A];
                Model.AUX_B.IsOn = auxRelays[Rail.B];
                Model.LinkOutEnabled = linkOut;
                // Group ID state is refreshed through its command only after the relay and
                // link-out values; an exception in an earlier step skips this call.
                SetGroupIDCommand.Sync();
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to the main model's
                // info output, and the exception is not rethrown.
                mainModel.AddInfo(ex.ToString());
            }
        }

        //==========================================================================
        #region Private Fields
        private readonly MainModel mainModel;
        private readonly PELRERIO.Cards.ADQ_4X_MUX mux;
        //----------------------------------------------------------------------
        #endregion
        //==========================================================================
    }
}
