/*
 * Sends the fan setting from the board model to the ADQ_4X card. Unlike the channel commands it
 * takes no channel, so one fan value goes to the card as a whole. It runs only while the main
 * model is Idle and logs card errors instead of throwing.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Fan SetCommand
    /// </summary>
    public class ADQ_4X_SetFanCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_Model aDQ_4X_Model;

        public ADQ_4X_SetFanCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_Model aDQ_4X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_Model = aDQ_4X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_4X.SetFan(aDQ_4X_Model.Fan);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
