/*
 * Model of one ADQ-CDI-AB board (written from its callers): the calibration date (I2CDevice_Model)
 * and the forty-channel selectors of input A and input B.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_CDI_AB_Model : I2CDevice_Model
    {
        public FortyChannelSelect_ViewModel InputA_ViewModel { get; }
        public FortyChannelSelect_ViewModel InputB_ViewModel { get; }

        public ADQ_CDI_AB_Model(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB)
        {
            InputA_ViewModel = CreateInput(mainModel, aDQ_CDI_AB, ADQ_CDI_AB.DiffToSEInput.A);
            InputB_ViewModel = CreateInput(mainModel, aDQ_CDI_AB, ADQ_CDI_AB.DiffToSEInput.B);
        }

        private FortyChannelSelect_ViewModel CreateInput(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB, ADQ_CDI_AB.DiffToSEInput input)
        {
            var model = new FortyChannelSelect_Model(input);
            return new FortyChannelSelect_ViewModel(model,
                new ADQ_CDI_AB_SetChannelAndPortCommand(mainModel, model, this, aDQ_CDI_AB),
                new ADQ_CDI_AB_RunThroughChannelsCommand(mainModel, model, aDQ_CDI_AB),
                new ADQ_CDI_AB_ReadChannelCommand(mainModel, model, aDQ_CDI_AB));
        }
    }
}
