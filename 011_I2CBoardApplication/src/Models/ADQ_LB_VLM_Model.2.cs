/*
 * Wraps the first two variable-load channel models in view models. It records once, at
 * construction, whether the card reports this VLM as connected, using the module number and
 * element 0's FirstVLM flag. getActive_BMModule reads that result.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using static PELRERIO.Cards.ADQ_LB_BB;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_VLM_Model
    {
        public ADQ_LB_VariableLoad_ChannelViewModel VariableLoad_ChannelViewModel0 { get; }
        public ADQ_LB_VariableLoad_ChannelViewModel VariableLoad_ChannelViewModel1 { get; }

        public bool VLMConnected { get; set; }

        public ADQ_LB_VLM_Model(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_VariableLoad_ChannelModel[] arrChannelModels, uint module)
        {
            VariableLoad_ChannelViewModel0 = new ADQ_LB_VariableLoad_ChannelViewModel(mainModel, aDQ_LB_BB, arrChannelModels[0]);
            VariableLoad_ChannelViewModel1 = new ADQ_LB_VariableLoad_ChannelViewModel(mainModel, aDQ_LB_BB, arrChannelModels[1]);

            VLMConnected = aDQ_LB_BB.VLMModuleConnected(module, arrChannelModels[0].FirstVLM);
        }
    }
}
