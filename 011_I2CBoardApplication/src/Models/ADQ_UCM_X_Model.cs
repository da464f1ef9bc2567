/*
 * Bindable state for an ADQ_UCM_X board: five PCA9698 port byte editors, each port's output
 * structure, serial number, counter and an LM75A sensor panel. The constructor wires each port's
 * ByteViewModel to a set command bound to that port and to a single read command shared by all
 * five. It then adapts the editors to the board version taken from the ADQ_UCM_X instance. Numeric
 * properties keep a cached string copy, and their setters raise notifications for both forms.
 */
using System;
using System.Runtime.CompilerServices;
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_UCM_X_Model : NotifyPropertyChanged
    {
        public ADQ_UCM_X ADQ_UCM_X { get; private set; }

        /// <summary>
        /// Each of the five port output-structure settings starts as Source and raises
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        private PCA9698.OutStructureConfig portZeroOutStructureConfig = PCA9698.OutStructureConfig.Source;

        public PCA9698.OutStructureConfig PortZeroOutStructureConfig
        {
            get => portZeroOutStructureConfig;
            set
            {
                portZeroOutStructureConfig = value;
                OnPropertyChanged(nameof(PortZeroOutStructureConfig));
            }
        }

        private PCA9698.OutStructureConfig portOneOutStructureConfig = PCA9698.OutStructureConfig.Source;

        public PCA9698.OutStructureConfig PortOneOutStructureConfig
        {
            get => portOneOutStructureConfig;
            set
            {
                portOneOutStructureConfig = value;
                OnPropertyChanged(nameof(PortOneOutStructureConfig));
            }
        }

        private PCA9698.OutStructureConfig portTwoOutStructureConfig = PCA9698.OutStructureConfig.Source;

        public PCA9698.OutStructureConfig PortTwoOutStructureConfig
        {
            get => portTwoOutStructureConfig;
            set
            {
                portTwoOutStructureConfig = value;
                OnPropertyChanged(nameof(PortTwoOutStructureConfig));
            }
        }

        private PCA9698.OutStructureConfig portThreeOutStructureConfig = PCA9698.OutStructureConfig.Source;

        public PCA9698.OutStructureConfig PortThreeOutStructureConfig
        {
            get => portThreeOutStructureConfig;
            set
            {
                portThreeOutStructureConfig = value;
                OnPropertyChanged(nameof(PortThreeOutStructureConfig));
            }
        }

        private PCA9698.OutStructureConfig portFourOutStructureConfig = PCA9698.OutStructureConfig.Source;

        public PCA9698.OutStructureConfig PortFourOutStructureConfig
        {
            get => portFourOutStructureConfig;
            set
            {
                portFourOutStructureConfig = value;
                OnPropertyChanged(nameof(PortFourOutStructureConfig));
            }
        }


        public PELRERIO.WPF_Components.ViewModels.ByteViewModel PortZeroByteViewModel { get; }
        public PELRERIO.WPF_Components.ViewModels.ByteViewModel PortOneByteViewModel { get; }
        public PELRERIO.WPF_Components.ViewModels.ByteViewModel PortTwoByteViewModel { get; }
        public PELRERIO.WPF_Components.ViewModels.ByteViewModel PortThreeByteViewModel { get; }
        public PELRERIO.WPF_Components.ViewModels.ByteViewModel PortFourByteViewModel { get; }

        private ulong serialNumber;

        /// <summary>
        /// StringSerialNumber has only a private setter that raises no event, so this setter
        /// refreshes the text and notifies both names. For example, assigning 1234 gives "1234".
        /// CounterValue below follows the same pattern.
        /// </summary>
        public ulong SerialNumber
        {
            get => serialNumber;
            set
            {
                serialNumber = value;
                StringSerialNumber = value.ToString();
                OnPropertyChanged(nameof(SerialNumber));
                OnPropertyChanged(nameof(StringSerialNumber));
            }
        }

        private string stringSerialNumber;

        /// <summary>
        /// Holds null until SerialNumber is first assigned.
        /// </summary>
        public string StringSerialNumber
        {
            get => stringSerialNumber;
            private set => stringSerialNumber = value;
        }

        private uint counterValue;

        public uint CounterValue
        {
            get => counterValue;
            set
            {
                counterValue = value;
                StringCounterValue = value.ToString();
                OnPropertyChanged(nameof(CounterValue));
                OnPropertyChanged(nameof(StringCounterValue));
            }
        }

        private string stringCounterValue;

        public string StringCounterValue
        {
            get => stringCounterValue;
            private set => stringCounterValue = value;
        }


        public LM75AViewModel LM75AViewModel { get; }
        public ADQ_UCM_00_A_Model GALLETEC_UCM_00_A_Model { get; } = new ADQ_UCM_00_A_Model();

        public ADQ_UCM_X_Model(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X)
        {
            ADQ_UCM_X = aDQ_UCM_X;

            // One read command instance serves all five ports, while each port gets its own set
            // command carrying its PCA9698.Port.
            ADQ_UCM_X_GetPortsCommand readCommand = new ADQ_UCM_X_GetPortsCommand(mainModel, this);

            ADQ_UCM_X_SetPortCommand output0Command = new ADQ_UCM_X_SetPortCommand(mainModel, this, PCA9698.Port.Zero);
            // The same Port value goes to both the set command and the ByteModel, so each editor
            // writes to the port its label names.
            PortZeroByteViewModel = new PELRERIO.WPF_Components.ViewModels.ByteViewModel(new ADQ_UCM_X_ByteModel(PCA9698.Port.Zero), output0Command, readCommand);

            ADQ_UCM_X_SetPortCommand output1Command = new ADQ_UCM_X_SetPortCommand(mainModel, this, PCA9698.Port.One);
            PortOneByteViewModel = new PELRERIO.WPF_Components.ViewModels.ByteViewModel(new ADQ_UCM_X_ByteModel(PCA9698.Port.One), output1Command, readCommand);

            ADQ_UCM_X_SetPortCommand output2Command = new ADQ_UCM_X_SetPortCommand(mainModel, this, PCA9698.Port.Two);
            PortTwoByteViewModel = new PELRERIO.WPF_Components.ViewModels.ByteViewModel(new ADQ_UCM_X_ByteModel(PCA9698.Port.Two), output2Command, readCommand);

            ADQ_UCM_X_SetPortCommand output3Command = new ADQ_UCM_X_SetPortCommand(mainModel, this, PCA9698.Port.Three);
            PortThreeByteViewModel = new PELRERIO.WPF_Components.ViewModels.ByteViewModel(new ADQ_UCM_X_ByteModel(PCA9698.Port.Three), output3Command, readCommand);

            ADQ_UCM_X_SetPortCommand output4Command = new ADQ_UCM_X_SetPortCommand(mainModel, this, PCA9698.Port.Four);
            PortFourByteViewModel = new PELRERIO.WPF_Components.ViewModels.ByteViewModel(new ADQ_UCM_X_ByteModel(PCA9698.Port.Four), output4Command, readCommand);

            LM75AModel lm75AModel = new LM75AModel();
            // One LM75AModel is shared by the view model and the three LM75A commands, so values
            // read by one command are what the others and the view see.
            LM75AViewModel = new LM75AViewModel(lm75AModel, new ADQ_UCM_X_GetLM75ACommand(mainModel, aDQ_UCM_X, lm75AModel), new ADQ_UCM_X_GetLM75ATemperatureCommand(mainModel, aDQ_UCM_X, lm75AModel), new ADQ_UCM_X_SetLM75ACommand(mainModel, aDQ_UCM_X, lm75AModel));

            // FortyOutputs keeps all five ports editable as outputs, and any other version value
            // also leaves them unchanged.
            switch (aDQ_UCM_X.Version)
            {
                case ADQ_UCM_X.AdqUCMXBoardVersion.FortyOutputs:
                    break;
                case ADQ_UCM_X.AdqUCMXBoardVersion.TwentyfourOutputsAndSixteenInputs:
                    // In this version ports Zero and Four show a Get button and have editing
                    // disabled, so they can only be read. Five 8-bit ports make 40 lines, and
                    // these two ports account for 16 of them.
                    PortZeroByteViewModel.ByteModel.ShowGetButton = true;
                    PortZeroByteViewModel.ByteModel.IsEnabled = false;
                    PortFourByteViewModel.ByteModel.ShowGetButton = true;
                    PortFourByteViewModel.ByteModel.IsEnabled = false;
                    break;
            }
        }
    }
}
