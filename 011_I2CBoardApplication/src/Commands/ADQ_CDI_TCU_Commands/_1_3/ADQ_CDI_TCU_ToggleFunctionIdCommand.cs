/*
 * Turns one TCU function on or off by sending its ID together with the inverse of its current
 * IsToggledOn state, then flips the flag. Errors are shown with their full exception text.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels;
using static I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels.ADQ_CDI_TCU_CompactFunctionViewModel;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands._1_3
{
    public class ADQ_CDI_TCU_ToggleFunctionIdCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU tcu;
        private readonly Function function;
        
        public ADQ_CDI_TCU_ToggleFunctionIdCommand(
            MainModel mainModel, 
            ADQ_CDI_TCU tcu, 
            Function function)
        {
            this.mainModel = mainModel;
            this.tcu = tcu;
            this.function = function;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The board is told first, and the local flag flips only if this call returns
                // without throwing, so a failure leaves the UI in its old state.
                tcu.ToggleFunction(function.ID, !function.IsToggledOn);
                function.IsToggledOn = !function.IsToggledOn;
            }
            catch(Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
