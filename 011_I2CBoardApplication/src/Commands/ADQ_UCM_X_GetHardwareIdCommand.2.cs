/*
 * Reads the unique serial number of the ADQ_UCM_X passed to the constructor and stores it in the
 * model's SerialNumber. The device object comes from the constructor argument, not from
 * aDQ_UCM_X_Model.ADQ_UCM_X as in the counter commands.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetHardwareIdCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        private readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_GetHardwareIdCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model, ADQ_UCM_X aDQ_UCM_X)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X.GetUniqueSerialNumber(out ulong uniqueSerialNumber);
                aDQ_UCM_X_Model.SerialNumber = uniqueSerialNumber;
            }
            catch
            {
                // An exception of any type is swallowed and shown as serial number 0, and nothing
                // is sent to mainModel.AddInfo.
                aDQ_UCM_X_Model.SerialNumber = 0;
            }
        }
    }
}
