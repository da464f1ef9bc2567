/*
 * Reads the unique serial number of a UCM X board into the model's SerialNumber. It uses the
 * ADQ_UCM_X passed in on its own, not aDQ_UCM_X_Model.ADQ_UCM_X. The command is enabled only while
 * OFFLINE.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_GetHardwareIdCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_UCM_X_Model aDQ_UCM_X_Model;
        readonly ADQ_UCM_X aDQ_UCM_X;

        public ADQ_UCM_X_GetHardwareIdCommand(MainModel mainModel, ADQ_UCM_X_Model aDQ_UCM_X_Model, ADQ_UCM_X aDQ_UCM_X)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X_Model = aDQ_UCM_X_Model;
            this.aDQ_UCM_X = aDQ_UCM_X;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X.GetUniqueSerialNumber(out ulong value);
                
                aDQ_UCM_X_Model.SerialNumber = value;
            }
            catch
            {
                // Any exception is caught without being logged, and SerialNumber becomes 0. A
                // failed read therefore looks the same as a board that reports 0.
                aDQ_UCM_X_Model.SerialNumber = 0;
            }
        }
    }
}
