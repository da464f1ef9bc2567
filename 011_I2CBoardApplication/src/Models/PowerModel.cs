/*
 * Carries one power measurement for binding: current and voltage text, the current range, the
 * power relay state and an overflow flag. BoolRange is the one switch for the range. Setting it
 * also updates Range and the unit text, and when it drops to Low it clears Overflow.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Path;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Model object for other parts of application to receive Power data with.
    /// Implements INotifyPropertyChanged thus all changes will also be provided as updates.
    /// </summary>
    public class PowerModel : PELRERIO.WPF_Components.Models.NotifyPropertyChanged
    {
        private bool boolRange;
        private ADQ_CDI_BB_Rev2.CurrentRange range;
        private string currentUnit;
        private bool powerRelay;
        private string strTitle;
        private string currentValue;
        private string voltageValue;
        private bool overflow;
        private string multiReadLabel = "Streaming";

        /// <summary>
        /// true selects CurrentRange.High with unit "A"; false selects Low with "mA". Range and
        /// CurrentUnit have private setters that raise nothing, so this setter notifies for all
        /// three.
        /// </summary>
        public bool BoolRange { get => boolRange; set
            {
                boolRange = value;
                range = value ? ADQ_CDI_BB_Rev2.CurrentRange._10A : ADQ_CDI_BB_Rev2.CurrentRange._8mA;
                CurrentUnit = value ? "A" : "mA";

                // Moving to the Low range clears a pending Overflow; moving to High leaves the
                // flag as it was.
                if(range == ADQ_CDI_BB_Rev2.CurrentRange._8mA && Overflow)
                {
                    Overflow = false;
                }

                OnPropertyChanged(nameof(BoolRange));
                OnPropertyChanged(nameof(Range));
                OnPropertyChanged(nameof(CurrentUnit));
            }
        }
        public ADQ_CDI_BB_Rev2.CurrentRange Range { get => range; private set => range = value; }

        public string CurrentUnit { get => currentUnit; private set => currentUnit = value; }

        public bool PowerRelay { get => powerRelay; set
            {
                powerRelay = value;
                OnPropertyChanged(nameof(PowerRelay));
            }
        }

        public string StrTitle { get => strTitle; private set
            {
                strTitle = value;
                OnPropertyChanged(nameof(StrTitle));

            }
        }
        public string CurrentValue { get => currentValue; set
            {
                currentValue = value;
                OnPropertyChanged(nameof(CurrentValue));

            }
        }
        public string VoltageValue { get => voltageValue; set
            {
                voltageValue = value;
                OnPropertyChanged(nameof(VoltageValue));

            }
        }
        public bool Overflow { get => overflow; set {
                overflow = value;
                OnPropertyChanged(nameof(Overflow));

            } }

        /// <summary>
        /// Going through the property setters rather than the fields raises the notifications at
        /// once. BoolRange = true makes every new model start in the High range with unit "A".
        /// </summary>
        public PowerModel(string strTitle)
        {
            StrTitle = strTitle;
            Overflow = false;
            BoolRange = true;
            PowerRelay = false;
        }
        // Joined from PowerModel.2.cs: the DUT, its I2C path and the streaming button text.
        private I2CPath i2cPath { get; set; }
        public ADQ_CDI_BB.DUT Dut;
        private ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private String strButtonContent = "run";
        public PowerModel(ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB.DUT dut, String strTitle, I2CPath i2cPath = null)
        {
            this.Dut = dut;
            this.StrTitle = dut == ADQ_CDI_BB.DUT.SingleDut ? strTitle : strTitle + " DuT " + dut;
            this.i2cPath = i2cPath;
            this.StrButtonContent = "run";
            this.Overflow = false;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;

            this.BoolRange = true;
            this.PowerRelay = false;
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
            if (this.i2cPath != null) this.i2cPath.Enter();
        }
        public void LeavePath()
        {
            if (this.i2cPath != null) this.i2cPath.Leave();
        }

        public string MultiReadLabel
        {
            get { return multiReadLabel; }
            set { multiReadLabel = value; OnPropertyChanged(nameof(MultiReadLabel)); }

        }


    }
}
