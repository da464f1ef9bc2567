/*
 * Keeps the link-out enable of the ADQ MCS 1301 link board and the model's LinkEnabled in step in
 * both directions. Execute pushes the model value to the board, and Sync, from ISync, pulls the
 * board's state back into the model. Both paths catch exceptions and log the full exception text,
 * so a failed transfer leaves the other side unchanged.
 */
using System;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_Model = PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_MCS_1301_Models;

namespace I2CBoardApplication.Commands.MCS_1301_Commands
{
    class ADQ_MCS_1301_EnableLinkOutCommand : PELRERIO_WPF_Commands.Command, ISync
    {
        private readonly PELRERIO_Model.MainModel mainModel;
        private readonly ADQ_MCS_1301_Model model;
        private readonly PELRERIO_Cards.ADQ_MCS_1301_Link board;

        public ADQ_MCS_1301_EnableLinkOutCommand(
            PELRERIO_Model.MainModel mainModel,
            ADQ_MCS_1301_Model model,
            PELRERIO_Cards.ADQ_MCS_1301_Link board)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.board = board;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_Model.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                board.SetLinkOutEnabled(model.LinkEnabled);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ex.ToString());
            }
        }

        /// <summary>
        /// Unlike Execute, this does not check CurrentState, so it runs whenever it is called.
        /// </summary>
        public void Sync()
        {
            try
            {
                model.LinkEnabled = board.GetLinkOutEnabled();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ex.ToString());
            }
        }
    }
}
