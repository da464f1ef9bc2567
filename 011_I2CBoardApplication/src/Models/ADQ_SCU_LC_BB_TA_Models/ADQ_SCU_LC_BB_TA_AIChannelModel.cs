/*
 * Wraps one AIChannel from the ADQ_SCU_BB card together with a Mode value, so a view can bind to
 * both; each Mode write is passed by name to OnPropertyChanged.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models
{
    public class ADQ_SCU_LC_BB_TA_AIChannelModel:NotifyPropertyChanged
    {
        private PELRERIO.Cards.Constants.GlobalEnums.Mode mode;
        public PELRERIO.Cards.Constants.GlobalEnums.Mode Mode
        {
            get { return mode; }
            set { mode = value; OnPropertyChanged("Mode"); }
        }
        /// <summary>
        /// Set only in the constructor, as given, and never replaced afterwards, since the setter
        /// is private.
        /// </summary>
        public PELRERIO.Cards.ADQ_SCU_BB.AIChannel AIChannel { get; private set; }

        public ADQ_SCU_LC_BB_TA_AIChannelModel(PELRERIO.Cards.ADQ_SCU_BB.AIChannel aIChannel)
        {
            AIChannel = aIChannel;
        }
    }
}
