/*
 * Reads the fan relay state from an ADQ_4X card and copies it into the card's view model. Execute
 * runs only while the main model is Idle, and failures are logged rather than thrown.
 */
using System;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands
{
    public class ADQ_4X_GetFanCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_4X aDQ_4X;
        readonly ADQ_4X_Model aDQ_4X_Model;

        public ADQ_4X_GetFanCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_Model aDQ_4X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_Model = aDQ_4X_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState.Equals(MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            GlobalEnums.RelayValue result;

            try
            {
                // The relay value is written to the model only after GetFan returns. If GetFan
                // throws, Fan keeps its old value and the exception text goes to the main model's
                // info log.
                aDQ_4X.GetFan(out result);
                aDQ_4X_Model.Fan = result;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
