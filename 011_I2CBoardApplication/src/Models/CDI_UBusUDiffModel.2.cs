/*
 * Holds the UBus and UDiff reading text, header and button text for one panel, identified by a DuT
 * and a number. It also lets callers enter and leave the panel's I2C path.
 */
using PELRERIO.Circuits.Chips.LTC2943;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards.Path;
using System;

namespace I2CBoardApplication.Models
{
    public class CDI_UBusUDiffModel : NotifyPropertyChanged
    {
        private I2CPath i2cPath { get; set; }
        public ADQ_CDI_BB.DUT Dut;
        public UInt32 Num;
        private String uBusValue;
        private String uDiffValue;
        private String strHeader = String.Empty;
        private String strButtonContent = String.Empty;
        public String UBusValue
        {
            get => this.uBusValue;
            set
            {
                this.uBusValue = value;
                OnPropertyChanged("uBusValue");
            }
        }
        public String UDiffValue
        {
            get => this.uDiffValue;
            set
            {
                this.uDiffValue = value;
                OnPropertyChanged("uDiffValue");
            }
        }
        public String StrHeader
        {
            get => this.strHeader;
            private set
            {
                this.strHeader = value;
                OnPropertyChanged("StrHeader");
            }
        }
        public String StrButtonContent
        {
            get => this.strButtonContent;
            set
            {
                this.strButtonContent = value;
                OnPropertyChanged("StrButtonContent");
            }
        }
        public CDI_UBusUDiffModel(ADQ_CDI_BB.DUT dut, UInt32 num, I2CPath i2cPath, String strHeader = "")
        {
            this.Dut = dut;
            this.Num = num;
            this.i2cPath = i2cPath;
            // For DUT.NW the header is just the number, so num 2 gives "#2". Otherwise DUT_1 with
            // num 2 gives "DuT DUT_1 / #2".
            this.StrHeader = dut == ADQ_CDI_BB.DUT.NW ? "#" + num.ToString() : "DuT " + dut + " / #" + num;
            // A non-empty strHeader argument replaces the generated header; the default empty
            // string keeps it.
            this.StrHeader = !string.IsNullOrEmpty(strHeader) ? strHeader : this.StrHeader;
            // Button text starts as "refresh"; its setter is public, so callers can change it
            // later.
            this.StrButtonContent = "refresh";
        }

        public void EnterPath()
        {
            // A null path is allowed; entering and leaving then do nothing.
            if(this.i2cPath != null) this.i2cPath.Enter();
        }
        public void LeavePath()
        {
            if(i2cPath != null) this.i2cPath.Leave();
        }
    }

}
