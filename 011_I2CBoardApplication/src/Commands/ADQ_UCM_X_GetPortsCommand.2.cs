/*
 * Reads the five port bytes of the ADQ_UCM_X held by the model and pushes each into the ByteModel
 * behind the matching port byte view model. All five bytes come from a single GetPorts call. If
 * that call throws, none of the ByteValue properties change and the exception text is added to the
 * main model.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetPortsCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;

        public ADQ_UCM_X_GetPortsCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X_Model.ADQ_UCM_X.GetPorts(
                out byte port0,
                out byte port1,
                out byte port2,
                out byte port3,
                out byte port4);

                // A null port view model or ByteModel here raises an exception that the catch
                // below reports, after the earlier ports have already been written.
                aDQ_UCM_X_Model.PortZeroByteViewModel.ByteModel.ByteValue = port0;
                aDQ_UCM_X_Model.PortOneByteViewModel.ByteModel.ByteValue = port1;
                aDQ_UCM_X_Model.PortTwoByteViewModel.ByteModel.ByteValue = port2;
                aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue = port3;
                aDQ_UCM_X_Model.PortFourByteViewModel.ByteModel.ByteValue = port4;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
