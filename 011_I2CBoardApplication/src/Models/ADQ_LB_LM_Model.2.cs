/*
 * Models one load module of four channels. The constructor wraps each supplied channel model in a
 * load-relay view model with its own set-load-relay command and keeps them in list order. It then
 * reads the module's physical ID from the card to decide LMConnected. Resistor, Power and
 * LoadRelays are write-only setters that push values into the four shared channel models.
 */
using System.Collections.Generic;
using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

using static PELRERIO.Cards.ADQ_LB_UCM;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_LM_Model
    {
        public uint Module { get; }

        private List<ADQ_LB_LoadRelay_ChannelViewModel> aDQ_LB_LoadRelay_ChannelViewModels = new List<ADQ_LB_LoadRelay_ChannelViewModel>();

        /// <summary>
        /// These are the caller's channel models, shared with the BM model's ref-relay view models.
        /// Every loop here indexes 0 to 3, so the array needs at least four entries.
        /// </summary>
        private ADQ_LB_UCM_ChannelModel[] arrChannelModels { get; }

        public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel0 { get; }
        public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel1 { get; }
        public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel2 { get; }
        public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel3 { get; }

        /// <summary>
        /// Copies value[0] to value[3] onto the four channel models in order; an array shorter than
        /// four throws IndexOutOfRangeException, and extra entries are ignored.
        /// </summary>
        public double[] Resistor
        {
            set
            {
                for (int i = 0; i < 4; i++)
                {
                    arrChannelModels[i].Resistor = value[i];
                }
            }
        }

        public double[] Power
        {
            set
            {
                for (int i = 0; i < 4; i++)
                {
                    arrChannelModels[i].Power = value[i];
                }
            }
        }

        public bool LMConnected { get; set; }

        /// <summary>
        /// Same mapping as the BM model's RefRelays: a set flag makes RelayValueLoad Open and a
        /// clear flag makes it Closed. For example, a mask holding only the second channel's flag
        /// opens channel 1 and closes channels 0, 2 and 3.
        /// </summary>
        public ChannelLB LoadRelays
        {
            set
            {
                for (int i = 0; i < 4; i++)
                {
                    //if channel given is LoadRelays
                    if (value.HasFlag(aDQ_LB_LoadRelay_ChannelViewModels[i].ChannelModel.Channel))
                        aDQ_LB_LoadRelay_ChannelViewModels[i].ChannelModel.RelayValueLoad = RelayValue.Open;
                    else
                        aDQ_LB_LoadRelay_ChannelViewModels[i].ChannelModel.RelayValueLoad = RelayValue.Closed;
                }
            }
        }

        public ADQ_LB_LM_Model(MainModel mainModel, ADQ_LB_UCM_ChannelModel[] arrChannelModels, ADQ_LB_BB aDQ_LB_BB, uint module, bool firstLM)
        {
            Module = module;
            this.arrChannelModels = arrChannelModels;
            // One variable is reused; each view model receives the command instance current at its
            // construction, so each channel keeps its own.
            ICommand aDQ_LB_UCM_SetLoadRelayCommand;

            aDQ_LB_UCM_SetLoadRelayCommand = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[0]);
            LoadRelay_ChannelViewModel0 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[0], aDQ_LB_UCM_SetLoadRelayCommand);
            aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel0);

            aDQ_LB_UCM_SetLoadRelayCommand = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[1]);
            LoadRelay_ChannelViewModel1 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[1], aDQ_LB_UCM_SetLoadRelayCommand);
            aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel1);

            aDQ_LB_UCM_SetLoadRelayCommand = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[2]);
            LoadRelay_ChannelViewModel2 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[2], aDQ_LB_UCM_SetLoadRelayCommand);
            aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel2);

            aDQ_LB_UCM_SetLoadRelayCommand = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[3]);
            LoadRelay_ChannelViewModel3 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[3], aDQ_LB_UCM_SetLoadRelayCommand);
            aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel3);

            // Determine if LM board is connected
            double lmConnectedValue = 0.425;
            // The card's module list is indexed by module, so module must be within its bounds.
            aDQ_LB_BB.LB_BM_Rev2_Modules[(int)module].GetPhysicalID(module, out double[] resistors, out double totalResistance);
            // The first LM checks readings 0 to 3 and the second checks 4 to 7. For example,
            // readings {0.1, 0.5, 0, 0, …} make the first LM connected, because 0.5 ≥ 0.425.
            if (firstLM)
            {
                LMConnected = (resistors[0] >= lmConnectedValue || resistors[1] >= lmConnectedValue || resistors[2] >= lmConnectedValue || resistors[3] >= lmConnectedValue);
            }
            else
            {
                LMConnected = (resistors[4] >= lmConnectedValue || resistors[5] >= lmConnectedValue || resistors[6] >= lmConnectedValue || resistors[7] >= lmConnectedValue);
            }
        }
    }
}
