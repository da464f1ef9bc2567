/*
 * Backs an eight-way radio-button selector for one multiplexer chip. The constructor fixes the
 * chip, the header, a background colour name and eight button labels. Channel holds the current
 * selection. Setting Channel raises notifications for both Channel and StrChannel, so bindings to
 * the numeric text refresh together with the selection.
 */
using System;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Views;
using I2CBoardApplication.ViewModels;
using PELRERIO.Cards;
using static PELRERIO.Cards.ADQ_CDI_TCU;
using PELRERIO.Cards.Constants;

namespace I2CBoardApplication.Models
{
    public class EightChannelSelect_Model : NotifyPropertyChanged {
        private String headerText;
        /// <summary>
        /// Starts at the enum's default value, which is the member with value 0 if one exists.
        /// </summary>
        private MpxChannels channel;

        // Constant color values
        public String BackColour { get; private set; }

        /// <summary>
        /// Header 
        /// </summary>
        public String HeaderText { get => headerText; set { headerText = value; OnPropertyChanged("HeaderText"); } }

        /// <summary>
        /// Radio buttons text
        /// </summary>
        public String Text0 { get; private set; }
        public String Text1 { get; private set; }
        public String Text2 { get; private set; }
        public String Text3 { get; private set; }
        public String Text4 { get; private set; }
        public String Text5 { get; private set; }
        public String Text6 { get; private set; }
        public String Text7 { get; private set; }

        // Selected channel
        public MpxChannels Channel { get => channel; set { channel = value; OnPropertyChanged("Channel"); OnPropertyChanged("StrChannel"); } }
        /// <summary>
        /// Casts the enum to uint and formats it, so a channel whose underlying value is 3 shows as
        /// "3".
        /// </summary>
        public string StrChannel { get { return ((uint)channel).ToString(); } }
        
        public MultiplexerChip MpxNr { get; private set; }

        /// <summary>
        /// RadioButtonContent needs at least eight entries; fewer throws IndexOutOfRangeException,
        /// a null array throws NullReferenceException, and entries past index 7 are ignored.
        /// </summary>
        public EightChannelSelect_Model(MultiplexerChip mpxNr, string headerText, string[] RadioButtonContent) {
            this.MpxNr = mpxNr;
            // Always the WPF named colour AliceBlue, and the private setter keeps views from
            // changing it.
            this.BackColour = "AliceBlue";
            this.HeaderText = headerText;
            this.Text0 = RadioButtonContent[0];
            this.Text1 = RadioButtonContent[1];
            this.Text2 = RadioButtonContent[2];
            this.Text3 = RadioButtonContent[3];
            this.Text4 = RadioButtonContent[4];
            this.Text5 = RadioButtonContent[5];
            this.Text6 = RadioButtonContent[6];
            this.Text7 = RadioButtonContent[7];
        }

    }

    
}
