/*
 * State for one MCP960X alert channel: its label, threshold and hysteresis as text and as numbers,
 * rising/falling direction, colour, and a button caption that decides whether the fields can be
 * edited. The string setters parse the entered text and raise the notifications. The numeric
 * setters only store the value. EnterPath and LeavePath call the optional I2CPath around device
 * access when a non-default path was given.
 */
using System;
using PELRERIO.Circuits.Chips.MCP960X;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards.Path;
using PELRERIO.Cards;

namespace I2CBoardApplication.Models
{
    public class MCP960XAlertModel : NotifyPropertyChanged
    {

        /// <summary>
        /// Public fields with no change notification, which the constructor does not set.
        /// </summary>
        public ADQ_CDI_BB.DUT Dut;
        public ADQ_CDI_BB ADQ_CDI_BB;

        public  MCP960X MCP960X { get; private set; }
        
        public MCP960X.Alerts AlertChannel;

        private I2CPath i2cPath {get; set;} = default;


        string strLabel;
        public string StrLabel 
        {
            get => strLabel; 
            private set => strLabel = value;
        }

        /// <summary>
        /// Assigning TempValue directly raises no PropertyChanged, so the view does not see the
        /// change. StrTempValue is the notifying way to set it.
        /// </summary>
        double tempValue;
        public double TempValue
        {
            get => tempValue;
            set { tempValue = value; }
        }

        String strTempValue;
        public String StrTempValue
        {
            get => strTempValue;
            set
            {
                try
                {
                    strTempValue = value;
                    // Parsed with the installed OS UI culture, so the decimal separator follows
                    // that culture. TempNegative is derived here, and -3.5 sets it to true.
                    tempValue = Double.Parse(value, System.Globalization.CultureInfo.InstalledUICulture);
                    tempNegative = (TempValue < 0) ? true : false;
                }
                catch (Exception) 
                {
                    // Any parse failure, including null text, re-enters this setter with "0". The
                    // text, number and sign all end as zero, and the notifications are raised
                    // again.
                    StrTempValue = "0";
                    tempValue = 0;
                    tempNegative = false;
                }
                OnPropertyChanged(nameof(StrTempValue));
                OnPropertyChanged(nameof(TempValue));
                OnPropertyChanged(nameof(TempNegative));
            }
        }


        double tempHysteresis;
        public double TempHysteresis
        {
            get => tempHysteresis;
            set { tempHysteresis = value;}
        }

        String strTempHysteresis;
        public String StrTempHysteresis
        {
            get => strTempHysteresis;
            set
            {
                strTempHysteresis = value;
                // Parsed with the same culture as StrTempValue but without a catch. Text that does
                // not parse throws out of the setter after strTempHysteresis has already been
                // stored.
                tempHysteresis = Double.Parse(value, System.Globalization.CultureInfo.InstalledUICulture);
                OnPropertyChanged(nameof(StrTempHysteresis));
                OnPropertyChanged(nameof(TempHysteresis));
            }
        }

        bool tempNegative;
        public bool TempNegative
        {
            get => tempNegative;
            set { tempNegative = value; }
        }

        bool tempRising;
        public bool TempRising
        {
	        get { return tempRising; }
	        set { tempRising = value; OnPropertyChanged(nameof(TempRising)); }
        }

        string backColor;
	    public  string BackColor 
        {
	        get { return backColor; }
	        set { backColor = value; OnPropertyChanged(nameof(BackColor)); }
        }

        string strButtonContent;
        public string StrButtonContent
        {
            get => strButtonContent; 
            set
            {
                strButtonContent = value;
                // Editing is enabled for any caption except exactly "off". The comparison is
                // case-sensitive, so "Off" still enables it.
                EnableEdit = !strButtonContent.Equals("off");
                OnPropertyChanged(nameof(StrButtonContent));
                OnPropertyChanged(nameof(EnableEdit));
            }
        }

        bool enableEdit;
        public bool EnableEdit
        {
            get => enableEdit;
            private set 
            {
                enableEdit = value;
                OnPropertyChanged("EnableEditing");
            }
        }

        /// <summary>
        /// The hysteresis and threshold are set through their string setters so the numeric fields
        /// are parsed as well. The "set alert" caption starts the channel editable, and the default
        /// direction is rising.
        /// </summary>
        public MCP960XAlertModel(MCP960X.Alerts alertChannel, string strLabel, I2CPath i2cPath = default)
        {
            this.i2cPath = i2cPath;

            this.AlertChannel = alertChannel;
            this.StrLabel = strLabel;
                
            this.StrTempHysteresis = "0";
            this.StrTempValue = "0";
            this.StrButtonContent = "set alert";
            this.TempRising = true;
        }

        public void ResetModel()
        {
            StrButtonContent = "set alert";
        }



        public void EnterPath()
        {
            // Skipped when no path, or the default one, was supplied. LeavePath uses the same
            // check, so calls stay paired.
            if (i2cPath != default)
                i2cPath.Enter();
        }
        public void LeavePath()
        {
            if (i2cPath != default)
                i2cPath.Leave();
        }
    }
}
