/*
 * Shows one analog output channel of an SCU card as on or off. Sync reads the card model's output
 * bits and sets the channel model's Mode, and the constructor wires a command to the same card and
 * channel models.
 */
using I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Interfaces;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards;

namespace I2CBoardApplication.ViewModels.ADQ_SCU_LC_BB_TA_ViewModels
{
    public class ADQ_SCU_LC_BB_TA_AOChannelViewModel
    {
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        private readonly ADQ_SCU_BB.AOChannel aOChannel;

        public ADQ_SCU_LC_BB_TA_AOChannelModel ADQ_SCU_LC_BB_TA_AOChannelModel { get; private set; }

        public ICommand ADQ_SCU_LC_BB_TA_SetAnalogOutputToMainBusCommand { get; }

        public ADQ_SCU_LC_BB_TA_AOChannelViewModel(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_BB.AOChannel aOChannel)
        {
            ADQ_SCU_LC_BB_TA_AOChannelModel = new ADQ_SCU_LC_BB_TA_AOChannelModel(aOChannel);
            ADQ_SCU_LC_BB_TA_SetAnalogOutputToMainBusCommand = new ADQ_SCU_LC_BB_TA_SetAnalogOutputToMainBusCommand(mainModel, aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_LC_BB_TA_AOChannelModel);
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
            this.aOChannel = aOChannel;
        }

        public void Sync()
        {
            // On only when every bit of aOChannel is set in the model. Channel 6 with model 7
            // gives 6 & 7 = 6, so On; with model 4 it gives 4, so Off. A channel value of 0 always
            // yields On.
            ADQ_SCU_LC_BB_TA_AOChannelModel.Mode = ((aDQ_SCU_LC_BB_TA_Model.AOChannel & aOChannel) != aOChannel) ? GlobalEnums.Mode.Off : GlobalEnums.Mode.On;
        }
    }
}
