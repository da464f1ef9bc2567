/*
 * Holds the settings of one AO channel of the ADQ_SCU_BB card as bindable properties: enable,
 * common mode, mute, gain and the AO-to-AI relay. Each setter stores the value and raises
 * OnPropertyChanged with that property's name, so bound views refresh. The channel itself is fixed
 * when the object is built.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_BB_AOChannelModel : NotifyPropertyChanged
    {
        private ADQ_SCU_BB.Enable enable;
        private ADQ_SCU_BB.CommonMode commonMode;
        private ADQ_SCU_BB.Mute mute;
        private ADQ_SCU_BB.AOGain aOGain;
        private GlobalEnums.RelayValue aOToAI;

        public ADQ_SCU_BB.AOChannel AOChannel { get; }
        public ADQ_SCU_BB.Enable Enable { get { return enable; } set { enable = value; OnPropertyChanged("Enable"); } }
        public ADQ_SCU_BB.CommonMode CommonMode { get { return commonMode; } set { commonMode = value; OnPropertyChanged("CommonMode"); } }
        public ADQ_SCU_BB.Mute Mute { get { return mute; } set { mute = value; OnPropertyChanged("Mute"); } }
        public ADQ_SCU_BB.AOGain AOGain { get { return aOGain; } set { aOGain = value; OnPropertyChanged("AOGain"); } }
        public GlobalEnums.RelayValue AOToAI { get { return aOToAI; } set { aOToAI = value;OnPropertyChanged("AOToAI"); } }

        public ADQ_SCU_BB_AOChannelModel(ADQ_SCU_BB.AOChannel aOChannel)
        {
            // AOChannel cannot change after this. The other settings keep their enum defaults
            // until something assigns them.
            AOChannel = aOChannel;
        }
    }
}
