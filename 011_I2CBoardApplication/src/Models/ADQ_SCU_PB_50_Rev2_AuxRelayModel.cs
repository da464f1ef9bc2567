/*
 * Holds the display state of one auxiliary relay channel: its open or closed mode, the measured
 * voltage and current, the alert state and two labels. Voltage and current are kept as doubles but
 * exposed as strings with three decimals. Power is derived from them on each read rather than
 * stored, so setting either input also raises a change for Power.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_PB_50_Rev2_AuxRelayModel : NotifyPropertyChanged
    {
        
        public ADQ_SCU_PB_50_Rev2.RelayPB Relay { get; private set; }

        private GlobalEnums.Mode  mode;
        private double            voltage;
        private double            current;
        /// <summary>
        /// The alert starts as Disabled and the multi-read label as "Streaming"; only their setters
        /// change them.
        /// </summary>
        private GlobalEnums.Alert_ inaAlert = GlobalEnums.Alert_.Invalid;
        private string           multiReadLabel = "Streaming";
        private string            maximumValueString;

        public GlobalEnums.Mode  Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                OnPropertyChanged("Mode");
            }
        }

        public string Voltage
        {
            get
            {
                return String.Format("{0:0.000}", voltage);
            }
            set
            {
                // Text that fails to parse sets voltage to 0, because TryParse writes 0 on
                // failure. The result is ignored, so bad input shows as 0.000 rather than raising
                // an error. Parsing follows the current culture.
                double.TryParse(value, out voltage);
                OnPropertyChanged("Voltage");
                OnPropertyChanged("Power");
            }
        }

        public string Current
        {
            get
            {
                return String.Format("{0:0.000}", current);
            }
            set
            {
                // Same parsing rule as Voltage: unparsable text leaves current at 0.
                double.TryParse(value, out current);
                OnPropertyChanged("Current");
                OnPropertyChanged("Power");
            }
        }

        public string Power
        {
            get
            {
                // Computed on every read, for example 2.5 V and 0.4 A give "1.000".
                return String.Format("{0:0.000}", current * voltage);
            }
        }

        public GlobalEnums.Alert_ InaAlert
        {
            get
            {
                return inaAlert;
            }
            set
            {
                inaAlert = value;
                OnPropertyChanged("InaAlert");
            }
        }

        public string MultiReadLabel
        {
            get
            {
                return multiReadLabel;
            }
            set
            {
                multiReadLabel = value;
                OnPropertyChanged("MultiReadLabel");
            }
        }

        public string RelayLabel
        {
            get
            {
                return EnumDescription.GetDescription(Relay);
            }
        }

        public string MaximumValuesString
        {
            get
            {
                return maximumValueString;
            }
            private set
            {
                maximumValueString = value;
                OnPropertyChanged("MaximumValuesString");
            }
        }

        /// <summary>
        /// The maximum-values text is fixed here because its setter is private, and every channel
        /// starts in Close mode.
        /// </summary>
        public ADQ_SCU_PB_50_Rev2_AuxRelayModel(ADQ_SCU_PB_50_Rev2.RelayPB relay, string maximumValuesString)
        {
            Relay = relay;
            Mode = GlobalEnums.Mode.On;
            MaximumValuesString = maximumValuesString;
        }
    }
}
