/*
 * Analog input state of one ADQ-SCU-BB board (written from its callers; ADQ_SCU_BB_AOModel is the
 * pattern): the per-channel settings read from the board, one channel view model per AI channel
 * and per group of eight, and the user calibration chosen for saving and loading gains. Setting an
 * array shows it in every channel view model.
 */
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_BB_AIModel : NotifyPropertyChanged
    {
        private const int Channels = 32;

        private ADQ_SCU_BB.AIGain[] aIGains = new ADQ_SCU_BB.AIGain[Channels];
        public ADQ_SCU_BB.AIGain[] AIGains { get => aIGains; set { aIGains = value; SyncAIGain(); } }

        private ADQ_SCU_BB.Attenuation[] attenuations = new ADQ_SCU_BB.Attenuation[Channels];
        public ADQ_SCU_BB.Attenuation[] Attenuations { get => attenuations; set { attenuations = value; SyncAttenuation(); } }

        private ADQ_SCU_BB.Coupling[] couplings = new ADQ_SCU_BB.Coupling[Channels];
        public ADQ_SCU_BB.Coupling[] Couplings { get => couplings; set { couplings = value; SyncCoupling(); } }

        private ADQ_SCU_BB.Filter[] filters = new ADQ_SCU_BB.Filter[Channels];
        public ADQ_SCU_BB.Filter[] Filters { get => filters; set { filters = value; SyncFilters(); } }

        private ADQ_SCU_BB.Gain[] gains = new ADQ_SCU_BB.Gain[Channels];
        public ADQ_SCU_BB.Gain[] Gains { get => gains; set { gains = value; SyncGains(); } }

        private GlobalEnums.CalibrationId selectedUserId = GlobalEnums.CalibrationId.USER_1;
        public GlobalEnums.CalibrationId SelectedUserId { get => selectedUserId; set { selectedUserId = value; OnPropertyChanged(nameof(SelectedUserId)); } }
        public List<GlobalEnums.CalibrationId> UserIds { get; } = new List<GlobalEnums.CalibrationId>
        {
            GlobalEnums.CalibrationId.FACTORY, GlobalEnums.CalibrationId.USER_1, GlobalEnums.CalibrationId.USER_2,
            GlobalEnums.CalibrationId.USER_3, GlobalEnums.CalibrationId.USER_4
        };

        /// <summary>One view model per group of eight channels (one per module).</summary>
        public List<ADQ_SCU_BB_AIChannelViewModel> ModuleViewModels { get; } = new List<ADQ_SCU_BB_AIChannelViewModel>();
        /// <summary>One view model per channel.</summary>
        public List<ADQ_SCU_BB_AIChannelViewModel> ChannelViewModels { get; } = new List<ADQ_SCU_BB_AIChannelViewModel>();

        public ADQ_SCU_BB_AIModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB.AIChannel[] modules = { ADQ_SCU_BB.AIChannel.ModuleZero, ADQ_SCU_BB.AIChannel.ModuleOne, ADQ_SCU_BB.AIChannel.ModuleTwo, ADQ_SCU_BB.AIChannel.ModuleThree };
            for (int m = 0; m < modules.Length; m++)
            {
                ModuleViewModels.Add(new ADQ_SCU_BB_AIChannelViewModel(mainModel, aDQ_SCU_BB, modules[m], this, Enumerable.Range(m * 8, 8).ToList()));
            }
            for (int c = 0; c < Channels; c++)
            {
                ChannelViewModels.Add(new ADQ_SCU_BB_AIChannelViewModel(mainModel, aDQ_SCU_BB, (ADQ_SCU_BB.AIChannel)(1u << c), this, c));
            }
        }

        private IEnumerable<ADQ_SCU_BB_AIChannelModel> All => ModuleViewModels.Concat(ChannelViewModels).Select(vm => vm.ADQ_SCU_BB_AIChannelModel);

        public void SyncAIGain() { foreach (var m in All) m.SyncAIGain(); }
        public void SyncAttenuation() { foreach (var m in All) m.SyncAttenuation(); }
        public void SyncCoupling() { foreach (var m in All) m.SyncCoupling(); }
        public void SyncFilters() { foreach (var m in All) m.SyncFilters(); }
        public void SyncGains() { foreach (var m in All) m.SyncGains(); }
    }
}
