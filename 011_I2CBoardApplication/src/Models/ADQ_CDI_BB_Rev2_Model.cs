/*
 * Assembles the bench panel for one ADQ_CDI_BB_Rev2 card. It builds a model, its commands and a
 * view model for each of three analog channels, the power measurement, two temperature sensors,
 * the digital input and output ports and the relay byte. Every command receives the same MainModel
 * and card object. Each group of commands shares the one model its view model shows, so a read, a
 * stream or a set writes its result where the view displays it. The constructor wires everything
 * once; Sync later refreshes every part from the card in a fixed order.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using System;
using System.Windows.Input;

namespace I2CBoardApplication.Models
{
#pragma warning disable CS0659 // Type overrides Object.Equals(object o) but does not override Object.GetHashCode()
#pragma warning disable CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
#pragma warning disable CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    /// <summary>
    /// The view-model properties are get-only and assigned once in the constructor, so the views
    /// bind to the same objects for the whole life of this model.
    /// </summary>
    public class ADQ_CDI_BB_Rev2_Model : NotifyPropertyChanged
    {
        public double UDUTVoltage
        {
            get => uDUTVoltage;
            set
            {
                // The setter notifies on every assignment, even when the value is unchanged, so
                // bound views refresh each time.
                uDUTVoltage = value;
                OnPropertyChanged(nameof(UDUTVoltage));
            }
        }
        public double ExpectedUDUTVoltage
        {
            get => expectedUDUTVoltage;
            set
            {
                expectedUDUTVoltage = value;
                OnPropertyChanged(nameof(ExpectedUDUTVoltage));
            }
        }


        public CDI_UBusUDiffViewModel U0_ViewModel { get; }
        public CDI_UBusUDiffViewModel U1_ViewModel { get; }
        public CDI_UBusUDiffViewModel U2_ViewModel { get; }
        public PowerViewModel Power_ViewModel { get; }

        public ByteViewModel DIByteViewModel { get; }
        public ByteViewModel DOByteViewModel { get; }
        public ByteViewModel RelayByteViewModel { get; }

        public LM75AViewModel LM75AViewModel { get; }
        public CDI_Temp_MCP960XViewModel CDI_Temp_MCP960XViewModel { get; }




        private double uDUTVoltage = 14.0;
        /// <summary>
        /// NaN means no expected voltage has been given yet; every comparison with NaN is false, so
        /// code testing it has to use double.IsNaN.
        /// </summary>
        private double expectedUDUTVoltage = double.NaN;

        public ADQ_CDI_BB_Rev2_Model(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            // These locals are reassigned for each channel; each view model keeps the references
            // it was handed, so reusing the variables does not disturb channels already built.
            CDI_UBusUDiffModel cDI_UBusUDiffModel;
            ICommand getSingleValueINACommand;
            ICommand streamCommand;
            ICommand openConfigPopupINACommand;
            PowerModel powerModel;

            ICommand getSingleValueCommand;
            ICommand lM75AGetTemperatureCommand;

            ICommand setLM75ACommand;



            #region 

            //U0
            cDI_UBusUDiffModel = new CDI_UBusUDiffModel(ADQ_CDI_BB_Rev2.AIChannel.U0);
            // The single read, the stream and the config popup for Ch0 all receive the same
            // cDI_UBusUDiffModel that U0_ViewModel displays, so their results appear in that
            // channel's view.
            getSingleValueINACommand = new CDI_Rev2_UBusUDiff_GetSingleValueINACommand(mainModel, cDI_UBusUDiffModel, aDQ_CDI_BB_Rev2);
            streamCommand = new CDI_Rev2_UBusUDiff_StreamINACommand(mainModel, cDI_UBusUDiffModel, aDQ_CDI_BB_Rev2);
            openConfigPopupINACommand = new CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel);
            U0_ViewModel = new CDI_UBusUDiffViewModel(mainModel, cDI_UBusUDiffModel, getSingleValueINACommand, streamCommand, openConfigPopupINACommand);

            //U1
            cDI_UBusUDiffModel = new CDI_UBusUDiffModel(ADQ_CDI_BB_Rev2.AIChannel.U1);
            // Same wiring as Ch0, but with a fresh model, so Ch1 never shares readings with
            // another channel.
            getSingleValueINACommand = new CDI_Rev2_UBusUDiff_GetSingleValueINACommand(mainModel, cDI_UBusUDiffModel, aDQ_CDI_BB_Rev2);
            streamCommand = new CDI_Rev2_UBusUDiff_StreamINACommand(mainModel, cDI_UBusUDiffModel, aDQ_CDI_BB_Rev2);
            openConfigPopupINACommand = new CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel);
            U1_ViewModel = new CDI_UBusUDiffViewModel(mainModel, cDI_UBusUDiffModel, getSingleValueINACommand, streamCommand, openConfigPopupINACommand);

            //U2
            cDI_UBusUDiffModel = new CDI_UBusUDiffModel(ADQ_CDI_BB_Rev2.AIChannel.U2);
            getSingleValueINACommand = new CDI_Rev2_UBusUDiff_GetSingleValueINACommand(mainModel, cDI_UBusUDiffModel, aDQ_CDI_BB_Rev2);
            streamCommand = new CDI_Rev2_UBusUDiff_StreamINACommand(mainModel, cDI_UBusUDiffModel, aDQ_CDI_BB_Rev2);
            openConfigPopupINACommand = new CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel);
            U2_ViewModel = new CDI_UBusUDiffViewModel(mainModel, cDI_UBusUDiffModel, getSingleValueINACommand, streamCommand, openConfigPopupINACommand);

            //Power
            powerModel = new PowerModel("Power");
            // The power commands share powerModel, whose BoolRange picks the High or Low current
            // range; the config popup command is the only one built without that model.
            CDI_Rev2_Power_StreamCommand cDI_Power_StreamCommand = new CDI_Rev2_Power_StreamCommand(mainModel, powerModel, aDQ_CDI_BB_Rev2);
            CDI_Rev2_Power_SetRangeCommand cDI_Power_SetRangeCommand = new CDI_Rev2_Power_SetRangeCommand(mainModel, powerModel, aDQ_CDI_BB_Rev2);
            CDI_Rev2_Power_SetPowerRelayCommand cDI_Power_SetPowerRelayCommand = new CDI_Rev2_Power_SetPowerRelayCommand(mainModel, powerModel, aDQ_CDI_BB_Rev2);
            openConfigPopupINACommand = new CDI_Rev2_Power_OpenConfigPopupINACommand(mainModel, aDQ_CDI_BB_Rev2);
            getSingleValueINACommand = new CDI_Rev2_Power_GetSingleValueINACommand(mainModel, powerModel, aDQ_CDI_BB_Rev2, GlobalEnums.CalibrationId.FACTORY);
            Power_ViewModel = new PowerViewModel(mainModel, powerModel, cDI_Power_StreamCommand, cDI_Power_SetRangeCommand, cDI_Power_SetPowerRelayCommand, openConfigPopupINACommand, getSingleValueINACommand);

            //Temperature Sensor
            CDI_Temp_MCP960XViewModel = new CDI_Temp_MCP960XViewModel(mainModel, aDQ_CDI_BB_Rev2);


            // Eight labels taken from the relay enum descriptions and handed to the relay
            // ByteModel as its bit texts, so their order decides which label each bit shows.
            string[] cdiRev2RelayContent = new string[]
             {
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay0),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay1),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay2),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay3),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay4),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay6),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay5),
                EnumDescription.GetDescription(ADQ_CDI_BB_Rev2.Relay.Relay7)
             };


            #endregion
            #region ADQ_CDI_BB_Rev2 DI

            // The DI byte gets no bit texts and an array of eight false enabled states, and
            // ShowGetButton is turned on for its read button.
            ByteModel dIByteModel = new ByteModel("DI", null, new bool[8])
            {
                ShowGetButton = true
            };
            // A null set command is passed, so the input port is only read, through the get
            // command with DigitalPortType.DI.
            DIByteViewModel = new ByteViewModel(dIByteModel, null,
                new ADQ_CDI_BB_Rev2_GetDigitalPortCommand(mainModel, aDQ_CDI_BB_Rev2, dIByteModel,
                GlobalEnums.DigitalPortType.DI));
            #endregion

            #region ADQ_CDI_BB_Rev2 DO

            // DO passes null for both bit texts and enabled states; unlike DI it gets both a set
            // command and a get command.
            ByteModel dOByteModel = new ByteModel("DO", null, null);
            DOByteViewModel = new ByteViewModel(dOByteModel,
                new ADQ_CDI_BB_Rev2_SetDigitalPortCommand(mainModel, aDQ_CDI_BB_Rev2
                , dOByteModel),
                new ADQ_CDI_BB_Rev2_GetDigitalPortCommand(mainModel, aDQ_CDI_BB_Rev2, dOByteModel
                , GlobalEnums.DigitalPortType.DO));
            #endregion

            #region ADQ_CDI_BB_Rev2 RELAYS

            // The relay byte uses the eight labels built above, with the relay set command for
            // writes and GetAllRelaysCommand for reads.
            ByteModel relayByteModel = new ByteModel("Relays", cdiRev2RelayContent, null);
            RelayByteViewModel = new ByteViewModel(relayByteModel,
                new ADQ_CDI_BB_Rev2_SetRelaysCommand(mainModel, aDQ_CDI_BB_Rev2
                , relayByteModel),
                new ADQ_CDI_BB_Rev2_GetAllRelaysCommand(mainModel, aDQ_CDI_BB_Rev2
                , relayByteModel));

            #endregion

            #region ADQ_CDI_BB_Rev2 LM75

            // One LM75AModel is shared by the configuration read, the temperature read and the
            // write command, so all three update what LM75AViewModel shows.
            LM75AModel lM75AModel = new LM75AModel();
            getSingleValueCommand = new ADQ_CDI_BB_Rev2_GetLM75ACommand(mainModel, aDQ_CDI_BB_Rev2, lM75AModel);
            lM75AGetTemperatureCommand = new ADQ_CDI_BB_Rev2_GetLM75ATemperatureCommand(mainModel, aDQ_CDI_BB_Rev2, lM75AModel);
            setLM75ACommand = new ADQ_CDI_BB_Rev2_SetLM75ACommand(mainModel, aDQ_CDI_BB_Rev2, lM75AModel);
            LM75AViewModel = new LM75AViewModel(lM75AModel, (GetLM75ACommand)getSingleValueCommand, (GetLM75ATemperatureCommand)lM75AGetTemperatureCommand, (SetLM75ACommand)setLM75ACommand);
            #endregion
        }
        /// <summary>
        /// Refreshes everything from the card: the three byte reads run first, then the analog
        /// channels, power and both temperature sensors sync in turn. Each get command is cast to
        /// Command to reach its parameterless Execute; a get command of any other type would throw
        /// InvalidCastException here.
        /// </summary>
        public void Sync()
        {
            ((Command)DIByteViewModel.GetByteCommand).Execute();


            ((Command)DOByteViewModel.GetByteCommand).Execute();


            ((Command)RelayByteViewModel.GetByteCommand).Execute();

            U0_ViewModel.Sync();
            U1_ViewModel.Sync();
            U2_ViewModel.Sync();

            Power_ViewModel.Sync();

            CDI_Temp_MCP960XViewModel.Sync();
            LM75AViewModel.Sync();
        }






    }
}
