/*
 * Builds the relay and load-module state for one module of the card. Eight channel models,
 * RefRelay0 to RefRelay7, each get their own set-ref-relay command and view model, stored in
 * channel order. The same eight channel models are then split into two LM view models: 0 to 3 go
 * to the first, with firstLM true, and 4 to 7 go to the second. Reference and load relay state
 * therefore live on shared objects. Four variable-load channel models feed two VLM view models,
 * with Channel8 and Channel4 in the first and Channel128 and Channel64 in the second. RefRelays
 * maps a channel flag mask onto the eight reference relays.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;
using static PELRERIO.Cards.ADQ_LB_UCM;
using static PELRERIO.Cards.ADQ_LB_BB;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_BM_Model
    {
        /// <summary>
        /// Holds the eight ref-relay view models in the order they are added. The RefRelays setter
        /// indexes 0 to 7 and casts each entry to ADQ_LB_RefRelay_ChannelViewModel, so the list
        /// must hold exactly those eight in that order.
        /// </summary>
        private List<ADQ_LB_ChannelViewModel> aDQ_LB_BM_ChannelViewModels;

        private bool supressAllFans;

        public uint Module { get; }

        public bool SupressFans { get => supressAllFans; set => supressAllFans = value; }

        public ADQ_LB_LM_ViewModel LM_ViewModel0 { get; }
        public ADQ_LB_LM_ViewModel LM_ViewModel1 { get; }

        public ADQ_LB_VLM_ViewModel VLM_ViewModel0 { get; }
        public ADQ_LB_VLM_ViewModel VLM_ViewModel1 { get; }

        ////RefRelayViewModels
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel0 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel1 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel2 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel3 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel4 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel5 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel6 { get; }
        public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel7 { get; }

        /// <summary>
        /// A write-only setter. For each of the eight channels, a set flag in value makes
        /// RelayValueRef Open and a clear flag makes it Closed. For example, RefRelay0 | RefRelay3
        /// opens channels 0 and 3 and closes the other six. It only changes the channel models and
        /// does not run the set commands.
        /// </summary>
        public ChannelLB RefRelays
        {
            set
            {
                for (int i = 0; i < 8; i++)
                {
                    //if channel given is RefRelays
                    if (value.HasFlag(((ADQ_LB_RefRelay_ChannelViewModel)aDQ_LB_BM_ChannelViewModels[i]).ChannelModel.Channel))
                        ((ADQ_LB_RefRelay_ChannelViewModel)aDQ_LB_BM_ChannelViewModels[i]).ChannelModel.RelayValueRef = GlobalEnums.RelayValue.Open;
                    else
                        ((ADQ_LB_RefRelay_ChannelViewModel)aDQ_LB_BM_ChannelViewModels[i]).ChannelModel.RelayValueRef = GlobalEnums.RelayValue.Closed;
                }
            }
        }

        public ADQ_LB_BM_Model(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, uint module)
        {
            Module = module;

            aDQ_LB_BM_ChannelViewModels = new List<ADQ_LB_ChannelViewModel>();

            // One variable is reused for all eight channels; each view model receives the instance
            // current at its construction, so every channel keeps its own command bound to its own
            // channel model.
            ICommand aDQ_LB_UCM_SetRefRelayCommand;

            ////RefRelayViewModels
            ////Ref0
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay0);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel0);
            RefRelay_ChannelViewModel0 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel0);
            //Ref1
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel1 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay1);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel1);
            RefRelay_ChannelViewModel1 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel1, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel1);
            //Ref2
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel2 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay2);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel2);
            RefRelay_ChannelViewModel2 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel2, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel2);
            //Ref3
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel3 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay3);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel3);
            RefRelay_ChannelViewModel3 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel3, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel3);
            //Ref4
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel4 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay4);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel4);
            RefRelay_ChannelViewModel4 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel4, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel4);
            //Ref5
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel5 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay5);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel5);
            RefRelay_ChannelViewModel5 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel5, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel5);
            //Ref6
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel6 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay6);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel6);
            RefRelay_ChannelViewModel6 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel6, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel6);
            //Ref7
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel7 = new ADQ_LB_UCM_ChannelModel(ChannelLB.RefRelay7);
            aDQ_LB_UCM_SetRefRelayCommand = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel7);
            RefRelay_ChannelViewModel7 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel7, aDQ_LB_UCM_SetRefRelayCommand);
            aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel7);

            ////LoadRelayViewModels
            ADQ_LB_UCM_ChannelModel[] LM_ChannelModels0 = { aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_ChannelModel1, aDQ_LB_UCM_ChannelModel2, aDQ_LB_UCM_ChannelModel3 };
            LM_ViewModel0 = new ADQ_LB_LM_ViewModel(mainModel, LM_ChannelModels0, aDQ_LB_BB, module, true);
            // Channels 4 to 7 form the second LM, and firstLM is false so its connection check
            // uses the upper four resistor readings.
            ADQ_LB_UCM_ChannelModel[] LM_ChannelModels1 = { aDQ_LB_UCM_ChannelModel4, aDQ_LB_UCM_ChannelModel5, aDQ_LB_UCM_ChannelModel6, aDQ_LB_UCM_ChannelModel7 };
            LM_ViewModel1 = new ADQ_LB_LM_ViewModel(mainModel, LM_ChannelModels1, aDQ_LB_BB, module, false);

            //VLM

            ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VL_ChannelModelB8 = new ADQ_LB_VariableLoad_ChannelModel(ChannelVLM.Channel8, module, true);
            ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VL_ChannelModelB4 = new ADQ_LB_VariableLoad_ChannelModel(ChannelVLM.Channel4, module, true);

            // These two carry false and go to the second VLM view model.
            ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VL_ChannelModelB128 = new ADQ_LB_VariableLoad_ChannelModel(ChannelVLM.Channel128, module, false);
            ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VL_ChannelModelB64 = new ADQ_LB_VariableLoad_ChannelModel(ChannelVLM.Channel64, module, false);

            ADQ_LB_VariableLoad_ChannelModel[] VLM_ChannelModels0 = { aDQ_LB_VL_ChannelModelB8, aDQ_LB_VL_ChannelModelB4 };
            VLM_ViewModel0 = new ADQ_LB_VLM_ViewModel(mainModel, VLM_ChannelModels0, aDQ_LB_BB, module);

            ADQ_LB_VariableLoad_ChannelModel[] VLM_ChannelModels1 = { aDQ_LB_VL_ChannelModelB128, aDQ_LB_VL_ChannelModelB64 };
            VLM_ViewModel1 = new ADQ_LB_VLM_ViewModel(mainModel, VLM_ChannelModels1, aDQ_LB_BB, module);

            // Each module starts with fan suppression off.
            SupressFans = false;
        }
    }
}
