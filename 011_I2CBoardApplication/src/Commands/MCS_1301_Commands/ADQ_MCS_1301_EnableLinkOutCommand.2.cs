/*
 * Keeps the MCS-1301 link-out enable state and the card model in step in both directions. Execute
 * writes the model's LinkEnabled value to the board, and Sync reads the board's state back into
 * the model. Execute is allowed only while Idle, and both paths log any exception in full via
 * ToString.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;
using PELRERIO.Cards;
using System;

namespace I2CBoardApplication.Commands.MCS_1301_Commands
{
    class ADQ_MCS_1301_EnableLinkOutCommand : Command, ISync
    {
        readonly MainModel mainModel;
        readonly ADQ_MCS_1301_Model model;
        readonly ADQ_MCS_1301_Link board;
        public ADQ_MCS_1301_EnableLinkOutCommand(MainModel mainModel, ADQ_MCS_1301_Model model, ADQ_MCS_1301_Link board)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.board = board;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                board.SetLinkOutEnabled(model.LinkEnabled);

            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        /// <summary>
        /// Sync checks no connection state. A failed read is logged and leaves LinkEnabled
        /// unchanged.
        /// </summary>
        public void Sync()
        {
            try
            {
                model.LinkEnabled = board.GetLinkOutEnabled();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
