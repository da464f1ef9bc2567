/*
 * Builds and exposes the sixteen channel view models of the module that sits in the card's fixed
 * slot, and lets a caller push a whole custom-relay bit mask onto them in one assignment. The
 * constructor creates one view model per ChannelCustom flag C0 to C15. It stores each one in a
 * numbered property for binding and in a private list in the same order, so list index i always
 * belongs to flag Ci. The CustomRelays setter walks that list and rewrites every channel's
 * RelayValueCustom from the mask. Voltage is a plain array with no change notification.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;
using static PELRERIO.Cards.ADQ_LB_UCM;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_EXT1_ModuleModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Copied once from the card's FIXED_MODULE_SLOT in the constructor; the private setter is
        /// not used anywhere else in this class.
        /// </summary>
        public uint Module { get; private set; }
        public double[] Voltage { get; set; }

        /// <summary>
        /// The numbered properties give bindings a fixed handle per channel. They are set only in
        /// the constructor and hold the same instances as the private list.
        /// </summary>
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel0 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel1 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel2 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel3 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel4 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel5 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel6 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel7 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel8 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel9 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel10 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel11 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel12 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel13 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel14 { get; }
        public ADQ_LB_EXT1_ChannelViewModel ADQ_LB_EXT1_ChannelViewModel15 { get; }

        /// <summary>
        /// Write-only, so the current state is read back from each channel model, not from here. A
        /// set bit turns that channel Off and a clear bit turns it On: for a mask with only C0 and
        /// C3 set, channels 0 and 3 become Off and the other fourteen become On. The loop indexes 0
        /// to 15, so it relies on the list holding exactly sixteen entries.
        /// </summary>
        public ChannelCustom CustomRelays 
        {
            set 
            { 
                for (int i = 0; i < 16; i++)
                {
                    if (value.HasFlag(aDQ_LB_EXT1_ChannelViewModels[i].ADQ_LB_EXT1_ChannelModel.Channel))
                    {
                        aDQ_LB_EXT1_ChannelViewModels[i].ADQ_LB_EXT1_ChannelModel.RelayValueCustom = GlobalEnums.RelayValue.Off;
                    }
                    else
                    {
                        aDQ_LB_EXT1_ChannelViewModels[i].ADQ_LB_EXT1_ChannelModel.RelayValueCustom = GlobalEnums.RelayValue.On;
                    }
                }
            } 
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists before the
        /// first Add. The order of the Add calls fixes the index-to-channel mapping that
        /// CustomRelays uses.
        /// </summary>
        List<ADQ_LB_EXT1_ChannelViewModel> aDQ_LB_EXT1_ChannelViewModels = new List<ADQ_LB_EXT1_ChannelViewModel>();
        /// <summary>
        /// Each channel view model receives this module while construction is still in progress.
        /// When channel 0 is built, the properties and list entries for channels 1 to 15 are still
        /// unset, so a channel view model constructor must not reach for its siblings.
        /// </summary>
        public ADQ_LB_EXT1_ModuleModel(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM)
        {
            Module = aDQ_LB_UCM.FIXED_MODULE_SLOT;

            ADQ_LB_EXT1_ChannelViewModel0 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C0);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel0);

            ADQ_LB_EXT1_ChannelViewModel1 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C1);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel1);

            ADQ_LB_EXT1_ChannelViewModel2 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C2);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel2);

            ADQ_LB_EXT1_ChannelViewModel3 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C3);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel3);

            ADQ_LB_EXT1_ChannelViewModel4 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C4);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel4);

            ADQ_LB_EXT1_ChannelViewModel5 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C5);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel5);

            ADQ_LB_EXT1_ChannelViewModel6 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C6);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel6);

            ADQ_LB_EXT1_ChannelViewModel7 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C7);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel7);

            ADQ_LB_EXT1_ChannelViewModel8 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C8);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel8);

            ADQ_LB_EXT1_ChannelViewModel9 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C9);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel9);

            ADQ_LB_EXT1_ChannelViewModel10 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C10);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel10);

            ADQ_LB_EXT1_ChannelViewModel11 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C11);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel11);

            ADQ_LB_EXT1_ChannelViewModel12 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C12);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel12);

            ADQ_LB_EXT1_ChannelViewModel13 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C13);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel13);

            ADQ_LB_EXT1_ChannelViewModel14 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C14);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel14);

            // Channel 15 is added last, completing the sixteen entries that the CustomRelays loop
            // expects.
            ADQ_LB_EXT1_ChannelViewModel15 = new ADQ_LB_EXT1_ChannelViewModel(mainModel, aDQ_LB_UCM, this, ChannelCustom.C15);
            aDQ_LB_EXT1_ChannelViewModels.Add(ADQ_LB_EXT1_ChannelViewModel15);
        }
    }
}
