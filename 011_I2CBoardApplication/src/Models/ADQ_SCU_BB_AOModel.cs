/*
 * Builds one channel view model for each AO channel of the given ADQ_SCU_BB card, plus one for
 * AOChannel.All, and lets callers push a whole set of per-channel values at once. Ch00 to Ch07 are
 * kept in a private list in that order. Each write-only array property walks this list and assigns
 * element e to the model of the e-th channel, whose setter then raises its change notification.
 * The All view model is not in the list, so the array writes never reach it. The constructor also
 * sets RelayValueAOToAIGnd to Off and raises its notification.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_BB_AOModel : NotifyPropertyChanged
    {
        
        /// <summary>
        /// Element e goes to channel e, so the array needs at least eight items. A shorter array
        /// throws IndexOutOfRangeException when the loop passes its end, and the channels before
        /// that point have already been changed. Items past the eighth are ignored. The four
        /// setters below follow the same rule.
        /// </summary>
        public ADQ_SCU_BB.Enable[] Enables { set { for (int e = 0; e < aDQ_SCU_BB_AOChannelViewModels.Count; e++) { aDQ_SCU_BB_AOChannelViewModels[e].ADQ_SCU_BB_AOChannelModel.Enable = value[e]; } } }
           
        public ADQ_SCU_BB.CommonMode[] CommonModes { set { for (int e = 0; e < aDQ_SCU_BB_AOChannelViewModels.Count; e++) { aDQ_SCU_BB_AOChannelViewModels[e].ADQ_SCU_BB_AOChannelModel.CommonMode = value[e]; } } }
        public ADQ_SCU_BB.Mute[] Mutes { set { for (int e = 0; e < aDQ_SCU_BB_AOChannelViewModels.Count; e++) { aDQ_SCU_BB_AOChannelViewModels[e].ADQ_SCU_BB_AOChannelModel.Mute = value[e]; } } }
        public ADQ_SCU_BB.AOGain[] AOGains { set { for (int e = 0; e < aDQ_SCU_BB_AOChannelViewModels.Count; e++) { aDQ_SCU_BB_AOChannelViewModels[e].ADQ_SCU_BB_AOChannelModel.AOGain = value[e]; } } }
        public GlobalEnums.RelayValue[] AOToAI { set { for (int e = 0; e < aDQ_SCU_BB_AOChannelViewModels.Count; e++) { aDQ_SCU_BB_AOChannelViewModels[e].ADQ_SCU_BB_AOChannelModel.AOToAI = value[e]; } } }

        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelCAll { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC0 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC1 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC2 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC3 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC4 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC5 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC6 { get; }
        public ADQ_SCU_BB_AOChannelViewModel ADQ_SCU_BB_AOChannelViewModelC7 { get; }

        /// <summary>
        /// The order of insertion sets the index mapping for the array setters: index 0 is Ch00 and
        /// index 7 is Ch07.
        /// </summary>
        private List<ADQ_SCU_BB_AOChannelViewModel> aDQ_SCU_BB_AOChannelViewModels = new List<ADQ_SCU_BB_AOChannelViewModel>();

        public ADQ_SCU_BB_AOModel(MainModel mainModel,ADQ_SCU_BB aDQ_SCU_BB)
        {
            //AO Channels
            ADQ_SCU_BB_AOChannelViewModelCAll = new ADQ_SCU_BB_AOChannelViewModel(mainModel,aDQ_SCU_BB,ADQ_SCU_BB.AOChannel.All);
            // Each channel is added right after it is built. Reordering these Add calls would
            // change which array element lands on which channel.
            ADQ_SCU_BB_AOChannelViewModelC0 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch00);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC0);
            ADQ_SCU_BB_AOChannelViewModelC1 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch01);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC1);
            ADQ_SCU_BB_AOChannelViewModelC2 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch02);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC2);
            ADQ_SCU_BB_AOChannelViewModelC3 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch03);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC3);
            ADQ_SCU_BB_AOChannelViewModelC4 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch04);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC4);
            ADQ_SCU_BB_AOChannelViewModelC5 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch05);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC5);
            ADQ_SCU_BB_AOChannelViewModelC6 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch06);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC6);
            ADQ_SCU_BB_AOChannelViewModelC7 = new ADQ_SCU_BB_AOChannelViewModel(mainModel, aDQ_SCU_BB, ADQ_SCU_BB.AOChannel.Ch07);
            aDQ_SCU_BB_AOChannelViewModels.Add(ADQ_SCU_BB_AOChannelViewModelC7);

            // This assigns through the property rather than the field, so the change notification
            // for the initial Off state is raised.
            RelayValueAOToAIGnd = GlobalEnums.RelayValue.Off;
        }

        private GlobalEnums.RelayValue relayValueAOToAIGnd;
        public GlobalEnums.RelayValue RelayValueAOToAIGnd { get { return relayValueAOToAIGnd; } set { relayValueAOToAIGnd = value;OnPropertyChanged("RelayValueAOToAIGnd"); } }
    }
}
