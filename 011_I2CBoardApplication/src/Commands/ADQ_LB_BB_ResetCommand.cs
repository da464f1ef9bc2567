/*
 * Resets the ADQ_LB_BB hardware, then sets to 0 the resistor value of every variable-load channel
 * on each connected VLM slot, so the models match the reset board. The six BM view models of
 * ADQ_LB_BB_Model are gathered into an array indexed by module number 0 to 5. For each module, the
 * two VLM slots, selected by the true and false arguments of VLMModuleConnected, are checked
 * separately. Execute runs only while MainModel is Idle. An exception from Reset or from a
 * connection query is logged and skips all the updates that follow it.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_ResetCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB_Model aDQ_LB_BB_Model;

        public ADQ_LB_BB_ResetCommand(MainModel mainModel, ADQ_LB_BB_Model aDQ_LB_BB_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB_Model = aDQ_LB_BB_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_LB_BB_Model.ADQ_LB_BB.Reset();
                // The array order must match the module index passed to VLMModuleConnected,
                // because element i is the view model for module i.
                ViewModels.ADQ_LB_BM_ViewModel[] bMViewModels = new ViewModels.ADQ_LB_BM_ViewModel[6]
                {
                    aDQ_LB_BB_Model.BM_ViewModel0,
                    aDQ_LB_BB_Model.BM_ViewModel1,
                    aDQ_LB_BB_Model.BM_ViewModel2,
                    aDQ_LB_BB_Model.BM_ViewModel3,
                    aDQ_LB_BB_Model.BM_ViewModel4,
                    aDQ_LB_BB_Model.BM_ViewModel5
                };

                // The bound i <= 5 covers exactly the six array entries, so adding a module means
                // changing both the array and this bound.
                for (uint i = 0; i <= 5; i++)
                {
                    // The true flag pairs with VLM_ViewModel0 and the false flag with
                    // VLM_ViewModel1. Each slot has two channels, and both are set to 0.
                    if (aDQ_LB_BB_Model.ADQ_LB_BB.VLMModuleConnected(i, true))
                    {
                        bMViewModels[i].ADQ_LB_BM_Model.VLM_ViewModel0.ADQ_LB_VLM_Model.VariableLoad_ChannelViewModel0.ChannelModel.UintResistorValue = 0;
                        bMViewModels[i].ADQ_LB_BM_Model.VLM_ViewModel0.ADQ_LB_VLM_Model.VariableLoad_ChannelViewModel1.ChannelModel.UintResistorValue = 0;
                    }
                    if (aDQ_LB_BB_Model.ADQ_LB_BB.VLMModuleConnected(i, false))
                    {
                        bMViewModels[i].ADQ_LB_BM_Model.VLM_ViewModel1.ADQ_LB_VLM_Model.VariableLoad_ChannelViewModel0.ChannelModel.UintResistorValue = 0;
                        bMViewModels[i].ADQ_LB_BM_Model.VLM_ViewModel1.ADQ_LB_VLM_Model.VariableLoad_ChannelViewModel1.ChannelModel.UintResistorValue = 0;
                    }
                }
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
