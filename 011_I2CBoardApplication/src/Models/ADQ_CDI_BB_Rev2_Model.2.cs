/*
 * Builds the three view models that present a revision-2 CDI base board: relays and digital ports,
 * power with UBus and UDiff, and temperature with general settings. Each view model gets the same
 * main model and the same board object, so all three panels act on one shared board instance.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_CDI_BB_Rev2_Model
    {
        public ADQ_CDI_BB_Rev2_Model(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsViewModel = new ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsViewModel(mainModel, aDQ_CDI_BB_Rev2);

            this.ADQ_CDI_BB_Rev2_PowerAndUBusUDiffViewModel = new ADQ_CDI_BB_Rev2_PowerAndUBusUDiffViewModel(mainModel, aDQ_CDI_BB_Rev2);

            this.ADQ_CDI_BB_Rev2_TempAndGeneralViewModel = new ADQ_CDI_BB_Rev2_TempAndGeneralViewModel(mainModel, aDQ_CDI_BB_Rev2);
        }

        public ADQ_CDI_BB_Rev2 ADQ_CDI_BB_Rev2 { get; private set; }

        //View models
        public ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsViewModel ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsViewModel { get; }
        public ADQ_CDI_BB_Rev2_PowerAndUBusUDiffViewModel ADQ_CDI_BB_Rev2_PowerAndUBusUDiffViewModel { get; }
        public ADQ_CDI_BB_Rev2_TempAndGeneralViewModel ADQ_CDI_BB_Rev2_TempAndGeneralViewModel { get; }
    }
}
