/*
 * Connects the ADQ CDI BB Rev2 board to the user interface. Relay state and digital ports move
 * between the board and a shared byte model, temperature sensor readings and limits move between
 * the board and an LM75A model, and supply voltage and current are written into a power model.
 * Every command is enabled only while the main model is in the Ready state. Every Execute catches
 * exceptions from the board calls and reports them as text through the main model's info list, so
 * they do not escape the command. The configuration pop-up command chooses an INA228 or INA226
 * dialog from the board revision and gives the matching get and set commands one shared
 * configuration model.
 */
using System;
using System.Windows;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using static PELRERIO.Cards.ADQ_CDI_BB_Rev2;
using PELRERIO.Cards.Constants;
using System.Globalization;
using Concurrency = System.Collections.Concurrent;
using PELRERIO.WPF_Components.Views;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Utilities;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands.INA;
using PELRERIO.Circuits.Chips.INA226;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Reads the relay state from the board and packs it into the byte model, one bit per relay,
    /// with Relay1 as bit 0 and Relay8 as bit 7.
    /// </summary>
    public class ADQ_CDI_BB_Rev2_GetAllRelaysCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ByteModel byteModel;
        public ADQ_CDI_BB_Rev2_GetAllRelaysCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ByteModel byteModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.byteModel = byteModel;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_CDI_BB_Rev2.GetRelays(out Relay readRelays);


                byte newByte = 0;
                // Each flag is tested separately and placed at its own bit, so the byte does not
                // depend on the numeric values of the Relay enum. For example, with Relay1 and
                // Relay3 set the byte is 0b00000101, which is 5.
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay0) ? (1 << 0) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay1) ? (1 << 1) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay2) ? (1 << 2) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay3) ? (1 << 3) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay4) ? (1 << 4) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay5) ? (1 << 5) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay6) ? (1 << 6) : 0);
                newByte |= (byte)(readRelays.HasFlag(Relay.Relay7) ? (1 << 7) : 0);

                // The byte model is written only after all eight bits are built, so a failing read
                // leaves the previous value in place.
                byteModel.ByteValue = newByte;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }

        }

    }
    /// <summary>
    /// Reads one digital port into the byte model. The port is fixed when the command is
    /// constructed, so separate instances serve the input port and the output port.
    /// </summary>
    internal class ADQ_CDI_BB_Rev2_GetDigitalPortCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ByteModel byteModel;
        private readonly GlobalEnums.DigitalPortType digitalPortType;
        public ADQ_CDI_BB_Rev2_GetDigitalPortCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ByteModel byteModel, GlobalEnums.DigitalPortType digitalPortType)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.byteModel = byteModel;
            this.digitalPortType = digitalPortType;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {


                switch (this.digitalPortType)
                {
                    case GlobalEnums.DigitalPortType.DO:

                        aDQ_CDI_BB_Rev2.GetDigitalPort(GlobalEnums.DigitalPortType.DO, out byte outputValue);
                        this.byteModel.ByteValue = outputValue;
                        break;
                    case GlobalEnums.DigitalPortType.DI:

                        aDQ_CDI_BB_Rev2.GetDigitalPort(GlobalEnums.DigitalPortType.DI, out byte inputValue);
                        this.byteModel.ByteValue = inputValue;
                        break;

                    // Any other port type throws, and the catch below turns the exception into an
                    // info message without changing the byte model.
                    default:
                        throw new NotSupportedException($"The Port '{parameter}' can not be read !");
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
    /// <summary>
    /// Fills the LM75A model with the sensor's current limit settings: the hysteresis temperature,
    /// the over-temperature shutdown threshold and the polarity of the shutdown output, all read
    /// from the board.
    /// </summary>
    public class ADQ_CDI_BB_Rev2_GetLM75ACommand : GetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        public ADQ_CDI_BB_Rev2_GetLM75ACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_CDI_BB_Rev2.GetHysteresisTemperature(out double hysteresisTemp);
                aDQ_CDI_BB_Rev2.GetOverTemperatureShutdown(out double overTemp);
                aDQ_CDI_BB_Rev2.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity);

                // The three model properties are set only after all three reads succeed, so a
                // failure part way through leaves the model unchanged.
                lM75AModel.HysteresisTemperature = hysteresisTemp;
                lM75AModel.OverTemperature = overTemp;
                lM75AModel.Polarity = polarity;
            }
            catch (Exception ex)
            {

                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
    /// <summary>
    /// Reads the present temperature from the board's sensor into the Temperature property of the
    /// LM75A model.
    /// </summary>
    public class ADQ_CDI_BB_Rev2_GetLM75ATemperatureCommand : GetLM75ATemperatureCommand

    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        public ADQ_CDI_BB_Rev2_GetLM75ATemperatureCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_CDI_BB_Rev2.GetTemperature(out double temperature);
                lM75AModel.Temperature = temperature;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }


    }
    /// <summary>
    /// Writes the byte model's value to the board's digital port. Unlike the get command, no port
    /// type is passed.
    /// </summary>
    internal class ADQ_CDI_BB_Rev2_SetDigitalPortCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ByteModel byteModel;
        public ADQ_CDI_BB_Rev2_SetDigitalPortCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ByteModel byteModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.byteModel = byteModel;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {

                aDQ_CDI_BB_Rev2.SetDigitalPort(byteModel.ByteValue);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
    /// <summary>
    /// Writes the LM75A limits. The polarity is set first, then the over-temperature threshold is
    /// set together with the hysteresis. The values the board reports back are then copied into the
    /// model.
    /// </summary>
    public class ADQ_CDI_BB_Rev2_SetLM75ACommand : SetLM75ACommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        public ADQ_CDI_BB_Rev2_SetLM75ACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, LM75AModel lM75AModel) : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_CDI_BB_Rev2.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);
                // The model keeps the absolute hysteresis point, as the get command reads it, and
                // the board takes a distance below the threshold, so their difference is passed on.
                // With an over-temperature of 80 and a hysteresis of 75, the board receives 80 and 5.
                aDQ_CDI_BB_Rev2.SetOverTemperatureAndHysteresis(lM75AModel.OverTemperature, lM75AModel.OverTemperature - lM75AModel.HysteresisTemperature, out double tSet, out double tHyst);
                

                // The model is refreshed from tSet and tHyst rather than from the entered values,
                // so it shows what the board accepted. If the board returned 80 and a distance of
                // 4.5, the model would show 80 and a hysteresis of 75.5.
                lM75AModel.HysteresisTemperature = tSet - tHyst;
                lM75AModel.OverTemperature = tSet;
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
    /// <summary>
    /// Unpacks the byte model into relay flags, from bit 0 for Relay1 up to bit 7 for Relay8, and
    /// switches all relays on the board in one call.
    /// </summary>
    public class ADQ_CDI_BB_Rev2_SetRelaysCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ByteModel byteModel;
        public ADQ_CDI_BB_Rev2_SetRelaysCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ByteModel byteModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.byteModel = byteModel;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                Relay relaysToSet = (Relay)0;
                // A set bit adds its relay flag and a clear bit adds nothing. For example, a byte
                // of 0x81 selects Relay1 and Relay8 and leaves out the other six, and a byte of 0
                // passes an empty set.
                relaysToSet |= (byteModel.ByteValue & (1 << 0)) > 0 ? Relay.Relay0 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 1)) > 0 ? Relay.Relay1 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 2)) > 0 ? Relay.Relay2 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 3)) > 0 ? Relay.Relay3 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 4)) > 0 ? Relay.Relay4 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 5)) > 0 ? Relay.Relay5 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 6)) > 0 ? Relay.Relay6 : 0;
                relaysToSet |= (byteModel.ByteValue & (1 << 7)) > 0 ? Relay.Relay7 : 0;

                aDQ_CDI_BB_Rev2.SetRelays(relaysToSet, GlobalEnums.Mode.OnExclusiv);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
    // CDI_Rev2_Power_GetConfigINACommand and CDI_Rev2_Power_SetConfigINACommand below repeat the single-class files of the same names, which are the ones built.
