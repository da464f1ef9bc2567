/*
 * Toggles one fixed input channel on one fixed rail of the multiplexer, driven by the bound
 * channel view's IsOn flag. Execute writes the device first, then flips the flag, then asks the
 * whole view model to re-sync. Sync sets the flag from whether the device reports this channel as
 * selected on the rail.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_4X_MUX_Models;
using I2CBoardApplication.ViewModels.ADQ_4X_MUX_ViewModels;
using System;

namespace I2CBoardApplication.Commands.ADQ_4X_MUX_Commands
{
    public class ADQ_4X_MUX_SetInputChannelCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X_MUX_ViewModel vm;
        private readonly ADQ_4X_MUX mux;
        private readonly ADQ_4X_MUX.Rail rail;
        private readonly ADQ_4X_MUX.InputChannel channel;
        private readonly ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand> channelView;

        public ADQ_4X_MUX_SetInputChannelCommand(MainModel mainModel,ADQ_4X_MUX_ViewModel vm, ADQ_4X_MUX mux, ADQ_4X_MUX.Rail rail, ADQ_4X_MUX.InputChannel channel, ADQ_4X_MUX_Model.Channel<ADQ_4X_MUX_SetInputChannelCommand> channelView)
        {
            this.mainModel = mainModel;
            this.vm = vm;
            this.mux = mux;
            this.rail = rail;
            this.channel = channel;
            this.channelView = channelView;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // Turning off sets the rail to NONE rather than removing just this channel, so the
                // rail is left with no input selected.
                if (channelView.IsOn)
                {
                    mux.SetInputChannel(rail, ADQ_4X_MUX.InputChannel.NONE);
                }
                else
                {
                    mux.SetInputChannel(rail, channel);
                }
                // The flag is flipped only after the device call succeeds; if SetInputChannel
                // throws, IsOn keeps its old value and the error goes to AddInfo.
                channelView.IsOn = !channelView.IsOn;
                // The view-model sync follows the change so the other views are reread from the
                // device.
                vm.Sync();

            }
            catch (Exception e) { mainModel.AddInfo(e.ToString()); }
        }
        public void Sync()
        {
            // Unlike Execute, this has no try/catch, so a read failure propagates to whoever calls
            // Sync.
            channelView.IsOn = mux.GetInputChannel(rail, channel);
        }
    }
}
