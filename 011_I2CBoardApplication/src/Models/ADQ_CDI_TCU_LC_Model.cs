/*
 * Groups the models behind the TCU card views. ADQ_CDI_TCU_40BitChipModel is the main path: for
 * one forty-bit chip it builds a view model per port. Each port view model gets the chip's labels
 * and enabled states for that port, its own set command and a get command shared by all five
 * ports. MUXChannel turns a toggle into a display colour. EightChannelSelect_Model holds eight
 * radio labels and the selected multiplexer channel. ADQ_CDI_TCU_LC_Model only keeps the LC card
 * and the main model together.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.WPF_Components.Models;
using System;
using System.Collections.Generic;
using static PELRERIO.Cards.ADQ_CDI_TCU_LC;

namespace I2CBoardApplication.Models
{
    //Helpers to group Models and reuse ViewModels
    public class ADQ_CDI_TCU_Model
    {
        /// <summary>
        /// Lists of selectable channels for the two INA inputs; both stay null until something
        /// assigns them, since the constructor sets nothing.
        /// </summary>
        public List<MUXChannel> INA0Channels { get; set; }
        public List<MUXChannel> INA1Channels { get; set; }

        public ADQ_CDI_TCU_Model()
        {

        }

        public class MUXChannel : NotifyPropertyChanged
        {
            private bool toggled;
            private string title;

            public MUXChannel(string title, bool toggled)
            {
                Title = title;
                Toggled = toggled;
            }

            /// <summary>
            /// Title changes raise no notification, so a later change is not pushed to views
            /// already bound.
            /// </summary>
            public string Title { get => title; set => title = value; }
            /// <summary>
            /// Setting Toggled also notifies Color, because Color is computed from Toggled and has
            /// no setter of its own.
            /// </summary>
            public bool Toggled
            {
                get => toggled;
                set
                {
                    toggled = value;

                    OnPropertyChanged(nameof(Toggled));
                    OnPropertyChanged(nameof(Color));
                }
            }

            /// <summary>
            /// A new brush is made on every read: light grey when not toggled, steel blue when
            /// toggled.
            /// </summary>
            public System.Windows.Media.SolidColorBrush Color
            {
                get
                {
                    if (Toggled == false)
                    {
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                    }

                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.SteelBlue);
                }
            }
        }


    }



    public class ADQ_CDI_TCU_LC_Model
    {
        public ADQ_CDI_TCU_LC ADQ_CDI_TCU_LC { get; private set; }

        /// <summary>
        /// Kept for the lifetime of this model, while only the card is exposed as a property.
        /// </summary>
        private readonly MainModel mainModel;

        public ADQ_CDI_TCU_LC_Model(MainModel mainModel, ADQ_CDI_TCU_LC aDQ_CDI_TCU_LC)
        {
            this.mainModel = mainModel;
            ADQ_CDI_TCU_LC = aDQ_CDI_TCU_LC;
        }
    }

    public class ADQ_CDI_TCU_ByteModel : ByteModel
    {
        public uint Port { get; private set; }

        /// <summary>
        /// Passes header, bit texts and enabled states straight to ByteModel.
        /// </summary>
        public ADQ_CDI_TCU_ByteModel(string header, string[] bitsText, bool[] bitsEnabled) : base(header, bitsText, bitsEnabled)
        {
        }
    }


    public class ADQ_CDI_TCU_40BitChipModel
    {
        


        public ADQ_CDI_TCU_40BitChipModel(MainModel mainModel, ADQ_CDI_TCU aDQ_CDI_TCU, ADQ_CDI_TCU.FortyBitChip fortyBitChip)
        {
            // Must come before the commands are built, because they receive the value of this
            // property, which would otherwise still be null. The commands also receive this model
            // while its Port view models are still unassigned.
            ADQ_CDI_TCU = aDQ_CDI_TCU;

            // Defines Commands
            System.Windows.Input.ICommand getCommand = new Commands.ADQ_CDI_TCU_GetPortsCommand(mainModel, this, ADQ_CDI_TCU, fortyBitChip);
            // The get command built just before is one instance shared by all five ports. Only the
            // set command is rebuilt for each port, each bound to its own PCA9698 port.
            System.Windows.Input.ICommand setCommand = new Commands.ADQ_CDI_TCU_SetPortCommand(mainModel, this, ADQ_CDI_TCU, fortyBitChip, PCA9698.Port.Zero);

            // Port 0
            Port0_ViewModel = new ViewModels.ADQ_CDI_TCU_ByteViewModel(0,
                new ADQ_CDI_TCU_ByteModel(header : fortyBitChip.ToString(),
                                            bitsText: ADQ_CDI_TCU.GetFortyBitChip_PortTexts(fortyBitChip, PCA9698.Port.Zero),
                                            bitsEnabled: ADQ_CDI_TCU.GetFortyBitChip_PortEnabledStates(fortyBitChip, PCA9698.Port.Zero)),
                setCommand, getCommand);

            // Port 1
            setCommand = new Commands.ADQ_CDI_TCU_SetPortCommand(mainModel, this, ADQ_CDI_TCU, fortyBitChip, PCA9698.Port.One);
            // Every port uses the chip name as its header, so the ports differ only by index, bit
            // texts and enabled states.
            Port1_ViewModel = new ViewModels.ADQ_CDI_TCU_ByteViewModel(1,
                new ADQ_CDI_TCU_ByteModel(header: fortyBitChip.ToString(),
                                            bitsText: ADQ_CDI_TCU.GetFortyBitChip_PortTexts(fortyBitChip, PCA9698.Port.One),
                                            bitsEnabled: ADQ_CDI_TCU.GetFortyBitChip_PortEnabledStates(fortyBitChip, PCA9698.Port.One)),
                setCommand, getCommand);

            // Port 2
            setCommand = new Commands.ADQ_CDI_TCU_SetPortCommand(mainModel, this, ADQ_CDI_TCU, fortyBitChip, PCA9698.Port.Two);
            Port2_ViewModel = new ViewModels.ADQ_CDI_TCU_ByteViewModel(2,
                new ADQ_CDI_TCU_ByteModel(header: fortyBitChip.ToString(),
                                            bitsText: ADQ_CDI_TCU.GetFortyBitChip_PortTexts(fortyBitChip, PCA9698.Port.Two),
                                            bitsEnabled: ADQ_CDI_TCU.GetFortyBitChip_PortEnabledStates(fortyBitChip, PCA9698.Port.Two)),
                setCommand, getCommand);

            // Port 3
            setCommand = new Commands.ADQ_CDI_TCU_SetPortCommand(mainModel, this, ADQ_CDI_TCU, fortyBitChip, PCA9698.Port.Three);
            Port3_ViewModel = new ViewModels.ADQ_CDI_TCU_ByteViewModel(3,
                new ADQ_CDI_TCU_ByteModel(header: fortyBitChip.ToString(),
                                            bitsText: ADQ_CDI_TCU.GetFortyBitChip_PortTexts(fortyBitChip, PCA9698.Port.Three),
                                            bitsEnabled: ADQ_CDI_TCU.GetFortyBitChip_PortEnabledStates(fortyBitChip, PCA9698.Port.Three)),
                setCommand, getCommand);

            // Port 4
            setCommand = new Commands.ADQ_CDI_TCU_SetPortCommand(mainModel, this, ADQ_CDI_TCU, fortyBitChip, PCA9698.Port.Four);
            // Port4 completes the five ports of the chip.
            Port4_ViewModel = new ViewModels.ADQ_CDI_TCU_ByteViewModel(4,
                new ADQ_CDI_TCU_ByteModel(header: fortyBitChip.ToString(),
                                            bitsText: ADQ_CDI_TCU.GetFortyBitChip_PortTexts(fortyBitChip, PCA9698.Port.Four),
                                            bitsEnabled: ADQ_CDI_TCU.GetFortyBitChip_PortEnabledStates(fortyBitChip, PCA9698.Port.Four)),
                setCommand, getCommand);

        }

        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }

        //Byte Models and ViewModels
        public ViewModels.ADQ_CDI_TCU_ByteViewModel Port0_ViewModel { get; }
        public ViewModels.ADQ_CDI_TCU_ByteViewModel Port1_ViewModel { get; }
        public ViewModels.ADQ_CDI_TCU_ByteViewModel Port2_ViewModel { get; }
        public ViewModels.ADQ_CDI_TCU_ByteViewModel Port3_ViewModel { get; }
        public ViewModels.ADQ_CDI_TCU_ByteViewModel Port4_ViewModel { get; }
    }

    //Models and ViewModels for the various parts of the ADQ_CDI_TCU
    public class EightChannelSelect_Model : PELRERIO.WPF_Components.Models.NotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// RadioButtonContent must hold at least eight entries: fewer throws
        /// IndexOutOfRangeException, null throws NullReferenceException, and entries past index 7
        /// are ignored.
        /// </summary>
        public EightChannelSelect_Model(ADQ_CDI_TCU.MultiplexerChip mpxNr, string headerText,
                string[] RadioButtonContent)
        {
            MpxNr = mpxNr;
            BackColour = "AliceBlue";
            HeaderText = headerText;

            Text0 = RadioButtonContent[0];
            Text1 = RadioButtonContent[1];
            Text2 = RadioButtonContent[2];
            Text3 = RadioButtonContent[3];
            Text4 = RadioButtonContent[4];
            Text5 = RadioButtonContent[5];
            Text6 = RadioButtonContent[6];
            Text7 = RadioButtonContent[7];
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Set to "AliceBlue" by the constructor; nothing else here changes it.
        /// </summary>
        public string BackColour { get; private set; }

        private string headerText;
        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; OnPropertyChanged(nameof(HeaderText)); }
        }

        /// <summary>
        /// The eight radio labels are set once in the constructor and raise no notification.
        /// </summary>
        public string Text0 { get; private set; }
        public string Text1 { get; private set; }
        public string Text2 { get; private set; }
        public string Text3 { get; private set; }
        public string Text4 { get; private set; }
        public string Text5 { get; private set; }
        public string Text6 { get; private set; }
        public string Text7 { get; private set; }

        private Views.MpxChannels channel;

        public Views.MpxChannels Channel
        {
            get { return channel; }
            set { channel = value; OnPropertyChanged(nameof(Channel)); OnPropertyChanged(nameof(StrChannel)); }
        }

        public string StrChannel
        {
            get
            {
                // Converts the enum to its underlying number and prints it in decimal, so a member
                // whose value is 5 gives "5".
                return ((uint)channel).ToString();
            }
        }

        /// <summary>
        /// The multiplexer chip this selector belongs to, fixed at construction.
        /// </summary>
        public ADQ_CDI_TCU.MultiplexerChip MpxNr { get; private set; }
        #endregion
    }
}
