/*
 * Binding state for one custom-relay channel. It holds a fixed channel identifier and a relay
 * value that raises a change notification whenever it is assigned, so bound views refresh.
 */
using static PELRERIO.Cards.ADQ_LB_UCM;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
  public class ADQ_LB_EXT1_ChannelModel : NotifyPropertyChanged
  {
    #region Properties
    public ChannelCustom Channel { get; }

    private GlobalEnums.RelayValue relayValueCustom;
    public GlobalEnums.RelayValue RelayValueCustom
    {
      get { return relayValueCustom; }
      set
      {
        relayValueCustom = value;
        OnPropertyChanged();
      }
    }
    #endregion Properties

    #region Constructors
    public ADQ_LB_EXT1_ChannelModel(ChannelCustom channel)
    {
      Channel = channel;
    }
    #endregion Constructors
  }
}
