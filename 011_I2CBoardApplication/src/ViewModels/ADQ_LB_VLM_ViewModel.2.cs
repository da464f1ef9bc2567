/*
 * Builds the variable load module view model for an ADQ_LB_BB card. The channel model array is
 * shared between the module model and a resistor-values command. That command runs once at
 * construction if CanExecute allows, so whatever it changes in those channel models is visible
 * through ADQ_LB_VLM_Model.
 */
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using I2CBoardApplication.Commands;

namespace I2CBoardApplication.ViewModels
{ 
    public class ADQ_LB_VLM_ViewModel
    {
        public ADQ_LB_VLM_Model ADQ_LB_VLM_Model { get; }
        public ICommand GetResistorValuesCommand { get; private set; }

        public ADQ_LB_VLM_ViewModel(MainModel mainModel, ADQ_LB_VariableLoad_ChannelModel[] arrChannelModels, ADQ_LB_BB aDQ_LB_BB, uint module)
        {
            ADQ_LB_VLM_Model = new ADQ_LB_VLM_Model(mainModel, aDQ_LB_BB, arrChannelModels, module);
            GetResistorValuesCommand = new ADQ_LB_BB_GetResistorValuesCommand(mainModel, aDQ_LB_BB, arrChannelModels);
            if (GetResistorValuesCommand.CanExecute(null))
                GetResistorValuesCommand.Execute(null);
        }
    }
}
