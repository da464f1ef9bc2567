/*
 * Holds the state of one board module. The constructor builds eight reference-relay channel models
 * (l0 to l7). Each one gets a view model and its own set-reference-relay command bound to this
 * module number. Channels 0–3 and 4–7 are then handed to two load-module view models, so the
 * reference-relay and load-relay views share the same channel model instances. Four variable-load
 * channel models are split into two pairs, one for each variable-load view model. RefRelays later
 * walks the list built here, so it relies on the constructor having filled it in channel order.
 */
using PELRERIO.Cards;
using static PELRERIO.Cards.ADQ_LB_UCM;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;

namespace I2CBoardApplication.Models
{
  public class ADQ_LB_BM_Model : NotifyPropertyChanged
  {
    /// <summary>
    /// Holds only the eight reference-relay view models, at indices 0–7 in the order l0 to l7; the
    /// RefRelays setter casts each entry back to that type by index.
    /// </summary>
    private List<ADQ_LB_ChannelViewModel> aDQ_LB_BM_ChannelViewModels;

    #region Properties
    public uint Module { get; }
    /// <summary>
    /// Backing field for SupressFans, which raises no change notification, unlike DebugBMx.
    /// </summary>
    private bool supressAllFans;
    public bool SupressFans
    {
      get { return supressAllFans; }
      set { supressAllFans = value; }
    }

    /// <summary>
    /// Backing field for BypassLM, which also raises no change notification when assigned.
    /// </summary>
    private bool bypassLM;
    public bool BypassLM
    {
      get { return bypassLM; }
      set { bypassLM = value; }
    }

