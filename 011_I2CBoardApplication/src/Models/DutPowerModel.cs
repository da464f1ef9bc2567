/*
 * Holds the state of one DuT's power channel on a CDI base board: current range, power relay,
 * measured current and voltage text, overflow flag and button text. Setting BoolRange or
 * PowerRelay writes straight to the board through SetCurrentRange or SetPowerRelay, so these
 * properties drive the hardware as well as the UI. The other values are plain notifying
 * properties.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;
using PELRERIO.Cards.Path;

namespace I2CBoardApplication.Models
{
    public class DutPowerModel : NotifyPropertyChanged
    {
        private I2CPath i2cPath { get; set; }
        public INA226 INA226 { get; private set; }
        public PCA9698 PCA9698_PowerINA { get; private set; }
        public ADQ_CDI_BB.DUT Dut;
        private ADQ_CDI_BB aDQ_CDI_BB;
        private bool boolRange;
        private ADQ_CDI_BB.CurrentRange range;
        private bool powerRelay;
        private String strDut = String.Empty;
        private String currentValue;
        private String voltageValue;
        private bool overflow;
        private String strButtonContent;
        public DutPowerModel(ADQ_CDI_BB aDQ_CDI_BB, ADQ_CDI_BB.DUT dut, I2CPath i2cPath = null)
        {
            this.i2cPath = i2cPath;
            this.Dut = dut;
            this.StrDut = "DuT " + dut;
            this.StrButtonContent = "run";
            this.Overflow = false;
            // The board is stored before BoolRange and PowerRelay are set below, because both
            // setters call into it. Moving this line later would make those calls throw on a null
            // board.
            this.aDQ_CDI_BB = aDQ_CDI_BB;

            // Construction therefore writes the low range (_8mA) and relay off to the board for
            // this DuT.
            this.BoolRange = true;
            this.PowerRelay = false;
        }
        /// <summary>
        /// True for Low range, false for High range.
        /// </summary>
        public bool BoolRange
        {
            get => boolRange;
            set
            {
                this.boolRange = value;
                // true maps to _8mA and false to _16A. The range is written to the board before
                // the change is announced.
                range = value == true ? ADQ_CDI_BB.CurrentRange._8mA : ADQ_CDI_BB.CurrentRange._16A;
                this.setRange(this.range);
                OnPropertyChanged("BoolRange");
                // Range has no notifying setter of its own, so BoolRange raises its change here.
                OnPropertyChanged("Range");
            }
        }
        public ADQ_CDI_BB.CurrentRange Range {
            get => range;
            private set { this.range = value; }
        }
        public bool PowerRelay
        {
            get => powerRelay;
            set
            {
                this.powerRelay = value;
                // Writes the relay state to the board on every set, even when the value has not
                // changed.
                this.setPowerRelay(this.powerRelay);
                OnPropertyChanged("PowerRelay");
            }
        }
        public String StrDut
        {
            get => strDut;
            private set
            {
                this.strDut = value;
                OnPropertyChanged("StrDut");
            }
        }
        public String CurrentValue {
            get => currentValue;
            set
            {
                this.currentValue = value;
                OnPropertyChanged("CurrentValue");
            }
        }

        public String VoltageValue
        {
            get => voltageValue;
            set
            {
                this.voltageValue = value;
                OnPropertyChanged("VoltageValue");
            }
        }
        public bool Overflow
        {
            get => overflow;
            set
            {
                this.overflow = value;
                OnPropertyChanged("Overflow");
            }
        }
        public String StrButtonContent
        {
            get => strButtonContent;
            set
            {
                this.strButtonContent = value;
                OnPropertyChanged("StrButtonContent");
            }
        }

        //Helper methods
        public void setRange(ADQ_CDI_BB.CurrentRange range)
        {
            // Writes the range for this DuT. When this is called directly instead of through
            // BoolRange, the boolRange and range fields keep their old values.
            this.aDQ_CDI_BB.SetCurrentRange(this.Dut, range);
            // Switching to the high _16A range clears a set Overflow flag; switching to _8mA
            // leaves the flag unchanged.
            if (range == ADQ_CDI_BB.CurrentRange._16A && this.Overflow)
            {
                this.Overflow = false;
            }
        }
        private void setPowerRelay(bool on)
        {
            this.aDQ_CDI_BB.SetPowerRelay(this.Dut, on);
        }
        public void EnterPath()
        {
            // With a null path, the constructor default, entering and leaving do nothing.
            if (this.i2cPath != null) this.i2cPath.Enter();
        }
        public void LeavePath()
        {
            if (this.i2cPath != null) this.i2cPath.Leave();
        }
    }
}
