/*
 * Holds the latest bus and differential voltage text for one analog channel, together with its
 * header and the label of its streaming button, and raises change notifications as commands write
 * new values.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Models
{
    public class CDI_UBusUDiffModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Channel index; the enum constructor fills it by casting aIChannel to uint.
        /// </summary>
        public UInt32 Num;
        public ADQ_CDI_BB_Rev2.AIChannel aIChannel;
        private string uBusValue;
        private string uDiffValue;
        private string strHeader;

        public string UBusValue {
            get => uBusValue;
            set
            {
                uBusValue = value;
                OnPropertyChanged(nameof(UBusValue));
            }
        }

        public string UDiffValue
        {
            get => uDiffValue;
            set
            {
                uDiffValue = value;
                OnPropertyChanged(nameof(UDiffValue));

            }
        }
        public string StrHeader { get => strHeader; private set
            {
                strHeader = value;
                OnPropertyChanged(nameof(StrHeader));
                
            }
        }

        // Joined from CDI_UBusUDiffModel.2.cs: the DUT, its I2C path and the streaming button text.
        private I2CPath i2cPath { get; set; }
        public ADQ_CDI_BB.DUT Dut;
        private String strButtonContent = String.Empty;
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
            this.StrHeader = dut == ADQ_CDI_BB.DUT.SingleDut ? "#" + num.ToString() : "DuT " + dut + " / #" + num;
            this.StrHeader = !string.IsNullOrEmpty(strHeader) ? strHeader : this.StrHeader;
            this.StrButtonContent = "refresh";
        }

        public void EnterPath()
        {
            if(this.i2cPath != null) this.i2cPath.Enter();
        }
        public void LeavePath()
        {
            if(i2cPath != null) this.i2cPath.Leave();
        }

        private string multiReadLabel = "Streaming";

        public string MultiReadLabel
        {
            get { return multiReadLabel; }
            set { multiReadLabel = value; OnPropertyChanged(nameof(MultiReadLabel)); }
        }

        public CDI_UBusUDiffModel(ADQ_CDI_BB_Rev2.AIChannel aiChannel)
        {
            aIChannel = aiChannel;
            // The header shown for the channel is the enum member's description.
            StrHeader = EnumDescription.GetDescription(aiChannel);
            Num = (uint)aiChannel;
        }

        /// <summary>
        /// Builds the header from the number unless a non-empty one is given: num 3 with "" gives
        /// "#3", with "Out" gives "Out". aIChannel keeps its default value on this path.
        /// </summary>
        public CDI_UBusUDiffModel(UInt32 num, string strHeader = "")
        {
            Num = num;
            StrHeader = "#" + num;
            StrHeader = !String.IsNullOrEmpty(strHeader) ? strHeader : StrHeader;
        }

    }
}