    private bool debugBMx;
    public bool DebugBMx
    {
      get { return debugBMx; }
      set
      {
        debugBMx = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Holds 26 flags; only assigning a new array through BMxValues raises a notification, and
    /// writing single elements in place raises none.
    /// </summary>
    bool[] bmxValues = new bool[26];

    public bool[] BMxValues
    {
      get { return bmxValues; }
      set
      {
        bmxValues = value;
        OnPropertyChanged();
      }
    }

    public ADQ_LB_LM_ViewModel LM_ViewModel0 { get; }
    public ADQ_LB_LM_ViewModel LM_ViewModel1 { get; }

    public ADQ_LB_VLM_ViewModel VLM_ViewModel0 { get; }
    public ADQ_LB_VLM_ViewModel VLM_ViewModel1 { get; }

    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel0 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel1 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel2 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel3 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel4 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel5 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel6 { get; }
    public ADQ_LB_RefRelay_ChannelViewModel RefRelay_ChannelViewModel7 { get; }

    /// <summary>
    /// Write-only mask that sets all eight reference relays at once: a channel whose flag is in the
    /// mask becomes closedVoltmeter and every other channel becomes open. For example, l0|l3 closes
    /// channels 0 and 3 and opens 1, 2, 4, 5, 6 and 7, so the mask replaces the whole state rather
    /// than merging with it.
    /// </summary>
    public ChannelLB RefRelays
    {
      set
      {
        for (int n = 0; n < 8; n++)
        {
          // The as-cast would yield null for any other view-model type, but the constructor adds
          // only reference-relay view models to this list.
          if (value.HasFlag((aDQ_LB_BM_ChannelViewModels[n] as ADQ_LB_RefRelay_ChannelViewModel).ChannelModel.Channel))
            (aDQ_LB_BM_ChannelViewModels[n] as ADQ_LB_RefRelay_ChannelViewModel).ChannelModel.RelayValueRef = GlobalEnums.RelayValue.On;
          else
            (aDQ_LB_BM_ChannelViewModels[n] as ADQ_LB_RefRelay_ChannelViewModel).ChannelModel.RelayValueRef = GlobalEnums.RelayValue.Off;
        }
      }
    }

    #endregion Properties

    #region Constructors
    /// <summary>
    /// The module number is stored and passed to every command and child model, so each relay write
    /// and each connection query targets this module on the shared board object.
    /// </summary>
    public ADQ_LB_BM_Model(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, uint module)
    {
      Module = module;

      #region UCM ChannelViewModels

      aDQ_LB_BM_ChannelViewModels = new List<ADQ_LB_ChannelViewModel>();

      // One variable is reused for each channel's command; every view model keeps the command it
      // was given.
      ICommand command = null;

      #region System Relays

      // Reference Relays 
      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel0Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C0);
      // The command receives the same channel model as the view model, so the command and the view
      // act on one shared state.
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel0Ref);
      RefRelay_ChannelViewModel0 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel0Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel0);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel1Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C1);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel1Ref);
      RefRelay_ChannelViewModel1 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel1Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel1);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel2Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C2);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel2Ref);
      RefRelay_ChannelViewModel2 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel2Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel2);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel3Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C3);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel3Ref);
      RefRelay_ChannelViewModel3 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel3Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel3);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel4Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C4);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel4Ref);
      RefRelay_ChannelViewModel4 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel4Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel4);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel5Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C5);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel5Ref);
      RefRelay_ChannelViewModel5 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel5Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel5);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel6Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C6);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel6Ref);
      RefRelay_ChannelViewModel6 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel6Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel6);

      ADQ_LB_UCM_ChannelModel aDQ_LB_UCM_ChannelModel7Ref = new ADQ_LB_UCM_ChannelModel(ChannelLB.C7);
      command = new ADQ_LB_UCM_SetRefRelayCommand(mainModel, aDQ_LB_BB, module, aDQ_LB_UCM_ChannelModel7Ref);
      RefRelay_ChannelViewModel7 = new ADQ_LB_RefRelay_ChannelViewModel(mainModel, aDQ_LB_UCM_ChannelModel7Ref, command);
      aDQ_LB_BM_ChannelViewModels.Add(RefRelay_ChannelViewModel7);

      #endregion System Relays

      // Determine its LM-Module
      ADQ_LB_UCM_ChannelModel[] arrChannelModels_0LM = { aDQ_LB_UCM_ChannelModel0Ref, aDQ_LB_UCM_ChannelModel1Ref, aDQ_LB_UCM_ChannelModel2Ref, aDQ_LB_UCM_ChannelModel3Ref };
      // The first four channel models go to the load module flagged true and the last four to the
      // one flagged false; that model asks the board at construction whether its load hardware is
      // present.
      LM_ViewModel0 = new ADQ_LB_LM_ViewModel(mainModel, arrChannelModels_0LM, aDQ_LB_BB, module, true);

      ADQ_LB_UCM_ChannelModel[] arrChannelModels_1LM = { aDQ_LB_UCM_ChannelModel4Ref, aDQ_LB_UCM_ChannelModel5Ref, aDQ_LB_UCM_ChannelModel6Ref, aDQ_LB_UCM_ChannelModel7Ref };
      LM_ViewModel1 = new ADQ_LB_LM_ViewModel(mainModel, arrChannelModels_1LM, aDQ_LB_BB, module, false);

      #endregion UCM ChannelViewModels

      #region VLM ChannelViewModels

      // v8 and v4 are marked as the first variable-load module (true), and v1 and v0 as the second
      // (false).
      ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VariableLoad_ChannelModel0 = new ADQ_LB_VariableLoad_ChannelModel(ADQ_LB_BB.ChannelVLM.K7, module, true);
      ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VariableLoad_ChannelModel1 = new ADQ_LB_VariableLoad_ChannelModel(ADQ_LB_BB.ChannelVLM.K6, module, true);

      ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VariableLoad_ChannelModel2 = new ADQ_LB_VariableLoad_ChannelModel(ADQ_LB_BB.ChannelVLM.K3, module, false);
      ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VariableLoad_ChannelModel3 = new ADQ_LB_VariableLoad_ChannelModel(ADQ_LB_BB.ChannelVLM.K2, module, false);

      // The variable-load model checks connection using only the flag of element 0, so both
      // entries of a pair must carry the same flag.
      ADQ_LB_VariableLoad_ChannelModel[] arrChannelModels_0VLM = { aDQ_LB_VariableLoad_ChannelModel0, aDQ_LB_VariableLoad_ChannelModel1 };
      VLM_ViewModel0 = new ADQ_LB_VLM_ViewModel(mainModel, arrChannelModels_0VLM, aDQ_LB_BB, module);

      ADQ_LB_VariableLoad_ChannelModel[] arrChannelModels_1VLM = { aDQ_LB_VariableLoad_ChannelModel2, aDQ_LB_VariableLoad_ChannelModel3 };
      VLM_ViewModel1 = new ADQ_LB_VLM_ViewModel(mainModel, arrChannelModels_1VLM, aDQ_LB_BB, module);

      #endregion VLM ChannelViewModels

      // Assigned through the property, which raises no notification.
      SupressFans = false;
    }

    #endregion Constructors
  }
}