#if ADQ_CDI_BB_REV2_GET_SET_REPEATS
    /// <summary>
    /// Reads the INA configuration of the CDI channel from the board and pushes it into the INA226
    /// configuration model through the base class's SetView.
    /// </summary>
    public class CDI_Rev2_Power_GetConfigINACommand : INA226GetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        public CDI_Rev2_Power_GetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2,INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            // The locals start at 0 because ref arguments must be definitely assigned before the
            // call, and the board call overwrites them.
            GlobalEnums.INAAveragingMode mode = 0;
            GlobalEnums.INA226ConversionTime time1 = 0;
            GlobalEnums.INA226ConversionTime time2 = 0;
            GlobalEnums.INASoftwareAveragingMode independent =  0;

            try
            {
                aDQ_CDI_BB_Rev2.GetINAConfiguration(ADQ_CDI_BB_Rev2.AIChannel.CDI, ref mode, ref time1, ref time2, ref independent);
                
                // The alert function and the last argument are fixed here to ConversionReady and 0
                // rather than read from the board.
                base.SetView(mode, time1, time2, INA226.AlertFunction.ConversionReady, 0);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
#endif
    /// <summary>
    /// Reads supply voltage and current and stores both as text in the power model. It flags an
    /// overflow when the model expects the small current range but the board measured in the large
    /// one.
    /// </summary>
    public class CDI_Rev2_Power_GetSingleValueINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly PowerModel powerModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        /// <summary>
        /// Each read overwrites this field with the range the board used for the current value.
        /// </summary>
        private ADQ_CDI_BB_Rev2.CurrentRange currentRange;
        private readonly GlobalEnums.CalibrationId calibrationId;
        public CDI_Rev2_Power_GetSingleValueINACommand(MainModel mainModel,
                                                       PowerModel powerModel,
                                                       ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2,
                                                       GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            this.mainModel = mainModel;
            this.powerModel = powerModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.calibrationId = calibrationId;
        
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public async override void Execute(object parameter)
        {
            try
            {
              

                aDQ_CDI_BB_Rev2.GetPowerVoltage(out double voltage, calibrationId);
                aDQ_CDI_BB_Rev2.GetPowerCurrent(out double current, out currentRange, calibrationId);


                // Overflow is reported only for this one combination: the model's range is 8 mA
                // while the board measured in 10 A. In that case BoolRange is also set to true
                // and an info message is added. Every other combination clears Overflow and leaves
                // BoolRange as it was.
                if (powerModel.Range == ADQ_CDI_BB_Rev2.CurrentRange._8mA && currentRange == ADQ_CDI_BB_Rev2.CurrentRange._10A)
                {
                    powerModel.Overflow = true;
                    powerModel.BoolRange = true;
                    mainModel.AddInfo("CDI range overflow!");
                }
                else
                {
                    powerModel.Overflow = false;

                }

                // Current from the 8 mA range is multiplied by 1000 before display, so a
                // reading of 0.00042 is shown as 0.4200. Values from other ranges are shown
                // unscaled.
                if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
                {
                    current *= 1000;
                }



                // Invariant culture keeps a dot as the decimal separator whatever the system
                // locale, and the format fixes four decimal places, so 1.5 becomes 1.5000.
                powerModel.CurrentValue = current.ToString("0.0000", CultureInfo.InvariantCulture);
                powerModel.VoltageValue = voltage.ToString("0.0000", CultureInfo.InvariantCulture);


            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }

        }
    }
    /// <summary>
    /// Opens a modal configuration dialog for the power monitor of the CDI channel and picks the
    /// chip's dialog from the revision in the board's factory signature.
    /// </summary>
    public class CDI_Rev2_Power_OpenConfigPopupINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        public CDI_Rev2_Power_OpenConfigPopupINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // The two revision parts are checked separately against their own limits. Revision
                // 2.4 or 2.5 opens the INA228 dialog, and revision 2.3 opens the INA226 dialog
                // below.
                if (aDQ_CDI_BB_Rev2.FactorySignature.majorRevisionNumber >= 2 && aDQ_CDI_BB_Rev2.FactorySignature.minorRevisionNumber >= 4)
                {
                    // The model is created for each dialog and shared by the view model and both
                    // of its commands, so the set command writes the same values the get command
                    // fills in.
                    INA228ConfigurationModel iNA228ConfigurationModel = new INA228ConfigurationModel("Voltage conversion time", "Current conversion time");

                    INA228ConfigurationViewModel iNA228ConfigurationViewModel
                        = new INA228ConfigurationViewModel(iNA228ConfigurationModel,
                            new CDI_Rev2_INA228SetCommand(mainModel,
                                                          aDQ_CDI_BB_Rev2,
                                                          AIChannel.Power, iNA228ConfigurationModel),

                            new CDI_Rev2_INA228GetCommand(mainModel,
                                                          aDQ_CDI_BB_Rev2,
                                                          AIChannel.Power, iNA228ConfigurationModel));

                    Window window = new PopUpWindow();
                    window.Title = "INA Configuration";
                    window.Content = new INA228ConfigurationView()
                    {
                        DataContext = iNA228ConfigurationViewModel
                    };

                    // ShowDialog blocks until the user closes the window, so Execute does not
                    // return while the dialog is open.
                    window.ShowDialog();
                }
                else
                {
                    // The INA226 branch uses the same wiring: one model shared by the view model
                    // and the CDI set and get commands (their single-class files).
                    INA226ConfigurationModel iNA226ConfigurationModel = new INA226ConfigurationModel("Voltage conversion time", "Current conversion time");

                
                    INA226ConfigurationViewModel iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(iNA226ConfigurationModel,
                                                                                new CDI_Rev2_Power_SetConfigINACommand(mainModel,
                                                                                                                       aDQ_CDI_BB_Rev2,
                                                                                                                       iNA226ConfigurationModel),
                                                                                new CDI_Rev2_Power_GetConfigINACommand(mainModel,
                                                                                                                       aDQ_CDI_BB_Rev2,
                                                                                                                       iNA226ConfigurationModel));

                    Window window = new PopUpWindow();
                    window.Title = "INA Configuration";
                    window.Content = new INA226ConfigurationView()
                    {
                        DataContext = iNA226ConfigurationViewModel
                    };

                    window.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
#if ADQ_CDI_BB_REV2_GET_SET_REPEATS
    /// <summary>
    /// Writes the averaging mode and the shunt and bus conversion times selected in the INA226
    /// configuration model to the CDI channel of the board.
    /// </summary>
    public class CDI_Rev2_Power_SetConfigINACommand : INA226SetConfigurationCommand
    {
        private readonly MainModel mainModel;

        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Power_SetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
       
        public override void Execute(object parameter)
        {
            try
            {
                // Only the three selections come from the model. The software averaging mode is
                // always passed as Combined.
                aDQ_CDI_BB_Rev2.SetINAConfiguration(ADQ_CDI_BB_Rev2.AIChannel.CDI,
                                              iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                                              iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime,
                                              iNA226ConfigurationModel.SelectedBusConversionTime.ConversionTime,
                                              GlobalEnums.INASoftwareAveragingMode.Combined);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }


    }
#endif
}
