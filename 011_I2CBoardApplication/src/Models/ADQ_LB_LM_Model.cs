/*
 * Models one load module of four channels. It wraps the channel models it is given in load-relay
 * view models, each with its own set-load-relay command for this module. It passes resistor and
 * power arrays and a load-relay mask on to those channels, and asks the board once, at
 * construction, whether this load module is present.
 */
using PELRERIO.Cards;
using static PELRERIO.Cards.ADQ_LB_UCM;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace I2CBoardApplication.Models
{
  public class ADQ_LB_LM_Model
  {
    public uint Module { get; }

    /// <summary>
    /// Needs at least four entries; these are the same instances the module's reference-relay view
    /// models use.
    /// </summary>
    private ADQ_LB_UCM_ChannelModel[] arrChannelModels { get; }

    public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel0 { get; }
    public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel1 { get; }
    public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel2 { get; }
    public ADQ_LB_LoadRelay_ChannelViewModel LoadRelay_ChannelViewModel3 { get; }
    List<ADQ_LB_LoadRelay_ChannelViewModel> aDQ_LB_LoadRelay_ChannelViewModels = new List<ADQ_LB_LoadRelay_ChannelViewModel>();


    /// <summary>
    /// Write-only: copies value[0] to value[3] onto the four channel models; a shorter array throws
    /// IndexOutOfRangeException and extra elements are ignored.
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
    /// <summary>
    /// Same as Resistor, for Power.
    /// </summary>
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
    /// Same full-replace rule as the module's RefRelays, but it sets RelayValueLoad; for example,
    /// l1 closes only the channel whose flag is l1 and opens the other three.
    /// </summary>
    public ChannelLB LoadRelays
    {
      set
      {
        for (int n = 0; n < 4; n++)
        {
          if (value.HasFlag(aDQ_LB_LoadRelay_ChannelViewModels[n].ChannelModel.Channel))
            aDQ_LB_LoadRelay_ChannelViewModels[n].ChannelModel.RelayValueLoad = GlobalEnums.RelayValue.On;
          else
            aDQ_LB_LoadRelay_ChannelViewModels[n].ChannelModel.RelayValueLoad = GlobalEnums.RelayValue.Off;
        }
      }
    }

    /// <summary>
    /// firstLM selects which of the module's two load modules this is when the board is asked about
    /// connection.
    /// </summary>
    public ADQ_LB_LM_Model(MainModel mainModel,
      ADQ_LB_UCM_ChannelModel[] arrChannelModels, ADQ_LB_BB aDQ_LB_BB, uint module, Boolean firstLM)
    {
      Module = module;

      this.arrChannelModels = arrChannelModels;

      ICommand command = null;
      command = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[0]);
      LoadRelay_ChannelViewModel0 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[0], command);
      aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel0);

      command = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[1]);
      LoadRelay_ChannelViewModel1 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[1], command);
      aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel1);

      command = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[2]);
      LoadRelay_ChannelViewModel2 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[2], command);
      aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel2);

      command = new ADQ_LB_UCM_SetLoadRelayCommand(mainModel, aDQ_LB_BB, module, arrChannelModels[3]);
      LoadRelay_ChannelViewModel3 = new ADQ_LB_LoadRelay_ChannelViewModel(mainModel, arrChannelModels[3], command);
      aDQ_LB_LoadRelay_ChannelViewModels.Add(LoadRelay_ChannelViewModel3);

      // Queried once here; later changes show up only if LMConnected is assigned again.
      LMConnected = aDQ_LB_BB.LMModuleConnected(module, firstLM);
    }
  }
}
