/*
 * Builds one UCM module of eight channels and lets a caller push whole-module readings into them.
 * For each ChannelLB flag C0 to C7, the constructor creates a channel model, a load-relay command
 * and a ref-relay command bound to that model and this module number. It then wraps all three in a
 * channel view model. That view model goes into both a numbered property and a private list, so
 * list index i always belongs to flag Ci. The write-only Resistor, Power, RefRelays and LoadRelays
 * setters walk that list and update each channel model, whose own setters raise the change
 * notifications the view binds to.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;
using static PELRERIO.Cards.ADQ_LB_UCM;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_UCM_ModuleModel
    {
        /// <summary>
        /// The numbered properties give bindings one fixed handle per channel. Each refers to the
        /// same instance stored at the matching list index.
        /// </summary>
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel0 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel1 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel2 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel3 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel4 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel5 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel6 { get; }
        public ADQ_LB_UCM_ChannelViewModel ADQ_LB_UCM_ChannelViewModel7 { get; }

        /// <summary>
        /// Write-only: copies value[0] to value[7] into the channel models in order, so value[2]
        /// becomes channel C2's Resistor. The array needs at least eight elements, or the loop
        /// throws an IndexOutOfRangeException partway and leaves the earlier channels updated.
        /// Extra elements are ignored, and a null array throws on the first access.
        /// </summary>
        public double[] Resistor 
        { 
            set 
            { 
                for (int i = 0; i < 8; i++)
                {
                    aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.Resistor = value[i];
                }
            } 
        }
        /// <summary>
        /// Same mapping and length rule as Resistor. Each assignment also raises a change for the
        /// channel's ID text.
        /// </summary>
        public double[] Power 
        { 
            set 
            {
                for (int i = 0; i < 8; i++)
                {
                    aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.Power = value[i];
                }
            }
        }
        /// <summary>
        /// Plain auto-property with no change notification and no link to the channels.
        /// </summary>
        public double[] Voltage { get; set; }
        public ChannelLB RefRelays                                      // Set Command with respect to RefRelays
        { 
            // A set bit switches that channel's reference relay value Off and a clear bit switches
            // it On. With only C1 and C5 set in value, channels 1 and 5 become Off and the other
            // six become On. All eight channels are rewritten on every assignment.
            set 
            { 
                for (int i = 0; i < 8; i++)
                {
                    if (value.HasFlag(aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.Channel))
                    {
                        aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.RelayValueRef = GlobalEnums.RelayValue.Off;
                    }
                    else
                    {
                        aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.RelayValueRef = GlobalEnums.RelayValue.On;
                    }
                }
            } 
        }  
        public ChannelLB LoadRelays                                     // Set Command with respect to LoadRelays
        {
            // Same rule as RefRelays, applied to RelayValueLoad. The two masks are independent, so
            // setting one leaves the other relay value untouched.
            set
            {
                for (int i = 0; i < 8; i++)
                {
                    if (value.HasFlag(aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.Channel))
                    {
                        aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.RelayValueLoad = GlobalEnums.RelayValue.Off;
                    }
                    else
                    {
                        aDQ_LB_UCM_ChannelViewModels[i].ADQ_LB_UCM_ChannelModel.RelayValueLoad = GlobalEnums.RelayValue.On;
                    }
                }
            }
        }
        /// <summary>
        /// Module number passed in by the owner. The same value is handed to every relay command
        /// built in the constructor.
        /// </summary>
        public uint Module { get; }

        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists for the first
        /// Add. The order of the Add calls fixes the index-to-channel mapping that the setters rely
        /// on.
        /// </summary>
        List<ADQ_LB_UCM_ChannelViewModel> aDQ_LB_UCM_ChannelViewModels = new List<ADQ_LB_UCM_ChannelViewModel>();
        public ADQ_LB_UCM_ModuleModel(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, uint module)
        {
            Module = module;

            // These three locals are reused for every channel. Each block overwrites them, and the
            // earlier objects stay reachable through the channel view model built from them.
            ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel0 = null;
            ADQ_LB_UCM_SetLoadRelayCommand aDQ_LB_UCM_SetLoadRelayCommand0 = null;
            ADQ_LB_UCM_SetRefRelayCommand aDQ_LB_UCM_SetRefRelayCommand0 = null;

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C0);
            // Both commands receive the same channel model instance as the view model, so the
            // commands and the view share one per-channel state object.
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel0 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel0);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C1);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel1 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel1);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C2);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel2 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel2);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C3);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel3 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel3);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C4);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel4 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel4);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C5);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel5 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel5);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C6);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel6 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel6);

            aDQ_LB_UCM_ChannelModel0 = new ADQ_LB_UCM_ChannelModel(ChannelLB.C7);
            aDQ_LB_UCM_SetLoadRelayCommand0 = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            aDQ_LB_UCM_SetRefRelayCommand0 = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_UCM, module, aDQ_LB_UCM_ChannelModel0);
            ADQ_LB_UCM_ChannelViewModel7 = new ADQ_LB_UCM_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0, aDQ_LB_UCM_SetLoadRelayCommand0, aDQ_LB_UCM_SetRefRelayCommand0);
            // C7 is added last, making it the eighth entry, which the setters' loops reach at
            // index 7.
            aDQ_LB_UCM_ChannelViewModels.Add(ADQ_LB_UCM_ChannelViewModel7);

        }
    }
}
