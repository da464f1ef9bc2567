/*
 * Reads the unique serial number of the ADQ_LB_BB board into its model. Enabled only in the Idle
 * state.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_GetHardwareIdCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB_Model aDQ_LB_BB_Model;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetHardwareIdCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_BB_Model aDQ_LB_BB_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_BB_Model = aDQ_LB_BB_Model;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            try
            {
                // On success, the number read replaces the model's serial number.
                this.aDQ_LB_BB.GetUniqueSerialNumber(out ulong serialnumber);
                this.aDQ_LB_BB_Model.SerialNumber = serialnumber;
            }
            catch
            {
                // Any failure sets the serial number to 0 without adding a message to the main
                // model, so 0 is what the view shows after a failed read.
                this.aDQ_LB_BB_Model.SerialNumber = 0;
            }
        }
        #endregion
    }
}
