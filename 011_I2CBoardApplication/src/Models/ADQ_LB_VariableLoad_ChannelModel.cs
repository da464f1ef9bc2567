/*
 * Binding state for one variable-load resistor channel: its channel, its module, which of the
 * module's two variable-load modules it belongs to, and the selected resistor value, available
 * both as the enum and as a uint.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
  // binding model for variable load
  public class ADQ_LB_VariableLoad_ChannelModel : NotifyPropertyChanged
  {
    #region Properties
    public uint Module { get; private set; }

    public ADQ_LB_BB.ChannelVLM Channel { get; }

    public bool FirstVLM { get; }

    /// <summary>
    /// The uint form is a plain cast in both directions with no check that the value is a defined
    /// enum member; setting it notifies both properties, but setting ResistorValue directly does
    /// not notify UintResistorValue.
    /// </summary>
    public uint UintResistorValue
    {
      get { return (uint)resistorValue; }
      set 
      { 
        ResistorValue = (ADQ_LB_BB.ResistorValue)value;
        OnPropertyChanged();
      }
    }

    private ADQ_LB_BB.ResistorValue resistorValue;
    public ADQ_LB_BB.ResistorValue ResistorValue
    {
      get { return resistorValue; }
      set
      {
        resistorValue = value;
        OnPropertyChanged();
      }
    }

    #endregion Properties

    #region Constructors
    public ADQ_LB_VariableLoad_ChannelModel(ADQ_LB_BB.ChannelVLM channel, uint module, bool firstVLM)
    {
      Channel = channel;
      Module = module;
      FirstVLM = firstVLM;
    }
    #endregion Constructors
  }
}
