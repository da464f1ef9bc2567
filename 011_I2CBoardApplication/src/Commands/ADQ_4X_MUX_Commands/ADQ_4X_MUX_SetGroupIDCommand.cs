/*
 * Writes the model's group ID to the multiplexer card, or reads the card's group ID back into the
 * model. Either way it then refreshes the model's list of group members as serial-number strings.
 * Execute pushes model to device and Sync pulls device to model. Both report any exception as text
 * through AddInfo instead of throwing. CanExecute allows the command only while the main model is
 * Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_4X_MUX_Models;
using System;
using System.Linq;

namespace I2CBoardApplication.Commands.ADQ_4X_MUX_Commands
{
    public class ADQ_4X_MUX_SetGroupIDCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X_MUX_Model model;
        private readonly ADQ_4X_MUX mux;
        public ADQ_4X_MUX_SetGroupIDCommand(MainModel mainModel, ADQ_4X_MUX_Model model, ADQ_4X_MUX mux)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.mux = mux;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                mux.SetGroupID(model.GroupID);
                // Members are re-read right after the write, so the list reflects the newly set
                // group, with one factory-signature serial string per card.
                model.GroupMembers = mux.GetGroup(false).Select((ADQ_4X_MUX b) => b.FactorySignature.StringSerialNumber).ToList();
            }
            catch (Exception e) { mainModel.AddInfo(e.ToString()); }
        }

        public void Sync()
        {
            try
            {
                model.GroupID = mux.GetGroupID(true);
                model.GroupMembers = mux.GetGroup(false).Select((ADQ_4X_MUX b) => b.FactorySignature.StringSerialNumber).ToList();
            }
            catch (Exception e) { mainModel.AddInfo(e.ToString()); }
        }
    }
}
