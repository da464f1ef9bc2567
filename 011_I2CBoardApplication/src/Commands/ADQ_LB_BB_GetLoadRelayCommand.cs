/*
 * Reads the load relay states of one module from a load box device and stores four of them in a
 * load-module model. The device returns one value that covers two groups of four relays. The
 * channel of the model's first relay view model decides which group is kept. Enabled only in the
 * Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands 
{
    public class ADQ_LB_BB_GetLoadRelayCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly LoadBox_I2CDevice loadBoxDevice;
        private readonly ADQ_LB_LM_Model aDQ_LB_LM_Model;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetLoadRelayCommand(MainModel mainModel, LoadBox_I2CDevice loadBoxDevice, ADQ_LB_LM_Model aDQ_LB_LM_Model)
        {
            this.mainModel = mainModel;
            this.loadBoxDevice = loadBoxDevice;
            this.aDQ_LB_LM_Model = aDQ_LB_LM_Model;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            try
            {
                this.loadBoxDevice.GetLoadRelay(this.aDQ_LB_LM_Model.Module, out ADQ_LB_UCM.ChannelLB channel);

                // If the first relay view model is on channel C0, the low nibble is kept.
                // Otherwise the high nibble is shifted down and kept. For example, a read of 0x5A
                // gives 0x0A for C0 and 0x05 otherwise.
                if (aDQ_LB_LM_Model.LoadRelay_ChannelViewModel0.ChannelModel.Channel == ADQ_LB_UCM.ChannelLB.C0)
                {
                    this.aDQ_LB_LM_Model.LoadRelays = (ADQ_LB_UCM.ChannelLB)((byte)channel & 0x0F);
                }
                else
                {
                    this.aDQ_LB_LM_Model.LoadRelays = (ADQ_LB_UCM.ChannelLB)(((byte)channel >> 4) & 0x0F);
                }
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
