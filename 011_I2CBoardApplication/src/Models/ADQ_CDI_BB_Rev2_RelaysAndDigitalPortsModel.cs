/*
 * Holds the state behind the relay and digital-port panel of an ADQ_CDI_BB_Rev2 card. It keeps
 * eight relay flags that raise change notifications on each set, and it builds view models for the
 * DI and DO ports. The port commands receive this object together with the card and mainModel, so
 * they can reach this model's properties as well as the hardware. The view models only forward the
 * get and set actions to those commands.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.TI_INA226;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Views;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.Commands;
using static PELRERIO.Cards.ADQ_CDI_BB;
using System.Windows.Input;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Input.Commands;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Models {
    public class ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel : NotifyPropertyChanged {
        #region Relays

        /// <summary>
        /// Every relay starts false, so bound controls show all relays off until a property is set.
        /// </summary>
        private bool relay0 = false;
        private bool relay1 = false;
        private bool relay2 = false;
        private bool relay3 = false;
        private bool relay4 = false;
        private bool relay5 = false;
        private bool relay6 = false;
        private bool relay7 = false;

        /// <summary>
        /// The setter notifies even when the value is unchanged, and the string must match the
        /// property name exactly or bindings will not refresh.
        /// </summary>
        public bool Relay0 { get => relay0; set { relay0 = value; OnPropertyChanged("Relay0"); } }

        public bool Relay1 { get => relay1; set { relay1 = value; OnPropertyChanged("Relay1"); } }

        public bool Relay2 { get => relay2; set { relay2 = value; OnPropertyChanged("Relay2"); } }

        public bool Relay3 { get => relay3; set { relay3 = value; OnPropertyChanged("Relay3"); } }

        public bool Relay4 { get => relay4; set { relay4 = value; OnPropertyChanged("Relay4"); } }

        public bool Relay5 { get => relay5; set { relay5 = value; OnPropertyChanged("Relay5"); } }

        public bool Relay6 { get => relay6; set { relay6 = value; OnPropertyChanged("Relay6"); } }

        public bool Relay7 { get => relay7; set { relay7 = value; OnPropertyChanged("Relay7"); } }

        #endregion Relays


        public ADQ_CDI_BB_Rev2 ADQ_CDI_BB_Rev2 { get; private set; }

        public ByteExtViewModel DIByteExtViewModel { get; }

        public ByteExtViewModel DOByteExtViewModel { get; }


        /// <summary>
        /// Main Constructor.
        /// </summary>
        /// <param name="mainModel">Reference to the mainModel</param>
        public ADQ_CDI_BB_Rev2_RelaysAndDigitalPortsModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2) {
           
            this.ADQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;

            ICommand getCommand;
            // Left null for the DI port, so the DI view model gets no write command and DI can
            // only be read from the UI.
            ICommand setCommand = null;

            getCommand = new ADQ_CDI_BB_Rev2_GetDigitalPortCommand(mainModel, aDQ_CDI_BB_Rev2, this, GlobalEnums.DigitalPortType.DI);
            DIByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DI", GlobalEnums.DigitalPortType.DI), setCommand, getCommand, null);

            
            // Reassigning the local doesn't affect DIByteExtViewModel, which already holds the
            // first get command, so each port keeps its own command.
            getCommand = new ADQ_CDI_BB_Rev2_GetDigitalPortCommand(mainModel, aDQ_CDI_BB_Rev2, this, GlobalEnums.DigitalPortType.DO);
            // Only the DO port gets a write command.
            setCommand = new ADQ_CDI_BB_Rev2_SetDigitalPortCommand(mainModel, aDQ_CDI_BB_Rev2, this);
            DOByteExtViewModel = new ByteExtViewModel(new ByteExtModel("DO", GlobalEnums.DigitalPortType.DO), setCommand, getCommand, null);
        }


    }
}
