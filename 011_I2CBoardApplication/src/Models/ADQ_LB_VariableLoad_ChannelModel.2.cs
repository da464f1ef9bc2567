/*
 * Holds one variable-load channel's fixed identity (channel, module, and whether it belongs to the
 * first VLM) plus its resistor setting.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using static PELRERIO.Cards.ADQ_LB_BB;

namespace I2CBoardApplication.Models
{
    public class ADQ_LB_VariableLoad_ChannelModel : NotifyPropertyChanged
    {
        public uint Module { get; private set; }

        public ChannelVLM Channel { get; }

        public bool FirstVLM { get; }

        ResistorValue resistorValue;
        /// <summary>
        /// Casts between uint and the ResistorValue enum. It notifies only for itself, so setting
        /// ResistorValue directly raises no change notification.
        /// </summary>
        public uint UintResistorValue { get => (uint)resistorValue; set { ResistorValue = (ResistorValue)value; OnPropertyChanged(nameof(UintResistorValue)); } }
        public ResistorValue ResistorValue { get => resistorValue; set { resistorValue = value; } }

        public ADQ_LB_VariableLoad_ChannelModel(ChannelVLM channel, uint module, bool firstVLM)
        {
            Channel = channel;
            Module = module;
            FirstVLM = firstVLM;
        }
    }
}
