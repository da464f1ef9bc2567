/*
 * Reads the current byte of ports zero to four from the model's UCM X board. Each byte is pushed
 * into the ByteModel of the matching per-port byte view model, so the five displays update
 * together. The command runs only while OFFLINE.
 */
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetPortsCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;

        public ADQ_UCM_X_GetPortsCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The bytes map in order, port0 to PortZero up to port4 to PortFour. The
                // assignments run one after another, so if one byte view model or its ByteModel is
                // null, the exception is logged and the ports after it are not updated.
                aDQ_UCM_X_Model.ADQ_UCM_X.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
                aDQ_UCM_X_Model.PortZeroByteViewModel.ByteModel.ByteValue = port0;
                aDQ_UCM_X_Model.PortOneByteViewModel.ByteModel.ByteValue = port1;
                aDQ_UCM_X_Model.PortTwoByteViewModel.ByteModel.ByteValue = port2;
                aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue = port3;
                aDQ_UCM_X_Model.PortFourByteViewModel.ByteModel.ByteValue = port4;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
