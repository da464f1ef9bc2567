/*
 * Reads the bus type and bus selection from the ADQ-63-TA card and copies them into the model. It
 * can only run while the main model is Idle, and any failure is written to the main model's info
 * log instead of being thrown.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands
{
    public class ADQ_63_TA_GetCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_63_TA aDQ_63_TA;
        private readonly ADQ_63_TA_Model aDQ_63_TA_Model;

        public ADQ_63_TA_GetCommand(MainModel mainModel, ADQ_63_TA aDQ_63_TA, ADQ_63_TA_Model aDQ_63_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_63_TA = aDQ_63_TA;
            this.aDQ_63_TA_Model = aDQ_63_TA_Model;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                ADQ_63_TA.BusType bustype;
                ADQ_63_TA.BusSelect busselect;
                // Both values come back through out parameters, and the model is written only
                // after Get returns, so a failed read leaves the previous model values in place.
                aDQ_63_TA.Get(out bustype, out busselect);
                aDQ_63_TA_Model.BusType = bustype;
                aDQ_63_TA_Model.BusSelect = busselect;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
