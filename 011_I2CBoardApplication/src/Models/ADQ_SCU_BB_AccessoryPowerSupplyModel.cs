/*
 * Owns eight relay view models for the accessory power supply relays RUAcc0 to RUAcc7 of one
 * ADQ_SCU_BB card and maps a combined flags value onto them. The constructor builds each view
 * model, exposes it through its own property and adds it to a private list. The write-only Relay
 * property walks that list and sets each relay model's Mode to On or Off, depending on whether
 * that relay's flag is present in the value. This class raises no notifications of its own;
 * changes appear through the relay models' Mode setters.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_BB_AccessoryPowerSupplyModel
    {
        /// <summary>
        /// A flags value replaces the state of every listed relay rather than toggling single ones,
        /// because each relay is set either On or Off. For example, RUAcc0 | RUAcc3 turns R0 and R3
        /// On and the other six Off.
        /// </summary>
        public ADQ_SCU_BB.RelayAPS Relay
        {
            set
            {
                foreach (var r in aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels)
                {
                    // HasFlag checks that all bits of this relay's flag are set in value. The flag
                    // comes from the Relay fixed on that relay's model.
                    if (value.HasFlag(r.ADQ_SCU_BB_AccessoryPowerSupplyRelayModel.Relay))
                    {
                        r.ADQ_SCU_BB_AccessoryPowerSupplyRelayModel.Mode = GlobalEnums.Mode.On;
                    }
                    else
                    {
                        r.ADQ_SCU_BB_AccessoryPowerSupplyRelayModel.Mode = GlobalEnums.Mode.Off;
                    }
                }           
            }
        }

        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR0 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR1 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR2 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR3 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR4 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR5 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR6 { get; }
        public ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR7 { get; }

        /// <summary>
        /// Filled in constructor order, R0 through R7. A relay that was built but not added here
        /// would never be changed by the Relay setter.
        /// </summary>
        private List<ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel> aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels = new List<ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel>();

        /// <summary>
        /// Each view model is created with exactly one RelayAPS flag, so each list entry carries a
        /// single flag for the Relay setter to test.
        /// </summary>
        public ADQ_SCU_BB_AccessoryPowerSupplyModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR0 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc0);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR0);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR1 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc1);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR1);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR2 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc2);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR2);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR3 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc3);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR3);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR4 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc4);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR4);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR5 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc5);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR5);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR6 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc6);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR6);
            ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR7 = new ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.RelayAPS.RUAcc7);
            aDQ_SCU_BB_AccessoryPowerSupplyRelayViewModels.Add(ADQ_SCU_BB_AccessoryPowerSupplyRelayViewModelR7);
        }
    }
}
