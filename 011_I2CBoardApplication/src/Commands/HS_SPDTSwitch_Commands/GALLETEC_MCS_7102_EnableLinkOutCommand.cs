/*
 * Mirrors the MCS 7102 link-out enable flag between the ADQ_MCS_7102_Model and a switch typed as
 * ADQ_MCS_7102Base rather than a specific link class. Execute writes the model's LinkEnabled to
 * the hardware. Sync, from ISync, overwrites the model with what the hardware reports. Errors are
 * logged with their full exception text rather than rethrown.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.HS_SPDTSwitch_Models;
using System;


namespace I2CBoardApplication.Commands.HS_SPDTSwitch_Commands
{
    public class GALLETEC_MCS_7102_EnableLinkOutCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7102_Model model;
        private readonly ADQ_MCS_7102Base mux;

        public GALLETEC_MCS_7102_EnableLinkOutCommand(MainModel mainModel, ADQ_MCS_7102_Model model, ADQ_MCS_7102Base mux)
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
                mux.SetLinkOutEnabled(model.LinkEnabled);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        public void Sync()
        {
            try
            {
                // If the hardware read throws, the assignment never happens and the model keeps
                // its previous value.
                model.LinkEnabled = mux.GetLinkOutEnabled();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
