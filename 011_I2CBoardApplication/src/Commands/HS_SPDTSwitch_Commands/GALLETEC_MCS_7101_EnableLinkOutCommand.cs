/*
 * Keeps the MCS 7101 link-out enable state in step between its view model and the switch hardware.
 * Execute pushes the view model's LinkEnabled flag to the switch, and Sync reads the flag back
 * from the switch into the view model. Both log the full exception text, stack trace included,
 * through the main model's info log.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using System;
using I2CBoardApplication.ViewModels.MCS_7101_ViewModels;


namespace I2CBoardApplication.Commands.HS_SPDTSwitch_Commands
{
    class GALLETEC_MCS_7101_EnableLinkOutCommand :  Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7101_ViewModel viewModel;
        private readonly ADQ_MCS_7101_Link mux;

        public GALLETEC_MCS_7101_EnableLinkOutCommand(MainModel mainModel, ADQ_MCS_7101_ViewModel vm, ADQ_MCS_7101_Link mux)
        {
            this.mainModel = mainModel;
            this.viewModel = vm;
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
                mux.SetLinkOutEnabled(viewModel.LinkEnabled);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        /// <summary>
        /// Sync comes from ISync. Reading from the hardware makes the view show the switch's actual
        /// state rather than the last value sent.
        /// </summary>
        public void Sync()
        {
            try
            {
                viewModel.LinkEnabled = mux.GetLinkOutEnabled();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
