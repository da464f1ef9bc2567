using System.Windows.Input;
using static PELRERIO.Cards.ADQ_CDI_TCU;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.Commands;
using static PELRERIO.Circuits.Chips.PCA9698.PCA9698;
using I2CBoardApplication.Views;
using PELRERIO.Cards;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Model class that contains information and methods for the ADQ_CDI_TCU_Byte view. Its a wrapper class for the ByteModel class.
    /// </summary>
    public class ADQ_CDI_TCU_ByteModel : ByteModel
    {

        /// <summary>
        /// This is the construcotr to be called normally from the GUI code.
        /// </summary>
        /// <param name="header">header text for byte</param>
        /// <param name="bitsText">bit text for byte</param>
        /// <param name="bitsEnabled">enabled state of the bits</param>

        public ADQ_CDI_TCU_ByteModel(string header, string[] bitsText, bool[] bitsEnabled) : base(header, bitsText, bitsEnabled) { }

        /// <summary>
        /// Return the port number
        /// </summary>
        public uint Port { get; private set; }
    }


    /// <summary>
    /// Base model class that contains the model data and logic that is needed for the ADQ_CDI_LC_TCU_15 view class.
    /// </summary>
    public class ADQ_CDI_TCU_40BitChipModel
    {
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }

        public ADQ_CDI_TCU_ByteViewModel Port0_ViewModel { get; }
        public ADQ_CDI_TCU_ByteViewModel Port1_ViewModel { get; }
        public ADQ_CDI_TCU_ByteViewModel Port2_ViewModel { get; }
        public ADQ_CDI_TCU_ByteViewModel Port3_ViewModel { get; }
        public ADQ_CDI_TCU_ByteViewModel Port4_ViewModel { get; }

      

        // Main Constructor to create all the views. This should be called first.
        /// <summary>
        /// Main constructor for the ADQ_CDI_TCU view classes.
        /// </summary>
        /// <param name="mainModel">reference to the containing model class</param>
        /// <param name="aDQ_CDI_TCU">reference to the ADQ_CDI_TCU class</param>
        /// <param name="fortyBitChip">what choose one of the 15 40-bit chip</param>
        public ADQ_CDI_TCU_40BitChipModel(MainModel mainModel, ADQ_CDI_TCU aDQ_CDI_TCU, FortyBitChip fortyBitChip)
        {
            ADQ_CDI_TCU = aDQ_CDI_TCU;
            int chip = (int)fortyBitChip;

            ICommand adq_cdi_tcu_getPortsCommand = new ADQ_CDI_TCU_GetPortsCommand(mainModel,this, ADQ_CDI_TCU , fortyBitChip);
            ICommand adq_cdi_tcu_setPortCommand = new ADQ_CDI_TCU_SetPortCommand(mainModel,this, ADQ_CDI_TCU, fortyBitChip, Port.Port0);
            Port0_ViewModel  = new ADQ_CDI_TCU_ByteViewModel(0,new ADQ_CDI_TCU_ByteModel(fortyBitChip.ToString(), aDQ_CDI_TCU.ChipPortBitsText[chip][0],aDQ_CDI_TCU.ChipPortBitsEnabled[chip][0]), adq_cdi_tcu_setPortCommand, adq_cdi_tcu_getPortsCommand);

            adq_cdi_tcu_setPortCommand = new ADQ_CDI_TCU_SetPortCommand(mainModel,this, ADQ_CDI_TCU, fortyBitChip, Port.Port1);
            Port1_ViewModel = new ADQ_CDI_TCU_ByteViewModel(1,new ADQ_CDI_TCU_ByteModel(fortyBitChip.ToString(), aDQ_CDI_TCU.ChipPortBitsText[chip][1],aDQ_CDI_TCU.ChipPortBitsEnabled[chip][1]), adq_cdi_tcu_setPortCommand, adq_cdi_tcu_getPortsCommand);

            adq_cdi_tcu_setPortCommand = new ADQ_CDI_TCU_SetPortCommand(mainModel,this, ADQ_CDI_TCU, fortyBitChip, Port.Port2);
            Port2_ViewModel = new ADQ_CDI_TCU_ByteViewModel(2,new ADQ_CDI_TCU_ByteModel(fortyBitChip.ToString(), aDQ_CDI_TCU.ChipPortBitsText[chip][2],aDQ_CDI_TCU.ChipPortBitsEnabled[chip][2]), adq_cdi_tcu_setPortCommand, adq_cdi_tcu_getPortsCommand);

            adq_cdi_tcu_setPortCommand = new ADQ_CDI_TCU_SetPortCommand(mainModel,this, ADQ_CDI_TCU, fortyBitChip, Port.Port3);
            Port3_ViewModel = new ADQ_CDI_TCU_ByteViewModel(3,new ADQ_CDI_TCU_ByteModel(fortyBitChip.ToString(), aDQ_CDI_TCU.ChipPortBitsText[chip][3],aDQ_CDI_TCU.ChipPortBitsEnabled[chip][3]), adq_cdi_tcu_setPortCommand, adq_cdi_tcu_getPortsCommand);

            adq_cdi_tcu_setPortCommand = new ADQ_CDI_TCU_SetPortCommand(mainModel,this, ADQ_CDI_TCU, fortyBitChip, Port.Port4);
            Port4_ViewModel  = new ADQ_CDI_TCU_ByteViewModel(4,new ADQ_CDI_TCU_ByteModel(fortyBitChip.ToString(), aDQ_CDI_TCU.ChipPortBitsText[chip][4],aDQ_CDI_TCU.ChipPortBitsEnabled[chip][4]), adq_cdi_tcu_setPortCommand, adq_cdi_tcu_getPortsCommand);

        }

       
    }
}
