using System;
using PELRERIO.Cards.Modules.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Constants.Structures;
using static PELRERIO.Cards.Constants.Structures.FactorySignature;
using PELRERIO.Utilities;

using System.ComponentModel;
using PELRERIO.Cards.ADQ_SCU_Components;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.MAX9723;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Provides access to all analog inputs/outputs, coupling, attenuation and gain trimmings, relays and 
    /// temperature sensors of the analog signal conditioning unit baseboard.
    /// When power is lost all settings (excluding headphone amplifier volume) are lost.
    /// </summary>
    /// <remarks>
    /// ADQ_SCU stands for 'analog data acquisition module' that includes both strain gauge and vibration channels (respectively handled by the classes 'ADQ_SG' and 'ADQ_VIB').
    /// ADQ_SCU_BB stands for 'analog data acquisition module' baseboard.
    /// </remarks>
    public class ADQ_SCU_BB : SignalConditioning_I2CDevice
    {
        #region ENUMS
        /// <summary>
        /// Analog input / output channels.
        /// </summary>
        [Flags]
        public enum AIChannel : uint
        {
            /// <summary>
            /// No channel selected
            /// </summary>
            [Description("None")]
            None = 0x00000000,
            /// <summary>
            /// Analog input channel 0
            /// </summary>
            [Description("0")]
            Ch00 = 0x00000001,
            /// <summary>
            /// Analog input channel 1
            /// </summary>
            [Description("1")]
            Ch01 = 0x00000002,
            /// <summary>
            /// Analog input channel 2
            /// </summary>
            [Description("2")]
            Ch02 = 0x00000004,
            /// <summary>
            /// Analog input channel 3
            /// </summary>
            [Description("3")]
            Ch03 = 0x00000008,
            /// <summary>
            /// Analog input channel 4
            /// </summary>
            [Description("4")]
            Ch04 = 0x00000010,
            /// <summary>
            /// Analog input channel 5
            /// </summary>
            [Description("5")]
            Ch05 = 0x00000020,
            /// <summary>
            /// Analog input channel 6
            /// </summary>
            [Description("6")]
            Ch06 = 0x00000040,
            /// <summary>
            /// Analog input channel 7
            /// </summary>
            [Description("7")]
            Ch07 = 0x00000080,
            /// <summary>
            /// Analog input channel 8
            /// </summary>
            [Description("8")]
            Ch08 = 0x00000100,
            /// <summary>
            /// Analog input channel 9
            /// </summary>
            [Description("9")]
            Ch09 = 0x00000200,
            /// <summary>
            /// Analog input channel 10
            /// </summary>
            [Description("10")]
            Ch10 = 0x00000400,
            /// <summary>
            /// Analog input channel 11
            /// </summary>
            [Description("11")]
            Ch11 = 0x00000800,
            /// <summary>
            /// Analog input channel 12
            /// </summary>
            [Description("12")]
            Ch12 = 0x00001000,
            /// <summary>
            /// Analog input channel 13
            /// </summary>
            [Description("13")]
            Ch13 = 0x00002000,
            /// <summary>
            /// Analog input channel 14
            /// </summary>
            [Description("14")]
            Ch14 = 0x00004000,
            /// <summary>
            /// Analog input channel 15
            /// </summary>
            [Description("15")]
            Ch15 = 0x00008000,
            /// <summary>
            /// Analog input channel 16
            /// </summary>
            [Description("16")]
            Ch16 = 0x00010000,
            /// <summary>
            /// Analog input channel 17
            /// </summary>
            [Description("17")]
            Ch17 = 0x00020000,
            /// <summary>
            /// Analog input channel 18
            /// </summary>
            [Description("18")]
            Ch18 = 0x00040000,
            /// <summary>
            /// Analog input channel 19
            /// </summary>
            [Description("19")]
            Ch19 = 0x00080000,
            /// <summary>
            /// Analog input channel 20
            /// </summary>
            [Description("20")]
            Ch20 = 0x00100000,
            /// <summary>
            /// Analog input channel 21
            /// </summary>
            [Description("21")]
            Ch21 = 0x00200000,
            /// <summary>
            /// Analog input channel 22
            /// </summary>
            [Description("22")]
            Ch22 = 0x00400000,
            /// <summary>
            /// Analog input channel 23
            /// </summary>
            [Description("23")]
            Ch23 = 0x00800000,
            /// <summary>
            /// Analog input channel 24
            /// </summary>
            [Description("24")]
            Ch24 = 0x01000000,
            /// <summary>
            /// Analog input channel 25
            /// </summary>
            [Description("25")]
            Ch25 = 0x02000000,
            /// <summary>
            /// Analog input channel 26
            /// </summary>
            [Description("26")]
            Ch26 = 0x04000000,
            /// <summary>
            /// Analog input channel 27
            /// </summary>
            [Description("27")]
            Ch27 = 0x08000000,
            /// <summary>
            /// Analog input channel 28
            /// </summary>
            [Description("28")]
            Ch28 = 0x10000000,
            /// <summary>
            /// Analog input channel 29
            /// </summary>
            [Description("29")]
            Ch29 = 0x20000000,
            /// <summary>
            /// Analog input channel 30
            /// </summary>
            [Description("30")]
            Ch30 = 0x40000000,
            /// <summary>
            /// Analog input channel 31
            /// </summary>
            [Description("31")]
            Ch31 = 0x80000000,
            /// <summary>
            /// All analog input channels
            /// </summary>
            [Description("All")]
            All = 0xFFFFFFFF,
            /// <summary>
            /// SCU module number 0 input channels
            /// </summary>
            [Description("Module 0")]
            ModuleZero = 0x000000FF,
            /// <summary>
            /// SCU module number 1 input channels
            /// </summary>
            [Description("Module 1")]
            ModuleOne = 0x0000FF00,
            /// <summary>
            /// SCU module number 2 input channels
            /// </summary>
            [Description("Module 2")]
            ModuleTwo = 0x00FF0000,
            /// <summary>
            /// SCU module number 3 input channels
            /// </summary>
            [Description("Module 3")]
            ModuleThree = 0xFF000000,
        }

        /// <summary>
        /// Analog input coupling
        /// </summary>
        public enum Coupling
        {
            /// <summary>
            /// AC coupling
            /// </summary>
            [Description("AC")]
            Ac,
            /// <summary>
            /// DC coupling
            /// </summary>
            [Description("DC")]
            Dc
        }

        /// <summary>
        /// Analog input attenuation
        /// </summary>
        public enum Attenuation
        {
            /// <summary>
            /// Low attenuation (divider = 1)
            /// </summary>
            [Description("Low")]
            Low = 0x00,
            /// <summary>
            /// High attenuation
            /// </summary>
            [Description("High")]
            High = 0x01
        }

        /// <summary>
        /// Analog input analog input gain
        /// </summary>
        public enum AIGain
        {
            /// <summary>
            /// Low value
            /// </summary>
            [Description("Low")]
            Low = 0x00,
            /// <summary>
            /// High value
            /// </summary>
            [Description("High")]
            High = 0x01
        }
        /// <summary>
        /// Analog input amplification
        /// </summary>
        public enum Gain : byte
        {
            /// <summary>
            /// 0dB times 1
            /// </summary>
            [Description("0.0dB")]
            G0Dot0dB = 0b00000,
            /// <summary>
            /// 6dB times 2
            /// </summary>
            [Description("6.0dB")]
            G6Dot0dB = 0b0001,
            /// <summary>
            /// 9.542425094dB times 3
            /// </summary>
            [Description("9.5dB")]
            G9Dot5dB = 0b0010,
            /// <summary>
            /// 12dB times 4
            /// </summary>
            [Description("12.0dB")]
            G12Dot0dB = 0b0011,
            /// <summary>
            /// 13.97940008dB times 5
            /// </summary>
            [Description("14.0dB")]
            G14Dot0dB = 0b0100,
            /// <summary>
            /// 15.56302501dB times 6
            /// </summary>
            [Description("15.6dB")]
            G15Dot6dB = 0b0101,
            /// <summary>
            /// 16.89934334dB times 7
            /// </summary>
            [Description("16.9dB")]
            G16Dot9dB = 0b0110,
            /// <summary>
            /// 18.06179974dB times 8
            /// </summary>
            [Description("18.1dB")]
            G18Dot1dB = 0b0111,
            /// <summary>
            /// 19.08635771dB times 9
            /// </summary>
            [Description("19.1dB")]
            G19Dot1dB = 0b1000,
            /// <summary>
            /// 19.99999979dB times 10
            /// </summary>
            [Description("20.0dB")]
            G20Dot0dB = 0b1001,
            /// <summary>
            /// 20.8278681dB times 11
            /// </summary>
            [Description("20.8dB")]
            G20Dot8dB = 0b1010,
            /// <summary>
            /// 21.58404253dB times 12
            /// </summary>
            [Description("21.6dB")]
            G21Dot6dB = 0b1011,
            /// <summary>
            /// 22.26186772dB times 13
            /// </summary>
            [Description("22.3dB")]
            G22Dot3dB = 0b1100,
            /// <summary>
            /// 22.87904161dB times 14
            /// </summary>
            [Description("22.9dB")]
            G22Dot9dB = 0b1101,
            /// <summary>
            /// 23.43954071dB times 15
            /// </summary>
            [Description("23.5dB")]
            G23Dot5dB = 0b1110,
            /// <summary>
            /// 24.08239476dB times 16
            /// </summary>
            [Description("24.1dB")]
            G24Dot1dB = 0b1111
        }

        /// <summary>
        /// Analog input filter
        /// </summary>
        public enum Filter : byte
        {
            /// <summary>
            /// Mute
            /// </summary>
            [Description("Mute")]
            FMute = 0b00000,
            /// <summary>
            /// 10kHz
            /// </summary>
            [Description("10kHz")]
            F10kHz = 0b0001,
            /// <summary>
            /// 20kHz
            /// </summary>
            [Description("20kHz")]
            F20kHz = 0b0010,
            /// <summary>
            /// 30kHz
            /// </summary>
            [Description("30kHz")]
            F30kHz = 0b0011,
            /// <summary>
            /// 40kHz
            /// </summary>
            [Description("40kHz")]
            F40kHz = 0b0100,
            /// <summary>
            /// 50kHz
            /// </summary>
            [Description("50kHz")]
            F50kHz = 0b0101,
            /// <summary>
            /// 60kHz
            /// </summary>
            [Description("60kHz")]
            F60kHz = 0b0110,
            /// <summary>
            /// 70kHz
            /// </summary>
            [Description("70kHz")]
            F70kHz = 0b0111,
            /// <summary>
            /// 80kHz
            /// </summary>
            [Description("80kHz")]
            F80kHz = 0b1000,
            /// <summary>
            /// 90kHz
            /// </summary>
            [Description("90kHz")]
            F90kHz = 0b1001,
            /// <summary>
            /// 100kHz
            /// </summary>
            [Description("100kHz")]
            F100kHz = 0b1010,
            /// <summary>
            /// 110kHz
            /// </summary>
            [Description("110kHz")]
            F110kHz = 0b1011,
            /// <summary>
            /// 120kHz
            /// </summary>
            [Description("120kHz")]
            F120kHz = 0b1100,
            /// <summary>
            /// 130kHz
            /// </summary>
            [Description("130kHz")]
            F130kHz = 0b1101,
            /// <summary>
            /// 140kHz
            /// </summary>
            [Description("140kHz")]
            F140kHz = 0b1110,
            /// <summary>
            /// 150kHz
            /// </summary>
            [Description("150kHz")]
            F150kHz = 0b1111
        }

        /// <summary>
        /// Accessory power supply relays
        /// </summary>
        [Flags]
        public enum RelayAPS : byte
        {
            /// <summary>
            /// None of the ACC relays are closed connecting the ACCs to the APS rail.
            /// </summary>
            [Description("None")]
            None = 0x00,
            /// <summary>
            /// ACC0
            /// </summary>
            [Description("ACC 0")]
            RUAcc0 = 0b00000001,
            /// <summary>
            /// ACC1
            /// </summary>
            [Description("ACC 1")]
            RUAcc1 = 0b00000010,
            /// <summary>
            /// ACC2
            /// </summary>
            [Description("ACC 2")]
            RUAcc2 = 0b00000100,
            /// <summary>
            /// ACC3
            /// </summary>
            [Description("ACC 3")]
            RUAcc3 = 0b00001000,
            /// <summary>
            /// ACC4
            /// </summary>
            [Description("ACC 4")]
            RUAcc4 = 0b00010000,
            /// <summary>
            /// ACC5
            /// </summary>
            [Description("ACC 5")]
            RUAcc5 = 0b00100000,
            /// <summary>
            /// ACC6
            /// </summary>
            [Description("ACC 6")]
            RUAcc6 = 0b01000000,
            /// <summary>
            /// ACC7
            /// </summary>
            [Description("ACC 7")]
            RUAcc7 = 0b10000000,
            /// <summary>
            /// All ACC relays
            /// </summary>
            [Description("All")]
            All = 0xff
        }

        /// <summary>
        /// Analog output channels.                  
        /// </summary>
        [Flags]
        public enum AOChannel : byte
        {
            /// <summary>
            /// No channel selected
            /// </summary>
            [Description("None")]
            None = 0x00,
            /// <summary>
            /// Analog output channel 0
            /// </summary>
            [Description("0")]
            Ch00 = 0x01,
            /// <summary>
            /// Analog output channel 1
            /// </summary>
            [Description("1")]
            Ch01 = 0x02,
            /// <summary>
            /// Analog output channel 2
            /// </summary>
            [Description("2")]
            Ch02 = 0x04,
            /// <summary>
            /// Analog output channel 3
            /// </summary>
            [Description("3")]
            Ch03 = 0x08,
            /// <summary>
            /// Analog output channel 4
            /// </summary>
            [Description("4")]
            Ch04 = 0x10,
            /// <summary>
            /// Analog output channel 5
            /// </summary>
            [Description("5")]
            Ch05 = 0x20,
            /// <summary>
            /// Analog output channel 6
            /// </summary>
            [Description("6")]
            Ch06 = 0x40,
            /// <summary>
            /// Analog output channel 7
            /// </summary>
            [Description("7")]
            Ch07 = 0x80,
            /// <summary>
            /// All analog output channels
            /// </summary>
            [Description("All")]
            All = 0xFF
        }

        /// <summary>
        /// Analog output amplification
        /// </summary>
        public enum AOGain
        {
            /// <summary>
            /// 1x
            /// </summary>
            [Description("Low")]
            Low = 0x00,
            /// <summary>
            /// 8x
            /// </summary>
            [Description("High")]
            High = 0x01
        }

        /// <summary>
        /// Analog output amplifier section Mute activation
        /// </summary>
        public enum Mute
        {
            /// <summary>
            /// Mute on
            /// </summary>
            [Description("On")]
            On = 0x00,
            /// <summary>
            /// Mute off
            /// </summary>
            [Description("Off")]
            Off = 0x01
        }

        /// <summary>
        /// Analog output section activation
        /// </summary>
        public enum Enable
        {
            /// <summary>
            /// Output section on
            /// </summary>
            [Description("On")]
            On = 0x00,
            /// <summary>
            /// Output section off
            /// </summary>
            [Description("Off")]
            Off = 0x01
        }

        /// <summary>
        /// Analog output singleended/differential coupling
        /// </summary>
        public enum SeDiff
        {
            /// <summary>
            /// Single ended coupling
            /// </summary>
            [Description("Single ended")]
            SingleEnded = 0x00,
            /// <summary>
            /// Differential coupling
            /// </summary>
            [Description("Differential")]
            Differential = 0x01
        }

        /// <summary>
        /// Analog output common mode
        /// </summary>
        public enum CommonMode
        {
            /// <summary>
            /// Common mode deactivated
            /// </summary>
            [Description("Off")]
            Off = 0x00,
            /// <summary>
            /// Common mode activated
            /// </summary>
            [Description("On")]
            On = 0x01
        }
        #endregion
        #region VARIABLES
        /// <summary>
        /// Analog input maximum voltage allowed for the old ADQ-300-10M and ADQ-300-1.8M
        /// </summary>
        public const double AI_MAX_VOLTAGE_ADQ_300 = 5.12;
        /// <summary>
        /// Maximum differential signal swing allowed on (+/-) terminals (to reach full scale of 3.1V)
        /// </summary>
        public const double AI_MAX_VOLTAGE_DIFF_TO_SE_OUTPUT = 3.1;
        /// <summary>
        /// Absolute maximum input voltage on the different analog input channels (with high attenuation)
        /// </summary>
        public const double AI_MAX_INPUT_VOLTAGE = 51.2; // maximum input voltage on the different analogue input channels (with high attenuation)

        private ScuTemperature scuTemperature;
        private ScuAnalogOutput scuAnalogOutput;
        private ScuAccessoryPowerSupply scuAccessoryPowerSupply;
        private ScuAnalogInputCouplingAttenuation scuAnalogInputCouplingAttenuation;
        private ScuAnalogInputGainFilter scuAnalogInputGainFilter;
        private ScuHeadphoneRelay scuHeadphoneRelay;
        private ScuHeadphoneGainFilter scuHeadphoneGainFilter;
        private ScuHeadphoneChannels scuHeadphoneChannels;
        private ScuHeadphoneVolume scuHeadphoneVolume;
        private ScuAnalogInputGain scuAnalogInputGain;
        private I2CPath pathBaseBoard;
        private List<ScuModule> scuModules = new List<ScuModule>();

        // set from SetGainValuesDependingOnVersion in constructor
        private double _analogInputGainLow;
        private double _analogInputGainHigh;
        private double _analogInputAttenuationLow;
        private double _analogInputAttenuationHigh;
        private double _analogOutputGainLow;
        private double _analogOutputGainHigh;
        #endregion
        #region PROPERTIES
        #endregion
        #region METHODS
        #region PUBLIC METHODS
        /// <summary>
        /// Gets the decibel value associated with an enum member.
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        public static double DecibelValue(Gain gain)
        {
            switch (gain)
            {
                case Gain.G0Dot0dB:
                    return 0.0;
                case Gain.G12Dot0dB:
                    return 12.0;
                case Gain.G14Dot0dB:
                    return 14.0;
                case Gain.G15Dot6dB:
                    return 15.6;
                case Gain.G16Dot9dB:
                    return 16.9;
                case Gain.G18Dot1dB:
                    return 18.1;
                case Gain.G19Dot1dB:
                    return 19.1;
                case Gain.G20Dot0dB:
                    return 20.0;
                case Gain.G20Dot8dB:
                    return 20.8;
                case Gain.G21Dot6dB:
                    return 21.6;
                case Gain.G22Dot3dB:
                    return 22.3;
                case Gain.G22Dot9dB:
                    return 22.9;
                case Gain.G23Dot5dB:
                    return 23.5;
                case Gain.G24Dot1dB:
                    return 24.1;
                case Gain.G6Dot0dB:
                    return 6.0;
                case Gain.G9Dot5dB:
                    return 9.5;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Converts the decibel value to a linear value
        /// </summary>
        /// <param name="decibelValue"></param>
        /// <returns></returns>
        public static double LinearValue(double decibelValue)
        {
            return Math.Pow(10.0, decibelValue / 20);
        }

        /// <summary>
        /// Constructor of the ADQ-SCU-BB device lists all 
        /// the 8 channel signal conditioning modules obtainable via I2C bus
        /// </summary>
        /// <param name="i2CModule">
        /// I²C module to which the device is linked. Created by the 'New method.
        /// </param>
        /// <param name="data"></param>
        /// <param name="i2CPath">Optional I2C path.</param>
        public ADQ_SCU_BB(II2CModule i2CModule, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            this.data = data;
            foreach (ItemHeader item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((Constants.Structures.FactorySignature)(object)item).Signature;
                    break;
                }
            }
            this.i2CModule = i2CModule;
            string b;
            {
                var x = this.FactorySignature;
                b = x.majorRevisionNumber.ToString() + "." + x.minorRevisionNumber.ToString();
                SetGainValuesDependingOnVersion(b, out _analogInputGainLow, out _analogInputGainHigh, out _analogInputAttenuationLow, out _analogInputAttenuationHigh, out _analogOutputGainLow, out _analogOutputGainHigh);
            }

            // Handle I2CPath
            if (i2CPath == null)
                i2CPath = new I2CPath(i2CModule);
            
            this.I2CPath = i2CPath;

            this.pathBaseBoard = i2CPath;
            // This insertion should always be performed
            this.pathBaseBoard.InsertLast(0x70, 1, 0);

            // Initialize EEPROM object
            this.eeprom = new PELRERIO.Cards.Components.Eeprom(i2CModule, 0x52, this.pathBaseBoard);

            // Initialize all SCU modules
            InitScuModules();

            // Set configuration
            SetConfiguration();
        }

        /// <summary>
        /// Resets the device and all its channels.
        /// Attention, analog inputs are not protected against overvoltages during reset.
        /// </summary>
        public void Reset()
        {
            try
            {
                this.i2CModule.Acquire();
                foreach (ScuModule module in scuModules)
                {
                    module.ResetScuModule();
                }
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// <para>
        /// Gets the temperature from the corresponding reading register.
        /// The temperature resolution is fixed at 0.5ºC.
        /// </para>
        /// <para>
        /// In comparison mode, the programmtable hysteresis temperature must be considered too.
        /// </para>
        /// </summary>
        /// <param name="temperature">Temperature.</param>
        public void GetTemperature(out double temperature)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.GetTemperature(out temperature);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the configuration of the 'Over temperature shutdown' register.
        /// </summary>
        /// <param name="desiredOverTemperatureShutdown">Temperature in degrees Celsisus.
        /// Only multiples of 0.5 are valid, others are discarded.
        /// </param>
        /// <param name="realOverTemperatureShutdown">Achieved overtemperature shutdown reading.</param>
        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Gets the configuration of the 'Over temperature' shutdown register.
        /// </summary>
        /// <param name="overTemperatureShutdown">Temperature in degrees Celsius.</param>
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.GetOverTemperatureShutdown(out overTemperatureShutdown);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the configuration of the 'Hysteresis temperature' register.
        /// </summary>
        /// <param name="desiredHysteresisTemperature">Temperature in degrees Celsisus.
        /// Only multiples of 0.5 are valid, others are discarded.
        /// </param>
        /// <param name="realHysteresisTemperature">Achieved hysteresis temperature reading.</param>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the configuration of the 'Hysteresis temperature' register.
        /// </summary>
        /// <param name="hysteresisTemperature">Temperature in degrees Celsius.</param>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.GetHysteresisTemperature(out hysteresisTemperature);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the output polarity of the thermostat output.
        /// </summary>
        /// <param name="polarity">
        /// 0: Active low (open drain).
        /// 1: Active high (push pull).
        /// </param>
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.SetPolarityOverTemperatureShutdown(polarity);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the output polarity of the thermostat output.
        /// </summary>
        /// <param name="polarity">
        /// 0: Active low (open drain).
        /// 1: Active high (push pull).
        /// </param>
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                this.i2CModule.Acquire();
                scuTemperature.GetPolarityOverTemperatureShutdown(out polarity);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the accessory power supply relay status.
        /// </summary>
        /// <param name="relay">Relay id by bits.</param> 
        /// <param name="mode">0: closed, 1: opened.</param>
        public void SetAccessoryPowerSupplyRelay(RelayAPS relay, Constants.GlobalEnums.Mode mode)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAccessoryPowerSupply.SetAccessoryPowerSupplyRelay(relay, mode);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the accessory power supply relay status.
        /// </summary>
        /// <param name="relay">Relay id by bits.</param>        
        public void GetAccessoryPowerSupplyRelay(out RelayAPS relay)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAccessoryPowerSupply.GetAccessoryPowerSupplyRelay(out relay);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the analog input channel/s coupling to AC or DC
        /// </summary>
        /// <param name="channel">ChannelID</param>
        /// <param name="coupling">Coupling (AC/DC)</param>
        public void SetAnalogInputCoupling(AIChannel channel, Coupling coupling)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputCouplingAttenuation.SetAnalogInputCoupling(channel, coupling);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the analog input couplings.
        /// </summary>
        /// <param name="couplings">Array of couplings. These are right-aligned.</param>
        public void GetAnalogInputCoupling(out Coupling[] couplings)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputCouplingAttenuation.GetAnalogInputCoupling(out couplings);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the analog input channel/s attenuation to Low (divider=1) or High
        /// </summary>
        /// <param name="channel">ChannelID</param>
        /// <param name="attenuation">Attenuation value (High/Low)</param>
        public void SetAnalogInputAttenuation(AIChannel channel, Attenuation attenuation)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputCouplingAttenuation.SetAnalogInputAttenuation(channel, attenuation);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the analog input attenuations.
        /// </summary>
        /// <param name="attenuations">Array of attenuations. These are right-aligned.</param>
        public void GetAnalogInputAttenuation(out Attenuation[] attenuations)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputCouplingAttenuation.GetAnalogInputAttenuation(out attenuations);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Sets the analog input channel/s amplification
        /// </summary>
        /// <param name="channel">ChannelID</param>
        /// <param name="gain">Gain value</param>
        public void SetAnalogInputGain(AIChannel channel, Gain gain)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputGainFilter.SetAnalogInputGain(channel, gain);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the analog input gains.
        /// </summary>
        /// <param name="gains">Array of gains. These are right-aligned.</param>
        public void GetAnalogInputGain(out Gain[] gains)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputGainFilter.GetAnalogInputGain(out gains);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Gets  the overall gain factor for each channel.
        /// </summary>
        /// <param name="overallGain">array-> ch0, ch1,...,channel</param>
        public void GetAIOverallGain(out double[] overallGain)
        {
            AIGain[] aiGains;
            Gain[] gains;
            Attenuation[] atts;
            GetAnalogInputAttenuation(out atts);
            GetAnalogInputAnalogInputGain(out aiGains);
            GetAnalogInputGain(out gains);
            overallGain = atts
                .Zip(aiGains, (att, ada) => new { att, ada })
                .Zip(gains, (b, amp) => (((b.att == Attenuation.Low) ? _analogInputAttenuationLow : _analogInputAttenuationHigh) * ((b.ada == AIGain.Low) ? _analogInputGainLow : _analogInputGainHigh) * Tools.GetFactorFromdBV(getGainValueFromEnum(amp)))).ToArray();
        }

        /// <summary>
        /// Gets the combined gain factor of the three different gain sources on an AI channel
        /// </summary>
        /// <param name="attenuation">attenuation state of AI0..7</param>
        /// <param name="aiGain">gain state of AI0..7</param>
        /// <param name="gain">gain state of amplifier AD8370 AI0..7</param>
        /// <param name="overallGain">gain factor of the specified AI</param>
        public void GetAIOverallGain(Attenuation attenuation, AIGain aiGain, Gain gain, out double overallGain)
        {
            overallGain = ((attenuation == Attenuation.Low) ? _analogInputAttenuationLow : _analogInputAttenuationHigh) * ((aiGain == AIGain.Low) ? _analogInputGainLow : _analogInputGainHigh) * Tools.GetFactorFromdBV(getGainValueFromEnum(gain));
        }

        private double getGainValueFromEnum(Gain gain)
        {
            switch (gain)
            {
                case Gain.G0Dot0dB:
                    return 0.0;
                case Gain.G6Dot0dB:
                    return 6.0;
                case Gain.G9Dot5dB:
                    return 9.5;
                case Gain.G12Dot0dB:
                    return 12.0;
                case Gain.G14Dot0dB:
                    return 14.0;
                case Gain.G15Dot6dB:
                    return 15.6;
                case Gain.G16Dot9dB:
                    return 16.9;
                case Gain.G18Dot1dB:
                    return 18.1;
                case Gain.G19Dot1dB:
                    return 19.1;
                case Gain.G20Dot0dB:
                    return 20.0;
                case Gain.G20Dot8dB:
                    return 20.8;
                case Gain.G21Dot6dB:
                    return 21.6;
                case Gain.G22Dot3dB:
                    return 22.3;
                case Gain.G22Dot9dB:
                    return 22.9;
                case Gain.G23Dot5dB:
                    return 23.5;
                case Gain.G24Dot1dB:
                    return 24.1;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Sets the analog input channel/s filter to different cutoff frequencies
        /// </summary>
        /// <param name="channel">ChannelID</param>
        /// <param name="filter">Filter enumeration</param>
        public void SetAnalogInputFilter(AIChannel channel, Filter filter)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputGainFilter.SetAnalogInputFilter(channel, filter);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the analog input filters.
        /// </summary>
        /// <param name="filters">Array of filters. These are right-aligned.</param>
        public void GetAnalogInputFilter(out Filter[] filters)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputGainFilter.GetAnalogInputFilter(out filters);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the analog input channel/s gain to Low or High
        /// </summary>
        /// <param name="channel">ChannelID</param>
        /// <param name="aIGain">Gain value (Low/High)</param>
        public void SetAnalogInputAnalogInputGain(AIChannel channel, AIGain aIGain)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputGain.SetAnalogInputAnalogInputGain(channel, aIGain);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the analog input gains.
        /// </summary>
        /// <param name="aiGains">Array of gains. These are right-aligned.</param>
        public void GetAnalogInputAnalogInputGain(out AIGain[] aiGains)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogInputGain.GetAnalogInputAnalogInputGain(out aiGains);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Sets the relay states of the two headphone channels.
        /// </summary>
        /// <param name="left">Relay value</param>
        /// <param name="right">Relay value</param>
        public void SetHeadphoneRelay(Constants.GlobalEnums.RelayValue left, Constants.GlobalEnums.RelayValue right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneRelay.SetHeadphoneRelay(left, right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Gets the relay states of the two headphone channels.
        /// </summary>
        /// <param name="left">Relay value</param>
        /// <param name="right">Relay value</param>
        public void GetHeadphoneRelay(out Constants.GlobalEnums.RelayValue left, out Constants.GlobalEnums.RelayValue right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneRelay.GetHeadphoneRelay(out left, out right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the ao to ai gnd relay status.
        /// </summary>
        /// <param name="ao_to_ai_gnd">
        /// 0 -> AO is connected to AI ground.  
        /// 1 -> AO is connected to HP ground.
        /// </param>  
        public void SetAOtoAIGNDRelay(Constants.GlobalEnums.RelayValue ao_to_ai_gnd)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneRelay.SetAOtoAIGNDRelay(ao_to_ai_gnd);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the ao to ai gnd relay status.
        /// </summary>
        /// <param name="ao_to_ai_gnd">
        /// 0 -> AO is connected to AI ground. 
        /// 1 -> AO is connected to HP ground.
        /// </param>  
        public void GetAOtoAIGNDRelay(out Constants.GlobalEnums.RelayValue ao_to_ai_gnd)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneRelay.GetAOtoAIGNDRelay(out ao_to_ai_gnd);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the filters of both headphone channels
        /// </summary>
        /// <param name="left">Filter value</param>
        /// <param name="right">Filter value</param>
        public void SetHeadphoneFilter(Filter left, Filter right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneGainFilter.SetHeadphoneFilter(left, right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the gains of both headphone channels
        /// </summary>
        /// <param name="left">Gain value</param>
        /// <param name="right">Gain value</param>
        public void SetHeadphoneGain(Gain left, Gain right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneGainFilter.SetHeadphoneGain(left, right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the filters of both headphone channels
        /// </summary>
        /// <param name="left">Filter value</param>
        /// <param name="right">Filter value</param>
        public void GetHeadphoneFilter(out Filter left, out Filter right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneGainFilter.GetHeadphoneFilter(out left, out right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Gets the gains of both headphone channels
        /// </summary>
        /// <param name="left">Gain value</param>
        /// <param name="right">Gain value</param>
        public void GetHeadphoneGain(out Gain left, out Gain right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneGainFilter.GetHeadphoneGain(out left, out right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void SetHeadphoneVolume(PELRERIO.Circuits.Chips.MAX9723.MAX9723.Volume volume, bool bassMax)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneVolume.SetHeadphoneVolume(volume, bassMax);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Setting the AI channels which are playing via headphones.
        /// </summary>
        /// <param name="left">AI channel id</param>
        /// <param name="right">AI channel id</param>
        public void SetHeadphoneToChannel(AIChannel left, AIChannel right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneChannels.SetHeadphoneToChannel(left, right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Getting the AI channels which are playing via headphones.
        /// </summary>
        /// <param name="left">AI channel id</param>
        /// <param name="right">AI channel id</param>
        public void GetHeadphoneToChannel(out AIChannel left, out AIChannel right)
        {
            try
            {
                this.i2CModule.Acquire();
                scuHeadphoneChannels.GetHeadphoneToChannel(out left, out right);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the enable pin state of the amplifier sections
        /// </summary>
        /// <param name="channel">AO channel</param>
        /// <param name="enable">Enable (on/off)</param>
        public void SetAnalogOutputEnable(AOChannel channel, Enable enable)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.SetAnalogOutputEnable(channel, enable);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the enable pin state of the amplifier sections
        /// </summary>
        /// <param name="enables">Enable (on/off)</param>
        public void GetAnalogOutputEnable(out Enable[] enables)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.GetAnalogOutputSectionEnable(out enables);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the mute state of the Aplification - optional at power down
        /// </summary>
        /// <param name="channel">Channel (0..7)</param>
        /// <param name="mute">Mute value</param>
        public void SetAnalogOutputMute(AOChannel channel, Mute mute)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.SetAnalogOutputMute(channel, mute);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the mute state of the Aplification - optional at power down
        /// </summary>
        /// <param name="mutes">Mute values</param>
        public void GetAnalogOutputMute(out Mute[] mutes)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.GetAnalogOutputSectionMute(out mutes);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets to single ended or differential
        /// </summary>
        /// <param name="channel">Channel (0..7)</param>
        /// <param name="seDiff">SeDiff value</param>
        public void SetAnalogOutputSeDiff(AOChannel channel, SeDiff seDiff)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.SetAnalogOutputSeDiff(channel, seDiff);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the common mode state
        /// </summary>
        /// <param name="channel">Channel (0..7)</param>
        /// <param name="commonMode">Common mode value</param>
        public void SetAnalogOutputCommonMode(AOChannel channel, CommonMode commonMode)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.SetAnalogOutputCommonMode(channel, commonMode);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the single ended/differential states
        /// </summary>
        /// <param name="seDiffs">SeDiff values</param>
        public void GetAnalogOutputSeDiff(out SeDiff[] seDiffs)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.GetAnalogOutputSectionSeDiff(out seDiffs);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the common mode states
        /// </summary>
        /// <param name="commonModes">Common mode values</param>
        public void GetAnalogOutputCommonMode(out CommonMode[] commonModes)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.GetAnalogOutputSectionCommonMode(out commonModes);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the analog gain of the analogh output channel
        /// </summary>
        /// <param name="channel">Channel (0..7)</param>
        /// <param name="analogOutputGain">Analog output amplification (1X/8X)</param>
        public void SetAnalogOutputGain(AOChannel channel, AOGain analogOutputGain)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.SetAnalogOutputGain(channel, analogOutputGain);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the analog gain of the signal generator analogh output channels
        /// </summary>
        /// <param name="analogOutputGains"> Values from 0..7</param>
        public void GetAnalogOutputGain(out AOGain[] analogOutputGains)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.GetAnalogOutputSectionGain(out analogOutputGains);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Gets the overall gain factor of the analog output channels. Mute is taken into account.
        /// </summary>
        /// <param name="overallGain">array-> ch0, ch1,...,channel</param>
        public void GetAOOverallGain(out double[] overallGain)
        {
            Mute[] mutes;
            AOGain[] analogOutputGains;
            GetAnalogOutputGain(out analogOutputGains);
            GetAnalogOutputMute(out mutes);
            overallGain = analogOutputGains.Zip(mutes, (amp, mut) =>
            (mut == Mute.On) ? -100.0 : ((amp == AOGain.Low) ? _analogOutputGainLow : _analogOutputGainHigh)).ToArray();
        }

        /// <summary>
        /// Sets the connection of the analog output terminals to analog input ground terminals
        /// </summary>
        /// <param name="channel">Channel (0..7)</param>
        /// <param name="relayValue">Relay value</param>
        public void SetAnalogOutputToAnalogInput(AOChannel channel, Constants.GlobalEnums.RelayValue relayValue)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.SetAnalogOutputToAnalogInput(channel, relayValue);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the connection of the analog output terminals to analog input ground terminals
        /// </summary>
        /// <param name="relayValue">Values from 0..7</param>
        public void GetAnalogOutputToAnalogInput(out Constants.GlobalEnums.RelayValue[] relayValue)
        {
            try
            {
                this.i2CModule.Acquire();
                scuAnalogOutput.GetAnalogOutputSectionToAnalogInput(out relayValue);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        #endregion

        #region METHODS NON-PUBLIC
        /// <summary>
        /// Reads the factory settings and serial (traceability) information.
        /// </summary>
        /// <param name="factorySignature">Factory settings and traceability information.</param>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// ADQ_SCU_BASE_BOARD_USER_GAINS memory (block2) contains the gain settings for up to 5(SCU Release&lt;2.0) \ 10 (SCU >= 2.0) users besides the factory setings.
        /// </summary>
        /// <param name="gainData"></param>
        /// <param name="user"></param>
        public void ReadGainsFromEEPROM(out ADQ_SCU_UserGains.StructADQ_SCU_Gains gainData, uint user)
        {
            ADQ_SCU_UserGains userGains = new ADQ_SCU_UserGains();
            byte[] data;
            this.ReadEeprom(16321, userGains.Header.size, out data);
            userGains = new ADQ_SCU_UserGains(data);

            gainData = userGains.Data.gainData[user];
        }

        /// <summary>
        /// ADQ_SCU_BASE_BOARD_USER_GAINS memory (block2) contains the gain settings for up to 5(SCU Release&lt;2.0) \ 10 (SCU >= 2.0) users besides the factory setings.
        /// With this method you can write new user gains into! Factory settings are not possible to change!
        /// </summary>
        /// <param name="gainData"></param>
        /// <param name="user"></param>
        public void WriteGainsToEEPROM(ADQ_SCU_UserGains.StructADQ_SCU_Gains gainData, uint user)
        {
            ADQ_SCU_UserGains userGains = new ADQ_SCU_UserGains();
            byte[] data;
            this.ReadEeprom(16321, userGains.Header.size, out data);
            userGains = new ADQ_SCU_UserGains(data);

            var userDataStruct = userGains.Data.gainData;
            userDataStruct[user] = gainData;
            userGains.Data.gainData = userDataStruct;
            this.WriteEeprom(16321, userGains.GetBytes());
        }

        private void InitScuModules()
        {
            // Initialize all SCU modules
            scuTemperature = new ScuTemperature(this.i2CModule, this.pathBaseBoard);

            scuAnalogOutput = new ScuAnalogOutput(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuAnalogOutput);
            scuAccessoryPowerSupply = new ScuAccessoryPowerSupply(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuAccessoryPowerSupply);
            scuAnalogInputCouplingAttenuation = new ScuAnalogInputCouplingAttenuation(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuAnalogInputCouplingAttenuation);
            scuAnalogInputGain = new ScuAnalogInputGain(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuAnalogInputGain);
            scuAnalogInputGainFilter = new ScuAnalogInputGainFilter(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuAnalogInputGainFilter);
            scuHeadphoneRelay = new ScuHeadphoneRelay(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuHeadphoneRelay);
            scuHeadphoneGainFilter = new ScuHeadphoneGainFilter(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuHeadphoneGainFilter);
            scuHeadphoneChannels = new ScuHeadphoneChannels(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuHeadphoneChannels);
            scuHeadphoneVolume = new ScuHeadphoneVolume(this.i2CModule, this.pathBaseBoard);
            scuModules.Add(scuHeadphoneVolume);
        }

        private void SetConfiguration()
        {
            this.pathBaseBoard.Enter();
            // Set configuration of all SCU modules
            foreach (ScuModule module in scuModules)
            {
                module.SetConfiguration();
            }
            this.pathBaseBoard.Leave();
        }

        private void SetGainValuesDependingOnVersion(string scuVersion, out double aiGainLo, out double aiGainHi, out double aiAttLo, out double aiAttHi, out double aoGainLo, out double aoGainHi)
        {
            aiGainLo = 1.0;
            aiGainHi = 1.0;
            aiAttLo = 1.0;
            aiAttHi = 1.0;
            aoGainLo = 1.0;
            aoGainHi = 1.0;

            switch (scuVersion)
            {
                case "2.0":
                    aiGainLo = 4;                 // gains from Gain Stage 1 (AD8370 channel a)
                    aiGainHi = 49.26;
                    aiAttLo = 1.0;
                    aiAttHi = 0.004004;
                    aoGainLo = 1.0;               // gains from amplification stage
                    aoGainHi = 8.0;
                    break;
                case "2.1":
                case "2.2":
                case "2.3":
                    aiGainLo = 1.0;                 // gains from Gain Stage 1 (AD8370 channel a)
                    aiGainHi = 200.21656;
                    aiAttLo = 1.0;
                    aiAttHi = 0.04004;
                    aoGainLo = 1.0;               // gains from amplification stage
                    aoGainHi = 8.0;
                    break;
                default:
                    throw new Exception("Unknown SCU version !");
            };
        }
        #endregion
        #endregion
    }
}
