/*
 * Holds the state of one power channel on a revision-2 CDI base board: title, current range, power
 * relay flag, measured current and voltage text, overflow flag and button text. Unlike
 * DutPowerModel, its setters only store values and raise notifications; no setter here calls the
 * board.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;
using PELRERIO.Cards.Path;

namespace I2CBoardApplication.Models
{
    public class PowerModel : NotifyPropertyChanged
    {
        private I2CPath i2cPath { get; set; }
        public INA226 INA226 { get; private set; }
        public PCA9698 PCA9698_PowerINA { get; private set; }
        public ADQ_CDI_BB.DUT Dut;
        private ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private bool boolRange;
        private ADQ_CDI_BB_Rev2.CurrentRange range;
        private bool powerRelay;
        private String strTitle = String.Empty;
        private String currentValue;
        private String voltageValue;
        private bool overflow;
        private String strButtonContent;
        public PowerModel(ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB.DUT dut, String strTitle, I2CPath i2cPath = null)
        {
            this.Dut = dut;
            // For DUT.NW the title is used as given; otherwise the DuT is appended, so "Power"
            // with DUT_2 becomes "Power DuT DUT_2".
            this.StrTitle = dut == ADQ_CDI_BB.DUT.NW ? strTitle : strTitle + " DuT " + dut;
            this.i2cPath = i2cPath;
            this.StrButtonContent = "run";
            // Overflow is cleared before BoolRange is set, so the setter's clearing step has
            // nothing to clear during construction.
            this.Overflow = false;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;

            // The model starts in the low range with the relay flag off.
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
                // true maps to Low and false to High.
                range = value == true ? ADQ_CDI_BB_Rev2.CurrentRange.Low : ADQ_CDI_BB_Rev2.CurrentRange.High;
                // Changing to High clears a set Overflow flag; changing to Low leaves it
                // unchanged.
                if (range == ADQ_CDI_BB_Rev2.CurrentRange.High && this.Overflow)
                {
                    this.Overflow = false;
                }
                OnPropertyChanged("BoolRange");
                // Range has no notifying setter, so BoolRange raises its change too.
                OnPropertyChanged("Range");
            }
        }
        public ADQ_CDI_BB_Rev2.CurrentRange Range
        {
            get => range;
            private set { this.range = value; }
        }
        public bool PowerRelay
        {
            get => powerRelay;
            set
            {
                this.powerRelay = value;
                // Only stores and announces the flag; no board call is made here.
                OnPropertyChanged("PowerRelay");
            }
        }
        public String StrTitle
        {
            get => strTitle;
            private set
            {
                this.strTitle = value;
                OnPropertyChanged("StrTitle");
            }
        }
        public String CurrentValue
        {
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
