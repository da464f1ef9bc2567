/*
 * Keeps the multiplexer's link-out enable in step with the model's LinkOutEnabled flag. Execute
 * writes the flag to the device as it stands and does not invert it. The model must therefore
 * already hold the wanted state when Execute runs. Sync reads the device value back into the
 * model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_4X_MUX_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_4X_MUX_Commands
{
    public class ADQ_4X_MUX_ToggleLinkOutCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X_MUX_Model model;
        private readonly ADQ_4X_MUX mux;
        public ADQ_4X_MUX_ToggleLinkOutCommand(MainModel mainModel, ADQ_4X_MUX_Model Model, ADQ_4X_MUX mux)
        {
            this.mainModel = mainModel;
            this.model = Model;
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
                mux.EnableLinkOut(model.LinkOutEnabled);
            }
            catch (Exception e) { mainModel.AddInfo(e.ToString()); }
        }

        public void Sync()
        {
            try
            {
                // If the read throws, the model flag keeps its previous value and the error is
                // logged through AddInfo.
                model.LinkOutEnabled = mux.GetLinkOutEnabled();
            }
            catch (Exception e) { mainModel.AddInfo(e.ToString()); }
        }
    }
}
