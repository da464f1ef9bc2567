/*
 * Builds the bindable state for the digital ports of one ADQ_CDI_BB card: twelve ByteExtViewModel
 * instances, one for each of the four DUT values in each of the DI, DO and DIO groups. Each view
 * model is wired to command objects that receive the shared MainModel and the card, and the get
 * and set commands also receive this model, so they can reach back into it. Inputs get only a read
 * command, outputs add a write command, and configurables add a config command as well. All wiring
 * happens once in the constructor, and the twelve properties are get-only, so they are never
 * replaced afterwards.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands;
using static PELRERIO.Cards.ADQ_CDI_BB;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Derives from NotifyPropertyChanged so that changes to SelectedAudioPort reach bound
    /// listeners.
    /// </summary>
    public class ADQ_CDI_BB_DigitalPortsModel : NotifyPropertyChanged
    {
        /// <summary>
        /// DuT0 to DuT3 take the values 0 to 3 in declaration order. OFF is placed at uint.MaxValue
        /// (4294967295), far from the 0 to 3 range of the ports.
        /// </summary>
        public enum AudioPort : uint
        {
            DuT0 = 0,
            DuT1,
            DuT2,
            DuT3,
            OFF = uint.MaxValue
        }

        /// <summary>
        /// Set once by the constructor. The private setter means only this class can replace it.
        /// </summary>
        public ADQ_CDI_BB ADQ_CDI_BB { get; private set; }

        #region Public properties


        #region Inputs

        public ByteExtViewModel DIDut0ByteExtViewModel { get; }

        public ByteExtViewModel DIDut1ByteExtViewModel { get; }

        public ByteExtViewModel DIDut2ByteExtViewModel { get; }

        public ByteExtViewModel DIDut3ByteExtViewModel { get; }

        #endregion


        #region Outputs

        public ByteExtViewModel DODut0ByteExtViewModel { get; }

        public ByteExtViewModel DODut1ByteExtViewModel { get; }

        public ByteExtViewModel DODut2ByteExtViewModel { get; }

        public ByteExtViewModel DODut3ByteExtViewModel { get; }

        #endregion


        #region Configurables

        public ByteExtViewModel DIODut0ByteExtViewModel { get; }

        public ByteExtViewModel DIODut1ByteExtViewModel { get; }

        public ByteExtViewModel DIODut2ByteExtViewModel { get; }

        public ByteExtViewModel DIODut3ByteExtViewModel { get; }

        #endregion

        private AudioPort selectedAudioPort;
        /// <summary>
        /// The setter stores the value and raises the notification on every assignment, with no
        /// equality check. Writing the value it already holds still notifies listeners.
        /// </summary>
        public AudioPort SelectedAudioPort { get => selectedAudioPort; set { selectedAudioPort = value; OnPropertyChanged(nameof(SelectedAudioPort)); } }

        #endregion


        #region Constructors


        /// <summary>
        /// The get and set commands receive this while the constructor is still running. At that
        /// point, any of the twelve properties not yet assigned in the body are still null.
        /// </summary>
        public ADQ_CDI_BB_DigitalPortsModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB = aDQ_CDI_BB;


            #region Inputs

            // For inputs, the second and fourth arguments are null. Outputs pass a set command in
            // the second slot and configurables pass a config command in the fourth, so an input
            // has only its get command.
            DIDut0ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DI Dut 0", GlobalEnums.DigitalPortType.DI),
                null,
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DI, DUT.Dut0),
                null);

            DIDut1ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DI Dut 1", GlobalEnums.DigitalPortType.DI),
                null,
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DI, DUT.Dut1),
                null);

            DIDut2ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DI Dut 2", GlobalEnums.DigitalPortType.DI),
                null,
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DI, DUT.Dut2),
                null);

            DIDut3ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DI Dut 3", GlobalEnums.DigitalPortType.DI),
                null,
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DI, DUT.Dut3),
                null);

            #endregion


            #region Outputs

            // From the DO group on, the second slot holds a GALLETEC_CDI_BB_SetDigitalPortCommand,
            // but the fourth slot stays null.
            DODut0ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DO Dut 0", GlobalEnums.DigitalPortType.DO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut0),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut0),
                null);

            DODut1ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DO Dut 1", GlobalEnums.DigitalPortType.DO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut1),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut1),
                null);

            DODut2ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DO Dut 2", GlobalEnums.DigitalPortType.DO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut2),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut2),
                null);

            DODut3ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DO Dut 3", GlobalEnums.DigitalPortType.DO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut3),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DO, DUT.Dut3),
                null);

            #endregion


            #region Configurables

            // Only the DIO group fills all four slots. Its
            // GALLETEC_CDI_BB_SetDigitalPortsConfigCommand is the one command here built without
            // this: it gets the MainModel, card, port type and DUT, but no route back to this
            // model.
            DIODut0ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DIO Dut 0", GlobalEnums.DigitalPortType.DIO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut0),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut0),
                new GALLETEC_CDI_BB_SetDigitalPortsConfigCommand(mainModel, aDQ_CDI_BB, GlobalEnums.DigitalPortType.DIO, DUT.Dut0)
                );

            DIODut1ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DIO Dut 1", GlobalEnums.DigitalPortType.DIO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut1),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut1),
                new GALLETEC_CDI_BB_SetDigitalPortsConfigCommand(mainModel, aDQ_CDI_BB, GlobalEnums.DigitalPortType.DIO, DUT.Dut1)
                );

            DIODut2ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DIO Dut 2", GlobalEnums.DigitalPortType.DIO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut2),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut2),
                new GALLETEC_CDI_BB_SetDigitalPortsConfigCommand(mainModel, aDQ_CDI_BB, GlobalEnums.DigitalPortType.DIO, DUT.Dut2)
                );

            DIODut3ByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DIO Dut 3", GlobalEnums.DigitalPortType.DIO),
                new GALLETEC_CDI_BB_SetDigitalPortCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut3),
                new ADQ_CDI_BB_GetDigitalPortsCommand(mainModel, aDQ_CDI_BB, this, GlobalEnums.DigitalPortType.DIO, DUT.Dut3),
                new GALLETEC_CDI_BB_SetDigitalPortsConfigCommand(mainModel, aDQ_CDI_BB, GlobalEnums.DigitalPortType.DIO, DUT.Dut3)
                );

            #endregion
        }
        #endregion
    }
}
