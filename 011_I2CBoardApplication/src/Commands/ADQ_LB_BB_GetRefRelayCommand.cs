/*
 * Reads the reference relay states of one module from a load box device and stores the value
 * unchanged in the board-module model. The module number is taken from the model when the command
 * runs. Any exception becomes a message in the main model. Enabled only in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_GetRefRelayCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly LoadBox_I2CDevice loadBoxDevice;
        private readonly ADQ_LB_BM_Model aDQ_LB_BM_Model;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetRefRelayCommand(MainModel mainModel, LoadBox_I2CDevice loadBoxDevice, ADQ_LB_BM_Model aDQ_LB_BM_Model)
        {
            this.mainModel = mainModel;
            this.loadBoxDevice = loadBoxDevice;
            this.aDQ_LB_BM_Model = aDQ_LB_BM_Model;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            try
            {
                this.loadBoxDevice.GetRefRelay(this.aDQ_LB_BM_Model.Module, out ADQ_LB_UCM.ChannelLB channel);

                // Unlike the load relay command, no nibble is split off here. The whole value is
                // assigned.
                this.aDQ_LB_BM_Model.RefRelays = channel;
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
