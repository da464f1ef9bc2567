/*
 * Writes to one PCA9698 port of an ADQ_UCM_X board the byte currently held in that port's
 * ByteViewModel in ADQ_UCM_X_Model. The port is fixed when the command is created, so each
 * instance serves exactly one port. The command parameter is ignored. The command is enabled only
 * while Idle, and errors are logged.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_SetPortCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        /// <summary>
        /// Chooses which ByteViewModel is read and which device port is written. Changing it
        /// requires a new instance.
        /// </summary>
        private readonly PCA9698.Port port;

        public ADQ_UCM_X_SetPortCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model, PCA9698.Port port)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
            this.port = port;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The byte is read from the view model at execution time, so it sends whatever
                // value the user last edited for that port.
                switch (port)
                {
                    case PCA9698.Port.Zero:
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Zero, aDQ_UCM_X_Model.PortZeroByteViewModel.ByteModel.ByteValue);
                        break;
                    case PCA9698.Port.One:
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.One, aDQ_UCM_X_Model.PortOneByteViewModel.ByteModel.ByteValue);
                        break;
                    case PCA9698.Port.Two:
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Two, aDQ_UCM_X_Model.PortTwoByteViewModel.ByteModel.ByteValue);
                        break;
                    case PCA9698.Port.Three:
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Three, aDQ_UCM_X_Model.PortThreeByteViewModel.ByteModel.ByteValue);
                        break;
                    case PCA9698.Port.Four:
                        aDQ_UCM_X_Model.ADQ_UCM_X.SetPort(PCA9698.Port.Four, aDQ_UCM_X_Model.PortFourByteViewModel.ByteModel.ByteValue);
                        break;
                    // A port outside Zero to Four raises an ArgumentException. The catch block
                    // below turns it into an info message, and nothing is written.
                    default:
                        throw new ArgumentException("port");
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
